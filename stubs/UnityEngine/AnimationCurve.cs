// Stand-in for Unity's AnimationCurve and Keyframe: keys in time order, clamped cubic Hermite evaluation.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Unlike Unity's Keyframe, this one carries no tangent weights or weighted mode, so Evaluate
	/// treats every segment as unweighted.
	/// </summary>
	public struct Keyframe
	{
		public float time;
		public float value;
		public float inTangent;
		public float outTangent;

		public Keyframe(float time, float value)
			: this(time, value, 0f, 0f)
		{
		}

		public Keyframe(float time, float value, float inTangent, float outTangent)
		{
			this.time = time;
			this.value = value;
			this.inTangent = inTangent;
			this.outTangent = outTangent;
		}
	}

	public class AnimationCurve
	{
		readonly List<Keyframe> m_Keys = new List<Keyframe>();

		public AnimationCurve(params Keyframe[] keys)
		{
			this.keys = keys;
		}

		public AnimationCurve()
		{
		}

		public Keyframe[] keys
		{
			get { return m_Keys.ToArray(); }
			set
			{
				m_Keys.Clear();
				if (value != null)
				{
					m_Keys.AddRange(value);
					m_Keys.Sort((a, b) => a.time.CompareTo(b.time));
				}
			}
		}

		// Inserts in time order (-1 if a key already has that time) and smooths the tangents around it.
		public int AddKey(float time, float value)
		{
			int i = 0;
			while (i < m_Keys.Count && m_Keys[i].time < time)
			{
				i++;
			}
			if (i < m_Keys.Count && m_Keys[i].time == time)
			{
				return -1;
			}
			m_Keys.Insert(i, new Keyframe(time, value));
			for (int k = Math.Max(0, i - 1); k <= Math.Min(m_Keys.Count - 1, i + 1); k++)
			{
				Smooth(k);
			}
			return i;
		}

		void Smooth(int i)
		{
			if (m_Keys.Count < 2)
			{
				return;
			}
			Keyframe k = m_Keys[i];
			Keyframe a = m_Keys[Math.Max(0, i - 1)];
			Keyframe b = m_Keys[Math.Min(m_Keys.Count - 1, i + 1)];
			k.inTangent = k.outTangent = (b.value - a.value) / (b.time - a.time);
			m_Keys[i] = k;
		}

		public float Evaluate(float time)
		{
			int n = m_Keys.Count;
			if (n == 0)
			{
				return 0f;
			}
			// Outside the keys this always holds the end values; Unity can also loop or ping-pong
			// the curve there through preWrapMode and postWrapMode, which this stub lacks.
			if (time <= m_Keys[0].time)
			{
				return m_Keys[0].value;
			}
			if (time >= m_Keys[n - 1].time)
			{
				return m_Keys[n - 1].value;
			}
			int i = 1;
			while (m_Keys[i].time < time)
			{
				i++;
			}
			Keyframe k0 = m_Keys[i - 1], k1 = m_Keys[i];
			if (float.IsInfinity(k0.outTangent) || float.IsInfinity(k1.inTangent))
			{
				return k0.value;
			}
			float dt = k1.time - k0.time;
			float t = (time - k0.time) / dt;
			float t2 = t * t, t3 = t2 * t;
			return (2f * t3 - 3f * t2 + 1f) * k0.value + (t3 - 2f * t2 + t) * dt * k0.outTangent
				+ (-2f * t3 + 3f * t2) * k1.value + (t3 - t2) * dt * k1.inTangent;
		}
	}
}
