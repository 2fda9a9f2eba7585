using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;

namespace Start
{
	/// <summary>
	/// One run of the game as the Unity player ran it: the project settings, the scene builders, the frame loop,
	/// and the console commands (wait, tap, touch, swipe, key, screen).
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
			EngineHost.SetLayers(s_Layers);
			EngineHost.LogSink = s => m_Out.AppendLine(s);
			Scenes.Register(tuner ?? new Dictionary<string, string>());
			EngineHost.LoadFirstScene(firstScene);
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
			return go.activeInHierarchy;
		}

		/// <summary>Presses and releases the active button on the object of that name (one on screen first).</summary>
		public void Tap(string name)
		{
			tk2dUIItem item = EngineHost.AllObjects.Where(g => g.name == name && ActiveInHierarchy(g)).OrderBy(InHiddenPopup)
				.Select(g => g.GetComponent<tk2dUIItem>()).FirstOrDefault(i => i != null && i.enabled);
			if (item == null)
			{
				m_Out.AppendLine("no active button named " + name);
				return;
			}
			item.Press();
			Wait(EngineHost.FrameTime);
			item.Release();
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

		/// <summary>A popup or HUD slider that is not visible waits off-screen: what it holds is not seen.</summary>
		static bool InHiddenPopup(GameObject g)
		{
			for (Transform t = g.transform; t != null; t = t.parent)
			{
				PopUp p = t.GetComponent<PopUp>();
				if (p != null && !p.Visible) return true;
				SliderElement e = t.GetComponent<SliderElement>();
				if (e != null && !e.Visible) return true;
			}
			return false;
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
				if (g.layer == hidden || InHiddenPopup(g)) continue;
				tk2dTextMesh tm = g.GetComponent<tk2dTextMesh>();
				if (tm != null && !string.IsNullOrEmpty(tm.text)) texts.Add(g.name + ": " + tm.text.Replace("\n", " / "));
				SysFontText st = g.GetComponent<SysFontText>();
				if (st != null && !string.IsNullOrEmpty(st.Text)) texts.Add(g.name + ": " + st.Text.Replace("\n", " / "));
			}
			s.AppendLine("texts:");
			foreach (string t in texts) s.AppendLine("  " + t);
			IEnumerable<string> buttons = live.Where(g => !InHiddenPopup(g)).Where(g => { tk2dUIItem i = g.GetComponent<tk2dUIItem>(); return i != null && i.enabled; }).Select(g => g.name).Distinct();
			s.AppendLine("buttons: " + string.Join(", ", buttons));
			return s.ToString();
		}
	}
}
