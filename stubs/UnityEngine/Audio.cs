// Stand-ins for Unity's audio: sources, clips and the listener keep their settings and know what plays; no sound.
using System;

namespace UnityEngine
{
	/// <summary>
	/// No members here; Unity's enum has Logarithmic, Linear and Custom.
	/// </summary>
	public enum AudioRolloffMode
	{
	}

	public class AudioClip : Object
	{
		internal float m_Length;

		internal AudioClip()
		{
		}

		public float length { get { return m_Length; } }

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool _3D, bool stream)
		{
			return new AudioClip { name = name, m_Length = frequency > 0 ? (float)lengthSamples / frequency : 0f };
		}
	}

	public class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1f;
	}

	public class AudioSource : Behaviour
	{
		bool m_Playing;
		float m_Start;
		float m_Time;

		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }
		public float dopplerLevel { get; set; } = 1f;
		public AudioRolloffMode rolloffMode { get; set; }
		public float minDistance { get; set; } = 1f;
		public float maxDistance { get; set; } = 500f;
		public float panLevel { get; set; } = 1f;
		public float spread { get; set; }

		// Playback position, counted in real time from Play; a clip that is not looped ends after its length.
		public float time
		{
			get
			{
				if (!m_Playing || clip == null)
				{
					return m_Time;
				}
				float t = m_Time + (Time.realtimeSinceStartup - m_Start) * Math.Abs(pitch);
				return loop && clip.length > 0f ? t % clip.length : t;
			}
		}

		public bool isPlaying
		{
			get { return m_Playing && clip != null && (loop || time < clip.length); }
		}

		public void Play()
		{
			m_Playing = clip != null;
			m_Time = 0f;
			m_Start = Time.realtimeSinceStartup;
		}

		public void Stop()
		{
			m_Playing = false;
			m_Time = 0f;
		}

		public void Pause()
		{
			m_Time = time;
			m_Playing = false;
		}

		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
		{
			if (clip == null)
			{
				return;
			}
			GameObject go = new GameObject("One shot audio");
			go.transform.position = position;
			AudioSource source = go.AddComponent<AudioSource>();
			source.clip = clip;
			source.volume = volume;
			source.Play();
			Object.Destroy(go, clip.length * Math.Max(Time.timeScale, 0.01f));
		}
	}
}
