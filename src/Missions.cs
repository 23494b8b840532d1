using UnityEngine;
using System;
using System.Collections.Generic;
using VelvoNia.Objects;
using VelvoNia.Wrappers;

/// <summary>
/// The mission list and the mission being played. Mission k of the list has its loading screen at
/// build index 4 + 2k and its level at 5 + 2k (globals: s_first_mission_level_ix, s_mission_ix), and
/// the list has globals.s_last_missions_ix + 1 entries. Each mission has one part per difficulty
/// tier; the campaign is the campaign missions' parts in list order, and the survival mission is
/// kept apart from it. Progress (best scores, unlocked parts, last played) is in CloudPrefs.
/// </summary>
[Serializable]
public class Missions : MonoBehaviour
{
	/// <summary>
	/// Set by GuiImportToDatabase: on enable, every part's settings are sent to the
	/// "Missions_Android" table.
	/// </summary>
	public bool UploadData;

	[NonSerialized]
	public static MissionId s_mission_id = MissionId.BERLIN_1;
	[NonSerialized]
	public static int s_mission_part = 1;
	[NonSerialized]
	public static LastPlayedType s_last_played_type = LastPlayedType.LPT_ARCADE;
	[NonSerialized]
	public static string s_last_played_event_id = string.Empty;
	[NonSerialized]
	public static LastPlayedMissionPart s_last_played_survival = new LastPlayedMissionPart("survival");
	[NonSerialized]
	public static LastPlayedMissionPart s_last_played_arcade = new LastPlayedMissionPart("arcade");

	/// <summary>
	/// One entry per mission level, in level order.
	/// </summary>
	[NonSerialized]
	public static MissionInfo[] s_mission_list = new MissionInfo[] {
		new MissionInfo("Berlin 1", "Berlin", "BERLIN_1", "loading_berlin", MissionId.BERLIN_1, "Berlin_1", "part"),
		new MissionInfo("Berlin 2", "Berlin", "BERLIN_2", "loading_berlin", MissionId.BERLIN_2, "Berlin_2", "part"),
		new MissionInfo("Berlin 3", "Berlin", "BERLIN_3", "loading_berlin", MissionId.BERLIN_3, "Berlin_3", "part"),
		new MissionInfo("Berlin 4", "Berlin", "BERLIN_4", "loading_berlin", MissionId.BERLIN_4, "Berlin_4", "part"),
		new MissionInfo("Normandy 1", "Normandy", "NORMANDY_1", "loading_normandy", MissionId.NORMANDY_1, "Normandy_1", "part"),
		new MissionInfo("Normandy 2", "Normandy", "NORMANDY_2", "loading_normandy", MissionId.NORMANDY_2, "Normandy_2", "part"),
		new MissionInfo("Normandy 3", "Normandy", "NORMANDY_3", "loading_normandy", MissionId.NORMANDY_3, "Normandy_3", "part"),
		new MissionInfo("Alps 1", "Alps", "ALPS_1", "loading_alps", MissionId.ALPS_1, "Alps_1", "part"),
		new MissionInfo("Alps 2", "Alps", "ALPS_2", "loading_alps", MissionId.ALPS_2, "Alps_2", "part"),
		new MissionInfo("Japan 1", "Japan", "JAPAN_1", "loading_japan", MissionId.JAPAN_1, "Japan_1", "part"),
		new MissionInfo("Survival", "Japan", "SURVIVAL_JAPAN_1", "loading_japan", MissionId.SURVIVAL_JAPAN_1, "Survival_Japan_1", "part"),
	};

	/// <summary>
	/// The campaign's last part; winning it the first time shows the credits.
	/// </summary>
	[NonSerialized]
	public static MissionPart s_last_campaign_mission = new MissionPart(MissionId.JAPAN_1, 1, 0);

