// Stand-in for UnityEngine.GameObject: components, active state, layer/tag, Find, SendMessage.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// GameObject keeps its components in a list, gets a Transform when constructed, and is active
	/// in the hierarchy only while it and every ancestor are active and none of them is a prefab.
	/// Unity rejects an undefined tag and a layer outside 0 to 31. This stub accepts any value for
	/// tag and layer. Its FindGameObjectsWithTag gives an empty array for an undefined tag, where
	/// Unity throws.
	/// </summary>
	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_Components = new List<Component>();
		internal bool m_ActiveSelf = true;
		internal bool m_DontDestroy;
		// A prefab: kept out of the scene (no messages, not found) until Instantiate makes a live copy of it.
		internal bool m_Prefab;
		Transform m_Transform;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			this.name = name;
			EngineHost.Register(this);
			m_Transform = (Transform)AddComponent(typeof(Transform));
		}

		public Transform transform => m_Transform;
		public GameObject gameObject => this;
		public int layer { get; set; }
		public string tag { get; set; } = "Untagged";
		public bool activeSelf => m_ActiveSelf;
		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = m_Transform; t != null; t = t.m_Parent)
					if (!t.m_GameObject.m_ActiveSelf || t.m_GameObject.m_Prefab) return false;
				return IsAlive;
			}
		}

		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value) return;
			bool was = activeInHierarchy;
			m_ActiveSelf = value;
			EngineHost.ActiveChanged(this, was);
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type type)
		{
			var c = (Component)Activator.CreateInstance(type, true);
			EngineHost.Attach(this, c);
			EngineHost.AwakeIfActive(c);
			return c;
		}

		public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
		public Component GetComponent(Type type)
		{
			foreach (Component c in m_Components)
				if (type.IsInstanceOfType(c)) return c;
			return null;
		}
		public T GetComponentInChildren<T>()
		{
			T[] a = GetComponentsInChildren<T>(false);
			return a.Length > 0 ? a[0] : default;
		}
		public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			var l = new List<T>();
			Collect(this, includeInactive, l);
			return l.ToArray();
		}
		static void Collect<T>(GameObject go, bool inactive, List<T> l)
		{
			if (!inactive && !go.activeInHierarchy) return;
			foreach (Component c in go.m_Components)
				if (c is T t) l.Add(t);
			foreach (Transform child in go.m_Transform.m_Children.ToArray())
				Collect(child.m_GameObject, inactive, l);
		}

		public Camera camera => GetComponent<Camera>();
		public Rigidbody rigidbody => GetComponent<Rigidbody>();
		public Renderer renderer => GetComponent<Renderer>();
		public AudioSource audio => GetComponent<AudioSource>();
		public ParticleSystem particleSystem => GetComponent<ParticleSystem>();
		public Animation animation => GetComponent<Animation>();

		public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
		public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
		public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			foreach (Component c in m_Components.ToArray())
				if (c is MonoBehaviour mb && c.IsAlive)
					received |= EngineHost.CallMessage(mb, methodName, value);
			if (!received && options == SendMessageOptions.RequireReceiver)
				EngineHost.LogError("SendMessage " + methodName + " has no receiver! (" + name + ")");
		}

		public static GameObject Find(string name)
		{
			foreach (GameObject go in EngineHost.Objects)
				if (go.GetName() == name && go.activeInHierarchy) return go;
			return null;
		}
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			var l = new List<GameObject>();
			foreach (GameObject go in EngineHost.Objects)
				if (go.tag == tag && go.activeInHierarchy) l.Add(go);
			return l.ToArray();
		}
	}
}
