// Stand-in for NGUI's UIInput (NGUI is not here): a text field holding its value, shown on its label (or the default
// text while empty); Submit runs onSubmit, as pressing Enter does.
using System.Collections.Generic;
using UnityEngine;

public class UIInput : MonoBehaviour
{
	public static UIInput current;

	public UILabel label;
	public string defaultText;
	public List<EventDelegate> onSubmit = new List<EventDelegate>();
	public List<EventDelegate> onChange = new List<EventDelegate>();
	[SerializeField]
	string m_value = string.Empty;

	public string value
	{
		get { return m_value; }
		set
		{
			value = value ?? string.Empty;
			if (m_value == value)
				return;
			m_value = value;
			UpdateLabel();
			Run(onChange);
		}
	}

	// The old NGUI name of value.
	public string text
	{
		get { return value; }
		set { this.value = value; }
	}

	void Start()
	{
		if (string.IsNullOrEmpty(defaultText) && label != null)
			defaultText = label.text;
		UpdateLabel();
	}

	public void UpdateLabel()
	{
		if (label == null)
			return;
		label.text = string.IsNullOrEmpty(m_value) ? (defaultText ?? string.Empty) : m_value;
	}

	public void Submit()
	{
		Run(onSubmit);
	}

	void Run(List<EventDelegate> list)
	{
		UIInput prev = current;
		current = this;
		try
		{
			EventDelegate.Execute(list);
		}
		finally
		{
			current = prev;
		}
	}
}
