/*
 * Runs the in-game pause panel. OnPauseClick shows it, pauses the world, and chooses between event
 * details, survival event details and mission achievements. In debug builds it also sets up the
 * tester controls. Update counts frames after each pause: resume is ignored until two frames have
 * passed, and then one interstitial ad is shown per pause. OnResumeClick, OnGameStartedFromShop
 * and OnExitToMainMenu each leave the pause.
 */
using UnityEngine;
using VelvoNia.Objects;

[System.Serializable]
public class GuiPauseMenu : MonoBehaviour
{
	public bool use_ngui = false;
	public UIButton buy_button;
	
	public GuiEventDetails event_details;
	public GuiAchievementsForMission mission_achievements;
	
	public UISlider time_shift_slider;	
	
	public UISlider special_weapons_delay_slider;
	public UILabel special_weapons_delay_label;
	public UIToggle perspective_correction_toggle;	
	
	public UILabel tester_passed_missions_cnt_label;
	
	/// <summary>
	/// Camera distance from the start position, in world units, edited through the debug time shift
	/// slider.
	/// </summary>
	float m_debug_pos = 0.0f;
	/// <summary>
	/// Guards OnTimeShiftSliderChanged while the slider is set from code.
	/// </summary>
	bool m_debug_pos_changing = false;
	/// <summary>
	/// Counts Update calls since the last pause, capped at 3 once the interstitial has been shown.
	/// </summary>
	int m_frames_cnt = 0;
	
	public void OnPauseClick()
	{
		m_frames_cnt = 0;
		
		EventScreenFade.s_enabled = false;
		
		if(globals.s_debug && time_shift_slider != null)
		{
			time_shift_slider.gameObject.SetActive(true);
			m_debug_pos = camera_movement.s_camera_pos.z - player_controller.cam_start_position.z;
			m_debug_pos_changing = true;
			// The slider covers 0 to 10000 units; for example, a camera 2500 units past its start
			// gives a value of 0.25.
			time_shift_slider.value = Mathf.Clamp01(m_debug_pos / 10000.0f);
			m_debug_pos_changing = false;
			
			UIWidget widget = (UIWidget)gameObject.GetComponent(typeof(UIWidget));
			if(widget)
				widget.alpha = 1.0f;
		}
		
		if(globals.s_debug && perspective_correction_toggle != null)
		{
			perspective_correction_toggle.gameObject.SetActive(true);
			perspective_correction_toggle.value = player_controller.s_perspective_correction;
		}		
		
		if(globals.s_debug && tester_passed_missions_cnt_label != null)
			tester_passed_missions_cnt_label.gameObject.SetActive(PlayerControllerTester.s_instance != null);
		
		if(use_ngui)
		{
			gameObject.SetActive(true);
			gameObject.SendMessage("OnMenuPageActivated", null, SendMessageOptions.DontRequireReceiver);
		}
		
		// The world is paused only when a player controller exists.
		if(player_controller.s_instance)
			globals.WorldPause(true, use_ngui);
		
		if(buy_button)
			buy_button.isEnabled = globals.HasFullGame();
		
		if(Achievements.s_event_playing)
		{
			if(event_details)
			{
				event_details.enabled = false;
				event_details.gameObject.SetActive(true);
				event_details.SetAchievement(Achievements.s_event_playing);
				event_details.UpdateGui();
			}
			if(mission_achievements)
				mission_achievements.gameObject.SetActive(false);
		}
		else if(globals.IsSurvival())
		{
			if(event_details)
			{
				Achievement[] all_achievements = Achievements.GetAchievementsForMission(Missions.s_mission_id, Missions.s_mission_part, eDifficulty.EASY, eGameMode.GM_SURVIVE);
				// The exact type must be AchievementEx, so subclasses of it hide the details panel
				// as well.
				if(all_achievements != null && all_achievements.Length > 0 && all_achievements[0].GetType() == typeof(AchievementEx))
				{
					event_details.gameObject.SetActive(true);
					event_details.SetAchievement(all_achievements[0] as AchievementEx);
					event_details.UpdateGui();
				}
				else
					event_details.gameObject.SetActive(false);
			}
			if(mission_achievements)
				mission_achievements.gameObject.SetActive(false);
		}
		else
		{
			if(event_details)
				event_details.gameObject.SetActive(false);
			if(mission_achievements)
				mission_achievements.gameObject.SetActive(true);
		}
	}
	
