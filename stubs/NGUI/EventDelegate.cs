// Stand-in for NGUI's EventDelegate (NGUI is not here): a callback or a script's method by name, and lists of them.
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class EventDelegate
{
	public delegate void Callback();

	public MonoBehaviour target;
	public string methodName;
	public bool oneShot;
	[NonSerialized]
	Callback m_callback;

	public EventDelegate()
	{
	}

	// A callback on a script keeps its target and method name too, so a clone's copy calls the clone.
	public EventDelegate(Callback call)
	{
		m_callback = call;
		MonoBehaviour mb = call == null ? null : call.Target as MonoBehaviour;
		if ((object)mb != null)
		{
			target = mb;
			methodName = call.Method.Name;
		}
	}

	public EventDelegate(MonoBehaviour target, string methodName)
	{
		this.target = target;
		this.methodName = methodName;
	}

	public bool isValid
	{
		get
		{
			if (m_callback != null && (object)target == null)
				return true;
			return target != null && !string.IsNullOrEmpty(methodName);
		}
	}

	public bool Execute()
	{
		if (!isValid)
			return false;
		if (m_callback != null && (ReferenceEquals(m_callback.Target, target) || (object)target == null))
			m_callback();
		else
			Engine.Call(target, methodName, null, false);
		return true;
	}

	public static void Execute(List<EventDelegate> list)
	{
		if (list == null)
			return;
		for (int i = 0; i < list.Count; )
		{
			EventDelegate del = list[i];
			if (del == null)
			{
				i++;
				continue;
			}
			del.Execute();
			if (i < list.Count && list[i] == del && del.oneShot)
				list.RemoveAt(i);
			else
				i++;
		}
	}

	public static void Add(List<EventDelegate> list, EventDelegate ev)
	{
		if (list != null && ev != null && !list.Contains(ev))
			list.Add(ev);
	}
}
