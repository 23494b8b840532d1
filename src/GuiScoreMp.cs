/*
 * Splits the score multiplier in two: for example, 2.4 shows "x2" on the label and 0.4 on the
 * slider from the fractional part.
 */
using System;
using UnityEngine;

[Serializable]
public class GuiScoreMp : MonoBehaviour
{
	public UILabel score_mp_label;
	public UISlider score_mp_progress_slider;
	
	virtual public void UpdateGui()
	{
		if(score_mp_label)
			score_mp_label.text = "x" + Mathf.FloorToInt(PlayerInventory.GetScoreMP()).ToString();
		if(score_mp_progress_slider)
			score_mp_progress_slider.value = PlayerInventory.GetScoreMP() % 1.0f;
	}
}
