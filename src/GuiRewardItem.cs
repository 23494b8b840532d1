using UnityEngine;
using System;

/// <summary>
/// A GuiReward on a shop item. GuiShopGenericItem binds the billing item's rewards to these: by
/// reward_type, or by position (reward_ix) when reward_type is RT_NONE.
/// </summary>
[Serializable]
public class GuiRewardItem : GuiReward
{
	public RewardType reward_type = RewardType.RT_NONE;
	public int reward_ix = 0;
}
