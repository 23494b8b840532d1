// Stand-in for UnityEngine's old component shortcuts (the engine is not here): .rigidbody and .collider as GetComponent.
namespace UnityEngine
{
	public partial class Component
	{
		public Rigidbody rigidbody
		{
			get { return (object)gameObject == null ? null : gameObject.rigidbody; }
		}

		public Collider collider
		{
			get { return (object)gameObject == null ? null : gameObject.collider; }
		}
	}

	public sealed partial class GameObject
	{
		public Rigidbody rigidbody
		{
			get { return GetComponent<Rigidbody>(); }
		}

		public Collider collider
		{
			get { return GetComponent<Collider>(); }
		}
	}
}
