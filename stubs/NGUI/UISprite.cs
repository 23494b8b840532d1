// Stand-in for NGUI's UISprite and UIAtlas (NGUI is not here): a widget showing one named sprite of an atlas.
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
}

public class UISprite : UIWidget
{
	[SerializeField]
	UIAtlas m_atlas;
	[SerializeField]
	string m_sprite_name = string.Empty;

	public UIAtlas atlas
	{
		get { return m_atlas; }
		set { m_atlas = value; }
	}

	public string spriteName
	{
		get { return m_sprite_name; }
		set { m_sprite_name = value ?? string.Empty; }
	}
}
