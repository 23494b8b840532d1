// Stand-in for NGUI's UIToggle (NGUI is not here): a checkbox or tab; toggles of one group (group != 0) exclude each other,
// a click checks a grouped toggle and flips a lone one; onChange runs when the value changes.
// OnToggleSetTrue is this project's addition to its NGUI: checks the toggle (called directly and by SendMessage).
using System.Collections.Generic;
using UnityEngine;

public class UIToggle : MonoBehaviour
{
	static readonly List<UIToggle> s_list = new List<UIToggle>();

	public static UIToggle current;

	public int group;
	public bool startsActive;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	bool m_value;
	bool m_started;

	// Before the toggle starts, a value set is where it starts (as NGUI does); a grouped toggle is unchecked only by checking another.
	public bool value
	{
		get { return m_started ? m_value : startsActive; }
		set
		{
			if (!m_started)
				startsActive = value;
			else if (group == 0 || value)
				Set(value);
		}
	}

	void OnEnable()
	{
		if (!s_list.Contains(this))
			s_list.Add(this);
	}

	void OnDisable()
	{
		s_list.Remove(this);
	}

	void Start()
	{
		m_started = true;
		m_value = false;
		if (startsActive)
			Set(true);
	}

	public void OnToggleSetTrue()
	{
		value = true;
	}

	void OnClick()
	{
		if (!enabled)
			return;
		value = !value;
	}

	void Set(bool state)
	{
		if (m_value == state)
			return;
		m_value = state;
		if (state && group != 0)
			foreach (UIToggle t in s_list.ToArray())
				if (t != this && t.group == group && t.m_value)
					t.Set(false);
		UIToggle prev = current;
		current = this;
		try
		{
			EventDelegate.Execute(onChange);
		}
		finally
		{
			current = prev;
		}
	}
}
