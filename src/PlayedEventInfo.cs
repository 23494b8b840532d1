using System;
using UnityEngine;

[Serializable]
public class PlayedEventInfo
{
	// event id
	public string event_id = string.Empty;
	// score obtained in the last played time
	public int event_score = 0;
	// event name
	public string name = string.Empty;
	// event description
	public string description = string.Empty;
	
	public eEnemyType enemy_type  = eEnemyType.NONE;

	/// <summary>
	/// Copies the event achievement's fields now; later changes to the achievement are not
	/// reflected.
	/// </summary>
	public PlayedEventInfo(AchievementEx _event_ach)
	{
		event_id = _event_ach.GetIdentifier();
		name = _event_ach.short_name;
		description = _event_ach.text_1;
		// The current progress is kept as the score of the last play.
		event_score = _event_ach.GetCurrentAchievementProgress();
		enemy_type = _event_ach.enemy_type;
	}	
}
