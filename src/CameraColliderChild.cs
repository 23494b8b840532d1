/*
 * Forwards damage to the destroyable that CameraColliderPlane sets during its Awake; until then
 * the reference is null.
 */
using UnityEngine;

[System.Serializable]
public class CameraColliderChild : MonoBehaviour 
{
	private destroyable m_parent_destroyable;
	
	public virtual void Awake()
	{
	}
	
	public virtual void OnDamage(float _damage)
	{
		m_parent_destroyable.OnDamage(_damage);
	}
	
	public virtual void SetParentDestroyable(destroyable _destroyable_obj)
	{
		m_parent_destroyable = _destroyable_obj;
	}

	
}
