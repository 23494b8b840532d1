using System;
using UnityEngine;

/// <summary>
/// The level's end once its wave is cleared: run by the wave's Trigger each time one of its attackers
/// is destroyed, it calls globals.MissionVictory once as many are destroyed as the wave spawns (a
/// victory in arcade, the next round in survival). The camera reaching the level's end marker (a
/// checkpoint with level_end) ends it too.
/// </summary>
[Serializable]
public class LevelEndEvent : EventBase
{
	public attack_spline wave;
	int m_destroyed_cnt;

	public override void OnRunEvent()
	{
		if ((!wave || ++m_destroyed_cnt >= wave.attacker_count) && globals.s_instance)
			globals.s_instance.MissionVictory(1f, null, true, 3f);
	}
}
