using System;
using UnityEngine;

/// <summary>
/// The mobile screen-distortion image effect (flamethrower heat); RenderSettingsMy switches it
/// by quality. There is no renderer here, so it only carries the switch.
/// </summary>
[Serializable]
public class DistortionMobileLanvora : MonoBehaviour
{
	[NonSerialized]
	public static bool s_flamethrower_enabled = false;
}
