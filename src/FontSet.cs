using UnityEngine;
using System;

/// <summary>
/// The IMGUI menu's styles for each screen orientation; SetGuiFonts puts the current
/// orientation's set into the skin.
/// </summary>
[Serializable]
public class FontSet : MonoBehaviour
{
	public GUIStyle[] portrait_styles;
	public GUIStyle[] landscape_styles;

	/// <summary>
	/// A set left empty keeps the skin's own styles.
	/// </summary>
	public virtual void SetGuiFonts(GUISkin _skin)
	{
		if (!_skin)
			return;
		GUIStyle[] styles = PlatformUtils.IsLandscape() ? landscape_styles : portrait_styles;
		if (styles != null && styles.Length != 0)
			_skin.customStyles = styles;
	}
}
