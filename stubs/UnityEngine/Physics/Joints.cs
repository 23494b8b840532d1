// Stand-in for UnityEngine's joints (the engine is not here): they hold their values; with no solver, an intact joint holds its
// body where it is, and a joint that may break under any load (breakForce or breakTorque 0) breaks at the next fixed step.
using System;

namespace UnityEngine
{
	[Serializable]
	public struct SoftJointLimit
	{
		public float limit;
	}

	public class Joint : Component
	{
		public Rigidbody connectedBody;
		public float breakForce = float.PositiveInfinity;
		public float breakTorque = float.PositiveInfinity;
		internal bool m_broken;

		internal bool Holds()
		{
			return !m_broken && !m_destroyed;
		}
	}

	public class CharacterJoint : Joint
	{
		public Vector3 swingAxis = Vector3.up;
		public SoftJointLimit lowTwistLimit;
		public SoftJointLimit highTwistLimit;
		public SoftJointLimit swing1Limit;
	}
}
