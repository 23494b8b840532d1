/*
 * Runs the main menu scene as a state machine keyed by m_menu_type. Awake loads saved difficulty,
 * game mode, unlock progress, the local score table and per-mission scores from PlayerPrefs. OnGUI
 * draws a faded background and dispatches to one screen method. Update runs touch and wheel
 * scrolling for the mission and achievement lists and eases the fade. Screens change only by
 * assigning m_menu_type. Starting a game only sets m_load_level_ix, which a later OnGUI pass turns
 * into a tutorial or a level load. Coroutines animate list alignment, mission picture crossfades
 * and orientation changes.
 */
using System;
using Boo.Lang.Runtime;
using System.Collections;
using UnityEngine;
using UnityScript.Lang;
using System.Collections.Generic;
using Array = UnityScript.Lang.Array;

[Serializable]
public class gui_main_menu : MonoBehaviour
{
	public GUISkin mySkin;

	public Texture hole_texture;

	public GUITexture debug_texture;

	public Texture[] help_screen_textures;

	public AudioSource button_sound;

	public Texture background_texture;

	public Texture star_texture;

	public Texture achievement_locked_icon;

	public Texture mission_gradient_texture;

	public Texture game_center_icon;

	public Texture open_feint_icon;

	public Texture xperia_landscape_texture;

	public Texture portrait_texture;

	public Texture landscape_texture;

	/// <summary>
	/// Tints for alternate rows and for the right-hand survival column of the mission score table;
	/// white by default.
	/// </summary>
	public Color color_score_row = new Color(1f, 1f, 1f, 1f);

	public Color color_score_column = new Color(1f, 1f, 1f, 1f);

	/// <summary>
	/// Drawn behind row index 1 only, and only by GUIMissionSelect2RenderedTextures.
	/// </summary>
	public Texture mission_rt;

	private gui_settings m_gui_settings;

	private FontSet m_font_set;

	/// <summary>
	/// The current screen; OnGUI and Update branch on it every frame.
	/// </summary>
	private eMenuType m_menu_type = eMenuType.MENU_MAINMENU;

	/// <summary>
	/// Level waiting to be loaded, or -1 for none. Any other value makes OnGUI skip the menus and
	/// show the tutorial or load this level.
	/// </summary>
	private int m_load_level_ix = -1;

	/// <summary>
	/// Checkpoint level index per mode, read when Continue is pressed. A value of -1 means that
	/// mode has no checkpoint, which disables its slot button in GUIContinue.
	/// </summary>
	private int m_arcade_level_ix = -1;

	private int m_survival_level_ix = -1;

	/// <summary>
	/// One entry per mission from 0 to s_last_missions_ix, built in Awake.
	/// </summary>
	private MissionData[] m_missions;

	private GUIMy m_gui_keys_main;

	private int m_score_difficulty;

	private int m_score_game_mode = 0;

	/// <summary>
	/// Mode that was active when Continue was pressed; it decides where the "Recently Played" label
	/// goes.
	/// </summary>
	private int m_last_played_game_mode = 0;

	/// <summary>
	/// Background brightness now and its target. The target is 1 on the main menu and 0.25
	/// elsewhere, and Update moves toward it at 4 per second.
	/// </summary>
	private float m_fade_alpha = 1f;

	private float m_dest_fade_alpha = 1f;

	/// <summary>
	/// Blurred backdrop, loaded only for standalone landscape builds.
	/// </summary>
	private Texture m_background_texture_blur;

	/// <summary>
	/// Inspector textures kept so an orientation change can reload the landscape variant or return
	/// to these.
	/// </summary>
	private Texture m_orig_help_texture;

	private Texture m_orig_background_texture;

	[NonSerialized]
	public static string[] s_difficulty_texts = new string[]
	{
		"Easy",
		"Medium",
		"Hard"
	};

	/// <summary>
	/// Filled from the untranslated arrays in Awake only for the Chinese version; otherwise they
	/// keep the English defaults.
	/// </summary>
	[NonSerialized]
	public static string[] s_difficulty_texts_translated = new string[]
	{
		"Easy",
		"Medium",
		"Hard"
	};

	[NonSerialized]
	public static string[] s_game_mode_texts = new string[]
	{
		"Arcade",
		"Survival"
	};

	[NonSerialized]
	public static string[] s_game_mode_texts_translated = new string[]
	{
		"Arcade",
		"Survival"
	};

	[NonSerialized]
	public static string[] s_score_mode_texts = new string[]
	{
		"Arcade",
		"Survival",
		"Arcade\nEndless"
	};

	[NonSerialized]
	public static string s_player_name = "Player";

	/// <summary>
	/// Size of the local score table; slot i maps to the keys "ScoreName" + i and "ScoreValue" + i.
	/// </summary>
	[NonSerialized]
	private static int s_max_score_cnt = 10;

	/// <summary>
	/// Static, so the mission list position survives reloading the menu scene.
	/// </summary>
	[NonSerialized]
	private static Vector2 m_list_scroll_pos = Vector2.zero;

	[NonSerialized]
	private static Vector2 m_ach_list_scroll_pos = Vector2.zero;

	/// <summary>
	/// Score tab labels. The fourth tab (index 3) shows the local score table and is offered only
	/// when s_endless_score_table_visible is set.
	/// </summary>
	[NonSerialized]
	public static string[] s_score_types_texts_4 = new string[]
	{
		"Easy",
		"Medium",
		"Hard",
		"=Old="
	};

	[NonSerialized]
	public static string[] s_score_types_texts_3 = new string[]
	{
		"Easy",
		"Medium",
		"Hard"
	};

	[NonSerialized]
	public static string[] s_score_endless_visibility_texts = new string[]
	{
		"Yes",
		"No"
	};

	/// <summary>
	/// Local score table of PlayerScoreData. Awake fills it only while it is null, so it is built
	/// once per run.
	/// </summary>
	[NonSerialized]
	private static Array s_score_data;

	/// <summary>
	/// Awake clears this flag when it checks whether the last game's score beats a table entry.
	/// </summary>
	[NonSerialized]
	public static bool s_game_over = false;

	/// <summary>
	/// Selected mission row, kept between visits to the screen.
	/// </summary>
	[NonSerialized]
	public static int s_mission_selected_ix = 0;

	/// <summary>
	/// Highest mission index that can be started. A value past s_last_missions_ix means every
	/// mission is complete, which also unlocks Survival.
	/// </summary>
	[NonSerialized]
	public static int s_mission_unlocked_ix = 0;

	/// <summary>
	/// True when either mode has a saved level_ix; it enables the Continue button.
	/// </summary>
	[NonSerialized]
	public static bool s_continue_enabled = false;

	[NonSerialized]
	public static bool s_initialized = false;

	[NonSerialized]
	public static bool s_show_high_score_msg = false;

	/// <summary>
	/// While set, OnGUI returns right after applying the skin, drawing nothing until
	/// OnOrientationChangedCR clears it.
	/// </summary>
	[NonSerialized]
	public static bool s_wait_for_orientation_change = false;

	/// <summary>
	/// Opacity of the previous mission picture during a crossfade, falling from 1 to 0.
	/// </summary>
	private float m_mission_crossfade_value = 0f;

	/// <summary>
	/// Crossfade indices: ix is drawn in full, prev_ix fades out, and new_ix is the requested
	/// picture. When ix and new_ix differ, OnGUI starts CrossFadeMissionTextureCR.
	/// </summary>
	private int m_mission_crossfade_ix = 0;

	private int m_mission_crossfade_new_ix = 0;

	private int m_mission_crossfade_prev_ix = 0;

	/// <summary>
	/// Prevents a second crossfade coroutine from starting while one is running.
	/// </summary>
	private bool m_mission_crossfade_inside = false;

	private string online_score = string.Empty;

	/// <summary>
	/// Drag state shared by the mission and achievement lists; InitMissionSelect and
	/// InitAchievementsView reset it when either screen opens.
	/// </summary>
	private int m_list_prev_mouse_pos_y = 0;

	private int m_list_start_mouse_pos_y = 0;

	private bool m_list_mouse_down = false;

	private bool m_list_scrolling = false;

	/// <summary>
	/// Set when a press stops a list that was still coasting; cleared on release.
	/// </summary>
	private bool m_list_wait_button_up = false;

	private float m_list_scroll_speed = 0f;

	/// <summary>
	/// Mission row height in GUI units. Scroll position divided by its scaled height gives the row
	/// index.
	/// </summary>
	private int s_mission_select_height = 175;

	private float m_prev_shift_delta;

	private float m_start_mouse_pos_y = -666f;

	/// <summary>
	/// True while an alignment coroutine animates the mission list. It blocks key stepping and
	/// disables Start.
	/// </summary>
	private bool m_moving = false;

	private float m_mission_select_start_scroll_pos_y = 0f;

	private int m_mission_ix_start_scroll = 0;

	/// <summary>
	/// Selected score tab: 0–2 are the difficulties, 3 is the local table.
	/// </summary>
	private int score_type = 0;

	/// <summary>
	/// Help page index, plus a frame countdown during which input is ignored so a release in those
	/// frames does not advance the page.
	/// </summary>
	private int m_help_screen_ix = 0;

	private int m_help_screen_delay_frames_cnt = 0;

	public virtual void Awake()
	{
		// On the first Awake of a run with the demo flag set, checkpoints, scores and the saved
		// mission-select choices are wiped.
		if (!s_initialized && globals.s_apple_demo)
		{
			globals.ClearCheckpoint(eGameMode.GM_ARCADE);
			globals.ClearCheckpoint(eGameMode.GM_SURVIVE);
			Achievements.ClearAllScores();
			PlayerPrefs.DeleteKey("MissionSelectDifficulty");
			PlayerPrefs.DeleteKey("MissionSelectGameMode");
		}
		s_initialized = true;
		useGUILayout = false;
		// GUIMy component providing keyboard-navigable buttons on every screen here.
		m_gui_keys_main = ((GUIMy)gameObject.AddComponent(typeof(GUIMy)));
		m_menu_type = eMenuType.MENU_MAINMENU;
		m_load_level_ix = -1;
		m_gui_settings = (gui_settings)GetComponent(typeof(gui_settings));
		PlatformUtils.SetWideGui(false);
		m_font_set = (FontSet)GetComponent(typeof(FontSet));
		m_font_set.SetGuiFonts(mySkin);
		if (PlatformUtils.IsStandalone())
		{
			Application.targetFrameRate = 60;
		}
		// Portrait screens under 500 pixels tall get the fastest quality level.
		if (!PlatformUtils.IsLandscape() && PlatformUtils.GetScreenHeight() < 500)
		{
			QualitySettings.currentLevel = QualityLevel.Fastest;
		}
		else
		{
			QualitySettings.currentLevel = QualityLevel.Simple;
		}
		Time.timeScale = 1f;
		// Continue is enabled if either the plain level_ix key or the key with the second mode
		// suffix exists.
		bool flag = PlayerPrefs.HasKey("level_ix");
		if (!flag)
		{
			flag = PlayerPrefs.HasKey("level_ix" + globals.s_game_mode_sufix[1]);
		}
		s_continue_enabled = flag;
		globals.s_difficulty = ((!PlayerPrefs.HasKey("MissionSelectDifficulty")) ? 0 : PlayerPrefs.GetInt("MissionSelectDifficulty", 0));
		m_score_difficulty = globals.s_difficulty;
		// Falls back to arcade when no mode was saved; the boxed choice is then unboxed to an int.
		globals.s_game_mode = RuntimeServices.UnboxInt32(((object)((!PlayerPrefs.HasKey("MissionSelectGameMode")) ? ((object)eGameMode.GM_ARCADE) : ((object)PlayerPrefs.GetInt("MissionSelectGameMode", 0)))));
		m_score_game_mode = globals.s_game_mode;
		s_mission_unlocked_ix = ((!PlayerPrefs.HasKey("MissionUnlockedIx")) ? 0 : PlayerPrefs.GetInt("MissionUnlockedIx", 0));
		if (globals.s_all_missions_unlocked)
		{
			// One past the last index marks every mission complete, which also unlocks Survival.
			s_mission_unlocked_ix = globals.s_last_missions_ix + 1;
		}
		// Runs once per install, marked by writing VersionCode 2. A player whose unlock index
		// equals s_last_mission_ix_ver_1_0 gets the next mission unlocked. An arcade checkpoint
		// below level 6, saved with difficulty 3–5 and without camera_pos_z, is moved to level 16
		// + s_first_mission_level_ix, and its difficulty is reduced mod 3 (4 becomes 1).
		if (!globals.s_apple_demo && !PlayerPrefs.HasKey("VersionCode"))
		{
			PlayerPrefs.SetInt("VersionCode", 2);
			if (s_mission_unlocked_ix == globals.s_last_mission_ix_ver_1_0)
			{
				s_mission_unlocked_ix++;
				PlayerPrefs.SetInt("MissionUnlockedIx", s_mission_unlocked_ix);
			}
			int saved_difficulty = PlayerPrefs.GetInt("difficulty", 0);
			if (globals.LoadCheckpointLevelIndex(eGameMode.GM_ARCADE) < 6 && saved_difficulty >= 3 && saved_difficulty <= 5 && !PlayerPrefs.HasKey("camera_pos_z"))
			{
				PlayerPrefs.SetInt("level_ix", 16 + globals.s_first_mission_level_ix);
				PlayerPrefs.SetInt("difficulty", saved_difficulty % 3);
			}
		}
		int i;
		if (globals.s_chinese_version)
		{
			for (i = 0; i < s_difficulty_texts.Length; i++)
			{
				s_difficulty_texts_translated[i] = TextsLibrary.LocalizeText(s_difficulty_texts[i]);
			}
			for (i = 0; i < s_game_mode_texts.Length; i++)
			{
				s_game_mode_texts_translated[i] = TextsLibrary.LocalizeText(s_game_mode_texts[i]);
			}
		}
		// Built only while null, so later menu loads reuse the static table, including names
		// entered since.
		if (RuntimeServices.EqualityOperator(s_score_data, null))
		{
			s_score_data = new Array();
			for (i = 0; i < s_max_score_cnt; i++)
			{
				PlayerScoreData playerScoreData = new PlayerScoreData();
				// A slot missing either key gets a placeholder name and a descending default
				// score: slot 0 gets 10000 and slot 9 gets 1000.
				if (PlayerPrefs.HasKey("ScoreName" + i) && PlayerPrefs.HasKey("ScoreValue" + i))
				{
					playerScoreData.player_name = PlayerPrefs.GetString("ScoreName" + i);
					playerScoreData.score = PlayerPrefs.GetInt("ScoreValue" + i);
				}
				else
				{
					playerScoreData.player_name = "AirAttack";
					playerScoreData.score = (s_max_score_cnt - i) * 1000;
				}
				s_score_data.Add(playerScoreData);
			}
			// A saved player name shows a score was entered before; it also makes the local score
			// tab visible.
			if (PlayerPrefs.HasKey("PlayerName"))
			{
				s_player_name = PlayerPrefs.GetString("PlayerName");
				globals.s_endless_score_table_visible = true;
			}
		}
		// Mission j maps to level 5 + 2·j, so mission 0 is level 5 and mission 3 is level 11.
		int num = 5;
		Array array = new Array();
		MissionData missionData = null;
		for (int j = 0; j <= globals.s_last_missions_ix; j++)
		{
			missionData = new MissionData();
			missionData.mission_name = Missions.GetMissionName(j);
			missionData.object_name = string.Empty;
			missionData.level_ix = num;
			array.Add(missionData);
			num += 2;
		}
		m_missions = (MissionData[])array.ToBuiltin(typeof(MissionData));
		array = null;
		for (i = 0; i < m_missions.Length; i++)
		{
			// Scores and kill percentages are indexed [mode, difficulty] (2 modes × 3
			// difficulties); missing keys read as 0.
			for (int k = 0; k < 3; k++)
			{
				for (int l = 0; l < 2; l++)
				{
					m_missions[i].score[l, k] = PlayerPrefs.GetInt(globals.GetScoreID(i, l, k), 0);
					m_missions[i].kill_percentage[l, k] = PlayerPrefs.GetInt(globals.GetKillPercentageID(i, l, k), 0);
				}
			}
		}
		// After a game, the score entry screen opens. The Chinese version relies on
		// s_show_high_score_msg. Otherwise the last score must beat any table entry, which amounts
		// to beating the lowest.
		if (globals.s_chinese_version)
		{
			if (s_show_high_score_msg)
			{
				s_show_high_score_msg = false;
				m_menu_type = eMenuType.MENU_ENTER_SCORE;
			}
		}
		else if (s_game_over && globals.s_endless_score_visible)
		{
			s_game_over = false;
			for (i = 0; i < s_score_data.length; i++)
			{
				if (globals.GetPlayerScore() > ((PlayerScoreData)s_score_data[i]).score)
				{
					m_menu_type = eMenuType.MENU_ENTER_SCORE;
					break;
				}
			}
		}
		// Originals are kept before the landscape swaps so OnOrientationChangedCR can return to
		// them.
		m_orig_background_texture = background_texture;
		m_orig_help_texture = help_screen_textures[0];
		// Landscape builds replace the help and background textures with same-named variants when
		// found, then free the textures no longer referenced.
		if (background_texture != null && PlatformUtils.IsLandscape())
		{
			for (i = 0; i < help_screen_textures.Length; i++)
			{
				Texture texture = GUIMy.LoadGUITexture(help_screen_textures[i].name);
				if (texture != null)
				{
					help_screen_textures[i] = texture;
				}
			}
			Texture texture2 = GUIMy.LoadGUITexture(background_texture.name);
			if (texture2 != null)
			{
				background_texture = texture2;
			}
			if (PlatformUtils.IsStandalone())
			{
				m_background_texture_blur = GUIMy.LoadGUITexture("menu_clr_blur");
			}
			Resources.UnloadUnusedAssets();
		}
		Achievements.AuthenticateLocalPlayer();
		GUIMy.ShowCursor();
		GUIMy.HideSystemCursor();
	}

