// Stand-in for the Unity player itself: object registry, frame loop, lifecycle messages by name, coroutines, scenes and settings.
// The start program and tests drive it (Step/Run, RegisterScene, LoadFirstScene, Reset).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public static class EngineHost
	{
		/// <summary>
		/// Each Step adds exactly this much to both real time and game time, so frames never vary
		/// in length; in Unity, Time.deltaTime and realtimeSinceStartup follow the measured frame
		/// time.
		/// </summary>
		public const float FrameTime = 1f / 60f;

		#region Settings
		public static int ScreenWidth = 1280, ScreenHeight = 720;
		public static RuntimePlatform Platform = RuntimePlatform.Android;
		public static SystemLanguage Language = SystemLanguage.English;
		// DataFolder: where Resources and TextAssets are read; DataPath: Application.dataPath (the game writes there).
		public static string DataFolder, DataPath = "", SaveFolder, PersistentDataPath = "", WwwBaseUrl;
		// Script execution order (lower first, default 0) for Awake in scene builds, Start and the per-frame messages.
		public static readonly Dictionary<Type, int> ScriptOrder = new Dictionary<Type, int>();
		public static Action<string> LogSink { get => Debug.Sink; set => Debug.Sink = value; }

		static string[] s_Layers = { "Default", "TransparentFX", "Ignore Raycast", "", "Water" };
		public static void SetLayers(string[] names) => s_Layers = (string[])names.Clone();
		internal static int LayerOf(string name) => string.IsNullOrEmpty(name) ? -1 : Array.IndexOf(s_Layers, name);
		#endregion

		#region State
		public static bool QuitRequested;
		public static string LoadedLevelName = "";
		static double s_RealTime, s_Accumulator;
		static int s_FixedCount, s_BuildDepth;
		public static float RealTime => (float)s_RealTime;

		internal static readonly List<GameObject> Objects = new List<GameObject>();
		internal static readonly List<Collider> Colliders = new List<Collider>();
		static readonly List<Rigidbody> s_Bodies = new List<Rigidbody>();
		static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
		static readonly List<MonoBehaviour> s_StartQueue = new List<MonoBehaviour>(), s_Deferred = new List<MonoBehaviour>();
		static readonly List<Object> s_PendingDestroy = new List<Object>();
		static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
		static readonly Dictionary<string, Action> s_Scenes = new Dictionary<string, Action>();
		static string s_PendingLevel;
		static AsyncOperation s_PendingAsync;

		public static IEnumerable<GameObject> AllObjects => Objects.Where(g => g.IsAlive).ToArray();
		#endregion

		#region Host API
		public static void Reset()
		{
			s_BuildDepth = 0;
			s_Deferred.Clear();
			foreach (GameObject go in Objects.ToArray())
				if (go.IsAlive && go.transform.m_Parent == null) DestroyGameObject(go);
			Objects.Clear(); Colliders.Clear(); s_Bodies.Clear(); s_Behaviours.Clear(); s_StartQueue.Clear();
			s_PendingDestroy.Clear(); s_Coroutines.Clear();
			s_PendingLevel = null; s_PendingAsync = null;
			LoadedLevelName = ""; QuitRequested = false;
			s_RealTime = s_Accumulator = 0; s_FixedCount = 0;
			Time.Reset(); Input.Reset(); PlayerPrefs.Unload(); Resources.Reset();
		}

		// Marks a scene-built object as a prefab: it and its children stay out of the scene until instantiated.
		// A kept prefab is an asset that outlives scene loads (one that a DontDestroyOnLoad object uses).
		public static void MakePrefab(GameObject go, bool keep = false)
		{
			go.m_Prefab = true;
			go.m_DontDestroy = keep;
		}

		public static void RegisterScene(string name, Action build) => s_Scenes[name] = build;
		public static void LoadFirstScene(string name) => DoLoad(name);

		// Runs a scene builder: Awake/OnEnable of everything it creates run after it returns, in ScriptOrder.
		public static void Build(Action build)
		{
			s_BuildDepth++;
			try { build(); }
			catch (Exception e) { LogException(e); }
			finally { s_BuildDepth--; }
			if (s_BuildDepth > 0) return;
			MonoBehaviour[] list = s_Deferred.OrderBy(m => m.m_Order).ToArray();
			s_Deferred.Clear();
			foreach (MonoBehaviour mb in list)
			{
				mb.m_AwakeQueued = false;
				if (mb.IsAlive && !mb.m_Awoken && mb.m_GameObject.activeInHierarchy) Activate(mb);
			}
		}

		public static void Run(float seconds)
		{
			int frames = (int)Math.Ceiling(seconds / FrameTime - 1e-4);
			for (int i = 0; i < frames; i++) Step();
		}

		public static void Step()
		{
			s_RealTime += FrameTime;
			Time.s_FrameCount++;
			Input.BeginFrame();
			float dt = FrameTime * Time.s_TimeScale;
			Time.s_DeltaTime = dt;
			Time.s_Time += dt;
			RunPendingStarts();

			s_Accumulator += dt;
			for (int steps = 0; ; steps++)
			{
				float fdt = Time.s_FixedDeltaTime;
				if (fdt <= 0 || s_Accumulator < fdt * (1 - 1e-5)) break;
				// After 1000 fixed steps in one frame, the remaining backlog is dropped; Unity
				// limits catch-up through Time.maximumDeltaTime instead. For example, timeScale
				// 100 with fixedDeltaTime 0.02 adds 1.667 s a frame, which runs 83 steps and
				// carries about 0.007 s, well under this cap.
				if (steps >= 1000) { s_Accumulator = 0; break; }
				s_Accumulator -= fdt;
				Time.s_FixedTime += fdt;
				s_FixedCount++;
				Time.s_InFixed = true;
				try
				{
					CallAll("FixedUpdate");
					foreach (Rigidbody rb in s_Bodies.ToArray())
						if (rb.IsAlive && rb.m_GameObject.activeInHierarchy) rb.Integrate(fdt);
					ResumeCoroutines(c => c.m_Wait == Wait.Fixed && s_FixedCount > c.m_YieldFixed);
				}
				finally { Time.s_InFixed = false; }
				RunPendingStarts();
			}

			CallAll("Update");
			ResumeCoroutines(c => Time.s_FrameCount > c.m_YieldFrame && (c.m_Wait == Wait.NextFrame
				|| c.m_Wait == Wait.Seconds && Time.s_Time >= c.m_WakeTime
				|| c.m_Wait == Wait.Poll && PollDone(c.m_WaitOn)));
			CallAll("LateUpdate");
			foreach (GameObject go in Objects.ToArray())
			{
				if (!go.activeInHierarchy) continue;
				foreach (Component c in go.m_Components.ToArray())
					if (c.IsAlive)
						try { c.EngineTick(dt); } catch (Exception e) { LogException(e); }
			}
			CallAll("OnGUI");
			ResumeCoroutines(c => c.m_Wait == Wait.EndOfFrame);
			ProcessDestroys();
			ProcessLoads();
			Compact();
			Input.EndFrame();
		}

		public static void SendApplicationPause(bool paused) => Broadcast("OnApplicationPause", paused);
		public static void SendApplicationQuit()
		{
			Broadcast("OnApplicationQuit", null);
			PlayerPrefs.Save();
		}
		static void Broadcast(string message, object arg)
		{
			foreach (MonoBehaviour mb in s_Behaviours.ToArray())
				if (mb.IsAlive && mb.m_GameObject.activeInHierarchy) CallMessage(mb, message, arg);
		}
		#endregion

		#region Logging
		internal static void Log(string s) => Debug.Log(s);
		internal static void LogError(string s) => Debug.LogError(s);
		internal static void LogException(Exception e) => Debug.LogException(e is TargetInvocationException t && t.InnerException != null ? t.InnerException : e);
		#endregion

		#region Objects and lifecycle
		internal static void Register(GameObject go) => Objects.Add(go);

		internal static void Attach(GameObject go, Component c)
		{
			c.m_GameObject = go;
			go.m_Components.Add(c);
			if (c is Collider col) Colliders.Add(col);
			else if (c is Rigidbody rb) s_Bodies.Add(rb);
			else if (c is MonoBehaviour mb)
			{
				mb.m_Order = ScriptOrder.TryGetValue(mb.GetType(), out int o) ? o : 0;
				int i = s_Behaviours.Count;
				while (i > 0 && s_Behaviours[i - 1].m_Order > mb.m_Order) i--;
				s_Behaviours.Insert(i, mb);
			}
		}

		internal static void AwakeIfActive(Component c)
		{
			if (c is MonoBehaviour mb && c.m_GameObject.activeInHierarchy) Activate(mb);
		}

		// The behaviour's GameObject became (or is) active in the hierarchy.
		static void Activate(MonoBehaviour mb)
		{
			if (!mb.m_Awoken)
			{
				if (s_BuildDepth > 0)
				{
					if (!mb.m_AwakeQueued) { mb.m_AwakeQueued = true; s_Deferred.Add(mb); }
					return;
				}
				mb.m_Awoken = true;
				Call(mb, "Awake");
			}
			if (mb.IsAlive && mb.enabled && mb.m_GameObject.activeInHierarchy)
			{
				Call(mb, "OnEnable");
				QueueStart(mb);
			}
		}

		static void Deactivate(MonoBehaviour mb)
		{
			if (mb.m_Awoken && mb.enabled) Call(mb, "OnDisable");
			StopCoroutines(mb, null);
		}

		static void QueueStart(MonoBehaviour mb)
		{
			if (mb.m_Started || mb.m_StartPending) return;
			mb.m_StartPending = true;
			s_StartQueue.Add(mb);
		}

		static void RunPendingStarts()
		{
			for (int guard = 0; s_StartQueue.Count > 0 && guard < 100; guard++)
			{
				MonoBehaviour[] batch = s_StartQueue.OrderBy(m => m.m_Order).ToArray();
				s_StartQueue.Clear();
				foreach (MonoBehaviour mb in batch)
				{
					mb.m_StartPending = false;
					if (mb.m_Started || !mb.IsAlive || !mb.enabled || !mb.m_GameObject.activeInHierarchy) continue;
					mb.m_Started = true;
					if (Call(mb, "Start") is IEnumerator routine) StartCoroutine(mb, routine, null);
				}
			}
		}

		internal static void ActiveChanged(GameObject go, bool wasActive)
		{
			bool now = go.activeInHierarchy;
			if (now != wasActive) Propagate(go, now, true);
		}

		static void Propagate(GameObject go, bool active, bool top)
		{
			if (!top && !go.m_ActiveSelf) return;
			foreach (Component c in go.m_Components.ToArray())
				if (c is MonoBehaviour mb && mb.IsAlive)
				{
					if (active) Activate(mb);
					else Deactivate(mb);
				}
			foreach (Transform child in go.transform.m_Children.ToArray())
				Propagate(child.m_GameObject, active, false);
		}

		internal static void EnabledChanged(Behaviour b)
		{
			if (b is not MonoBehaviour mb || !mb.m_Awoken || !mb.IsAlive || !mb.m_GameObject.activeInHierarchy) return;
			if (mb.enabled)
			{
				Call(mb, "OnEnable");
				QueueStart(mb);
			}
			else Call(mb, "OnDisable");
		}

		static void CallAll(string message)
		{
			foreach (MonoBehaviour mb in s_Behaviours.ToArray())
				if (mb.m_Started && mb.IsAlive && mb.enabled && mb.m_GameObject.activeInHierarchy) Call(mb, message);
		}
		#endregion

		#region Messages by name
		static readonly Dictionary<(Type, string, int), MethodInfo> s_Methods = new Dictionary<(Type, string, int), MethodInfo>();

		// First method of that name found from the runtime type down its base classes (private included), with at most maxParams parameters.
		static MethodInfo FindMethod(Type type, string name, int maxParams)
		{
			var key = (type, name, maxParams);
			if (s_Methods.TryGetValue(key, out MethodInfo found)) return found;
			for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= maxParams) { found = m; break; }
			return s_Methods[key] = found;
		}

		static object Call(MonoBehaviour mb, string name)
		{
			MethodInfo m = FindMethod(mb.GetType(), name, 0);
			return m == null ? null : Invoke(m, mb, null);
		}

		static object Invoke(MethodInfo m, object target, object[] args)
		{
			try { return m.Invoke(target, args); }
			catch (Exception e) { LogException(e); return null; }
		}

		internal static bool CallMessage(MonoBehaviour mb, string name, object value)
		{
			MethodInfo m = FindMethod(mb.GetType(), name, 1);
			if (m == null) return false;
			Invoke(m, mb, m.GetParameters().Length == 0 ? null : new[] { value });
			return true;
		}
		#endregion

		#region Coroutines
		internal enum Wait { NextFrame, Fixed, Seconds, EndOfFrame, Child, Poll }

		internal static IEnumerator InvokeCoroutineMethod(MonoBehaviour mb, string name, object value)
		{
			MethodInfo m = FindMethod(mb.GetType(), name, 1);
			if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
			{
				LogError("Coroutine '" + name + "' couldn't be started!");
				return null;
			}
			return Invoke(m, mb, m.GetParameters().Length == 0 ? null : new[] { value }) as IEnumerator;
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
		{
			if (routine == null) return null;
			if (!owner.IsAlive || !owner.m_GameObject.activeInHierarchy)
			{
				LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var c = new Coroutine { m_Routine = routine, m_Owner = owner, m_Name = name };
			s_Coroutines.Add(c);
			Advance(c);
			return c;
		}

		internal static void StopCoroutines(MonoBehaviour owner, string name)
		{
			foreach (Coroutine c in s_Coroutines.ToArray())
				if (ReferenceEquals(c.m_Owner, owner) && (name == null || c.m_Name == name)) Kill(c);
		}

		static void Kill(Coroutine c)
		{
			c.m_Done = true;
			s_Coroutines.Remove(c);
		}

		static void Advance(Coroutine c)
		{
			if (c.m_Done) return;
			if (!c.m_Owner.IsAlive || !c.m_Owner.m_GameObject.activeInHierarchy) { Kill(c); return; }
			bool more;
			try { more = c.m_Routine.MoveNext(); }
			catch (Exception e) { LogException(e); more = false; }
			if (c.m_Done) return;
			if (!more) { Finish(c); return; }
			object y = c.m_Routine.Current;
			c.m_WaitOn = y;
			c.m_YieldFrame = Time.s_FrameCount;
			c.m_YieldFixed = s_FixedCount;
			switch (y)
			{
				case WaitForFixedUpdate _: c.m_Wait = Wait.Fixed; break;
				case WaitForEndOfFrame _: c.m_Wait = Wait.EndOfFrame; break;
				case WaitForSeconds w:
					c.m_Wait = Wait.Seconds;
					c.m_WakeTime = (Time.s_InFixed ? Time.s_FixedTime : Time.s_Time) + w.m_Seconds;
					break;
				case Coroutine child when !child.m_Done:
					c.m_Wait = Wait.Child;
					child.m_Waiters.Add(c);
					break;
				case WWW _:
				case AsyncOperation _: c.m_Wait = Wait.Poll; break;
				default: c.m_Wait = Wait.NextFrame; break;
			}
		}

		// A finished coroutine resumes the coroutines that yielded it, right away.
		static void Finish(Coroutine c)
		{
			c.m_Done = true;
			s_Coroutines.Remove(c);
			foreach (Coroutine w in c.m_Waiters.ToArray())
				if (!w.m_Done && w.m_Wait == Wait.Child && ReferenceEquals(w.m_WaitOn, c)) Advance(w);
			c.m_Waiters.Clear();
		}

		static void ResumeCoroutines(Func<Coroutine, bool> ready)
		{
			if (s_Coroutines.Count == 0) return;
			foreach (Coroutine c in s_Coroutines.ToArray())
				if (!c.m_Done && ready(c)) Advance(c);
		}

		static bool PollDone(object o)
		{
			if (o is WWW www) { www.WaitDone(); return true; }
			return o is AsyncOperation op && op.isDone;
		}
		#endregion

		#region Destroy
		internal static void Destroy(Object obj, bool immediate)
		{
			if (obj is null || obj.m_Destroyed) return;
			if (obj is Transform) { LogError("Can't destroy Transform component of '" + obj.name + "'. Destroy the GameObject instead."); return; }
			if (immediate) DestroyNow(obj);
			else if (!s_PendingDestroy.Contains(obj)) s_PendingDestroy.Add(obj);
		}

		static void ProcessDestroys()
		{
			while (s_PendingDestroy.Count > 0)
			{
				Object[] list = s_PendingDestroy.ToArray();
				s_PendingDestroy.Clear();
				foreach (Object o in list) DestroyNow(o);
			}
		}

		static void DestroyNow(Object obj)
		{
			if (obj.m_Destroyed) return;
			if (obj is GameObject go) DestroyGameObject(go);
			else if (obj is Component c) DestroyComponent(c, c.m_GameObject != null && c.m_GameObject.activeInHierarchy, true);
			else obj.m_Destroyed = true;
		}

		static void DestroyGameObject(GameObject go)
		{
			bool active = go.activeInHierarchy;
			Transform t = go.transform;
			t.m_Parent?.m_Children.Remove(t);
			t.m_Parent = null;
			Teardown(go, active);
		}

		static void Teardown(GameObject go, bool active)
		{
			if (go.m_Destroyed) return;
			foreach (Component c in go.m_Components.ToArray()) DestroyComponent(c, active, false);
			go.m_Destroyed = true;
			foreach (Transform child in go.transform.m_Children.ToArray())
				Teardown(child.m_GameObject, active && child.m_GameObject.m_ActiveSelf);
		}

		static void DestroyComponent(Component c, bool active, bool remove)
		{
			if (c.m_Destroyed) return;
			if (c is MonoBehaviour mb)
			{
				if (mb.m_Awoken && mb.enabled && active) Call(mb, "OnDisable");
				if (mb.m_Awoken) Call(mb, "OnDestroy");
				StopCoroutines(mb, null);
			}
			c.m_Destroyed = true;
			if (remove) c.m_GameObject.m_Components.Remove(c);
		}

		static void Compact()
		{
			Objects.RemoveAll(o => o.m_Destroyed);
			Colliders.RemoveAll(o => o.m_Destroyed);
			s_Bodies.RemoveAll(o => o.m_Destroyed);
			s_Behaviours.RemoveAll(o => o.m_Destroyed);
		}
		#endregion

		#region Scenes
		internal static void RequestLoad(string name) => s_PendingLevel = name;

		internal static AsyncOperation RequestLoadAsync(string name)
		{
			// A new request replaces an async load that is still pending, so the earlier operation
			// never reports isDone; Unity instead queues async loads and completes each in turn.
			s_PendingAsync = new AsyncOperation { m_Level = name };
			return s_PendingAsync;
		}

		// At the end of the frame: a parked async load reports exactly 0.9; once allowed it loads and reports 1.
		static void ProcessLoads()
		{
			AsyncOperation op = s_PendingAsync;
			if (op != null)
			{
				op.progress = 0.9f;
				if (op.allowSceneActivation)
				{
					s_PendingAsync = null;
					DoLoad(op.m_Level);
					op.progress = 1f;
					op.isDone = true;
				}
			}
			if (s_PendingLevel != null)
			{
				string name = s_PendingLevel;
				s_PendingLevel = null;
				DoLoad(name);
			}
		}

		static void DoLoad(string name)
		{
			if (name == null || !s_Scenes.TryGetValue(name, out Action build))
			{
				LogError("Level '" + name + "' couldn't be loaded because it has not been registered (EngineHost.RegisterScene).");
				return;
			}
			foreach (GameObject go in Objects.ToArray())
				if (go.IsAlive && go.transform.m_Parent == null && !go.m_DontDestroy) DestroyGameObject(go);
			s_PendingDestroy.RemoveAll(o => o.m_Destroyed);
			Compact();
			LoadedLevelName = name;
			Build(build);
			ProcessDestroys(); // e.g. a second persistent singleton that destroyed itself in Awake goes before any Start
		}
		#endregion

		#region Instantiate
		internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
		{
			if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = original as GameObject ?? (original as Component)?.gameObject;
			if (src == null)
			{
				Object copy = original.CloneObject();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject root = CloneTree(src, null, map);
			foreach (KeyValuePair<Object, Object> kv in map.ToArray())
				if (kv.Key is Component from && !(from is Transform)) CopyFields(from, kv.Value, from.GetType(), map, 0);
			Func<Object, Object> remap = o => o is not null && map.TryGetValue(o, out Object c) ? c : o;
			foreach (Object o in map.Values.ToArray())
				if (o is Component c && !(c is Transform))
					try { c.OnCloned(remap); } catch (Exception e) { LogException(e); }
			root.transform.localPosition = position ?? src.transform.position;
			root.transform.localRotation = rotation ?? src.transform.rotation;
			root.transform.localScale = src.transform.localScale;
			root.name = src.name + "(Clone)";
			// Awake/OnEnable of the copy run now, after its fields are in place (postponed while it is inactive).
			if (root.activeInHierarchy) Propagate(root, true, true);
			return map[original];
		}

		static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
		{
			var go = new GameObject(src.name) { layer = src.layer, tag = src.tag, hideFlags = src.hideFlags };
			go.m_ActiveSelf = src.m_ActiveSelf;
			Transform t = go.transform, st = src.transform;
			map[src] = go;
			map[st] = t;
			t.m_Parent = parent;
			parent?.m_Children.Add(t);
			t.localPosition = st.localPosition;
			t.localRotation = st.localRotation;
			t.localScale = st.localScale;
			foreach (Component c in src.m_Components)
			{
				if (c is Transform || !c.IsAlive) continue;
				var n = (Component)Activator.CreateInstance(c.GetType(), true);
				if (c is Behaviour b) ((Behaviour)n).m_Enabled = b.m_Enabled;
				Attach(go, n);
				map[c] = n;
			}
			foreach (Transform child in st.m_Children)
				CloneTree(child.m_GameObject, t, map);
			return go;
		}

		// Engine and plugin stand-in types copy all their fields; game scripts copy what the engine serializes
		// (public or [SerializeField], not readonly or [NonSerialized]). References into the copied hierarchy are re-pointed.
		static void CopyFields(object from, object to, Type type, Dictionary<Object, Object> map, int depth)
		{
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
			{
				bool stub = t.Assembly == typeof(Object).Assembly;
				foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				{
					if (f.IsNotSerialized) continue;
					if (!stub && (f.IsInitOnly || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false)) || !Serializable(f.FieldType))) continue;
					f.SetValue(to, CopyValue(f.GetValue(from), map, depth, stub));
				}
			}
		}

		static bool Serializable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			// A jagged array, or a List of Lists, passes this test whenever its innermost element
			// type does, so such fields are copied on Instantiate; Unity does not serialize nested
			// arrays or lists and leaves them out.
			if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
			if (t.Namespace == "UnityEngine") return !typeof(Delegate).IsAssignableFrom(t);
			return !t.IsAbstract && !t.IsInterface && !t.ContainsGenericParameters && t.IsDefined(typeof(SerializableAttribute), false);
		}

		static object CopyValue(object v, Dictionary<Object, Object> map, int depth, bool shallow)
		{
			switch (v)
			{
				case null: return null;
				case Object o: return map.TryGetValue(o, out Object c) ? c : o;
				case string _: return v;
				case Array a:
				{
					Type et = a.GetType().GetElementType();
					if (et.IsPrimitive || et.IsEnum) return a.Clone();
					Array r = Array.CreateInstance(et, a.Length);
					for (int i = 0; i < a.Length; i++) r.SetValue(CopyValue(a.GetValue(i), map, depth, shallow), i);
					return r;
				}
			}
			Type t = v.GetType();
			// A struct is returned as it is, so an Object reference held inside a serializable
			// struct field still points into the original hierarchy; Unity re-points such
			// references to the copy.
			if (t.IsValueType) return v;
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var src = (IList)v;
				var r = (IList)Activator.CreateInstance(t);
				foreach (object e in src) r.Add(CopyValue(e, map, depth, shallow));
				return r;
			}
			if (shallow || t.Namespace == "UnityEngine" || depth > 7 || !t.IsDefined(typeof(SerializableAttribute), false)) return v;
			object copy = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
			CopyFields(v, copy, t, map, depth + 1);
			return copy;
		}
		#endregion
	}
}
