// Stand-in for Unity's Coroutine and yield instructions: a running IEnumerator and what it waits for.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal enum WaitKind
		{
			Frame,
			FixedUpdate,
			EndOfFrame
		}

		internal readonly MonoBehaviour m_Owner;
		internal readonly IEnumerator m_Routine;
		internal string m_MethodName;
		internal bool m_Done;

		readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
		WaitKind m_Kind;
		int m_Frame;
		float m_Until;
		Coroutine m_Other;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			m_Owner = owner;
			m_Routine = routine;
			m_Stack.Push(routine);
		}

		internal void Stop()
		{
			m_Done = true;
			m_Stack.Clear();
		}

		internal bool Ready(WaitKind kind)
		{
			if (kind != m_Kind) return false;
			if (kind == WaitKind.Frame && m_Frame >= Time.frameCount) return false;
			if (m_Other != null && !m_Other.m_Done) return false;
			if (m_Until > 0f && Time.time < m_Until) return false;
			return true;
		}

		// Runs the routine up to its next yield and notes what it waits for.
		internal void Advance()
		{
			m_Other = null;
			m_Until = 0f;
			while (!m_Done)
			{
				if (m_Stack.Count == 0)
				{
					m_Done = true;
					return;
				}
				IEnumerator top = m_Stack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					Stop();
					return;
				}
				if (m_Done) return;
				if (!more)
				{
					m_Stack.Pop();
					continue;
				}
				object y = top.Current;
				IEnumerator nested = y as IEnumerator;
				if (nested != null)
				{
					m_Stack.Push(nested);
					continue;
				}
				// Any other yielded value, an AsyncOperation included, resumes on the next frame
				// here, whereas Unity waits until an AsyncOperation is done.
				m_Kind = WaitKind.Frame;
				m_Frame = Time.frameCount;
				if (y is WaitForSeconds)
				{
					m_Until = Time.time + ((WaitForSeconds)y).m_Seconds;
				}
				else if (y is WaitForEndOfFrame) m_Kind = WaitKind.EndOfFrame;
				else if (y is WaitForFixedUpdate) m_Kind = WaitKind.FixedUpdate;
				else if (y is Coroutine) m_Other = (Coroutine)y;
				return;
			}
		}
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_Seconds;

		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public sealed class WaitForFixedUpdate : YieldInstruction
	{
	}

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }

		public object Current { get { return null; } }

		public bool MoveNext() { return keepWaiting; }

		public virtual void Reset() { }
	}

	public class WaitForSecondsRealtime : CustomYieldInstruction
	{
		float m_Until;

		public WaitForSecondsRealtime(float time) { m_Until = Time.realtimeSinceStartup + time; }

		public override bool keepWaiting { get { return Time.realtimeSinceStartup < m_Until; } }
	}

}
