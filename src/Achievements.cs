/*
 * Keeps the game's achievements in static arrays built from the Achievement components under one
 * persistent object, grouped by their parent's name and then loaded from saved state. Awake keeps
 * the first instance as the singleton and destroys later copies, and InitAchievements fills the
 * arrays. PrepareAchievementsForCurrentMission then picks the mission and global entries a level
 * can complete, and the CheckAchievementsInGame coroutine tests one of them per frame against
 * global or level stats. The event list is rebuilt from EventManager data, and s_event_playing
 * receives enemy spawn and kill counts while an event is played. Other methods clear prefs, reset
 * or complete everything in debug builds and total campaign scores.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class Achievements : MonoBehaviour
{
	/// <summary>
	/// Children for which CompareParentName("Global") holds, sorted case-insensitively by object
	/// name.
	/// </summary>
	public static AchievementEx[] s_global_achievements;
	/// <summary>
	/// Children whose parent matches none of Global, Missions or Events, sorted by name.
	/// </summary>
	public static Achievement[] s_goals;
	/// <summary>
	/// Also acts as the "initialized" mark: Awake and GetAchievementsForMission test it for null
	/// before use.
	/// </summary>
	public static Achievement[] s_missions_achievements;
	/// <summary>
	/// Starts as the children under Events in child order, with no sorting; CreateEventsListFromDB
	/// replaces it with objects built from event data.
	/// </summary>
	public static Achievement[] s_events_achievements;
	public static Achievements s_instance;
	/// <summary>
	/// The event achievement being played, or null for none; enemy stats and the event queries go
	/// to it, and CreateEventsListFromDB re-points it at the rebuilt entry with the same
	/// identifier.
	/// </summary>
	public static AchievementEx s_event_playing;
	/// <summary>
	/// Achievements tested during the current level; null when none apply, which ends
	/// CheckAchievementsInGame at once and makes CheckAchievementForBomb return false.
	/// </summary>
	private Achievement[] m_level_achs;
	public static bool s_authentication_called;
	
	/// <summary>
	/// Ordinal, case-insensitive compare of GameObject names, so "ACH_b" ties with "ach_B" and
	/// "a10" sorts before "a2", because '1' comes before '2'.
	/// </summary>
	public static int AchievementNameComparer(Achievement trA, Achievement trB)
	{
		return string.Compare(trA.gameObject.name, trB.gameObject.name, StringComparison.OrdinalIgnoreCase);
	}
	
	public virtual void Awake()
	{
		// A second instance, for example from reloading a scene that holds one, destroys its whole
		// GameObject so only the first survives.
		if (((s_instance as UnityEngine.Object) != null))
		{
			UnityEngine.Object.Destroy(gameObject);
		}
		else
		{
			UnityEngine.Object.DontDestroyOnLoad(gameObject);
			s_instance = this;
			// The arrays are static, so a later instance skips initialization once they exist; the
			// s_use_achievements flag must also be set.
			if (RuntimeServices.EqualityOperator(s_missions_achievements, null) && globals.s_use_achievements)
			{
				InitAchievements();
			}
			// Refreshes an existing achievements GUI so it shows the state just loaded.
			if (((GuiAchievements.s_instance as UnityEngine.Object) != null))
			{
				GuiAchievements.s_instance.UpdateGui();
			}
		}
	}
	
	public virtual void InitAchievements()
	{
		// Passing false leaves out inactive children; Unity's GetComponentsInChildren also returns
		// components on this object itself.
		var achievements = gameObject.GetComponentsInChildren<Achievement>(false);
		if (achievements != null && achievements.Length > 0)
		{
			var mission_achs = new List<Achievement>();
			var global_achs = new List<AchievementEx>();
			var event_achs = new List<Achievement>();
			var goals = new List<Achievement>();
			for (int i = 0; i < achievements.Length; i++)
			{
				// The first parent name that matches wins, checked in the order Global, Missions,
				// Events. Each entry's type is stamped here so later code can tell the groups
				// apart.
				if (achievements[i].CompareParentName("Global"))
				{
					achievements[i].achievement_type = eAchievementType.AT_GLOBAL;
					global_achs.Add(achievements[i] as AchievementEx);
				}
				else if (achievements[i].CompareParentName("Missions"))
				{
					achievements[i].achievement_type = eAchievementType.AT_MISSION;
					mission_achs.Add(achievements[i]);
				}
				else if (achievements[i].CompareParentName("Events"))
				{
					achievements[i].achievement_type = eAchievementType.AT_EVENT;
					event_achs.Add(achievements[i]);
				}
				else
				{
					achievements[i].achievement_type = eAchievementType.AT_SCORE_MP_GOAL;
					goals.Add(achievements[i]);
				}
			}
			// Event achievements are not sorted and keep the order in which the children were
			// found.
			mission_achs.Sort(AchievementNameComparer);
			global_achs.Sort(AchievementNameComparer);
			goals.Sort(AchievementNameComparer);
			s_global_achievements = global_achs.ToArray();
			s_missions_achievements = mission_achs.ToArray();
			s_goals = goals.ToArray();
			s_events_achievements = event_achs.ToArray();
			mission_achs = null;
			global_achs = null;
			goals = null;
			event_achs = null;
			// When globals.s_apple_demo is set, saved state is not loaded and every achievement
			// keeps the values it was created with.
			if (!globals.s_apple_demo)
			{
				LoadAchievements();
			}
		}
		achievements = null;
	}
	
	/// <summary>
	/// Endless coroutine that tests one achievement per frame: with five level achievements, each
	/// one is checked every fifth frame. It yields even for done entries or while paused, so the
	/// rate stays fixed. It ends at once if nothing was prepared when it starts.
	/// </summary>
	public virtual IEnumerator CheckAchievementsInGame()
	{
		if (m_level_achs == null)
		{
			yield break;
		}
		while (true)
		{
			for (int i = 0; i < m_level_achs.Length; i++)
			{
				Achievement ach = m_level_achs[i];
				// The done and pause tests run first, so skipped entries cost no stats work.
				// CheckAchievement runs the stats test and reports whether the entry is now done.
				if (!ach.done && !player_controller.s_paused && CheckAchievement(ach, false))
				{
					// The HUD popup runs as its own coroutine. CompleteAchievement gets true here,
					// while the debug CompleteAllAchievements passes false.
					StartCoroutine_Auto(GuiHud.s_instance.ShowAchievement(ach));
					ach.CompleteAchievement(true);
				}
				yield return null;
			}
		}
	}
	
	/// <summary>
	/// Returns true at the first not-done achievement of the current game mode whose stats test
	/// passes for this enemy type. Entries with no mission use global stats, and entries for the
	/// current mission use level stats. Nothing is marked complete here.
	/// </summary>
	public virtual bool CheckAchievementForBomb(eEnemyType _enemy_type)
	{
		if (m_level_achs == null)
		{
			return false;
		}
		Achievement ach = null;
		for (int i = 0; i < m_level_achs.Length; i++)
		{
			ach = m_level_achs[i];
			if (!ach.done && (int)ach.game_mode == globals.s_game_mode)
			{
				if (ach.mission_id == MissionId.NONE)
				{
					if (Stats.GetGlobalStats().CheckAchievementForBomb(ach, _enemy_type))
					{
						return true;
					}
					continue;
				}
				else if (ach.IsForCurrentMission() && Stats.GetLevelStats().CheckAchievementForBomb(ach, _enemy_type))
				{
					return true;
				}
			}
		}
		return false;
	}
	
	/// <summary>
	/// Must run after InitAchievements and before CheckAchievementsInGame starts. The result lists
	/// the matching mission achievements first and global ones after; an empty result is stored as
	/// null.
	/// </summary>
	public virtual void PrepareAchievementsForCurrentMission()
	{
		var mission_achs = new List<Achievement>();
		AddCurrentMissionAchievements(s_missions_achievements, mission_achs);
		AddCurrentMissionAchievements(s_global_achievements, mission_achs);
		if (mission_achs != null && mission_achs.Count > 0)
		{
			m_level_achs = mission_achs.ToArray();
		}
		else
		{
			m_level_achs = null;
		}
	}
	
	/// <summary>
	/// Adds entries in list order when they belong to the current mission or have no mission at
	/// all; a null list adds nothing.
	/// </summary>
	private void AddCurrentMissionAchievements(Achievement[] _achievement_list, List<Achievement> _achs_found_list)
	{
		Achievement ach = null;
		if (_achievement_list != null)
		{
			for (int i = 0; i < _achievement_list.Length; i++)
			{
				ach = _achievement_list[i];
				if (ach.IsForCurrentMission() || ach.mission_id == MissionId.NONE)
				{
					_achs_found_list.Add(ach);
				}
			}
		}
	}
	
	/// <summary>
	/// Matches only the mission list, through IsMissionEqualTo on id, part, difficulty and mode. It
	/// returns null, never an empty array, when the arrays are not built or nothing matches.
	/// </summary>
	public static Achievement[] GetAchievementsForMission(MissionId _mission_id, int _mission_part, eDifficulty _difficulty, eGameMode _game_mode)
	{
		if (RuntimeServices.EqualityOperator(s_missions_achievements, null))
		{
			return null;
		}
		var mission_achs = new List<Achievement>();
		Achievement ach = null;
		for (int i = 0; i < s_missions_achievements.Length; i++)
		{
			ach = s_missions_achievements[i];
			if (ach.IsMissionEqualTo(_mission_id, _mission_part, _difficulty, _game_mode))
			{
				mission_achs.Add(ach);
			}
		}
		return (mission_achs != null && mission_achs.Count > 0) ? mission_achs.ToArray() : null;
	}
	
	/// <summary>
	/// Returns 0 before the arrays are built.
	/// </summary>
	public static int GetCompletedMissionAchievementsCount()
	{
		var num = 0;
		if (!RuntimeServices.EqualityOperator(s_missions_achievements, null))
		{
			for (int i = 0; i < s_missions_achievements.Length; i++)
			{
				if (s_missions_achievements[i].done)
				{
					num++;
				}
			}
		}
		return num;
	}
	
	/// <summary>
	/// Returns false without any stats work when the entry is already done or belongs to another
	/// game mode. Entries for some other mission are not tested and return their done flag, which
	/// is false at that point. The result is the done flag after the stats call, so it becomes true
	/// only if that call sets it.
	/// </summary>
	public static bool CheckAchievement(Achievement ach, bool _calc_percentage)
	{
		if (ach.done || (int)ach.game_mode != globals.s_game_mode)
		{
			return false;
		}
		if (ach.mission_id == MissionId.NONE)
		{
			Stats.GetGlobalStats().CheckAchievement(ach, _calc_percentage);
		}
		else if (ach.IsForCurrentMission())
		{
			Stats.GetLevelStats().CheckAchievement(ach, _calc_percentage);
		}
		return ach.done;
	}
	
	public static bool AuthenticateLocalPlayer()
	{
		return false;
	}
	
	public static bool IsGameCenterActive()
	{
		return false;
	}
	
	/// <summary>
	/// A survival run's score (globals.SaveSurvivalScore): the Survival board keeps the best one in
	/// ScorePrefs, which SocialEx uploads, and the challenge page offers the last one, kept under the
	/// player's id; in a mission the menu's player object is gone, and the id is the one the device keeps.
	/// </summary>
	public static void ReportScore(int score)
	{
		VelvoNia.Wrappers.ScorePrefs.SetInt(VelvoNia.Helpers.ScoreTypes.Survival, score);
		string id = VelvoNia.GlobalEx.player != null ? VelvoNia.GlobalEx.player.ID : CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetString("player_id");
		// The key joins the id, "_last_score_" and the score type's string form, so each player id
		// has its own slot.
		CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt(id + "_last_score_" + VelvoNia.Helpers.ScoreTypes.Survival, score);
	}
	
	public static void ReportTestScores()
	{
	}
	
	/// <summary>
	/// Called as the main menu starts, so after every mission: the Campaign board's score is the
	/// sum of the best scores of the campaign's parts (each mission's part 1 on each tier).
	/// </summary>
	public static void ReportScoresCached()
	{
		int campaign = 0;
		// Three tiers, d from 0 to 2. With two non-survival missions whose part-1 bests are 100
		// and 50 on tier 0 and 0 on the others, the total is 150.
		for (int d = 0; d < 3; d++)
			for (int i = 0; i < Missions.s_mission_list.Length; i++)
				if (!Missions.IsSurvivalMission(Missions.s_mission_list[i].mission_id))
					campaign += Missions.GetMissionPartData(Missions.s_mission_list[i].mission_id, 1, d).GetScore();
		// A zero total writes nothing, so any campaign value stored earlier stays.
		if (campaign > 0)
			VelvoNia.Wrappers.ScorePrefs.SetInt(VelvoNia.Helpers.ScoreTypes.Campaign, campaign);
	}
	
	public static void ReportAchievementsCached()
	{
	}
	
	/// <summary>
	/// Removes the pending-report flag; category "x" gives the key "score_need_report_x". The
	/// Coerce calls only convert the pieces to strings.
	/// </summary>
	public virtual void reportScoreFinished(string _category)
	{
		PlayerPrefs.DeleteKey(RuntimeServices.Coerce((RuntimeServices.Coerce("score_need_report_", typeof(string)) as string) + RuntimeServices.Coerce(_category, typeof(string)), typeof(string)) as string);
	}
	
	/// <summary>
	/// Same as reportScoreFinished, with the "ach_need_report_" prefix and the achievement
	/// identifier.
	/// </summary>
	public virtual void reportAchievementFinished(string _identifier)
	{
		PlayerPrefs.DeleteKey(RuntimeServices.Coerce((RuntimeServices.Coerce("ach_need_report_", typeof(string)) as string) + RuntimeServices.Coerce(_identifier, typeof(string)), typeof(string)) as string);
	}
	
	public static void ClearAllScores()
	{
		PlayerPrefs.DeleteKey("PlayerName");
		// Visits 2 × 3 total-score ids, and for each pair every mission index from 0 to
		// s_last_missions_ix inclusive. With s_last_missions_ix at 9 that is 60 mission pairs,
		// each losing a kill-percentage key and a score key.
		for (int i = 0; i < 2; i++)
		{
			for (int j = 0; j < 3; j++)
			{
				PlayerPrefs.DeleteKey(RuntimeServices.Coerce("score_need_report_" + globals.GetTotalScoreID(i, j), typeof(string)) as string);
				PlayerPrefs.DeleteKey(globals.GetTotalScoreID(i, j));
				for (int k = 0; k <= globals.s_last_missions_ix; k++)
				{
					PlayerPrefs.DeleteKey(globals.GetKillPercentageID(k, i, j));
					PlayerPrefs.DeleteKey(globals.GetScoreID(k, i, j));
				}
			}
		}
		PlayerPrefs.DeleteKey("total_highest_score");
	}
	
	/// <summary>
	/// Calls LoadState on all four groups and skips any group still null.
	/// </summary>
	public static void LoadAchievements()
	{
		if (s_global_achievements != null)
		{
			for (int i = 0; i < s_global_achievements.Length; i++)
			{
				s_global_achievements[i].LoadState();
			}
		}
		if (s_missions_achievements != null)
		{
			for (int i = 0; i < s_missions_achievements.Length; i++)
			{
				s_missions_achievements[i].LoadState();
			}
		}
		if (s_goals != null)
		{
			for (int i = 0; i < s_goals.Length; i++)
			{
				s_goals[i].LoadState();
			}
		}
		if (s_events_achievements != null)
		{
			for (int i = 0; i < s_events_achievements.Length; i++)
			{
				s_events_achievements[i].LoadState();
			}
		}
	}
	
	/// <summary>
	/// Sums done-but-unclaimed rewards over the global achievements only and sets that as the
	/// achievement badge count. It needs InitAchievements to have run, since it reads
	/// s_global_achievements without a null test.
	/// </summary>
	public static void UpdateAchNotifNumber()
	{
		if (VelvoNia.Wrappers.NotificationsWrapper.Instance == null)
		{
			return;
		}
		var num = 0;
		for (int i = 0; i < s_global_achievements.Length; i++)
		{
			var ach = s_global_achievements[i];
			num += ach.GetDoneNotClaimedRewardsCount();
		}
		VelvoNia.Wrappers.NotificationsWrapper.Instance.SetNotificationsCount(VelvoNia.Wrappers.GameNotificationType.Achievement, num);
		VelvoNia.Wrappers.NotificationsWrapper.Instance.AchievementsLoaded();
	}
	
	public static void ClearAllAchievements()
	{
		// Acts only when both the debug and the achievements flags are set.
		if (!globals.s_debug || !globals.s_use_achievements)
		{
			return;
		}
		// Resets done and deletes each "ach" + identifier key. Global entries also clear their
		// reward claims, and event achievements are left as they are.
		if (s_global_achievements != null)
		{
			for (int i = 0; i < s_global_achievements.Length; i++)
			{
				s_global_achievements[i].done = false;
				s_global_achievements[i].debugClearRewardClaim();
				PlayerPrefs.DeleteKey(RuntimeServices.Coerce("ach" + s_global_achievements[i].GetIdentifier(), typeof(string)) as string);
			}
		}
		if (s_missions_achievements != null)
		{
			for (int i = 0; i < s_missions_achievements.Length; i++)
			{
				s_missions_achievements[i].done = false;
				PlayerPrefs.DeleteKey(RuntimeServices.Coerce("ach" + s_missions_achievements[i].GetIdentifier(), typeof(string)) as string);
			}
		}
		if (s_goals != null)
		{
			for (int i = 0; i < s_goals.Length; i++)
			{
				s_goals[i].done = false;
				PlayerPrefs.DeleteKey(RuntimeServices.Coerce("ach" + s_goals[i].GetIdentifier(), typeof(string)) as string);
			}
		}
	}
	
	/// <summary>
	/// Gated by the same two flags as ClearAllAchievements; it sets done before calling
	/// CompleteAchievement(false) on each global, mission and goal entry.
	/// </summary>
	public static void CompleteAllAchievements()
	{
		if (!globals.s_debug || !globals.s_use_achievements)
		{
			return;
		}
		if (s_global_achievements != null)
		{
			for (int i = 0; i < s_global_achievements.Length; i++)
			{
				s_global_achievements[i].done = true;
				s_global_achievements[i].CompleteAchievement(false);
			}
		}
		if (s_missions_achievements != null)
		{
			for (int i = 0; i < s_missions_achievements.Length; i++)
			{
				s_missions_achievements[i].done = true;
				s_missions_achievements[i].CompleteAchievement(false);
			}
		}
		if (s_goals != null)
		{
			for (int i = 0; i < s_goals.Length; i++)
			{
				s_goals[i].done = true;
				s_goals[i].CompleteAchievement(false);
			}
		}
	}
	
	public virtual void CompleteAllAchievementsTest()
	{
		UnityEngine.MonoBehaviour.print("CompleteAllAchievementsTest");
		CompleteAllAchievements();
	}
	
	public virtual void ClearAllAchievementsTest()
	{
		UnityEngine.MonoBehaviour.print("ClearAllAchievementsTest");
		ClearAllAchievements();
	}
	
	/// <summary>
	/// Does nothing when EventsToShow is empty or no entry converts. Otherwise it destroys the old
	/// event objects and stores the new ones. The playing event is kept by identifier: its id is
	/// saved first, the reference is cleared, and it is matched again after LoadState, staying null
	/// if no rebuilt event has that id.
	/// </summary>
	public virtual void CreateEventsListFromDB()
	{
		var events_dbo_list = VelvoNia.Objects.EventManager.EventsToShow;
		if (events_dbo_list == null || events_dbo_list.Count == 0)
		{
			return;
		}
		var events_ach_list = new List<Achievement>();
		var num = 0;
		for (; num < events_dbo_list.Count;)
		{
			// Entries for which CreateEventFromDBO returns null are skipped.
			var event_achievement = AchievementEx.CreateEventFromDBO(events_dbo_list[num]);
			if (((event_achievement as UnityEngine.Object) != null))
			{
				events_ach_list.Add(event_achievement);
			}
			num++;
		}
		if (events_ach_list.Count != 0)
		{
			var playing_event_id = !((s_event_playing as UnityEngine.Object) != null) ? string.Empty : s_event_playing.GetIdentifier();
			s_event_playing = null;
			for (int i = 0; s_events_achievements != null && i < s_events_achievements.Length; i++)
			{
				if (((s_events_achievements[i] as UnityEngine.Object) != null))
				{
					UnityEngine.Object.Destroy(s_events_achievements[i].gameObject);
				}
			}
			s_events_achievements = events_ach_list.ToArray();
			for (int i = 0; i < s_events_achievements.Length; i++)
			{
				s_events_achievements[i].LoadState();
				if (s_events_achievements[i].GetIdentifier() == playing_event_id)
				{
					s_event_playing = s_events_achievements[i] as AchievementEx;
				}
			}
		}
	}
	
	/// <summary>
	/// Counts are dropped when no event is playing.
	/// </summary>
	public static void StatsEnemyKilled(eEnemyType _enemy_type)
	{
		if (((s_event_playing as UnityEngine.Object) != null))
		{
			s_event_playing.StatsEnemyKilled(_enemy_type);
		}
	}
	
	public static void StatsEnemySpawned(eEnemyType _enemy_type)
	{
		if (((s_event_playing as UnityEngine.Object) != null))
		{
			s_event_playing.StatsEnemySpawned(_enemy_type);
		}
	}
	
	/// <summary>
	/// Saves every event achievement, but only those mission achievements whose mission id is
	/// SURVIVAL_JAPAN_1.
	/// </summary>
	public static void SaveStats()
	{
		if (s_events_achievements != null)
		{
			for (int i = 0; i < s_events_achievements.Length; i++)
			{
				s_events_achievements[i].SaveState();
			}
		}
		if (s_missions_achievements != null)
		{
			for (int i = 0; i < s_missions_achievements.Length; i++)
			{
				if (s_missions_achievements[i].mission_id == MissionId.SURVIVAL_JAPAN_1)
				{
					s_missions_achievements[i].SaveState();
				}
			}
		}
	}
	
	public static bool EventAirplaneSpecific()
	{
		// True only while an event plays and names an airplane type other than PPT_NONE.
		return (((s_event_playing as UnityEngine.Object) != null && s_event_playing.airplane_type != PlayerPlaneType.PPT_NONE)) ? true : false;
	}
	
	public static bool HasPlayingEventFlag(EventFlag _event_flag)
	{
		return ((s_event_playing as UnityEngine.Object) != null && s_event_playing.HasEventFlag(_event_flag));
	}
	
	public static MissionPartData GetPlayingEventMissionPartData()
	{
		// Null when no event plays; otherwise the event's data for the current mission id, part
		// and difficulty.
		return ((s_event_playing as UnityEngine.Object) == null) ? null : s_event_playing.GetMissionPartData(Missions.s_mission_id, Missions.s_mission_part, globals.s_difficulty);
	}
	
	public virtual void Main()
	{
	}
}
