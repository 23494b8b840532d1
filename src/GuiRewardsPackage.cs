/*
 * Drives one reward-package row in the UI. A package is assigned through SetRewardsPackage or
 * CreateRewardsPackageWithPhotos, and each of its rewards is passed to a child GuiReward slot.
 * UpdateGui then redraws the event icon, the slots, the progress bar and the progress label from a
 * progress value, or blanks the row when no package is set. Update moves the coin particle toward
 * its end marker while the effect flag is on, using the start position recorded in Start.
 */
using System.Collections.Generic;
using Boo.Lang.Runtime;
using System;
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class GuiRewardsPackage : MonoBehaviour
{
	public UILabel info_label;
	public UITexture icon_ui_texture;
	public UISprite completed_checker_sprite;
	public UIToggle star_ui_toggle;
	public UILabel count_label;
	public UIButton claim_reward_button;
	public UILabel reward_amount_label;
	public UISprite reward_sprite;
	public Transform particle_coins;
	public Transform particle_coins_endPos;
	public UISlider progress_slider;
	public UILabel progress_value_label;
	public GuiReward[] gui_rewards_list;
	private RewardsPackage m_rewards_package;
	private Achievement m_achievement;
	private bool showParticleEfect;
	/// <summary>
	/// Interpolation factor for the coin movement. It grows by frame time, so the effect ends after
	/// roughly one second.
	/// </summary>
	private float t;
	private Vector3 particle_coins_startPosV3 = Vector3.zero;

	public virtual void Start()
	{
		if ((particle_coins != null))
		{
			particle_coins_startPosV3 = particle_coins.position;
		}
	}

	public virtual void Update()
	{
		if (showParticleEfect && (particle_coins != null))
		{
			// A recorded start position of exactly zero cancels the effect instead of moving the
			// particle.
			if ((particle_coins_endPos != null) && (particle_coins_startPosV3 != Vector3.zero))
			{
				// Lerping from the current position rather than the start eases the motion. At t =
				// 0.5, half the remaining distance is covered in that frame.
				particle_coins.position = Vector3.Lerp(particle_coins.position, particle_coins_endPos.position, t);
				t += Time.deltaTime;
				if (!(t < 1f))
				{
					showParticleEfect = false;
				}
			}
			else
			{
				showParticleEfect = false;
			}
		}
	}

	public virtual void SetAchievement(Achievement _achievement)
	{
		m_achievement = _achievement;
	}

	public virtual void SetRewardsPackage(RewardsPackage _rewards_package)
	{
		m_rewards_package = _rewards_package;
		// If any of these checks fails, the package is still stored but the slots are left
		// untouched.
		if (((!(RuntimeServices.EqualityOperator(gui_rewards_list, null)) && Extensions.get_length(gui_rewards_list) != 0) && !(RuntimeServices.EqualityOperator(m_rewards_package, null))) && !(RuntimeServices.EqualityOperator(m_rewards_package.rewards_list, null)))
		{
			for (int i = 0; i < Extensions.get_length(gui_rewards_list); i++)
			{
				// Clearing every slot first keeps slots beyond the new reward count from showing a
				// stale reward.
				gui_rewards_list[i].SetReward(null);
			}
			for (int i = 0; i < Extensions.get_length(m_rewards_package.rewards_list); i++)
			{
				// Rewards beyond the slot count are dropped. For example, with 5 rewards and 3
				// slots, only the first three are shown.
				if (i < Extensions.get_length(gui_rewards_list))
				{
					gui_rewards_list[i].SetReward(m_rewards_package.rewards_list[i]);
				}
			}
		}
	}

	public virtual void CreateRewardsPackageWithPhotos(List<RewardWithPhoto> _rewards_with_photo_list)
	{
		List<Reward> rewards_list = new List<Reward>();
		for (int i = 0; i < _rewards_with_photo_list.Count; i++)
		{
			// Order is kept, so reward i in the package lines up with photo i below.
			rewards_list.Add(_rewards_with_photo_list[i].reward);
		}
		RewardsPackage package = new RewardsPackage();
		package.rewards_list = rewards_list.ToArray();
		SetRewardsPackage(package);
		if (gui_rewards_list != null)
		{
			for (int i = 0; i < Extensions.get_length(gui_rewards_list); i++)
			{
				if ((gui_rewards_list[i].challenger_ui_texture != null))
				{
					// Photos are cleared first so a slot without a new photo doesn't keep an
					// earlier one.
					gui_rewards_list[i].challenger_ui_texture.mainTexture = null;
				}
			}
			for (int i = 0; i < _rewards_with_photo_list.Count; i++)
			{
				if (i < Extensions.get_length(gui_rewards_list) && (gui_rewards_list[i].challenger_ui_texture != null))
				{
					gui_rewards_list[i].challenger_ui_texture.mainTexture = _rewards_with_photo_list[i].player_photo;
				}
			}
		}
	}

	public virtual RewardsPackage GetRewardsPackage()
	{
		return m_rewards_package;
	}

	public virtual void UpdateGui(int _progress)
	{
		if ((m_rewards_package != null))
		{
			if ((icon_ui_texture != null))
			{
				// The icon needs SetAchievement to have been called first. It is shown only when
				// an icon exists for the achievement's enemy type.
				if (m_achievement != null && GuiEvents.s_instance != null)
				{
					Texture eventIcon = GuiEvents.s_instance.GetEventIcon(m_achievement.enemy_type);
					icon_ui_texture.gameObject.SetActive(eventIcon != null);
					icon_ui_texture.mainTexture = eventIcon;
				}
				else
				{
					icon_ui_texture.gameObject.SetActive(false);
				}
			}
			if ((gui_rewards_list != null) && Extensions.get_length(gui_rewards_list) != 0)
			{
				for (int i = 0; i < Extensions.get_length(gui_rewards_list); i++)
				{
					if ((gui_rewards_list[i] != null))
					{
						// Every slot receives the same progress value and the package's
						// score-position flag.
						gui_rewards_list[i].UpdateGui(_progress, m_rewards_package.IsScorePosition());
					}
				}
			}
			if ((progress_slider != null))
			{
				float progressBarValue = m_rewards_package.GetProgressBarValue(_progress);
				progress_slider.value = progressBarValue;
				if ((progress_slider.foregroundWidget != null))
				{
					Color color = progress_slider.foregroundWidget.color;
					// The bar's foreground is hidden entirely when the value is exactly 0 and
					// fully opaque otherwise.
					color.a = progressBarValue != 0f ? 1 : 0;
					progress_slider.foregroundWidget.color = color;
				}
			}
			if ((progress_value_label != null))
			{
				progress_value_label.text = _progress.ToString();
			}
			if ((particle_coins != null))
			{
				// The particle's visibility follows the effect flag as it stands when UpdateGui
				// runs.
				particle_coins.gameObject.SetActive(showParticleEfect);
			}
		}
		else
		{
			// With no package set, the labels are reset to a space and the row's widgets are
			// hidden.
			if ((info_label != null))
			{
				info_label.text = " ";
			}
			if ((count_label != null))
			{
				count_label.text = " ";
			}
			if ((completed_checker_sprite != null))
			{
				completed_checker_sprite.gameObject.SetActive(false);
			}
			if ((star_ui_toggle != null))
			{
				star_ui_toggle.value = false;
			}
			if ((icon_ui_texture != null))
			{
				icon_ui_texture.gameObject.SetActive(false);
			}
			if ((claim_reward_button != null))
			{
				claim_reward_button.gameObject.SetActive(false);
			}
			if ((reward_amount_label != null))
			{
				reward_amount_label.gameObject.SetActive(false);
			}
			if ((reward_sprite != null))
			{
				reward_sprite.gameObject.SetActive(false);
			}
			if ((progress_value_label != null))
			{
				progress_value_label.text = " ";
			}
		}
	}
}
