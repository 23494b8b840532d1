/*
 * Holds a second mission name and an identifier string; MissionInfo stores both and ignores its
 * first argument.
 */
using System;

[Serializable]
public class OpenFeintScoreInfo
{
	public string mission_name_2 = string.Empty;
	
	public string game_center_id = string.Empty;
	
	public virtual void MissionInfo(string _mission_name, string _mission_name_2, string _game_center_id) {
		mission_name_2 = _mission_name_2;
		game_center_id = _game_center_id;
	}
}
