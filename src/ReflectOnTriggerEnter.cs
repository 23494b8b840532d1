/*
 * Passes this object's trigger enter events, with the entering collider, to receiver when it is
 * set.
 */
using UnityEngine;

[System.Serializable]
public class ReflectOnTriggerEnter : MonoBehaviour
{
   	public GameObject receiver;

	public virtual void OnTriggerEnter(Collider other)
	{
		if(receiver)
		receiver.SendMessage("OnTriggerEnter",other);
	}
}
