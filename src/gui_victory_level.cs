/*
 * Shows the mission-complete screen. Awake sets the music volume from saved prefs, picks an enemy
 * texture set from the static stats type name, and may swap in a GUI-loaded background. It also
 * reads the saved total score, lowering it when this mission scored below the last highest mission
 * score. Each OnGUI call draws the current results next to the static last-highest values and
 * marks a new record with an icon. Continue or any iCade button sets a flag, and the next OnGUI
 * call restores the time scale and loads the checkpoint and level instead of drawing.
 */
using System;

[System.Serializable]
public class gui_victory_level : UnityEngine.MonoBehaviour
{
	public UnityEngine.GUISkin mySkin;
	public UnityEngine.Texture gui_victory_texture;
	public UnityEngine.Texture new_icon_texture;
	public UnityEngine.Color color_last_total_score = new UnityEngine.Color(1f, 1f, 1f, 1f);
	public UnityEngine.Color color_mission_score = new UnityEngine.Color(1f, 1f, 1f, 1f);
	public UnityEngine.Color color_kill_percentage = new UnityEngine.Color(1f, 1f, 1f, 1f);
	public UnityEngine.Color color_highest_score = new UnityEngine.Color(1f, 1f, 1f, 1f);
	public UnityEngine.Texture[] enemy_textures;
	public UnityEngine.Texture[] enemy_textures_siberia;
	public UnityEngine.Texture[] enemy_textures_egypt;
	public UnityEngine.Texture[] enemy_textures_sea;
	public UnityEngine.Texture[] enemy_textures_normandy;
	[System.NonSerialized]
	public static bool s_show_full_version_info = false;
	/// <summary>
	/// Record values shown in the right-hand column and compared with the current results. Because
	/// they are static they are shared by all instances and are not saved with the component.
	/// </summary>
	[System.NonSerialized]
	public static int s_last_highest_total_score = 0;
	[System.NonSerialized]
	public static int s_last_highest_mission_score = 0;
	[System.NonSerialized]
	public static int s_last_highest_kill_percentage = 0;
	/// <summary>
	/// Read in Awake to choose the enemy textures. Any value other than siberia, sea, egypt or
	/// normandia falls back to enemy_textures.
	/// </summary>
	[System.NonSerialized]
	public static string s_stats_type_name = "normandia";
	/// <summary>
	/// Set when Continue is pressed. The level load waits for the next OnGUI call, so the frame
	/// that handled the press still finishes drawing.
	/// </summary>
	bool m_load_next_level = false;
	UnityEngine.Texture[] m_enemy_textures;
	GUIMy m_gui_my;
	int m_total_score = 0;
	[System.NonSerialized]
	public static int m_score_1_col_x;
	[System.NonSerialized]
	public static int m_score_1_col_w;
	[System.NonSerialized]
	public static int m_score_2_col_x;
	static gui_victory_level()
	{
		m_score_1_col_x = 155;
		m_score_1_col_w = 70;
		m_score_2_col_x = 255;
	}
	
