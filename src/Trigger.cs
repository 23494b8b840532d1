using System;
using UnityEngine;

/// <summary>
/// Waits for one message (trigger_message) and then runs its objects: each gets OnRunTrigger, so
/// the events on them run. For TM_OnSpawnedDestroyed it registers with the attack_spline on its
/// object or parent and runs each time one of that wave's attackers is destroyed.
/// </summary>
[Serializable]
public class Trigger : MonoBehaviour
{
	public TriggerMessage trigger_message = TriggerMessage.TM_OnTriggerEnterMy;
	public GameObject[] run_objects;

	public virtual void Start()
	{
		if (trigger_message != TriggerMessage.TM_OnSpawnedDestroyed)
			return;
		attack_spline spawner = (attack_spline)GetComponent(typeof(attack_spline));
		if (!spawner && transform.parent)
			spawner = (attack_spline)transform.parent.GetComponent(typeof(attack_spline));
		if (spawner)
			spawner.SetOnSpawnedDestroyedTrigger(this);
	}

	public virtual void RunTrigger()
	{
		if (run_objects == null)
			return;
		for (int i = 0; i < run_objects.Length; i++)
			if (run_objects[i])
				run_objects[i].SendMessage("OnRunTrigger", null, SendMessageOptions.DontRequireReceiver);
	}

	void OnMessage(TriggerMessage _message)
	{
		if (_message == trigger_message)
			RunTrigger();
	}

	public virtual void OnTriggerEnterMy() { OnMessage(TriggerMessage.TM_OnTriggerEnterMy); }
	public virtual void OnDestroyMy() { OnMessage(TriggerMessage.TM_OnDestroyMy); }
	public virtual void OnPathDestroy() { OnMessage(TriggerMessage.TM_OnPathDestroy); }
	public virtual void OnSpawn() { OnMessage(TriggerMessage.TM_OnSpawn); }
	public virtual void OnEnable() { OnMessage(TriggerMessage.TM_OnEnable); }
	public virtual void OnRunTrigger() { OnMessage(TriggerMessage.TM_OnRunTrigger); }
	public virtual void OnSpawnedDestroyed() { OnMessage(TriggerMessage.TM_OnSpawnedDestroyed); }
	public virtual void OnTriggerEnter(Collider _other) { OnMessage(TriggerMessage.TM_OnTriggerEnter); }
	public virtual void OnTriggerExit(Collider _other) { OnMessage(TriggerMessage.TM_OnTriggerExit); }
	public virtual void OnTriggerStay(Collider _other) { OnMessage(TriggerMessage.TM_OnTriggerStay); }
	public virtual void OnDamage(float _damage) { OnMessage(TriggerMessage.TM_OnDamage); }
}