	public virtual void Start()
	{
		// Sends scores and achievements that were cached earlier, once the scene is running.
		Achievements.ReportScoresCached();
		Achievements.ReportAchievementsCached();
	}

	/// <summary>
	/// Makes the requested picture current and fades the previous one out over 0.5 s, with the
	/// value dropping 2 per second and one step per frame. OnGUI draws the previous picture at
	/// alpha value, and the current one over it at 1 − value.
	/// </summary>
	public virtual IEnumerator CrossFadeMissionTextureCR()
	{
		m_mission_crossfade_inside = true;
		m_mission_crossfade_prev_ix = m_mission_crossfade_ix;
		m_mission_crossfade_ix = m_mission_crossfade_new_ix;
		m_mission_crossfade_value = 1f;
		while (m_mission_crossfade_value != 0f)
		{
			m_mission_crossfade_value = Mathf.Max(0f, m_mission_crossfade_value - Time.deltaTime * 2f);
			yield return null;
		}
		m_mission_crossfade_inside = false;
	}

	public virtual void OnGUI()
	{
		// Reapplied every pass; all drawing uses explicit rects, so GUILayout is turned off.
		useGUILayout = false;
		GUI.skin = mySkin;
		if (s_wait_for_orientation_change)
		{
			return;
		}
		// A pending level replaces all menu drawing. The tutorial pages come first if InitTutorial
		// switched to MENU_TUTORIAL; once GUIHelp sets MENU_MAINMENU, the next pass stops the
		// music and loads the level.
		if (m_load_level_ix != -1)
		{
			if (m_menu_type == eMenuType.MENU_TUTORIAL)
			{
				GUI.Label(PlatformUtils.GuiRect(160f, 240f, 20f, 20f), " ");
				// A new GUIHelp coroutine starts every pass, and each run draws this frame's help
				// page before its first yield.
				StartCoroutine_Auto(GUIHelp());
				GUIMy.RenderCursor();
			}
			else
			{
				GameObject music_go = GameObject.Find("Music");
				if (music_go != null && music_go.audio != null)
				{
					music_go.audio.Stop();
				}
				globals.LoadLevelMy(m_load_level_ix, true);
			}
			return;
		}
		GUI.Label(PlatformUtils.GuiRect(160f, 240f, 20f, 20f), " ");
		// On iPhone the mission-select screen draws no background.
		if (background_texture != null && (!PlatformUtils.IsIPhone() || m_menu_type != eMenuType.MENU_MISSION_SELECT))
		{
			Color color = GUI.color;
			// The mission and continue screens show the selected mission's full-screen picture,
			// crossfading when it changes. The menu background is laid over it only while the fade
			// alpha is above 0.26.
			if ((m_menu_type == eMenuType.MENU_MISSION_SELECT || m_menu_type == eMenuType.MENU_CONTINUE) && m_missions[m_mission_crossfade_new_ix].full_screen_texture != null)
			{
				if (m_mission_crossfade_ix != m_mission_crossfade_new_ix && !m_mission_crossfade_inside)
				{
					StartCoroutine_Auto(CrossFadeMissionTextureCR());
				}
				if (m_mission_crossfade_value != 0f)
				{
					GUI.color = new Color(1f, 1f, 1f, m_mission_crossfade_value);
					GUI.DrawTexture(PlatformUtils.GuiRectFull(), m_missions[m_mission_crossfade_prev_ix].full_screen_texture, ScaleMode.ScaleAndCrop);
					GUI.color = new Color(1f, 1f, 1f, 1f - m_mission_crossfade_value);
				}
				GUI.DrawTexture(PlatformUtils.GuiRectFull(), m_missions[m_mission_crossfade_ix].full_screen_texture, ScaleMode.ScaleAndCrop);
				if (m_fade_alpha > 0.26f)
				{
					// Alpha (f − 0.25) / 0.75 makes a fade of 1 opaque and 0.25 transparent; 0.625
					// gives 0.5.
					GUI.color = new Color(m_fade_alpha, m_fade_alpha, m_fade_alpha, (m_fade_alpha - 0.25f) / 0.75f);
					if (PlatformUtils.IsLandscape())
					{
						GUI.DrawTexture(PlatformUtils.GuiRectWide(0f, 0f, 854f, 480f), background_texture);
					}
					else
					{
						GUI.DrawTexture(PlatformUtils.GuiRectFull(), background_texture);
					}
				}
			}
			else if (PlatformUtils.IsLandscape())
			{
				if (PlatformUtils.IsStandalone() && m_background_texture_blur != null)
				{
					GUI.color = new Color(m_fade_alpha, m_fade_alpha, m_fade_alpha, 0.45f);
					GUI.DrawTexture(PlatformUtils.GuiRectFull(), m_background_texture_blur);
				}
				GUI.color = new Color(m_fade_alpha, m_fade_alpha, m_fade_alpha, (m_fade_alpha - 0.25f) / 0.75f);
				GUI.DrawTexture(PlatformUtils.GuiRectWide(0f, 0f, 854f, 480f), background_texture);
			}
			else
			{
				GUI.color = new Color(m_fade_alpha, m_fade_alpha, m_fade_alpha, 1f);
				GUI.DrawTexture(PlatformUtils.GuiRectFull(), background_texture);
			}
			GUI.color = color;
		}
		// Dispatches to the current screen. MENU_TUTORIAL has no case here and is drawn only
		// through the pending-load branch above.
		eMenuType menuType = m_menu_type;
		if (menuType != eMenuType.MENU_CONTINUE)
		{
			if (menuType != eMenuType.MENU_MAINMENU)
			{
				if (menuType != eMenuType.MENU_MISSION_SELECT)
				{
					if (menuType != eMenuType.MENU_SCORE)
					{
						if (menuType != eMenuType.MENU_ACHIEVEMENTS)
						{
							if (menuType != eMenuType.MENU_SETTINGS)
							{
								if (menuType != eMenuType.MENU_ENTER_SCORE)
								{
									if (menuType != eMenuType.MENU_HELP)
									{
										if (menuType != eMenuType.MENU_FULL_VERSION_INFO)
										{
											if (menuType == eMenuType.MENU_DEBUG)
											{
												GUIDebug();
											}
										}
										else
										{
											GUIFullVersionInfo();
										}
									}
									else
									{
										// Help runs as a coroutine, so its exit can wait two
										// frames before switching back to the main menu.
										StartCoroutine_Auto(GUIHelp());
									}
								}
								else
								{
									GUIEnterScore();
								}
							}
							else
							{
								m_gui_settings.GUIPlayerSettings();
							}
						}
						else
						{
							GUIAchievements();
						}
					}
					else
					{
						GUIScore2();
					}
				}
				else
				{
					GUIMissionSelect2RenderedTextures();
				}
			}
			else
			{
				GUIMainMenu();
			}
		}
		else
		{
			GUIContinue();
		}
		GUIMy.RenderCursor();
	}

