using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// The NGUI main menu (the IMGUI menu of the first versions is gui_main_menu). It owns the menu
/// pages (GuiMenuPage under it) with a stack for Back, the shared Next button, the player info bar,
/// the bottom panel tabs and the mission selection of the map.
/// </summary>
[Serializable]
public class GuiMainMenu : MonoBehaviour
{
	[NonSerialized]
	public static GuiMainMenu s_instance = null;
	/// <summary>
	/// Rank last shown; a higher rank found on refresh gives the rank rewards and the level-up page.
	/// </summary>
	[NonSerialized]
	public static int s_last_rank = 0;
	[NonSerialized]
	public static bool s_full_game_was_unlocked = false;

	/// <summary>
	/// The same flag as gui_main_menu.s_wait_for_orientation_change, under this menu's name.
	/// </summary>
	public static bool s_wait_for_orientation_change
	{
		get { return gui_main_menu.s_wait_for_orientation_change; }
		set { gui_main_menu.s_wait_for_orientation_change = value; }
	}

	public eGuiMenuPageType start_page_type = eGuiMenuPageType.GMP_MAIN_MENU;
	public GuiAchievementsForMission gui_achievements_for_mission;
	public GuiTutorial gui_tutorial;
	public Material mission_doodle_material;
	public Texture mission_select_airplane_icon;
	public Texture mission_select_locked_icon;
	public Color mission_select_boss_color = Color.red;

	public UIButton next_button;
	public UILabel next_button_label;
	public UIButton next_button_on_map;
	public UISprite plane_icon_sprite;

	public UILabel coins_label;
	public UILabel gems_label;
	public UILabel energy_label;
	public UILabel event_points_label;
	public UILabel rank_label;
	public UISlider rank_slider;

	public UIToggle challenges_tab_toggle;
	public UIToggle achievements_tab_toggle;
	public UIToggle stars_tab_toggle;

	GuiMenuPage[] m_pages;
	List<GuiMenuPage> m_page_stack = new List<GuiMenuPage>();

	public virtual void Awake()
	{
		s_instance = this;
		// The menu was shown: a mission's end may go back to it (the legacy menu sets the same flag).
		gui_main_menu.s_initialized = true;
		m_pages = GetComponentsInChildren<GuiMenuPage>(true);
		GuiMissionItem.SetSelectedMission(null);
	}

