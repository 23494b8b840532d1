using UnityEngine;
using System;

/// <summary>
/// The legacy "game finished" screen, the build's last level, also opened by the legacy menu's
/// About button (s_from_main_menu). Its button goes back to the main menu.
/// </summary>
[Serializable]
public class gui_victory_finished_game_level : MonoBehaviour
{
	[NonSerialized]
	public static bool s_from_main_menu = false;

	public Texture victory_texture;
	public GUISkin mySkin;

	public virtual void Awake()
	{
		globals.LevelLoaded();
	}

	public virtual void OnGUI()
	{
		if (mySkin)
			GUI.skin = mySkin;
		if (victory_texture)
			GUI.DrawTexture(PlatformUtils.GuiRect(0f, 0f, 320f, 480f), victory_texture);
		if (GUI.Button(PlatformUtils.GuiRect(40f, 430f, 240f, 40f), s_from_main_menu ? "Back" : "Continue"))
		{
			s_from_main_menu = false;
			Missions.LoadMainMenu();
		}
	}
}
