/*
 * Drives one selectable mission or event tile on the map. It greys out or locks the tile, lights
 * its achievement stars and shows up to three challenger photos. One static field holds the tile
 * picked across all instances, and OnClick routes each click to selection or to a lock message.
 * UpdateGui flags the tile matching the last played game, and the next Update fakes a click on it
 * once events are loaded, restoring the selection after a reload. Work that needs the tile active
 * (GUI refresh, photo reload) is retried from Update.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using VelvoNia;
using Wrappers = VelvoNia.Wrappers;
using VelvoNia.Helpers;
using VelvoNia.Objects;

[System.Serializable]
public class GuiMissionItem : MonoBehaviour
{
	/// <summary>
	/// Together with mission_part and difficulty, this identifies the campaign mission when no
	/// event is attached, and is used for unlock checks, labels, stars and energy cost.
	/// </summary>
	public MissionId mission_id = MissionId.BERLIN_1;
	public int mission_part = 1;
	public eDifficulty difficulty = eDifficulty.EASY;
	
	public UILabel mission_name_ui_label = null;
	public GameObject mission_locked_ui_root;
	public UISprite mission_selection_ui_sprite;
	public UISprite mission_ui_sprite;
	public GameObject airplane_ui_root;
	public UITexture airplane_ui_texture;
	public GameObject mission_texture_root;	
	
	public UISprite ach_star_1;
	public UISprite ach_star_2;
	public UISprite ach_star_3;
	
	public UITexture challenge_1;
	public UITexture challenge_2;
	public UITexture challenge_3;
	
	/// <summary>
	/// Found in Awake only when the star sprites are not assigned, so a tile uses either this child
	/// component or the three stars for achievements.
	/// </summary>
	GuiAchievementsForMission m_gui_achievements_for_mission = null;
	
	bool m_boss_fight = false;
	
	/// <summary>
	/// When set, the tile stands for an event instead of a campaign mission, and most branches
	/// below switch on it.
	/// </summary>
	AchievementEx m_event = null;	
	/// <summary>
	/// Set by UpdateGui or SelectMissionItem for the tile matching the last played game, and turned
	/// into update_next_frame by Update.
	/// </summary>
	bool m_is_last_played = false;
		
	public void Awake()
	{
		if(!ach_star_1)
		{
			// The child is given this tile's mission identity once here, so mission_id,
			// mission_part and difficulty must be set before Awake.
			m_gui_achievements_for_mission = this.gameObject.GetComponentInChildren(typeof(GuiAchievementsForMission)) as GuiAchievementsForMission;
			if(m_gui_achievements_for_mission)
				m_gui_achievements_for_mission.SetMissionInfo(mission_id, mission_part, difficulty);
		}
	}
	
	public void Start()
	{		
		// Cleared so that a failed first load is retried from Update.
		challengers_photos_loaded = false;
		
		// Subscribes before the first manual load so later reloads from SocialEx refresh the
		// photos too; OnDestroy removes the handler.
		SocialEx.Instance.ChallengesReloaded += this.ChallengesReloaded;		
		ChallengesReloaded();
	}
	
	public void OnDestroy()
	{
		if(SocialEx.Instance)
			SocialEx.Instance.ChallengesReloaded -= this.ChallengesReloaded;
		
		if(s_selected_mission == this)
			SetSelectedMission(null);
	}
	
	public void ChallengesReloaded()
	{		
		// Tiles without all three photo slots skip challenges entirely.
		if(!challenge_1 || !challenge_2 || !challenge_3)
			return;
		
		if(m_event)
			SetChallenges(SocialEx.Instance.GetEventChallenges(((Achievement)m_event).GetIdentifier()));
		else
			SetChallenges(SocialEx.Instance.GetEventChallenges(string.Empty));
	}
	
	/// <summary>
	/// Fills the three photo slots in order from the list, skipping challenges without sender info.
	/// For example, a list of [null sender, A, B] shows A in slot 1 and B in slot 2 and hides slot
	/// 3. A slot whose photo is still null clears challengers_photos_loaded, so Update keeps
	/// calling ChallengesReloaded until every shown photo has arrived.
	/// </summary>
	public void SetChallenges(List<ChallengeDBO> challenges)
	{
		challengers_photos_loaded = true;
		
		var i = 0;
		while(challenges.Count > i && challenges[i].SenderPlayerInfo == null)
			++i;
					
		if(challenges.Count > i)
		{
			challenge_1.gameObject.SetActive(true);
			challenge_1.mainTexture = (Texture)challenges[i].SenderPlayerInfo.Photo;
			if(challenge_1.mainTexture == null)
				challengers_photos_loaded = false;
			++i;
			
			while(challenges.Count > i && challenges[i].SenderPlayerInfo == null)
				++i;
			
			if(challenges.Count > i)
			{
				challenge_2.gameObject.SetActive(true);
				challenge_2.mainTexture = (Texture)challenges[i].SenderPlayerInfo.Photo;
				if(challenge_2.mainTexture == null)
					challengers_photos_loaded = false;
				++i;
				
				while(challenges.Count > i && challenges[i].SenderPlayerInfo == null)
					++i;
				
				if(challenges.Count > i)
				{
					challenge_3.gameObject.SetActive(true);
					challenge_3.mainTexture = (Texture)challenges[i].SenderPlayerInfo.Photo;	
					if(challenge_3.mainTexture == null)
						challengers_photos_loaded = false;
				}
				else
					challenge_3.gameObject.SetActive(false);
			}
			else
			{
				challenge_2.gameObject.SetActive(false);
				challenge_3.gameObject.SetActive(false);
			}
		}
		else
		{
			challenge_1.gameObject.SetActive(false);
			challenge_2.gameObject.SetActive(false);
			challenge_3.gameObject.SetActive(false);
		}
		
	}
	
	/// <summary>
	/// When true, the next Update on an active tile simulates a click to restore the last played or
	/// reselected tile.
	/// </summary>
	bool update_next_frame = false;
	/// <summary>
	/// Chooses how the restoring click is made: a direct OnClick plus toggle, or a broadcast click
	/// followed by a bottom panel tab choice.
	/// </summary>
	public bool selected_before_reload = false;
	public bool challengers_photos_loaded = false;
	/// <summary>
	/// Makes the next active Update pick the main menu bottom tab for this tile, after which it is
	/// cleared.
	/// </summary>
	public bool update_bottom_panel = false;
	
	public void OnEnable()
	{
		// The lock button shows when the event needs the full game, is itself locked, or needs a
		// newer game version.
		if(m_event && this.lock_button)
			lock_button.gameObject.SetActive(m_event != null && ((!m_event.isFree && !globals.HasFullGame()) || !m_event.IsUnlocked()
						|| Wrappers.GameDataWrapper.CompareVersions(VelvoNia.GlobalEx.gameVersion, m_event.minVersion)));
	}
	
	public void Update()
	{
		// Dropped while inactive so a stale tab request is not applied later.
		if(!gameObject.activeInHierarchy)
			update_bottom_panel = false;
		
		if(update_bottom_panel && GuiMainMenu.s_instance)
		{
			// Event tiles prefer the challenges tab if any exist, then achievements once all
			// rewards are picked, otherwise stars; campaign tiles choose only between challenges
			// and stars.
			if(m_event)
				if(SocialEx.Instance.GetEventChallenges(m_event.GetIdentifier()).Count > 0)
					GuiMainMenu.s_instance.SelectBottomPanelTab(BottomPanelTab.BPT_CHALLENGES);
				else if(m_event.AllRewardsPicked())
					GuiMainMenu.s_instance.SelectBottomPanelTab(BottomPanelTab.BPT_ACHIEVEMENTS);
				else
					GuiMainMenu.s_instance.SelectBottomPanelTab(BottomPanelTab.BPT_STARS);
			else if(SocialEx.Instance.GetEventChallenges(string.Empty).Count > 0)
						GuiMainMenu.s_instance.SelectBottomPanelTab(BottomPanelTab.BPT_CHALLENGES);
			else
				GuiMainMenu.s_instance.SelectBottomPanelTab(BottomPanelTab.BPT_STARS);
									
			this.update_bottom_panel = false;
		}
		
		if(gameObject.activeInHierarchy && update_next_frame)
		{
			
			Logger.LogInfo("selecting............. " + this.name + " selected_before_reload == " + this.selected_before_reload);
			if(selected_before_reload)
			{
				// Calling OnClick directly reaches only this component; the toggle message then
				// marks the tile as selected in the UI.
				OnClick();
				gameObject.SendMessage("OnToggleSetTrue", null,  SendMessageOptions.DontRequireReceiver);
			}
			else
			{
				// SendMessage reaches OnClick on every component of this object, including this
				// one.
				gameObject.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
				this.update_bottom_panel = true;
			}
			
			m_is_last_played = false;			
			update_next_frame = false;
			this.selected_before_reload = false;
		}		
		
		// Queues the restoring click only while no other tile is selected and the events list has
		// loaded, so event tiles can find their data.
		if(m_is_last_played)
			if(!s_selected_mission || s_selected_mission == this)
				if(GuiEvents.s_instance.EventsLoaded())
					update_next_frame = true;

		if(updateGuiLater)
			UpdateGui();		
		
		if(gameObject.activeInHierarchy && challengers_photos_loaded == false)
			ChallengesReloaded();
	}

	public bool updateGuiLater = false;
	public void UpdateGui()
	{
		// Events count as unlocked here; their locking is shown through lock_button instead of the
		// greyed tile.
		bool unlocked = (!m_event ? Missions.IsMissionPartUnlocked(mission_id, mission_part, (int)difficulty) : true);
		
		if(m_event && this.lock_button)
			lock_button.gameObject.SetActive(m_event != null && ((!m_event.isFree && !globals.HasFullGame()) || !m_event.IsUnlocked()
						|| Wrappers.GameDataWrapper.CompareVersions(VelvoNia.GlobalEx.gameVersion, m_event.minVersion)));
		
		if(!gameObject.activeInHierarchy)
		{
			// An inactive tile defers the rest of the refresh until Update runs again on an active
			// tile.
			updateGuiLater = true;
			return;
		}
		
		
		updateGuiLater = false;
		if(mission_name_ui_label)
		{		
			if(m_event)
				mission_name_ui_label.text = m_event.short_name;			
			else if(mission_id == MissionId.SURVIVAL_JAPAN_1)
				mission_name_ui_label.text = "Survival";
			else
				mission_name_ui_label.text = (Missions.GetMissionPartIx(mission_id, mission_part, (int)difficulty) + 1).ToString();
		}		
		
		if(mission_locked_ui_root)
			mission_locked_ui_root.SetActive(!unlocked);
		
		if(airplane_ui_root)
			airplane_ui_root.SetActive(unlocked);
		
		if(airplane_ui_texture && GuiMainMenu.s_instance &&
			GuiMainMenu.s_instance.mission_select_airplane_icon &&
			GuiMainMenu.s_instance.mission_select_locked_icon)
		{
			airplane_ui_texture.mainTexture = !unlocked ? GuiMainMenu.s_instance.mission_select_locked_icon :
															GuiMainMenu.s_instance.mission_select_airplane_icon;
			airplane_ui_texture.color = m_boss_fight && unlocked ? GuiMainMenu.s_instance.mission_select_boss_color : Color.white;			
		}		
		
		UIButton button = (UIButton)GetComponent(typeof(UIButton));
		if(button)
			button.isEnabled = unlocked;

		// Unlocked survival tiles, as an event or as the survival mission, get a distinct tint,
		// other unlocked tiles white, and locked tiles black.
		if(mission_ui_sprite)
			mission_ui_sprite.color = unlocked ? ((m_event ? m_event.game_mode == eGameMode.GM_SURVIVE : false) || mission_id == MissionId.SURVIVAL_JAPAN_1 ? new Color(1.0f, 0.3125f, 0.0f, 1.0f) : Color.white) : Color.black;
		
		if(mission_selection_ui_sprite)
		{
			// Only the RGB channels switch between 1 and 0; the sprite's alpha is kept.
			Color _color = mission_selection_ui_sprite.color;
			_color.r = unlocked ? 1.0f : 0.0f;
			mission_selection_ui_sprite.color = _color;
			
			_color = mission_selection_ui_sprite.color;
			_color.g = unlocked ? 1.0f : 0.0f;
			mission_selection_ui_sprite.color = _color;
			
			_color = mission_selection_ui_sprite.color;
			_color.b = unlocked ? 1.0f : 0.0f;
			mission_selection_ui_sprite.color = _color;
		}

		m_is_last_played = false;		
		bool current = false;
		
		// An explicit selection wins; otherwise the tile matching the last played event, survival
		// mission or arcade mission counts as current.
		if(s_selected_mission)
			current = (s_selected_mission == this);
		else if(Missions.s_last_played_type == LastPlayedType.LPT_EVENT)
		{
			if(m_event && ((Achievement)m_event).GetIdentifier() == Missions.s_last_played_event_id)
				current = true;
		}
		else if(Missions.s_last_played_type == LastPlayedType.LPT_SURVIVAL)
		{			
			if(Missions.s_last_played_survival.mission_id == mission_id &&
				Missions.s_last_played_survival.mission_part == mission_part)
				current = true;
		}
		else if(Missions.s_last_played_type == LastPlayedType.LPT_ARCADE
			&& IsMissionInfoEqualTo(Missions.s_mission_id, Missions.s_mission_part, globals.GetDifficultyModulo()))
			current = true;			
	
		if(gameObject.activeInHierarchy)
		{
			// Only an active tile can be marked, so the restoring click in Update targets a
			// visible tile.
			if(current)
				m_is_last_played = true;
		}
		
		if(m_gui_achievements_for_mission)
			m_gui_achievements_for_mission.UpdateGui();
		
		if(ach_star_1 && ach_star_2 && ach_star_3)
		{
			ach_star_1.color = Color.black;
			ach_star_2.color = Color.black;
			ach_star_3.color = Color.black;
							
			// The first three arcade achievements for this mission each light one star when done;
			// any beyond the third are ignored and a null array leaves all stars black.
			Achievement[] ach = Achievements.GetAchievementsForMission(mission_id, mission_part, difficulty, eGameMode.GM_ARCADE);
			if(ach!=null)
			{
				for(int i = 0; i< ach.Length; i++)
				{
					if(ach[i].done)
					{
						if(i==0)
							ach_star_1.color = Color.white;
						else if(i==1)
							ach_star_2.color = Color.white;
						else if(i==2)
							ach_star_3.color = Color.white;
					}
				}
			}
		}
	}
	
	public bool IsMissionInfoEqualTo(MissionId _mission_id, int _mission_part, eDifficulty _difficulty)
	{
		return (mission_id == _mission_id) && (mission_part == _mission_part) && (difficulty == _difficulty);
	}
	
	public bool IsMissionInfoEqualTo(MissionPart _mission_identifier)
	{
		return (mission_id == _mission_identifier.mission_id) && (mission_part == _mission_identifier.mission_part) && (difficulty == _mission_identifier.difficulty);
	}	
	
	public void OnChallengerPhotoClick()
	{
		
		OnClick();
	}
	
	public void OnClick()
	{
		// Event clicks take one of three paths: the event needs a newer version, the event is
		// playable (free or full game and unlocked), or it is locked.
		if(m_event)
		{
			if(Wrappers.GameDataWrapper.CompareVersions(GlobalEx.gameVersion, m_event.minVersion)) // Only for HIGHER VERSION			
			{
				// Without a lock button, a click on a newer-version event does nothing.
				if(lock_button)
				{
					lock_button.gameObject.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
					OnHigherVersionEventClicked();
				}
			}
			else if((m_event.isFree || globals.HasFullGame()) && m_event.IsUnlocked())
			{			
				SetSelectedMission(this);
				
				if(GuiEvents.s_instance)
					GuiEvents.s_instance.OnSelectMissionItemEvent(m_event);
				
				if(GuiMainMenu.s_instance.gui_achievements_for_mission && GuiMainMenu.s_instance.gui_achievements_for_mission.mission_name_label)
					GuiMainMenu.s_instance.gui_achievements_for_mission.mission_name_label.text = m_event.short_name;
				
				if(GuiMainMenu.s_instance)
					GuiMainMenu.s_instance.UpdatePlaneIcon();
				
				UpdateGui();
				print("Selected Event " + m_event.short_name);
				
				// The event is still selected when its plane is locked; the message only tells the
				// player which airplane is needed.
				if(!m_event.IsPlaneUnlocked())
					OnEventPlaneLockClicked();
			}
			else			
			{
				if(lock_button)
				{
				
					lock_button.gameObject.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
					
					if(m_event.isFree || globals.HasFullGame())
						OnEventLockClicked();
					else
						OnFullVersionEventLockClicked();
				}
			}
		}
		else if(Missions.IsMissionPartUnlocked(mission_id, mission_part, (int)difficulty))
		{
			SetSelectedMission(this);
			
			print("Selected Mission " + mission_id.ToString() + "-" + mission_part.ToString() + "  " + difficulty.ToString());
			
			// Campaign selection is also passed to the main menu. Events get null, so any
			// previously shown event details are replaced.
			GuiMainMenu.SetSelectedMission(this);
			if(GuiEvents.s_instance)
			{
				GuiEvents.s_instance.OnSelectMissionItemEvent(null);
				
				if(mission_id == MissionId.SURVIVAL_JAPAN_1)
					GuiEvents.s_instance.OnSelectedSurvivalMission(mission_id);
			}
			
			GuiMainMenu.s_instance.EnableNextButtonOnMap(true);
		}
		else
		{
			if(lock_button)
				lock_button.gameObject.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
			
			OnLockedLevelClicked();
		}
	}

	/// <summary>
	/// Shared by all tiles so that only one is selected at a time.
	/// </summary>
	static private GuiMissionItem s_selected_mission = null;
	public UIButton lock_button;
	public void SetBossFight(bool _boss_fight) { m_boss_fight = _boss_fight; }
	public bool GetBossFight() { return m_boss_fight; }
	/// <summary>
	/// Returns 0 when no part data exists for this mission.
	/// </summary>
	public int GetEnergyCost() { MissionPartData data = Missions.GetMissionPartData(mission_id, mission_part, (int)difficulty); return (!data ? 0 : data.energy_cost); }
	public void SetEvent(AchievementEx _event) { m_event = _event; }
	public AchievementEx GetEvent() { return m_event; }
	public void SelectMissionItem()
	{
		// The tile is treated as last played, so a later Update can run the restoring click on it.
		m_is_last_played = true;
		SetSelectedMission(this);
	}
		
	public void OnLockedLevelClicked()
	{
		if(GuiMessagePage.s_instance)
		if(mission_id == MissionId.SURVIVAL_JAPAN_1)
			GuiMessagePage.s_instance.ShowModal(Localization.Get("Survival locked"), Localization.Get("Survival is locked.\nComplete first campaign mission to unlock it."), MessagePageType.MPT_OK);
		else
			GuiMessagePage.s_instance.ShowModal(Localization.Get("Mission locked"), Localization.Get("This mission is locked.\nPass previous mission to unlock it."), MessagePageType.MPT_OK);
	}
	
	public void OnEventLockClicked()
	{
		if(GuiMessagePage.s_instance)
			if(mission_id == MissionId.SURVIVAL_JAPAN_1 || !Missions.IsEventsPlayingUnlocked())
				GuiMessagePage.s_instance.ShowModal(Localization.Get("Event locked"), Localization.Get("Event is locked.\nComplete first campaign mission to unlock it."), MessagePageType.MPT_OK);
			else
				GuiMessagePage.s_instance.ShowModal(Localization.Get("Event locked"), Localization.Get("Mission is locked.\nUnlock this mission in campaign."), MessagePageType.MPT_OK);
	}

	
	public void OnEventPlaneLockClicked()
	{		
		// The airplane message appears only on the main menu page.
		if(GuiMenuPage.s_active_page_type != eGuiMenuPageType.GMP_MAIN_MENU)
			return;
		
		if(GuiMessagePage.s_instance)
		{
			// A single space is shown in place of the plane name when no event, player controller
			// or plane model is available.
			string str = " ";
			if(m_event && player_controller.s_instance)
			{
			
				PlayerPlaneModel ppm = player_controller.s_instance.GetPlayerPlaneModel(m_event.airplane_type);
				if(ppm)
					str = ppm.plane_name;
			}
			// The plane name is wrapped in NGUI colour tags inside the localized text.
			GuiMessagePage.s_instance.ShowModal(Localization.Get("Airplane locked"), Localization.Get("You will need airplane\n[00FFFF]") + str + "[-]\nto play this event", MessagePageType.MPT_OK);
		}
	}
	
	
	public void OnFullVersionEventLockClicked()
	{
		if(GuiMessagePage.s_instance)
			GuiMessagePage.s_instance.ShowModal(Localization.Get("Event locked"), Localization.Get("This event is locked in free version.\nBuy full version to play."), MessagePageType.MPT_BUY);
	}
	
	
	public void OnHigherVersionEventClicked()
	{
		if(GuiMessagePage.s_instance)
			GuiMessagePage.s_instance.ShowModal(Localization.Get("Event not downloaded"), Localization.Get("This event is available only in newer update.\nDownload recent update to play."), MessagePageType.MPT_UPDATE);
	}

	
	static public void SetSelectedMission(GuiMissionItem _mission) { s_selected_mission = _mission; }	
	static public GuiMissionItem GetSelected() { return s_selected_mission; }
}
