// Stand-in for NGUI's UIRect (NGUI is not here): the four anchors and the alpha shared by widgets and panels.
using System;
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	[Serializable]
	public class AnchorPoint
	{
		public Transform target;
		public float relative;
		public int absolute;

		public AnchorPoint()
		{
		}

		public AnchorPoint(float relative)
		{
			this.relative = relative;
		}
	}

	public AnchorPoint leftAnchor = new AnchorPoint();
	public AnchorPoint rightAnchor = new AnchorPoint(1f);
	public AnchorPoint bottomAnchor = new AnchorPoint();
	public AnchorPoint topAnchor = new AnchorPoint(1f);

	public abstract float alpha { get; set; }

	// Places the rect from its anchors' targets; a rect without anchor targets keeps its place and size.
	public virtual void UpdateAnchors()
	{
	}

	// NGUI sends ResetAnchors when a page is shown; the anchors are then applied again.
	public void ResetAnchors()
	{
		UpdateAnchors();
	}
}
