using System;

/// <summary>
/// The tabs of the main menu's bottom panel under the mission map.
/// </summary>
[Serializable]
public enum BottomPanelTab
{
	BPT_CHALLENGES = 0,
	BPT_ACHIEVEMENTS = 1,
	BPT_STARS = 2
}
