/*
 * Holds a configurable health cost and a collided flag that Start resets to false.
 */
using System;

[System.Serializable]
public class obstacle : UnityEngine.MonoBehaviour
{
	public float take_health = 50;
	bool collided;
	
	public virtual void Start()
	{
		collided = false;
	}
	
	public virtual void OnDestroyMy()
	{
	}
	
	public virtual void OnTriggerEnter(UnityEngine.Collider other)
	{
	}
	
	public virtual void Main()
	{
	}
}