	[NonSerialized]
	static GameObject s_parts_root;
	[NonSerialized]
	static List<MissionPartData>[] s_campaign_parts;
	[NonSerialized]
	static List<MissionPartData> s_survival_parts;

	public static bool s_played_tutorial
	{
		get { return CloudPrefsWrapper.GetInt("played_tutorial", 0) != 0; }
		set { CloudPrefsWrapper.SetInt("played_tutorial", value ? 1 : 0); }
	}

	/// <summary>
	/// Set once a mission, the tutorial too, has been started: the weapon shop opens from then on (the shop tutorial
	/// that follows the tutorial mission leads there).
	/// </summary>
	public static bool s_played_first_mission
	{
		get { return CloudPrefsWrapper.GetInt("played_first_mission", 0) != 0; }
		set { CloudPrefsWrapper.SetInt("played_first_mission", value ? 1 : 0); }
	}

	public virtual void OnEnable()
	{
		if (!UploadData)
			return;
		PrepareParts();
		for (int d = 0; d < 3; d++)
			for (int i = 0; i < s_campaign_parts[d].Count; i++)
				GameDataWrapper.SaveItem("Missions_Android", s_campaign_parts[d][i].Serialize());
		for (int i = 0; i < s_survival_parts.Count; i++)
			GameDataWrapper.SaveItem("Missions_Android", s_survival_parts[i].Serialize());
	}

	//---------------------------------------------------------------------
	public static bool IsMainMenuLoaded()
	{
		return Application.loadedLevel == globals.s_mainmenu_level_ix;
	}

	public static bool IsSurvivalMission(MissionId _mission_id)
	{
		return _mission_id == MissionId.SURVIVAL_JAPAN_1 || _mission_id == MissionId.SURVIVAL_BERLIN_4;
	}

	public static MissionInfo GetMissionInfo(MissionId _mission_id)
	{
		for (int i = 0; i < s_mission_list.Length; i++)
			if (s_mission_list[i].mission_id == _mission_id)
				return s_mission_list[i];
		return null;
	}

	public static string GetMissionName(int _mission_ix)
	{
		if (_mission_ix < 0 || _mission_ix >= s_mission_list.Length)
			return string.Empty;
		return s_mission_list[_mission_ix].mission_name;
	}

	/// <summary>
	/// Index of the mission in the list, which is also its level pair; -1 if not listed.
	/// </summary>
	public static int GetMissionIx(MissionId _mission_id)
	{
		for (int i = 0; i < s_mission_list.Length; i++)
			if (s_mission_list[i].mission_id == _mission_id)
				return i;
		return -1;
	}

	public static string GetMissionPartName(MissionId _mission_id, int _mission_part, int _difficulty)
	{
		return _mission_id.ToString() + "_" + _mission_part + "_" + (_difficulty % 3);
	}

