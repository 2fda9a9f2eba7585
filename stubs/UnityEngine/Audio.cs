// Stand-in for UnityEngine's audio types (AudioSource, AudioClip, AudioSettings, FFTWindow): a play clock per source, no sound.
namespace UnityEngine
{
	public enum FFTWindow { Rectangular, Triangle, Hamming, Hanning, Blackman, BlackmanHarris }

	public static class AudioSettings
	{
		public static int outputSampleRate => 44100;
	}

	public class AudioClip : Object
	{
		public float length { get; set; } = 1f;
	}

	public class AudioSource : Behaviour
	{
		AudioClip m_Clip;
		float m_Time, m_Volume = 1f;
		bool m_Playing, m_Paused;

		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }
		public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }

		public AudioClip clip
		{
			get { return m_Clip; }
			set { if (!ReferenceEquals(m_Clip, value)) m_Time = 0f; m_Clip = value; }
		}

		// Playback position in seconds; Play starts from it, Stop and the end of a clip reset it.
		public float time
		{
			get { return m_Time; }
			set { m_Time = Mathf.Clamp(value, 0f, m_Clip != null ? m_Clip.length : 0f); }
		}

		public bool isPlaying => m_Playing && !m_Paused;

		public void Play()
		{
			if (m_Clip == null) return;
			m_Playing = true;
			m_Paused = false;
		}
		public void Stop() { m_Playing = false; m_Paused = false; m_Time = 0f; }
		public void Pause() { if (m_Playing) m_Paused = true; }

		public void GetSpectrumData(float[] samples, int channel, FFTWindow window) => System.Array.Clear(samples, 0, samples.Length);

		// Audio runs on unscaled time (one simulated frame per tick) times pitch, as the engine's mixer does.
		internal override void EngineTick(float dt)
		{
			if (!isPlaying || !enabled) return;
			if (m_Clip == null) { Stop(); return; }
			m_Time += EngineHost.FrameTime * pitch;
			float len = m_Clip.length;
			if (m_Time < len && m_Time >= 0f) return;
			if (loop && len > 0f) m_Time = Mathf.Repeat(m_Time, len);
			else Stop();
		}
	}
}
