// Stand-ins for Unity's yield instructions and coroutine scheduler: next frame, scaled seconds, end of frame, nested waits.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_Seconds;

		public WaitForSeconds(float seconds)
		{
			m_Seconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public class AsyncOperation : YieldInstruction
	{
		internal bool m_Done;
		internal float m_Progress;
		internal string m_Level;

		public bool isDone { get { return m_Done; } }
		public float progress { get { return m_Progress; } }
		public bool allowSceneActivation { get; set; } = true;
	}

	public sealed class Coroutine : YieldInstruction
	{
		static readonly List<Coroutine> s_Running = new List<Coroutine>();

		MonoBehaviour m_Owner;
		IEnumerator m_Routine;
		object m_Wait;
		int m_Frame;
		double m_Until;
		Coroutine m_Waiter;
		bool m_Done;
		bool m_Stopped;

		// Runs to the first yield at once.
		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine c = new Coroutine { m_Owner = owner, m_Routine = routine };
			if (owner.m_Coroutines == null)
			{
				owner.m_Coroutines = new List<Coroutine>();
			}
			owner.m_Coroutines.Add(c);
			s_Running.Add(c);
			c.Advance();
			return c;
		}

		internal void Stop()
		{
			m_Done = true;
			m_Stopped = true;
		}

		void Advance()
		{
			if (m_Done)
			{
				return;
			}
			bool more;
			try
			{
				more = m_Routine.MoveNext();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				more = false;
			}
			if (m_Done)
			{
				return;
			}
			if (!more)
			{
				Finish();
				return;
			}
			m_Wait = m_Routine.Current;
			m_Frame = Time.s_Frame;
			WaitForSeconds seconds = m_Wait as WaitForSeconds;
			if (seconds != null)
			{
				m_Until = Time.s_Time + seconds.m_Seconds;
			}
			IEnumerator nested = m_Wait as IEnumerator;
			if (nested != null)
			{
				m_Wait = Start(m_Owner, nested);
			}
			Coroutine child = m_Wait as Coroutine;
			if (child != null && !child.m_Done)
			{
				child.m_Waiter = this;
			}
		}

		// A coroutine waiting for this one goes on at once.
		void Finish()
		{
			m_Done = true;
			if (m_Owner.m_Coroutines != null)
			{
				m_Owner.m_Coroutines.Remove(this);
			}
			Coroutine waiter = m_Waiter;
			m_Waiter = null;
			if (waiter != null && !waiter.m_Done && waiter.m_Wait == this)
			{
				waiter.Advance();
			}
		}

		bool Ready()
		{
			if (m_Wait is WaitForEndOfFrame)
			{
				return false;
			}
			Coroutine child = m_Wait as Coroutine;
			if (child != null)
			{
				return child.m_Done && !child.m_Stopped;
			}
			if (m_Frame >= Time.s_Frame)
			{
				return false;
			}
			if (m_Wait is WaitForSeconds)
			{
				return m_Until <= Time.s_Time + 1e-5;
			}
			WWW www = m_Wait as WWW;
			if (www != null)
			{
				return www.isDone;
			}
			AsyncOperation operation = m_Wait as AsyncOperation;
			return operation == null || operation.isDone;
		}

		internal static void RunAll()
		{
			s_Running.RemoveAll(c => c.m_Done);
			foreach (Coroutine c in s_Running.ToArray())
			{
				if (!c.m_Done && c.Ready())
				{
					c.Advance();
				}
			}
		}

		internal static void RunEndOfFrame()
		{
			foreach (Coroutine c in s_Running.ToArray())
			{
				if (!c.m_Done && c.m_Wait is WaitForEndOfFrame)
				{
					c.Advance();
				}
			}
		}

		internal static void Clear()
		{
			s_Running.Clear();
		}
	}
}
