// Stand-in for NGUI's UITexture (NGUI is not here): a widget showing a texture (with an optional material) through a UV rectangle.
using UnityEngine;

public class UITexture : UIWidget
{
	[SerializeField]
	Texture m_texture;
	[SerializeField]
	Material m_material;
	[SerializeField]
	Rect m_uv_rect = new Rect(0f, 0f, 1f, 1f);

	public Texture mainTexture
	{
		get { return m_texture; }
		set { m_texture = value; }
	}

	public Material material
	{
		get { return m_material; }
		set { m_material = value; }
	}

	public Rect uvRect
	{
		get { return m_uv_rect; }
		set { m_uv_rect = value; }
	}
}
