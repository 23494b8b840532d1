/*
 * Extends weapons with spread-fire effect objects and per-shot bullet speed curves.
 * SpreadCannonFire runs the base spread coroutine alongside one that steps the effect objects
 * through warmup, fire and end states. The effects are hidden on enable and whenever shooting is
 * turned off. The speed curves scale the speed recorded in Awake, so repeated updates do not
 * compound.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class WeaponsEx : weapons
{
	public GameObject on_spread_warmup;
	
	public GameObject on_spread_fire_start;
	
	public GameObject on_spread_fire_end;
	
	public float spread_warmup_time;
	
	public AnimationCurve spread_range_speed_mp;
	
	public bool spread_range_speed_animate;
	
	public AnimationCurve spread_rot_speed_mp;
	
	public bool spread_rot_speed_animate;
	
	private float m_start_bullet_speed;
	
	public WeaponsEx()
	{
		// The default curves rise from 0.5 to 1 over 0..1, so speed goes from half to full across
		// the range.
		this.spread_range_speed_mp = AnimationCurve.Linear(0f, 0.5f, 1f, 1f);
		this.spread_rot_speed_mp = AnimationCurve.Linear(0f, 0.5f, 1f, 1f);
	}
	
	public override void Awake()
	{
		base.Awake();
		// This value is captured once, after base Awake, and UpdateSpreadAnimatedBulletSpeed
		// multiplies it rather than the current bullet_speed.
		this.m_start_bullet_speed = this.GetBulletSpeed();
	}
	
	public override void OnEnable()
	{
		base.OnEnable();
		if (this.on_spread_warmup)
		{
			this.on_spread_warmup.SetActive(false);
		}
		if (this.on_spread_fire_start)
		{
			this.on_spread_fire_start.SetActive(false);
		}
		if (this.on_spread_fire_end)
		{
			this.on_spread_fire_end.SetActive(false);
		}
	}
	
	public override void EnableShooting(bool _enable)
	{
		if (!_enable)
		{
			if (this.on_spread_warmup)
			{
				this.on_spread_warmup.SetActive(false);
			}
			if (this.on_spread_fire_start)
			{
				this.on_spread_fire_start.SetActive(false);
			}
			if (this.on_spread_fire_end)
			{
				this.on_spread_fire_end.SetActive(false);
			}
		}
		base.EnableShooting(_enable);
	}
	
	public override IEnumerator SpreadCannonFire()
	{
		// Both coroutines run on this component. The returned empty enumerator ends at once, so a
		// caller yielding on it does not wait for the spread.
		this.StartCoroutine(base.SpreadCannonFire());
		this.StartCoroutine(this.SpreadCannonFireActivateObjectsCR());
		return UnityRuntimeServices.EmptyEnumerator;
	}
	
	public virtual IEnumerator SpreadCannonFireActivateObjectsCR()
	{
		if (this.on_spread_fire_end)
		{
			this.on_spread_fire_end.SetActive(false);
		}
		if (this.on_spread_warmup)
		{
			this.on_spread_warmup.SetActive(true);
		}
		if (this.spread_warmup_time > 0)
		{
			yield return new WaitForSeconds(this.spread_warmup_time);
		}
		if (this.on_spread_fire_start)
		{
			this.on_spread_fire_start.SetActive(true);
		}
		// Waits out the rest of the rotation time after warmup. For example, warmup 0.5 and
		// spread_rot_time 2 keep fire_start on for 1.5 seconds; if warmup exceeds the rotation
		// time, the wait is zero.
		yield return new WaitForSeconds(Mathf.Max(0f, this.spread_rot_time - this.spread_warmup_time));
		if (this.on_spread_fire_start)
		{
			this.on_spread_fire_start.SetActive(false);
		}
		if (this.on_spread_warmup)
		{
			this.on_spread_warmup.SetActive(false);
		}
		if (this.on_spread_fire_end)
		{
			this.on_spread_fire_end.SetActive(true);
		}
	}
	
	public override void UpdateSpreadAnimatedBulletSpeed(int _spread_ix)
	{
		if (!this.spread_range_speed_animate && !this.spread_rot_speed_animate)
		{
			return;
		}
		if (this.spread_range_speed_animate)
		{
			if (this.spread_cnt > 1)
			{
				// Gives the position across the spread: spread_cnt 5 and _spread_ix 2 give 0.5,
				// which the default curve maps to 0.75 of the start speed.
				this.bullet_speed = this.m_start_bullet_speed * this.spread_range_speed_mp.Evaluate(Mathf.Clamp01(1f * (float)_spread_ix / (float)(this.spread_cnt - 1)));
			}
			else
			{
				this.bullet_speed = this.m_start_bullet_speed * this.spread_range_speed_mp.Evaluate(0f);
			}
		}
		else
		{
			this.bullet_speed = 0;
		}
		if (this.spread_rot_speed_animate)
		{
			// The curve input is 1 minus m_spread_rot_time / spread_rot_time, clamped, so a ratio
			// of 0.25 samples the curve at 0.75.
			this.bullet_speed += this.m_start_bullet_speed * this.spread_rot_speed_mp.Evaluate(Mathf.Clamp01(1f - this.m_spread_rot_time / this.spread_rot_time));
		}
	}
}
