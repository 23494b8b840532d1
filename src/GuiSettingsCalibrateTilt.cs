/*
 * Each frame it samples tilt, or mouse height when there is no accelerometer, smooths it and
 * stores it as the controls' zero position.
 */
using System;
using UnityEngine;

[Serializable]
public class GuiSettingsCalibrateTilt : MonoBehaviour
{
	public UISlider calibrate_tilt_slider;
	
	float m_prev_zero_pos = 0.0f;	
	
	virtual public void Update()
	{
		if(calibrate_tilt_slider == null)
			return;
		
		float new_zero_pos = 0.0f;
		
		Vector3 pos = Vector3.zero;
		if(PlatformUtils.GetAccelerationInput(ref pos))
			new_zero_pos = pos.y;
		else
			new_zero_pos = Mathf.Clamp01(Input.mousePosition.y / 480.0f) * 2.0f - 1.0f;
		
		new_zero_pos = m_prev_zero_pos * 0.7f + 0.3f * Mathf.Clamp(new_zero_pos, -0.95f, 0.1f);
		m_prev_zero_pos = new_zero_pos;
		
		// Maps the range -0.95..0.1 onto the slider reversed: -0.95 gives 1 and 0.1 gives 0.
		calibrate_tilt_slider.value = 1.0f - (new_zero_pos + 0.95f) / 1.05f;
		gui_settings.s_controls_zero_pos = Mathf.Clamp(new_zero_pos, -0.95f, 0.1f);
	}
}
