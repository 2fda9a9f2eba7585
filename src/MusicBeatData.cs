/*
 * Samples the frequency spectrum of the music source that is playing and serves it through static
 * accessors on the singleton. Start allocates the buffers and starts the UpdateBeat coroutine.
 * That coroutine refills the 256-bin m_Spectrum after every fixed update, from the main source if
 * it is playing, otherwise from the secondary source, otherwise with zeros. BandVol separately
 * reads 512 bins from the main source on demand and averages the bins that fall inside a frequency
 * range. Both paths give silence while no SoundManager has been assigned or while
 * Tuner.EnableBeatVisualizer is off.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// This Manager samples the spectrum of the music that is currently playing
/// </summary>
public class MusicBeatData : MonoBehaviourSingletonPersistent<MusicBeatData>
{
	public const int NUM_OF_SAMPLES = 256;
	private SoundManager m_SoundManager;

	private float[] m_Spectrum;
	private float[] m_FreqData;
	private int m_NSamples;
	private float m_FreqMax;
	

	/// <summary>
	/// This property can only be set. Until it is set, BandVol returns 0 and UpdateBeat keeps the
	/// spectrum at zero.
	/// </summary>
	public static SoundManager SoundManager { set { Instance.m_SoundManager = value; } }

	public static float[] GetSpectrum() { return Instance.m_Spectrum; }

	public static float GetSpectrum(int index) 
	{ 
		// Sanity Check to avoid Null Pointer Exceptions
		if(Instance.m_Spectrum == null)
		{
			// m_Spectrum is allocated only in Start, so calls made before Start get -1 instead of
			// a bin value.
			return -1.0f;
		}
		return Instance.m_Spectrum[index]; 
	}

	private void Start()
	{
		m_Spectrum = new float[NUM_OF_SAMPLES];

		m_NSamples = 512;
		m_FreqData = new float[m_NSamples];
		// Half the output sample rate, and the top of the 512 bins. The integer rate is halved
		// before it becomes a float, so 48000 Hz gives 24000.
		m_FreqMax = AudioSettings.outputSampleRate / 2;
		StartCoroutine("UpdateBeat");
	}

	public static float BandVol(float fLow, float fHigh)
	{
		if(Instance.m_SoundManager == null || !Tuner.EnableBeatVisualizer)
		{
			return 0.0f;
		}

		fLow = Mathf.Clamp(fLow, 20.0f, Instance.m_FreqMax);
		fHigh = Mathf.Clamp(fHigh, fLow, Instance.m_FreqMax);

		AudioSource audioSource = Instance.m_SoundManager.GetAudioSourceMain();
		audioSource.GetSpectrumData(Instance.m_FreqData, 0, FFTWindow.Rectangular);

		// convert frequency to appropriate range
		float fLowIndex = Mathf.Floor(fLow * Instance.m_NSamples / Instance.m_FreqMax);
		// Each bin spans m_FreqMax / 512 Hz. With m_FreqMax at 24000, a frequency of 100 Hz gives
		// floor(100 * 512 / 24000) = floor(2.13), which is bin 2.
		int lowIndex = (int)System.Math.Round(fLowIndex, 0, System.MidpointRounding.AwayFromZero);
		float fHighIndex = Mathf.Floor(fHigh * Instance.m_NSamples / Instance.m_FreqMax);
		int highIndex = (int)System.Math.Round(fHighIndex, 0, System.MidpointRounding.AwayFromZero);
		// A high frequency equal to m_FreqMax would give 512, one past the last bin, so it is
		// capped at 511. lowIndex is then kept at or below highIndex, which keeps the divisor
		// below at least 1.
		highIndex = Mathf.Min(highIndex, Instance.m_NSamples - 1);
		lowIndex = Mathf.Min(lowIndex, highIndex);

		float freqVol = 0.0f;
		for(int i = lowIndex; i <= highIndex; i++)
		{
			freqVol += Instance.m_FreqData[i];
		}

		// Returns the average magnitude per bin in the range, not the sum.
		return freqVol / (highIndex - lowIndex + 1);
	}

	private IEnumerator UpdateBeat()
	{
		while(true)
		{
			if(m_SoundManager != null && Tuner.EnableBeatVisualizer)
			{
				// PROMO
				if(Tuner.PromoMode)
				{
					AudioSource audioSrc = null;
					// Promo mode also skips a source that is fading out and falls back to the
					// secondary source or to silence.
					if(m_SoundManager.IsPlayingMusicMain && !m_SoundManager.IsFadingOutMusicMain())
					{
						audioSrc = m_SoundManager.GetAudioSourceMain();
					}
					else if(m_SoundManager.IsPlayingMusicSecondary && !m_SoundManager.IsFadingOutMusicSecondary())
					{
						audioSrc = m_SoundManager.GetAudioSourceSecondary();
					}

					if(audioSrc != null)
					{
						audioSrc.GetSpectrumData(m_Spectrum, 0, FFTWindow.Rectangular);
					}
					else
					{
						for(int i = 0; i < m_Spectrum.Length; i++)
						{
							m_Spectrum[i] = 0.0f;
						}
					}
				}
				else
				{
					// Get spectrum from main channel sound is that is currently playing
					if(m_SoundManager.IsPlayingMusicMain)
					{
						AudioSource audioSrc = m_SoundManager.GetAudioSourceMain();

						audioSrc.GetSpectrumData(m_Spectrum, 0, FFTWindow.Rectangular);
					}
					else if(m_SoundManager.IsPlayingMusicSecondary)
					{
						AudioSource audioSrc = m_SoundManager.GetAudioSourceSecondary();

						audioSrc.GetSpectrumData(m_Spectrum, 0, FFTWindow.Rectangular);
					}
					else
					{
						for(int i = 0; i < m_Spectrum.Length; i++)
						{
							m_Spectrum[i] = 0.0f;
						}
					}
				}
			}
			else
			{
				for(int i = 0; i < m_Spectrum.Length; i++)
				{
					m_Spectrum[i] = 0.0f;
				}
			}

			// Refreshes once per physics step, not once per rendered frame.
			yield return new WaitForFixedUpdate();
		}
	}
}
