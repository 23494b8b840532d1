using UnityEngine;
using System;

/// <summary>
/// The result page of a mission in the main menu. After an event it shows the event's name and the
/// score of that play, kept in s_played_event when the mission ended; after a survival run, the run's
/// score and the best one.
/// </summary>
[Serializable]
public class GuiVictory : MonoBehaviour
{
	[NonSerialized]
	public static PlayedEventInfo s_played_event = null;

	public UILabel event_name_label;
	public UILabel score_label;
	public UILabel best_score_label;

	public virtual void OnEnable()
	{
		if (event_name_label)
			event_name_label.text = s_played_event != null ? s_played_event.name : string.Empty;
		if (score_label)
			score_label.text = s_played_event != null ? s_played_event.event_score.ToString() : (globals.IsSurvival() ? globals.GetScoreSurvivalLast() : (int)globals.s_score_arcade_mission_last).ToString();
		if (best_score_label)
			best_score_label.text = globals.GetScoreSurvivalMax().ToString();
	}
}