	public virtual void Awake()
	{
		globals.LevelLoaded();
		// Added at runtime because OnGUI needs its ButtonAccept. Awake runs before any OnGUI call,
		// so the field is set before it is read.
		m_gui_my = gameObject.AddComponent(typeof(GUIMy)) as GUIMy;
		// Full volume is used when no music_volume has been saved.
		float new_volume = 1f;
		if (UnityEngine.PlayerPrefs.HasKey("music_volume"))
		{
			new_volume = UnityEngine.PlayerPrefs.GetFloat("music_volume");
		}
		UnityEngine.GameObject obj = UnityEngine.GameObject.Find("Music");
		// Stays null when no object named Music exists, so the volume setup below is skipped.
		UnityEngine.AudioSource music = (!(bool)(UnityEngine.Object)obj) ? null : obj.audio;
		if ((bool)(UnityEngine.Object)music)
		{
			// Ignoring the listener volume keeps the music level independent of AudioListener
			// volume. Setting both distances to 20000 keeps 3D rolloff from making the music
			// quieter.
			music.ignoreListenerVolume = true;
			music.volume = new_volume;
			music.minDistance = (float)20000;
			music.maxDistance = (float)20000;
		}
		if (s_stats_type_name == "siberia")
		{
			m_enemy_textures = enemy_textures_siberia;
		}
		else if (s_stats_type_name == "sea")
		{
			m_enemy_textures = enemy_textures_sea;
		}
		else if (s_stats_type_name == "egypt")
		{
			m_enemy_textures = enemy_textures_egypt;
		}
		else if (s_stats_type_name == "normandia")
		{
			m_enemy_textures = enemy_textures_normandy;
		}
		else
		{
			m_enemy_textures = enemy_textures;
		}
		// The background is reloaded by its asset name through GUIMy. The inspector texture is
		// kept when that load returns nothing.
		if (globals.s_chinese_version || PlatformUtils.IsLandscape())
		{
			UnityEngine.Texture tex = GUIMy.LoadGUITexture(((UnityEngine.Object)gui_victory_texture).name);
			if ((bool)(UnityEngine.Object)tex)
			{
				gui_victory_texture = tex;
			}
		}
		m_total_score = UnityEngine.PlayerPrefs.GetInt(globals.GetTotalScoreID());
		// Example: saved total 20000, mission score 10000, last highest 12000 gives a shown total
		// of 20000 - 2000 = 18000. A mission score at or above the record leaves the total
		// unchanged.
		if (globals.GetMissionScore() < s_last_highest_mission_score)
		{
			m_total_score -= s_last_highest_mission_score - globals.GetMissionScore();
		}
		GUIMy.ShowCursor();
		if (PlatformUtils.IsLandscape())
		{
			PlatformUtils.SetWideGui(true);
		}
		// Resets iCade input state before OnGUI starts polling it.
		iCadeBinding.ClearState();
	}
	
