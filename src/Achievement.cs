/*
 * Base component for one achievement. It holds a goal set in the inspector: mission, difficulty,
 * mode, enemy, weapon, plane, a threshold and how to compare against it. CheckAchievement decides
 * completion from the values passed to it, and the done and reward-claimed flags are persisted
 * under keys built from GetIdentifier. Changing the identifier or the object name therefore leaves
 * earlier saved flags unreachable. Most progress and reward members return zero or null here, and
 * subclasses override them.
 */
using System;
using UnityEngine;

[Serializable]
public class Achievement : MonoBehaviour
{
	public MissionId mission_id = MissionId.NONE;
	public int mission_part = 1;
	public eDifficulty mission_difficulty = eDifficulty.EASY;
	public eGameMode game_mode = eGameMode.GM_ARCADE;
	public string short_name = string.Empty;
	public string text_1 = string.Empty;
	public string text_2 = string.Empty;
	public string text_1_long = string.Empty;
	public string text_2_long = string.Empty;
	public string identifier = string.Empty;
	public string gpgs_identifier = string.Empty;
	public int condition_count;
	public eEnemyType enemy_type = eEnemyType.ENEMY;
	public eSpecialWeaponType weapon_type = eSpecialWeaponType.SW_NONE;
	public PlayerPlaneType airplane_type = PlayerPlaneType.PPT_NONE;
	public eAchievementCalcType calc_type = eAchievementCalcType.AC_NORMAL;
	public Texture icon;
	public int points = 10;

	[NonSerialized]
	public int percentage;
	[NonSerialized]
	public eAchievementType achievement_type = eAchievementType.AT_SCORE_MP_GOAL;
	[NonSerialized]
	public bool done;
	
	/// <summary>
	/// Saved and loaded together with done under its own key.
	/// </summary>
	protected bool m_claimed_reward;

	/// <summary>
	/// Uses the explicit identifier when one is set. Otherwise it drops the first five characters
	/// of the GameObject name, so "abcdeWin" gives "Win", and a name of five or fewer characters
	/// gives an empty string.
	/// </summary>
	public virtual string GetIdentifier() => !string.IsNullOrEmpty(identifier) ? identifier : !(string.IsNullOrEmpty(gameObject.name) || gameObject.name.Length <= 5) ? gameObject.name.Substring(5) : string.Empty;
	public virtual string GetPlatformIdentifier() => gpgs_identifier;
	public virtual string GetFacebookIdentifier() => GetIdentifier();

	public virtual bool IsMissionEqualTo(MissionId _mission_id, int _mission_part, eDifficulty _difficulty, eGameMode _game_mode) => mission_id == _mission_id && mission_part == _mission_part && mission_difficulty == _difficulty && game_mode == _game_mode;

	/// <summary>
	/// Same test as IsMissionEqualTo, but against the running mission; difficulty goes through
	/// GetDifficultyModulo and the mode is compared as an int.
	/// </summary>
	public virtual bool IsForCurrentMission() => mission_id == Missions.s_mission_id && mission_part == Missions.s_mission_part && mission_difficulty == globals.GetDifficultyModulo() && (int)game_mode == globals.s_game_mode;

	public virtual void CompleteAchievement(bool show_info_text) {
		done = true;
		// Only mission-bound achievements count toward the MISSION_GOAL stat. Each is a star of its
		// mission (the map's stars), which the mission's end turns into XP (PlayerInventory.AddMissionXP).
		if(mission_id != MissionId.NONE) {
			Stats.AddStats(eEnemyType.MISSION_GOAL);
			Stats.AddStats(eEnemyType.STARS);
		}
		SaveState();
		Analytics.PostMissionEvent("Achievement", GetIdentifier(), 1);
	}

	public virtual void StatsEnemyKilled(eEnemyType _enemy_type) { }
	public virtual void StatsEnemySpawned(eEnemyType _enemy_type) { }

	public virtual void ClaimReward() {
		m_claimed_reward = true;
		SaveState();
	}
	
