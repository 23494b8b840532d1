using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using VelvoNia.Wrappers;
using VelvoNia.Objects;

/// <summary>
/// The events page: icons for events, planes, flags and rewards, the count of new events, and the
/// event or survival mission chosen on the map.
/// </summary>
[Serializable]
public class GuiEvents : MonoBehaviour
{
	[NonSerialized]
	public static GuiEvents s_instance = null;

	/// <summary>
	/// Indexed by (int)eEnemyType.
	/// </summary>
	public Texture[] event_icons;
	/// <summary>
	/// Indexed by (int)PlayerPlaneType.
	/// </summary>
	public Texture[] airplane_icons;
	/// <summary>
	/// Indexed by (int)EventFlag; only the flags shown as icons need an entry.
	/// </summary>
	public Texture[] event_flag_icons;
	/// <summary>
	/// Indexed by (int)RewardType.
	/// </summary>
	public Texture[] reward_icons;
	/// <summary>
	/// The list's row (inactive); it is copied into its parent for each event.
	/// </summary>
	public GuiEventDetails event_item_template;

	/// <summary>
	/// The rows were made from these: the events' list and the ids of EventManager's ended events.
	/// </summary>
	Achievement[] m_shown_events;
	string m_shown_ended_ids;
	List<AchievementEx> m_ended_events = new List<AchievementEx>();
	GuiEventDetails m_selected_item;
	AchievementEx m_selected_event;
	MissionId m_selected_survival_mission = MissionId.NONE;

	public virtual void Awake()
	{
		s_instance = this;
		EventManager.EventsReloaded += OnEventsReloaded;
	}

	/// <summary>
	/// The events kept on the device are shown until the service's list comes.
	/// </summary>
	public virtual void Start()
	{
		OnEventsReloaded(false);
	}

	public virtual void OnDestroy()
	{
		EventManager.EventsReloaded -= OnEventsReloaded;
		if (s_instance == this)
			s_instance = null;
	}

	/// <summary>
	/// The service's events become the game's events when they changed (or none were made yet), and the list shows
	/// them. The rows are made again only when the events or the ended ones changed: a row of an ended event asks for
	/// a download, whose same answer must not make the row again.
	/// </summary>
	public virtual void OnEventsReloaded(bool _changed)
	{
		if (Achievements.s_instance && (_changed || Achievements.s_events_achievements == null || Achievements.s_events_achievements.Length == 0))
			Achievements.s_instance.CreateEventsListFromDB();
		string ended_ids = string.Join(",", EventManager.old_list.Select(e => e.ID).ToArray());
		if (m_shown_events != Achievements.s_events_achievements || ended_ids != m_shown_ended_ids)
		{
			m_shown_events = Achievements.s_events_achievements;
			m_shown_ended_ids = ended_ids;
			UpdateEventsList();
		}
		UpdateNotifyNumber();
	}

	/// <summary>
	/// One copy of the template row for each event, in the events' order, then one for each ended event of
	/// EventManager's old list (kept on the device) that the events no longer hold, so its reward can still be claimed.
	/// </summary>
	public virtual void UpdateEventsList()
	{
		if (!event_item_template)
			return;
		Transform list = event_item_template.transform.parent;
		for (int i = list.childCount - 1; i >= 0; i--)
		{
			GameObject row = list.GetChild(i).gameObject;
			if (row != event_item_template.gameObject)
			{
				row.SetActive(false);
				Destroy(row);
			}
		}
		List<AchievementEx> events = new List<AchievementEx>();
		if (Achievements.s_events_achievements != null)
			for (int i = 0; i < Achievements.s_events_achievements.Length; i++)
				if (Achievements.s_events_achievements[i] as AchievementEx)
					events.Add((AchievementEx)Achievements.s_events_achievements[i]);
		for (int i = 0; i < m_ended_events.Count; i++)
			if (m_ended_events[i])
				Destroy(m_ended_events[i].gameObject);
		m_ended_events.Clear();
		foreach (EventDBO old in EventManager.old_list)
		{
			AchievementEx ev = events.Exists(e => e.GetIdentifier() == old.ID) ? null : AchievementEx.CreateEventFromDBO(old);
			if (!ev)
				continue;
			ev.LoadState();
			m_ended_events.Add(ev);
		}
		events.AddRange(m_ended_events);
		for (int i = 0; i < events.Count; i++)
		{
			GameObject go = (GameObject)Instantiate(event_item_template.gameObject);
			go.name = events[i].GetIdentifier();
			go.transform.parent = list;
			go.SetActive(true);
			GuiEventDetails item = go.GetComponent<GuiEventDetails>();
			item.SetAchievement(events[i]);
			item.UpdateGui();
		}
		UITable table = list.GetComponent<UITable>();
		if (table)
			table.Reposition();
	}

	public static void ClearStaticData()
	{
		s_instance = null;
	}

	static Texture GetIcon(Texture[] _icons, int _ix)
	{
		return (_icons != null && _ix >= 0 && _ix < _icons.Length) ? _icons[_ix] : null;
	}

	public virtual Texture GetEventIcon(eEnemyType _enemy_type) { return GetIcon(event_icons, (int)_enemy_type); }
	public virtual Texture GetAirplaneIcon(PlayerPlaneType _plane_type) { return GetIcon(airplane_icons, (int)_plane_type); }
	public virtual Texture GetEventFlagIcon(EventFlag _event_flag) { return GetIcon(event_flag_icons, (int)_event_flag); }
	public virtual Texture GetRewardIcon(int _reward_type) { return GetIcon(reward_icons, _reward_type); }

	/// <summary>
	/// True once the events have been made from the service's list.
	/// </summary>
	public virtual bool EventsLoaded()
	{
		return Achievements.s_events_achievements != null;
	}

	/// <summary>
	/// Reports the number of events not yet opened.
	/// </summary>
	public virtual void UpdateNotifyNumber()
	{
		if (NotificationsWrapper.Instance == null)
			return;
		int count = 0;
		if (Achievements.s_events_achievements != null)
			for (int i = 0; i < Achievements.s_events_achievements.Length; i++)
			{
				AchievementEx ev = Achievements.s_events_achievements[i] as AchievementEx;
				if (ev && ev.isNew)
					count++;
			}
		NotificationsWrapper.Instance.SetNotificationsCount(GameNotificationType.Events, count);
	}

	/// <summary>
	/// An event chosen in the list opens its details.
	/// </summary>
	public virtual void OnSelectItem(GuiEventDetails _item)
	{
		m_selected_item = _item;
		if (_item)
			_item.OnShowDetails();
	}

	/// <summary>
	/// The event chosen on the map becomes the mission to play; null means a plain mission.
	/// </summary>
	public virtual void OnSelectMissionItemEvent(AchievementEx _event)
	{
		m_selected_event = _event;
		m_selected_survival_mission = MissionId.NONE;
		if (_event)
			GuiMainMenu.PrepareMissionFromEvent(_event);
		else
			Achievements.s_event_playing = null;
	}

	public virtual void OnSelectedSurvivalMission(MissionId _mission_id)
	{
		m_selected_survival_mission = _mission_id;
		globals.s_game_mode = (int)eGameMode.GM_SURVIVE;
	}
}
