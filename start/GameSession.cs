using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using System.Text;
using UnityEngine;

namespace Start
{
	/// <summary>
	/// One run of the game as the Unity player ran it: the project settings, the scene builders, the frame loop,
	/// and the console commands (wait, tap, type, touch, swipe, key, screen).
	/// </summary>
	public class GameSession
	{
		public const int SCREEN_WIDTH = 800;
		public const int SCREEN_HEIGHT = 1232;

		/// <summary>Layer names of the project settings (index = layer).</summary>
		static readonly string[] s_Layers = {
			"Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "",
			"hidden", "hud", "Fader", "player", "backgroundEffects", "pillar", "pillarWeakpoint", "roadblock",
			"pickup", "loadingScreen", "obstacle", "collectable", "menuShip", "background", "scene", "musicBeat" };

		readonly StringBuilder m_Out = new StringBuilder();

		public static string DefaultDataFolder()
		{
			for (DirectoryInfo d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent)
				if (Directory.Exists(Path.Combine(d.FullName, "data")) && Directory.Exists(Path.Combine(d.FullName, "src")))
					return Path.Combine(d.FullName, "data");
			return Path.Combine(Directory.GetCurrentDirectory(), "data");
		}

		/// <summary>Starts the game in the given scene with the save kept in saveFolder.</summary>
		public GameSession(string saveFolder, string firstScene = Scenes.BOOT, IDictionary<string, string> tuner = null)
		{
			CultureInfo.CurrentCulture = CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
			EngineHost.Reset();
			EngineHost.ScreenWidth = SCREEN_WIDTH;
			EngineHost.ScreenHeight = SCREEN_HEIGHT;
			EngineHost.Platform = RuntimePlatform.Android;
			EngineHost.Language = SystemLanguage.English;
			EngineHost.DataFolder = DefaultDataFolder();
			Directory.CreateDirectory(saveFolder);
			EngineHost.SaveFolder = saveFolder;
			EngineHost.PersistentDataPath = saveFolder;
			// Application.dataPath is the project's Assets folder in the editor, the only place its debug writer (LevelDataWriter,
			// which appends "LevelTimes.txt" with no separator) could write: here an Assets folder in the save folder.
			EngineHost.DataPath = Path.Combine(saveFolder, "Assets");
			Directory.CreateDirectory(EngineHost.DataPath);
			EngineHost.SetLayers(s_Layers);
			ResetGameStatics();
			EngineHost.LogSink = s => m_Out.AppendLine(s);
			Scenes.Register(tuner ?? new Dictionary<string, string>());
			// A test build begins at the boot scene, whose SplashSelection holds its expiry check.
			string test;
			if (tuner != null && tuner.TryGetValue("chinaTestBuild", out test) && bool.Parse(test)) firstScene = Scenes.BOOT;
			EngineHost.LoadFirstScene(firstScene);
			Wait(EngineHost.FrameTime);   // on a device the first frame runs before any input can come
		}

