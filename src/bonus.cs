using UnityEngine;

/// <summary>Drops a pickup from a destroyed ground object through BonusManager.</summary>
public static class bonus
{
	public static void SpawnGroundBonus(eBonusType _bonus_type, Vector3 _pos)
	{
		if (BonusManager.s_instance)
			BonusManager.s_instance.SpawnBonus(_bonus_type, _pos, true, false);
	}
}