	//---------------------------------------------------------------------
	/// <summary>
	/// Builds the part settings once, on an object kept across levels: part 1 of each listed mission
	/// for each tier, enemies stronger further into the campaign and on higher tiers. Values from
	/// the "Missions_Android" game data replace them when present.
	/// </summary>
	static void PrepareParts()
	{
		if (s_parts_root)
			return;
		s_parts_root = new GameObject("MissionPartDataList");
		DontDestroyOnLoad(s_parts_root);
		s_campaign_parts = new List<MissionPartData>[3];
		s_survival_parts = new List<MissionPartData>();
		for (int d = 0; d < 3; d++)
		{
			s_campaign_parts[d] = new List<MissionPartData>();
			int campaign_ix = 0;
			for (int i = 0; i < s_mission_list.Length; i++)
			{
				MissionId id = s_mission_list[i].mission_id;
				bool survival = IsSurvivalMission(id);
				if (survival && d != 0)
					continue;
				GameObject go = new GameObject(GetMissionPartName(id, 1, d));
				go.transform.parent = s_parts_root.transform;
				MissionPartData data = (MissionPartData)go.AddComponent(typeof(MissionPartData));
				data.mission_part = new MissionPart(id, 1, d);
				data.speed_min = 1f;
				data.speed_max = survival ? 1.5f : 1f;
				data.enemy_health_min = survival ? 1f : 10f + 2f * campaign_ix + 5f * d;
				data.enemy_health_max = survival ? 2f : data.enemy_health_min * 1.5f;
				data.enemy_attack_power_mp = 1f + 0.05f * campaign_ix + 0.25f * d;
				data.energy_cost = 1;
				data.spawn_bonus.health_cnt = 2;
				data.spawn_bonus.coins_cnt = 20;
				data.spawn_bonus.sw_rockets_cnt = 1;
				data.spawn_bonus.sw_timewarp_cnt = 1;
				data.spawn_bonus.sw_lighting_cnt = 1;
				data.spawn_bonus.sw_shield_cnt = 1;
				data.spawn_bonus.gem_percent_propability = 25;
				data.revive_list = new MissionPartData.ReviveInfo[3];
				for (int r = 0; r < 3; r++)
				{
					data.revive_list[r] = new MissionPartData.ReviveInfo();
					data.revive_list[r].price = 1 << r;
					data.revive_list[r].currency = CurrencyType.CT_GEMS;
					data.revive_list[r].video_ad = r == 0 ? 1 : 0;
				}
				data.Deserialize(GameDataWrapper.GetItem(go.name));
				if (survival)
					s_survival_parts.Add(data);
				else
				{
					s_campaign_parts[d].Add(data);
					campaign_ix++;
				}
			}
		}
	}

	public static MissionPartData GetMissionPartData(MissionId _mission_id, int _mission_part, int _difficulty)
	{
		PrepareParts();
		List<MissionPartData> parts = IsSurvivalMission(_mission_id) ? s_survival_parts : s_campaign_parts[_difficulty % 3];
		for (int i = 0; i < parts.Count; i++)
			if (parts[i].mission_part.IsEqualTo(_mission_id, _mission_part, _difficulty))
				return parts[i];
		return null;
	}

	/// <summary>
	/// Finds a part by its name, "MISSIONID_part_difficulty" as GetMissionPartName gives, e.g.
	/// "BERLIN_2_1_0"; null if there is none.
	/// </summary>
	public static MissionPartData GetMissionPartData(string _mission_part_name)
	{
		PrepareParts();
		for (int d = 0; d < 3; d++)
			for (int i = 0; i < s_campaign_parts[d].Count; i++)
				if (s_campaign_parts[d][i].name == _mission_part_name)
					return s_campaign_parts[d][i];
		for (int i = 0; i < s_survival_parts.Count; i++)
			if (s_survival_parts[i].name == _mission_part_name)
				return s_survival_parts[i];
		return null;
	}

	/// <summary>
	/// The playing event's own part when an event is played, else the selected mission's part.
	/// </summary>
	public static MissionPartData GetActiveMissionPartData()
	{
		if (Achievements.s_event_playing)
		{
			MissionPartData event_part = Achievements.GetPlayingEventMissionPartData();
			if (event_part)
				return event_part;
		}
		return GetMissionPartData(s_mission_id, s_mission_part, globals.s_difficulty);
	}

	/// <summary>
	/// Position of the part in its tier's campaign, from 0; -1 for survival or a part not listed.
	/// </summary>
	public static int GetMissionPartIx(MissionId _mission_id, int _mission_part, int _difficulty)
	{
		PrepareParts();
		List<MissionPartData> parts = s_campaign_parts[_difficulty % 3];
		for (int i = 0; i < parts.Count; i++)
			if (parts[i].mission_part.IsEqualTo(_mission_id, _mission_part, _difficulty))
				return i;
		return -1;
	}

