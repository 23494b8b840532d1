/*
 * Shows one timed event (an AchievementEx) as a list entry or a details page: labels, icons,
 * progress, countdown, leaderboard rank and rewards. It also routes clicks to participating,
 * playing, opening details or claiming rewards. SetAchievement stores the event and fills the
 * reward packages, and UpdateGui then redraws everything and starts a rank lookup. Update
 * recomputes whether the event is running from internet time and refreshes the countdown about
 * once a minute. Rank lookups go through EventManager, and GetPositionCB writes the shared
 * position and loaded flag that the rank coroutines poll. Challenge rewards come from SocialEx,
 * either during UpdateGui or when its ChallengesReloaded event fires.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using VelvoNia;
using VelvoNia.UIParts;
using VelvoNia.Objects;
using VelvoNia.Helpers;
using VelvoNia.Wrappers;

[System.Serializable]
public class GuiEventDetails : MonoBehaviour
{
	public UILabel name_label;
	public UILabel description_label;
	public UITexture icon_ui_texture;
	public UITexture icon_cornered;
	public bool icon_cornered_with_parent;
	public UISprite icon_weapon_ui_sprite;
	public bool show_one_icon_only;
	public UISlider progress_slider;
	public GuiRewardsPackage gui_rewards_package;
	public GuiRewardsPackage gui_leaderboards_rewards_package;
	public GuiRewardsPackage gui_challenges_rewards_package;
	public UILabel gui_rank_label;
	public GameObject participate_button;
	public GameObject play_button;
	public GameObject claim_reward_button;
	public UISlider time_slider;
	public UILabel time_label;
	TweenAlpha time_label_tween;
	public PlayerNickNamePageGUI nickNamePage;
	public GameObject waiting_panel;
	public GameObject real_model_label_icon;
	public UITexture mission_ui_texture;
	public UITexture island_ui_texture;
	public UILabel survival_distance_label;
	public UILabel survival_score_label;
	public GuiEvents gui_events;
	public bool rewardPage;
	public GuiEventElements[] gui_leaderboards_elements;
	public GameObject new_event_anim;
	public bool event_panel;
	/// <summary>
	/// The event being shown; while it is null, UpdateGui blanks the labels and most handlers
	/// return early.
	/// </summary>
	AchievementEx		m_achievement;
	/// <summary>
	/// Leaderboard position, with -1 meaning not fetched yet or no stored score; the rank
	/// coroutines fetch only while it is -1.
	/// </summary>
	int					m_player_position = -1;
	/// <summary>
	/// Set to true by GetPositionCB or directly when no request is needed; the rank coroutines wait
	/// until it is true.
	/// </summary>
	bool				m_position_loaded;
	/// <summary>
	/// Clone of a mission texture root parented under this object; it is destroyed when UpdateGui
	/// makes a newer clone.
	/// </summary>
	GameObject			copied_island_textures_root;
	/// <summary>
	/// Latches the finished branch of Update so it runs, and requests an event download, only once;
	/// SetAchievement does not clear it.
	/// </summary>
	bool				event_finished_right_away;
	/// <summary>
	/// Throttles the countdown refresh; setting it to Time.time - 60 makes the next Update refresh
	/// at once.
	/// </summary>
	float				last_set_label_text_time;

	public virtual void Start()
	{
		if(gui_challenges_rewards_package)
			SocialEx.Instance.ChallengesReloaded += new DataLoadedEventHandler( this.ChallengesReloaded );
		// Backdating by 60 seconds lets the first Update draw the time slider and label
		// immediately instead of a minute later.
		last_set_label_text_time = Time.time - 60f;
	}
	
	public virtual void OnDestroy()
	{
		// Removing a freshly created delegate still works because delegates compare by target and
		// method; the instance check skips this when the SocialEx instance is already gone.
		if(gui_challenges_rewards_package && SocialEx.Instance)
			SocialEx.Instance.ChallengesReloaded -= new DataLoadedEventHandler( this.ChallengesReloaded );
	}
	
	public virtual void OnClick()
	{
		// The "new" mark is cleared and saved even when the gates below then stop the selection.
		if(m_achievement && m_achievement.isNew)
		{
			m_achievement.isNew = false;
			EventManager.Instance.SetEventAsOld(m_achievement.GetIdentifier());
			if(GuiEvents.s_instance)
				GuiEvents.s_instance.UpdateNotifyNumber();
			UpdateGui();
		}

		// Selection is refused for paid events without the full game, when CompareVersions of the
		// game version and minVersion returns true, or while the event is locked.
		if(m_achievement && !m_achievement.isFree && !globals.HasFullGame())
			return;
		if(m_achievement && GameDataWrapper.CompareVersions(GlobalEx.gameVersion, m_achievement.minVersion))
			return;
		if(m_achievement && !m_achievement.IsUnlocked())
			return;

		if(GuiEvents.s_instance)
			GuiEvents.s_instance.OnSelectItem(this);
	
		UpdateGui();
	}
	
	public virtual void Update()
	{
		if(m_achievement != null)
		{
			System.DateTime time_now = InternetTime.UTCNow;
			// validTo is exclusive, so at exactly validTo the event counts as finished and the
			// else branch runs.
			m_achievement.isActive = m_achievement.validFrom <= time_now && time_now < m_achievement.validTo;
			// This branch means "the event is running now".
			if(m_achievement.isActive)
			{
				// Refreshes at most once per 60 seconds of game time; UpdateGui forces an earlier
				// refresh by backdating the timestamp.
				if(Time.time - last_set_label_text_time >= 60f)
				{
					// time_slider
					if(time_slider)
					{
						time_slider.gameObject.SetActive(true);
						// Fraction of the event already elapsed, for example 4 days into a 10 day
						// event gives 0.4; a zero-length event shows 0.
						double event_lenght = (m_achievement.validTo - m_achievement.validFrom).TotalSeconds;
						double current_lenght = (time_now - m_achievement.validFrom).TotalSeconds;
						time_slider.value = (float)(event_lenght > 0 ? current_lenght/event_lenght : 0);
					}
					// time_label
					if(time_label)
					{
						// Days truncates, so 1 day 23 hours left shows "1 Day".
						int days_untill_validTo = (m_achievement.validTo - time_now).Days;
						if(!time_label_tween)
							time_label_tween = time_label.GetComponent(typeof(TweenAlpha)) as TweenAlpha;

						// With a day or more left the label shows days and the blink tween is
						// stopped.
						if(days_untill_validTo >= 1)
						{
							if(time_label_tween && time_label_tween.enabled)
								time_label_tween.enabled = false;
							time_label.text = days_untill_validTo + " " + (days_untill_validTo != 1 ? Localization.Get("Days") : Localization.Get("Day"));
						}
						else
						{
							// Adding a minute rounds the remaining minutes up: 1:30:20 left
							// becomes 1:31:20 and shows "01:31". Under 5 minutes left, the label
							// starts blinking.
							int hours_untill_validTo = (m_achievement.validTo.AddMinutes(1) - time_now).Hours;
							int minutes_untill_validTo = (m_achievement.validTo.AddMinutes(1) - time_now).Minutes;
							double seconds_until_validTo = (m_achievement.validTo - time_now).TotalSeconds;
							if(time_label_tween && seconds_until_validTo < 5*60 && !time_label_tween.enabled)
								time_label_tween.enabled = true;

							// Hours and minutes are zero-padded by hand to two digits.
							time_label.text = string.Format("{0}:{1}",
							                          (hours_untill_validTo >= 10 ? hours_untill_validTo.ToString() : "0" + hours_untill_validTo.ToString()),
							                          (minutes_untill_validTo >= 10 ? minutes_untill_validTo.ToString() : "0" + minutes_untill_validTo.ToString()));
						}

						// The timestamp is only advanced when a label exists, so with a slider but
						// no label the slider recomputes every frame.
						last_set_label_text_time = Time.time;
					}
				}
			}
			else // done with the event
			{
				// Runs once when the event ends: it fills the slider and shows "Finished".
				if(!event_finished_right_away)
				{
					// time_slider
					if(time_slider)
					{
						time_slider.gameObject.SetActive(true);
						time_slider.value = 1;
					}
					// time_label
					if(time_label)
					{
						time_label.text = Localization.Get("Finished");
						if(time_label_tween)
						{
							// The tween is rewound so the label stays fully visible, and the
							// reference is dropped so the active branch would look it up again.
							time_label_tween.ResetToBeginning();
							time_label_tween.enabled = false;
							time_label_tween = null;
						}
					}

					// Force event redownload.
					EventManager.Instance.DownloadEvents();
					event_finished_right_away = true;
				}
			}
		}
	}
	
	public virtual void OnShowLeaderboards()
	{
		// Switches to the friends page and passes the event identifier by SendMessage;
		// DontRequireReceiver avoids an error if no handler exists there.
		if(m_achievement && GuiMainMenu.s_instance != null)
		{
			GuiMenuPage gmpf = GuiMainMenu.FindMenuPage(eGuiMenuPageType.GMP_FRIENDS);
			if(gmpf)
			{
				GuiMainMenu.ActivateMenuPage(eGuiMenuPageType.GMP_FRIENDS);
				gmpf.SendMessage("OnShowLeaderboardsForEventId", m_achievement.GetIdentifier(), SendMessageOptions.DontRequireReceiver);
			}
		}
	}
	
	/// <summary>
	/// Expects a non-null achievement, since its methods are called without a check. It does not
	/// redraw; UpdateGui or page activation does that.
	/// </summary>
	public virtual void SetAchievement(AchievementEx _achievement)
	{
		m_achievement = _achievement;
		
		if(gui_rewards_package && m_achievement.GetRewardsPackage() != null)
		{
			gui_rewards_package.SetAchievement(m_achievement);
			gui_rewards_package.SetRewardsPackage(m_achievement.GetRewardsPackage());
		}

		if(gui_leaderboards_rewards_package && m_achievement.GetTopPlayersRewardsPackage() != null)
			gui_leaderboards_rewards_package.SetRewardsPackage(m_achievement.GetTopPlayersRewardsPackage());

		// Resetting the position makes the next GetRankCR fetch the rank for the new event.
		m_player_position = -1;
	}

	/// <summary>
	/// Fetches the player's rank only while it is unknown, and shows a waiting panel meanwhile.
	/// Offline, it just hides the panel and leaves the rank at -1. Online, it waits for SocialEx
	/// player data. With no positive stored score it skips the request; otherwise it asks by score
	/// and polls until GetPositionCB answers. A known rank is clamped to at least 1 before display.
	/// </summary>
	public virtual IEnumerator GetRankCR()
	{
		if(GuiMainMenu.s_instance != null)
		{
			if(m_player_position == -1) // don't redownload player position if already downloaded, update should redownload it
			{
				if(waiting_panel)
					waiting_panel.SetActive(true);
				if(ConnectionChecker.Connected)
				{
					while(SocialEx.Instance == null || !SocialEx.Instance.PlayerDataPrepared)
						yield return null;

					string event_id = m_achievement.GetIdentifier();
					if(ScorePrefs.GetInt(event_id) <= 0)
					{
						m_player_position = -1;
						m_position_loaded = true;
					}
					else
					{
						m_position_loaded = false;
						EventManager.Instance.GetScorePosition(ScorePrefs.GetInt(event_id), event_id, GetPositionCB);
					}

					while(!m_position_loaded)
						yield return null;
				}

				if(waiting_panel)
					waiting_panel.gameObject.SetActive(false);
			}
		
			if(m_player_position != -1)
			{
				if(gui_leaderboards_rewards_package != null)
					gui_leaderboards_rewards_package.UpdateGui(Mathf.Max(1, m_player_position));
				if(gui_rank_label != null)
					gui_rank_label.text = Mathf.Max(1, m_player_position).ToString();
			}
		}
	}
	
	/// <summary>
	/// Like GetRankCR, but it drives the main menu's Claim button and asks for the position by
	/// player ID. The button stays disabled until the rank is settled and some reward can still be
	/// claimed.
	/// </summary>
	public virtual IEnumerator GetRankWithGuiCR()
	{
		if(GuiMainMenu.s_instance != null)
		{
			GuiMainMenu.s_instance.SetNextButtonText("Claim");
			GuiMainMenu.s_instance.EnableNextButton(false);
			
			if(m_player_position == -1) // don't redownload player position if already downloaded, update should redownload it
			{
				if(waiting_panel)
					waiting_panel.SetActive(true);
				if(ConnectionChecker.Connected)
				{
					while(SocialEx.Instance == null || !SocialEx.Instance.PlayerDataPrepared)
						yield return null;

					string player_id = GlobalEx.player.ID;
					string event_id = m_achievement.GetIdentifier();
					if(ScorePrefs.GetInt(event_id) <= 0)
					{
						m_player_position = -1;
						m_position_loaded = true;
					}
					else
					{
						m_position_loaded = false;
						EventManager.Instance.GetPlayerPosition(player_id, event_id, GetPositionCB);
					}
					
					while(!m_position_loaded)
						yield return null;
				}
				
				if(waiting_panel)
					waiting_panel.gameObject.SetActive(false);
			}
			
			if(m_player_position != -1 && gui_leaderboards_elements != null && m_achievement.rewards_top_players.rewards_list != null && GuiEvents.s_instance != null)
			{
				for(int i = 0; i < m_achievement.rewards_top_players.rewards_list.Length; i++)
				{
					Reward reward = m_achievement.rewards_top_players.rewards_list[i];
					// Highlights the first tier whose condition is at least the player's position,
					// for example conditions 1, 10, 100 and position 7 pick index 1; tiers past
					// the element array are ignored.
					if(i < gui_leaderboards_elements.Length && m_player_position <= reward.condition)
					{
						if(gui_leaderboards_elements[i].background_sprite)
							gui_leaderboards_elements[i].background_sprite.gameObject.SetActive(true);
						break;
					}
				}
			}
			
			// && binds tighter than ||, so either the normal reward is claimable or a known
			// position qualifies for a top-player reward.
			if(!m_achievement.HasClaimedReward())
				if(m_achievement.CanClaimReward() || m_player_position != -1 && m_achievement.CanClaimTopPlayersReward(m_player_position))
					GuiMainMenu.s_instance.EnableNextButton(true);
		}
	}

	/// <summary>
	/// Completion callback for both EventManager position requests; setting the flag releases the
	/// waiting loops in the rank coroutines.
	/// </summary>
	public virtual void GetPositionCB(int pos)
	{
		m_player_position = pos;
		m_position_loaded = true;
	}
	
	/// <summary>
	/// Swaps the participate button for the play button and starts the event straight away.
	/// </summary>
	public virtual void OnParticipate()
	{
		if(!m_achievement)
			return;
		
		if(participate_button)
			participate_button.gameObject.SetActive(false);
		if(play_button)
			play_button.gameObject.SetActive(true);
		m_achievement.SetParticipating(true);

		OnPlayEvent();
	}

	public virtual void CancelNickName()
	{
	}
	
	/// <summary>
	/// Restores the shared next button text, which GetRankWithGuiCR changes to "Claim", before
	/// redrawing.
	/// </summary>
	public virtual void OnMenuPageActivated()
	{
		if(GuiMainMenu.s_instance != null)
			GuiMainMenu.s_instance.SetNextButtonText("NEXT");
		
		UpdateGui();
	}
	
	public virtual void OnNextButtonClick()
	{
		if(m_achievement == null)
			return;

		if(GuiMainMenu.s_instance == null)
			return;

		// While the event runs, the button plays it. Once it ends and nothing is claimed yet, the
		// button is disabled and the rewards are claimed; the top-player reward is claimed only
		// when a position is known.
		if(m_achievement.isActive)
			OnPlayEvent();
		else if(!m_achievement.HasClaimedReward())
		{
			GuiMainMenu.s_instance.EnableNextButton(false);
			m_achievement.ClaimReward();
			if(m_player_position != -1)
				m_achievement.ClaimTopPlayersReward(m_player_position);
		}
	}

	public virtual void OnPlayEvent()
	{
		if(m_achievement == null)
			return;
		
		if(GuiMainMenu.s_instance == null)
			return;
		
		if(!m_achievement.GetParticipating())
			m_achievement.SetParticipating(true);
		
		// The static s_event_playing marks which event the coming mission belongs to;
		// PrepareMissionFromEvent then sets up the mission before plane selection opens.
		Achievements.s_event_playing = m_achievement;
		m_achievement.ClearStats(); // engine still counts stats from previouse play
		globals.ClearScoreAndDistance(); // engine still counts stats from previouse play
		GuiMainMenu.PrepareMissionFromEvent(m_achievement);
		
		GuiMainMenu.ActivateMenuPage(eGuiMenuPageType.GMP_PLANE_SELECTION);
	}

	/// <summary>
	/// Hands this entry's achievement to the GuiEventDetails on the details page and opens that
	/// page, so a list entry can open the full view.
	/// </summary>
	public virtual void OnShowDetails()
	{
		if(m_achievement == null)
			return;

		if(GuiMainMenu.s_instance == null)
			return;
		
		GuiMenuPage gmp = GuiMainMenu.FindMenuPage(eGuiMenuPageType.GMP_EVENT_DETAILS);
		if(gmp)
		{
			GuiEventDetails _gui_event_details = gmp.GetComponent(typeof(GuiEventDetails)) as GuiEventDetails;
			if(_gui_event_details)
			{
				_gui_event_details.SetAchievement(m_achievement);
				GuiMainMenu.ActivateMenuPage(eGuiMenuPageType.GMP_EVENT_DETAILS);
			}
		}
	}
	
	/// <summary>
	/// Claiming is not done here; it only opens the details page, where the next button claims.
	/// </summary>
	public virtual void OnClaimReward()
	{
		if(m_achievement == null)
			return;
		
		OnShowDetails();
	}
	
	public virtual AchievementEx GetAchievement()
	{
		return m_achievement;
	}
	
	public virtual void UpdateGui()
	{
		// Forces Update to redraw the countdown on the next frame.
		last_set_label_text_time = Time.time - 60f;
		
		// A directly assigned GuiEvents is preferred, and the singleton is used as a fallback for
		// icon lookups.
		GuiEvents gui_events_used = gui_events != null ? gui_events : GuiEvents.s_instance;

		int achievement_progress = 0;
		if(m_achievement)
		{
			// Progress comes from GetAchievementProgress while the main menu is loaded, otherwise
			// from GetCurrentAchievementProgress.
			achievement_progress = Missions.IsMainMenuLoaded() ? m_achievement.GetAchievementProgress() : m_achievement.GetCurrentAchievementProgress();
			if(name_label)
				name_label.text = m_achievement.short_name;
			if(description_label)
				description_label.text = m_achievement.text_1;
			if(icon_ui_texture && gui_events_used != null)
			{
				Texture icon = gui_events_used.GetEventIcon(m_achievement.enemy_type);
				icon_ui_texture.gameObject.SetActive(icon != null);
				icon_ui_texture.mainTexture = icon;
			}
			// The corner icon is hidden first and shown again only if an airplane icon exists;
			// with icon_cornered_with_parent the parent object is toggled instead.
			if(icon_cornered)
				icon_cornered.gameObject.SetActive(false);
			if(icon_cornered && gui_events_used != null)
			{
				Texture icon = null;
				if(m_achievement.airplane_type != PlayerPlaneType.PPT_NONE)
					icon = gui_events_used.GetAirplaneIcon(m_achievement.airplane_type);
				if(icon_cornered_with_parent && icon_cornered.transform.parent)
					icon_cornered.transform.parent.gameObject.SetActive(icon != null);
				else
					icon_cornered.gameObject.SetActive(icon != null);
				icon_cornered.mainTexture = icon;
			}
			if(icon_weapon_ui_sprite)
				icon_weapon_ui_sprite.gameObject.SetActive(false);
			// The weapon icon prefers a side-plane formation sprite when the event sets a plane
			// and any side-planes flag; EF_FORMATION_2 selects formation 1, otherwise 0. If none
			// is found, it falls back to the weapon's own sprite.
			if(icon_weapon_ui_sprite && gui_events_used != null && m_achievement.weapon_type != eSpecialWeaponType.SW_NONE)
			{
				UISprite icon = null;
				if(m_achievement.airplane_type != PlayerPlaneType.PPT_NONE && player_controller.s_instance != null)
					if(m_achievement.HasEventFlag(EventFlag.EF_SIDE_PLANES_1) ||
					   m_achievement.HasEventFlag(EventFlag.EF_SIDE_PLANES_2) ||
					   m_achievement.HasEventFlag(EventFlag.EF_SIDE_PLANES_3) ||
					   m_achievement.HasEventFlag(EventFlag.EF_SIDE_PLANES_4) ||
					   m_achievement.HasEventFlag(EventFlag.EF_SIDE_PLANES_5))
				{
					PlayerPlaneModel model = player_controller.s_instance.GetPlayerPlaneModel(m_achievement.airplane_type);
					if(model != null && model.side_planes != null && model.side_planes.Length > 0)
						if(model.side_planes[0])
							icon = model.side_planes[0].GetSidePlanesFormationUISprite(!m_achievement.HasEventFlag(EventFlag.EF_FORMATION_2) ? 0 : 1);
				}
				
				if(!icon)
				{
					PlayerSpecialWeapon weapon_model = PlayerInventory.s_instance.GetWeapon(m_achievement.weapon_type);
					if(weapon_model)
						icon = weapon_model.GetUISprite();
				}

				if(icon)
				{
					// Copies atlas and sprite name rather than the sprite object, so the widget
					// keeps its own placement.
					icon_weapon_ui_sprite.atlas = icon.atlas;
					icon_weapon_ui_sprite.spriteName = icon.spriteName;
					icon_weapon_ui_sprite.gameObject.SetActive(true);
				}
			}
			// Later checks override earlier ones, so EF_SPEED_ICON wins over
			// EF_CYCLE_NO_TAIL_GUNNER, which wins over EF_CYCLE. A found flag icon replaces the
			// event icon and hides the weapon sprite.
			if(show_one_icon_only && icon_ui_texture != null && gui_events_used != null)
			{
				Texture event_icon = null;
				if(m_achievement.HasEventFlag(EventFlag.EF_CYCLE))
					event_icon = gui_events_used.GetEventFlagIcon(EventFlag.EF_CYCLE);
				if(m_achievement.HasEventFlag(EventFlag.EF_CYCLE_NO_TAIL_GUNNER))
					event_icon = gui_events_used.GetEventFlagIcon(EventFlag.EF_CYCLE_NO_TAIL_GUNNER);
				if(m_achievement.HasEventFlag(EventFlag.EF_SPEED_ICON))
					event_icon = gui_events_used.GetEventFlagIcon(EventFlag.EF_SPEED_ICON);
				if(event_icon)
				{
					icon_ui_texture.gameObject.SetActive(true);
					icon_ui_texture.mainTexture = event_icon;
					if(icon_weapon_ui_sprite)
						icon_weapon_ui_sprite.gameObject.SetActive(false);
				}
			}
			// With one icon only, a visible weapon sprite hides the event texture.
			if(show_one_icon_only && icon_weapon_ui_sprite && icon_weapon_ui_sprite.gameObject.active && icon_ui_texture)
				icon_ui_texture.gameObject.SetActive(false);
			
			if(gui_rewards_package)
				gui_rewards_package.UpdateGui(achievement_progress);
			
			// Shows the cached rank at once, or placeholders (1000 for the package and "..." for
			// the label) while the started GetRankCR fetches it.
			if(gui_leaderboards_rewards_package || gui_rank_label)
			{
				StartCoroutine(GetRankCR());
				if(gui_leaderboards_rewards_package)
					gui_leaderboards_rewards_package.UpdateGui(m_player_position != -1 ? Mathf.Max(1, m_player_position) : 1000);
				if(gui_rank_label)
					gui_rank_label.text = m_player_position != -1 ? Mathf.Max(1, m_player_position).ToString() : "...";
			}
			if(gui_challenges_rewards_package)
				ChallengesReloaded();
			
			// Outside event panels, when CompareVersions returns true only the island texture is
			// shown. Otherwise the mission texture of the first mission part is cloned from the
			// main menu's EASY mission item and replaces any earlier clone.
			if(!event_panel)
			{
				if(GameDataWrapper.CompareVersions(GlobalEx.gameVersion, m_achievement.minVersion))
				{
					if(island_ui_texture)
						NGUITools.SetActive(island_ui_texture.gameObject, true);
				}
				else if(GuiMainMenu.s_instance != null && m_achievement.mission_part_list != null && m_achievement.mission_part_list.Length > 0)
				{
					MissionPart first_mission_part = m_achievement.mission_part_list[0].mission_part;
					GuiMissionItem first_gui_mission_item = GuiMainMenu.s_instance.GetGuiMissionItem(first_mission_part.mission_id, first_mission_part.mission_part, eDifficulty.EASY); // GuiMissionItem is source for mission icon
					if(first_gui_mission_item && first_gui_mission_item.mission_texture_root)
					{
						GameObject new_island_root = GameObject.Instantiate(first_gui_mission_item.mission_texture_root) as GameObject;
						new_island_root.transform.parent = transform;
						new_island_root.transform.localPosition = Vector3.zero;
						new_island_root.transform.localScale = Vector3.one;
						if(copied_island_textures_root)
							Destroy(copied_island_textures_root);
						copied_island_textures_root = new_island_root;
					}
					// MEDIUM first parts get the doodle material; every other difficulty clears
					// it.
					if(island_ui_texture != null)
						if(first_mission_part.difficulty == eDifficulty.MEDIUM)
							island_ui_texture.material = GuiMainMenu.s_instance.mission_doodle_material;
						else
							island_ui_texture.material = null;
				}
			}

			if(new_event_anim)
				NGUITools.SetActive(new_event_anim, m_achievement.isNew);
		}
		else
		{
			if(name_label)
				name_label.text = " ";
			if(description_label)
				description_label.text = " ";
		}

		// The survival labels come from saved values, so they are filled even without an
		// achievement.
		if(survival_distance_label)
			survival_distance_label.text = CloudPrefsWrapper.GetInt("s_max_distance_survival", 0) + " M";

		if(survival_score_label)
			survival_score_label.text = ScorePrefs.GetInt(ScoreTypes.TYPE_TOTAL).ToString();
		
		// setuj progress_slider
		if(progress_slider && m_achievement)
		{
			float progress_bar_value = m_achievement.GetProgressBarValue(achievement_progress);
			progress_slider.value = progress_bar_value;
			if(progress_slider.foregroundWidget)
			{
				// The foreground is made fully transparent at exactly 0 progress, so an empty bar
				// shows no sliver.
				float alpha = progress_bar_value != 0 ? 1 : 0;
				Color color = progress_slider.foregroundWidget.color;
				color.a = alpha;
				progress_slider.foregroundWidget.color = color;
			}
		}
		
		// Participate shows while the event runs and the player hasn't joined, play while it runs
		// and they have, and claim once it has ended.
		if(participate_button && m_achievement)
			participate_button.gameObject.SetActive(m_achievement.isActive && !m_achievement.GetParticipating());
		if(play_button && m_achievement)
			play_button.gameObject.SetActive(m_achievement.isActive && m_achievement.GetParticipating());
		if(claim_reward_button && m_achievement)
			claim_reward_button.gameObject.SetActive(!m_achievement.isActive);
	}
	
	
	public virtual void ChallengesReloaded()
	{
		if(!gui_challenges_rewards_package)
			return;
		
		// Event-type achievements fetch challenges by their identifier, other types pass an empty
		// string, and no achievement gives an empty list.
		if(m_achievement)
			if(m_achievement.achievement_type == eAchievementType.AT_EVENT)
				SetChallenges(SocialEx.Instance.GetEventChallenges(m_achievement.GetIdentifier()));
			else
				SetChallenges(SocialEx.Instance.GetEventChallenges(""));
		else
			SetChallenges(new List<ChallengeDBO>());
	}

	/// <summary>
	/// Takes at most three challenges that have sender info, in list order; for [no info, A, no
	/// info, B, C, D] it keeps A, B and C. They are sorted by score and passed as photo rewards to
	/// the challenges package.
	/// </summary>
	void SetChallenges(List<ChallengeDBO> challenges)
	{
		if(!gui_challenges_rewards_package)
			return;
		
		List<RewardWithPhoto> reward_with_photo_list = new List<RewardWithPhoto>();
		int i = 0;
		while(challenges.Count > i && challenges[i].SenderPlayerInfo == null)
			++i;
		if(challenges.Count > i)
		{
			AddChallengeReward(reward_with_photo_list, challenges[i]);
			++i;
			while(challenges.Count > i && challenges[i].SenderPlayerInfo == null)
				++i;
			if(challenges.Count > i)
			{
				AddChallengeReward(reward_with_photo_list, challenges[i]);
				++i;
				while(challenges.Count > i && challenges[i].SenderPlayerInfo == null)
					++i;
				if(challenges.Count > i)
					AddChallengeReward(reward_with_photo_list, challenges[i]);
			}
		}
		
		if(reward_with_photo_list.Count > 1)
			reward_with_photo_list.Sort(ChallengeRewardOrderComparer);
		
		gui_challenges_rewards_package.SetAchievement(m_achievement);
		gui_challenges_rewards_package.CreateRewardsPackageWithPhotos(reward_with_photo_list);
		gui_challenges_rewards_package.UpdateGui(!m_achievement ? 0 : m_achievement.GetAchievementProgress());
	}
	
	public static int ChallengeRewardOrderComparer(RewardWithPhoto trA, RewardWithPhoto trB)
	{
		// Orders ascending by condition: A at 50 and B at 200 give 150, which maps to -1, so A
		// comes first.
		int ret = trB.reward.condition - trA.reward.condition;
		return ret < 0 ? 1 : ret > 0 ? -1 : 0;
	}
	
	/// <summary>
	/// Each challenge becomes a fixed 100-coin reward conditioned on the sender's score, with the
	/// sender's photo; sender info must be non-null, which SetChallenges ensures.
	/// </summary>
	void AddChallengeReward(List<RewardWithPhoto> _rewards_with_photo_list, ChallengeDBO _challenge_dbo)
	{
		RewardWithPhoto piece = new RewardWithPhoto();
		piece.reward = new Reward();
		piece.reward.reward_type = RewardType.RT_COINS;
		piece.reward.reward = 100;
		piece.reward.condition = _challenge_dbo.SenderScore;
		piece.player_photo = _challenge_dbo.SenderPlayerInfo.Photo;
		_rewards_with_photo_list.Add( piece );
	}
}
