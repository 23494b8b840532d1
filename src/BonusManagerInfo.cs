using UnityEngine;
using System;

/// <summary>
/// Bonus counts for one mission part, copied into BonusManager by AssignFromBonusInfo.
/// </summary>
[Serializable]
public class BonusManagerInfo
{
	public int health_cnt = 0;
	public int coins_cnt = 0;
	public int sw_rockets_cnt = 0;
	public int sw_timewarp_cnt = 0;
	public int sw_lighting_cnt = 0;
	public int sw_shield_cnt = 0;
	public int ground_coins_cnt = 0;
	public int gem_percent_propability = 25;
}
