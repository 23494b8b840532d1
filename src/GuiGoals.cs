using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// The goals list: its GuiScoreMpGoalItem rows show the goals not yet done, in order; rows left
/// over are hidden.
/// </summary>
[Serializable]
public class GuiGoals : MonoBehaviour
{
	public virtual void OnEnable()
	{
		UpdateGui();
	}

	public virtual void UpdateGui()
	{
		List<Achievement> open_goals = new List<Achievement>();
		if (Achievements.s_goals != null)
			for (int i = 0; i < Achievements.s_goals.Length; i++)
				if (Achievements.s_goals[i] && !Achievements.s_goals[i].done)
					open_goals.Add(Achievements.s_goals[i]);
		GuiScoreMpGoalItem[] items = GetComponentsInChildren<GuiScoreMpGoalItem>(true);
		for (int i = 0; i < items.Length; i++)
		{
			items[i].SetAchievement(i < open_goals.Count ? open_goals[i] : null);
			items[i].gameObject.SetActive(i < open_goals.Count);
		}
	}
}
