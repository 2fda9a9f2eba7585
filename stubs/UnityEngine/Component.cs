// Stand-in for UnityEngine.Component and Behaviour: attached to a GameObject, lookups and shortcuts.
using System;

namespace UnityEngine
{
	/// <summary>
	/// Components hold a reference to their GameObject and forward component lookups, tag,
	/// SendMessage and, when a GameObject is set, name to it. Derived stubs override EngineTick and
	/// OnCloned to receive the host's per-frame and Instantiate calls.
	/// </summary>
	public class Component : Object
	{
		internal GameObject m_GameObject;

		public GameObject gameObject => m_GameObject;
		public Transform transform => m_GameObject?.transform;
		public string tag { get => m_GameObject.tag; set => m_GameObject.tag = value; }
		internal override string GetName() => m_GameObject != null ? m_GameObject.name : base.GetName();
		internal override void SetName(string value) { if (m_GameObject != null) m_GameObject.name = value; else base.SetName(value); }

		public T GetComponent<T>() => m_GameObject.GetComponent<T>();
		public T GetComponentInChildren<T>() => m_GameObject.GetComponentInChildren<T>();
		public T[] GetComponentsInChildren<T>() => m_GameObject.GetComponentsInChildren<T>(false);
		public T[] GetComponentsInChildren<T>(bool includeInactive) => m_GameObject.GetComponentsInChildren<T>(includeInactive);
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => m_GameObject.SendMessage(methodName, value, options);

		public Camera camera => GetComponent<Camera>();
		public Rigidbody rigidbody => GetComponent<Rigidbody>();
		public Renderer renderer => GetComponent<Renderer>();
		public AudioSource audio => GetComponent<AudioSource>();
		public ParticleSystem particleSystem => GetComponent<ParticleSystem>();
		public Animation animation => GetComponent<Animation>();

		// Called by the frame loop once per rendered frame after LateUpdate (presentation clocks).
		internal virtual void EngineTick(float dt) { }
		// Called after Instantiate copied the fields; remap maps originals to their copies.
		internal virtual void OnCloned(Func<Object, Object> remap) { }
	}

	public class Behaviour : Component
	{
		internal bool m_Enabled = true;
		public bool enabled
		{
			get => m_Enabled;
			set { if (m_Enabled == value) return; m_Enabled = value; EngineHost.EnabledChanged(this); }
		}
	}
}
