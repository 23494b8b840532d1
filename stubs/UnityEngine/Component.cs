// Stand-in for UnityEngine's Component, Behaviour and MonoBehaviour (the engine is not here): the script base classes and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public partial class Component : Object
	{
		GameObject m_game_object;
		internal bool m_awoken;

		// What a built-in component does when it wakes (an AudioSource's playOnAwake).
		internal virtual void OnEngineAwake()
		{
		}

		internal void Attach(GameObject go)
		{
			m_game_object = go;
		}

		public GameObject gameObject
		{
			get { return m_game_object; }
		}

		public Transform transform
		{
			// A component that has not been attached yet has no game object here, so transform
			// gives null, unlike Unity, where every component always belongs to a GameObject and
			// transform is never null.
			get { return (object)m_game_object == null ? null : m_game_object.transform; }
		}

		public override string name
		{
			get { return (object)m_game_object == null ? string.Empty : m_game_object.name; }
			set { if ((object)m_game_object != null) m_game_object.name = value; }
		}

		// Unity 4's old shortcut for the GameObject's active state.
		public bool active
		{
			get { return m_game_object.active; }
			set { m_game_object.active = value; }
		}

		public bool CompareTag(string tag)
		{
			return m_game_object.tag == tag;
		}

		public Component GetComponent(Type type) { return m_game_object.GetComponent(type); }
		public T GetComponent<T>() { return m_game_object.GetComponent<T>(); }
		public Component GetComponent(string type) { return m_game_object.GetComponent(type); }
		public Component[] GetComponents(Type type) { return m_game_object.GetComponents(type); }
		public T GetComponentInChildren<T>(bool includeInactive) { return m_game_object.GetComponentInChildren<T>(includeInactive); }
		public Component[] GetComponentsInChildren(Type type) { return m_game_object.GetComponentsInChildren(type); }
		public T[] GetComponentsInChildren<T>() { return m_game_object.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_game_object.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return m_game_object.GetComponentInParent<T>(); }

		public void SendMessage(string methodName) { m_game_object.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { m_game_object.SendMessage(methodName, value); }
		public void SendMessage(string methodName, SendMessageOptions options) { m_game_object.SendMessage(methodName, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { m_game_object.SendMessage(methodName, value, options); }
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) { m_game_object.BroadcastMessage(methodName, parameter, options); }
	}

	public partial class Behaviour : Component
	{
		bool m_enabled = true;

		public bool enabled
		{
			get { return m_enabled; }
			set
			{
				if (m_enabled == value)
					return;
				m_enabled = value;
				if ((object)gameObject != null && gameObject.activeInHierarchy && m_awoken && this is MonoBehaviour)
					Engine.Call((MonoBehaviour)this, value ? "OnEnable" : "OnDisable", null, false);
			}
		}

		public bool isActiveAndEnabled
		{
			get { return m_enabled && (object)gameObject != null && gameObject.activeInHierarchy; }
		}
	}

	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_seconds;

		public WaitForSeconds(float seconds)
		{
			m_seconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_owner;
		internal string m_method;
		internal Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
		internal object m_wait;
		internal float m_resume_at;
		internal bool m_done;
	}

	public partial class MonoBehaviour : Behaviour
	{
		internal List<Coroutine> m_coroutines = new List<Coroutine>();
		public bool useGUILayout = true;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return Engine.StartCoroutine(this, routine, null);
		}

		public Coroutine StartCoroutine_Auto(IEnumerator routine)
		{
			return StartCoroutine(routine);
		}

		public Coroutine StartCoroutine(string methodName)
		{
			return StartCoroutine(methodName, null);
		}

		public Coroutine StartCoroutine(string methodName, object value)
		{
			IEnumerator routine = Engine.Invoke(this, methodName, value) as IEnumerator;
			if (routine == null)
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			return Engine.StartCoroutine(this, routine, methodName);
		}

		public void StopCoroutine(string methodName)
		{
			foreach (Coroutine c in m_coroutines.ToArray())
				if (c.m_method == methodName)
					Engine.StopCoroutine(c);
		}

		public void StopAllCoroutines()
		{
			foreach (Coroutine c in m_coroutines.ToArray())
				Engine.StopCoroutine(c);
		}

		public static void print(object message)
		{
			Debug.Log(message);
		}
	}
}
