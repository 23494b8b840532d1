using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Fades the screen to fade_color over fade_out_len and back over fade_in_len. OnRunEvent is a
/// coroutine (TailGunnerController yields on it), so it hides the base's void one and the
/// trigger entry starts it. s_enabled is whether the overlay is drawn; clearing it ends a fade.
/// </summary>
[Serializable]
public class EventScreenFade : EventBase
{
	public float fade_out_len = 0.5f;
	public float fade_in_len = 0.5f;
	public Color fade_color = Color.black;
	public Texture fade_texture;

	[NonSerialized]
	public static bool s_enabled = false;
	[NonSerialized]
	public static float s_alpha = 0;

	public override void OnRunTrigger() { StartCoroutine(OnRunEvent()); }

	public new virtual IEnumerator OnRunEvent()
	{
		s_enabled = true;
		for (float t = 0; t < fade_out_len && s_enabled; t += Time.deltaTime)
		{
			s_alpha = t / fade_out_len;
			yield return null;
		}
		s_alpha = 1;
		for (float t = 0; t < fade_in_len && s_enabled; t += Time.deltaTime)
		{
			s_alpha = 1 - t / fade_in_len;
			yield return null;
		}
		s_alpha = 0;
		s_enabled = false;
	}

	public virtual void OnGUI()
	{
		if (!s_enabled || !fade_texture)
			return;
		Color c = fade_color;
		c.a *= s_alpha;
		GUI.color = c;
		GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), fade_texture);
		GUI.color = Color.white;
	}
}
