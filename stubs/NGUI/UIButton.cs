// Stand-in for NGUI's UIButton and UIButtonActivate (NGUI is not here): a click on an enabled button runs its onClick
// delegates; a UIButtonActivate sets its target's active state when clicked.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : MonoBehaviour
{
	public static UIButton current;

	public List<EventDelegate> onClick = new List<EventDelegate>();
	[SerializeField]
	bool m_is_enabled = true;

	// A disabled button takes no clicks (NGUI turns its collider off).
	public bool isEnabled
	{
		get { return m_is_enabled; }
		set { m_is_enabled = value; }
	}

	protected virtual void OnClick()
	{
		if (!m_is_enabled || !enabled)
			return;
		UIButton prev = current;
		current = this;
		try
		{
			EventDelegate.Execute(onClick);
		}
		finally
		{
			current = prev;
		}
	}
}

public class UIButtonActivate : MonoBehaviour
{
	public GameObject target;
	public bool state = true;

	void OnClick()
	{
		if (target != null)
			NGUITools.SetActive(target, state);
	}
}
