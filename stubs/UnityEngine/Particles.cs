// Stand-in for UnityEngine.ParticleSystem (legacy API) and its renderer: a play clock and the settings, no particles are simulated.
namespace UnityEngine
{
	public enum ParticleSystemRenderMode { Billboard = 0, Stretch = 1, HorizontalBillboard = 2, VerticalBillboard = 3, Mesh = 4 }

	public class ParticleSystemRenderer : Renderer
	{
		public ParticleSystemRenderMode renderMode { get; set; }
		public float lengthScale { get; set; } = 2f;
	}

	public class ParticleSystem : Component
	{
		public struct Particle
		{
			public Vector3 position, velocity;
			public float lifetime, startLifetime, size, rotation;
			public Color32 color;
		}

		enum State { Stopped, Playing, Paused }

		// Plays from creation, like a scene's system with Play On Awake; the builder may Stop() it.
		State m_State = State.Playing;
		float m_Time;

		public float duration { get; set; } = 5f;
		public bool loop { get; set; } = true;
		public float playbackSpeed { get; set; } = 1f;
		public float emissionRate { get; set; } = 10f;
		public float startLifetime { get; set; } = 5f;
		public float startSpeed { get; set; } = 5f;
		public float startSize { get; set; } = 1f;
		public float startRotation { get; set; }
		public Color startColor { get; set; } = Color.white;
		public int maxParticles { get; set; } = 1000;
		public uint randomSeed { get; set; }
		public int particleCount => 0;

		public float time { get { return m_Time; } set { m_Time = value; } }
		public bool isPlaying => m_State == State.Playing;
		public bool isPaused => m_State == State.Paused;
		public bool isStopped => m_State == State.Stopped;

		// The renderer of a particle system is a ParticleSystemRenderer (added on first use if the object has none).
		public new Renderer renderer
		{
			get
			{
				ParticleSystemRenderer r = GetComponent<ParticleSystemRenderer>();
				return r != null ? r : gameObject.AddComponent<ParticleSystemRenderer>();
			}
		}

		public void Play() => Play(true);
		public void Play(bool withChildren)
		{
			if (m_State == State.Stopped) m_Time = 0f;
			m_State = State.Playing;
			if (withChildren) foreach (ParticleSystem c in Children()) c.Play(false);
		}

		public void Stop() => Stop(true);
		public void Stop(bool withChildren)
		{
			m_State = State.Stopped;
			if (withChildren) foreach (ParticleSystem c in Children()) c.Stop(false);
		}

		public void Pause() => Pause(true);
		public void Pause(bool withChildren)
		{
			if (m_State == State.Playing) m_State = State.Paused;
			if (withChildren) foreach (ParticleSystem c in Children()) c.Pause(false);
		}

		public void Clear() { }
		public void Clear(bool withChildren) { }

		// Alive while playing or paused; false once stopped, or once a non-looping run is past duration + lifetime.
		public bool IsAlive() => IsAlive(true);
		public bool IsAlive(bool withChildren)
		{
			if (m_State != State.Stopped) return true;
			if (withChildren) foreach (ParticleSystem c in Children()) if (c.IsAlive(false)) return true;
			return false;
		}

		public int GetParticles(Particle[] particles) => 0;
		public void SetParticles(Particle[] particles, int size) { }

		ParticleSystem[] Children()
		{
			ParticleSystem[] all = GetComponentsInChildren<ParticleSystem>(false);
			return System.Array.FindAll(all, p => p != this);
		}

		internal override void EngineTick(float dt)
		{
			if (m_State != State.Playing) return;
			m_Time += dt * playbackSpeed;
			if (!loop && m_Time >= duration + startLifetime) m_State = State.Stopped;
		}
	}
}
