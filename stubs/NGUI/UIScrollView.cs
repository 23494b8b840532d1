// Stand-in for NGUI's UIScrollView and UICenterOnChild (NGUI is not here): a scroll view moves its panel's content;
// ResetPosition brings it back to where it started; CenterOn moves the scroll view so a child sits at the panel's centre.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
	Vector3 m_start_position;
	Vector2 m_start_clip_offset;
	bool m_has_start;

	public UIPanel panel
	{
		get { return GetComponent<UIPanel>(); }
	}

	void Awake()
	{
		Remember();
	}

	void Remember()
	{
		if (m_has_start)
			return;
		m_has_start = true;
		m_start_position = transform.localPosition;
		UIPanel p = panel;
		if (p)
			m_start_clip_offset = p.clipOffset;
	}

	public void ResetPosition()
	{
		Remember();
		transform.localPosition = m_start_position;
		UIPanel p = panel;
		if (p)
			p.clipOffset = m_start_clip_offset;
	}

	// Scrolls by delta (in the scroll view's space): the content moves, the clipped window stays.
	internal void MoveContent(Vector3 delta)
	{
		Remember();
		transform.localPosition += delta;
		UIPanel p = panel;
		if (p)
			p.clipOffset -= new Vector2(delta.x, delta.y);
	}
}

public class UICenterOnChild : MonoBehaviour
{
	public delegate void OnFinished();

	public OnFinished onFinished;
	GameObject m_centered;

	public GameObject centeredObject
	{
		get { return m_centered; }
	}

	public void CenterOn(Transform target)
	{
		if (target == null)
			return;
		UIScrollView sv = GetComponentInParent<UIScrollView>();
		if (sv)
		{
			Vector3 center = Center(sv), at = target.position;
			Transform parent = sv.transform.parent;
			Vector3 delta = (object)parent == null ? center - at : parent.InverseTransformPoint(center) - parent.InverseTransformPoint(at);
			sv.MoveContent(delta);
		}
		m_centered = target.gameObject;
		if (onFinished != null)
			onFinished();
	}

	// The panel's visible centre in world space: the scroll view's origin shifted by the clip offset.
	static Vector3 Center(UIScrollView sv)
	{
		if (!sv)
			return Vector3.zero;
		UIPanel p = sv.panel;
		Vector2 off = p ? p.clipOffset : Vector2.zero;
		return sv.transform.TransformPoint(new Vector3(off.x, off.y, 0f));
	}
}
