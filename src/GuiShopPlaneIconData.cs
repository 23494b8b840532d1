using UnityEngine;
using System;

/// <summary>
/// The shop's icon for one plane type.
/// </summary>
[Serializable]
public class GuiShopPlaneIconData
{
	public PlayerPlaneType plane_type = PlayerPlaneType.PPT_NONE;
	public UISprite sprite;
}
