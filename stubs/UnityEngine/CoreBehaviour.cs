// Stand-in for the Unity engine's Component, Behaviour and MonoBehaviour (Invoke, coroutines),
// and the yield instructions (YieldInstruction, WaitForSeconds, Coroutine, AsyncOperation).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject m_GameObject;

		public GameObject gameObject { get { return m_GameObject; } }
		public Transform transform { get { return m_GameObject.transform; } }
		public override string name { get { return m_GameObject.name; } set { m_GameObject.name = value; } }
		public string tag { get { return m_GameObject.tag; } set { m_GameObject.tag = value; } }

		public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
		public T[] GetComponents<T>() { return m_GameObject.GetComponents<T>(); }
		public T[] GetComponentsInChildren<T>() { return m_GameObject.GetComponentsInChildren<T>(false); }
		public void SendMessage(string methodName) { m_GameObject.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { m_GameObject.SendMessage(methodName, value); }

		// Engine parts (Rigidbody, Animator, AudioSource ...) override these to advance each frame.
		internal virtual void EngineFixedUpdate(float dt) { }
		internal virtual void EngineUpdate(float dt) { }
	}

	public class Behaviour : Component
	{
		internal bool m_Enabled = true;
		internal bool m_Awoken;
		internal bool m_OnEnabled;

		public bool enabled
		{
			get { return m_Enabled; }
			set { if (m_Enabled == value) return; m_Enabled = value; EngineHost.Refresh(this); }
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool m_Started;
		internal List<Coroutine> m_Coroutines = new List<Coroutine>();
		internal List<InvokeEntry> m_Invokes = new List<InvokeEntry>();

		internal class InvokeEntry { public string name; public double due; }

		public void Invoke(string methodName, float time) { m_Invokes.Add(new InvokeEntry { name = methodName, due = Time.s_Time + time }); }
		public bool IsInvoking(string methodName) { return m_Invokes.Exists(e => e.name == methodName); }
		public void CancelInvoke(string methodName) { m_Invokes.RemoveAll(e => e.name == methodName); }

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (!gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			var c = new Coroutine();
			c.m_Stack.Push(routine);
			m_Coroutines.Add(c);
			c.Advance();
			if (c.m_Done) m_Coroutines.Remove(c);
			return c;
		}
		public void StopAllCoroutines()
		{
			foreach (Coroutine c in m_Coroutines) c.m_Done = true;
			m_Coroutines.Clear();
		}
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	public class AsyncOperation : YieldInstruction
	{
		internal bool m_Done;
		public bool isDone { get { return m_Done; } }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
		internal bool m_Done;
		object m_Wait;
		double m_WaitUntil;
		int m_YieldFrame;

		// Resumes on a frame after the one it yielded in, once what it waits for is over.
		internal bool Ready
		{
			get
			{
				if (Time.frameCount <= m_YieldFrame) return false;
				if (m_Wait is WaitForSeconds) return Time.s_Time >= m_WaitUntil;
				if (m_Wait is Coroutine) return ((Coroutine)m_Wait).m_Done;
				if (m_Wait is AsyncOperation) return ((AsyncOperation)m_Wait).isDone;
				// Anything else yielded, null included, resumes on the next frame. Here that also
				// holds for a WaitForEndOfFrame, while Unity resumes one at the end of the frame
				// it was yielded in.
				return true;
			}
		}

		internal void Advance()
		{
			while (m_Stack.Count > 0)
			{
				IEnumerator top = m_Stack.Peek();
				bool moved;
				try { moved = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); m_Done = true; return; }
				if (!moved) { m_Stack.Pop(); continue; }
				object y = top.Current;
				if (y is IEnumerator) { m_Stack.Push((IEnumerator)y); continue; }
				m_Wait = y;
				m_YieldFrame = Time.frameCount;
				if (y is WaitForSeconds) m_WaitUntil = Time.s_Time + ((WaitForSeconds)y).m_Seconds;
				return;
			}
			m_Done = true;
		}
	}
}
