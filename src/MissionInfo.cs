/*
 * A serializable record of one mission's names, ids, loading screen and scene file names, filled
 * in only by the constructor and not validated.
 */
using UnityEngine;

[System.Serializable]
public class MissionInfo
{
	public string mission_name;
	public string mission_name_2;
	public string game_center_id;
	public string loading_screen_name;
	public MissionId mission_id;
	public string scene_filename;
	public string scene_filename_part;
	
	/// <summary>
	/// Each argument maps in order onto the matching public field, and null strings are stored as
	/// given.
	/// </summary>
	public MissionInfo(string _mission_name, string _mission_name_2, string _game_center_id, string _loading_screen_name, MissionId _mission_id, string _scene_filename, string _scene_filename_part)
	{
		mission_name           = _mission_name;
		mission_name_2         = _mission_name_2;
		game_center_id         = _game_center_id;
		loading_screen_name    = _loading_screen_name;
		mission_id             = _mission_id;
		scene_filename         = _scene_filename;
		scene_filename_part    = _scene_filename_part;
	}
}