	public virtual bool CanClaimReward() => false;
	public virtual bool HasClaimedReward() => m_claimed_reward;

	public virtual void debugClearRewardClaim() {
		m_claimed_reward = false;
		SaveState();
	}

	/// <summary>
	/// Missing keys read as 0, so a never-saved achievement loads as not done and unclaimed.
	/// </summary>
	public virtual void LoadState() {
		done = VelvoNia.Wrappers.CloudPrefsWrapper.GetInt("ach" + GetIdentifier(), 0) != 0;
		m_claimed_reward = VelvoNia.Wrappers.CloudPrefsWrapper.GetInt("ach_claimed_reward" + GetIdentifier(), 0) != 0;
	}

	public virtual void SaveState() {
		VelvoNia.Wrappers.CloudPrefsWrapper.SetInt("ach" + GetIdentifier(), done ? 1 : 0);
		VelvoNia.Wrappers.CloudPrefsWrapper.SetInt("ach_claimed_reward" + GetIdentifier(), m_claimed_reward ? 1 : 0);
		// Every save flushes both flags to the device.
		VelvoNia.Wrappers.CloudPrefsWrapper.SaveItemsOnDevice();
	}

	public virtual void ClearStats() { }
	public virtual int GetCurrentAchievementProgress() => 0;
	/// <summary>
	/// Checks the parent, grandparent and great-grandparent only; each step is null-checked, so a
	/// shallow hierarchy returns false.
	/// </summary>
	public virtual bool CompareParentName(string _name) => transform.parent && transform.parent.gameObject.name == _name || transform.parent && transform.parent.parent && transform.parent.parent.gameObject.name == _name || transform.parent && transform.parent.parent && transform.parent.parent.parent && transform.parent.parent.parent.gameObject.name == _name;
	public virtual int GetConditionCount() => condition_count;

	/// <summary>
	/// Sets in-memory flags only; nothing is saved and done is never cleared here.
	/// </summary>
	public virtual void CheckAchievement(int _value, int _max_value) {
		if(calc_type == eAchievementCalcType.AC_NORMAL) {
			if(_value >= GetConditionCount()) {
				percentage = 100;
				done = true;
			}
		} else if(calc_type == eAchievementCalcType.AC_PERCENTAGE) {
			// Integer percentage: 7 of 20 gives 35, which meets a condition of 30. A zero maximum
			// is skipped to avoid division by zero.
			if (_max_value != 0 && 100 * _value / _max_value >= GetConditionCount()) {
				percentage = 100;
				done = true;
			}
		} else if(calc_type == eAchievementCalcType.AC_MAX && globals.IsInsideMissionVictory() && _value <= GetConditionCount() && (enemy_type != eEnemyType.PLAYER_HIT || !PlayerSpecialWeapon.s_player_invulnerable_weapon_used)) {
			percentage = 100;
			done = true;
		}
	}

	public virtual int GetAchievementProgress() => 0;
	public virtual int GetFirstRewardAmount() => 0;
	public virtual float GetProgressBarValue(int _progress) => 0;

	/// <summary>
	/// Done gives a full bar, and AC_MAX is all or nothing by the same ceiling rule. Other types
	/// show progress over condition_count, unclamped (3 of 12 gives 0.25), and a non-positive count
	/// gives 0.
	/// </summary>
	public virtual float GetMissionProgressBarValue() {
		float bar_value = 1f;
		if(!done) {
			if(calc_type == eAchievementCalcType.AC_MAX) {
				bar_value = Stats.GetLevelStats().GetAchievementProgress(this) <= condition_count && (enemy_type != eEnemyType.PLAYER_HIT || !PlayerSpecialWeapon.s_player_invulnerable_weapon_used) ? 1f : 0;
			} else
				bar_value = condition_count <= 0 ? 0 : 1f * Stats.GetLevelStats().GetAchievementProgress(this) / condition_count;
		}
		return bar_value;
	}
	
	public virtual RewardsPackage GetRewardsPackage() => null;
	public virtual RewardsPackage GetTopPlayersRewardsPackage() => null;
	
	public virtual void Main() { }
}
