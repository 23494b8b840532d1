/*
 * Builds a Catmull-Rom style Hermite spline from the child transforms, ordered by name, with node
 * times spaced evenly over Duration. SetupSplineInterpolator clears the nodes and adds one per
 * child, with a rotation chosen by OrientationMode. It can also close the loop, and then calls
 * SetInput to add padding nodes at the ends. A SplineControllerEx drives playback through
 * UpdateInternal, keeping the time and segment index itself and getting the updated index back
 * each call. GetHermiteAtTime samples by time and is used for gizmo drawing.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityScript.Lang;
using Array = UnityScript.Lang.Array;

[Serializable]
public class NameComparer : IComparer
{
	public virtual int Compare(object trA, object trB)
	{
		return string.Compare((trA as Transform).gameObject.name, (trB as Transform).gameObject.name, StringComparison.InvariantCultureIgnoreCase);
	}
}

[Serializable]
public class Spline : MonoBehaviour
{

	public float Duration;

	public eWrapMode WrapMode;

	public eOrientationMode OrientationMode;

	public bool AutoClose;

	public bool AutoRolling;

	[NonSerialized]
	public static bool s_splines_visible;

	private eEndPointsMode mEndPointsMode;

	/// <summary>
	/// After SetInput the first and last entries are padding, so real nodes span indices 1 to
	/// length-2.
	/// </summary>
	private Array mNodes;

	private bool mRotations;

	static Spline()
	{
	}

	public Spline()
	{
		Duration = 10f;
		WrapMode = eWrapMode.ONCE;
		OrientationMode = eOrientationMode.TANGENT;
		mEndPointsMode = eEndPointsMode.AUTO;
	}

	public virtual void Awake()
	{
		Reset();
		SetupSplineInterpolator();
	}

	public virtual void OnDrawGizmos()
	{
		DrawGizmoInternal(Vector3.zero, false, null);
	}

	public virtual void OnDrawGizmosSelected()
	{
		DrawGizmoInternal(new Vector3(0f, 0f, 0.5f), true, null);
		DrawGizmoInternal(new Vector3(0f, 0f, -0.5f), true, null);
	}

	public virtual void DrawGizmoInternal(Vector3 _pos_offset, bool selected, GameObject trigger_obj)
	{
		// Rebuilds the nodes from the current child positions on every draw, so the gizmos follow
		// edits.
		SetupSplineInterpolator();
		Array transforms = GetTransforms();
		Vector3 vector = (transforms[0] as Transform).position + _pos_offset;
		for (int i = 1; i <= 100; i++)
		{
			// Draws the curve as 100 segments; with Duration 10 it samples every 0.1 seconds. The
			// color fades along the path.
			float timeParam = (float)i * Duration / 100f;
			Vector3 hermiteAtTime = GetHermiteAtTime(timeParam);
			hermiteAtTime += _pos_offset;
			if (selected)
			{
				Gizmos.color = new Color(1f - (float)i / 100f, 1f, 0.5f, 1f);
			}
			else
			{
				Gizmos.color = new Color(1f, 1f - (float)i / 100f, 0f, 1f);
			}
			Gizmos.DrawLine(vector, hermiteAtTime);
			vector = hermiteAtTime;
		}
		if ((bool)trigger_obj)
		{
			vector = (transforms[0] as Transform).position + _pos_offset;
			DrawCameraRanges(vector, trigger_obj.transform.position, false, Duration);
			vector = (transforms[transforms.length - 1] as Transform).position + _pos_offset;
			DrawCameraRanges(vector, trigger_obj.transform.position, true, Duration);
		}
	}

	public static void DrawCameraRanges(Vector3 spline_point_pos, Vector3 trigger_pos, bool end_point, float anim_len)
	{
		Gizmos.color = ((!end_point) ? new Color(0.5f, 1f, 1f, 1f) : new Color(0f, 1f, 1f, 1f));
		Vector3 position = Camera.main.transform.position;
		Quaternion rotation = Camera.main.transform.rotation;
		// position.z becomes the depth from the camera to the trigger, corrected by the
		// camera_normal offset.
		position.z = trigger_pos.z - position.z;
		camera_movement cameraMovement = Camera.main.GetComponent(typeof(camera_movement)) as camera_movement;
		if ((bool)cameraMovement)
		{
			position.z -= cameraMovement.camera_normal.pos.z - Camera.main.transform.position.z;
		}
		if (end_point)
		{
			// For the end point, the range is pushed ahead by how far the camera moves at s_speed
			// during the animation.
			position.z += anim_len * camera_movement.s_speed;
		}
		Plane plane = default(Plane);
		// Unity planes satisfy dot(normal,p)+distance=0. With normal -up this gives y = distance,
		// a horizontal plane at the spline point's height.
		plane.distance = spline_point_pos.y;
		plane.normal = -Vector3.up;
		Vector3 corner_00 = default(Vector3);
		Vector3 corner_10 = default(Vector3);
		Vector3 corner_11 = default(Vector3);
		Vector3 corner_01 = default(Vector3);
		float enter = default(float);
		// Projects the four viewport corners onto that plane; a corner whose ray misses stays at
		// the zero vector.
		Ray ray = Camera.main.ViewportPointToRay(new Vector3(0f, 0f, 0f));
		if (plane.Raycast(ray, out enter))
		{
			corner_00 = ray.GetPoint(enter) + new Vector3(0f, 0f, position.z);
		}
		ray = Camera.main.ViewportPointToRay(new Vector3(1f, 0f, 0f));
		if (plane.Raycast(ray, out enter))
		{
			corner_10 = ray.GetPoint(enter) + new Vector3(0f, 0f, position.z);
		}
		ray = Camera.main.ViewportPointToRay(new Vector3(1f, 1f, 0f));
		if (plane.Raycast(ray, out enter))
		{
			corner_11 = ray.GetPoint(enter) + new Vector3(0f, 0f, position.z);
		}
		ray = Camera.main.ViewportPointToRay(new Vector3(0f, 1f, 0f));
		if (plane.Raycast(ray, out enter))
		{
			corner_01 = ray.GetPoint(enter) + new Vector3(0f, 0f, position.z);
		}
		Gizmos.DrawLine(corner_00, corner_10);
		Gizmos.DrawLine(corner_10, corner_11);
		Gizmos.DrawLine(corner_11, corner_01);
		Gizmos.DrawLine(corner_01, corner_00);
		Camera.main.ResetAspect();
	}

	public virtual void Reset()
	{
		mNodes = new Array();
		mRotations = false;
		mEndPointsMode = eEndPointsMode.AUTO;
	}

	public virtual void AddPoint(Vector3 pos, Quaternion quat, float timeInSeconds, Vector2 easeInOut)
	{
		mNodes.push(new SplineNode(pos, quat, timeInSeconds, easeInOut));
	}

	public virtual void SetInput()
	{
		// At least two nodes are required before padding.
		if (mNodes.length < 2)
		{
			throw new Exception("Invalid number of points");
		}
		if (mRotations)
		{
			for (int i = 1; i < mNodes.length; i++)
			{
				// q and -q are the same rotation. Flipping a node whose dot with its predecessor
				// is negative keeps neighbors in the same hemisphere, so interpolation takes the
				// short way.
				if (!(Quaternion.Dot((mNodes[i] as SplineNode).Rot, (mNodes[i - 1] as SplineNode).Rot) >= 0f))
				{
					(mNodes[i] as SplineNode).Rot.x = 0f - (mNodes[i] as SplineNode).Rot.x;
					(mNodes[i] as SplineNode).Rot.y = 0f - (mNodes[i] as SplineNode).Rot.y;
					(mNodes[i] as SplineNode).Rot.z = 0f - (mNodes[i] as SplineNode).Rot.z;
					(mNodes[i] as SplineNode).Rot.w = 0f - (mNodes[i] as SplineNode).Rot.w;
				}
			}
		}
		if (mEndPointsMode == eEndPointsMode.AUTO)
		{
			// AUTO duplicates both end nodes, for example A,B,C becomes A,A,B,C,C. The first and
			// last segments then have neighbors for their tangents.
			mNodes.Unshift(mNodes[0]);
			mNodes.push(mNodes[mNodes.length - 1]);
		}
		else if (mEndPointsMode == eEndPointsMode.EXPLICIT && mNodes.length < 4)
		{
			throw new Exception("Invalid number of points");
		}
	}

	public virtual void SetExplicitMode()
	{
		mEndPointsMode = eEndPointsMode.EXPLICIT;
	}

	public virtual void SetAutoCloseMode(float joiningPointTime)
	{
		mEndPointsMode = eEndPointsMode.AUTOCLOSED;
		// Closes the loop with a copy of the first node at joiningPointTime. Two phantom nodes
		// follow: one before the start, placed toward the last real point at the first segment's
		// length, and one after the end, placed toward the second point at the last segment's
		// length. This keeps the tangents roughly continuous across the seam.
		mNodes.push(new SplineNode(mNodes[0] as SplineNode));
		(mNodes[mNodes.length - 1] as SplineNode).Time = joiningPointTime;
		Vector3 normalized = ((mNodes[1] as SplineNode).Point - (mNodes[0] as SplineNode).Point).normalized;
		Vector3 normalized2 = ((mNodes[mNodes.length - 2] as SplineNode).Point - (mNodes[mNodes.length - 1] as SplineNode).Point).normalized;
		float magnitude = ((mNodes[1] as SplineNode).Point - (mNodes[0] as SplineNode).Point).magnitude;
		float magnitude2 = ((mNodes[mNodes.length - 2] as SplineNode).Point - (mNodes[mNodes.length - 1] as SplineNode).Point).magnitude;
		SplineNode splineNode = new SplineNode(mNodes[0] as SplineNode);
		splineNode.Point = (mNodes[0] as SplineNode).Point + normalized2 * magnitude;
		SplineNode splineNode2 = new SplineNode(mNodes[mNodes.length - 1] as SplineNode);
		splineNode2.Point = (mNodes[0] as SplineNode).Point + normalized * magnitude2;
		mNodes.Unshift(splineNode);
		mNodes.push(splineNode2);
	}

	public virtual int UpdateInternal(float mCurrentTime, int mCurrentIdx, SplineControllerEx spline_controller_ex)
	{
		int result;
		// With fewer than four nodes no segment can be evaluated, so playback finishes at once.
		if (mNodes.length < 4)
		{
			spline_controller_ex.SplineFinished();
			result = mCurrentIdx;
		}
		else
		{
			Transform transformRef = spline_controller_ex.GetTransformRef();
			// Advances at most one segment per call, however far the time has moved.
			if (!(mCurrentTime < (mNodes[mCurrentIdx + 1] as SplineNode).Time))
			{
				// Index length-3 is the segment ending at the last real node. ONCE snaps to that
				// node and returns 0. Otherwise the index restarts at 1; the time reset stays
				// local, and only the index goes back to the caller.
				if (mCurrentIdx >= mNodes.length - 3)
				{
					if (WrapMode == eWrapMode.ONCE)
					{
						transformRef.position = (mNodes[mNodes.length - 2] as SplineNode).Point + spline_controller_ex.GetPosOffset();
						if (mRotations)
						{
							transformRef.rotation = (mNodes[mNodes.length - 2] as SplineNode).Rot;
						}
						spline_controller_ex.SplineFinished();
						return 0;
					}
					mCurrentIdx = 1;
					mCurrentTime = 0f;
				}
				else
				{
					mCurrentIdx++;
				}
			}
			// Local parameter within the segment. With node times 2 and 4 and a time of 3, it is
			// 0.5. It is not clamped.
			float num = (mCurrentTime - (mNodes[mCurrentIdx] as SplineNode).Time) / ((mNodes[mCurrentIdx + 1] as SplineNode).Time - (mNodes[mCurrentIdx] as SplineNode).Time);
			transformRef.position = GetHermiteInternal(mCurrentIdx, num) + spline_controller_ex.GetPosOffset();
			if (mRotations)
			{
				transformRef.rotation = GetSquad(mCurrentIdx, num);
			}
			result = mCurrentIdx;
		}
		return result;
	}

	/// <summary>
	/// Walks the index forward to the segment containing the time. It returns -1 when there are
	/// fewer than four nodes or when the time lies past the last segment.
	/// </summary>
	public virtual int CalcStartIndex(float mCurrentTime, int mCurrentIdx)
	{
		int result;
		if (mNodes.length < 4)
		{
			result = -1;
		}
		else
		{
			while (mCurrentTime >= (mNodes[mCurrentIdx + 1] as SplineNode).Time)
			{
				if (mCurrentIdx >= mNodes.length - 3)
				{
					return -1;
				}
				mCurrentIdx++;
			}
			result = mCurrentIdx;
		}
		return result;
	}

	public virtual Quaternion GetSquad(int idxFirstPoint, float t)
	{
		// Plain spherical interpolation between the segment's two nodes; neighboring nodes have no
		// effect.
		return Quaternion.Slerp((mNodes[idxFirstPoint] as SplineNode).Rot, (mNodes[idxFirstPoint + 1] as SplineNode).Rot, t);
	}

	/// <summary>
	/// Tangents are half the difference of the neighboring points. The basis returns point2 at t=0
	/// and point3 at t=1. idxFirstPoint must be between 1 and length-3 so that idx-1 and idx+2
	/// exist.
	/// </summary>
	public virtual Vector3 GetHermiteInternal(int idxFirstPoint, float t)
	{
		float num = t * t;
		float num2 = num * t;
		Vector3 point = (mNodes[idxFirstPoint - 1] as SplineNode).Point;
		Vector3 point2 = (mNodes[idxFirstPoint] as SplineNode).Point;
		Vector3 point3 = (mNodes[idxFirstPoint + 1] as SplineNode).Point;
		Vector3 point4 = (mNodes[idxFirstPoint + 2] as SplineNode).Point;
		float num3 = 0.5f;
		Vector3 vector = num3 * (point3 - point);
		Vector3 vector2 = num3 * (point4 - point2);
		float num4 = 2f * num2 - 3f * num + 1f;
		float num5 = -2f * num2 + 3f * num;
		float num6 = num2 - 2f * num + t;
		float num7 = num2 - num;
		Vector3 result = num4 * point2 + num5 * point3 + num6 * vector + num7 * vector2;
		return result;
	}

	public virtual Vector3 GetHermiteAtTime(float timeParam)
	{
		Vector3 result;
		// Times at or past the last real node return that node's point.
		if (timeParam >= (mNodes[mNodes.length - 2] as SplineNode).Time)
		{
			result = (mNodes[mNodes.length - 2] as SplineNode).Point;
		}
		else
		{
			int i;
			// Finds the first node whose time exceeds the parameter. With AUTO-padded times
			// [0,0,5,10,10] and a parameter of 7, the loop stops at i=3, giving segment 2 and
			// t=(7-5)/5=0.4.
			for (i = 1; i < mNodes.length - 2 && !((mNodes[i] as SplineNode).Time > timeParam); i++)
			{
			}
			int num = i - 1;
			float t = (timeParam - (mNodes[num] as SplineNode).Time) / ((mNodes[num + 1] as SplineNode).Time - (mNodes[num] as SplineNode).Time);
			result = GetHermiteInternal(num, t);
		}
		return result;
	}

	public virtual void DisableTransforms()
	{
		gameObject.SetActiveRecursively(false);
	}

	public virtual void SetupSplineInterpolator()
	{
		Array transforms = GetTransforms();
		Reset();
		float timeInSeconds;
		if (AutoClose)
		{
			// A closed loop has one extra segment back to the start. For Duration 10 with 4
			// children the spacing is 2.5, with the joining node at 10. Open, the spacing is 10/3,
			// and the last child sits at 10.
			timeInSeconds = Duration / (float)transforms.length;
		}
		else
		{
			timeInSeconds = Duration / (float)(transforms.length - 1);
		}
		int num = 0;
		while (num < transforms.length)
		{
			// NODE uses each child's rotation. TANGENT looks toward the next child; the last one
			// looks back at the first when closed, or keeps its own rotation. Any other mode adds
			// no nodes, so SetInput then throws.
			if (OrientationMode == eOrientationMode.NODE)
			{
				AddPoint((transforms[num] as Transform).position, (transforms[num] as Transform).rotation, timeInSeconds * (float)num, new Vector2(0f, 1f));
			}
			else if (OrientationMode == eOrientationMode.TANGENT)
			{
				Quaternion quat;
				if (num != transforms.length - 1)
				{
					quat = Quaternion.LookRotation((transforms[num + 1] as Transform).position - (transforms[num] as Transform).position, (transforms[num] as Transform).up);
				}
				else if (AutoClose)
				{
					quat = Quaternion.LookRotation((transforms[0] as Transform).position - (transforms[num] as Transform).position, (transforms[num] as Transform).up);
				}
				else
				{
					quat = (transforms[num] as Transform).rotation;
				}
				AddPoint((transforms[num] as Transform).position, quat, timeInSeconds * (float)num, new Vector2(0f, 1f));
			}
			num++;
		}
		if (AutoClose)
		{
			// num equals the child count here, so a closed loop joins at Duration.
			SetAutoCloseMode(timeInSeconds * (float)num);
		}
		// Rotations are always on after setup, so UpdateInternal also writes the rotation.
		mRotations = true;
		SetInput();
	}

	public virtual Array GetTransforms()
	{
		ArrayList arrayList = new ArrayList();
		// Includes deeper descendants but excludes this object's own transform. Names compare as
		// text, so "P10" sorts before "P2".
		foreach (Transform item in GetComponentsInChildren(typeof(Transform)))
		{
			if (item != transform)
			{
				arrayList.Add(item);
			}
		}
		arrayList.Sort(new NameComparer2());
		return new Array(arrayList);
	}

	public virtual void Main()
	{
	}
}