	/// <summary>
	/// The campaign part after _mission_part in its tier, or null after the last one.
	/// </summary>
	public static MissionPartData GetNextMissionPart(MissionPart _mission_part)
	{
		int ix = GetMissionPartIx(_mission_part.mission_id, _mission_part.mission_part, (int)_mission_part.difficulty);
		if (ix == -1 || ix + 1 >= s_campaign_parts[(int)_mission_part.difficulty].Count)
			return null;
		return s_campaign_parts[(int)_mission_part.difficulty][ix + 1];
	}

	//---------------------------------------------------------------------
	/// <summary>
	/// Survival and events open once the first campaign mission has been won.
	/// </summary>
	public static bool IsEventsPlayingUnlocked()
	{
		PrepareParts();
		return s_campaign_parts[0].Count > 0 && CloudPrefsWrapper.HasKey(CloudPrefsKey.score_mission_prefix + s_campaign_parts[0][0].mission_part.GetEncodedMissionId());
	}

	/// <summary>
	/// The first campaign part is always open; any other part once the part before it is won (the
	/// first part of a tier after the last part of the tier below), or once unlocked directly.
	/// </summary>
	public static bool IsMissionPartUnlocked(MissionId _mission_id, int _mission_part, int _difficulty)
	{
		if (IsSurvivalMission(_mission_id))
			return IsEventsPlayingUnlocked();
		int ix = GetMissionPartIx(_mission_id, _mission_part, _difficulty);
		if (ix == -1)
			return false;
		if (ix == 0 && _difficulty % 3 == 0)
			return true;
		return CloudPrefsWrapper.GetInt("mission_unlocked_" + s_campaign_parts[_difficulty % 3][ix].mission_part.GetEncodedMissionId(), 0) != 0;
	}

	/// <summary>
	/// The campaign missions open so far, from the first in list order: as many as the map shows open.
	/// </summary>
	public static int GetUnlockedMissionsCount()
	{
		int count = 0;
		while (count < s_mission_list.Length && !IsSurvivalMission(s_mission_list[count].mission_id) && IsMissionPartUnlocked(s_mission_list[count].mission_id, 1, (int)eDifficulty.EASY))
			count++;
		return count;
	}

	public static void UnlockMissionPart(MissionPart _mission_part)
	{
		CloudPrefsWrapper.SetInt("mission_unlocked_" + _mission_part.GetEncodedMissionId(), 1);
	}

	/// <summary>
	/// Keeps the best score of the mission being played and unlocks the part after it.
	/// </summary>
	public static void SaveMissionPartScore(int _score)
	{
		MissionPart part = new MissionPart(s_mission_id, s_mission_part, globals.s_difficulty);
		string key = CloudPrefsKey.score_mission_prefix + part.GetEncodedMissionId();
		if (!CloudPrefsWrapper.HasKey(key) || CloudPrefsWrapper.GetInt(key, 0) < _score)
			CloudPrefsWrapper.SetInt(key, _score);

		MissionPartData next = GetNextMissionPart(part);
		if (next)
			UnlockMissionPart(next.mission_part);
		else if ((int)part.difficulty < 2 && GetMissionPartIx(part.mission_id, part.mission_part, (int)part.difficulty) != -1 && s_campaign_parts[(int)part.difficulty + 1].Count > 0)
			UnlockMissionPart(s_campaign_parts[(int)part.difficulty + 1][0].mission_part);
	}

	//---------------------------------------------------------------------
	public static void LoadLastPlayedMissionPart()
	{
		s_last_played_type = (LastPlayedType)CloudPrefsWrapper.GetInt("last_played_type", (int)LastPlayedType.LPT_ARCADE);
		s_last_played_event_id = CloudPrefsWrapper.GetString("last_played_event_id", string.Empty);
		s_last_played_survival.mission_id = MissionId.SURVIVAL_JAPAN_1;
		s_last_played_survival.mission_part = 1;
		s_last_played_survival.difficulty = eDifficulty.EASY;
		s_last_played_survival.LoadState();
		s_last_played_arcade.mission_id = MissionId.BERLIN_1;
		s_last_played_arcade.mission_part = 1;
		s_last_played_arcade.difficulty = eDifficulty.EASY;
		s_last_played_arcade.LoadState();
	}