	public virtual void GUIMainMenu()
	{
		// Button count used for spacing: six base slots, plus one each for the credits/info
		// button, the Exit button (not on iPhone/iPad) and the orientation toggle.
		int num = 6;
		if (globals.s_apple_demo || globals.s_credits_in_mainmenu)
		{
			num++;
		}
		if (!PlatformUtils.IsIPhoneOrIPad())
		{
			num++;
		}
		if (globals.s_allow_portrait_landscape_change)
		{
			num++;
		}
		float num2 = PlatformUtils.GetGuiInvYPos((!PlatformUtils.IsIPhone()) ? 78f : 68f);
		if (PlatformUtils.IsLandscape())
		{
			num2 = PlatformUtils.GetGuiInvYPosWide(70f);
			PlatformUtils.SetWideGui(true);
		}
		// Each slot gets an equal share of the space below the start, split 90% button and 10%
		// gap. With a start of 78 and 7 slots, (480 − 78 − 10) / 7 = 56, giving a 50.4 button and
		// a 5.6 gap.
		float num3 = (480f - num2 - 10f) / (float)num;
		float num4 = num3 * 0.1f;
		num3 *= 0.9f;
		int num5 = 280;
		int num6 = 20;
		// Debug builds show a screen-size button that opens the debug screen.
		if (globals.s_debug)
		{
			Rect rect = PlatformUtils.GuiRect(0f, 0f, 320f, 40f);
			rect.x = 0f;
			rect.y = 0f;
			if (GUI.Button(rect, "W:" + Screen.width + "  H:" + Screen.height + " GX:" + PlatformUtils.GetGuiMaxSizeX()))
			{
				m_menu_type = eMenuType.MENU_DEBUG;
			}
		}
		if (!PlatformUtils.IsLandscape())
		{
			GUI.DrawTexture(PlatformUtils.GuiRect((float)(num6 + 50), num2, 15f, 64f), m_gui_settings.chain_texture);
			GUI.DrawTexture(PlatformUtils.GuiRect((float)(num6 + num5 - 50), num2, 15f, 64f), m_gui_settings.chain_texture);
		}
		num2 += 10f;
		// Continue is greyed out without a checkpoint, and GUI.enabled is restored right after it
		// so the later buttons stay active.
		if (!s_continue_enabled)
		{
			GUI.enabled = false;
		}
		m_gui_keys_main.BeginKeys();
		GUI.DrawTexture(PlatformUtils.GuiRect((float)(num6 + 50), num2 + 32f, 15f, 64f), m_gui_settings.chain_texture);
		GUI.DrawTexture(PlatformUtils.GuiRect((float)(num6 + num5 - 50), num2 + 32f, 15f, 64f), m_gui_settings.chain_texture);
		if (m_gui_keys_main.Button(PlatformUtils.GuiRect((float)num6, num2, (float)num5, num3), "Continue"))
		{
			// Stores the current mode for the "Recently Played" label and reads both checkpoints,
			// which GUIContinue uses to disable a slot that has none.
			m_last_played_game_mode = globals.s_game_mode;
			m_arcade_level_ix = globals.LoadCheckpointLevelIndex(eGameMode.GM_ARCADE);
			m_survival_level_ix = globals.LoadCheckpointLevelIndex(eGameMode.GM_SURVIVE);
			// Mission index of the current mode's checkpoint: with s_first_mission_level_ix of 4,
			// level 11 gives (11 − 4) / 2 = 3. Without a checkpoint the index stays 0.
			int num7 = 0;
			if (globals.s_game_mode == 0 && m_arcade_level_ix != -1)
			{
				num7 = (m_arcade_level_ix - globals.s_first_mission_level_ix) / 2;
			}
			if (globals.s_game_mode == 1 && m_survival_level_ix != -1)
			{
				num7 = (m_survival_level_ix - globals.s_first_mission_level_ix) / 2;
			}
			// The crossfade starts already on the checkpoint mission, so no fade plays when the
			// screen opens.
			m_mission_crossfade_ix = num7;
			m_mission_crossfade_new_ix = num7;
			m_menu_type = eMenuType.MENU_CONTINUE;
		}
		if (!s_continue_enabled)
		{
			GUI.enabled = true;
		}
		GUI.DrawTexture(PlatformUtils.GuiRect((float)(num6 + 20), num2 + 0.25f * num3, 16f, 16f), hole_texture);
		num2 += num3 + num4;
		GUI.DrawTexture(PlatformUtils.GuiRect((float)(num6 + 50), num2 + 32f, 15f, 64f), m_gui_settings.chain_texture);
		GUI.DrawTexture(PlatformUtils.GuiRect((float)(num6 + num5 - 50), num2 + 32f, 15f, 64f), m_gui_settings.chain_texture);
		if (m_gui_keys_main.Button(PlatformUtils.GuiRect((float)num6, num2, (float)num5, num3), "New Game"))
		{
			m_menu_type = eMenuType.MENU_MISSION_SELECT;
			// The crossfade starts on the saved selection, so opening mission select does not
			// fade.
			m_mission_crossfade_ix = s_mission_selected_ix;
			m_mission_crossfade_new_ix = s_mission_selected_ix;
		}
		GUI.DrawTexture(PlatformUtils.GuiRect((float)(num6 + num5 - 60), num2 + 0.4f * num3, 16f, 16f), hole_texture);
		num2 += num3 + num4;
		GUI.DrawTexture(PlatformUtils.GuiRect((float)(num6 + 50), num2 + 32f, 15f, 64f), m_gui_settings.chain_texture);
		GUI.DrawTexture(PlatformUtils.GuiRect((float)(num6 + num5 - 50), num2 + 32f, 15f, 64f), m_gui_settings.chain_texture);
		if (m_gui_keys_main.Button(PlatformUtils.GuiRect((float)num6, num2, (float)num5, num3), (!PlatformUtils.IsAndroid()) ? "High Scores" : "High Scores"))
		{
			online_score = string.Empty;
			m_menu_type = eMenuType.MENU_SCORE;
		}
		GUI.DrawTexture(PlatformUtils.GuiRect((float)(num6 + num5 - 30), num2 + 0.6f * num3, 16f, 16f), hole_texture);
		num2 += num3 + num4;
		if (globals.s_use_achievements)
		{
			GUI.DrawTexture(PlatformUtils.GuiRect((float)(num6 + 50), num2 + 32f, 15f, 64f), m_gui_settings.chain_texture);
			GUI.DrawTexture(PlatformUtils.GuiRect((float)(num6 + num5 - 50), num2 + 32f, 15f, 64f), m_gui_settings.chain_texture);
			if (m_gui_keys_main.Button(PlatformUtils.GuiRect((float)num6, num2, (float)num5, num3), "Achievements"))
			{
				InitAchievementsView();
				m_menu_type = eMenuType.MENU_ACHIEVEMENTS;
			}
			GUI.DrawTexture(PlatformUtils.GuiRect((float)(num6 + 30), num2 + 0.4f * num3, 16f, 16f), hole_texture);
			num2 += num3 + num4;
		}
		if (!globals.s_apple_demo)
		{
			GUI.DrawTexture(PlatformUtils.GuiRect((float)(num6 + 50), num2 + 32f, 15f, 64f), m_gui_settings.chain_texture);
			GUI.DrawTexture(PlatformUtils.GuiRect((float)(num6 + num5 - 50), num2 + 32f, 15f, 64f), m_gui_settings.chain_texture);
			if (m_gui_keys_main.Button(PlatformUtils.GuiRect((float)num6, num2, (float)num5, num3), "Settings"))
			{
				m_menu_type = eMenuType.MENU_SETTINGS;
			}
			GUI.DrawTexture(PlatformUtils.GuiRect((float)(num6 + num5 - 40), num2 + 0.6f * num3, 16f, 16f), hole_texture);
			num2 += num3 + num4;
		}
		// The orientation toggle appears only when all three icon textures are assigned; the
		// landscape icon depends on a device flag.
		if (globals.s_allow_portrait_landscape_change && portrait_texture != null && landscape_texture != null && xperia_landscape_texture != null)
		{
			GUI.DrawTexture(PlatformUtils.GuiRect((float)(num6 + 50), num2 + 32f, 15f, 64f), m_gui_settings.chain_texture);
			GUI.DrawTexture(PlatformUtils.GuiRect((float)(num6 + num5 - 50), num2 + 32f, 15f, 64f), m_gui_settings.chain_texture);
			if (PlatformUtils.IsLandscape())
			{
				if (GUI.Button(PlatformUtils.GuiRect((float)num6, num2, (float)num5, num3), new GUIContent("  Portrait", portrait_texture)))
				{
					// Saves the choice in plain prefs and in ObscuredPrefs, then
					// OnOrientationChangedCR waits for the rotation to take effect.
					Screen.orientation = ScreenOrientation.Portrait;
					PlayerPrefs.SetInt("xperia_screen_orientation", 1);
					CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("orientation_landscape", 0);
					StartCoroutine_Auto(OnOrientationChangedCR());
				}
			}
			else if (GUI.Button(PlatformUtils.GuiRect((float)num6, num2, (float)num5, num3), new GUIContent("  Landscape", (!globals.s_sony_xperia) ? landscape_texture : xperia_landscape_texture)))
			{
				Screen.orientation = ScreenOrientation.LandscapeLeft;
				PlayerPrefs.SetInt("xperia_screen_orientation", 0);
				CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("orientation_landscape", 1);
				StartCoroutine_Auto(OnOrientationChangedCR());
			}
			num2 += num3 + num4;
		}
		if (globals.s_credits_in_mainmenu || !PlatformUtils.IsIPhoneOrIPad() || globals.s_apple_demo)
		{
			GUI.DrawTexture(PlatformUtils.GuiRect((float)(num6 + 50), num2, 15f, 64f), m_gui_settings.chain_texture);
			GUI.DrawTexture(PlatformUtils.GuiRect((float)(num6 + num5 - 50), num2, 15f, 64f), m_gui_settings.chain_texture);
		}
		if (m_gui_keys_main.Button(PlatformUtils.GuiRect((float)num6, num2, (float)num5, num3), "Help"))
		{
			InitGUIHelp();
			m_menu_type = eMenuType.MENU_HELP;
		}
		GUI.DrawTexture(PlatformUtils.GuiRect((float)(num6 + num5 - 70), num2 + 0.25f * num3, 16f, 16f), hole_texture);
		GUI.DrawTexture(PlatformUtils.GuiRect((float)(num6 + 40), num2 + 0.6f * num3, 16f, 16f), hole_texture);
		num2 += num3 + num4;
		if (globals.s_credits_in_mainmenu || globals.s_apple_demo)
		{
			if (!PlatformUtils.IsIPhoneOrIPad())
			{
				GUI.DrawTexture(PlatformUtils.GuiRect((float)(num6 + 50), num2, 15f, 64f), m_gui_settings.chain_texture);
				GUI.DrawTexture(PlatformUtils.GuiRect((float)(num6 + num5 - 50), num2, 15f, 64f), m_gui_settings.chain_texture);
			}
			if (m_gui_keys_main.Button(PlatformUtils.GuiRect((float)num6, num2, (float)num5, num3), (!globals.s_credits_in_mainmenu) ? "Full Version Info" : "About"))
			{
				// Loads the last scene in the build list and flags it as entered from the main
				// menu.
				m_load_level_ix = Application.levelCount - 1;
				gui_victory_finished_game_level.s_from_main_menu = true;
			}
			GUI.DrawTexture(PlatformUtils.GuiRect((float)(num6 + num5 - 70), num2 + 0.6f * num3, 16f, 16f), hole_texture);
			num2 += num3 + num4;
		}
		// Exit is offered only on platforms other than iPhone/iPad.
		if (!PlatformUtils.IsIPhoneOrIPad())
		{
			if (m_gui_keys_main.Button(PlatformUtils.GuiRect((float)num6, num2, (float)num5, num3), "Exit game"))
			{
				Application.Quit();
			}
			GUI.DrawTexture(PlatformUtils.GuiRect((float)(num6 + 60), num2 + 0.25f * num3, 16f, 16f), hole_texture);
		}
		m_gui_keys_main.EndKeys();
		if (PlatformUtils.IsLandscape())
		{
			PlatformUtils.SetWideGui(false);
		}
		// Runs after all buttons, so a New Game press on this pass resets the list state and
		// starts aligning the list.
		if (m_menu_type == eMenuType.MENU_MISSION_SELECT)
		{
			InitMissionSelect();
		}
	}

	/// <summary>
	/// Clears drag state and starts AlignSelectedMission3, which snaps the list to the row nearest
	/// the current (static) scroll position.
	/// </summary>
	public virtual void InitMissionSelect()
	{
		m_list_mouse_down = false;
		m_list_scrolling = false;
		m_list_wait_button_up = false;
		m_list_scroll_speed = 0f;
		m_prev_shift_delta = 0f;
		// Started by name so UpdateMissionSelect3 can stop it with StopCoroutine.
		StartCoroutine("AlignSelectedMission3");
	}

	/// <summary>
	/// Same drag reset as InitMissionSelect but without alignment; the achievement scroll keeps its
	/// static position.
	/// </summary>
	public virtual void InitAchievementsView()
	{
		m_list_mouse_down = false;
		m_list_scrolling = false;
		m_list_wait_button_up = false;
		m_list_scroll_speed = 0f;
		m_prev_shift_delta = 0f;
	}

	/// <summary>
	/// Per-frame input for the mission list: key and wheel stepping, touch drag with fling and
	/// coast, snapping to rows, and clamping. It runs from Update, while
	/// GUIMissionSelect2RenderedTextures only draws the resulting scroll position.
	/// </summary>
	public virtual void UpdateMissionSelect3()
	{
		// Mouse y flipped to GUI coordinates, where 0 is the top of the screen.
		int num = (int)(PlatformUtils.GetScreenHeight() - Input.mousePosition.y);
		// Upper scroll limit: last row index times row height plus 50, scaled to screen units.
		int height = (int)PlatformUtils.GuiRect(0f, 0f, 0f, (float)(globals.s_last_missions_ix * s_mission_select_height + 50)).height;
		// Visible list area; presses outside it do not start a drag.
		Rect rect = PlatformUtils.GuiRect(0f, 165f, 325f, 260f);
		if (!m_moving)
		{
			// Down arrow steps forward and up arrow steps back; on standalone, wheel and W/S also
			// step. Stepping is ignored while an alignment is animating.
			if (m_gui_keys_main.GetKeyDown(KeyCode.DownArrow) || (PlatformUtils.IsStandalone() && Input.GetAxis("Mouse ScrollWheel") < -0.001f) || (PlatformUtils.IsStandalone() && Input.GetKeyDown(KeyCode.S)))
			{
				SetNextMission(true);
			}
			else if (m_gui_keys_main.GetKeyDown(KeyCode.UpArrow) || (PlatformUtils.IsStandalone() && Input.GetAxis("Mouse ScrollWheel") > 0.001f) || (PlatformUtils.IsStandalone() && Input.GetKeyDown(KeyCode.W)))
			{
				SetNextMission(false);
			}
		}
		// A press inside the list stops any alignment and any fling and records the start
		// positions. If the press stopped a fling, it also sets m_list_wait_button_up.
		if (Input.GetMouseButtonDown(0) && num > rect.y && num < rect.y + rect.height)
		{
			if (m_moving)
			{
				m_moving = false;
				StopCoroutine("AlignSelectedMission3");
				StopCoroutine("AlignSelectedMission");
			}
			if (m_list_scroll_speed != 0f)
			{
				m_list_wait_button_up = true;
			}
			m_list_scroll_speed = 0f;
			m_list_scrolling = false;
			m_list_mouse_down = true;
			m_list_prev_mouse_pos_y = num;
			m_list_start_mouse_pos_y = num;
			m_mission_select_start_scroll_pos_y = num;
			m_mission_ix_start_scroll = s_mission_selected_ix;
		}
		if (!m_moving)
		{
			float smoothDeltaTime = Time.smoothDeltaTime;
			// Touch drag (not standalone): after moving more than 5 pixels from the press it
			// becomes a scroll, the content follows the finger, and speed is smoothed in pixels
			// per second.
			if (m_list_mouse_down && !PlatformUtils.IsStandalone())
			{
				if (!m_list_scrolling && Mathf.Abs((float)m_list_start_mouse_pos_y - num) > 5f)
				{
					m_list_scrolling = true;
				}
				if (m_list_scrolling)
				{
					// For example, a 10-pixel move in 0.02 s moves the speed estimate 20% of the
					// way toward 500 px/s.
					int num2 = num - m_list_prev_mouse_pos_y;
					m_list_scroll_pos.y -= (float)num2;
					m_list_prev_mouse_pos_y = num;
					if (smoothDeltaTime != 0f)
					{
						m_list_scroll_speed = Mathf.Lerp(m_list_scroll_speed, (float)num2 / smoothDeltaTime, 0.2f);
					}
				}
			}
			// After release the list coasts, losing speed × dt each frame (roughly exponential
			// decay). Below 300 px/s it stops and aligns to the nearest row.
			if (!m_list_mouse_down && m_list_scroll_speed != 0f)
			{
				float num3 = m_list_scroll_speed * smoothDeltaTime;
				m_list_scroll_pos.y -= num3;
				m_list_scroll_speed -= 1f * m_list_scroll_speed * smoothDeltaTime;
				if (Mathf.Abs(m_list_scroll_speed) < 300f && !m_moving)
				{
					StartCoroutine("AlignSelectedMission3");
					m_list_scroll_speed = 0f;
				}
			}
			// While held or coasting, the selection follows the nearest row: scroll / row height,
			// rounded and clamped. 1.6 rows gives index 2.
			if (m_list_mouse_down || m_list_scroll_speed != 0f)
			{
				float height2 = PlatformUtils.GuiRect(0f, 0f, 0f, (float)s_mission_select_height).height;
				s_mission_selected_ix = (int)Mathf.Clamp(Mathf.Round(1f * m_list_scroll_pos.y / height2), 0f, (float)globals.s_last_missions_ix);
				m_mission_crossfade_new_ix = s_mission_selected_ix;
			}
			// Scroll is clamped between 0 and height, and speed is killed at either end.
			if (m_list_scroll_pos.y < 0f)
			{
				m_list_scroll_pos.y = 0f;
				m_list_scroll_speed = 0f;
			}
			if (m_list_scroll_pos.y > height)
			{
				m_list_scroll_pos.y = height;
				m_list_scroll_speed = 0f;
			}
			// On release, a short touch drag (under half the list height) either steps one row
			// from where the drag began, if flicked faster than 300 px/s (an upward flick goes to
			// the next mission), or aligns. A longer drag or a standalone release aligns only if
			// the list is not coasting.
			if (Input.GetMouseButtonUp(0) && m_list_mouse_down)
			{
				float num4 = Mathf.Abs(m_mission_select_start_scroll_pos_y - num);
				if (num4 < rect.height * 0.5f && !PlatformUtils.IsStandalone())
				{
					if (!m_moving)
					{
						if (Mathf.Abs(m_list_scroll_speed) > 300f)
						{
							s_mission_selected_ix = m_mission_ix_start_scroll;
							m_mission_crossfade_new_ix = s_mission_selected_ix;
							SetNextMission(num < m_mission_select_start_scroll_pos_y);
						}
						else
						{
							StartCoroutine("AlignSelectedMission3");
						}
					}
					m_list_scroll_speed = 0f;
				}
				else if (m_list_scroll_speed == 0f)
				{
					StartCoroutine("AlignSelectedMission3");
				}
				m_list_mouse_down = false;
				m_list_wait_button_up = false;
			}
		}
	}

