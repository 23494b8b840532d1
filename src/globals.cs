/*
 * Holds the game's session-wide state as static fields: feature switches, scene indices,
 * difficulty, obscured scores and distances, and mission timing. It also provides helpers for
 * loading levels, building preference keys and drawing outlined GUI text. One root-level instance
 * per scene runs Awake, which copies its inspector values into the static mirrors, resets
 * per-level counters, loads saved survival data and sets the analytics mission label; Start then
 * applies the mission's speed range and records load timing a few frames later. Level loads go
 * through LoadLevelMy, which stays locked until the next scene's Awake calls LevelLoaded.
 * GameFinished ends a mission by saving scores, stats, challenges and preferences, then loads the
 * next event part, the credits or the main menu.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using CodeStage.AntiCheat.Detectors;
using VelvoNia;
using VelvoNia.Wrappers;
using VelvoNia.Objects;

/// <summary>
/// A scene component whose instance fields are inspector settings that Awake copies into static
/// mirrors. Only one accepted instance, held in s_instance, runs initialisation; its 100-slot unit
/// table and per-type counters serve targeting queries from other scripts.
/// </summary>
[Serializable]
public class globals : MonoBehaviour
{
    /// <summary>
    /// Awake copies this into both s_plane_fall_down_freq and s_plane_fall_down_cnt, so the counter
    /// starts full at every level start.
    /// </summary>
    public int plane_fall_down_freq = 6;
    /// <summary>
    /// Awake uses this only as the Y component of s_plane_fall_down_force_vector; for example 30
    /// gives (0, 30, 0), and X and Z stay zero.
    /// </summary>
    public float plane_fall_down_force = 30;
    public int plane_fall_building_part_cnt = 100;
    /// <summary>
    /// Copied by Awake into both s_house_bonus_freq and s_house_bonus_cnt, following the same
    /// pattern as the plane fall-down pair.
    /// </summary>
    public int house_bonus_freq = 5;
    public string gizmo_dir = string.Empty;
	public int difficulty = 0;
    public bool tutorial = false;
    public bool oculus_rift = false;

    [NonSerialized]
    public static bool s_apple_demo = false;
    [NonSerialized]
    public static bool s_debug = false;
    [NonSerialized]
    public static bool s_plane_selection_ingame_allowed = false || s_debug;
    [NonSerialized]
    public static bool s_buy_debug = true;
    [NonSerialized]
    public static bool s_tutorial = false;
    [NonSerialized]
    public static bool s_android_part_2 = false;
    [NonSerialized]
    public static bool s_all_missions_unlocked = true && !s_apple_demo;
    [NonSerialized]
    public static bool s_all_weapons_unlocked = true;
    [NonSerialized]
    public static bool s_max_weapons_upgrade = false && s_apple_demo;
    [NonSerialized]
    public static bool s_sony_xperia_detection_enabled = true;
    [NonSerialized]
    public static bool s_allow_portrait_landscape_change = true;
    [NonSerialized]
    public static bool s_debug_resolve_triggers_on_start = true;
    [NonSerialized]
    public static bool s_debug_show_plane_select_always = s_debug;
    [NonSerialized]
    public static bool s_mip_map_bias_enabled_in_editor = false;
    [NonSerialized]
    public static bool s_doodle_skin = false;
    [NonSerialized]
    public static bool s_sony_xperia = s_debug && false;
    [NonSerialized]
    public static bool s_lepad_android = false && PlatformUtils.s_running_in_editor;
    [NonSerialized]
    public static bool s_use_achievements = true;
    [NonSerialized]
    public static bool s_use_survival = true;
    [NonSerialized]
    public static bool s_chinese_version = false;
    [NonSerialized]
    public static bool s_ads_enabled = false;
    [NonSerialized]
    public static int s_plane_selection_count = 4;
    [NonSerialized]
    public static bool s_credits_in_mainmenu = !s_apple_demo || true;
    /// <summary>
    /// Used as a direct index into s_game_mode_sufix by GetGMSufix without clamping, so it must
    /// stay 0 or 1. Only the ID builders clamp it.
    /// </summary>
    [NonSerialized]
    public static int s_game_mode = 0;
    [NonSerialized]
    public static int s_last_mission_ix_ver_1_0 = 7;
    [NonSerialized]
    public static int s_last_missions_ix = !s_apple_demo ? 10 : 3;
    [NonSerialized]
    public static string s_aa2_full_version_link = "https://play.google.com/store/apps/details?id=com.TalroRen.AirAttack2f";
    [NonSerialized]
    public static string s_aa2_lite_version_link = "https://play.google.com/store/apps/details?id=com.TalroRen.AirAttack2f";
    [NonSerialized]
	public static int s_mainmenu_level_ix = 1;
    [NonSerialized]
	public static int s_gameover_level_ix = 2; 
    [NonSerialized]
	public static int s_victory_level_ix = 3;
    [NonSerialized]
	public static int s_first_mission_level_ix = 4;
    /// <summary>
    /// Awake overwrites this with Application.levelCount - 2 at every level start; for example, 14
    /// scenes give 12.
    /// </summary>
    [NonSerialized]
	public static int s_last_mission_level_ix = 1;
    [NonSerialized]
	public static int s_gameplay_type = (int)eGameplayType.GT_AIRPLANE;
    [NonSerialized]
    public static GameObject s_shadow_camera;
    [NonSerialized]
    public static int s_plane_fall_down_freq = 6;
    [NonSerialized]
    public static Vector3 s_plane_fall_down_force_vector = new Vector3(0.0f, 30.0f, 0.0f);
	/// <summary>
	/// Awake refills this to the frequency at each level start.
	/// </summary>
	[NonSerialized]
	public static int s_plane_fall_down_cnt = 0;
    [NonSerialized]
    public static int s_plane_fall_building_part_cnt = 100;
    [NonSerialized]
    public static int s_house_bonus_freq = 5;
    [NonSerialized]
    public static int s_house_bonus_cnt = 0;
    [NonSerialized]
    public static GUITexture s_gui_boss_health_bar;
    [NonSerialized]
    public static string s_gizmo_dir = string.Empty;
    [NonSerialized]
	public static int s_difficulty = 0;

    /// <summary>
    /// Awake sets this to min(s_difficulty, 4): difficulty 2 gives 2 and difficulty 7 gives 4. The
    /// initializer value 1 holds only until the first Awake.
    /// </summary>
    [NonSerialized]
    public static int s_diff_enemy_bullets_cnt_add = 1;
    [NonSerialized]
    public static int s_diff_enemy_cnt_add = 0;
    /// <summary>
    /// GameFinishedInternal clears this first and sets it only when a survival run's last score
    /// beats the stored maximum.
    /// </summary>
    [NonSerialized]
    public static bool s_new_high_score_achieved = false;

    /// <summary>
    /// The score and distance fields use the anti-cheat library's ObscuredInt, which keeps the
    /// value encoded in memory. The Get* accessors near the end cast them back to int.
    /// </summary>
    [NonSerialized]
    public static ObscuredInt s_score_arcade_mission_last = 0;
    [NonSerialized]
    public static ObscuredInt s_score_arcade_sum = 0;
    [NonSerialized]
    public static ObscuredInt s_score_survival_max = 0;
    [NonSerialized]
    public static ObscuredInt s_score_survival_last = 0;
    [NonSerialized]
    public static ObscuredInt s_player_score = 0;
    [NonSerialized]
    public static ObscuredInt s_mission_score = 0;
    [NonSerialized]
    public static ObscuredInt s_max_distance_survival = 0;
    [NonSerialized]
    public static ObscuredInt s_last_distance_survival = 0;
    [NonSerialized]
    public static ObscuredInt s_traveled_distance = 0;
	/// <summary>
	/// Derived in Awake from the loaded scene index, two scenes per mission, and used for the
	/// per-mission high-score keys.
	/// </summary>
	[NonSerialized]
	public static int s_mission_ix = 0;
    /// <summary>
    /// Set by LoadCheckpointAndLevel only when a saved checkpoint scene exists, and cleared by
    /// ClearCheckpoint.
    /// </summary>
    [NonSerialized]
    public static bool s_load_check_point = false;

	[NonSerialized]
	public static bool s_endless_score_visible = false;
	[NonSerialized]
	public static bool s_endless_score_table_visible = false;

    /// <summary>
    /// The accepted component of the current scene. GameFinished uses it to choose the coroutine
    /// path, and ClearAllStaticData resets it to null so the next scene's Awake accepts a new one.
    /// </summary>
    [NonSerialized]
    public static globals s_instance = null;

    [NonSerialized]
    public static bool s_loading_static_player_data = true;

    /// <summary>
    /// Start subtracts this from the current real time, so it must already hold the moment the load
    /// began when Start runs; afterwards it holds the elapsed load duration.
    /// </summary>
    [NonSerialized]
    public static float s_level_loading_time = 0.0f;
    /// <summary>
    /// Holds a timestamp from Awake until Start replaces it with the seconds from Awake to after
    /// Start's first yielded frame.
    /// </summary>
    [NonSerialized]
    public static float s_level_init_time = 0.0f;
    [NonSerialized]
    public static float s_level_static_batching_time = 0.0f;
    [NonSerialized]
    public static int   s_level_static_batching_count = 0;

    /// <summary>
    /// Start sets all three from the active mission part's speed_min and speed_max.
    /// UpdateMissionTimeScale then ramps s_game_time_scale between them.
    /// </summary>
    [NonSerialized]
    public static float s_game_time_scale = 1.0f;
    [NonSerialized]
    public static float s_game_time_scale_min = 1.0f;
    [NonSerialized]
    public static float s_game_time_scale_max = 1.0f;

	[NonSerialized]
	public static float s_mission_time = 0;
    /// <summary>
    /// While true, Awake keeps s_player_score, so a survival score carries across reloads.
    /// GameFinishedInternal clears it.
    /// </summary>
    [NonSerialized]
    public static bool s_survival_next_round = false;
    [NonSerialized]
    public static bool s_nvidia_shield = false;
    [NonSerialized]
    public static bool s_android_tv = false;
    //////////////////////////////////////////////////////////////////////////
    private ActiveEnemyInfo[] m_enemies;
    /// <summary>
    /// Index 0 (empty) and index 1 ("_surv") are appended to preference keys, so each game mode
    /// stores its own checkpoint and scores.
    /// </summary>
    [NonSerialized]
    public static string[] s_game_mode_sufix = new string[]{string.Empty, "_surv" };
    /// <summary>
    /// Always indexed with difficulty % 3, so higher difficulty tiers share keys with their base: 4
    /// maps to "_medium" and 5 maps to "_hard".
    /// </summary>
    [NonSerialized]
    public static string[] s_difficulty_suffix = new string[] { string.Empty, "_medium", "_hard" };
    /// <summary>
    /// Awake zeroes the high score and high kill percentage of this shared object at every level
    /// start.
    /// </summary>
    [NonSerialized]
    public static GameModeSaveData s_game_mode_save_data = new GameModeSaveData();
	/// <summary>
	/// One counter per eActiveEnemyType, including the aggregate types.
	/// </summary>
	private int[] m_enemies_count = new int[(int)eActiveEnemyType.AET_COUNT];
    /// <summary>
    /// A re-entry guard for level loads. LoadLevelMy sets it, and only LevelLoaded, called from the
    /// next Awake, clears it.
    /// </summary>
    [NonSerialized]
    public static bool s_inside_loading_level = false;
    [NonSerialized]
    public static GameFinishedReason s_game_finished_reason = GameFinishedReason.GFR_NONE;
    /// <summary>
    /// Set by MissionVictory and not reset anywhere in this class, so each instance runs the
    /// victory sequence at most once. A new scene brings a new instance.
    /// </summary>
    private bool m_inside_mission_victory_cr = false;

	/////////////////////////////////////////////////////////////////////////
    public virtual void Awake()
    {
        // A second instance, or one placed under a parent transform, destroys only this component,
        // not its GameObject, and skips all initialisation. s_instance keeps pointing at the first
        // accepted one.
        if (s_instance || transform.parent != null)
        {
            Destroy(this);
            return;
        }

        s_instance = this;

        // Unlocks LoadLevelMy for the new scene; until this runs, every load request since the
        // last one is ignored.
        LevelLoaded();

		s_level_init_time = Time.realtimeSinceStartup;

		// The first scene loads the player data. Later mission scenes reinitialise the
		// already-loaded instance, and the main menu reinitialises the settings GUI if one exists.
		if (GlobalPlayerData.s_instance == null)
		{
			GlobalPlayerData.LoadGlobalPlayerData();
		}
		else
		{
			if (!Missions.IsMainMenuLoaded())
			{
				GlobalPlayerData.s_instance.InitAlreadyLoaded();
			}
			else if (gui_settings.s_instance != null)
			{
				gui_settings.s_instance.AwakeInit();
			}
		}

        s_last_mission_level_ix = Application.levelCount - 2;

        // Each countdown starts equal to its frequency, so the first trigger comes after a full
        // period.
        s_plane_fall_down_freq = plane_fall_down_freq;
        s_plane_fall_down_cnt = plane_fall_down_freq;
        s_plane_fall_building_part_cnt = plane_fall_building_part_cnt;

        s_plane_fall_down_force_vector = new Vector3(0.0f, plane_fall_down_force, 0.0f);

        s_house_bonus_freq = house_bonus_freq;
        s_house_bonus_cnt = house_bonus_freq;

        s_gizmo_dir = gizmo_dir;

        // A fresh 100-slot table per instance; entries from the previous scene are not carried
        // over. A slot counts as free while its m_enemy_go is null.
        m_enemies = new ActiveEnemyInfo[100];

        int i = 0;
        for (i = 0; i < 100; i++)
            m_enemies[i] = new ActiveEnemyInfo();

        for (i = 0; i < (int)eActiveEnemyType.AET_COUNT; i++)
            m_enemies_count[i] = 0;

        // Extra enemy bullets grow with difficulty but are capped at 4.
        s_diff_enemy_bullets_cnt_add = Mathf.Min(s_difficulty, 4);

        s_game_mode_save_data.score_high = 0;
        s_game_mode_save_data.kill_percentage_high = 0;

        // The per-mission score always starts at zero, unlike the run score below.
        s_mission_score = 0;
        // A survival run's score goes on through its rounds (each won round loads the level again).
        if (!s_survival_next_round)
            s_player_score = 0;

        // Assumes two scenes per mission starting at s_first_mission_level_ix. With first index 4,
        // scene 9 gives (9-4)/2 = 2, and scenes 4 and 5 both give 0. The main menu scene 1 gives
        // -1 through integer division and is clamped to 0.
        s_mission_ix = Mathf.Clamp((Application.loadedLevel - s_first_mission_level_ix) / 2, 0, s_last_missions_ix);

        // Reloading these at every level start keeps the static copies in step with what
        // GameFinishedInternal saved during the previous scene.
        LoadSurvivalScore();
        LoadSurvivalDistance();

        s_gameplay_type = (int)eGameplayType.GT_AIRPLANE;

		if (Missions.IsMainMenuLoaded())
		{
            Analytics.SetMissionInfo("MainMenu");
		}
		else
		{
			// -1 means the mission, part and difficulty combination was not found, and then no
			// analytics label is set.
			int part_ix = Missions.GetMissionPartIx( Missions.s_mission_id, Missions.s_mission_part, s_difficulty );
			if( part_ix != -1 )
			{
				eDifficulty diff = (eDifficulty)s_difficulty;

				// The label is built as "<part_ix + 1>_<mission id>_<part>_<difficulty name>"; for
				// example, part index 0 gives a label starting with "1_". Event play prefixes it
				// with "Event_" and the event identifier.
				string mission_info = (part_ix+1).ToString() + "_" + Missions.s_mission_id.ToString() + "_" + Missions.s_mission_part.ToString() + "_" + diff.ToString();
                if (Achievements.s_event_playing != null)
                {
                    Analytics.SetMissionInfo("Event_" + Achievements.s_event_playing.GetIdentifier() + "_" + mission_info);
                }
                else
                {
                    Analytics.SetMissionInfo(mission_info);
                }
			}
		}
    }
    //---------------------------------------------------------------------
    public virtual IEnumerator Start()
    {
        // The 60 fps target is applied only while the main menu has not been initialised, so it is
        // not reapplied over later changes.
        float target_frame_rate = 60.0f;

        // Player initialisation runs in Start, so it follows every object's Awake in the scene,
        // including the static state set above.
        if (player_controller.s_instance != null)
            player_controller.s_instance.StartInitPlayer();

        // Achievement progress for the mission is always prepared, but the in-game checking
        // coroutine runs only in a mission scene outside event play.
        if (s_use_achievements && Achievements.s_instance)
		{
			Achievements.s_instance.PrepareAchievementsForCurrentMission();

			if( !Missions.IsMainMenuLoaded() )
			{
                if (Achievements.s_event_playing == null)
                {
                    StartCoroutine(Achievements.s_instance.CheckAchievementsInGame());
                }
			}
		}

		s_mission_time = 0;
		s_game_time_scale_min = 1.0f;
		s_game_time_scale_max = 1.0f;
		// With a tester present, min and max still reset to 1, but s_game_time_scale keeps
		// whatever value it had before.
		if (PlayerControllerTester.s_instance == null)
		{
			s_game_time_scale = 1.0f;

			MissionPartData mission_data = Missions.GetActiveMissionPartData();
			if (mission_data)
			{
				// The mission starts at its minimum speed; UpdateMissionTimeScale raises it toward
				// speed_max over time.
				s_game_time_scale = mission_data.speed_min;
				s_game_time_scale_min = mission_data.speed_min;
				s_game_time_scale_max = mission_data.speed_max;
			}
		}

        Shader.SetGlobalFloat("_LanvoraWindZoneIntensityGlobal", 0.0f);

		if( ! gui_main_menu.s_initialized )
        	Application.targetFrameRate = (int)target_frame_rate;

        // Waits one frame so the whole scene has started before resources are collected and the
        // timings are taken.
        yield return null;

		GlobalResources.CollectResources();
		
		s_level_init_time = Time.realtimeSinceStartup - s_level_init_time;
		s_level_loading_time = Time.realtimeSinceStartup - s_level_loading_time;

        // Four more frames pass before the activity indicator stops, so it stays visible while the
        // first gameplay frames render.
        yield return null;
        yield return null;
        yield return null;
        yield return null;
        PlatformUtils.StopActivityIndicator();
    }
    //---------------------------------------------------------------------
    public static void UpdateMissionTimeScale()
    {
        // Uses Time.deltaTime, which is scaled by Time.timeScale, so mission time runs faster once
        // the game speeds up.
        s_mission_time += Time.deltaTime;
        
        if (s_game_time_scale_max > 1.01f)
        {
            // A linear ramp from min to max over 180 seconds of mission time, clamped to the range
            // 1 to max. With min 1 and max 1.5, 90 s gives 1.25 and 180 s or more gives 1.5.
            // Missions whose max is 1.01 or less skip the ramp entirely.
            s_game_time_scale = Mathf.Clamp(s_game_time_scale_min+s_mission_time * (s_game_time_scale_max - s_game_time_scale_min) / 180.0f, 1.0f, s_game_time_scale_max);

            // Time.timeScale is changed only when it is at least 1, and only raised when the
            // target exceeds it by more than 0.1. With timeScale 1.0, a target of 1.08 leaves it
            // alone and 1.11 sets it; this path never lowers it.
            if (!(Time.timeScale < 1.0f))
            {
                if (s_game_time_scale - Time.timeScale > 0.1f)
                {
                    Time.timeScale = s_game_time_scale;
                }
            }
        }
    }
    //---------------------------------------------------------------------
    public static void LoadLevelMy( int _level_ix, bool _has_loading_screen )
    {
        // Requests made while a load is in flight are dropped. The flag stays set until the new
        // scene's Awake calls LevelLoaded.
        if (s_inside_loading_level)
            return;

        s_inside_loading_level = true;

		if( _has_loading_screen )
		{
			// With a loading screen, odd indices round down to the even scene of the pair: 7
			// becomes 6 and 6 stays 6.
			_level_ix = _level_ix - ( _level_ix % 2 );
		}

		print("LoadLevelMy " + _level_ix);
		Application.LoadLevel( _level_ix );
    }
    //---------------------------------------------------------------------
    public static void LevelLoaded()
    {
        s_inside_loading_level = false;
    }
    //---------------------------------------------------------------------
	public static void LoadCheckpointAndLevel()
	{
        if (s_inside_loading_level)
            return;

        // -1 means no saved checkpoint, so the current scene reloads through the same even
        // rounding. Otherwise s_load_check_point is raised before the saved scene loads.
        int next_level = LoadCheckpointLevelIndex((eGameMode)s_game_mode);
		if( next_level == -1 )
			LoadLevelMy( Application.loadedLevel, true );
		else
		{
            s_load_check_point = true;
			LoadLevelMy( next_level, true );
		}
	}
    //---------------------------------------------------------------------
    public static void ClearCheckpoint(eGameMode _game_mode)
    {
        // The key is per game mode, such as "level_ix" or "level_ix_surv". The cast game mode must
        // be 0 or 1 because the suffix array is indexed without a clamp.
        PlayerPrefs.DeleteKey("level_ix" + s_game_mode_sufix[(int)_game_mode]);

        if (_game_mode == eGameMode.GM_SURVIVE)
        {
            GameplaySurvival.OnClearCheckPoint();
        }
        s_load_check_point = false;
    }
    //---------------------------------------------------------------------
    public static int LoadCheckpointLevelIndex(eGameMode _game_mode)
    {
        if (!PlayerPrefs.HasKey("level_ix" + s_game_mode_sufix[(int)_game_mode]))
            return -1;

        // The stored index is clamped to the mission scene range: with first mission 4 and 14
        // scenes, a stored 2 becomes 4 and a stored 50 becomes 12.
        return Mathf.Clamp(PlayerPrefs.GetInt("level_ix" + s_game_mode_sufix[(int)_game_mode]), s_first_mission_level_ix, (Application.levelCount-2));
    }
    //---------------------------------------------------------------------
	public static void IncreaseDifficulty()
	{
		// Adding 3 keeps difficulty % 3, so key suffixes stay the same, while raising difficulty /
		// 3, shown as "+n" by GetDifficultyText. For example, 1 becomes 4, which is medium +1.
		s_difficulty += 3;
	}
    //---------------------------------------------------------------------
    public virtual int AddEnemy(GameObject enemy, eActiveEnemyType _enemy_type)
    {
        // A linear scan for the first free slot; the returned slot index is the handle RemoveEnemy
        // expects. When all 100 slots are occupied it returns -1 and leaves every counter
        // unchanged.
        for (int i = 0; i < 100; i++)
        {
            if (m_enemies[i].m_enemy_go == null)
            {
                m_enemies[i].m_enemy_go = enemy;
                m_enemies[i].m_enemy_type = _enemy_type;
                
                // Each add bumps three counters: the type, its side aggregate, and AET_ALL.
                // RemoveEnemy undoes the same three.
                m_enemies_count[(int)_enemy_type]++;
                if (m_enemies[i].IsPlayerSide())
                {
                    m_enemies_count[(int)eActiveEnemyType.AET_PLAYER_ALL]++;
                }
                else
                {
                    m_enemies_count[(int)eActiveEnemyType.AET_ENEMY_ALL]++;
                }
                m_enemies_count[(int)eActiveEnemyType.AET_ALL]++;

                return i;
            }
        }

        return -1;
    }
    //---------------------------------------------------------------------
    public virtual void RemoveEnemy(int index)
    {
        // -1, the value AddEnemy returns when full, is ignored. Any other value must be a live
        // handle removed only once, because each call decrements three counters again.
        if ( m_enemies_count != null && index != -1)
        {
            // The slot keeps its m_enemy_type after the GameObject is cleared, and the decrements
            // below read that type.
            m_enemies[index].m_enemy_go = null;
            m_enemies_count[(int)m_enemies[index].m_enemy_type]--;
            if (m_enemies[index].IsPlayerSide())
            {
                m_enemies_count[(int)eActiveEnemyType.AET_PLAYER_ALL]--;
            }
            else
            {
                m_enemies_count[(int)eActiveEnemyType.AET_ENEMY_ALL]--;
            }
            m_enemies_count[(int)eActiveEnemyType.AET_ALL]--;
        }
    }
    //---------------------------------------------------------------------
    public virtual int GetEnemyTypeCount(eActiveEnemyType _enemy_type)
    {
        // Aggregate types such as AET_ALL, AET_PLAYER_ALL and AET_ENEMY_ALL are valid here and
        // return the sums kept by AddEnemy and RemoveEnemy.
        return m_enemies_count[(int)_enemy_type];
    }
    //---------------------------------------------------------------------
    public virtual Transform GetRandomEnemyTransform(eActiveEnemyType _enemy_type, Transform _sender_trans)
    {
        if (_enemy_type == eActiveEnemyType.AET_PLAYER)
        {
            // The player is not kept in the slot table, so this type bypasses it.
            return player_controller.s_player_transform;
        }

        if ( m_enemies_count != null )
        {
			// Picks a rank in [0, count) among matching slots, because the integer Random.Range
			// excludes its maximum. With a count of 0 nothing matches, and the method falls
			// through to null.
			int enemy_ix = UnityEngine.Random.Range(0, m_enemies_count[(int)_enemy_type]);
            int index = 0;

            // The aggregate types match by side through IsPlayerSide rather than by stored type,
            // walking the slots until the chosen rank is reached.
            if (_enemy_type == eActiveEnemyType.AET_ENEMY_ALL)
            {
				for (int i = 0; i < 100; i++)
                {
                    if (m_enemies[i].m_enemy_go != null && !m_enemies[i].IsPlayerSide())
                    {
                        if (index == enemy_ix)
                            return m_enemies[i].m_enemy_go.transform;

                        index++;
                    }
                }
            }
            else if (_enemy_type == eActiveEnemyType.AET_PLAYER_ALL)
            {
				for (int i = 0; i < 100; i++)
                {
                    if (m_enemies[i].m_enemy_go != null && m_enemies[i].IsPlayerSide())
                    {
                        if (index == enemy_ix)
                            return m_enemies[i].m_enemy_go.transform;

                        index++;
                    }
                }
            }
            else
            {
                // Ground targets with a known sender are chosen by distance, not at random.
                if (_sender_trans != null && (_enemy_type == eActiveEnemyType.AET_ENEMY_GROUND || _enemy_type == eActiveEnemyType.AET_PLAYER_GROUND))
                {
                    Transform preffered_target = null;
                    Transform possible_target = null;
                    // The starting bound is a squared distance, so units farther than about 547.7
                    // units, the square root of 300000, are never selected.
                    float transform_dist = 300000.0f;

					for (int i = 0; i < 100; i++)
                    {
                        if (m_enemies[i].m_enemy_go != null && m_enemies[i].m_enemy_type == _enemy_type)
                        {
                            float current_dist = (m_enemies[i].m_enemy_go.transform.position - _sender_trans.position).sqrMagnitude;
                            if (current_dist < transform_dist)
                            {
                                transform_dist = current_dist;
                                possible_target = m_enemies[i].m_enemy_go.transform;
                                ai_controller_spline cont = m_enemies[i].m_enemy_go.GetComponent(typeof(ai_controller_spline)) as ai_controller_spline;
                                // The preferred target is updated only when a unit becomes the new
                                // nearest. With A at squared distance 10 and no following turret,
                                // then B at 5 with one, the result is A. B is returned only when
                                // no preferred target was ever recorded.
                                if (cont && cont.GetFollowingTurret() == null)
                                    preffered_target = possible_target;
                            }

                            index++;
                            // The walk stops once it has visited as many matching units as the
                            // counter holds.
                            if (index == m_enemies_count[(int)_enemy_type])
                            {
                                break;
                            }
                        }
                    }

                    if (preffered_target)
                        possible_target = preffered_target;

                    return possible_target;
                }

				for (int i = 0; i < 100; i++)
                {
                    if (m_enemies[i].m_enemy_go != null && m_enemies[i].m_enemy_type == _enemy_type)
                    {
                        if (index == enemy_ix)
                            return m_enemies[i].m_enemy_go.transform;

                        index++;
                    }
                }
            }
        }

        return null;
    }
    //---------------------------------------------------------------------
	public virtual int GetEnemiesInRange(eActiveEnemyType _enemy_type, Transform _sender_transform, Transform[] _enemies_list, float _range)
	{
        // Comparing squared lengths avoids square roots; a range of 10 compares against 100.
        float range_sqr = _range * _range;
        Vector3 sender_pos = _sender_transform.position;

		int added_count = 0;
		if ( m_enemies_count != null )
		{
            int index = 0;

            if (_enemy_type == eActiveEnemyType.AET_ENEMY_ALL)
            {
				for (int i = 0; i < 100; i++)
				{
					if (m_enemies[i].m_enemy_go != null && !m_enemies[i].IsPlayerSide() )
					{
						Ray ray = new Ray();
						// Each enemy is projected from the camera position onto the player plane,
						// and range is measured between that hit point and the sender. The test is
						// therefore in projected screen-plane positions, not true 3D distance.
						ray.origin = camera_movement.s_camera_pos;

	                    Vector3 dir = m_enemies[i].m_enemy_go.transform.position - ray.origin;
	                    dir.Normalize();
	                    ray.direction = dir;
	                    float dist_hit;
						if (player_controller.s_player_plane.Raycast( ray, out dist_hit ) )
						{
	                        Vector3 intersection = ray.GetPoint(dist_hit);
	                        if ((intersection - sender_pos).sqrMagnitude < range_sqr)
	                        {
	                            _enemies_list[added_count] = m_enemies[i].m_enemy_go.transform;
	                            added_count++;

	                            // Results fill _enemies_list from index 0 and stop when it is
	                            // full. The return value tells the caller how many leading entries
	                            // are valid; older entries beyond that count are left untouched.
	                            if (added_count >= _enemies_list.Length)
	                            {
	                                break;
	                            }
							}
						}

						index++;
						// The scan also stops after visiting as many enemy-side units as
						// AET_ENEMY_ALL counts.
						if (index == m_enemies_count[(int)_enemy_type])
						{
							break;
						}
					}
				}
            }
			else if (_enemy_type == eActiveEnemyType.AET_PLAYER)
            {
                // For the player type, the sender is projected instead and compared with the
                // player position; at most one entry, the player transform, is written. Any other
                // type returns 0.
                Ray ray = new Ray();
                ray.origin = camera_movement.s_camera_pos;

				Vector3 dir = sender_pos - ray.origin; 
                dir.Normalize();
                ray.direction = dir;
                float dist_hit;
				if (player_controller.s_player_plane.Raycast(ray, out dist_hit))
				{
					if ((ray.GetPoint(dist_hit) - player_controller.s_player_pos).sqrMagnitude < range_sqr)
					{
						_enemies_list[0] = player_controller.s_player_transform;
						added_count = 1;
					}
				}
				
			}
        }
		return added_count;
	}
    //---------------------------------------------------------------------
    public static void ShadowTextSmall(Rect _rect, string _text, Color _color)
    {
        // The short overloads fill in centred alignment, localisation on and scale 1.
        ShadowTextSmall(_rect, _text, _color, eTextAlign.TA_CENTER, true);
    }
    //---------------------------------------------------------------------
    public static void ShadowTextSmall(Rect _rect, string _text, Color _color, eTextAlign _align)
    {
        ShadowTextSmall(_rect, _text, _color, _align, true);
    }
    //---------------------------------------------------------------------
    public static void ShadowTextSmall(Rect _rect, string _text, Color _color, eTextAlign _align, bool _localized)
    {
        ShadowTextSmall(_rect, _text, _color, _align, _localized, 1.0f);
    }
    //---------------------------------------------------------------------
    public static void ShadowTextSmall(Rect _rect, string _text, Color _color, eTextAlign _align, bool _localized, float _scale)
    {
        // Localisation and the pixel nudges apply only in the Chinese build and only for localised
        // text. Landscape moves the text down 4, and centred text with an odd character count
        // moves left 12 in landscape or 16 in portrait.
        if (s_chinese_version)
        {
            if (_localized)
            {
                _text = TextsLibrary.LocalizeText(_text);
                if (PlatformUtils.IsLandscape())
                    _rect.y += 4;

                if( _align == eTextAlign.TA_CENTER && _text.Length % 2 != 0 )
                {
                    if( PlatformUtils.IsLandscape() )
                        _rect.x -= 12;
                    else
                        _rect.x -= 16;
                }
            }
        }

        Matrix4x4 mtx_store = new Matrix4x4();
        if (_scale != 1.0f)
        {
            mtx_store = GUI.matrix;

            Vector3 offset = Vector3.zero;
            // The offset keeps the rect's centre fixed while scaling. With x 100, width 200 and
            // scale 0.5, the offset is 50 + 50 = 100, so the scaled span runs from 150 to 250
            // around the original centre of 200.
            offset = new Vector3(_rect.x * (1.0f - _scale) + _rect.width * (1.0f - _scale) * 0.5f, _rect.y * (1.0f - _scale) + _rect.height * (1.0f - _scale) * 0.5f, 0);

            // This replaces GUI.matrix rather than multiplying it, and the saved matrix is
            // restored at the end only when scaling was applied.
            GUI.matrix = Matrix4x4.TRS(offset, Quaternion.identity, new Vector3(_scale, _scale, _scale));
        }

        // The style is picked by alignment, and "_666" is appended unless the text is localised in
        // the Chinese build, for example "text_small_left_666".
        GUIStyle style = new GUIStyle( (_align == eTextAlign.TA_LEFT ? "text_small_left" : (_align == eTextAlign.TA_RIGHT ? "text_small_right" : "text_small" )) + ((s_chinese_version && _localized != false) ? "" : "_666") );
        Color c = GUI.contentColor;
        // Three passes: a half-transparent black drop shadow offset by 2 pixels, four opaque black
        // copies offset diagonally by 1 pixel as an outline, then the text in the requested
        // colour.
        GUI.contentColor = new Color(0.0f, 0.0f, 0.0f, 0.5f);

        GUI.Label(new Rect(_rect.xMin + 2, _rect.yMin + 2, _rect.width, _rect.height), _text, style);

        GUI.contentColor = new Color(0.0f, 0.0f, 0.0f, 1.0f);

        GUI.Label(new Rect(_rect.xMin + 1, _rect.yMin + 1, _rect.width, _rect.height), _text, style);
        GUI.Label(new Rect(_rect.xMin - 1, _rect.yMin - 1, _rect.width, _rect.height), _text, style);
        GUI.Label(new Rect(_rect.xMin + 1, _rect.yMin - 1, _rect.width, _rect.height), _text, style);
        GUI.Label(new Rect(_rect.xMin - 1, _rect.yMin + 1, _rect.width, _rect.height), _text, style);
        
        GUI.contentColor = _color;

        GUI.Label( _rect, _text, style);
        
        // Restoring the caller's content colour keeps later GUI calls in the same OnGUI pass from
        // inheriting black or the text colour.
        GUI.contentColor = c;

        if (_scale != 1.0f)
            GUI.matrix = mtx_store;
    }
    //---------------------------------------------------------------------
    public static void ShadowTextSmall2(Rect _rect, string _text, Color _color)
    {
        ShadowTextSmall2(_rect, _text, _color, eTextAlign.TA_LEFT);
    }
    //---------------------------------------------------------------------
    public static void ShadowTextSmall2(Rect _rect, string _text, Color _color, eTextAlign _align)
    {
        // This variant localises whenever the Chinese build is active; it has no localised flag.
        if (s_chinese_version)
            _text = TextsLibrary.LocalizeText(_text);

        // Left alignment uses "text_small_2_left", centre uses "text_small_2", and any other
        // alignment uses "text_small_2_right_666".
        GUIStyle style = new GUIStyle( _align == eTextAlign.TA_LEFT ? "text_small_2_left" : ( _align != eTextAlign.TA_CENTER ? "text_small_2_right_666" : "text_small_2" ) );
        Color c = GUI.contentColor;
        // Only a 1-pixel diagonal outline at 0.9 alpha is drawn, with no offset drop shadow.
        GUI.contentColor = new Color(0.0f, 0.0f, 0.0f, 0.9f);

        GUI.Label(new Rect(_rect.xMin + 1, _rect.yMin + 1, _rect.width, _rect.height), _text, style);
        GUI.Label(new Rect(_rect.xMin - 1, _rect.yMin - 1, _rect.width, _rect.height), _text, style);
        GUI.Label(new Rect(_rect.xMin + 1, _rect.yMin - 1, _rect.width, _rect.height), _text, style);
        GUI.Label(new Rect(_rect.xMin - 1, _rect.yMin + 1, _rect.width, _rect.height), _text, style);

		GUI.contentColor = _color;
		GUI.Label(_rect, _text, style);
        
        GUI.contentColor = c;
    }
    //---------------------------------------------------------------------
    public static void ShadowText2(Rect _rect, string _text, Color _color)
    {
        ShadowText2(_rect, _text, _color, eTextAlign.TA_LEFT);
    }
    //---------------------------------------------------------------------
    public static void ShadowText2(Rect _rect, string _text, Color _color, eTextAlign _align)
    {
        if (s_chinese_version)
            _text = TextsLibrary.LocalizeText(_text);

        // The same alignment rule as ShadowTextSmall2, applied to the larger "text_2" styles.
        GUIStyle style = new GUIStyle(_align == eTextAlign.TA_LEFT ? "text_2_left" : ( _align != eTextAlign.TA_CENTER ? "text_2_right_666" : "text_2" ));
        Color c = GUI.contentColor;
        GUI.contentColor = new Color(0.0f, 0.0f, 0.0f, 0.9f);

        GUI.Label(new Rect(_rect.xMin + 1, _rect.yMin + 1, _rect.width, _rect.height), _text, style);
        GUI.Label(new Rect(_rect.xMin - 1, _rect.yMin - 1, _rect.width, _rect.height), _text, style);
        GUI.Label(new Rect(_rect.xMin + 1, _rect.yMin - 1, _rect.width, _rect.height), _text, style);
        GUI.Label(new Rect(_rect.xMin - 1, _rect.yMin + 1, _rect.width, _rect.height), _text, style);

		GUI.contentColor = _color;
		GUI.Label( _rect, _text, style );
		GUI.contentColor = c;
    }
    //---------------------------------------------------------------------
    public static void ShadowText(Rect _rect, string _text, Color _color)
    {
        ShadowText(_rect, _text, _color, true);
    }
    //---------------------------------------------------------------------
    public static void ShadowText(Rect _rect, string _text, Color _color, bool _localized)
    {
        if (s_chinese_version)
        {
            if (_localized)
            {
                _text = TextsLibrary.LocalizeText(_text);
                if (_text.Length % 2 != 0)
                    _rect.x -= 16;
            }
        }

        // Unlocalised text uses "text_666", and localised text uses the default "Label" style.
        GUIStyle style = new GUIStyle(!_localized ? "text_666" : "Label");
        Color c = GUI.contentColor;
        // Here the shadow and outline are opaque dark grey (0.3) instead of black.
        GUI.contentColor = new Color(0.3f, 0.3f, 0.3f, 1.0f);

        GUI.Label(new Rect(_rect.xMin + 2, _rect.yMin + 2, _rect.width, _rect.height), _text, style);

        GUI.contentColor = new Color(0.3f, 0.3f, 0.3f, 1.0f);

        GUI.Label(new Rect(_rect.xMin + 1, _rect.yMin + 1, _rect.width, _rect.height), _text, style);
        GUI.Label(new Rect(_rect.xMin - 1, _rect.yMin - 1, _rect.width, _rect.height), _text, style);
        GUI.Label(new Rect(_rect.xMin + 1, _rect.yMin - 1, _rect.width, _rect.height), _text, style);
        GUI.Label(new Rect(_rect.xMin - 1, _rect.yMin + 1, _rect.width, _rect.height), _text, style);
        
        GUI.contentColor = _color;

        GUI.Label(_rect, _text, style);
        
        GUI.contentColor = c;
    }
    //---------------------------------------------------------------------
    public static void EmbosedTextSmall(Rect _rect, string _text, Color _color, bool _localized )
    {
        if (s_chinese_version)
        {
            if (_localized)
            {
                _text = TextsLibrary.LocalizeText(_text);
                if (_text.Length % 2 != 0)
                    _rect.x -= 16;
            }
        }

        GUIStyle style = new GUIStyle("text_small");
        Color c = GUI.contentColor;

        // Multiplying by _color.a scales every channel, so the outer glow's alpha ends at 0.3 ×
        // a³. With a 1, the 2-pixel glow is (1, 0.8, 0.6, 0.3) and the 1-pixel glow uses 0.6. With
        // a 0.5, the outer glow is (0.5, 0.4, 0.3, 0.0375), so the glow fades faster than the
        // text.
        GUI.contentColor = new Color(1.0f, 0.8f, 0.6f, 0.3f * _color.a * _color.a) * _color.a;

        GUI.Label(new Rect(_rect.xMin + 2, _rect.yMin + 2, _rect.width, _rect.height), _text, style);
        GUI.Label(new Rect(_rect.xMin - 2, _rect.yMin - 2, _rect.width, _rect.height), _text, style);
        GUI.Label(new Rect(_rect.xMin + 2, _rect.yMin - 2, _rect.width, _rect.height), _text, style);
        GUI.Label(new Rect(_rect.xMin - 2, _rect.yMin + 2, _rect.width, _rect.height), _text, style);
        
        GUI.contentColor = new Color(1.0f, 0.8f, 0.6f, 0.6f * _color.a * _color.a) * _color.a;

        GUI.Label(new Rect(_rect.xMin + 1, _rect.yMin + 1, _rect.width, _rect.height), _text, style);
        GUI.Label(new Rect(_rect.xMin - 1, _rect.yMin - 1, _rect.width, _rect.height), _text, style);
        GUI.Label(new Rect(_rect.xMin + 1, _rect.yMin - 1, _rect.width, _rect.height), _text, style);
        GUI.Label(new Rect(_rect.xMin - 1, _rect.yMin + 1, _rect.width, _rect.height), _text, style);

        GUI.contentColor = _color;

        GUI.Label(_rect, _text, style);

        GUI.contentColor = c;
    }
    //---------------------------------------------------------------------
    public static void EmbosedText(Rect _rect, string _text, Color _color, bool _localized )
    {
        if (s_chinese_version)
        {
            if (_localized)
            {
                _text = TextsLibrary.LocalizeText(_text);
                if (_text.Length % 2 != 0)
                    _rect.x -= 16;
            }
        }

        // The same two-ring warm glow as EmbosedTextSmall, drawn with the default "Label" style.
        GUIStyle style = new GUIStyle("Label");
        Color c = GUI.contentColor;

        GUI.contentColor = new Color(1.0f, 0.8f, 0.6f, 0.3f * _color.a * _color.a) * _color.a;

        GUI.Label(new Rect(_rect.xMin + 2, _rect.yMin + 2, _rect.width, _rect.height), _text, style);
        GUI.Label(new Rect(_rect.xMin - 2, _rect.yMin - 2, _rect.width, _rect.height), _text, style);
        GUI.Label(new Rect(_rect.xMin + 2, _rect.yMin - 2, _rect.width, _rect.height), _text, style);
        GUI.Label(new Rect(_rect.xMin - 2, _rect.yMin + 2, _rect.width, _rect.height), _text, style);
        
        GUI.contentColor = new Color(1.0f, 0.8f, 0.6f, 0.6f * _color.a * _color.a) * _color.a;

        GUI.Label(new Rect(_rect.xMin + 1, _rect.yMin + 1, _rect.width, _rect.height), _text, style);
        GUI.Label(new Rect(_rect.xMin - 1, _rect.yMin - 1, _rect.width, _rect.height), _text, style);
        GUI.Label(new Rect(_rect.xMin + 1, _rect.yMin - 1, _rect.width, _rect.height), _text, style);
        GUI.Label(new Rect(_rect.xMin - 1, _rect.yMin + 1, _rect.width, _rect.height), _text, style);

        GUI.contentColor = _color;

        GUI.Label(_rect, _text, style);

        GUI.contentColor = c;
    }
    //---------------------------------------------------------------------
    public static void SaveMissionScore()
    {
        // The key depends on the current game mode, for example "mission_score_surv".
        PlayerPrefs.SetInt("mission_score" + GetGMSufix(), s_mission_score);
    }
    //---------------------------------------------------------------------
    public static string GetScoreID(int _mission_ix)
    {
        return GetScoreID(_mission_ix, s_game_mode, s_difficulty);
    }
    //---------------------------------------------------------------------
    public static string GetScoreID(int _mission_ix, int _game_mode, int _difficulty)
    {
        // Game mode is clamped to 0 or 1 and difficulty is reduced mod 3. Mission 3 in mode 1 at
        // difficulty 4 gives "mission_score_high_surv_medium3".
        return "mission_score_high" + s_game_mode_sufix[Mathf.Clamp(_game_mode, 0, 1)] + s_difficulty_suffix[_difficulty % 3] + _mission_ix;
    }
    //---------------------------------------------------------------------
    public static string GetKillPercentageID(int _mission_ix)
    {
        return GetKillPercentageID(_mission_ix, s_game_mode, s_difficulty);
    }
    //---------------------------------------------------------------------
    public static string GetKillPercentageID(int _mission_ix, int _game_mode, int _difficulty)
    {
        return "mission_kill_percentage_high" + s_game_mode_sufix[Mathf.Clamp(_game_mode, 0, 1)] + s_difficulty_suffix[_difficulty % 3] + _mission_ix;
    }
    //---------------------------------------------------------------------
    public static string GetTotalScoreID()
    {
        return GetTotalScoreID(s_game_mode, s_difficulty);
    }
    //---------------------------------------------------------------------
    public static string GetTotalScoreID(int _game_mode, int _difficulty)
    {
        // An out-of-range mode is only logged; the key is still built from the clamped mode.
        if (_game_mode < (int)eGameMode.GM_ARCADE || _game_mode > (int)eGameMode.GM_SURVIVE)
            print("GetTotalScoreID - wrong _game_mode = " + _game_mode);

        return "missions_total" + s_game_mode_sufix[Mathf.Clamp(_game_mode, 0, 1)] + s_difficulty_suffix[_difficulty % 3] + GetGameCenterSufix();
    }
    //---------------------------------------------------------------------
    public static string GetGameCenterSufix()
    {
       // On iPhone, total-score keys get the "_aa" suffix, so leaderboard IDs differ by platform.
       return PlatformUtils.IsIPhone() ? "_aa" :string.Empty;
    }
    //---------------------------------------------------------------------
    public static void LoadSurvivalScore()
    {
        // The current static values serve as defaults, so a key that was never saved leaves its
        // field unchanged.
        s_score_survival_last = ObscuredPrefs.GetInt("s_score_survival_last", s_score_survival_last);
        s_score_survival_max = ObscuredPrefs.GetInt("s_score_survival_max", s_score_survival_max);
    }
    //---------------------------------------------------------------------
    public static void SaveSurvivalScore()
    {
        ObscuredPrefs.SetInt("s_score_survival_last", s_score_survival_last);
        ObscuredPrefs.SetInt("s_score_survival_max", s_score_survival_max);
        // Besides persisting both values, the last survival score is reported through
        // Achievements.
        Achievements.ReportScore(s_score_survival_last);
    }
    //---------------------------------------------------------------------
    public static void SaveSurvivalDistance(int distance_last)
    {
        // The stored maximum only grows. With a stored max of 500 and a last distance of 420, last
        // becomes 420 and max stays 500. The static fields are not touched here;
        // LoadSurvivalDistance picks the values up at the next Awake.
        int distance_max = CloudPrefsWrapper.GetInt("s_max_distance_survival", 0);

        CloudPrefsWrapper.SetInt("s_last_distance_survival", distance_last);
        if (distance_max < distance_last)
        {
            CloudPrefsWrapper.SetInt("s_max_distance_survival", distance_last);
        }
    }
    //---------------------------------------------------------------------
    public static void LoadSurvivalDistance()
    {
        s_last_distance_survival = CloudPrefsWrapper.GetInt("s_last_distance_survival", 0);
        s_max_distance_survival = CloudPrefsWrapper.GetInt("s_max_distance_survival", 0);
    }
    //---------------------------------------------------------------------
    public static string GetGMSufix()
    {
		// Unlike the ID builders, this indexes without clamping, so s_game_mode outside 0 or 1
		// throws.
		return s_game_mode_sufix[s_game_mode];
    }
    //---------------------------------------------------------------------
    public static bool IsArcade()
    {
        return s_game_mode == (int)eGameMode.GM_ARCADE;
    }
	//---------------------------------------------------------------------
	public static bool IsSurvival()
	{
		return s_game_mode == (int)eGameMode.GM_SURVIVE;
	}
	//---------------------------------------------------------------------
	public static string GetDifficultyText()
	{
		// Base name plus tier: difficulty 1 shows the second text alone, and difficulty 5 shows
		// the third text followed by "+1".
		return gui_main_menu.s_difficulty_texts[s_difficulty % 3] + ( (s_difficulty / 3) == 0 ? string.Empty : ( "+" + (s_difficulty / 3) ) );
	}
	//---------------------------------------------------------------------
    public static string GetMissionName()
    {
        return Missions.GetMissionName(s_mission_ix);
    }
    //---------------------------------------------------------------------
    public static eDifficulty GetDifficultyModulo()
    {
        return (eDifficulty)(s_difficulty % 3);
    }
    //---------------------------------------------------------------------
	public static void CheckSonyXperiaPlay()
	{
		// The flag is cleared first and then set to the current landscape state only when
		// IsSonyXperiaPlay passes.
		s_sony_xperia = false;
		if (IsSonyXperiaPlay())
		{
			s_sony_xperia = PlatformUtils.IsLandscape();
		}
	}
	//---------------------------------------------------------------------
	public static bool IsSonyXperiaPlay()
	{
		return false;
	}
    //---------------------------------------------------------------------
    public static void ClearAllStaticData(bool _level_reload)
    {
        // Resets the static caches of other systems before a scene change. _level_reload is passed
        // only to the render settings.
        EnemyManager.ClearStaticData();
        PlayerSpecialWeapon.ClearStaticData();
        ExplosionBase.ClearStaticData();
        AnimationSceneRoot.ClearStaticData();
        DecalSet.ClearStaticData();
        GameplaySurvival.ClearStaticData();
		CoronaParticler.ClearStaticData();
		RenderSettingsMy.ClearStaticData(_level_reload);
        BonusManager.ClearStaticData();
        GuiAchievements.ClearStaticData();
        GuiShop.ClearStaticData();
        GuiMainMenu.ClearStaticData();
        GuiMessageBox.ClearStaticData();
		SocialEx.ClearStaticData();
		WindZonesManager.ClearStaticData();
        GuiEvents.ClearStaticData();
		DestroyableSimple.ClearStaticData();
        QualityManager.ClearStaticData();
        
        // Dropping the instance lets the next scene's Awake accept its own component instead of
        // destroying it as a duplicate.
        s_instance = null;
    }
    //---------------------------------------------------------------------
    public static void WorldPause(bool _pause)
    {
        WorldPause(_pause, false);
    }
    public static void WorldPause(bool _pause, bool _use_ngui )
    {
        if (_pause)
        {
            // Touch and input state are cleared on pause so inputs held at that moment do not
            // carry into the pause UI or back into gameplay.
            PlatformUtils.TouchInternalReset();
            InputMy.ClearState();
            player_controller.PauseMusicAndSounds();
            player_controller.WorldPause(true, _use_ngui);
            // The camera goes back to its previous-frame position while paused.
            camera_movement.s_camera_transform.position = camera_movement.s_prev_cam_pos;
        }
        else
        {
            player_controller.WorldPause(false, _use_ngui);
            player_controller.PlayMusicAndSounds(false);
			// Unpausing also hides the cursor.
			GUIMy.HideCursor();
		}
    }
    //---------------------------------------------------------------------
    public static void DeactivateStaticPlayer()
    {
        // Bullets are deactivated before the player data's own deactivation step, which is skipped
        // when no player data exists.
        BulletsManager.DeactivateBulletsOnLevelExit();
		if (GlobalPlayerData.s_instance != null)
            GlobalPlayerData.s_instance.DeactivateStaticPlayer();
    }
    //---------------------------------------------------------------------
    void ShowLoading( GameFinishedReason _reason )
    {
        StartCoroutine(ShowLoadingCR( _reason ));
    }
    //---------------------------------------------------------------------
    IEnumerator ShowLoadingCR( GameFinishedReason _reason )
    {
        PlatformUtils.StartActivityIndicator();
        // The loading UI is shown, and then one frame is yielded so it can draw before the
        // GameFinishedInternal work runs.
        GuiHud.ShowLoading();
        
        yield return null;

        EventScreenFade.s_enabled = false;
        
		GameFinishedInternal( _reason );
    }
    //---------------------------------------------------------------------
    public static void GameFinished(GameFinishedReason _reason)
    {
        // With no live instance there is nothing to run a coroutine on, so the game ends at once
        // without the loading frame.
        if( s_instance )
            s_instance.ShowLoading( _reason );
        else
            GameFinishedInternal( _reason );
    }
    //---------------------------------------------------------------------
    static void GameFinishedInternal( GameFinishedReason _reason )
    {
        // Run flags are cleared first, so an interrupted survival round never keeps its score into
        // the next mission.
        s_survival_next_round = false;
        s_new_high_score_achieved = false;
        GuiVictory.s_played_event = null;

        if (s_debug && PlayerControllerTester.s_instance)
        {
            PlayerControllerTester.s_instance.OnGameFinished();
        }

        DeactivateStaticPlayer();

        s_tutorial = false;

        // The credits mission always ends as an exit back to the main menu, skipping scores, stats
        // and analytics.
        if (Missions.s_mission_id == MissionId.CREDITS)
        {
            s_game_finished_reason = GameFinishedReason.GFR_EXIT;

            Time.timeScale = 1.0f;
            Missions.LoadMainMenu();
            
            return;
        }

        s_game_finished_reason = _reason;
        // Only an arcade victory counts as completion; every other reason is posted to analytics
        // as a failure under its enum name.
        if (_reason == GameFinishedReason.GFR_ARCADE_VICTORY)
        {
            // A won level leaves no checkpoint to continue from.
            ClearCheckpoint((eGameMode)s_game_mode);
            // Event 'Bombs_count'
            Analytics.PostMissionEvent("Bombs_Count", Stats.GetLevelStats().bombs_count);
            if (Achievements.s_event_playing == null)
            {
                Analytics.OnMissionCompleted();
            }
            Analytics.PostMissionEvent("Controls_"+InputMy.GetControllsName(player_controller.m_use_controlls_type), 1);
            Analytics.PostMissionEvent(PlatformUtils.IsLandscape() ? "Orientation_Landscape" : "Orientation_Portrait", 1);
        }
        else
        {
            Analytics.OnMissionFailed(s_game_finished_reason.ToString());
        }

        Stats.SaveGlobalStats();

        // player_controller.s_instance is read without a null check here, so a player controller
        // must exist whenever a game ends outside the credits mission.
        player_controller.s_instance.SaveInventoryState();

        // Event play skips the survival and arcade score bookkeeping; its result is stored from
        // event progress further down.
        if (!Achievements.s_event_playing)
        {
            if (IsSurvival())
            {
                // The run score becomes the last survival score, and the maximum is raised, with
                // the new-record flag set, only on a strictly higher score.
                s_score_survival_last = s_player_score;
                if (GetScoreSurvivalLast() > GetScoreSurvivalMax())
                {
                    s_score_survival_max = s_score_survival_last;
                    s_new_high_score_achieved = true;
                }

                // The cast truncates any fraction of the obscured distance before it is saved.
                int distance_last = (int)s_traveled_distance;
                SaveSurvivalDistance(distance_last);
                SaveSurvivalScore();
            }
            else
            {
                // Arcade score records are written only on victory; a failed mission resets the
                // mission-last score to 0.
                if (_reason == GameFinishedReason.GFR_ARCADE_VICTORY)
                {
                    s_score_arcade_mission_last = s_player_score;
                    Missions.SaveMissionPartScore(s_player_score);
                    // The legacy menu's high score table: the mission's best score and kill percentage.
                    if (s_player_score > PlayerPrefs.GetInt(GetScoreID(s_mission_ix), 0))
                        PlayerPrefs.SetInt(GetScoreID(s_mission_ix), s_player_score);
                    if (Stats.GetLevelStats().GetKillPercentage() > PlayerPrefs.GetInt(GetKillPercentageID(s_mission_ix), 0))
                        PlayerPrefs.SetInt(GetKillPercentageID(s_mission_ix), Stats.GetLevelStats().GetKillPercentage());
                }
                else
                    s_score_arcade_mission_last = 0;
            }
        }

		int i = 0;

        // mission xp 
        PlayerInventory.AddMissionXP();

		// Survival and event runs record a final score: event progress when an event is playing,
		// otherwise the run score.
		if (IsSurvival() || Achievements.s_event_playing)
		{
			int final_score = 0;
			if (Achievements.s_event_playing)
				final_score = Achievements.s_event_playing.GetCurrentAchievementProgress();
			else
				final_score = (int)s_player_score;

            ObscuredPrefs.SetInt("last_played_score", final_score);

            // Every active challenge is stamped finished with this score. Only those matching the
            // played event, or those without an event ID on a non-event run, are queued for
            // sending.
            if (ChallengeManager.ActiveChallenges.Count > 0)
            {
                List<ChallengeDBO> to_send = new List<ChallengeDBO>();

                for (i = ChallengeManager.ActiveChallenges.Count - 1; i >= 0; i--)
                {
                    ChallengeManager.ActiveChallenges[i].Finished = VelvoNia.Helpers.InternetTime.UTCNow;
                    ChallengeManager.ActiveChallenges[i].RecipientScore = final_score;
                    ChallengeManager.ActiveChallenges[i].RecipSawResult = true;

                    if (Achievements.s_event_playing)
                    {
                        if (ChallengeManager.ActiveChallenges[i].EventId == Achievements.s_event_playing.GetIdentifier())
                            to_send.Add(ChallengeManager.ActiveChallenges[i]);
                    }
                    else
                    {
                        if (string.IsNullOrEmpty(ChallengeManager.ActiveChallenges[i].EventId))
                            to_send.Add(ChallengeManager.ActiveChallenges[i]);
                    }
                }
                if (to_send.Count > 0)
                    ChallengeManager.SaveChallengesOnDeviceBeforeSend(to_send);
            }
		}
        else if (ObscuredPrefs.HasKey("last_played_score"))
            ObscuredPrefs.DeleteKey("last_played_score");

        // Both preference stores are flushed, so the saved scores, distances and challenge data
        // persist before any scene load starts.
        CloudPrefsWrapper.SaveItemsOnDevice();
        ObscuredPrefs.Save();

        // Time scale is reset after the mission's speed ramp, so the next scene starts at normal
        // speed.
        Time.timeScale = 1.0f;

        // Analytics event 'GameOver'
        if (_reason == GameFinishedReason.GFR_GAME_OVER)
        {
            // Time of Mission are in parameter, not as key of event
            int time = (int)(camera_movement.s_default_speed <= 0.1f ? 0 : ((camera_movement.s_camera_pos.z - player_controller.cam_start_position.z) / camera_movement.s_default_speed));
            // The time is camera travel divided by default speed: camera z 1200, start z 200 and
            // speed 10 give 100. Speeds of 0.1 or below give 0 to avoid dividing by zero.
            Analytics.PostMissionEventGroupBy("GameOver", time, 10, true, true);
        }

        if (_reason == GameFinishedReason.GFR_ARCADE_VICTORY)
        {
            // Event 'Get_Mission_Coins'
            Analytics.PostMissionEvent("Get_Mission_Coins", "RT_VICTORY_COINS", PlayerInventory.s_game_collected_coins);

            // Event 'Get_Mission_Gems'
            Analytics.PostMissionEvent("Get_Mission_Gems", "RT_VICTORY_GEMS", PlayerInventory.s_game_collected_gems);
        }

        if (_reason == GameFinishedReason.GFR_ARCADE_VICTORY)
        {
            if (Achievements.s_event_playing)
            {
                MissionPartData mission_part = null;
                // The walk stops one short of the end, so only parts that have a successor can
                // match. Finishing the last part leaves mission_part null.
                if (Achievements.s_event_playing.mission_part_list != null)
                {
                    MissionPartData current = Missions.GetActiveMissionPartData();
                    for (i = 0; i < Achievements.s_event_playing.mission_part_list.Length - 1; i++)
                    {
                        if (Achievements.s_event_playing.mission_part_list[i] == current)
                        {
                            mission_part = Achievements.s_event_playing.mission_part_list[i + 1];
                            break;
                        }
                    }
                }
                else
                {
                    // Without an explicit part list, the next part comes from the mission order at
                    // the current difficulty.
                    mission_part = Missions.GetNextMissionPart( new MissionPart(Missions.s_mission_id, Missions.s_mission_part, s_difficulty) );
                }

				// If a following part exists, it is unlocked and loaded directly, and the method
				// returns before the event is cleared, so the event goes on.
				if( mission_part != null )
				{
					mission_part.mission_part.ArcadeUnlockAndPrepareForLoading();
					Missions.LoadPreparedMission();
					
	                return;
				}
				
                // Finishing an event's final part is recorded as a game over, counted as
                // completed, and continues down the menu path.
                _reason = GameFinishedReason.GFR_GAME_OVER;
                s_game_finished_reason = _reason;
                Analytics.OnMissionCompleted();
            }
        }

        // The finished event's details are passed to the victory screen before the playing event
        // is cleared.
        if (Achievements.s_event_playing != null)
            GuiVictory.s_played_event = new PlayedEventInfo(Achievements.s_event_playing);
        Achievements.s_event_playing = null;

        Analytics.OnGetMissionCoins(PlayerInventory.s_game_collected_coins);
        Analytics.OnGetMissionGems(PlayerInventory.s_game_collected_gems);

        // The credits show only once: on a non-event victory of the last campaign part, while the
        // cloud flag game_completed is still 0.
        if (GuiVictory.s_played_event == null && 
            _reason == GameFinishedReason.GFR_ARCADE_VICTORY &&
            Missions.s_last_campaign_mission.IsEqualTo(Missions.s_mission_id, Missions.s_mission_part, 0) &&
            CloudPrefsWrapper.GetInt("game_completed", 0) == 0)
        {
            // Show credit after first game completion of Arcade mission parts

            CloudPrefsWrapper.SetInt("game_completed", 1);
        
            // The credits scene is told to show the victory screen and is loaded through the empty
            // scene.
            GuiCredits.s_show_victory_screen = true;
			GuiEmptyScene.LoadEmptySceneThenLevel("AirAttack_2_x_Credits");
        }
        else
        {
            Missions.LoadMainMenu();
        }
    }
    //---------------------------------------------------------------------
    public virtual void MissionVictory( float _bonus_delay, Transform _bonus_transform, bool _spawn_bonus, float _victory_delay )
    {
        // Later calls are ignored while this instance's victory sequence has started; the flag is
        // never cleared here.
        if (m_inside_mission_victory_cr)
            return;

        m_inside_mission_victory_cr = true;

        StartCoroutine(MissionVictoryCR( _bonus_delay, _bonus_transform, _spawn_bonus, _victory_delay ));
    }
    //---------------------------------------------------------------------
    IEnumerator MissionVictoryCR( float _bonus_delay, Transform _bonus_transform, bool _spawn_bonus, float _victory_delay )
    {
        // With a bonus delay of 1 and a victory delay of 3, the sequence waits 1 s, spawns the
        // boss bonus, and waits 2 more seconds. If the victory delay is shorter than the bonus
        // delay, the second wait becomes 0.
        yield return new WaitForSeconds(_bonus_delay);

        if( _spawn_bonus && BonusManager.s_instance )
        	StartCoroutine(BonusManager.s_instance.SpawnBossBonus(_bonus_transform == null ? null : _bonus_transform.gameObject));
        
        yield return new WaitForSeconds( Mathf.Max( _victory_delay - _bonus_delay, 0.0f ) );
     
        Debug.Log("Victory " + Missions.s_mission_id + "-" + Missions.s_mission_part + " " + GetDifficultyModulo());

		// The ending is applied only when the main menu has been initialised. An active survival
		// level starts its next round, unless the event plays in one-pass mode, in which case the
		// game ends as game over.
		if (gui_main_menu.s_initialized)
		{
			if (IsSurvival() && GameplaySurvival.s_instance && GameplaySurvival.s_instance.gameObject.activeSelf)
			{
				if (Achievements.HasPlayingEventFlag( EventFlag.EF_ONE_PASS ))
				{
					GameFinished( GameFinishedReason.GFR_GAME_OVER );
				}
				else
				{
					GameplaySurvival.s_instance.OnLevelWin();
				}
			}
			else
			{
                GameFinished(GameFinishedReason.GFR_ARCADE_VICTORY);
			}
		}
    }
    //---------------------------------------------------------------------
    public static bool IsInsideMissionVictory()
    {
        // This is false when no instance is alive.
        return s_instance && s_instance.m_inside_mission_victory_cr;
    }
    //---------------------------------------------------------------------
    public virtual void UpdateChallengeCallback( ChallengeDBO _challenge )
	{
	}
    //---------------------------------------------------------------------
    public static void OnGameStartedFromMainMenu()
    {
        // The inventory is prepared for the run, damage handling is reinitialised, and the static
        // player is deactivated before the mission scene loads.
        PlayerInventory.OnGameStarted();
        // The mission's own counts (kills, stars) start anew; the global ones go on.
        Stats.GetLevelStats().ClearStats();
        DamageManager.Init();
        DeactivateStaticPlayer();
    }
    //---------------------------------------------------------------------
	public static bool IsShopAllowed()
	{
		return true;
	}
	//---------------------------------------------------------------------
	public static bool HasFullGame()
	{
		return true;
	}
	//---------------------------------------------------------------------
	public static bool HasHalfCoins()
	{
		// Coin rewards are halved unless the persistent double-coins reward is owned.
		return !Reward.HasPersistentReward( RewardType.RT_DOUBLE_COINS );
	}
	//---------------------------------------------------------------------
	public static bool HasAds()
	{
		return false;
	}
    //---------------------------------------------------------------------
	public static void DetectDevices()
	{
        // The model name is lowercased so the substring tests below ignore case.
        string device = SystemInfo.deviceModel.ToLower();
        // Positive TV detection selects TV controls and returns, before any model-name test.
        s_android_tv = PlatformUtils.DetectAndroidTV();
        if (s_android_tv)
        {
            InputMy.s_controller_type = ControllerType.CT_ANDROID_TV;
            InputMy.s_keys_or_gamepad = true;
            InputMy.s_controller_confirmed = true;

            return;
        }

        // The checks run in order: the first two substrings set s_nvidia_shield with a gamepad
        // controller type. Otherwise "tv", "box" or no touch support is treated as a TV. Only the
        // remaining devices scan for joysticks.
        if (device.IndexOf("nvidia") != -1 || device.IndexOf("shield") != -1)
        {
            s_nvidia_shield = true;
            InputMy.s_controller_type = ControllerType.CT_XBOX360;
            InputMy.s_keys_or_gamepad = true;
            InputMy.s_controller_confirmed = true;
        }
        else if (device.IndexOf("tv") != -1 || device.IndexOf("box") != -1 || Input.touchSupported == false)
        {
            s_android_tv = true;
            InputMy.s_controller_type = ControllerType.CT_ANDROID_TV;
            InputMy.s_keys_or_gamepad = true;
            InputMy.s_controller_confirmed = true;
        }
        else
            InputMy.DetectJoysticks();
    }
    //---------------------------------------------------------------------
    public static bool IsLandscapePrefered()
    {
        // Landscape is preferred on any device flagged above, or whenever a controller type has
        // been set.
        return (s_nvidia_shield || s_android_tv || InputMy.s_controller_type != ControllerType.CT_NONE) ? true : false;
    }
    //---------------------------------------------------------------------
	public static int GetScoreArcadeMissionLast()
	{
		// These accessors cast the obscured fields to plain int for callers.
		return (int)s_score_arcade_mission_last;
	}
	//---------------------------------------------------------------------
	public static int GetScoreArcadeSum()
	{
		return (int)s_score_arcade_sum;
	}
	//---------------------------------------------------------------------
	public static int GetScoreSurvivalMax()
	{
		return ( int )s_score_survival_max;
	}
	//---------------------------------------------------------------------
	public static int GetScoreSurvivalLast()
	{
		return (int)s_score_survival_last;
	}
	//---------------------------------------------------------------------
	public static int GetPlayerScore()
	{
		return ( int )s_player_score;
	}
	//---------------------------------------------------------------------
	public static int GetMissionScore()
	{
		return ( int )s_mission_score;
	}
	//---------------------------------------------------------------------
	public static int GetMaxDistanceSurvival()
	{
		return (int)s_max_distance_survival;
	}
	//---------------------------------------------------------------------
	public static int GetLastDistanceSurvival()
	{
		return (int)s_last_distance_survival;
	}
	//---------------------------------------------------------------------
	public static int GetTraveledDistance()
	{
		return (int)s_traveled_distance;
	}
	//---------------------------------------------------------------------
	public static void ClearScoreAndDistance()
	{
		// Only the run score and distance are reset; the mission score and the saved survival
		// records stay as they are.
		s_player_score = 0;
		s_traveled_distance = 0;
	}
}
