// The main menu's achievement and event parts.
using System;
using System.Reflection;
using UnityEngine;
using VelvoNia;
using VelvoNia.Helpers;
using VelvoNia.Objects;
using VelvoNia.UIParts;
using VelvoNia.Wrappers;

public static partial class Levels
{
	static void BuildAchievements(GameObject root)
	{
		GameObject achievements = Page(root, "AchievementsPage", eGuiMenuPageType.GMP_ACHIEVEMENTS, eGuiMenuPageType.GMP_NONE);
		achievements.AddComponent<GuiAchievements>();
		for (int i = 0; i < 2; i++)
			Refs(Child(achievements, "Item" + (i + 1)).AddComponent<GuiAchievementItem>(), "info_label", "count_label");
	}

	static void GlobalAchievement(GameObject group, string identifier, eEnemyType enemy, int count)
	{
		AchievementEx ach = Child(group, identifier).AddComponent<AchievementEx>();
		ach.identifier = identifier;
		ach.enemy_type = enemy;
		ach.condition_count = count;
	}

	// The events list and an event's details.
	static void BuildEvents(GameObject root)
	{
		Page(root, "EventsPage", eGuiMenuPageType.GMP_EVENTS, eGuiMenuPageType.GMP_NONE);
		GameObject details = Page(root, "EventDetailsPage", eGuiMenuPageType.GMP_EVENT_DETAILS, eGuiMenuPageType.GMP_NONE);
		GuiEventDetails d = details.AddComponent<GuiEventDetails>();
		Refs(d, "name_label", "description_label");
		d.play_button = MenuButton(details, "Play", d, "OnPlayEvent").gameObject;
	}
}
