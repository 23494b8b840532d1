// Stand-in for NGUI's UITable (NGUI is not here): Reposition lays the child objects out in cells, in order (sorted by
// name when asked), left to right in rows of `columns` (0: one row) going down, skipping inactive ones when hideInactive.
// A cell is as big as the child's widget; a child with no widget takes a plain fixed row height.
using System.Collections.Generic;
using UnityEngine;

public class UITable : MonoBehaviour
{
	public enum Direction { Down }
	public enum Sorting { None, Alphabetic, Horizontal, Vertical }

	public const float plainRowHeight = 100f;

	public int columns;
	public Direction direction = Direction.Down;
	public Sorting sorting = Sorting.None;
	public bool hideInactive = true;
	public Vector2 padding = Vector2.zero;
	public bool repositionNow;
	// The children of the last layout, in layout order (old NGUI's list).
	public List<Transform> children = new List<Transform>();

	protected virtual void Start()
	{
		Reposition();
	}

	protected virtual void LateUpdate()
	{
		if (repositionNow)
			Reposition();
	}

	public virtual void Reposition()
	{
		repositionNow = false;
		children.Clear();
		foreach (Transform t in transform)
			if (!hideInactive || t.gameObject.activeSelf)
				children.Add(t);
		Sort(children);
		int cols = columns > 0 ? columns : Mathf.Max(1, children.Count);
		int rows = (children.Count + cols - 1) / cols;
		float[] colWidth = new float[cols];
		float[] rowHeight = new float[Mathf.Max(1, rows)];
		Vector2[] size = new Vector2[children.Count];
		for (int i = 0; i < children.Count; i++)
		{
			size[i] = CellSize(children[i]);
			colWidth[i % cols] = Mathf.Max(colWidth[i % cols], size[i].x);
			rowHeight[i / cols] = Mathf.Max(rowHeight[i / cols], size[i].y);
		}
		float sign = direction == Direction.Down ? -1f : 1f;
		for (int i = 0; i < children.Count; i++)
		{
			int c = i % cols, r = i / cols;
			float x = padding.x, y = padding.y;
			for (int k = 0; k < c; k++)
				x += colWidth[k] + 2f * padding.x;
			for (int k = 0; k < r; k++)
				y += rowHeight[k] + 2f * padding.y;
			Vector3 p = children[i].localPosition;
			children[i].localPosition = new Vector3(x, sign * y, p.z);
		}
	}

	protected virtual void Sort(List<Transform> list)
	{
		if (sorting == Sorting.Alphabetic)
			list.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
		else if (sorting == Sorting.Horizontal)
			list.Sort((a, b) => a.localPosition.x.CompareTo(b.localPosition.x));
		else if (sorting == Sorting.Vertical)
			list.Sort((a, b) => b.localPosition.y.CompareTo(a.localPosition.y));
	}

	static Vector2 CellSize(Transform t)
	{
		UIWidget w = t.GetComponent<UIWidget>();
		if (!w)
			return new Vector2(0f, plainRowHeight);
		Vector3 s = t.localScale;
		return new Vector2(w.width * Mathf.Abs(s.x), w.height * Mathf.Abs(s.y));
	}
}
