/*
 * Relays the player trigger message to receiver, to this object's parent, or both when both are
 * set; receiver_parent requires a parent.
 */
using UnityEngine;

[System.Serializable]
public class ReflectOnPlayerTriggerEnter : MonoBehaviour
{
    public GameObject receiver;
    public bool receiver_parent = false;

	public virtual void OnPlayerTriggerEnter()
	{
		if(receiver)
		receiver.SendMessage("OnPlayerTriggerEnter");

		if(receiver_parent)
		transform.parent.SendMessage("OnPlayerTriggerEnter");
	}
}
