/*
 * Turns the host's child transforms into a chain of physics links and draws a line through them.
 * Awake builds the chain once: each child gets a rigidbody, and every child after the first also
 * gets a capsule collider and a character joint tied to the previous child. All links are then
 * deactivated and the component disabled, so the rope sits frozen. OnDestroyMy, reached directly,
 * through OnForcedDestroy or via physical_on_start, reactivates the links, frees the last one and
 * re-enables the component. From then on LateUpdate copies link positions into the line renderer
 * each frame.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using UnityEngine;
using Boo.Lang.Runtime;
using UnityScript.Lang;
using Enumerable = System.Linq.Enumerable;

[Serializable]
public class RopeLineStatic : MonoBehaviour
{
	public float ropeWidth = 5.0F;
	
	public float resolution = 0.5F;
	
	public float ropeDrag = 0.1F;
	
	public float ropeMass = 0.5F;
	
	public bool startRestrained = true;
	
	public bool endRestrained;
	
	public bool useMeshCollision;
	
	public bool physical_on_start;
	
	public PhysicMaterial physic_material;
	
	private Vector3[] segmentPos;
	
	private Transform[] joints;
	
	private LineRenderer m_line_renderer;
	
	private int segments = 4;
	
	private bool rope;
	
	public Vector3 swingAxis = new Vector3(0, 1, 0);
	
	public float lowTwistLimit;
	
	public float highTwistLimit;
	
	public float swing1Limit = 20.0F;
	
	public virtual void OnDrawGizmos()
	{
		// In the editor, draws a line between each pair of consecutive children and a wire sphere
		// of rope width around each one.
		Gizmos.color = Color.yellow;
		Vector3 previous_point = Vector3.zero;
		bool is_first = true;
		IEnumerator children = UnityRuntimeServices.GetEnumerator(this.transform);
		while (children.MoveNext())
		{
			Transform trans = (Transform) children.Current;
			if (is_first)
			{
				is_first = false;
			}
			else
			{
				Gizmos.DrawLine(previous_point, trans.position);
				UnityRuntimeServices.Update(children, trans);
			}
			Gizmos.DrawWireSphere(trans.position, this.ropeWidth);
			UnityRuntimeServices.Update(children, trans);
			previous_point = trans.position;
			UnityRuntimeServices.Update(children, trans);
		}
	}
	
	public virtual void Awake()
	{
		this.BuildRope();
	}
	
	public virtual void LateUpdate()
	{
		if (this.rope)
		{
			for (int i = 0; i < this.segments; i++)
			{
				this.m_line_renderer.SetPosition(i, this.joints[i].position);
			}
		}
	}
	
	public virtual void BuildRope()
	{
		this.m_line_renderer = ((LineRenderer) (this.GetComponent(typeof(LineRenderer))));
		// One line vertex and one joint slot per direct child, in child order; a LineRenderer must
		// sit on the same object.
		this.segments = this.transform.childCount;
		this.m_line_renderer.SetVertexCount(this.segments);
		this.joints = new Transform[this.segments];
		int curNode = 0;
		IEnumerator children = UnityRuntimeServices.GetEnumerator(this.transform);
		while (children.MoveNext())
		{
			Transform child = (Transform) children.Current;
			this.AddJointPhysics(curNode, child);
			UnityRuntimeServices.Update(children, child);
			++curNode;
		}
		// The line is set once here because the component is disabled below, and LateUpdate will
		// not run until OnDestroyMy enables it.
		for (int j = 0; j < this.segments; j++)
		{
			this.m_line_renderer.SetPosition(j, this.joints[j].position);
			this.joints[j].gameObject.SetActive(false);
		}
		if (this.endRestrained)
		{
			this.joints[Extensions.get_length(this.joints) - 1].rigidbody.isKinematic = true;
		}
		if (this.startRestrained)
		{
			this.joints[0].rigidbody.isKinematic = true;
		}
		this.rope = true;
		this.enabled = false;
		if (this.physical_on_start)
		{
			this.OnDestroyMy();
		}
	}
	
	public virtual void AddJointPhysics(int n, Transform _joint_trans)
	{
		GameObject go = _joint_trans.gameObject;
		this.joints[n] = _joint_trans;
		Rigidbody rb = ((Rigidbody) go.AddComponent("Rigidbody"));
		rb.interpolation = RigidbodyInterpolation.Interpolate;
		rb.isKinematic = false;
		rb.drag = this.ropeDrag;
		rb.mass = this.ropeMass;
		// The first child only gets a rigidbody here; its collider is added while the second child
		// is processed.
		if (n > 0)
		{
			CapsuleCollider c = ((CapsuleCollider) go.AddComponent("CapsuleCollider"));
			Vector3 dir = this.joints[n - 1].position - _joint_trans.position;
			// Aims the link's forward (z) axis at the previous link, which is why the capsule uses
			// direction 2 (z) and is offset along z.
			_joint_trans.forward = dir.normalized;
			c.direction = 2;
			c.radius = this.ropeWidth;
			if (this.physic_material)
			{
				c.sharedMaterial = this.physic_material;
			}
			// The first gap is covered from both ends: each of the first two links gets a capsule
			// half the gap long, centred half its height along its own forward axis. Example with
			// a 10 unit gap: both capsules are 5 long with centres at z = 2.5, meeting in the
			// middle.
			if (n == 1)
			{
				c.height = dir.magnitude * 0.5F;
				float height_offset = c.height * 0.5F;
				Vector3 center = c.center;
				c.center = new Vector3(center.x, center.y, height_offset);
				c = ((CapsuleCollider) this.joints[0].gameObject.AddComponent("CapsuleCollider"));
				this.joints[0].forward = -dir.normalized;
				c.height = dir.magnitude * 0.5F;
				c.radius = this.ropeWidth;
				height_offset = c.height * 0.5F;
				center = c.center;
				c.center = new Vector3(center.x, center.y, height_offset);
				c.direction = 2;
				if (this.physic_material)
				{
					c.sharedMaterial = this.physic_material;
				}
			}
			else
			{
				// Later links cover 80% of the gap back to the previous link, e.g. a 10 unit gap
				// gives height 8 centred at z = 4.
				c.height = dir.magnitude * 0.8F;
				float height_offset = c.height * 0.5F;
				Vector3 center = c.center;
				c.center = new Vector3(center.x, center.y, height_offset);
			}
			CharacterJoint joint = ((CharacterJoint) go.AddComponent("CharacterJoint"));
			joint.swingAxis = this.swingAxis;
			// SoftJointLimit is a struct, so each limit is copied, changed and assigned back.
			SoftJointLimit temp_low_tw = joint.lowTwistLimit;
			temp_low_tw.limit = this.lowTwistLimit;
			joint.lowTwistLimit = temp_low_tw;
			SoftJointLimit temp_high_tw = joint.highTwistLimit;
			temp_high_tw.limit = this.highTwistLimit;
			joint.highTwistLimit = temp_high_tw;
			SoftJointLimit temp_swing_1 = joint.swing1Limit;
			temp_swing_1.limit = this.swing1Limit;
			joint.swing1Limit = temp_swing_1;
			joint.connectedBody = this.joints[n - 1].rigidbody;
		}
	}
	
	public virtual void OnForcedDestroy()
	{
		this.OnDestroyMy();
	}
	
	/// <summary>
	/// Makes the rope live. Enabling the component lets LateUpdate sync the line, the links become
	/// active, and the last link stops being kinematic so the free end can swing while a restrained
	/// start stays pinned.
	/// </summary>
	public virtual void OnDestroyMy()
	{
		this.enabled = true;
		for (int i = 0; i < this.segments; i++)
		{
			this.joints[i].gameObject.SetActive(true);
		}
		this.joints[Extensions.get_length(this.joints) - 1].rigidbody.isKinematic = false;
	}
	
	public virtual void Main()
	{
	}
	
	public RopeLineStatic()
	{
	}
}
