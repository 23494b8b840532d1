/*
 * Extends the base achievement with server-driven events, global and survival-mission tracking,
 * and tiered rewards. CreateEventFromDBO turns a server record into an event on a new GameObject
 * and destroys it on any bad field; CreateEventDBOFromAchievement converts the other way. For
 * events, LoadState attaches a private Stats component that counts the kills and spawns forwarded
 * by StatsEnemyKilled and StatsEnemySpawned. SaveState then folds that count into m_progress,
 * which it never lowers. Reward queries compare each tier's condition with GetAchievementProgress,
 * whose source depends on achievement_type.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class AchievementEx : Achievement
{
	public RewardsPackage rewards = new RewardsPackage();

	[NonSerialized]
	public RewardsPackage rewards_top_players = new RewardsPackage();
	[NonSerialized]
	public MissionPartData[] mission_part_list;
	[NonSerialized]
	public string duration = string.Empty;
	[NonSerialized]
	public DateTime validFrom = DateTime.MinValue;
	[NonSerialized]
	public DateTime validTo = DateTime.MinValue;
	[NonSerialized]
	public string validFromText = string.Empty;
	[NonSerialized]
	public string validToText = string.Empty;
	[NonSerialized]
	public bool isActive = false;
	[NonSerialized]
	public bool isNew = false;
	[NonSerialized]
	public bool participating = false;
	[NonSerialized]
	public bool isFree = false;
	[NonSerialized]
	public string minVersion = string.Empty;
	
	/// <summary>
	/// Bit set built from the record's Flags: bit n is set for a flag whose value masked with 0x3F
	/// is n.
	/// </summary>
	private ulong event_flags = 0;
	/// <summary>
	/// Per-event kill and spawn counter, created in LoadState for AT_EVENT only; other types leave
	/// it null.
	/// </summary>
	private Stats m_stats;
	/// <summary>
	/// Last known progress, loaded from stored score or global stats and raised in SaveState.
	/// </summary>
	private int m_progress;
	
	[NonSerialized]
	private static string dateTimeFormat = "yyyy.MM.dd";
	
	public override void LoadState() {
		if(achievement_type == eAchievementType.AT_EVENT) {
			// Created once per object, so repeated loads reuse the same counter and its save
			// suffix.
			if(!m_stats) {
				m_stats = (Stats)gameObject.AddComponent(typeof(Stats));
				m_stats.InitStatsArrays();
				m_stats.SetSaveStateSufix("event_stats_" + GetIdentifier());
			}
			// Event progress is keyed by the bare identifier. Top-player rewards load with the
			// identifier plus "_top", so the two packages keep separate state.
			m_progress = VelvoNia.Wrappers.ScorePrefs.GetInt(GetIdentifier(), 0);
			if(rewards != null)
				rewards.LoadState(GetIdentifier());
			if(rewards_top_players != null)
				rewards_top_players.LoadState(GetIdentifier() + "_top");
		} else if(achievement_type == eAchievementType.AT_GLOBAL) {
			m_progress = Stats.GetGlobalStats().GetAchievementProgress(this);
			if(rewards != null)
				rewards.LoadState(GetIdentifier());
		} else if(achievement_type == eAchievementType.AT_MISSION && mission_id == MissionId.SURVIVAL_JAPAN_1) {
			m_progress = VelvoNia.Wrappers.ScorePrefs.GetInt(VelvoNia.Helpers.ScoreTypes.Enemy, 0);
			if(rewards != null)
				rewards.LoadState(GetIdentifier());
		}
		// Loads the done and claimed flags for every type, including types no branch above
		// matches.
		base.LoadState();
	}

	public override void SaveState() {
		if(m_stats) {
			// Taking the maximum keeps stored progress from falling when the live counter is
			// lower. The score is written only when it differs.
			m_progress = Mathf.Max(m_progress, m_stats.GetAchievementProgress(this));
			if(VelvoNia.Wrappers.ScorePrefs.GetInt(GetIdentifier(), 0) != m_progress)
				VelvoNia.Wrappers.ScorePrefs.SetInt(GetIdentifier(), m_progress);
		} else if(achievement_type == eAchievementType.AT_GLOBAL)
			m_progress = Mathf.Max(m_progress, Stats.GetGlobalStats().GetAchievementProgress(this));
		base.SaveState();
	}
	
	public override void StatsEnemyKilled(eEnemyType _enemy_type) {
		// When the event names a plane, kills made with any other active plane are not counted;
		// spawns below are counted regardless.
		if(airplane_type != PlayerPlaneType.PPT_NONE && airplane_type != player_controller.s_instance.GetActivePlaneModel().plane_type)
			return;
		if(m_stats)
			m_stats.StatsEnemyKilledInternal(_enemy_type);
	}
	
	
	public override void StatsEnemySpawned(eEnemyType _enemy_type) {
		if(m_stats)
			m_stats.StatsEnemySpawnedInternal(_enemy_type);
	}
	
	
	/// <summary>
	/// Stored progress: global stats for AT_GLOBAL, the saved Enemy score for the survival mission,
	/// otherwise m_progress as last loaded or saved.
	/// </summary>
	public override int GetAchievementProgress() => achievement_type != eAchievementType.AT_GLOBAL ? achievement_type == eAchievementType.AT_MISSION && mission_id == MissionId.SURVIVAL_JAPAN_1 ? VelvoNia.Wrappers.ScorePrefs.GetInt(VelvoNia.Helpers.ScoreTypes.Enemy, 0) : m_progress : Stats.GetGlobalStats().GetAchievementProgress(this);
	/// <summary>
	/// Live progress: the event counter if present, then global stats, then the current player
	/// score for the survival mission, else m_progress.
	/// </summary>
	public override int GetCurrentAchievementProgress() => !m_stats ? achievement_type != eAchievementType.AT_GLOBAL ? achievement_type == eAchievementType.AT_MISSION && mission_id == MissionId.SURVIVAL_JAPAN_1 ? globals.GetPlayerScore() : m_progress : Stats.GetGlobalStats().GetAchievementProgress(this) : m_stats.GetAchievementProgress(this);
	public virtual void SetParticipating(bool _participating) => participating = _participating;
	public virtual bool GetParticipating() => participating;
	public override void ClearStats() { if(m_stats) m_stats.ClearStats(); }

	/// <summary>
	/// Returns null at once when the record is null or Prizes, Goals or Enemy is empty.
	/// </summary>
	public static AchievementEx CreateEventFromDBO(VelvoNia.Objects.EventDBO _event_dbo) {
		AchievementEx achievement;
		if(_event_dbo == null || string.IsNullOrEmpty(_event_dbo.Prizes) || string.IsNullOrEmpty(_event_dbo.Goals) || string.IsNullOrEmpty(_event_dbo.Enemy))
			achievement = null;
		else {
			// The GameObject takes the event ID as its name. From here, every rejection destroys
			// it before returning null.
			GameObject _game_object = new GameObject(_event_dbo.ID);
			AchievementEx _achievement = (AchievementEx)_game_object.AddComponent(typeof(AchievementEx));
			_achievement.identifier = _event_dbo.ID;
			_achievement.short_name = _event_dbo.Name;
			_achievement.text_1 = _event_dbo.Description;
			_achievement.achievement_type = eAchievementType.AT_EVENT;
			_achievement.game_mode = !_event_dbo.survival ? eGameMode.GM_ARCADE : eGameMode.GM_SURVIVE;
			_achievement.duration = _event_dbo.Duration;
			_achievement.participating = _event_dbo.Participate;
			_achievement.rewards.rewards_list = Reward.DeserializeRewards(_event_dbo.Goals).ToArray();
			_achievement.rewards_top_players.rewards_list = Reward.DeserializeRewards(_event_dbo.Prizes).ToArray();
			_achievement.rewards_top_players.UseForScorePosition();
			_achievement.validFrom = _event_dbo.ValidFrom;
			_achievement.validTo = _event_dbo.ValidTo;
			// The texts hold the date in yyyy.MM.dd form, without time.
			_achievement.validFromText = string.Format("{0:" + dateTimeFormat + "}", _event_dbo.ValidFrom);
			_achievement.validToText = string.Format("{0:" + dateTimeFormat + "}", _event_dbo.ValidTo);
			_achievement.isActive = _event_dbo.Active;
			_achievement.isNew = _event_dbo.IsNew;
			_achievement.isFree = _event_dbo.IsFree;
			_achievement.minVersion = _event_dbo.MinVersion;
			if(_achievement.rewards.rewards_list == null || _achievement.rewards_top_players.rewards_list == null) {
				Destroy(_game_object);
				achievement = null;
			} else {
				// Enum names must match exactly. Airplane and Weapon get PPT_ and SW_ prefixes
				// first, so an Airplane of NONE maps to PPT_NONE.
				if(Enum.IsDefined(typeof(eEnemyType), _event_dbo.Enemy))
					_achievement.enemy_type = (eEnemyType)Enum.Parse(typeof(eEnemyType), _event_dbo.Enemy);
				else {
					Destroy(_game_object);
					achievement = null;
					return achievement;
				}
				if(Enum.IsDefined(typeof(PlayerPlaneType), "PPT_" + _event_dbo.Airplane))
					_achievement.airplane_type = (PlayerPlaneType)Enum.Parse(typeof(PlayerPlaneType), "PPT_" + _event_dbo.Airplane);
				else {
					Destroy(_game_object);
					achievement = null;
					return achievement;
				}
				if(Enum.IsDefined(typeof(eSpecialWeaponType), "SW_" + _event_dbo.Weapon))
					_achievement.weapon_type = (eSpecialWeaponType)Enum.Parse(typeof(eSpecialWeaponType), "SW_" + _event_dbo.Weapon);
				else {
					Destroy(_game_object);
					achievement = null;
					return achievement;
				}
				bool valid = true;
				if(string.IsNullOrEmpty(_event_dbo.Missions))
					valid = false;
				else {
					string[] missions = _event_dbo.Missions.Split(new char[]{","[0]});
					if(missions != null && missions.Length > 0) {
						MissionPartData first_mission_part = null;
						VelvoNia.Objects.GameDataItem serialized_settings = null;
						// When Settings is present, the first mission gets its own MissionPartData
						// on the event object, copied from the looked-up data and then overridden
						// from the parsed JSON. Later missions use the looked-up data as is.
						if(!string.IsNullOrEmpty(_event_dbo.Settings)) {
							first_mission_part = (MissionPartData)_game_object.AddComponent(typeof(MissionPartData));
							serialized_settings = new VelvoNia.Objects.GameDataItem();
							serialized_settings.Key = "parsed_mission_part_data"; 
							serialized_settings.Values = VelvoNia.Helpers.LanvoraJSON.dictionaryFromJson(_event_dbo.Settings);
						}
						List<MissionPartData> parts = new List<MissionPartData>();
						for(int i = 0; i < missions.Length; i++) {
							// Any mission name that does not resolve invalidates the whole event.
							MissionPartData mission_part_data = Missions.GetMissionPartData(missions[i]);
							if(mission_part_data) {
								if(i == 0 && first_mission_part != null && serialized_settings != null) {
									first_mission_part.AssignFrom(mission_part_data);
									first_mission_part.Deserialize(serialized_settings);
									parts.Add(first_mission_part);
								} else
									parts.Add(mission_part_data);
							} else {
								valid = false;
								break;
							}
						}
						if(valid)
							_achievement.mission_part_list = parts.ToArray();
					} else
						valid = false;
				}
				if(!valid) {
					Destroy(_game_object);
					achievement = null;
				} else {
					_achievement.event_flags = 0;
					if(!string.IsNullOrEmpty(_event_dbo.Flags)) {
						// Unknown or empty flag names are skipped instead of rejecting the event.
						string[] flags = _event_dbo.Flags.Split(new char[]{","[0]});
						if(flags != null && flags.Length > 0) {
							for(int i = 0; i < flags.Length; i++)
								if(!string.IsNullOrEmpty(flags[i]) && Enum.IsDefined(typeof(EventFlag), "EF_" + flags[i])) {
									int flag = (int)Enum.Parse(typeof(EventFlag), "EF_" + flags[i]);
									// The bit index is the flag value modulo 64, so value 3 sets
									// mask 8.
									_achievement.event_flags |= (ulong)((long)1 << (flag & 0x3F));
								}
						}
					}
					// Parents the event under the Achievements instance when one exists, else
					// leaves it at scene root.
					_game_object.transform.parent = !Achievements.s_instance ? null : Achievements.s_instance.transform;
					achievement = _achievement;
				}
			}
		}
		return achievement;
	}

	/// <summary>
	/// Only the fields set below are written. Settings, Flags, Participate, IsNew
	/// and survival keep EventDBO defaults.
	/// </summary>
	public static VelvoNia.Objects.EventDBO CreateEventDBOFromAchievement(AchievementEx _achievement) {
		VelvoNia.Objects.EventDBO result;
		// A null or destroyed achievement, or one missing either reward list, gives null.
		if(!_achievement)
			result = null;
		else if(_achievement.rewards_top_players.rewards_list == null || _achievement.rewards.rewards_list == null)
			result = null;
		else {
			VelvoNia.Objects.EventDBO eventDBO = new VelvoNia.Objects.EventDBO();
			eventDBO.ID = _achievement.identifier;
			eventDBO.Name = _achievement.short_name;
			eventDBO.Description = _achievement.text_1;
			eventDBO.MinVersion = _achievement.minVersion;
			eventDBO.IsFree = _achievement.isFree;
			eventDBO.Duration = _achievement.duration;
			eventDBO.Goals = Reward.SerializeRewards(_achievement.rewards.rewards_list);
			eventDBO.Prizes = Reward.SerializeRewards(_achievement.rewards_top_players.rewards_list);
			DateTime parsed_date = DateTime.MinValue;
			// Prefers the DateTime field and falls back to parsing its text; if both fail, the
			// record keeps its default.
			if(_achievement.validFrom != DateTime.MinValue)
				eventDBO.ValidFrom = _achievement.validFrom;
			else {
				parsed_date = DateTime.MinValue;
				if(DateTime.TryParse(_achievement.validFromText, out parsed_date))
					eventDBO.ValidFrom = parsed_date;
			}
			if(_achievement.validTo != DateTime.MinValue)
				eventDBO.ValidTo = _achievement.validTo;
			else {
				parsed_date = DateTime.MinValue;
				if(DateTime.TryParse(_achievement.validToText, out parsed_date))
					eventDBO.ValidTo = parsed_date;
			}
			eventDBO.Active = _achievement.isActive;
			eventDBO.Enemy = _achievement.enemy_type.ToString();
			// Strips the prefix CreateEventFromDBO adds, so PPT_NONE becomes NONE. The weapon name
			// loses its first three characters, the length of SW_.
			if(_achievement.airplane_type.ToString().StartsWith("PPT_"))
				eventDBO.Airplane = _achievement.airplane_type.ToString().Substring(4);
			else
				eventDBO.Airplane = _achievement.airplane_type.ToString();
			eventDBO.Weapon = _achievement.weapon_type.ToString().Substring(3);
			if(_achievement.mission_part_list != null)
				eventDBO.Missions = string.Join(",", Array.ConvertAll(_achievement.mission_part_list, m => m.name));
			result = eventDBO;
		}
		return result;
	}

	/// <summary>
	/// A second claim is ignored. Non-event achievements claim the whole package before the flag is
	/// saved. Events save the flag first, then claim only the tiers reached by stored progress.
	/// </summary>
	public override void ClaimReward() {
		if(m_claimed_reward)
			return;
		if(achievement_type != eAchievementType.AT_EVENT)
			rewards.ClaimRewardsPackage();
		base.ClaimReward();
		if(achievement_type == eAchievementType.AT_EVENT)
			rewards.ClaimRewards(GetAchievementProgress());
	}
	/// <summary>
	/// Neither checks nor sets the claimed flag; only events pay out, by the given leaderboard
	/// position.
	/// </summary>
	public virtual void ClaimTopPlayersReward(int _my_position) {
		if(achievement_type == eAchievementType.AT_EVENT)
			rewards_top_players.ClaimRewards(_my_position);
	}
	/// <summary>
	/// Returns false once ClaimReward has run, although top-player claims set no flag of their own.
	/// </summary>
	public virtual bool CanClaimTopPlayersReward(int _my_position) {
		bool result;
		if(m_claimed_reward)
			result = false;
		else {
			bool flag = false;
			if(achievement_type == eAchievementType.AT_EVENT && rewards_top_players.CanClaimReward(_my_position))
				flag = true;
			result = flag;
		}
		return result;
	}
	/// <summary>
	/// The base returns false, so only events can report a claimable reward, judged against stored
	/// progress.
	/// </summary>
	public override bool CanClaimReward() {
		bool result;
		if(m_claimed_reward)
			result = false;
		else {
			bool flag = base.CanClaimReward();
			if(achievement_type == eAchievementType.AT_EVENT) {
				int progress = GetAchievementProgress();
				if(rewards.CanClaimReward(progress))
					flag = true;
			}
			result = flag;
		}
		return result;
	}
	
	public override int GetConditionCount() => condition_count;
	/// <summary>
	/// Same as the base without the AC_MAX branch, so ceiling-type goals never complete through
	/// this method.
	/// </summary>
	public override void CheckAchievement(int _value, int _max_value) {
		if(calc_type == eAchievementCalcType.AC_NORMAL) {
			if(_value >= GetConditionCount()) {
				percentage = 100;
				done = true;
			}
		} else if(calc_type == eAchievementCalcType.AC_PERCENTAGE && _max_value != 0 && 100 * _value / _max_value >= GetConditionCount()) {
			percentage = 100;
			done = true;
		}
	}
	/// <summary>
	/// Uses the same modulo-64 bit index as the parser.
	/// </summary>
	public virtual bool HasEventFlag(EventFlag _event_flag) => ((long)event_flags & 1L << ((int)_event_flag & 0x3F)) != 0;
	public override int GetFirstRewardAmount() => rewards.GetFirstRewardAmount();
	public override float GetProgressBarValue(int _progress) => rewards.GetProgressBarValue(_progress);
	public override RewardsPackage GetRewardsPackage() => rewards;
	public override RewardsPackage GetTopPlayersRewardsPackage() => rewards_top_players;
	
	/// <summary>
	/// Linear search returning the first part whose mission, part and difficulty match. Returns
	/// null when the list is absent or nothing matches.
	/// </summary>
	public virtual MissionPartData GetMissionPartData(MissionId _mission_id, int _mission_part, int _difficulty) {
		MissionPartData result;
		if(mission_part_list != null) {
			for(int j = 0; j < mission_part_list.Length; j++)
				if(mission_part_list[j].mission_part.IsEqualTo(_mission_id, _mission_part, _difficulty)) {
					result = mission_part_list[j];
					return result;
				}
		}
		result = null;
		return result;
	}
	
	public virtual MissionPartData GetFirstMissionPartData() => mission_part_list != null && mission_part_list.Length != 0 ? mission_part_list[0] : null;
	
	/// <summary>
	/// Requires events playing to be unlocked, then either the free-mission flag or an unlocked
	/// first mission part. With no parts, the event stays locked.
	/// </summary>
	public virtual bool IsUnlocked() {
		bool unlocked = false;
		if(Missions.IsEventsPlayingUnlocked()) {
			if(HasEventFlag(EventFlag.EF_FREE_MISSION))
				unlocked = true;
			else {
				MissionPartData mission_part_data = GetFirstMissionPartData();
				if(mission_part_data && Missions.IsMissionPartUnlocked(mission_part_data.mission_part.mission_id, mission_part_data.mission_part.mission_part, (int)mission_part_data.mission_part.difficulty))
					unlocked = true;
			}
		}
		return unlocked;
	}
	
	/// <summary>
	/// True with no required plane or with the free-plane flag. Otherwise the plane must be
	/// purchased, and without a player controller the result is false.
	/// </summary>
	public virtual bool IsPlaneUnlocked() {
		bool result;
		if(airplane_type == PlayerPlaneType.PPT_NONE)
			result = true;
		else if(HasEventFlag(EventFlag.EF_FREE_PLANE))
			result = true;
		else {
			result = false;
			if(player_controller.s_instance) {
				PlayerPlaneModel player_plane_model = player_controller.s_instance.GetPlayerPlaneModel(airplane_type);
				if(player_plane_model)
					result = player_plane_model.IsPurchased();
			}
		}
		return result;
	}

	/// <summary>
	/// Counts reached but unclaimed tiers: conditions 10, 20 and 40 with progress 25 and the first
	/// claimed give 1.
	/// </summary>
	public virtual int GetDoneNotClaimedRewardsCount() {
		int num = 0;
		if(rewards != null && rewards.rewards_list != null) {
			for(int i = 0; i < rewards.rewards_list.Length; i++) {
				Reward reward = rewards.rewards_list[i];
				if(!reward.IsClaimed() && reward.condition <= GetAchievementProgress())
					num++;
			}
		}
		return num;
	}

	/// <summary>
	/// Sums the amounts of one reward type over reached tiers with the given claim state.
	/// </summary>
	public virtual int GetDoneRewardsValue(RewardType reward_type, bool claimed) {
		int num = 0;
		if(rewards != null && rewards.rewards_list != null) {
			for(int i = 0; i < rewards.rewards_list.Length; i++) {
				Reward reward = rewards.rewards_list[i];
				if(reward.reward_type == reward_type && reward.IsClaimed() == claimed && reward.condition <= GetAchievementProgress())
					num += reward.reward;
			}
		}
		return num;
	}

	/// <summary>
	/// True only when every tier is reached and claimed; a missing or empty list counts as all
	/// picked.
	/// </summary>
	public virtual bool AllRewardsPicked() {
		bool all_picked = true;
		if(rewards != null && rewards.rewards_list != null) {
			for(int i = 0; i < rewards.rewards_list.Length; i++) {
				Reward reward = rewards.rewards_list[i];
				if(reward.condition > GetAchievementProgress() || !reward.IsClaimed()) {
					all_picked = false;
					break;
				}
			}
		}
		return all_picked;
	}

	/// <summary>
	/// Adds coins and gems of reached tiers, claimed or not, into one number: 100 claimed coins and
	/// 5 unclaimed gems give 105.
	/// </summary>
	public virtual int AllAchievedRewardsValue() {
		int value = 0;
		value += GetDoneRewardsValue(RewardType.RT_COINS, true);
		value += GetDoneRewardsValue(RewardType.RT_COINS, false);
		value += GetDoneRewardsValue(RewardType.RT_GEMS, true);
		value += GetDoneRewardsValue(RewardType.RT_GEMS, false);
		return value;
	}
}
