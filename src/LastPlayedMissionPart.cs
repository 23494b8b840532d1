/*
 * Saves the current mission id as an encoded integer under a suffix-specific cloud prefs key and
 * restores it on load, after the base state.
 */
using UnityEngine;
using VelvoNia.Wrappers;

[System.Serializable]
public class LastPlayedMissionPart : MissionPart {
	public string suffix;
	
	public LastPlayedMissionPart(string _suffix)
	{
		suffix = "arcade";
		suffix = _suffix;
	}
	
	public override void SaveState()
	{
		base.SaveState();
		CloudPrefsWrapper.SetInt("last_played_mission_eid_" + suffix, GetEncodedMissionId());
	}
	
	public override void LoadState()
	{
		base.LoadState();
		int encoded_mission_id = GetEncodedMissionId();
		// The current encoded id is the default, so a missing key keeps the current mission.
		encoded_mission_id = CloudPrefsWrapper.GetInt("last_played_mission_eid_" + suffix, encoded_mission_id);
		DecodeMissionId(encoded_mission_id);
	}
}
