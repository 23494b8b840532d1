using UnityEngine;
using System;

/// <summary>
/// The credits level. It plays as the CREDITS mission, so finishing it goes back to the main menu;
/// after the first completion of the campaign it opens on the victory screen.
/// </summary>
[Serializable]
public class GuiCredits : MonoBehaviour
{
	[NonSerialized]
	public static bool s_show_victory_screen = false;

	public GameObject victory_screen_root;

	public virtual void Awake()
	{
		Missions.s_mission_id = MissionId.CREDITS;
		if (victory_screen_root)
			victory_screen_root.SetActive(s_show_victory_screen);
		s_show_victory_screen = false;
	}
}
