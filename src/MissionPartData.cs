using UnityEngine;
using System;
using System.Collections.Generic;
using VelvoNia.Objects;
using VelvoNia.Wrappers;

/// <summary>
/// Settings of one mission part: game speed, enemy strength, bonuses, revives, energy cost. Missions
/// keeps one per part; an event may carry its own copy with server settings applied.
/// </summary>
[Serializable]
public class MissionPartData : MonoBehaviour
{
	/// <summary>
	/// One revive offer; revive_list is walked one entry per revive in a game.
	/// </summary>
	[Serializable]
	public class ReviveInfo
	{
		public int price = 0;
		public CurrencyType currency = CurrencyType.CT_GEMS;
		public int video_ad = 0;
	}

	public MissionPart mission_part = new MissionPart();
	public float speed_min = 1f;
	public float speed_max = 1f;
	public float enemy_health_min = 10f;
	public float enemy_health_max = 10f;
	public float enemy_attack_power_mp = 1f;
	public int energy_cost = 1;
	public PlayerPlaneType recommended_plane = PlayerPlaneType.PPT_NONE;
	public BonusManagerInfo spawn_bonus = new BonusManagerInfo();
	public ReviveInfo[] revive_list;

	/// <summary>
	/// The best score saved for this part, 0 before it is won.
	/// </summary>
	public virtual int GetScore()
	{
		return CloudPrefsWrapper.GetInt(CloudPrefsKey.score_mission_prefix + mission_part.GetEncodedMissionId(), 0);
	}

	/// <summary>
	/// Copies every setting, with copies of the part, bonus and revive entries, so later changes
	/// leave _other as it was.
	/// </summary>
	public virtual void AssignFrom(MissionPartData _other)
	{
		mission_part = new MissionPart(_other.mission_part.mission_id, _other.mission_part.mission_part, (int)_other.mission_part.difficulty);
		speed_min = _other.speed_min;
		speed_max = _other.speed_max;
		enemy_health_min = _other.enemy_health_min;
		enemy_health_max = _other.enemy_health_max;
		enemy_attack_power_mp = _other.enemy_attack_power_mp;
		energy_cost = _other.energy_cost;
		recommended_plane = _other.recommended_plane;
		spawn_bonus = new BonusManagerInfo();
		if (_other.spawn_bonus != null)
		{
			spawn_bonus.health_cnt = _other.spawn_bonus.health_cnt;
			spawn_bonus.coins_cnt = _other.spawn_bonus.coins_cnt;
			spawn_bonus.sw_rockets_cnt = _other.spawn_bonus.sw_rockets_cnt;
			spawn_bonus.sw_timewarp_cnt = _other.spawn_bonus.sw_timewarp_cnt;
			spawn_bonus.sw_lighting_cnt = _other.spawn_bonus.sw_lighting_cnt;
			spawn_bonus.sw_shield_cnt = _other.spawn_bonus.sw_shield_cnt;
			spawn_bonus.ground_coins_cnt = _other.spawn_bonus.ground_coins_cnt;
			spawn_bonus.gem_percent_propability = _other.spawn_bonus.gem_percent_propability;
		}
		revive_list = null;
		if (_other.revive_list != null)
		{
			revive_list = new ReviveInfo[_other.revive_list.Length];
			for (int i = 0; i < revive_list.Length; i++)
			{
				if (_other.revive_list[i] == null)
					continue;
				revive_list[i] = new ReviveInfo();
				revive_list[i].price = _other.revive_list[i].price;
				revive_list[i].currency = _other.revive_list[i].currency;
				revive_list[i].video_ad = _other.revive_list[i].video_ad;
			}
		}
	}

	public virtual GameDataItem Serialize()
	{
		GameDataItem item = new GameDataItem();
		item.Key = gameObject.name;
		item.Values = new Dictionary<string, object>();
		item.Values["speed_min"] = speed_min;
		item.Values["speed_max"] = speed_max;
		item.Values["enemy_health_min"] = enemy_health_min;
		item.Values["enemy_health_max"] = enemy_health_max;
		item.Values["enemy_attack_power_mp"] = enemy_attack_power_mp;
		item.Values["energy_cost"] = energy_cost;
		item.Values["recommended_plane"] = recommended_plane.ToString();
		item.Values["health_cnt"] = spawn_bonus.health_cnt;
		item.Values["coins_cnt"] = spawn_bonus.coins_cnt;
		item.Values["gem_percent_propability"] = spawn_bonus.gem_percent_propability;
		return item;
	}

	/// <summary>
	/// Reads the values present in the item (numbers arrive from JSON as double); absent keys and
	/// bad values keep what is set.
	/// </summary>
	public virtual void Deserialize(GameDataItem _game_data_item)
	{
		if (_game_data_item == null || _game_data_item.Values == null)
			return;
		speed_min = ReadFloat(_game_data_item, "speed_min", speed_min);
		speed_max = ReadFloat(_game_data_item, "speed_max", speed_max);
		enemy_health_min = ReadFloat(_game_data_item, "enemy_health_min", enemy_health_min);
		enemy_health_max = ReadFloat(_game_data_item, "enemy_health_max", enemy_health_max);
		enemy_attack_power_mp = ReadFloat(_game_data_item, "enemy_attack_power_mp", enemy_attack_power_mp);
		energy_cost = (int)ReadFloat(_game_data_item, "energy_cost", energy_cost);
		object plane;
		if (_game_data_item.Values.TryGetValue("recommended_plane", out plane) && plane != null && Enum.IsDefined(typeof(PlayerPlaneType), plane.ToString()))
			recommended_plane = (PlayerPlaneType)Enum.Parse(typeof(PlayerPlaneType), plane.ToString());
		spawn_bonus.health_cnt = (int)ReadFloat(_game_data_item, "health_cnt", spawn_bonus.health_cnt);
		spawn_bonus.coins_cnt = (int)ReadFloat(_game_data_item, "coins_cnt", spawn_bonus.coins_cnt);
		spawn_bonus.gem_percent_propability = (int)ReadFloat(_game_data_item, "gem_percent_propability", spawn_bonus.gem_percent_propability);
	}

	static float ReadFloat(GameDataItem _item, string _key, float _default_value)
	{
		object value;
		if (!_item.Values.TryGetValue(_key, out value) || value == null)
			return _default_value;
		try
		{
			return Convert.ToSingle(value, System.Globalization.CultureInfo.InvariantCulture);
		}
		catch (Exception)
		{
			return _default_value;
		}
	}
}
