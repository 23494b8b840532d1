/*
 * Evaluates an AnimationCurve at a time it accumulates each UpdateMy and persists in ObscuredPrefs
 * under param_name. With the default line from (0,1) to (60,2), 30 gives 1.5; with
 * time_in_minutes, 1800 seconds maps to 30 and also gives 1.5.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

[Serializable]
public class AnimationCurveMy : MonoBehaviour
{
	public string param_name;
	public AnimationCurve anim_curve;
	public bool time_in_minutes;
	private float m_time;
	
	public AnimationCurveMy()
	{
		param_name = "<NoName>";
		anim_curve = AnimationCurve.Linear(0f, 1f, 60f, 2f);
	}
	
	public virtual void UpdateMy()
	{
		m_time += UnityEngine.Time.deltaTime;
	}
	
	public virtual void SaveState()
	{
		ObscuredPrefs.SetFloat(param_name, m_time);
	}
	
	public virtual void LoadState()
	{
		m_time = ObscuredPrefs.GetFloat(param_name, 0f);
	}
	
	public virtual float Evaluate()
	{
		return Evaluate(m_time);
	}
	
	public virtual float Evaluate(float _time)
	{
		return anim_curve.Evaluate((!time_in_minutes) ? _time : (_time / 60f));
	}
	
	public virtual void Main()
	{
	}
}
