// Stand-ins for Unity's legacy Animation and Shuriken ParticleSystem: no motion, but they know what was
// played and for how long (an animation state plays once through its length at its speed).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum PlayMode
	{
		StopSameLayer = 0,
		StopAll = 4
	}

	public class AnimationState
	{
		bool m_Enabled;
		float m_Start;
		float m_Time;
		float m_Speed = 1f;

		internal AnimationState(string name)
		{
			this.name = name;
		}

		public string name { get; private set; }
		/// <summary>
		/// Fixed at 1 second here; Unity takes it from the clip.
		/// </summary>
		public float length { get; } = 1f;
		public float weight { get; set; } = 1f;

		public float speed
		{
			get { return m_Speed; }
			set
			{
				Rebase();
				m_Speed = value;
			}
		}

		public float time
		{
			get { return m_Enabled ? m_Time + (Time.time - m_Start) * m_Speed : m_Time; }
			set
			{
				m_Time = value;
				m_Start = Time.time;
			}
		}

		public float normalizedTime
		{
			set { time = value * length; }
		}

		public bool enabled
		{
			set
			{
				Rebase();
				m_Enabled = value;
			}
		}

		internal bool Playing
		{
			get { return m_Enabled && (m_Speed > 0f ? time < length : m_Speed < 0f ? time > 0f : true); }
		}

		// Seconds of scaled time until it ends (0 if it is not playing).
		internal float Remaining
		{
			get { return Playing && m_Speed != 0f ? Math.Abs(((m_Speed > 0f ? length : 0f) - time) / m_Speed) : 0f; }
		}

		void Rebase()
		{
			m_Time = time;
			m_Start = Time.time;
		}

		internal void Start(float delay)
		{
			m_Enabled = true;
			m_Time = m_Speed < 0f ? length : 0f;
			m_Start = Time.time + delay;
		}
	}

	public class Animation : Behaviour, IEnumerable
	{
		readonly List<AnimationState> m_States = new List<AnimationState>();

		public bool animatePhysics { get; set; }

		public AnimationState this[string name]
		{
			get
			{
				AnimationState s = m_States.Find(x => x.name == name);
				// An unknown name adds a state here; Unity's indexer returns null.
				if (s == null)
				{
					s = new AnimationState(name);
					m_States.Add(s);
				}
				return s;
			}
		}

		public bool IsPlaying(string name)
		{
			AnimationState s = m_States.Find(x => x.name == name);
			return s != null && s.Playing;
		}

		public bool Play(string name, PlayMode mode)
		{
			AnimationState s = this[name];
			// Stops every other state whatever the mode; Unity's StopSameLayer stops only those on
			// the same layer.
			foreach (AnimationState other in m_States)
			{
				if (other != s) other.enabled = false;
			}
			if (!s.Playing)
			{
				s.Start(0f);
			}
			return true;
		}

		public bool Play(string name)
		{
			return Play(name, PlayMode.StopSameLayer);
		}

		public void CrossFade(string name)
		{
			// Starts at once with no blend; Unity fades in over 0.3 seconds by default.
			Play(name);
		}

		public void CrossFade(string name, float fadeLength)
		{
			Play(name);
		}

		// Starts when what plays now has ended.
		public AnimationState CrossFadeQueued(string name)
		{
			float wait = 0f;
			foreach (AnimationState s in m_States)
			{
				wait = Math.Max(wait, s.Remaining);
			}
			AnimationState state = this[name];
			state.Start(wait);
			return state;
		}

		public void Stop()
		{
			foreach (AnimationState s in m_States)
			{
				s.enabled = false;
				s.time = 0f;
			}
		}

		public void Stop(string name)
		{
			AnimationState s = this[name];
			s.enabled = false;
			s.time = 0f;
		}

		public void Sample()
		{
		}

		public IEnumerator GetEnumerator()
		{
			return m_States.ToArray().GetEnumerator();
		}
	}

	public class ParticleSystem : Component
	{
		bool m_Playing;
		float m_Start;
		float m_Stop = float.NegativeInfinity;

		public bool loop { get; set; } = true;
		public float duration { get; } = 5f;
		public float startLifetime { get; set; } = 5f;
		public bool enableEmission { get; set; } = true;

		public bool isPlaying
		{
			get { return m_Playing && (loop || Time.time - m_Start < duration); }
		}

		public void Play()
		{
			if (!isPlaying)
			{
				m_Playing = true;
				m_Start = Time.time;
			}
		}

		public void Stop()
		{
			if (m_Playing)
			{
				m_Stop = loop ? Time.time : Math.Min(Time.time, m_Start + duration);
				m_Playing = false;
			}
		}

		// Alive while emitting and until the last particles emitted have lived out their lifetime.
		public bool IsAlive()
		{
			float end = m_Playing ? (loop ? float.PositiveInfinity : m_Start + duration) : m_Stop;
			return Time.time < end + startLifetime;
		}

		/// <summary>
		/// Empty here; Unity fast-forwards the system by t seconds.
		/// </summary>
		public void Simulate(float t, bool withChildren, bool restart)
		{
		}
	}
}
