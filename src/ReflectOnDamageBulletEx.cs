/*
 * Forwards damage straight to receiver with no check, so receiver must be assigned.
 */
using UnityEngine;

[System.Serializable]
public class ReflectOnDamageBulletEx : MonoBehaviour
{
	public BulletEx receiver;
	
	public virtual void OnDamage(float  _damage)
	{
		receiver.OnDamage(_damage);
	}
}
