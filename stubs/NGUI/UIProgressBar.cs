// Stand-in for NGUI's UIProgressBar, UISlider and UIScrollBar (NGUI is not here): a value from 0 to 1, snapped to
// numberOfSteps when that is above 1; onChange runs when the value changes.
using System.Collections.Generic;
using UnityEngine;

public class UIProgressBar : MonoBehaviour
{
	public static UIProgressBar current;

	public UIWidget foregroundWidget;
	public int numberOfSteps;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	[SerializeField]
	float m_value = 1f;

	public float value
	{
		get
		{
			if (numberOfSteps > 1)
				return Mathf.Round(m_value * (numberOfSteps - 1)) / (numberOfSteps - 1);
			return m_value;
		}
		set
		{
			float before = this.value;
			m_value = Mathf.Clamp01(value);
			if (before == this.value)
				return;
			UIProgressBar prev = current;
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
}

public class UISlider : UIProgressBar
{
}

public class UIScrollBar : UIProgressBar
{
}
