using System;

/// <summary>One survival attack: a wave template or a trigger, with its use counts and chain links.</summary>
[Serializable]
public class SurvivalAttackInfo
{
	public attack_spline attack_template;
	public Trigger trigger;
	public int used_cnt = 0;
	public int was_used = 0;
	/// <summary>Index of the first attack of the chain this one ends; -1 when not in a chain.</summary>
	public int chain_attack_start_ix = -1;
	public bool use_next_attack = false;
	public float next_attack_delay = 0;

	public virtual string GetGameObjectName()
	{
		if (attack_template)
			return attack_template.gameObject.name;
		return trigger ? trigger.gameObject.name : string.Empty;
	}
}
