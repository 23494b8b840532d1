/*
 * Shows one achievement in an NGUI row and lets the player claim its reward. SetAchievement stores
 * the achievement and passes its rewards package to the package widget. UpdateGui then fills the
 * label, count, check mark, star, icon, claim button, reward amount, package and progress bar from
 * that achievement, or blanks the row when none is set. OnClaimReward claims the reward, starts
 * the coin move that Update animates, and redraws this row and the main menu.
 */
using UnityEngine;
using System;

[Serializable]
public class GuiAchievementItem : MonoBehaviour
{
		public UILabel info_label;
		public UITexture icon_ui_texture;
		public bool hide_icon_on_complete;

		public UISprite completed_checker_sprite;
		
		public UIToggle star_ui_toggle;
		public UILabel count_label;
		public UIButton claim_reward_button;
		public UILabel reward_amount_label;
		public UISprite reward_sprite;
		public Transform particle_coins;
		public Transform particle_coins_endPos;
		public UISlider progress_slider;
		public GuiRewardsPackage gui_rewards_package;

		private Achievement m_achievement;
		/// <summary>
		/// OnClaimReward sets this and Update clears it when the coin move ends; UpdateGui shows
		/// the coins only while it is true.
		/// </summary>
		private bool showParticleEfect = false;
		/// <summary>
		/// Grows by frame time during the coin move; the move stops once it reaches 1, about one
		/// second.
		/// </summary>
		private float t = 0.0f;
	/// <summary>
	/// Start records this position; if it stays at zero, Update skips the move and the coins are
	/// only shown.
	/// </summary>
	private Vector3 particle_coins_startPosV3 = Vector3.zero;
	public virtual void  Start () {
			if(particle_coins)
			particle_coins_startPosV3 = particle_coins.position;
	}

	public virtual void  Update () {
		if(showParticleEfect && particle_coins)
		{
			if(particle_coins_endPos != null && particle_coins_startPosV3 != Vector3.zero)
			{
			// The lerp starts from the current position each frame and uses a growing t, so the
			// coins ease toward the end point; at t = 0.5 they cover half the remaining distance
			// that frame.
			particle_coins.position = Vector3.Lerp(particle_coins.position, particle_coins_endPos.position, t); 
			t += Time.deltaTime;
				if(t >= 1.0f)
				{
					showParticleEfect = false;
				}
			}
			else //particle pos not used, only show.
			{
					showParticleEfect = false;
			}
		}
		}
		
		public virtual void SetAchievement(Achievement _achievement)
		{
			m_achievement = _achievement;
			// The package widget changes only when the achievement has a package; otherwise it
			// keeps its earlier contents.
			if (gui_rewards_package != null && m_achievement != null && m_achievement.GetRewardsPackage() != null)
			{
				gui_rewards_package.SetRewardsPackage(m_achievement.GetRewardsPackage());
			}
		}
	
		public virtual Achievement GetAchievement()
		{
			return m_achievement;
		}
	
		public virtual void UpdateGui()
		{

			// User has aquired this achievement:
			if (m_achievement != null)
			{
				if(info_label != null)
					info_label.text = Localization.Get(m_achievement.GetIdentifier());
				
				if(count_label != null)
				{
					count_label.text =  "x" + m_achievement.GetConditionCount().ToString();
				}
			
				if(completed_checker_sprite != null)
				{
					completed_checker_sprite.gameObject.SetActive(m_achievement.done);
				}
				if(star_ui_toggle != null)
				{
					star_ui_toggle.value = m_achievement.done;
				}
				
				if(icon_ui_texture != null)
				{
					if(hide_icon_on_complete && m_achievement.done)
						icon_ui_texture.gameObject.SetActive(false);
				else
					{
				icon_ui_texture.gameObject.SetActive(m_achievement.icon != null);
				icon_ui_texture.mainTexture = m_achievement.icon;
					}
				}
				
				if(claim_reward_button != null)
				{
					// The button shows under the same test OnClaimReward uses: done, not yet
					// claimed, and a first reward above zero.
					claim_reward_button.gameObject.SetActive(m_achievement.done && !m_achievement.HasClaimedReward() && m_achievement.GetFirstRewardAmount() > 0);
				}
				
				
				if (reward_amount_label != null)
				{
					reward_amount_label.gameObject.SetActive(true);
					reward_amount_label.text =  m_achievement.GetFirstRewardAmount().ToString();
				}
				
				if (gui_rewards_package != null)
				{
					gui_rewards_package.UpdateGui(m_achievement.GetAchievementProgress());
				}
				
				
				if (progress_slider != null)
				{
					float val = (m_achievement.GetMissionProgressBarValue());
					progress_slider.value = val;
	
				if(progress_slider.foregroundWidget != null)
				{
					// The bar is orange for an AC_MAX achievement outside the mission victory
					// screen and white otherwise. A value of exactly 0 then drops alpha to 0, so
					// an empty bar shows no foreground.
					Color c = (m_achievement.calc_type == eAchievementCalcType.AC_MAX && globals.IsInsideMissionVictory() == false)
							  ? new Color(1,0.55f,0,1)
							   : new Color (1,1,1,1);
						
					//if value 0 - hide progressbar foreground(for orange too)
					if(val == 0)
						c.a = 0;
					else 
						c.a = 1;
					progress_slider.foregroundWidget.color = c;
				}
				}
				// The coins appear here right after a claim; once Update clears the flag, they
				// stay visible until UpdateGui runs again.
				if(particle_coins)
					particle_coins.gameObject.SetActive(showParticleEfect);
			}
			// User has not.
			else
			{
				// With no achievement, the texts become a single space and the other widgets are
				// hidden or unset.
				if(info_label != null)
					info_label.text = " ";
				
				if(count_label != null)
					count_label.text = " ";
			
				if(completed_checker_sprite != null)
				{
					completed_checker_sprite.gameObject.SetActive(false);
				}
				if(star_ui_toggle != null)
				{
					star_ui_toggle.value = false;
				}
				
				if(icon_ui_texture != null)
				{
					icon_ui_texture.gameObject.SetActive(false);
				}
				if(claim_reward_button != null)
				{
					claim_reward_button.gameObject.SetActive(false);
				}
				
				if (reward_amount_label != null)
				{
					reward_amount_label.gameObject.SetActive(false);
				}
				if (reward_sprite != null)
				{
					reward_sprite.gameObject.SetActive(false);
				}
			}
		}
		
		public virtual void OnCompleteDEBUG()
		{
			// This runs only when the global debug flag is on.
			if(globals.s_debug && m_achievement != null)
			{
				m_achievement.done = true;
				m_achievement.CompleteAchievement(false);
				UpdateGui();
			}
		}
		public virtual void OnClaimReward()
		{
			// A click does nothing unless the achievement is done, still unclaimed and has a first
			// reward above zero.
			if (m_achievement != null && m_achievement.done && !m_achievement.HasClaimedReward() && m_achievement.GetFirstRewardAmount() > 0)
			{
				m_achievement.ClaimReward();
				showParticleEfect = true;
				UpdateGui();
				GuiMainMenu.UpdateGuiStatic();
			}
		}
}
