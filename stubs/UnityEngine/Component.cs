// Stand-in for the Unity engine (UnityEngine): Component, Behaviour and MonoBehaviour (coroutines),
// and the yield instructions. Not the real engine.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject m_GameObject;

		public GameObject gameObject { get { return m_GameObject; } }
		public Transform transform { get { return m_GameObject == null ? null : m_GameObject.m_Transform; } }

		internal override string GetName() { return m_GameObject == null ? null : m_GameObject.name; }
		internal override void SetName(string value) { if (m_GameObject != null) m_GameObject.name = value; }

		public string tag
		{
			get { return m_GameObject.tag; }
			set { m_GameObject.tag = value; }
		}

		/// <summary>Old form: the GameObject's active state.</summary>
		public bool active
		{
			get { return m_GameObject.active; }
			set { m_GameObject.active = value; }
		}

		public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
		public Component GetComponent(Type type) { return m_GameObject.GetComponent(type); }
		public Component GetComponent(string type) { return m_GameObject.GetComponent(type); }
		public T GetComponentInChildren<T>() { return m_GameObject.GetComponentInChildren<T>(); }
		public Component GetComponentInChildren(Type type) { return m_GameObject.GetComponentInChildren(type); }
		public T[] GetComponentsInChildren<T>() { return m_GameObject.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }

		public void SendMessage(string methodName) { m_GameObject.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { m_GameObject.SendMessage(methodName, value); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { m_GameObject.SendMessage(methodName, value, options); }

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
	}

	public class Behaviour : Component
	{
		internal bool m_Enabled = true;
		// Lifecycle bookkeeping: Awake called, Start called, OnEnable called (and not yet OnDisable).
		internal bool m_Awake;
		internal bool m_Started;
		internal bool m_EnabledState;

		public bool enabled
		{
			get { return m_Enabled; }
			set {
				if (m_Enabled == value) {
					return;
				}
				m_Enabled = value;
				Engine.RefreshBehaviour(this);
			}
		}

		public bool isActiveAndEnabled
		{
			get { return m_Enabled && m_GameObject != null && m_GameObject.activeInHierarchy; }
		}
	}

	public class MonoBehaviour : Behaviour
	{
		/// <summary>Runs the routine at once up to its first yield, then from the frame loop.</summary>
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null) {
				throw new ArgumentNullException("routine");
			}
			if (m_Destroyed || !gameObject.activeInHierarchy) {
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			Coroutine coroutine = new Coroutine(this, routine);
			Engine.s_Coroutines.Add(coroutine);
			coroutine.Step();
			return coroutine;
		}

		public void StopAllCoroutines()
		{
			foreach (Coroutine c in Engine.s_Coroutines) {
				if (ReferenceEquals(c.m_Owner, this)) {
					c.m_Done = true;
				}
			}
		}
	}

	public class YieldInstruction
	{
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	/// <summary>A running routine: a stack of enumerators (nested IEnumerators run inside it) and what it waits on.</summary>
	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour m_Owner;
		readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
		internal object m_Wait;
		internal bool m_WaitEndOfFrame;
		internal int m_ResumeFrame;
		internal bool m_Done;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			m_Owner = owner;
			m_Stack.Push(routine);
		}

		/// <summary>Ready to resume in the after-Update phase (endOfFrame false) or the end-of-frame phase.</summary>
		internal bool IsReady(bool endOfFrame)
		{
			if (m_Done || m_WaitEndOfFrame != endOfFrame || Time.frameCount < m_ResumeFrame) {
				return false;
			}
			if (m_Wait is WWW www) {
				return www.isDone;
			}
			if (m_Wait is Coroutine other) {
				return other.m_Done;
			}
			return true;
		}

		internal void Step()
		{
			while (!m_Done) {
				IEnumerator top = m_Stack.Peek();
				bool moved;
				try {
					moved = top.MoveNext();
				}
				catch (Exception e) {
					Debug.LogException(e);
					m_Done = true;
					return;
				}
				if (m_Done) {
					return;
				}
				if (!moved) {
					m_Stack.Pop();
					if (m_Stack.Count == 0) {
						m_Done = true;
						return;
					}
					continue;
				}
				object current = top.Current;
				if (current is IEnumerator nested) {
					m_Stack.Push(nested);
					continue;
				}
				m_Wait = current;
				m_WaitEndOfFrame = current is WaitForEndOfFrame;
				// Waiting on null (or anything else) resumes next frame; end of frame resumes in this
				// frame's end-of-frame phase if that is still to come.
				m_ResumeFrame = m_WaitEndOfFrame && Engine.s_InFrame && !Engine.s_PastEndOfFrame ? Time.frameCount : Time.frameCount + 1;
				return;
			}
		}
	}
}
