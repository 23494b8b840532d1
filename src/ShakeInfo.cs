/*
 * Serializable data holder with defaults: three time values plus per-axis amplitude and frequency
 * vectors.
 */
using UnityEngine;

[System.Serializable]
public class ShakeInfo
{
	public float fade_in_time	= 0.2f;
	public float sustain_time	= 0.1f;
	public float fade_out_time	= 0.5f;
	public Vector3 amplitude		= new Vector3 (1, 1, 1);
	public Vector3 frequency		= new Vector3 (5, 7, 4);
}
