using UnityEngine;
using System;

/// <summary>
/// Names one playable part: mission, part number (from 1) and difficulty tier. The difficulty is
/// kept as its base tier (s_difficulty % 3), so "+N" levels name the same part as their tier.
/// </summary>
[Serializable]
public class MissionPart
{
	public MissionId mission_id = MissionId.NONE;
	public int mission_part = 1;
	public eDifficulty difficulty = eDifficulty.EASY;

	public MissionPart()
	{
	}

	public MissionPart(MissionId _mission_id, int _mission_part, int _difficulty)
	{
		mission_id = _mission_id;
		mission_part = _mission_part;
		difficulty = (eDifficulty)(_difficulty % 3);
	}

	public virtual bool IsEqualTo(MissionId _mission_id, int _mission_part, int _difficulty)
	{
		return mission_id == _mission_id && mission_part == _mission_part && difficulty == (eDifficulty)(_difficulty % 3);
	}

	/// <summary>
	/// The base keeps no state of its own; LastPlayedMissionPart saves under its suffix.
	/// </summary>
	public virtual void SaveState()
	{
	}

	public virtual void LoadState()
	{
	}

	/// <summary>
	/// One int for the three fields: id * 1000 + part * 10 + difficulty. BERLIN_2 part 1 on
	/// MEDIUM gives 2011.
	/// </summary>
	public virtual int GetEncodedMissionId()
	{
		return (int)mission_id * 1000 + mission_part * 10 + (int)difficulty;
	}

	public virtual void DecodeMissionId(int _encoded_mission_id)
	{
		mission_id = (MissionId)(_encoded_mission_id / 1000);
		mission_part = (_encoded_mission_id % 1000) / 10;
		difficulty = (eDifficulty)(_encoded_mission_id % 10 % 3);
	}

	/// <summary>
	/// Unlocks this part in the campaign and makes it the mission Missions.LoadPreparedMission
	/// loads next, in arcade mode.
	/// </summary>
	public virtual void ArcadeUnlockAndPrepareForLoading()
	{
		Missions.UnlockMissionPart(this);
		Missions.s_mission_id = mission_id;
		Missions.s_mission_part = mission_part;
		// A "+N" level keeps its extra levels when the tier is the same.
		if (globals.s_difficulty % 3 != (int)difficulty)
			globals.s_difficulty = (int)difficulty;
		globals.s_game_mode = (int)eGameMode.GM_ARCADE;
	}
}
