// Part of the engine stand-in (UnityEngine, Unity 4 API): MonoBehaviour, coroutines and yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>Base of the game's scripts: messages called by the Host's frame loop, and coroutines.</summary>
	public class MonoBehaviour : Behaviour
	{
		internal int m_GuiDepth;

		public Coroutine StartCoroutine(IEnumerator routine) { return Host.StartCoroutine(this, routine, null); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			var e = Host.Invoke(this, methodName, value, value != null) as IEnumerator;
			if (e == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!", this); return null; }
			return Host.StartCoroutine(this, e, methodName);
		}
		public void StopCoroutine(string methodName) { foreach (var c in Host.s_Coroutines) if (c.m_Owner == this && c.m_Name == methodName) c.m_Done = true; }
		public void StopAllCoroutines() { foreach (var c in Host.s_Coroutines) if (c.m_Owner == this) c.m_Done = true; }
	}

	/// <summary>Base of what a coroutine can yield.</summary>
	public class YieldInstruction { }

	/// <summary>A running coroutine; yielding it waits until it ends.</summary>
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_Owner;
		internal string m_Name;
		internal Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
		internal bool m_Done;
		internal double m_ResumeAt;
		internal Coroutine m_WaitFor;
		internal int m_LastFrame = -1;
		internal Coroutine() { }
	}

	/// <summary>Waits the given game (scaled) time.</summary>
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}
}
