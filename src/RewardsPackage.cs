/*
 * Groups a list of rewards and decides which of them a progress value earns, in one of two modes.
 * By default a reward qualifies when progress reaches or exceeds its condition. After
 * UseForScorePosition it qualifies when progress is at or below the condition, as with a rank
 * where smaller is better. The same mode flag drives claiming, the can-claim check and the
 * progress bar fraction.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;
using UnityScript.Lang;

[Serializable]
public class RewardsPackage
{
	/// <summary>
	/// Order matters: entry 0 feeds the first-reward getters, and the progress bar treats entries
	/// as successive thresholds.
	/// </summary>
	public Reward[] rewards_list;
	
	/// <summary>
	/// Starts false and only UseForScorePosition sets it; nothing here clears it.
	/// </summary>
	private bool m_score_position;
	
	/// <summary>
	/// Claims every entry whatever the progress; a null list does nothing.
	/// </summary>
	public virtual void ClaimRewardsPackage()
	{
		if (this.rewards_list == null)
		{
			return;
		}
		for (int i = 0; i < UnityScript.Lang.Extensions.get_length(this.rewards_list); i++)
		{
			this.rewards_list[i].ClaimReward();
		}
	}
	
	public virtual void ClaimRewards(int _progress)
	{
		if (this.rewards_list != null)
		{
			for (int i = 0; i < UnityScript.Lang.Extensions.get_length(this.rewards_list); i++)
			{
				// Example in score mode with condition 3: progress 2 qualifies, 4 does not. In the
				// default mode with condition 10: progress 10 qualifies, 9 does not. Every
				// qualifying entry is claimed, not only the first.
				if (this.m_score_position && _progress <= this.rewards_list[i].condition || !this.m_score_position && _progress >= this.rewards_list[i].condition)
				{
					this.rewards_list[i].ClaimReward();
				}
			}
		}
	}
	
	public virtual bool CanClaimReward(int _progress)
	{
		if (this.rewards_list != null)
		{
			for (int i = 0; i < UnityScript.Lang.Extensions.get_length(this.rewards_list); i++)
			{
				if (this.m_score_position && _progress <= this.rewards_list[i].condition || !this.m_score_position && _progress >= this.rewards_list[i].condition)
				{
					return true;
				}
			}
		}
		return false;
	}
	
	public virtual void UseForScorePosition()
	{
		this.m_score_position = true;
	}
	
	public virtual bool IsScorePosition()
	{
		return this.m_score_position;
	}
	
	public virtual int GetFirstRewardAmount()
	{
		// Gives 0 for a null or empty list instead of indexing past the end.
		return this.rewards_list != null && UnityScript.Lang.Extensions.get_length(this.rewards_list) != 0 ? this.rewards_list[0].reward : 0;
	}
	
	public virtual RewardType GetFirstRewardType()
	{
		return this.rewards_list != null && UnityScript.Lang.Extensions.get_length(this.rewards_list) != 0 ? this.rewards_list[0].reward_type : RewardType.RT_NONE;
	}
	
	public virtual float GetProgressBarValue(int _ach_progress)
	{
		float val = 0;
		if (this.rewards_list != null)
		{
			float cur_progress = _ach_progress;
			// Score mode needs exactly three entries; any other length leaves the value at 0. The
			// bar is full at or below the first condition, loses a third across each later gap,
			// and past the third loses a further third per multiple of that condition. Example
			// with conditions 1, 3, 10: progress 2 gives 1 - 0.5/3 ≈ 0.83, 5 gives 0.667 - 2/7/3 ≈
			// 0.57, and 15 gives 0.333 - 0.5/3 ≈ 0.17.
			if (this.m_score_position)
			{
				if (UnityScript.Lang.Extensions.get_length(this.rewards_list) == 3)
				{
					if (cur_progress <= this.rewards_list[0].condition && this.rewards_list[0].condition > 0)
					{
						val = 1.0F;
					}
					else
					{
						if (cur_progress <= this.rewards_list[1].condition && this.rewards_list[1].condition > this.rewards_list[0].condition && this.rewards_list[0].condition > 0)
						{
							val = 1.0F - (cur_progress - this.rewards_list[0].condition) / (this.rewards_list[1].condition - this.rewards_list[0].condition) / 3.0F;
						}
						else
						{
							if (cur_progress <= this.rewards_list[2].condition && this.rewards_list[2].condition > this.rewards_list[1].condition && this.rewards_list[1].condition > 0)
							{
								val = 0.6666667F - (cur_progress - this.rewards_list[1].condition) / (this.rewards_list[2].condition - this.rewards_list[1].condition) / 3.0F;
							}
							else
							{
								if (this.rewards_list[2].condition > 0)
								{
									val = Mathf.Max(0, 0.33333334F - (cur_progress - this.rewards_list[2].condition) / this.rewards_list[2].condition / 3.0F);
								}
							}
						}
					}
				}
			}
			else
			{
				if (UnityScript.Lang.Extensions.get_length(this.rewards_list) != 0)
				{
					val = 1.0F;
					// Each entry fills a third of the bar whatever the list length, and progress
					// at or beyond every condition leaves it full. Example with conditions 10, 20,
					// 30: progress 15 passes the first entry, then gives 1/3 + 5/10/3 = 0.5.
					float num_segments = 3.0F;
					int prev_condition = 0;
					for (int i = 0; i < UnityScript.Lang.Extensions.get_length(this.rewards_list); i++)
					{
						if (cur_progress < this.rewards_list[i].condition)
						{
							val = i / num_segments + (cur_progress - prev_condition) / (this.rewards_list[i].condition - prev_condition) / num_segments;
							break;
						}
						prev_condition = this.rewards_list[i].condition;
					}
				}
			}
		}
		// Keeps the result in 0..1, e.g. a fourth entry in default mode would otherwise start at
		// 3/3 and exceed 1, and negative progress would go below 0.
		return Mathf.Clamp01(val);
	}
	
	public virtual void LoadState(string _state_name)
	{
		if (this.rewards_list != null)
		{
			for (int i = 0; i < UnityScript.Lang.Extensions.get_length(this.rewards_list); i++)
			{
				this.rewards_list[i].LoadState(_state_name);
			}
		}
	}
	
	public RewardsPackage()
	{
	}
}