	/// <summary>
	/// Moves the selection one row forward or back, clamped to 0..s_last_missions_ix, and animates
	/// the list there. At either end the index stays the same and the list simply re-aligns.
	/// </summary>
	public virtual void SetNextMission(bool _next)
	{
		int num = s_mission_selected_ix;
		if (_next)
		{
			num++;
			if (num > globals.s_last_missions_ix)
			{
				num = globals.s_last_missions_ix;
			}
		}
		else
		{
			num--;
			if (num < 0)
			{
				num = 0;
			}
		}
		s_mission_selected_ix = num;
		m_mission_crossfade_new_ix = s_mission_selected_ix;
		StartCoroutine("AlignSelectedMission");
	}

	/// <summary>
	/// Chooses the row nearest the current scroll and glides to it over 0.5 s. A virtual start
	/// point keeps drifting with the fling speed, which decays as in the coast step, and SmoothStep
	/// blends from it to the destination as the timer runs down. Within 1 unit it skips the
	/// animation. m_moving stays true the whole time.
	/// </summary>
	public virtual IEnumerator AlignSelectedMission3()
	{
		m_moving = true;
		float start_local_pos_y = m_list_scroll_pos.y;
		float start_speed = m_list_scroll_speed;
		float move_timer = 0.5f;
		float inv_timer = 1f / move_timer;
		float real_height = PlatformUtils.GuiRect(0f, 0f, 0f, (float)s_mission_select_height).height;
		s_mission_selected_ix = (int)Mathf.Clamp(Mathf.Round(1f * m_list_scroll_pos.y / real_height), 0f, (float)globals.s_last_missions_ix);
		m_mission_crossfade_new_ix = s_mission_selected_ix;
		float dest_pos_y = (float)s_mission_selected_ix * real_height;
		if (Mathf.Abs(dest_pos_y - m_list_scroll_pos.y) > 1f)
		{
			while (move_timer > 0f)
			{
				move_timer -= Time.deltaTime;
				start_local_pos_y -= start_speed * Time.deltaTime;
				start_speed -= start_speed * Time.deltaTime;
				// SmoothStep(dest, start, t) with t = remaining / 0.5: t = 1 gives the drifting
				// start and t ≤ 0 gives dest.
				m_list_scroll_pos.y = Mathf.SmoothStep(dest_pos_y, start_local_pos_y, inv_timer * move_timer);
				yield return null;
			}
		}
		// Setting the exact value also covers the case where no animation ran.
		m_list_scroll_pos.y = dest_pos_y;
		m_moving = false;
	}

	/// <summary>
	/// Same glide as AlignSelectedMission3, but toward the already chosen s_mission_selected_ix and
	/// always animated; SetNextMission uses it. The mouse y is recorded at the end.
	/// </summary>
	public virtual IEnumerator AlignSelectedMission()
	{
		m_moving = true;
		float start_local_pos_y = m_list_scroll_pos.y;
		float start_speed = m_list_scroll_speed;
		float move_timer = 0.5f;
		float inv_timer = 1f / move_timer;
		float real_height = PlatformUtils.GuiRect(0f, 0f, 0f, (float)s_mission_select_height).height;
		float dest_pos_y = (float)s_mission_selected_ix * real_height;
		while (move_timer > 0f)
		{
			move_timer -= Time.deltaTime;
			start_local_pos_y -= start_speed * Time.deltaTime;
			start_speed -= start_speed * Time.deltaTime;
			m_list_scroll_pos.y = Mathf.SmoothStep(dest_pos_y, start_local_pos_y, inv_timer * move_timer);
			yield return null;
		}
		m_list_scroll_pos.y = dest_pos_y;
		m_start_mouse_pos_y = Input.mousePosition.y;
		m_moving = false;
	}

	/// <summary>
	/// Touch scrolling for the achievement list, with the same drag and coast as the mission list
	/// but no row snapping. Coasting stops below 10 px/s, and the scroll is clamped to content
	/// height minus the visible 400-unit area. Unlike the mission list, any press stops a fling,
	/// even outside the list.
	/// </summary>
	public virtual void UpdateAchievementSelect()
	{
		int num = (int)(PlatformUtils.GetScreenHeight() - Input.mousePosition.y);
		// Content height: one 60-unit row per achievement plus one spare row.
		int height = (int)PlatformUtils.GuiRect(0f, 0f, 0f, (float)((Achievements.s_global_achievements.Length + 1) * 60)).height;
		Rect rect = PlatformUtils.GuiRect(0f, 30f, 320f, 400f);
		if (Input.GetMouseButtonDown(0))
		{
			if (m_list_scroll_speed != 0f)
			{
				m_list_wait_button_up = true;
			}
			m_list_scroll_speed = 0f;
			m_list_scrolling = false;
			if (num > rect.y && num < rect.y + rect.height)
			{
				m_list_mouse_down = true;
				m_list_prev_mouse_pos_y = num;
				m_list_start_mouse_pos_y = num;
			}
		}
		float deltaTime = Time.deltaTime;
		if (m_list_mouse_down && !PlatformUtils.IsStandalone())
		{
			if (!m_list_scrolling && Mathf.Abs((float)m_list_start_mouse_pos_y - num) > 5f)
			{
				m_list_scrolling = true;
			}
			if (m_list_scrolling)
			{
				int num2 = num - m_list_prev_mouse_pos_y;
				m_ach_list_scroll_pos.y -= (float)num2;
				m_list_prev_mouse_pos_y = num;
				if (deltaTime != 0f)
				{
					m_list_scroll_speed = Mathf.Lerp(m_list_scroll_speed, (float)num2 / deltaTime, 0.2f);
				}
			}
		}
		if (!m_list_mouse_down && m_list_scroll_speed != 0f)
		{
			float num3 = m_list_scroll_speed * deltaTime;
			m_ach_list_scroll_pos.y -= num3;
			m_list_scroll_speed -= 1f * m_list_scroll_speed * deltaTime;
			if (Mathf.Abs(m_list_scroll_speed) < 10f)
			{
				m_list_scroll_speed = 0f;
			}
		}
		if (m_ach_list_scroll_pos.y < 0f)
		{
			m_ach_list_scroll_pos.y = 0f;
			m_list_scroll_speed = 0f;
		}
		if (m_ach_list_scroll_pos.y > height - rect.height)
		{
			m_ach_list_scroll_pos.y = height - rect.height;
			m_list_scroll_speed = 0f;
		}
		if (Input.GetMouseButtonUp(0) && m_list_mouse_down)
		{
			m_list_mouse_down = false;
			m_list_wait_button_up = false;
		}
	}

