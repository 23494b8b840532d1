// Stand-in for NGUI's UIPanel (NGUI is not here): the group a page's widgets belong to, with its own alpha, depth and clip offset.
using UnityEngine;

public class UIPanel : UIRect
{
	[SerializeField]
	float m_alpha = 1f;
	[SerializeField]
	Vector2 m_clip_offset;

	public override float alpha
	{
		get { return m_alpha; }
		set { m_alpha = Mathf.Clamp01(value); }
	}

	public Vector2 clipOffset
	{
		get { return m_clip_offset; }
		set { m_clip_offset = value; }
	}
}