	/// <summary>
	/// Back from a mission the menu opens on its result: the event's, survival's, the victory or the
	/// game over page.
	/// </summary>
	public virtual void Start()
	{
		// Kept through the levels, so a rank gained in a mission shows its page back in the menu.
		if (s_last_rank == 0)
			s_last_rank = PlayerInventory.GetRank();
		// As the legacy menu does: the cached scores and achievements are reported once the menu is up.
		Achievements.ReportScoresCached();
		Achievements.ReportAchievementsCached();
		eGuiMenuPageType page_type = start_page_type;
		GameFinishedReason reason = globals.s_game_finished_reason;
		if (reason == GameFinishedReason.GFR_ARCADE_VICTORY || reason == GameFinishedReason.GFR_GAME_OVER)
		{
			if (GuiVictory.s_played_event != null)
				page_type = eGuiMenuPageType.GMP_EVENT_VICTORY;
			else if (globals.IsSurvival())
				page_type = eGuiMenuPageType.GMP_SURVIVAL_VICTORY;
			else
				page_type = reason == GameFinishedReason.GFR_ARCADE_VICTORY ? eGuiMenuPageType.GMP_ARCADE_VICTORY : eGuiMenuPageType.GMP_GAME_OVER;
			if (!FindMenuPage(page_type))
				page_type = start_page_type;
		}
		globals.s_game_finished_reason = GameFinishedReason.GFR_NONE;
		if (page_type != start_page_type)
			ActivateMenuPage(start_page_type);
		ActivateMenuPage(page_type);
		UpdateGui();
		// The once-a-day check as the menu starts on its own page (a mission's result shows first): a reward due opens
		// the daily reward page, whose Next takes it.
		if (page_type == start_page_type && PlayerInventory.CheckDailyReward())
		{
			BillingSystem.s_daily_reward_due = true;
			ActivateMenuPage(eGuiMenuPageType.GMP_SHOP_DAILY_REWARD);
		}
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

	//---------------------------------------------------------------------
	public static GuiMenuPage FindMenuPage(eGuiMenuPageType _page_type)
	{
		if (!s_instance || s_instance.m_pages == null)
			return null;
		for (int i = 0; i < s_instance.m_pages.Length; i++)
			if (s_instance.m_pages[i] && s_instance.m_pages[i].page_type == _page_type)
				return s_instance.m_pages[i];
		return null;
	}

	public virtual GuiMenuPage GetActivePage()
	{
		return m_page_stack.Count == 0 ? null : m_page_stack[m_page_stack.Count - 1];
	}

	/// <summary>
	/// Opens a page, or runs a GMP_SPECIAL action: Back closes the top page and shows the one under
	/// it, Next follows the active page, Load mission and Play event start the prepared mission,
	/// Buy item buys on the active page, Redeem code asks for a code. The main menu page clears the stack.
	/// </summary>
	public static void ActivateMenuPage(eGuiMenuPageType _page_type)
	{
		if (!s_instance)
			return;
		s_instance.ActivatePageInternal(_page_type);
	}

	void ActivatePageInternal(eGuiMenuPageType _page_type)
	{
		GuiMenuPage current = GetActivePage();
		switch (_page_type)
		{
		case eGuiMenuPageType.GMP_NONE:
			return;
		case eGuiMenuPageType.GMP_SPECIAL_BACK:
			if (m_page_stack.Count <= 1)
			{
				ActivatePageInternal(eGuiMenuPageType.GMP_MAIN_MENU);
				return;
			}
			m_page_stack.RemoveAt(m_page_stack.Count - 1);
			if (current)
				current.DeactivatePage();
			GetActivePage().ActivatePage();
			UpdateNextButtonState();
			return;
		case eGuiMenuPageType.GMP_SPECIAL_NEXT:
			OnNextButtonClick();
			return;
		case eGuiMenuPageType.GMP_SPECIAL_LOAD_MISSION:
		case eGuiMenuPageType.GMP_SPECIAL_PLAY_EVENT:
			LoadPreparedMission();
			return;
		case eGuiMenuPageType.GMP_SPECIAL_BUY_ITEM:
			if (current)
				current.gameObject.BroadcastMessage("BuyItem", null, SendMessageOptions.DontRequireReceiver);
			return;
		case eGuiMenuPageType.GMP_SPECIAL_REDEEM_CODE:
			BillingSystem.DoRedeemCode();
			return;
		}

		GuiMenuPage page = FindMenuPage(_page_type);
		if (!page)
			return;
		if (_page_type == eGuiMenuPageType.GMP_MAIN_MENU)
		{
			for (int i = m_page_stack.Count - 1; i >= 0; i--)
				if (m_page_stack[i] && m_page_stack[i] != page)
					m_page_stack[i].DeactivatePage();
			m_page_stack.Clear();
		}
		else if (current && current != page)
		{
			// A pop-up opens over the page under it; any other page replaces it on screen, and the pages a pop-up was over.
			for (int i = m_page_stack.Count - 1; !page.pop_up && i >= 0; i--)
			{
				m_page_stack[i].DeactivatePage();
				if (!m_page_stack[i].pop_up)
					break;
			}
			if (current.remove_from_stack)
				m_page_stack.Remove(current);
		}
		m_page_stack.Remove(page);
		m_page_stack.Add(page);
		page.ActivatePage();
		// The plane selection is prepared as it opens, from whichever page or button opens it.
		if (_page_type == eGuiMenuPageType.GMP_PLANE_SELECTION)
			page.SendMessage("InitPlaneSelection", SendMessageOptions.DontRequireReceiver);
		UpdateNextButtonState();
	}

	public static bool IsMenuTutorialActive()
	{
		return s_instance && s_instance.gui_tutorial && s_instance.gui_tutorial.IsTutorialActive();
	}

	//---------------------------------------------------------------------
	/// <summary>
	/// The shared Next button: a page with a next page goes there, any other page handles
	/// OnNextButtonClick itself.
	/// </summary>
	public virtual void OnNextButtonClick()
	{
		GuiMenuPage page = GetActivePage();
		if (!page)
			return;
		if (page.next_page_type != eGuiMenuPageType.GMP_NONE)
			ActivatePageInternal(page.next_page_type);
		else
			page.gameObject.SendMessage("OnNextButtonClick", null, SendMessageOptions.DontRequireReceiver);
	}

	public virtual void EnableNextButton(bool _enable)
	{
		if (next_button)
			next_button.isEnabled = _enable;
	}

	public virtual void EnableNextButtonOnMap(bool _enable)
	{
		if (next_button_on_map)
			next_button_on_map.isEnabled = _enable;
	}

	public virtual void SetNextButtonText(string _text)
	{
		if (next_button_label)
			next_button_label.text = Localization.Get(_text);
	}

	/// <summary>
	/// Plane selection goes on only with an owned plane, the map only with a mission selected.
	/// </summary>
	public virtual void UpdateNextButtonState()
	{
		GuiMenuPage page = GetActivePage();
		if (!page)
			return;
		if (page.page_type == eGuiMenuPageType.GMP_PLANE_SELECTION)
		{
			PlayerPlaneModel plane = player_controller.s_instance ? player_controller.s_instance.GetActivePlaneModel() : null;
			EnableNextButton(plane && plane.IsPurchased());
		}
		else if (page.page_type == eGuiMenuPageType.GMP_ARCADE_MAP)
		{
			EnableNextButton(GetSelectedMisionItem() != null);
			EnableNextButtonOnMap(GetSelectedMisionItem() != null);
		}
		else if (page.next_page_type != eGuiMenuPageType.GMP_NONE)
			EnableNextButton(true);
	}

	//---------------------------------------------------------------------
	/// <summary>
	/// The mission map item becomes the mission to play: campaign parts in arcade mode, the
	/// survival mission in survival mode, with no event.
	/// </summary>
	public static void SetSelectedMission(GuiMissionItem _mission_item)
	{
		if (!_mission_item)
			return;
		Achievements.s_event_playing = null;
		Missions.s_mission_id = _mission_item.mission_id;
		Missions.s_mission_part = _mission_item.mission_part;
		if (globals.s_difficulty % 3 != (int)_mission_item.difficulty)
			globals.s_difficulty = (int)_mission_item.difficulty;
		globals.s_game_mode = (int)(Missions.IsSurvivalMission(_mission_item.mission_id) ? eGameMode.GM_SURVIVE : eGameMode.GM_ARCADE);
		if (s_instance)
		{
			if (s_instance.gui_achievements_for_mission)
				s_instance.gui_achievements_for_mission.OnUpdateFromSelectedMission();
			s_instance.UpdatePlaneIcon();
			s_instance.UpdateNextButtonState();
		}
	}

	/// <summary>
	/// The event's first part becomes the mission to play, in the event's game mode.
	/// </summary>
	public static void PrepareMissionFromEvent(AchievementEx _event)
	{
		if (!_event)
			return;
		Achievements.s_event_playing = _event;
		MissionPartData first = _event.GetFirstMissionPartData();
		if (first)
		{
			Missions.s_mission_id = first.mission_part.mission_id;
			Missions.s_mission_part = first.mission_part.mission_part;
			globals.s_difficulty = (int)first.mission_part.difficulty;
		}
		globals.s_game_mode = (int)_event.game_mode;
	}

	public virtual GuiMissionItem GetSelectedMisionItem()
	{
		return GuiMissionItem.GetSelected();
	}

	public virtual GuiMissionItem GetGuiMissionItem(MissionId _mission_id, int _mission_part, eDifficulty _difficulty)
	{
		GuiMissionItem[] items = GetComponentsInChildren<GuiMissionItem>(true);
		for (int i = 0; i < items.Length; i++)
			if (items[i].IsMissionInfoEqualTo(_mission_id, _mission_part, _difficulty))
				return items[i];
		return null;
	}

	public virtual void SelectBottomPanelTab(BottomPanelTab _tab)
	{
		UIToggle toggle = _tab == BottomPanelTab.BPT_CHALLENGES ? challenges_tab_toggle : (_tab == BottomPanelTab.BPT_ACHIEVEMENTS ? achievements_tab_toggle : stars_tab_toggle);
		if (toggle)
			toggle.value = true;
	}

	/// <summary>
	/// Shows the plane of the mission to play: the event's plane, else the selected plane.
	/// </summary>
	public virtual void UpdatePlaneIcon()
	{
		if (!GuiShop.GetInstance() || !player_controller.s_instance)
			return;
		// The map's plane icons follow the plane and the selected mission too.
		foreach (GuiShopPlaneIcon icon in GetComponentsInChildren<GuiShopPlaneIcon>(true))
			icon.UpdateGui();
		if (!plane_icon_sprite)
			return;
		PlayerPlaneType plane_type = Achievements.EventAirplaneSpecific() ? Achievements.s_event_playing.airplane_type : player_controller.s_instance.GetActivePlaneModel().plane_type;
		UISprite sprite = GuiShop.GetInstance().FindPlaneIconSprite(plane_type);
		if (sprite)
		{
			plane_icon_sprite.atlas = sprite.atlas;
			plane_icon_sprite.spriteName = sprite.spriteName;
		}
	}

	//---------------------------------------------------------------------
	/// <summary>
	/// Starts the prepared mission from the menu.
	/// </summary>
	public virtual void LoadPreparedMission()
	{
		// The mission part's energy cost, shown beside it on the map, is spent as it starts; with less energy the
		// mission does not start and the message page says so.
		MissionPartData part = Missions.GetMissionPartData(Missions.s_mission_id, Missions.s_mission_part, globals.s_difficulty);
		if (part && PlayerInventory.GetEnergy() < part.energy_cost)
		{
			if (GuiMessagePage.s_instance)
				GuiMessagePage.s_instance.ShowModal(Localization.Get("Not enough energy"), Localization.Get("This mission needs more energy.\nEnergy refills with time."), MessagePageType.MPT_OK);
			return;
		}
		if (part)
			PlayerInventory.AddEnergy(-part.energy_cost);
		globals.OnGameStartedFromMainMenu();
		Missions.LoadPreparedMission();
	}

	/// <summary>
	/// The map opens on the selected or last played mission.
	/// </summary>
	public virtual void OnArcadeSelected()
	{
		GuiMissionItem[] items = GetComponentsInChildren<GuiMissionItem>(true);
		for (int i = 0; i < items.Length; i++)
			items[i].UpdateGui();
		UpdateNextButtonState();
	}

	/// <summary>
	/// The player confirmed the orientation change: the other orientation is stored and the menu
	/// waits for the screen to turn.
	/// </summary>
	public virtual void OnChangeOrientationFromConfirmDialog()
	{
		bool landscape = PlatformUtils.IsLandscape();
		PlayerPrefs.SetInt("xperia_screen_orientation", landscape ? 1 : 0);
		s_wait_for_orientation_change = true;
		Screen.orientation = landscape ? ScreenOrientation.Portrait : ScreenOrientation.LandscapeLeft;
	}

	//---------------------------------------------------------------------
	public static void UpdateGuiStatic()
	{
		if (s_instance)
			s_instance.UpdateGui();
	}

	public static void UpdateGuiPlayerInfoStatic()
	{
		if (s_instance)
			s_instance.UpdateGuiPlayerInfo();
	}

	public virtual void UpdateGui()
	{
		int rank = PlayerInventory.GetRank();
		if (rank > s_last_rank)
		{
			PlayerInventory.AddRankRewards(s_last_rank);
			s_last_rank = rank;
			ActivateMenuPage(eGuiMenuPageType.GMP_RANK_LEVEL_UP);
		}
		UpdateGuiPlayerInfo();
		// The scores the menu shows: survival's (GuiScore) and the score multiplier (GuiScoreMp).
		foreach (GuiScore score in GetComponentsInChildren<GuiScore>(true))
			score.UpdateGui();
		foreach (GuiScoreMp score_mp in GetComponentsInChildren<GuiScoreMp>(true))
			score_mp.UpdateGui();
		// The map's items follow the data (reloaded from the cloud); the picked one is picked again as it shows.
		if (GetSelectedMisionItem())
			GetSelectedMisionItem().selected_before_reload = true;
		OnArcadeSelected();
		UpdatePlaneIcon();
		UpdateNextButtonState();
	}

	public virtual void UpdateGuiPlayerInfo()
	{
		if (coins_label)
			coins_label.text = PlayerInventory.GetCoins().ToString();
		if (gems_label)
			gems_label.text = PlayerInventory.GetGems().ToString();
		if (energy_label)
			energy_label.text = PlayerInventory.GetEnergy() + "/" + PlayerInventory.GetMaxEnergy();
		if (event_points_label)
			event_points_label.text = PlayerInventory.GetEventPoints().ToString();
		if (rank_label)
			rank_label.text = PlayerInventory.GetRank().ToString();
		if (rank_slider)
			rank_slider.value = PlayerInventory.GetCurrentRankSliderValue();
	}
}
