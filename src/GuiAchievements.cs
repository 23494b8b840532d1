using UnityEngine;
using System;

/// <summary>
/// The achievements page: its GuiAchievementItem rows show the global achievements in order.
/// </summary>
[Serializable]
public class GuiAchievements : MonoBehaviour
{
	[NonSerialized]
	public static GuiAchievements s_instance = null;

	public virtual void Awake()
	{
		s_instance = this;
	}

	public virtual void OnEnable()
	{
		UpdateGui();
	}

	public virtual void OnDestroy()
	{
		if (s_instance == this)
			s_instance = null;
	}

	public static void ClearStaticData()
	{
		s_instance = null;
	}

	/// <summary>
	/// Rows past the number of achievements are emptied.
	/// </summary>
	public virtual void UpdateGui()
	{
		GuiAchievementItem[] items = GetComponentsInChildren<GuiAchievementItem>(true);
		AchievementEx[] achievements = Achievements.s_global_achievements;
		for (int i = 0; i < items.Length; i++)
		{
			items[i].SetAchievement(achievements != null && i < achievements.Length ? achievements[i] : null);
			items[i].UpdateGui();
		}
	}
}
