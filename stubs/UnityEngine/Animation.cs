// Stand-in for UnityEngine's legacy Animation and AnimationState: per-clip play state and clocks, no poses.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class AnimationState
	{
		public string name { get; internal set; }
		public float length { get; internal set; }
		public float time { get; set; }
		public float speed { get; set; } = 1f;
		// Default follows the owning Animation's wrapMode.
		public WrapMode wrapMode { get; set; } = WrapMode.Default;
		public bool enabled { get; set; }
		public float normalizedTime { get { return length > 0f ? time / length : 0f; } set { time = value * length; } }

		internal AnimationState Copy() => (AnimationState)MemberwiseClone();
	}

	public class Animation : Behaviour, IEnumerable
	{
		List<AnimationState> m_States = new List<AnimationState>();

		public WrapMode wrapMode { get; set; } = WrapMode.Default;
		public bool isPlaying => m_States.Exists(s => s.enabled);
		public AnimationState this[string name] => m_States.Find(s => s.name == name);
		public int GetClipCount() => m_States.Count;

		// Clips come from the scene builder: a name and a length in seconds. The first one added is the default clip.
		public void AddClip(string name, float length)
		{
			AnimationState s = this[name];
			if (s == null) m_States.Add(s = new AnimationState { name = name });
			s.length = length;
		}

		public bool Play() => m_States.Count > 0 && Play(m_States[0].name);

		// Stops the other clips; a clip already playing carries on without rewinding.
		public bool Play(string name)
		{
			AnimationState target = this[name];
			if (target == null) return false;
			foreach (AnimationState s in m_States)
				if (s != target) { s.enabled = false; s.time = 0f; }
			if (!target.enabled) { target.time = 0f; target.enabled = true; }
			return true;
		}

		// The fade is not modelled: the target takes over at once.
		public void CrossFade(string name) => Play(name);
		public void CrossFade(string name, float fadeLength) => Play(name);

		public void Stop() { foreach (AnimationState s in m_States) { s.enabled = false; s.time = 0f; } }
		public void Stop(string name) { AnimationState s = this[name]; if (s != null) { s.enabled = false; s.time = 0f; } }
		public bool IsPlaying(string name) { AnimationState s = this[name]; return s != null && s.enabled; }

		public IEnumerator GetEnumerator() => m_States.ToArray().GetEnumerator();

		internal override void EngineTick(float dt)
		{
			if (!enabled) return;
			foreach (AnimationState s in m_States)
			{
				if (!s.enabled) continue;
				s.time += dt * s.speed;
				WrapMode mode = s.wrapMode != WrapMode.Default ? s.wrapMode : wrapMode;
				if (mode == WrapMode.Loop || mode == WrapMode.PingPong) continue;
				if (mode == WrapMode.ClampForever) { if (s.time > s.length) s.time = s.length; continue; }
				if (s.time >= s.length || s.time < 0f) { s.enabled = false; s.time = 0f; }
			}
		}

		internal override void OnCloned(System.Func<Object, Object> remap)
		{
			m_States = m_States.ConvertAll(s => s.Copy());
		}
	}
}
