/*
 * Game-over screen in its own scene. Awake restores the saved music volume, swaps in a
 * platform-specific background and resets cursor and controller state. OnGUI draws the background
 * and then either shows the title with Retry and Exit buttons or carries out the choice made on an
 * earlier pass: loading the main menu or reloading the checkpoint. Because a click only sets a
 * flag and the action happens on a later pass, the main-menu branch can draw its "Loading..."
 * label before the load starts.
 */
using UnityEngine;

[System.Serializable]
public class gui_game_over_level : MonoBehaviour
{
	public GUISkin mySkin;
	public Texture gui_game_over_texture;

	/// <summary>
	/// Set by button clicks and acted on in later OnGUI passes; if both are set, the main menu
	/// wins.
	/// </summary>
	bool m_load_main_menu = false;
	bool m_retry			= false;

	private GUIMy m_gui_my;

	#region Editor
	// Called once after the MonoBehaviours are created
	
	public void Awake () 
	{
		m_gui_my = gameObject.AddComponent(typeof(GUIMy)) as GUIMy;

		//----------------------------------- Set proper music volume ----------------------------------
		float volume = 1.0f;
		// Full volume is the default when no music volume was saved.
		if(PlayerPrefs.HasKey("music_volume"))
			volume = PlayerPrefs.GetFloat("music_volume");
		GameObject music = GameObject.Find("Music");
		AudioSource music_audio = music ? music.audio : null;
		if(music_audio)
		{
			music_audio.ignoreListenerVolume = true;
			music_audio.volume = volume;
			// Equal min and max distances of 20000 keep the music from fading with listener
			// distance, and ignoreListenerVolume makes it use its own volume.
			music_audio.minDistance = 20000;
			music_audio.maxDistance = 20000;
		}
		//----------------------------------------------------------------------------------------------
		if(globals.s_chinese_version || PlatformUtils.IsLandscape())
		{
			// Looks up a replacement texture with the same name; the inspector texture stays when
			// none is found.
			Texture texture = GUIMy.LoadGUITexture(gui_game_over_texture.name);
			if(texture)
				gui_game_over_texture = texture;
		}

		GUIMy.ShowCursor();

		if(PlatformUtils.IsLandscape())
			PlatformUtils.SetWideGui(true);
		iCadeBinding.ClearState();
		
	}

	public void OnGUI()
	{
		GUI.skin = mySkin;
		GUI.Label(PlatformUtils.GuiRect(160,240,20,20), " ");
		if(gui_game_over_texture) 
			if(PlatformUtils.IsLandscape())
				GUI.DrawTexture(PlatformUtils.GuiRectWide(0,0,854,480), gui_game_over_texture, ScaleMode.StretchToFill, false);
			else
				GUI.DrawTexture(PlatformUtils.GuiRectFull(), gui_game_over_texture, ScaleMode.StretchToFill, false);

		if(m_load_main_menu)
		{
			SceneResources.ReleaseResources();
			globals.ShadowTextSmall(PlatformUtils.GuiRect(0,50,320,50), "Loading...", new Color(2.0f,2.0f,2.0f, 1));
			// Time scale goes back to 1 before loading, so the next scene does not start slowed or
			// paused.
			Time.timeScale = 1;
			Missions.LoadMainMenu();
		} else if (m_retry) {
			Time.timeScale = 1;
			if (globals.s_chinese_version) {
				// Dropping the reference before UnloadUnusedAssets lets the background texture be
				// freed before the reload.
				gui_game_over_texture = null;
				Resources.UnloadUnusedAssets();
			}
			globals.LoadCheckpointAndLevel();
		} else {
			var gui_matrix = GUI.matrix;
			var gui_rect = PlatformUtils.GuiRect(0,50,320,80);
			// The 1.5x matrix also scales positions, so this shift moves the rect back. Scaled x
			// becomes 1.5·x − 0.5·x − 0.25·w = x − 0.25·w, and the width grows to 1.5·w, so the
			// enlarged text keeps the original rect's centre.
			var shift = new Vector3(-gui_rect.x * 0.5f - gui_rect.width * 0.25f, -gui_rect.y * 0.5f - gui_rect.height * 0.25f, 0);
			GUI.matrix = Matrix4x4.TRS(shift, Quaternion.identity, new Vector3(1.5f,1.5f,1.5f));
			globals.EmbosedText(gui_rect, "Game Over", new Color(0,0,0,1), true);
			GUI.matrix = gui_matrix;

			if(player_controller.s_controlls_type == player_controller.eControlls.iCade)
				iCadeBinding.updateState();

			m_gui_my.BeginKeys();
			// Any button on the external controller also triggers Retry; Exit is reachable only
			// through its GUI button.
			if(m_gui_my.Button(PlatformUtils.GuiRect(50,350,220,50), "Retry") || iCadeBinding.IsDownAnyButton())
				m_retry = true;
			if(m_gui_my.Button(PlatformUtils.GuiRect(50,420,220,50), "Exit to menu"))
				m_load_main_menu = true;
			m_gui_my.EndKeys();
		}
		GUIMy.RenderCursor();
	}
	
	#endregion
}
