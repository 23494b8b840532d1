/*
 * Each frame advances a timer and sets the animated object's local z rotation, in degrees, to the
 * curve's value at that time.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityScript.Lang;
using Enumerable = System.Linq.Enumerable;

[Serializable]
public class RotationCurve : MonoBehaviour
{
	public Transform animated_object;
	
	public AnimationCurve curve;
	
	public float anim_time;
	
	public virtual void Update()
	{
		this.anim_time += Time.deltaTime;
		float val = this.curve.Evaluate(this.anim_time);
		Vector3 euler = this.animated_object.localEulerAngles;
		euler.z = val;
		this.animated_object.localEulerAngles = euler;
		print("CURVE " + this.curve.Evaluate(this.anim_time));
	}
	
	public virtual void Main()
	{
	}
	
	public RotationCurve()
	{
		// This default curve gives the same value as the time from 0 to 10, so the object turns
		// one degree per second over the first ten seconds.
		this.curve = AnimationCurve.Linear(0, 0, 10, 10);
	}
}