	public virtual void Start()
	{
		// Debug mode replaces the scores with fixed sample values and repeats the Awake
		// adjustment. Here 15000 is not below 12000, so the total stays 23000.
		if (globals.s_debug)
		{
			globals.s_mission_score = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)15000;
			m_total_score = 23000;
			s_last_highest_total_score = 20000;
			s_last_highest_mission_score = 12000;
			s_last_highest_kill_percentage = 10;
			if (globals.GetMissionScore() < s_last_highest_mission_score)
			{
				m_total_score -= s_last_highest_mission_score - globals.GetMissionScore();
			}
		}
	}
	
	public virtual void OnGUI()
	{
		// The skin is assigned on every call because GUI.skin applies only to the current OnGUI
		// pass.
		UnityEngine.GUI.skin = mySkin;
		if (m_load_next_level)
		{
			// The Chinese build drops the background and unloads unused assets before the level
			// load.
			if (globals.s_chinese_version)
			{
				gui_victory_texture = null;
				UnityEngine.Resources.UnloadUnusedAssets();
			}
			// Resets the time scale to 1 so the loaded level does not inherit the scale in effect
			// here.
			UnityEngine.Time.timeScale = 1f;
			globals.LoadCheckpointAndLevel();
			return;
		}
		UnityEngine.GUI.Label(PlatformUtils.GuiRect((float)160, (float)240, (float)20, (float)20), " ");
		if ((bool)(UnityEngine.Object)gui_victory_texture)
		{
			// Landscape draws the background into an 854x480 wide rect; portrait stretches it over
			// the full screen.
			if (PlatformUtils.IsLandscape())
			{
				UnityEngine.GUI.DrawTexture(PlatformUtils.GuiRectWide((float)0, (float)0, (float)854, (float)480), gui_victory_texture, UnityEngine.ScaleMode.StretchToFill, false);
			}
			else
			{
				UnityEngine.GUI.DrawTexture(PlatformUtils.GuiRectFull(), gui_victory_texture, UnityEngine.ScaleMode.StretchToFill, false);
			}
		}
		// Computed once per call and used both for the displayed value and for the record check
		// below.
		int kill_percentage = Stats.GetLevelStats().GetKillPercentage();
		// Coloured bands behind the record column and behind the mission-score and kill-percentage
		// rows.
		GUIMy.BoxColored(PlatformUtils.GuiRect((float)m_score_2_col_x, (float)55, (float)320 - m_score_2_col_x, (float)100), color_highest_score);
		GUIMy.BoxColored(PlatformUtils.GuiRect((float)0, (float)95, (float)320, (float)20), color_mission_score);
		GUIMy.BoxColored(PlatformUtils.GuiRect((float)0, (float)135, (float)320, (float)20), color_kill_percentage);
		globals.EmbosedText(PlatformUtils.GuiRect((float)0, (float)5, (float)320, (float)40), "Mission Completed", new UnityEngine.Color(0.2f, 0.1f, 0.05f, 1f), true);
		globals.EmbosedTextSmall(PlatformUtils.GuiRect((float)0, (float)30, (float)320, (float)30), globals.GetMissionName(), new UnityEngine.Color((float)0, (float)0, (float)0, 1f), false);
		// Game mode 0 reads Arcade and every other mode reads Survival, followed by the difficulty
		// text.
		globals.EmbosedTextSmall(PlatformUtils.GuiRect((float)0, (float)50, (float)320, (float)30), Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition((globals.s_game_mode == 0) ? "Arcade" : "Survival", " - "), globals.GetDifficultyText()), new UnityEngine.Color(0.2f, 0.1f, 0.05f, 1f), false);
		// With s_endless_score_visible set, this row is labelled Score and shows s_player_score
		// instead of the adjusted total.
		globals.ShadowTextSmall(PlatformUtils.GuiRect((float)0, (float)90, (float)m_score_1_col_x, (float)30), globals.s_endless_score_visible ? "Score:" : "Total Score:", new UnityEngine.Color((float)2, (float)2, (float)2, 1f), eTextAlign.TA_RIGHT, true, 1f);
		globals.ShadowTextSmall(PlatformUtils.GuiRect((float)0, (float)110, (float)m_score_1_col_x, (float)30), "Mission Score:", new UnityEngine.Color((float)2, (float)2, (float)2, 1f), eTextAlign.TA_RIGHT, true, 1f);
		// This rect starts 10 further left and is 10 wider, so the longer label still ends at x
		// 155.
		globals.ShadowTextSmall(PlatformUtils.GuiRect((float)-10, (float)130, (float)m_score_1_col_x + (float)10, (float)30), "Kill Percentage:", new UnityEngine.Color((float)2, (float)2, (float)2, 1f), eTextAlign.TA_RIGHT, true, 1f);
		globals.ShadowTextSmall(PlatformUtils.GuiRect((float)0, (float)150, (float)m_score_1_col_x, (float)30), globals.s_chinese_version ? "$ :" : "$:", new UnityEngine.Color(1f, 0.8f, (float)0, 1f), eTextAlign.TA_RIGHT, false, 1f);
		globals.ShadowTextSmall(PlatformUtils.GuiRect((float)m_score_1_col_x, (float)90, (float)m_score_1_col_w, (float)30), globals.s_endless_score_visible ? System.Convert.ToString(globals.s_player_score) : m_total_score.ToString(), new UnityEngine.Color((float)2, (float)2, (float)2, 1f), eTextAlign.TA_RIGHT, false, 1f);
		globals.ShadowTextSmall(PlatformUtils.GuiRect((float)m_score_1_col_x, (float)110, (float)m_score_1_col_w, (float)30), System.Convert.ToString(globals.s_mission_score), new UnityEngine.Color((float)2, (float)2, (float)2, 1f), eTextAlign.TA_RIGHT, false, 1f);
		globals.ShadowTextSmall(PlatformUtils.GuiRect((float)m_score_1_col_x, (float)130, (float)70, (float)30), Boo.Lang.Runtime.RuntimeServices.op_Addition(System.Convert.ToString(kill_percentage), " %"), new UnityEngine.Color((float)2, (float)2, (float)2, 1f), eTextAlign.TA_RIGHT, false, 1f);
		globals.ShadowTextSmall(PlatformUtils.GuiRect((float)m_score_1_col_x, (float)150, (float)m_score_1_col_w, (float)30), PlayerInventory.GetCoins().ToString(), new UnityEngine.Color(1f, 0.8f, (float)0, 1f), eTextAlign.TA_RIGHT, false, 1f);
		// The record column text is drawn at 0.75 scale.
		globals.ShadowTextSmall(PlatformUtils.GuiRect(m_score_2_col_x - 10f, (float)50, (float)320 - m_score_2_col_x + 20f, (float)50), "Last\nHighest\nScore", new UnityEngine.Color((float)2, (float)2, (float)2, 1f), eTextAlign.TA_CENTER, false, 0.75f);
		globals.ShadowTextSmall(PlatformUtils.GuiRect((float)m_score_2_col_x, (float)90, (float)320 - m_score_2_col_x - 5f, (float)30), System.Convert.ToString(s_last_highest_total_score), new UnityEngine.Color((float)2, (float)2, (float)2, 1f), eTextAlign.TA_RIGHT, false, 0.75f);
		globals.ShadowTextSmall(PlatformUtils.GuiRect((float)m_score_2_col_x, (float)110, (float)320 - m_score_2_col_x - 5f, (float)30), System.Convert.ToString(s_last_highest_mission_score), new UnityEngine.Color((float)2, (float)2, (float)2, 1f), eTextAlign.TA_RIGHT, false, 0.75f);
		// The comparison is strictly greater, so a tie earns no icon. The total-score row gets the
		// icon only when that row shows the total.
		if (globals.GetMissionScore() > s_last_highest_mission_score)
		{
			if (!globals.s_endless_score_visible)
			{
				UnityEngine.GUI.DrawTexture(PlatformUtils.GuiRect((float)m_score_1_col_x + m_score_1_col_w + 5f, (float)95, (float)20, (float)20), new_icon_texture);
			}
			UnityEngine.GUI.DrawTexture(PlatformUtils.GuiRect((float)m_score_1_col_x + m_score_1_col_w + 5f, (float)115, (float)20, (float)20), new_icon_texture);
		}
		globals.ShadowTextSmall(PlatformUtils.GuiRect((float)m_score_2_col_x, (float)130, (float)320 - m_score_2_col_x - 5f, (float)30), Boo.Lang.Runtime.RuntimeServices.op_Addition(System.Convert.ToString(s_last_highest_kill_percentage), " %"), new UnityEngine.Color((float)2, (float)2, (float)2, 1f), eTextAlign.TA_RIGHT, false, 0.75f);
		// Strictly greater than the stored record, as for the mission score.
		if (kill_percentage > s_last_highest_kill_percentage)
		{
			UnityEngine.GUI.DrawTexture(PlatformUtils.GuiRect((float)m_score_1_col_x + m_score_1_col_w + 5f, (float)135, (float)20, (float)20), new_icon_texture);
		}
		if (player_controller.s_controlls_type == player_controller.eControlls.iCade)
		{
			iCadeBinding.updateState();
		}
		// Portrait places the button with GuiRectFullY and landscape with GuiRect, using the same
		// 40, 430, 240, 40 values.
		if (m_gui_my.ButtonAccept((!PlatformUtils.IsLandscape()) ? PlatformUtils.GuiRectFullY((float)40, (float)430, (float)240, (float)40) : PlatformUtils.GuiRect((float)40, (float)430, (float)240, (float)40), "Continue") || iCadeBinding.IsDownAnyButton())
		{
			m_load_next_level = true;
		}
		// Drawn last so the cursor appears over everything else on the screen.
		GUIMy.RenderCursor();
	}
	
	public virtual void Main()
	{
	}
}
