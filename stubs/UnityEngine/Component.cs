// Unity engine stand-in: Component, Behaviour, MonoBehaviour (life cycle state, coroutines, Invoke) and the yield instructions.
using System;
using System.Collections;

namespace UnityEngine
{
	public partial class Component : Object
	{
		internal GameObject m_GameObject;
		public GameObject gameObject { get { return m_GameObject; } }
		public Transform transform { get { return m_GameObject.transform; } }
		public override string name { get { return m_GameObject.name; } set { m_GameObject.name = value; } }
		public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
		public Component GetComponent(Type type) { return m_GameObject.GetComponent(type); }
		public T[] GetComponents<T>() { return m_GameObject.GetComponents<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive = false) { return m_GameObject.GetComponentInChildren<T>(includeInactive); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }
		internal virtual void Die() { m_Destroyed = true; }
	}

	public partial class Behaviour : Component
	{
		internal bool m_Enabled = true, m_On, m_Awoken, m_Started;
		public bool enabled
		{
			get { return m_Enabled; }
			set { if (m_Enabled != value) { m_Enabled = value; SyncState(); } }
		}
		public bool isActiveAndEnabled { get { return m_Enabled && !m_Destroyed && m_GameObject.activeInHierarchy; } }

		internal void SyncState()
		{
			if (m_Destroyed) return;
			bool act = m_GameObject.activeInHierarchy;
			if (act && !m_Awoken)
			{
				if (Player.s_Loading > 0) return;
				m_Awoken = true;
				Player.Life(this, Player.AWAKE);
				if (m_Destroyed) return;
				act = m_GameObject.activeInHierarchy;
			}
			bool want = act && m_Enabled;
			if (want == m_On || want && Player.s_Loading > 0) return;
			m_On = want;
			if (want)
			{
				Player.Life(this, Player.ONENABLE);
				if (!m_Started) Player.s_Starts.Add(this);
			}
			else
			{
				Player.Life(this, Player.ONDISABLE);
				if (!m_GameObject.activeInHierarchy && this is MonoBehaviour mb) Player.StopRoutines(mb);
			}
		}

		internal override void Die()
		{
			if (m_Destroyed) return;
			if (m_On) { m_On = false; Player.Life(this, Player.ONDISABLE); }
			if (m_Awoken) Player.Life(this, Player.ONDESTROY);
			m_Destroyed = true;
			Player.s_Behaviours.Remove(this);
		}
	}

	public partial class MonoBehaviour : Behaviour
	{
		public static void print(object message) { Debug.Log(message); }
		public Coroutine StartCoroutine(IEnumerator routine) { return Player.StartRoutine(this, routine); }
		public void StopAllCoroutines() { Player.StopRoutines(this); }
		public void Invoke(string methodName, float time)
		{
			if (Player.Methods(GetType(), methodName).Length == 0)
				Debug.LogError("Invoke: " + GetType().Name + " has no method " + methodName + ".");
			else
				Player.s_Invokes.Add((this, methodName, Time.time + time));
		}
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public virtual void Reset() { }
	}

	/// <summary>
	/// Has no progress, allowSceneActivation or completed event, unlike Unity's.
	/// </summary>
	public class AsyncOperation : YieldInstruction
	{
		internal bool m_Done;
		public bool isDone { get { return m_Done; } }
		internal void Complete() { Player.Post(Finish); }
		internal void Finish() { m_Done = true; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_Owner;
		internal readonly System.Collections.Generic.Stack<IEnumerator> m_Stack = new System.Collections.Generic.Stack<IEnumerator>();
		internal object m_Wait;
		internal int m_Frame;
		internal double m_Until;
		internal bool m_Done;
	}
}
