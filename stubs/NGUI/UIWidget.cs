// Stand-in for NGUI's UIWidget (NGUI is not here): a rectangle with a size, pivot, depth and color; anchors size and place it.
using UnityEngine;

public class UIWidget : UIRect
{
	public enum Pivot { TopLeft, Center }

	[SerializeField]
	Color m_color = Color.white;
	[SerializeField]
	Pivot m_pivot = Pivot.Center;
	[SerializeField]
	int m_width = 100;
	[SerializeField]
	int m_height = 100;
	[SerializeField]
	int m_depth;

	public virtual Color color
	{
		get { return m_color; }
		set
		{
			m_color = value;
		}
	}

	public override float alpha
	{
		get { return m_color.a; }
		set
		{
			Color c = m_color;
			c.a = value;
			color = c;
		}
	}

	public Pivot pivot
	{
		get { return m_pivot; }
		set { m_pivot = value; }
	}

	public virtual int width
	{
		get { return m_width; }
		set
		{
			if (m_width == value)
				return;
			m_width = value;
			OnResize();
		}
	}

	public virtual int height
	{
		get { return m_height; }
		set
		{
			if (m_height == value)
				return;
			m_height = value;
			OnResize();
		}
	}

	public int depth
	{
		get { return m_depth; }
		set { m_depth = value; }
	}

	internal Vector2 pivotOffset
	{
		get
		{
			int p = (int)m_pivot;
			return new Vector2((p % 3) * 0.5f, 1f - (p / 3) * 0.5f);
		}
	}

	// The widget's corners in its own space: left, bottom, right, top.
	internal Vector4 drawingDimensions
	{
		get
		{
			Vector2 po = pivotOffset;
			float x0 = -po.x * m_width, y0 = -po.y * m_height;
			return new Vector4(x0, y0, x0 + m_width, y0 + m_height);
		}
	}

	public void SetDimensions(int w, int h)
	{
		if (m_width == w && m_height == h)
			return;
		m_width = w;
		m_height = h;
		OnResize();
	}

	// A label fits its text again after a resize.
	protected virtual void OnResize()
	{
	}

	public override void UpdateAnchors()
	{
		Transform parent = transform.parent;
		Vector2 po = pivotOffset;
		Vector3 pos = transform.localPosition;
		bool moved = false;
		if (leftAnchor.target && rightAnchor.target)
		{
			float l = AnchorEdge(leftAnchor, parent, true);
			float r = AnchorEdge(rightAnchor, parent, true);
			m_width = Mathf.RoundToInt(r - l);
			pos.x = l + po.x * m_width;
			moved = true;
		}
		if (bottomAnchor.target && topAnchor.target)
		{
			float b = AnchorEdge(bottomAnchor, parent, false);
			float t = AnchorEdge(topAnchor, parent, false);
			m_height = Mathf.RoundToInt(t - b);
			pos.y = b + po.y * m_height;
			moved = true;
		}
		if (moved)
		{
			transform.localPosition = pos;
			OnResize();
		}
	}

	// The anchored edge in the parent's space: a point between the target's edges, plus the absolute offset.
	static float AnchorEdge(AnchorPoint a, Transform parent, bool horizontal)
	{
		Vector4 r = Vector4.zero;
		UIWidget w = a.target.GetComponent<UIWidget>();
		if (w)
			r = w.drawingDimensions;
		Vector3 local = horizontal
			? new Vector3(Mathf.Lerp(r.x, r.z, a.relative), 0f, 0f)
			: new Vector3(0f, Mathf.Lerp(r.y, r.w, a.relative), 0f);
		Vector3 world = a.target.TransformPoint(local);
		Vector3 p = (object)parent == null ? world : parent.InverseTransformPoint(world);
		return (horizontal ? p.x : p.y) + a.absolute;
	}
}