	static void SaveLastPlayedMissionPart()
	{
		if (Achievements.s_event_playing)
		{
			s_last_played_type = LastPlayedType.LPT_EVENT;
			s_last_played_event_id = Achievements.s_event_playing.GetIdentifier();
		}
		else if (globals.IsSurvival())
		{
			s_last_played_type = LastPlayedType.LPT_SURVIVAL;
			s_last_played_survival.mission_id = s_mission_id;
			s_last_played_survival.mission_part = s_mission_part;
			s_last_played_survival.difficulty = globals.GetDifficultyModulo();
			s_last_played_survival.SaveState();
		}
		else
		{
			s_last_played_type = LastPlayedType.LPT_ARCADE;
			s_last_played_arcade.mission_id = s_mission_id;
			s_last_played_arcade.mission_part = s_mission_part;
			s_last_played_arcade.difficulty = globals.GetDifficultyModulo();
			s_last_played_arcade.SaveState();
		}
		CloudPrefsWrapper.SetInt("last_played_type", (int)s_last_played_type);
		CloudPrefsWrapper.SetString("last_played_event_id", s_last_played_event_id);
	}

	//---------------------------------------------------------------------
	public static void LoadMainMenu()
	{
		LoadMainMenu(true);
	}

	/// <summary>
	/// The static data is not cleared here: the level's objects read it as they go (Target.OnDisable). The next
	/// mission's loading screen clears it once they are gone (gui_loading_screen.Awake). The boot level passes false.
	/// </summary>
	public static void LoadMainMenu(bool _clear_static_data)
	{
		globals.LoadLevelMy(globals.s_mainmenu_level_ix, false);
	}

	/// <summary>
	/// The tutorial is the first campaign mission, played once.
	/// </summary>
	public static void LoadTutorialMission(bool _has_loading_screen)
	{
		s_played_tutorial = true;
		CloudPrefsWrapper.SaveItemsOnDevice();
		globals.s_tutorial = true;
		globals.s_difficulty = 0;
		globals.s_game_mode = (int)eGameMode.GM_ARCADE;
		s_mission_id = s_mission_list[0].mission_id;
		s_mission_part = 1;
		LoadPreparedMission(_has_loading_screen);
	}

	public static void LoadMission(MissionId _mission_id, int _mission_part, eDifficulty _difficulty, eGameMode _game_mode)
	{
		s_mission_id = _mission_id;
		s_mission_part = _mission_part;
		globals.s_difficulty = (int)_difficulty;
		globals.s_game_mode = (int)_game_mode;
		// From the menu, as its map's Next starts one: the energy check and cost first.
		if (GuiMainMenu.s_instance)
			GuiMainMenu.s_instance.LoadPreparedMission();
		else
		{
			if (IsMainMenuLoaded())
				globals.OnGameStartedFromMainMenu();
			LoadPreparedMission();
		}
	}

	public static void LoadPreparedMission()
	{
		LoadPreparedMission(true);
	}

	/// <summary>
	/// Loads the level of s_mission_id: its loading screen (4 + 2k) when _has_loading_screen, which
	/// then calls this again without it to load the mission itself (5 + 2k).
	/// </summary>
	public static void LoadPreparedMission(bool _has_loading_screen)
	{
		int mission_ix = GetMissionIx(s_mission_id);
		if (mission_ix == -1)
		{
			Debug.LogError("Missions: no level for mission " + s_mission_id);
			return;
		}
		SaveLastPlayedMissionPart();
		s_played_first_mission = true;
		globals.LoadLevelMy(globals.s_first_mission_level_ix + 1 + 2 * mission_ix, _has_loading_screen);
	}
}
