// Stand-in for Unity's MonoBehaviour, coroutines and yield instructions, written for this project (not Unity's code).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool m_Awoken, m_Started, m_EnabledCalled, m_DestroyCalled;
		internal readonly List<Coroutine> m_Coroutines = new List<Coroutine>();

		public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
		public void StopCoroutine(IEnumerator routine)
		{
			if (routine == null) return;
			foreach (var c in m_Coroutines.ToArray()) if (ReferenceEquals(c.m_Routine, routine)) Engine.FinishCoroutine(c);
		}
		public void StopAllCoroutines() { foreach (var c in m_Coroutines.ToArray()) Engine.FinishCoroutine(c); }
	}

	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_Owner;
		internal IEnumerator m_Routine;
		internal readonly List<IEnumerator> m_Stack = new List<IEnumerator>();
		internal bool m_Done;
		internal Engine.Wait m_Wait;
		internal int m_WaitFrame;
		internal double m_WaitTime;
		internal object m_WaitOn;
		internal Coroutine() { }
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}
	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current => null;
		public bool MoveNext() => keepWaiting;
		public virtual void Reset() { }
	}

	public class AsyncOperation : YieldInstruction
	{
		internal bool m_IsDone;
		internal float m_Progress;
		public bool isDone => m_IsDone;
		public float progress => m_Progress;
		/// <summary>
		/// Handlers are called only by Complete, so a handler added after the operation has
		/// finished is never called here, whereas Unity calls such a handler at once.
		/// </summary>
		public event Action<AsyncOperation> completed;
		internal void Complete()
		{
			m_IsDone = true; m_Progress = 1f;
			try { completed?.Invoke(this); } catch (Exception e) { Debug.LogException(e); }
		}
	}
}