	public void OnResumeClick()
	{		
		// Clicks in the first two frames after pausing are ignored.
		if(m_frames_cnt < 2)
			return;
		
		AdsUtils.HideAds();
		
		EventScreenFade.s_enabled = true;
		
		if(globals.s_debug)
			camera_movement.s_instance.SeekTriggers(true, 0);
		
		if(use_ngui)
			gameObject.SetActive(false);
		
		if(GuiHud.s_instance)
			GuiHud.s_instance.UpdateButtonsLayout();
						
		if(player_controller.s_instance)
			globals.WorldPause(false, use_ngui);
	}
	
	// Sent by GuiShop when its Play closes the shop that paused the mission.
	public void OnGameStartedFromShop()
	{
		if(player_controller.s_instance)
			globals.WorldPause(false, use_ngui);
	}
	
	public void OnBuyClick()
	{
		BillingSystem.BuyItem(BillingItemType.BIT_PACKAGE_2);
	}
	
	public void OnExitToMainMenu()
	{
		UICamera.UnBlinkSelectedButton();
				
		if(use_ngui)
			gameObject.SetActive(false);
		
		// Without an initialized main menu, only a log line is written and the game is not
		// finished.
		if(gui_main_menu.s_initialized)
			globals.GameFinished(GameFinishedReason.GFR_EXIT);
		else
			Debug.Log("[Editor] Exit to Main Menu");
	}
	
	public void OnTimeShiftSliderChanged()
	{
		// Seeking is disabled in survival mode and while the slider is being set from code.
		if(globals.s_debug && time_shift_slider != null && !m_debug_pos_changing && globals.s_game_mode != (int)eGameMode.GM_SURVIVE)
		{
			float prev_debug_pos = m_debug_pos;
			
			// This inverts the mapping in OnPauseClick, so a value of 0.25 seeks to 2500 units.
			m_debug_pos = time_shift_slider.value * 10000;
			
			// Moves over half a unit fade the panel to alpha 0.2 so the scene behind it shows.
			if(Mathf.Abs(prev_debug_pos - m_debug_pos) > 0.5f)
			{
				UIWidget widget = (UIWidget)gameObject.GetComponent(typeof(UIWidget));
				if(widget)
					widget.alpha = 0.2f;
			}
			
			camera_movement.s_instance.SetDebugPos(m_debug_pos);
		}
	}
	
	public void OnSpecialWeaponsDelaySliderChanged()
	{
		if(globals.s_debug && special_weapons_delay_slider != null)
		{
			player_controller.s_special_weapons_delay = special_weapons_delay_slider.value;
			// Saved so the debug value persists across sessions.
			PlayerPrefs.SetFloat("s_special_weapons_delay", player_controller.s_special_weapons_delay);
			
			if(special_weapons_delay_label)
				special_weapons_delay_label.text = player_controller.s_special_weapons_delay.ToString("f2");
		}
	}
	
	public void OnTogglePerspectiveCorrection()
	{
		if(perspective_correction_toggle)
		{
			player_controller.s_perspective_correction = perspective_correction_toggle.value;
			PlayerPrefs.SetInt("s_perspective_correction", (player_controller.s_perspective_correction ? 1 : 0));
		}
	}	
	
	public void Update()
	{
		// Two frames after a pause, resume is allowed and one interstitial is shown; OnPauseClick
		// resets the count for the next pause.
		if(m_frames_cnt < 2)
			m_frames_cnt++;
		else if(m_frames_cnt == 2)
		{
			m_frames_cnt++;
			AdsUtils.ShowInterstitial();
		}
	}
	
	public void UpdateChallengeCallback(ChallengeDBO _challenge)
	{
	}
}
