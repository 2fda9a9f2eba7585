// Stand-in for UnityEngine.Object: identity with fake null, Instantiate, deferred Destroy, FindObjectsOfType.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// A destroyed or absent object compares equal to null and converts to false. Two live objects
	/// are equal only as the same reference. The hash is an id from a static counter, and a clone
	/// gets a new one. Instantiate and Destroy go to EngineHost.
	/// </summary>
	public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSave = 4, NotEditable = 8, HideAndDontSave = 13 }

	public class Object
	{
		static int s_NextId;
		string m_Name = "";
		internal bool m_Destroyed;
		int m_Id = ++s_NextId;

		public string name { get => GetName(); set => SetName(value); }
		public HideFlags hideFlags { get; set; }

		internal virtual string GetName() => m_Name;
		internal virtual void SetName(string value) => m_Name = value ?? "";
		internal virtual bool IsAlive => !m_Destroyed;
		internal virtual Object CloneObject() { var o = (Object)MemberwiseClone(); o.m_Destroyed = false; o.m_Id = ++s_NextId; return o; }

		static bool Alive(Object o) => o is not null && o.IsAlive;
		public static implicit operator bool(Object o) => Alive(o);
		public static bool operator ==(Object a, Object b)
		{
			bool la = Alive(a), lb = Alive(b);
			if (!la || !lb) return !la && !lb;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) => !(a == b);
		public override bool Equals(object o) => o is Object u ? this == u : o == null && !IsAlive;
		public override int GetHashCode() => m_Id;
		public override string ToString() => name + " (" + GetType().FullName + ")";

		public static Object Instantiate(Object original) => EngineHost.Instantiate(original, null, null);
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => EngineHost.Instantiate(original, position, rotation);
		public static void Destroy(Object obj) => EngineHost.Destroy(obj, false);
		public static void DestroyImmediate(Object obj) => EngineHost.Destroy(obj, true);
		public static void DestroyObject(Object obj) => EngineHost.Destroy(obj, false);
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go) go.transform.root.gameObject.m_DontDestroy = true;
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			var found = new List<Object>();
			foreach (GameObject go in EngineHost.Objects)
			{
				if (!go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) found.Add(go);
				foreach (Component c in go.m_Components)
					if (type.IsInstanceOfType(c) && c.IsAlive) found.Add(c);
			}
			Array result = Array.CreateInstance(typeof(Object).IsAssignableFrom(type) ? type : typeof(Object), found.Count);
			for (int i = 0; i < found.Count; i++) result.SetValue(found[i], i);
			return (Object[])result;
		}
	}
}