	/// <summary>
	/// Draws the mission picker: a scroll view with only the selected row and its neighbours, score
	/// and achievement lines for each row, difficulty and mode pickers, and Start/Back. Locked rows
	/// are dimmed and show a lock icon instead of achievements.
	/// </summary>
	public virtual void GUIMissionSelect2()
	{
		Color color = GUI.color;
		if (PlatformUtils.IsIPhone())
		{
			GUIMy.Rectangle(PlatformUtils.GuiRect(0f, 160f, 320f, 270f));
		}
		else
		{
			GUI.Box(PlatformUtils.GuiRect(0f, 160f, 320f, 270f), string.Empty, new GUIStyle("box_2_dark"));
		}
		MissionData missionData = null;
		int num2 = 12;
		// Only the selected row and its two neighbours, clamped to the mission range, are drawn.
		int ix = Mathf.Clamp(s_mission_selected_ix - 1, 0, globals.s_last_missions_ix);
		int ix2 = Mathf.Clamp(s_mission_selected_ix + 1, 0, globals.s_last_missions_ix);
		if (PlatformUtils.IsStandalone())
		{
			// On standalone the scroll view shows a scrollbar and its returned position is kept.
			// On wheel events the position is nudged only for this call and then restored, leaving
			// wheel stepping to UpdateMissionSelect3.
			Vector2 scroll_pos = m_list_scroll_pos;
			bool flag = Event.current.type == EventType.ScrollWheel;
			if (flag)
			{
				m_list_scroll_pos.y -= 20f * Event.current.delta.y;
			}
			m_list_scroll_pos = GUI.BeginScrollView(PlatformUtils.GuiRect(0f, 165f, 317f, 260f), new Vector2(0f, m_list_scroll_pos.y), PlatformUtils.GuiRect(0f, 0f, 320f, (float)((globals.s_last_missions_ix + 1) * s_mission_select_height + 80)));
			if (flag)
			{
				m_list_scroll_pos = scroll_pos;
			}
		}
		else
		{
			// Touch builds hide the scrollbars and ignore the returned position; scrolling comes
			// only from UpdateMissionSelect3.
			GUI.BeginScrollView(PlatformUtils.GuiRect(0f, 165f, 325f, 260f), new Vector2(0f, m_list_scroll_pos.y), PlatformUtils.GuiRect(0f, 0f, 320f, (float)((globals.s_last_missions_ix + 1) * s_mission_select_height + 80)), new GUIStyle("vertical_scrolbar_hidden"), new GUIStyle("vertical_scrolbar_hidden"));
		}
		// Survival stays locked until the unlocked index passes the last mission.
		bool flag2 = globals.s_game_mode == 1 && s_mission_unlocked_ix <= globals.s_last_missions_ix;
		for (int i = ix; i <= ix2; i++)
		{
			missionData = m_missions[i];
			// Rows past the unlocked index are locked.
			bool flag3 = i > s_mission_unlocked_ix;
			float num3;
			// Both tint factors are 1, so the "* num5" factors below leave the colours unchanged.
			float num5 = (num3 = 1f);
			GUI.color = new Color(num5, num3, num3, 1f);
			if (flag3 || flag2)
			{
				GUI.color = new Color(0.25f, 0.25f, 0.25f, 1f);
			}
			if (missionData.mission_texture != null)
			{
				GUI.DrawTexture(PlatformUtils.GuiRect(4f, (float)(i * s_mission_select_height + 40), 312f, 171f), missionData.mission_texture);
			}
			if (flag3 || flag2)
			{
				GUI.color = new Color(num5, num3, num3, 1f);
			}
			GUIMy.Rectangle(PlatformUtils.GuiRect(4f, (float)(i * s_mission_select_height + 40), 312f, 171f));
			globals.EmbosedText(PlatformUtils.GuiRect(1f, (float)(i * s_mission_select_height + 40 + 140 - 3), 318f, 36f), missionData.mission_name, new Color(0.1f, 0.05f, 0.025f, 1f), false);
			if (!flag2 && !flag3 && !globals.s_chinese_version)
			{
				globals.ShadowTextSmall2(PlatformUtils.GuiRect((float)(10 + num2 + 5), (float)(i * s_mission_select_height + 44), (float)(320 - num2 - 5), (float)num2), string.Concat(new object[]
				{
					"Score: ",
					missionData.score[globals.s_game_mode, globals.s_difficulty],
					"       Kill Percentage: ",
					missionData.kill_percentage[globals.s_game_mode, globals.s_difficulty],
					"%"
				}), new Color(2f, 2f, 2f, 2f) * num5);
			}
			if (globals.s_use_achievements)
			{
				if (!flag2 && !flag3)
				{
					Achievement achievement = null;
					int num6 = 1;
					int num7 = 0;
					// One line per achievement for the current mode, 12 units apart below the
					// score line. A done achievement gets a bright star and text_2; an open one
					// gets a dim star and text_1.
					for (num7 = 0; num7 < missionData.achievements_cnt[globals.s_game_mode]; num7++)
					{
						achievement = missionData.achievements[globals.s_game_mode, num7];
						// For example, row 2's second achievement sits at 2·175 + 44 + 2·12 = 418.
						int num9 = i * s_mission_select_height + 44 + num6 * num2;
						if (achievement.done)
						{
							GUI.color = new Color(0f, 0f, 0f, 1f) * num5;
							GUI.DrawTexture(PlatformUtils.GuiRect(8f, (float)(num9 - 2), (float)(num2 + 4), (float)(num2 + 4)), star_texture);
							GUI.color = new Color(1f, 1f, 1f, 1f) * num5;
							GUI.DrawTexture(PlatformUtils.GuiRect(10f, (float)num9, (float)num2, (float)num2), star_texture);
							globals.ShadowTextSmall2(PlatformUtils.GuiRect((float)(10 + num2 + 5), (float)num9, (float)(320 - num2 - 5), (float)num2), achievement.text_2, new Color(1.5f, 0.9f, 0f, 2f) * num5);
						}
						else
						{
							GUI.color = new Color(0.3f, 0.3f, 0.3f, 0.75f) * num5;
							GUI.DrawTexture(PlatformUtils.GuiRect(8f, (float)(num9 - 2), (float)(num2 + 4), (float)(num2 + 4)), star_texture);
							GUI.color = new Color(num5, num5, num5, 1f);
							globals.ShadowTextSmall2(PlatformUtils.GuiRect((float)(10 + num2 + 5), (float)num9, (float)(320 - num2 - 5), (float)num2), achievement.text_1, new Color(2f, 2f, 2f, 2f) * num5);
						}
						num6++;
					}
				}
				else
				{
					int num10 = i * s_mission_select_height + 44;
					if (flag2)
					{
						globals.ShadowTextSmall2(PlatformUtils.GuiRect(10f, (float)num10, 300f, (float)num2), "Complete all missions in Arcade mode to unlock", new Color(2f, 2f, 2f, 2f) * num5, eTextAlign.TA_CENTER);
					}
					GUI.DrawTexture(PlatformUtils.GuiRect(96f, (float)(i * s_mission_select_height + 40 + 6 + 8), 128f, 128f), achievement_locked_icon);
				}
			}
			GUI.color = color;
		}
		GUI.EndScrollView();
		missionData = m_missions[s_mission_selected_ix];
		if (PlatformUtils.IsStandalone())
		{
			Rect rc = PlatformUtils.GuiRect(3f, 163f, 314f, 43f);
			// Narrowed by 25 on standalone so the gradient leaves the visible scrollbar uncovered.
			rc.width -= 25f;
			GUI.DrawTexture(rc, mission_gradient_texture);
			// The negative height makes the rect span upward from 426 to 372, the bottom edge of
			// the list.
			rc = PlatformUtils.GuiRect(3f, 426f, 314f, -54f);
			rc.width -= 25f;
			GUI.DrawTexture(rc, mission_gradient_texture);
		}
		else
		{
			GUI.DrawTexture(PlatformUtils.GuiRect(3f, 163f, 314f, 43f), mission_gradient_texture);
			GUI.DrawTexture(PlatformUtils.GuiRect(3f, 426f, 314f, -54f), mission_gradient_texture);
		}
		// With survival enabled, the top holds the difficulty grid and a mode row. Survival shows
		// a lock icon until every mission is complete, and Doodle toggles a skin flag.
		if (globals.s_use_survival)
		{
			GUI.Box(PlatformUtils.GuiRect(0f, 0f, 320f, 80f), string.Empty, new GUIStyle("box_2_dark"));
			globals.ShadowTextSmall(PlatformUtils.GuiRect(0f, 0f, 320f, 40f), "Difficulty", new Color(2f, 2f, 2f, 2f), eTextAlign.TA_CENTER);
			globals.s_difficulty = GUI.SelectionGrid(PlatformUtils.GuiRect(0f, 30f, 320f, 50f), globals.s_difficulty, s_difficulty_texts_translated, 3, new GUIStyle("button_small"));
			GUI.DrawTexture(PlatformUtils.GuiRect(117f, 42f, 16f, 16f), hole_texture);
			GUI.DrawTexture(PlatformUtils.GuiRect(227f, 58f, 16f, 16f), hole_texture);
			GUI.DrawTexture(PlatformUtils.GuiRect(295f, 45f, 16f, 16f), hole_texture);
			GUI.Box(PlatformUtils.GuiRect(0f, 80f, 320f, 80f), string.Empty, new GUIStyle("box_2_dark"));
			globals.ShadowTextSmall(PlatformUtils.GuiRect(0f, 82f, 320f, 40f), "Game Mode", new Color(2f, 2f, 2f, 2f), eTextAlign.TA_CENTER);
			if (GUI.Button(PlatformUtils.GuiRect(1f, 110f, 100f, 50f), s_game_mode_texts_translated[0], new GUIStyle((globals.s_game_mode != 0) ? "button_small" : "button_small_focused")))
			{
				globals.s_game_mode = 0;
			}
			if (s_mission_unlocked_ix <= globals.s_last_missions_ix)
			{
				if (GUI.Button(PlatformUtils.GuiRect(103f, 110f, 100f, 50f), new GUIContent(" " + s_game_mode_texts_translated[1], achievement_locked_icon), new GUIStyle((globals.s_game_mode != 1) ? "button_small" : "button_small_focused")))
				{
					globals.s_game_mode = 1;
				}
			}
			else if (GUI.Button(PlatformUtils.GuiRect(103f, 110f, 100f, 50f), s_game_mode_texts_translated[1], new GUIStyle((globals.s_game_mode != 1) ? "button_small" : "button_small_focused")))
			{
				globals.s_game_mode = 1;
			}
			if (GUI.Button(PlatformUtils.GuiRect(206f, 110f, 114f, 50f), new GUIContent(" Doodle", (!globals.s_doodle_skin) ? null : m_gui_settings.check_mark), new GUIStyle((!globals.s_doodle_skin) ? "button_small" : "button_small_focused")))
			{
				globals.s_doodle_skin = !globals.s_doodle_skin;
			}
		}
		else
		{
			GUI.Box(PlatformUtils.GuiRect(0f, 80f, 320f, 80f), string.Empty, new GUIStyle("box_2"));
			globals.ShadowTextSmall(PlatformUtils.GuiRect(0f, 80f, 320f, 40f), "Difficulty", new Color(2f, 2f, 2f, 2f), eTextAlign.TA_CENTER);
			GUIStyle gUIStyle2 = new GUIStyle("button_small");
			// The Chinese landscape layout shifts the grid's button text down 4 units.
			if (globals.s_chinese_version && PlatformUtils.IsLandscape())
			{
				Vector2 contentOffset = gUIStyle2.contentOffset;
				contentOffset.y = 4f;
				gUIStyle2.contentOffset = contentOffset;
			}
			globals.s_difficulty = GUI.SelectionGrid(PlatformUtils.GuiRect(0f, 110f, 320f, 50f), globals.s_difficulty, s_difficulty_texts_translated, 3, gUIStyle2);
			if (globals.s_chinese_version && PlatformUtils.IsLandscape())
			{
				Vector2 contentOffset2 = gUIStyle2.contentOffset;
				contentOffset2.y = 0f;
				gUIStyle2.contentOffset = contentOffset2;
			}
			// Left and right arrow keys step difficulty within 0..2.
			if (m_gui_keys_main.GetKeyDown(KeyCode.LeftArrow) && globals.s_difficulty > 0)
			{
				globals.s_difficulty--;
			}
			else if (m_gui_keys_main.GetKeyDown(KeyCode.RightArrow) && globals.s_difficulty < 2)
			{
				globals.s_difficulty++;
			}
			GUI.DrawTexture(PlatformUtils.GuiRect(117f, 122f, 16f, 16f), hole_texture);
			GUI.DrawTexture(PlatformUtils.GuiRect(227f, 138f, 16f, 16f), hole_texture);
			GUI.DrawTexture(PlatformUtils.GuiRect(295f, 125f, 16f, 16f), hole_texture);
		}
		GUI.Box(PlatformUtils.GuiRect(0f, 430f, 320f, 50f), string.Empty, new GUIStyle("box_2_dark"));
		// Start is disabled while the list moves or is held, while Survival is locked, or on a
		// locked row.
		if (m_list_scroll_speed != 0f || m_moving || m_list_mouse_down || flag2 || s_mission_selected_ix > s_mission_unlocked_ix)
		{
			GUI.enabled = false;
		}
		if (m_gui_keys_main.ButtonAccept(PlatformUtils.GuiRect(170f, 430f, 140f, 50f), "Start"))
		{
			// Start saves the choices as the next launch's defaults, clears that mode's checkpoint
			// and may switch to the tutorial. The load itself happens in OnGUI's pending-load
			// branch.
			m_load_level_ix = missionData.level_ix;
			PlayerPrefs.SetInt("MissionSelectDifficulty", globals.s_difficulty);
			PlayerPrefs.SetInt("MissionSelectGameMode", globals.s_game_mode);
			globals.ClearCheckpoint((eGameMode)globals.s_game_mode);
			InitTutorial();
		}
		GUI.enabled = true;
		if (m_gui_keys_main.ButtonCancel(PlatformUtils.GuiRect(10f, 430f, 140f, 50f), "Back"))
		{
			m_menu_type = eMenuType.MENU_MAINMENU;
		}
	}

