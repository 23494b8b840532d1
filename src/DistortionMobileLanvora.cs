using System;
using UnityEngine;

/// <summary>
/// The mobile screen-distortion image effect (flamethrower heat). Only its flag is read:
/// RenderSettingsMy sets it false on both of its paths, so no instance is placed.
/// </summary>
[Serializable]
public class DistortionMobileLanvora : MonoBehaviour
{
	[NonSerialized]
	public static bool s_flamethrower_enabled = false;
}