		/// <summary>Gives the game's static fields the values a fresh process has (tests run many sessions in one process).</summary>
		static void ResetGameStatics()
		{
			HashSet<Type> types = new HashSet<Type>();
			foreach (Type t in typeof(Game).Assembly.GetTypes())
				for (Type b = t; b != null && b != typeof(object); b = b.BaseType)
					if (!b.ContainsGenericParameters && (b.Assembly == typeof(Game).Assembly)) types.Add(b);
			foreach (Type t in types)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsLiteral && !f.IsInitOnly) f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
				if (t.TypeInitializer == null) continue;
				// Reflection will not run a type initializer twice; a call from emitted code does.
				DynamicMethod init = new DynamicMethod("init", null, Type.EmptyTypes, t.Module, true);
				ILGenerator il = init.GetILGenerator();
				il.Emit(OpCodes.Call, t.TypeInitializer);
				il.Emit(OpCodes.Ret);
				init.Invoke(null, null);
			}
		}

		/// <summary>Everything the game logged since the last call.</summary>
		public string TakeOutput()
		{
			string s = m_Out.ToString();
			m_Out.Clear();
			return s;
		}

		public bool Quit { get { return EngineHost.QuitRequested; } }

		public void Wait(float seconds)
		{
			EngineHost.Run(seconds);
		}

		/// <summary>Runs one console command; returns false for quit.</summary>
		public bool Execute(string line)
		{
			string[] a = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
			if (a.Length == 0 || a[0].StartsWith("#")) return true;
			switch (a[0])
			{
			case "quit":
				EngineHost.SendApplicationQuit();
				return false;
			case "wait":
				Wait(float.Parse(a[1], CultureInfo.InvariantCulture));
				break;
			case "tap":
				Tap(string.Join(" ", a.Skip(1)));
				break;
			case "hold":
				Tap(a[1], float.Parse(a[2], CultureInfo.InvariantCulture));
				break;
			case "type":
				TypeText(a[1], string.Join(" ", a.Skip(2)));
				break;
			case "touch":
				Touch(float.Parse(a[1], CultureInfo.InvariantCulture), float.Parse(a[2], CultureInfo.InvariantCulture));
				break;
			case "swipe":
				Swipe(a[1]);
				break;
			case "key":
				Input.PressKeyUp((KeyCode)Enum.Parse(typeof(KeyCode), a[1], true));
				Wait(EngineHost.FrameTime * 2);
				break;
			case "pause":
				EngineHost.SendApplicationPause(a.Length < 2 || a[1] != "off");
				Wait(EngineHost.FrameTime * 2);
				break;
			case "screen":
				m_Out.Append(Screen());
				break;
			default:
				m_Out.AppendLine("unknown command: " + a[0]);
				break;
			}
			return true;
		}

		static bool ActiveInHierarchy(GameObject go)
		{
			return go.activeInHierarchy; // prefabs are never in the scene
		}

		/// <summary>On screen: active, not shrunk to nothing, not on a hidden popup (one still opening waits off screen) or HUD slider nor on a menu moved off screen.</summary>
		static bool Shown(GameObject g)
		{
			if (!ActiveInHierarchy(g)) return false;
			for (Transform t = g.transform; t != null; t = t.parent)
			{
				PopUp p = t.GetComponent<PopUp>();
				SliderElement e = t.GetComponent<SliderElement>();
				if (t.localScale.x == 0f || t.localScale.y == 0f || (p != null && p.State != EPopUpState.Visible && p.State != EPopUpState.MovingIn) || (e != null && !e.Visible)) return false;
				if (t.GetComponent<MenuBase>() != null && Mathf.Max(Mathf.Abs(t.position.x), Mathf.Abs(t.position.y)) >= Tuner.MenuTransitionLength / 2f) return false;
			}
			return true;
		}

		/// <summary>A button a finger can reach: shown, enabled, on a layer the UI camera hits (not "hidden") and not behind the active button blocker.</summary>
		static bool Reachable(GameObject g)
		{
			tk2dUIItem i = g.GetComponent<tk2dUIItem>();
			if (i == null || !i.enabled || g.layer == LayerMask.NameToLayer("hidden") || !Shown(g)) return false;
			GameObject blocker = GameObject.Find("buttonBlocker");
			return blocker == null || g.transform.position.z < blocker.transform.position.z;
		}

		/// <summary>Presses the reachable button on the object of that name ("name#2": the second of that name), holds it, releases it.</summary>
		public void Tap(string name, float hold = EngineHost.FrameTime)
		{
			int n = 1, hash = name.LastIndexOf('#');
			if (hash > 0 && int.TryParse(name.Substring(hash + 1), out n)) name = name.Substring(0, hash);
			tk2dUIItem item = EngineHost.AllObjects.Where(g => g.name == name && Reachable(g))
				.Select(g => g.GetComponent<tk2dUIItem>()).Skip(n - 1).FirstOrDefault();
			if (item == null)
			{
				m_Out.AppendLine("no active button named " + name);
				return;
			}
			item.Press();
			Wait(hold);
			item.Release();
			Wait(EngineHost.FrameTime * 2);
		}

		/// <summary>Text entered in the active text field on the object of that name (the on-screen keyboard's part).</summary>
		public void TypeText(string name, string text)
		{
			tk2dUITextInput input = EngineHost.AllObjects.Where(g => g.name == name && ActiveInHierarchy(g))
				.Select(g => g.GetComponent<tk2dUITextInput>()).FirstOrDefault(i => i != null);
			if (input == null)
			{
				m_Out.AppendLine("no active text field named " + name);
				return;
			}
			input.Text = text;
			Wait(EngineHost.FrameTime * 2);
		}

		/// <summary>A finger down and up at a screen point (pixels, origin bottom left).</summary>
		public void Touch(float x, float y)
		{
			Vector2 p = new Vector2(x, y);
			Input.SetTouches(new Touch { position = p, phase = TouchPhase.Began, fingerId = 0 });
			Wait(EngineHost.FrameTime);
			Input.SetTouches(new Touch { position = p, phase = TouchPhase.Stationary, fingerId = 0 });
			Wait(EngineHost.FrameTime);
			Input.SetTouches(new Touch { position = p, phase = TouchPhase.Ended, fingerId = 0 });
			Wait(EngineHost.FrameTime);
			Input.SetTouches();
			Wait(EngineHost.FrameTime);
		}

		/// <summary>A finger moved across a third of the screen from the centre, over six frames.</summary>
		public void Swipe(string direction)
		{
			Vector2 d;
			switch (direction)
			{
			case "left": d = new Vector2(-1, 0); break;
			case "right": d = new Vector2(1, 0); break;
			case "up": d = new Vector2(0, 1); break;
			case "down": d = new Vector2(0, -1); break;
			default: m_Out.AppendLine("swipe left|right|up|down"); return;
			}
			const int STEPS = 6;
			Vector2 p = new Vector2(SCREEN_WIDTH / 2f, SCREEN_HEIGHT / 2f);
			Vector2 step = d * (SCREEN_WIDTH / 3f / STEPS);
			Input.SetTouches(new Touch { position = p, phase = TouchPhase.Began, fingerId = 0 });
			Wait(EngineHost.FrameTime);
			for (int i = 0; i < STEPS; i++)
			{
				p += step;
				Input.SetTouches(new Touch { position = p, deltaPosition = step, phase = TouchPhase.Moved, fingerId = 0 });
				Wait(EngineHost.FrameTime);
			}
			Input.SetTouches(new Touch { position = p, phase = TouchPhase.Ended, fingerId = 0 });
			Wait(EngineHost.FrameTime);
			Input.SetTouches();
			Wait(EngineHost.FrameTime);
		}

		/// <summary>The loaded scene, the visible popups, the texts on active text meshes and the names of active buttons.</summary>
		public string Screen()
		{
			StringBuilder s = new StringBuilder();
			GameObject[] live = EngineHost.AllObjects.Where(ActiveInHierarchy).ToArray();
			s.AppendLine("scene: " + Application.loadedLevelName);
			IEnumerable<string> popups = live.Select(g => g.GetComponent<PopUp>()).Where(p => p != null && p.Visible).Select(p => p.Type.ToString());
			s.AppendLine("popups: " + string.Join(", ", popups));
			List<string> texts = new List<string>();
			int hidden = LayerMask.NameToLayer("hidden");
			foreach (GameObject g in live)
			{
				if (g.layer == hidden || !Shown(g)) continue;
				tk2dTextMesh tm = g.GetComponent<tk2dTextMesh>();
				if (tm != null && !string.IsNullOrEmpty(tm.text)) texts.Add(g.name + ": " + tm.text.Replace("\n", " / "));
				SysFontText st = g.GetComponent<SysFontText>();
				if (st != null && !string.IsNullOrEmpty(st.Text)) texts.Add(g.name + ": " + st.Text.Replace("\n", " / "));
			}
			s.AppendLine("texts:");
			foreach (string t in texts) s.AppendLine("  " + t);
			IEnumerable<string> buttons = live.Where(Reachable).GroupBy(g => g.name).Select(g => g.Count() > 1 ? g.Key + " x" + g.Count() : g.Key);
			s.AppendLine("buttons: " + string.Join(", ", buttons));
			return s.ToString();
		}
	}
}
