/*
 * Serializable visual variant data; QualityInfo.UpdateByVisualVariantInfo copies snow into
 * use_snow.
 */
using UnityEngine;

[System.Serializable]
public class VisualVariantInfo
{
	public bool snow = false;
}