	/// <summary>
	/// Same layout as GUIMissionSelect2, and the one OnGUI calls. It draws no per-mission picture
	/// or frame; mission_rt appears behind row 1 only, and Start also records the chosen mission's
	/// id.
	/// </summary>
	public virtual void GUIMissionSelect2RenderedTextures()
	{
		Color color = GUI.color;
		if (PlatformUtils.IsIPhone())
		{
			GUIMy.Rectangle(PlatformUtils.GuiRect(0f, 160f, 320f, 270f));
		}
		else
		{
			GUI.Box(PlatformUtils.GuiRect(0f, 160f, 320f, 270f), string.Empty, new GUIStyle("box_2_dark"));
		}
		MissionData missionData = null;
		int num2 = 12;
		int ix = Mathf.Clamp(s_mission_selected_ix - 1, 0, globals.s_last_missions_ix);
		int ix2 = Mathf.Clamp(s_mission_selected_ix + 1, 0, globals.s_last_missions_ix);
		if (PlatformUtils.IsStandalone())
		{
			Vector2 scroll_pos = m_list_scroll_pos;
			bool flag = Event.current.type == EventType.ScrollWheel;
			if (flag)
			{
				m_list_scroll_pos.y -= 20f * Event.current.delta.y;
			}
			m_list_scroll_pos = GUI.BeginScrollView(PlatformUtils.GuiRect(0f, 165f, 317f, 260f), new Vector2(0f, m_list_scroll_pos.y), PlatformUtils.GuiRect(0f, 0f, 320f, (float)((globals.s_last_missions_ix + 1) * s_mission_select_height + 80)));
			if (flag)
			{
				m_list_scroll_pos = scroll_pos;
			}
		}
		else
		{
			GUI.BeginScrollView(PlatformUtils.GuiRect(0f, 165f, 325f, 260f), new Vector2(0f, m_list_scroll_pos.y), PlatformUtils.GuiRect(0f, 0f, 320f, (float)((globals.s_last_missions_ix + 1) * s_mission_select_height + 80)), new GUIStyle("vertical_scrolbar_hidden"), new GUIStyle("vertical_scrolbar_hidden"));
		}
		bool flag2 = globals.s_game_mode == 1 && s_mission_unlocked_ix <= globals.s_last_missions_ix;
		for (int i = ix; i <= ix2; i++)
		{
			missionData = m_missions[i];
			bool flag3 = i > s_mission_unlocked_ix;
			float num3;
			float num5 = (num3 = 1f);
			GUI.color = new Color(num5, num3, num3, 1f);
			if (flag3 || flag2)
			{
				GUI.color = new Color(0.25f, 0.25f, 0.25f, 1f);
			}
			// mission_rt, when assigned, is drawn 260 tall starting at the row top rather than 40
			// below it.
			if (mission_rt != null && i == 1)
			{
				GUI.DrawTexture(PlatformUtils.GuiRect(4f, (float)(i * s_mission_select_height), 312f, 260f), mission_rt, ScaleMode.ScaleAndCrop);
			}
			if (flag3 || flag2)
			{
				GUI.color = new Color(num5, num3, num3, 1f);
			}
			globals.EmbosedText(PlatformUtils.GuiRect(1f, (float)(i * s_mission_select_height + 40 + 140 - 3), 318f, 36f), missionData.mission_name, new Color(0.1f, 0.05f, 0.025f, 1f), false);
			if (!flag2 && !flag3 && !globals.s_chinese_version)
			{
				globals.ShadowTextSmall2(PlatformUtils.GuiRect((float)(10 + num2 + 5), (float)(i * s_mission_select_height + 44), (float)(320 - num2 - 5), (float)num2), string.Concat(new object[]
				{
					"Score: ",
					missionData.score[globals.s_game_mode, globals.s_difficulty],
					"       Kill Percentage: ",
					missionData.kill_percentage[globals.s_game_mode, globals.s_difficulty],
					"%"
				}), new Color(2f, 2f, 2f, 2f) * num5);
			}
			if (globals.s_use_achievements)
			{
				if (!flag2 && !flag3)
				{
					Achievement achievement = null;
					int num6 = 1;
					int num7 = 0;
					for (num7 = 0; num7 < missionData.achievements_cnt[globals.s_game_mode]; num7++)
					{
						achievement = missionData.achievements[globals.s_game_mode, num7];
						int num9 = i * s_mission_select_height + 44 + num6 * num2;
						if (achievement.done)
						{
							GUI.color = new Color(0f, 0f, 0f, 1f) * num5;
							GUI.DrawTexture(PlatformUtils.GuiRect(8f, (float)(num9 - 2), (float)(num2 + 4), (float)(num2 + 4)), star_texture);
							GUI.color = new Color(1f, 1f, 1f, 1f) * num5;
							GUI.DrawTexture(PlatformUtils.GuiRect(10f, (float)num9, (float)num2, (float)num2), star_texture);
							globals.ShadowTextSmall2(PlatformUtils.GuiRect((float)(10 + num2 + 5), (float)num9, (float)(320 - num2 - 5), (float)num2), achievement.text_2, new Color(1.5f, 0.9f, 0f, 2f) * num5);
						}
						else
						{
							GUI.color = new Color(0.3f, 0.3f, 0.3f, 0.75f) * num5;
							GUI.DrawTexture(PlatformUtils.GuiRect(8f, (float)(num9 - 2), (float)(num2 + 4), (float)(num2 + 4)), star_texture);
							GUI.color = new Color(num5, num5, num5, 1f);
							globals.ShadowTextSmall2(PlatformUtils.GuiRect((float)(10 + num2 + 5), (float)num9, (float)(320 - num2 - 5), (float)num2), achievement.text_1, new Color(2f, 2f, 2f, 2f) * num5);
						}
						num6++;
					}
				}
				else
				{
					int num10 = i * s_mission_select_height + 44;
					if (flag2)
					{
						globals.ShadowTextSmall2(PlatformUtils.GuiRect(10f, (float)num10, 300f, (float)num2), "Complete all missions in Arcade mode to unlock", new Color(2f, 2f, 2f, 2f) * num5, eTextAlign.TA_CENTER);
					}
					GUI.DrawTexture(PlatformUtils.GuiRect(96f, (float)(i * s_mission_select_height + 40 + 6 + 8), 128f, 128f), achievement_locked_icon);
				}
			}
			GUI.color = color;
		}
		GUI.EndScrollView();
		missionData = m_missions[s_mission_selected_ix];
		if (PlatformUtils.IsStandalone())
		{
			Rect rc = PlatformUtils.GuiRect(3f, 163f, 314f, 43f);
			rc.width -= 25f;
			GUI.DrawTexture(rc, mission_gradient_texture);
			rc = PlatformUtils.GuiRect(3f, 426f, 314f, -54f);
			rc.width -= 25f;
			GUI.DrawTexture(rc, mission_gradient_texture);
		}
		else
		{
			GUI.DrawTexture(PlatformUtils.GuiRect(3f, 163f, 314f, 43f), mission_gradient_texture);
			GUI.DrawTexture(PlatformUtils.GuiRect(3f, 426f, 314f, -54f), mission_gradient_texture);
		}
		if (globals.s_use_survival)
		{
			GUI.Box(PlatformUtils.GuiRect(0f, 0f, 320f, 80f), string.Empty, new GUIStyle("box_2_dark"));
			globals.ShadowTextSmall(PlatformUtils.GuiRect(0f, 0f, 320f, 40f), "Difficulty", new Color(2f, 2f, 2f, 2f), eTextAlign.TA_CENTER);
			globals.s_difficulty = GUI.SelectionGrid(PlatformUtils.GuiRect(0f, 30f, 320f, 50f), globals.s_difficulty, s_difficulty_texts_translated, 3, new GUIStyle("button_small"));
			GUI.DrawTexture(PlatformUtils.GuiRect(117f, 42f, 16f, 16f), hole_texture);
			GUI.DrawTexture(PlatformUtils.GuiRect(227f, 58f, 16f, 16f), hole_texture);
			GUI.DrawTexture(PlatformUtils.GuiRect(295f, 45f, 16f, 16f), hole_texture);
			GUI.Box(PlatformUtils.GuiRect(0f, 80f, 320f, 80f), string.Empty, new GUIStyle("box_2_dark"));
			globals.ShadowTextSmall(PlatformUtils.GuiRect(0f, 82f, 320f, 40f), "Game Mode", new Color(2f, 2f, 2f, 2f), eTextAlign.TA_CENTER);
			if (GUI.Button(PlatformUtils.GuiRect(1f, 110f, 100f, 50f), s_game_mode_texts_translated[0], new GUIStyle((globals.s_game_mode != 0) ? "button_small" : "button_small_focused")))
			{
				globals.s_game_mode = 0;
			}
			if (s_mission_unlocked_ix <= globals.s_last_missions_ix)
			{
				if (GUI.Button(PlatformUtils.GuiRect(103f, 110f, 100f, 50f), new GUIContent(" " + s_game_mode_texts_translated[1], achievement_locked_icon), new GUIStyle((globals.s_game_mode != 1) ? "button_small" : "button_small_focused")))
				{
					globals.s_game_mode = 1;
				}
			}
			else if (GUI.Button(PlatformUtils.GuiRect(103f, 110f, 100f, 50f), s_game_mode_texts_translated[1], new GUIStyle((globals.s_game_mode != 1) ? "button_small" : "button_small_focused")))
			{
				globals.s_game_mode = 1;
			}
			if (GUI.Button(PlatformUtils.GuiRect(206f, 110f, 114f, 50f), new GUIContent(" Doodle", (!globals.s_doodle_skin) ? null : m_gui_settings.check_mark), new GUIStyle((!globals.s_doodle_skin) ? "button_small" : "button_small_focused")))
			{
				globals.s_doodle_skin = !globals.s_doodle_skin;
			}
		}
		else
		{
			GUI.Box(PlatformUtils.GuiRect(0f, 80f, 320f, 80f), string.Empty, new GUIStyle("box_2"));
			globals.ShadowTextSmall(PlatformUtils.GuiRect(0f, 80f, 320f, 40f), "Difficulty", new Color(2f, 2f, 2f, 2f), eTextAlign.TA_CENTER);
			GUIStyle gUIStyle2 = new GUIStyle("button_small");
			if (globals.s_chinese_version && PlatformUtils.IsLandscape())
			{
				Vector2 contentOffset = gUIStyle2.contentOffset;
				contentOffset.y = 4f;
				gUIStyle2.contentOffset = contentOffset;
			}
			globals.s_difficulty = GUI.SelectionGrid(PlatformUtils.GuiRect(0f, 110f, 320f, 50f), globals.s_difficulty, s_difficulty_texts_translated, 3, gUIStyle2);
			if (globals.s_chinese_version && PlatformUtils.IsLandscape())
			{
				Vector2 contentOffset2 = gUIStyle2.contentOffset;
				contentOffset2.y = 0f;
				gUIStyle2.contentOffset = contentOffset2;
			}
			if (m_gui_keys_main.GetKeyDown(KeyCode.LeftArrow) && globals.s_difficulty > 0)
			{
				globals.s_difficulty--;
			}
			else if (m_gui_keys_main.GetKeyDown(KeyCode.RightArrow) && globals.s_difficulty < 2)
			{
				globals.s_difficulty++;
			}
			GUI.DrawTexture(PlatformUtils.GuiRect(117f, 122f, 16f, 16f), hole_texture);
			GUI.DrawTexture(PlatformUtils.GuiRect(227f, 138f, 16f, 16f), hole_texture);
			GUI.DrawTexture(PlatformUtils.GuiRect(295f, 125f, 16f, 16f), hole_texture);
		}
		GUI.Box(PlatformUtils.GuiRect(0f, 430f, 320f, 50f), string.Empty, new GUIStyle("box_2_dark"));
		if (m_list_scroll_speed != 0f || m_moving || m_list_mouse_down || flag2 || s_mission_selected_ix > s_mission_unlocked_ix)
		{
			GUI.enabled = false;
		}
		if (m_gui_keys_main.ButtonAccept(PlatformUtils.GuiRect(170f, 430f, 140f, 50f), "Start"))
		{
			m_load_level_ix = missionData.level_ix;
			// Missions.s_mission_list is indexed the same as m_missions here.
			Missions.s_mission_id = Missions.s_mission_list[s_mission_selected_ix].mission_id;
			PlayerPrefs.SetInt("MissionSelectDifficulty", globals.s_difficulty);
			PlayerPrefs.SetInt("MissionSelectGameMode", globals.s_game_mode);
			globals.ClearCheckpoint((eGameMode)globals.s_game_mode);
			InitTutorial();
		}
		GUI.enabled = true;
		if (m_gui_keys_main.ButtonCancel(PlatformUtils.GuiRect(10f, 430f, 140f, 50f), "Back"))
		{
			m_menu_type = eMenuType.MENU_MAINMENU;
		}
	}

	/// <summary>
	/// Shows the current mode's checkpoint mission in a fixed single-row view, with its score and
	/// the global achievements. When survival exists, buttons choose which mode's save slot to
	/// continue, and a slot without a checkpoint is disabled. Continue loads that mission's level
	/// with the checkpoint flag set.
	/// </summary>
	public virtual void GUIContinue()
	{
		Color color = GUI.color;
		GUI.Box(PlatformUtils.GuiRect(0f, 160f, 320f, 270f), string.Empty, new GUIStyle("box_2_dark"));
		Color contentColor = GUI.contentColor;
		int num = 12;
		GUI.BeginScrollView(PlatformUtils.GuiRect(0f, 165f, 325f, 260f), new Vector2(0f, 0f), PlatformUtils.GuiRect(0f, 0f, 320f, (float)(s_mission_select_height + 80)));
		int num4 = 0;
		// Recomputed every pass, so switching the slot below changes the mission shown on the next
		// pass; it stays 0 when the mode has no checkpoint.
		if (globals.s_game_mode == 0 && m_arcade_level_ix != -1)
		{
			num4 = (m_arcade_level_ix - globals.s_first_mission_level_ix) / 2;
		}
		if (globals.s_game_mode == 1 && m_survival_level_ix != -1)
		{
			num4 = (m_survival_level_ix - globals.s_first_mission_level_ix) / 2;
		}
		MissionData missionData = (num4 == -1) ? null : m_missions[num4];
		// Feeds the background crossfade in OnGUI.
		m_mission_crossfade_new_ix = num4;
		int num5 = 0;
		if (missionData != null && missionData.mission_texture != null)
		{
			float num2;
			float num6 = (num2 = 1f);
			GUI.color = new Color(num6, num2, num2, 1f);
			GUI.contentColor = GUI.color;
			GUI.contentColor = contentColor;
			GUI.DrawTexture(PlatformUtils.GuiRect(4f, (float)(num5 * s_mission_select_height + 40), 312f, 171f), missionData.mission_texture);
			GUI.Box(PlatformUtils.GuiRect(4f, (float)(num5 * s_mission_select_height + 40), 312f, 171f), string.Empty, new GUIStyle("box_2_empty"));
			globals.EmbosedText(PlatformUtils.GuiRect(1f, (float)(num5 * s_mission_select_height + 40 + 140 - 3), 318f, 36f), missionData.mission_name, new Color(0.1f, 0.05f, 0.025f, 1f), false);
			if (!globals.s_chinese_version)
			{
				globals.ShadowTextSmall2(PlatformUtils.GuiRect((float)(10 + num + 5), (float)(num5 * s_mission_select_height + 44), (float)(320 - num - 5), (float)num), string.Concat(new object[]
				{
					"Score: ",
					missionData.score[globals.s_game_mode, globals.s_difficulty],
					"       Kill Percentage: ",
					missionData.kill_percentage[globals.s_game_mode, globals.s_difficulty],
					"%"
				}), new Color(2f, 2f, 2f, 2f) * num6);
			}
			if (globals.s_use_achievements)
			{
				Achievement achievement = null;
				int num7 = 1;
				int num8 = 0;
				// Lists every entry in Achievements.s_global_achievements rather than the
				// per-mission achievements.
				for (num8 = 0; num8 < Achievements.s_global_achievements.Length; num8++)
				{
					achievement = Achievements.s_global_achievements[num8];
					int num10 = num5 * s_mission_select_height + 44 + num7 * num;
					if (achievement.done)
					{
						GUI.color = new Color(0f, 0f, 0f, 1f) * num6;
						GUI.DrawTexture(PlatformUtils.GuiRect(8f, (float)(num10 - 2), (float)(num + 4), (float)(num + 4)), star_texture);
						GUI.color = new Color(1f, 1f, 1f, 1f) * num6;
						GUI.DrawTexture(PlatformUtils.GuiRect(10f, (float)num10, (float)num, (float)num), star_texture);
						globals.ShadowTextSmall2(PlatformUtils.GuiRect((float)(10 + num + 5), (float)num10, (float)(320 - num - 5), (float)num), achievement.text_2, new Color(1.5f, 0.9f, 0f, 2f) * num6);
					}
					else
					{
						GUI.color = new Color(0.3f, 0.3f, 0.3f, 0.75f) * num6;
						GUI.DrawTexture(PlatformUtils.GuiRect(8f, (float)(num10 - 2), (float)(num + 4), (float)(num + 4)), star_texture);
						GUI.color = new Color(num6, num6, num6, 1f);
						globals.ShadowTextSmall2(PlatformUtils.GuiRect((float)(10 + num + 5), (float)num10, (float)(320 - num - 5), (float)num), achievement.text_1, new Color(2f, 2f, 2f, 2f) * num6);
					}
					num7++;
				}
			}
			else
			{
				int num10 = num5 * s_mission_select_height + 44 + 1 * num;
				globals.ShadowTextSmall2(PlatformUtils.GuiRect((float)(10 + num + 5), (float)num10, (float)(320 - num - 5), (float)num), "Complete mission in Arcade mode to unlock", new Color(2f, 2f, 2f, 2f) * num6);
				GUI.DrawTexture(PlatformUtils.GuiRectNS(96f, (float)(num5 * s_mission_select_height + 40 + 8), 128f, 128f), achievement_locked_icon);
			}
			GUI.color = color;
		}
		GUI.EndScrollView();
		if (globals.s_use_survival)
		{
			GUI.Box(PlatformUtils.GuiRect(0f, 50f, 320f, 110f), string.Empty, new GUIStyle("box_2_dark"));
			globals.ShadowTextSmall(PlatformUtils.GuiRect(0f, 57f, 320f, 30f), "Saved Game Slot", new Color(2f, 2f, 2f, 2f), eTextAlign.TA_CENTER);
			// Marks the slot of the mode active when Continue was pressed: x 1 for arcade, 161 for
			// survival.
			globals.ShadowTextSmall(PlatformUtils.GuiRect((float)((m_last_played_game_mode != 0) ? 161 : 1), 132f, 158f, 30f), "Recently Played", new Color(0.84f, 0.616f, 0.226f, 1f), eTextAlign.TA_CENTER);
			if (m_arcade_level_ix == -1)
			{
				GUI.enabled = false;
			}
			if (GUIMy.Button(PlatformUtils.GuiRect(1f, 90f, 158f, 50f), s_game_mode_texts[0], "button_small", globals.s_game_mode == 0))
			{
				globals.s_game_mode = 0;
			}
			GUI.enabled = true;
			if (m_survival_level_ix == -1)
			{
				GUI.enabled = false;
			}
			if (GUIMy.Button(PlatformUtils.GuiRect(161f, 90f, 158f, 50f), s_game_mode_texts[1], "button_small", globals.s_game_mode == 1))
			{
				globals.s_game_mode = 1;
			}
			GUI.enabled = true;
		}
		GUI.Box(PlatformUtils.GuiRect(0f, 430f, 320f, 50f), string.Empty, new GUIStyle("box_2_dark"));
		if (m_gui_keys_main.ButtonAccept(PlatformUtils.GuiRect(163f, 430f, 152f, 50f), "Continue") && missionData != null)
		{
			m_load_level_ix = missionData.level_ix;
			Missions.s_mission_id = Missions.s_mission_list[num4].mission_id;
			globals.s_load_check_point = true;
			// Difficulty comes from the mode-suffixed key saved with the checkpoint, not from the
			// mission-select default.
			globals.s_difficulty = PlayerPrefs.GetInt("difficulty" + globals.GetGMSufix(), 0);
			InitTutorial();
		}
		if (m_gui_keys_main.ButtonCancel(PlatformUtils.GuiRect(5f, 430f, 152f, 50f), "Back"))
		{
			m_menu_type = eMenuType.MENU_MAINMENU;
		}
	}

