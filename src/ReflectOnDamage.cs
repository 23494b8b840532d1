/*
 * Forwards damage to receiver, dropping it while receiver is unset or its GameObject inactive.
 */
using UnityEngine;

[System.Serializable]
public class ReflectOnDamage : MonoBehaviour
{
    public destroyable receiver;
	
	public virtual void OnDamage(float  _damage)
	{
		if(receiver && receiver.gameObject.active)receiver.OnDamage(_damage);
	}
}