	/// <summary>
	/// High score screen. Tabs 0–2 show, for that difficulty, each mission's arcade and survival
	/// score and kill percentage, with per-mode totals. Tab 3, offered only when the local table is
	/// visible, lists the local score table.
	/// </summary>
	public virtual void GUIScore2()
	{
		GUI.Box(PlatformUtils.GuiRect(0f, 0f, 320f, 480f), string.Empty, new GUIStyle("box_2_dark"));
		GUI.Box(PlatformUtils.GuiRect(2f, 2f, 316f, 67f), string.Empty, new GUIStyle("box_2"));
		globals.ShadowTextSmall(PlatformUtils.GuiRect(50f, 7f, 220f, 20f), "High Scores", new Color(2f, 2f, 2f, 1f));
		int num = 0;
		Color color = GUI.color;
		if (globals.s_endless_score_table_visible)
		{
			score_type = GUI.SelectionGrid(PlatformUtils.GuiRect(0f, 25f, 320f, 40f), score_type, s_score_types_texts_4, 4, new GUIStyle("button_small"));
		}
		else
		{
			score_type = GUI.SelectionGrid(PlatformUtils.GuiRect(0f, 25f, 320f, 40f), score_type, s_score_types_texts_3, 3, new GUIStyle("button_small"));
		}
		MissionData missionData = null;
		GUI.color = new Color(2f, 2f, 2f, 1f);
		int num2;
		int num3;
		if (score_type == 3)
		{
			for (num = 0; num < s_score_data.length; num++)
			{
				// Rows are 27 units apart from y 90, so entry 9 sits at 333.
				GUI.Label(PlatformUtils.GuiRect(10f, (float)(90 + num * 27), 30f, 25f), (num + 1) + ".", new GUIStyle("text_small_right_666"));
				GUI.Label(PlatformUtils.GuiRect(50f, (float)(90 + num * 27), 200f, 25f), ((PlayerScoreData)s_score_data[num]).player_name, new GUIStyle("text_small_left"));
				GUI.Label(PlatformUtils.GuiRect(230f, (float)(90 + num * 27), 80f, 25f), ((PlayerScoreData)s_score_data[num]).score.ToString(), new GUIStyle("text_small_right_666"));
			}
		}
		else
		{
			GUI.color = color_score_column;
			GUI.DrawTexture(PlatformUtils.GuiRect(250f, 88f, 65f, 340f), m_gui_settings.white_texture);
			num2 = 0;
			num3 = 0;
			GUI.color = new Color(1.2f, 0.8f, 0.4f, 1f);
			GUI.Label(PlatformUtils.GuiRect(180f, 85f, 60f, 20f), "Arcade", new GUIStyle("text_2_right_666"));
			GUI.Label(PlatformUtils.GuiRect(250f, 85f, 65f, 20f), "Survival", new GUIStyle("text_2"));
			GUI.color = new Color(2f, 2f, 2f, 1f);
			GUI.Label(PlatformUtils.GuiRect(195f, 65f, 120f, 20f), "Score", new GUIStyle("text_2"));
			GUI.color = new Color(1f, 0.3f, 0f, 1f);
			GUI.Label(PlatformUtils.GuiRect(195f, 75f, 120f, 20f), "Kill Percentage", new GUIStyle("text_small_2"));
			GUI.color = new Color(2f, 2f, 2f, 1f);
			for (num = 0; num <= globals.s_last_missions_ix; num++)
			{
				missionData = m_missions[num];
				// Odd rows get a tinted band.
				if (num % 2 != 0)
				{
					GUI.color = color_score_row;
					GUI.DrawTexture(PlatformUtils.GuiRect(5f, (float)(100 + num * 30), 310f, 30f), m_gui_settings.white_texture);
					GUI.color = new Color(2f, 2f, 2f, 1f);
				}
				GUI.Label(PlatformUtils.GuiRect(10f, (float)(100 + num * 30), 200f, 30f), missionData.mission_name, new GUIStyle("text_2_left"));
				GUI.Label(PlatformUtils.GuiRect(190f, (float)(100 + num * 30), 50f, 20f), missionData.score[0, score_type].ToString(), new GUIStyle("text_2_right_666"));
				GUI.Label(PlatformUtils.GuiRect(260f, (float)(100 + num * 30), 50f, 20f), missionData.score[1, score_type].ToString(), new GUIStyle("text_2_right_666"));
				GUI.color = new Color(1f, 0.3f, 0f, 1f);
				GUI.Label(PlatformUtils.GuiRect(190f, (float)(110 + num * 30), 50f, 20f), string.Concat(missionData.kill_percentage[0, score_type], "%"), new GUIStyle("text_small_2_right_666"));
				GUI.Label(PlatformUtils.GuiRect(260f, (float)(110 + num * 30), 50f, 20f), string.Concat(missionData.kill_percentage[1, score_type], "%"), new GUIStyle("text_small_2_right_666"));
				GUI.color = new Color(2f, 2f, 2f, 1f);
				// Totals add up each mode's score for the selected difficulty.
				num2 += missionData.score[0, score_type];
				num3 += missionData.score[1, score_type];
			}
			GUI.Box(PlatformUtils.GuiRect(5f, 400f, 310f, 30f), string.Empty, new GUIStyle("box_2_empty"));
			GUI.color = new Color(1.2f, 0.8f, 0.4f, 1f);
			GUI.Label(PlatformUtils.GuiRect(10f, 405f, 200f, 20f), "Total", new GUIStyle("text_2_left"));
			GUI.Label(PlatformUtils.GuiRect(170f, 405f, 70f, 20f), num2.ToString(), new GUIStyle("text_2_right_666"));
			GUI.Label(PlatformUtils.GuiRect(240f, 405f, 70f, 20f), num3.ToString(), new GUIStyle("text_2_right_666"));
		}
		GUI.color = color;
		if (m_gui_keys_main.ButtonCancel(PlatformUtils.GuiRect(5f, 435f, 140f, 40f), "Back", "button_small"))
		{
			m_menu_type = eMenuType.MENU_MAINMENU;
		}
	}

	/// <summary>
	/// Developer screen reached from the debug size button, with actions that unlock missions and
	/// clear or report saved progress, scores, stats and achievements.
	/// </summary>
	public virtual void GUIDebug()
	{
		GUI.DrawTexture(PlatformUtils.GuiRect(50f, 10f, 220f, 50f), debug_texture.texture);
		int num = 10;
		int num2 = 40;
		int num3 = 0;
		int num4 = 280;
		int num5 = 20;
		if (GUI.Button(PlatformUtils.GuiRect((float)num5, (float)num, (float)num4, (float)num2), "Mission Select"))
		{
			// Unlocks up to the last mission for this session only (nothing is saved, and Survival
			// stays locked) and opens mission select.
			s_mission_unlocked_ix = m_missions.Length - 1;
			InitMissionSelect();
			m_menu_type = eMenuType.MENU_MISSION_SELECT;
		}
		num += num2 + num3;
		if (GUI.Button(PlatformUtils.GuiRect((float)num5, (float)num, (float)num4, (float)num2), "Enter High Score"))
		{
			m_menu_type = eMenuType.MENU_ENTER_SCORE;
		}
		num += num2 + num3;
		if (GUI.Button(PlatformUtils.GuiRect((float)num5, (float)num, (float)num4, (float)num2), "Report Scores"))
		{
			Achievements.ReportTestScores();
		}
		if (GUI.Button(PlatformUtils.GuiRect((float)num5, (float)num, (float)num4, (float)num2), "Clear Score"))
		{
			Achievements.ClearAllScores();
		}
		num += num2 + num3;
		if (GUI.Button(PlatformUtils.GuiRect((float)num5, (float)num, (float)num4, (float)num2), "Clear Checkpoint"))
		{
			globals.ClearCheckpoint(eGameMode.GM_ARCADE);
			globals.ClearCheckpoint(eGameMode.GM_SURVIVE);
			PlayerPrefs.DeleteKey("MissionUnlockedIx");
			PlayerPrefs.DeleteKey("MissionPassedIx");
		}
		num += num2 + num3;
		if (GUI.Button(PlatformUtils.GuiRect((float)num5, (float)num, (float)num4, (float)num2), "Unlock all missions"))
		{
			s_mission_unlocked_ix = globals.s_last_missions_ix;
			PlayerPrefs.SetInt("MissionUnlockedIx", s_mission_unlocked_ix);
		}
		num += num2 + num3;
		if (GUI.Button(PlatformUtils.GuiRect((float)num5, (float)num, (float)num4, (float)num2), "Unlock v.1.0 missions"))
		{
			s_mission_unlocked_ix = globals.s_last_mission_ix_ver_1_0;
			PlayerPrefs.SetInt("MissionUnlockedIx", s_mission_unlocked_ix);
		}
		num += num2 + num3;
		if (GUI.Button(PlatformUtils.GuiRect((float)num5, (float)num, (float)num4, (float)num2), "Unlock all missions +1"))
		{
			// One past the last index also unlocks Survival.
			s_mission_unlocked_ix = globals.s_last_missions_ix + 1;
			PlayerPrefs.SetInt("MissionUnlockedIx", s_mission_unlocked_ix);
		}
		num += num2 + num3;
		if (GUI.Button(PlatformUtils.GuiRect((float)num5, (float)num, (float)num4, (float)num2), "Clear Stats"))
		{
			Stats.ClearSavedData();
		}
		num += num2 + num3;
		if (GUI.Button(PlatformUtils.GuiRect((float)num5, (float)num, (float)num4, (float)num2), "Clear Achvmts"))
		{
			Achievements.ClearAllAchievements();
		}
		num += num2 + num3;
		if (GUI.Button(PlatformUtils.GuiRect((float)num5, (float)num, (float)num4, (float)num2), "Complete Achvmts"))
		{
			Achievements.CompleteAllAchievements();
		}
		num += num2 + num3;
		if (GUI.Button(PlatformUtils.GuiRect((float)num5, (float)num, (float)num4, (float)num2), "Back"))
		{
			m_menu_type = eMenuType.MENU_MAINMENU;
		}
	}

	/// <summary>
	/// Help starts on page 0 and ignores input for 5 frames.
	/// </summary>
	public virtual void InitGUIHelp()
	{
		m_help_screen_ix = 0;
		m_help_screen_delay_frames_cnt = 5;
	}

	/// <summary>
	/// Only when tutorial_views_cnt is below 1 and there is more than one help page, switches to
	/// the tutorial starting at page 1, skipping page 0, and counts the view. Otherwise the menu
	/// type stays, and OnGUI loads the level directly.
	/// </summary>
	public virtual void InitTutorial()
	{
		int tutorial_views_cnt = PlayerPrefs.GetInt("tutorial_views_cnt", 0);
		if (tutorial_views_cnt < 1 && help_screen_textures.Length > 1)
		{
			m_menu_type = eMenuType.MENU_TUTORIAL;
			m_help_screen_ix = 1;
			m_help_screen_delay_frames_cnt = 5;
			PlayerPrefs.SetInt("tutorial_views_cnt", tutorial_views_cnt + 1);
		}
	}

	/// <summary>
	/// Draws one help page per call. OnGUI starts it every pass, so the code before the first yield
	/// is that frame's drawing and input handling. Page 0 fills the screen; later pages sit in a
	/// 320×347 area, or fill the wide screen on standalone landscape. After the countdown, a tap,
	/// Escape or any key advances; past the last page, the menu type returns to MENU_MAINMENU two
	/// frames later.
	/// </summary>
	public virtual IEnumerator GUIHelp()
	{
		if (PlatformUtils.IsLandscape())
		{
			PlatformUtils.SetWideGui(true);
		}
		if (m_help_screen_ix < help_screen_textures.Length)
		{
			if (PlatformUtils.IsLandscape())
			{
				if (PlatformUtils.IsStandalone() || m_help_screen_ix == 0)
				{
					GUIMy.Rectangle(PlatformUtils.GuiRectWide(-4f, -3f, 860f, 486f));
					GUI.DrawTexture(PlatformUtils.GuiRectWide(0f, 0f, 854f, 480f), help_screen_textures[m_help_screen_ix]);
				}
				else
				{
					GUI.DrawTexture(PlatformUtils.GuiRect(0f, 66f, 320f, 347f), help_screen_textures[m_help_screen_ix]);
				}
			}
			else if (m_help_screen_ix == 0)
			{
				GUI.Box(PlatformUtils.GuiRect(-4f, -3f, 326f, 486f), string.Empty, new GUIStyle("box_2_empty"));
				GUI.DrawTexture(PlatformUtils.GuiRect(0f, 0f, 320f, 480f), help_screen_textures[m_help_screen_ix]);
			}
			else
			{
				GUI.DrawTexture(PlatformUtils.GuiRect(0f, 66f, 320f, 347f), help_screen_textures[m_help_screen_ix]);
			}
		}
		// The hint blinks: realtime × 2, truncated, is even for half of each second. At 0.3 s it
		// is 0 (shown); at 0.7 s it is 1 (hidden).
		int num = (int)(Time.realtimeSinceStartup * 2f);
		if (num % 2 == 0)
		{
			if (PlatformUtils.IsStandalone())
			{
				globals.ShadowTextSmall(PlatformUtils.GuiRectFullY(0f, 460f, 320f, 20f), "Press any key to continue", new Color(2f, 2f, 2f, 1f), eTextAlign.TA_CENTER);
			}
			else
			{
				globals.ShadowTextSmall(PlatformUtils.GuiRectFullY(0f, 460f, 320f, 20f), "Tap to continue", new Color(2f, 2f, 2f, 1f), eTextAlign.TA_CENTER);
			}
		}
		if (m_help_screen_delay_frames_cnt > 0)
		{
			m_help_screen_delay_frames_cnt--;
		}
		else if (globals.s_sony_xperia && m_gui_keys_main.ButtonCancel(PlatformUtils.GuiRect(410f, 430f, 130f, 50f), "Back"))
		{
			m_help_screen_delay_frames_cnt = 5;
			// The countdown set just before blocks repeated presses in the coroutines started
			// during the two frames before the screen switch.
			yield return null;
			yield return null;
			m_menu_type = eMenuType.MENU_MAINMENU;
		}
		else if ((!PlatformUtils.IsStandalone() && (Input.GetMouseButtonUp(0) || Input.GetKeyUp(KeyCode.Escape))) || (PlatformUtils.IsStandalone() && Input.anyKeyDown))
		{
			m_help_screen_delay_frames_cnt = 5;
			m_help_screen_ix++;
			if (m_help_screen_ix >= help_screen_textures.Length)
			{
				// Steps back so the index stays valid for drawing in the passes before the switch.
				m_help_screen_ix--;
				yield return null;
				yield return null;
				m_menu_type = eMenuType.MENU_MAINMENU;
			}
		}
		if (PlatformUtils.IsLandscape())
		{
			PlatformUtils.SetWideGui(false);
		}
		yield return null;
	}

	/// <summary>
	/// Info screen with a button that opens a web page and a Back button; it uses raw screen rects
	/// without PlatformUtils scaling.
	/// </summary>
	public virtual void GUIFullVersionInfo()
	{
		if (GUI.Button(new Rect(120f, 420f, 200f, 60f), "Visit AirAttack\nweb page", new GUIStyle("button_small")))
		{
			Application.OpenURL("http://www.game-studio.example/lite.html");
		}
		else if (GUI.Button(new Rect(5f, 420f, 110f, 60f), "Back", new GUIStyle("button_small")))
		{
			m_menu_type = eMenuType.MENU_MAINMENU;
		}
	}

	/// <summary>
	/// New-score entry. It shows the score and, except in the Chinese version, a name field of up
	/// to 13 characters. OK saves the name, adds the entry to the table and sorts it, then rewrites
	/// every slot to PlayerPrefs before opening the score screen.
	/// </summary>
	public virtual void GUIEnterScore()
	{
		GUI.Box(PlatformUtils.GuiRectFull(), " ");
		GUI.Box(PlatformUtils.GuiRectFull(), " ");
		GUI.Box(PlatformUtils.GuiRect(-3f, -3f, 326f, 486f), string.Empty, new GUIStyle("box_2_empty"));
		GUI.Box(PlatformUtils.GuiRect(0f, 0f, 320f, 480f), " ");
		GUI.Box(PlatformUtils.GuiRect(0f, 0f, 320f, 480f), " ");
		GUI.Box(PlatformUtils.GuiRect(0f, 0f, 320f, 80f), string.Empty, new GUIStyle("box_2"));
		globals.ShadowText(PlatformUtils.GuiRect(50f, 15f, 220f, 50f), "New High Score", new Color(1f, 1f, 1f, 1f));
		if (globals.s_chinese_version)
		{
			GUI.Box(PlatformUtils.GuiRect(90f, 205f, 140f, 40f), string.Empty, new GUIStyle("box_2_empty"));
		}
		else
		{
			globals.ShadowText(PlatformUtils.GuiRect(50f, 100f, 220f, 50f), "Score: " + globals.s_player_score, new Color(2f, 2f, 2f, 1f));
		}
		if (!globals.s_chinese_version)
		{
			globals.ShadowTextSmall(PlatformUtils.GuiRect(50f, 240f, 220f, 50f), "Tap to edit name", new Color(2f, 2f, 2f, 1f), eTextAlign.TA_CENTER);
			s_player_name = GUI.TextField(PlatformUtils.GuiRect(50f, 280f, 220f, 50f), s_player_name, 13);
		}
		if (m_gui_keys_main.ButtonAccept(PlatformUtils.GuiRect(60f, 400f, 200f, 50f), (!globals.s_chinese_version) ? "OK" : "Done"))
		{
			PlayerPrefs.SetString("PlayerName", s_player_name);
			PlayerScoreData playerScoreData = new PlayerScoreData();
			playerScoreData.player_name = s_player_name;
			playerScoreData.score = (int)globals.s_player_score;
			globals.s_player_score = 0;
			s_score_data.Add(playerScoreData);
			ArrayList arrayList = new ArrayList();
			for (int i = 0; i < s_score_data.length; i++)
			{
				arrayList.Add(s_score_data[i]);
			}
			// ScoreComparer sorts highest first, so Pop removes the lowest of the now 11 entries:
			// a new 5000 pushes out a former last entry of 1000.
			arrayList.Sort(new ScoreComparer());
			s_score_data = new Array(arrayList);
			s_score_data.Pop();
			for (int i = 0; i < s_score_data.length; i++)
			{
				PlayerPrefs.SetString("ScoreName" + i, ((PlayerScoreData)s_score_data[i]).player_name);
				PlayerPrefs.SetInt("ScoreValue" + i, ((PlayerScoreData)s_score_data[i]).score);
			}
			m_menu_type = eMenuType.MENU_SCORE;
		}
	}

	/// <summary>
	/// Per-frame input for the two list screens, then the background fade: toward 1 on the main
	/// menu and 0.25 elsewhere at 4 per second, so 1 to 0.25 takes about 0.19 s.
	/// </summary>
	public virtual void Update()
	{
		if (m_menu_type == eMenuType.MENU_MISSION_SELECT)
		{
			UpdateMissionSelect3();
		}
		if (m_menu_type == eMenuType.MENU_ACHIEVEMENTS)
		{
			UpdateAchievementSelect();
		}
		m_dest_fade_alpha = ((m_menu_type != eMenuType.MENU_MAINMENU) ? 0.25f : 1f);
		// The 0.01 dead zone and the clamps stop the value at the target without overshooting.
		if (Mathf.Abs(m_dest_fade_alpha - m_fade_alpha) > 0.01f)
		{
			if (m_dest_fade_alpha > m_fade_alpha)
			{
				m_fade_alpha += 4f * Time.deltaTime;
				m_fade_alpha = Mathf.Clamp(m_fade_alpha, 0f, m_dest_fade_alpha);
			}
			else
			{
				m_fade_alpha -= 4f * Time.deltaTime;
				m_fade_alpha = Mathf.Clamp(m_fade_alpha, m_dest_fade_alpha, 1f);
			}
		}
	}

	/// <summary>
	/// Switches back to the main menu from settings.
	/// </summary>
	public virtual void OnLeaveSettings()
	{
		m_menu_type = eMenuType.MENU_MAINMENU;
	}

	/// <summary>
	/// Blocks menu drawing, waits 0.2 s, then checks every 0.1 s, for about 1 s at most, until the
	/// landscape state matches the requested orientation. It then reapplies fonts, swaps help page
	/// 0 and the background to the orientation's variant (the originals for portrait), reloads the
	/// button layout, sets quality and frees unused assets.
	/// </summary>
	public virtual IEnumerator OnOrientationChangedCR()
	{
		s_wait_for_orientation_change = true;
		PlatformUtils.SetWideGui(false);
		yield return new WaitForSeconds(0.2f);
		float timer_wait = 0f;
		while (((Screen.orientation == ScreenOrientation.LandscapeLeft && !PlatformUtils.IsLandscape()) || (Screen.orientation == ScreenOrientation.Portrait && PlatformUtils.IsLandscape())) && timer_wait < 1f)
		{
			yield return new WaitForSeconds(0.1f);
			timer_wait += 0.1f;
		}
		PlatformUtils.SetWideGui(false);
		s_wait_for_orientation_change = false;
		globals.CheckSonyXperiaPlay();
		m_font_set.SetGuiFonts(mySkin);
		Texture texture = (!PlatformUtils.IsLandscape()) ? m_orig_help_texture : GUIMy.LoadGUITexture(m_orig_help_texture.name);
		if (texture != null)
		{
			help_screen_textures[0] = texture;
		}
		texture = ((!PlatformUtils.IsLandscape()) ? m_orig_background_texture : GUIMy.LoadGUITexture(m_orig_background_texture.name));
		if (texture != null)
		{
			background_texture = texture;
		}
		gui_settings.ReadButtonsLayout();
		if (!PlatformUtils.IsLandscape() && PlatformUtils.GetScreenHeight() < 500)
		{
			QualitySettings.currentLevel = QualityLevel.Fastest;
		}
		else
		{
			QualitySettings.currentLevel = QualityLevel.Fast;
		}
		Resources.UnloadUnusedAssets();
		yield return null;
	}

	/// <summary>
	/// Scrollable achievement list with 60-unit rows. Only rows from one above the first visible
	/// row to ten below it are drawn, and done achievements show their completed long text. The
	/// scroll offset comes from UpdateAchievementSelect on touch builds and from the scroll view on
	/// standalone.
	/// </summary>
	public virtual void GUIAchievements()
	{
		Color color = GUI.color;
		int num = 60;
		int num2 = (Achievements.s_global_achievements.Length + 1) * num;
		// First visible row is scroll / scaled row height, truncated; 150 over 60 gives row 2.
		int num3 = (int)(m_ach_list_scroll_pos.y / PlatformUtils.GuiRect(0f, 0f, 0f, (float)num).height);
		GUI.Box(PlatformUtils.GuiRect(0f, 30f, 320f, 400f), string.Empty, new GUIStyle("box_2_dark"));
		GUI.Box(PlatformUtils.GuiRect(0f, 0f, 320f, 30f), string.Empty, new GUIStyle("box_2"));
		globals.ShadowTextSmall(PlatformUtils.GuiRect(50f, 0f, 220f, 30f), "Achievements", new Color(2f, 2f, 2f, 2f), eTextAlign.TA_CENTER);
		GUI.Box(PlatformUtils.GuiRect(0f, 430f, 320f, 50f), string.Empty, new GUIStyle("box_2_dark"));
		if (PlatformUtils.IsStandalone())
		{
			m_ach_list_scroll_pos = GUI.BeginScrollView(PlatformUtils.GuiRect(0f, 33f, 317f, 394f), m_ach_list_scroll_pos, PlatformUtils.GuiRect(0f, 0f, 305f, (float)num2));
		}
		else
		{
			GUI.BeginScrollView(PlatformUtils.GuiRect(0f, 33f, 320f, 394f), m_ach_list_scroll_pos, PlatformUtils.GuiRect(0f, 0f, 310f, (float)num2), new GUIStyle("vertical_scrolbar_hidden"), new GUIStyle("vertical_scrolbar_hidden"));
		}
		// Clamped to the list; with no achievements, ix is 0 and ix2 is −1, so nothing is drawn.
		int ix = Mathf.Clamp(num3 - 1, 0, Achievements.s_global_achievements.Length - 1);
		int ix2 = Mathf.Clamp(num3 + 10, 0, Achievements.s_global_achievements.Length - 1);
		Achievement achievement = null;
		for (int i = ix; i <= ix2; i++)
		{
			achievement = Achievements.s_global_achievements[i];
			GUI.color = new Color(2f, 2f, 2f, 1f);
			GUI.Label(PlatformUtils.GuiRect(64f, (float)(num * i + 20), 256f, 20f), achievement.short_name, new GUIStyle("text_2_low_left"));
			GUI.color = new Color(1.2f, 0.8f, 0.4f, 1f);
			GUI.Label(PlatformUtils.GuiRect(64f, (float)(num * i + 38), 254f, 40f), (!achievement.done) ? achievement.text_1_long : achievement.text_2_long, new GUIStyle("text_small_2_up_left"));
			GUI.color = color;
		}
		GUI.EndScrollView();
		if (m_gui_keys_main.ButtonCancel(PlatformUtils.GuiRect(5f, 435f, 140f, 40f), "Back", "button_small"))
		{
			m_menu_type = eMenuType.MENU_MAINMENU;
		}
	}
}
