/*
 * Keeps a shadow transform under this object: each late update copies this object's position but
 * pins the height to shadow_pos.y. OnSpawn resumes tracking; OnDestroyMy stops it and deactivates
 * the shadow.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;
using Boo.Lang.Runtime;
using UnityScript.Lang;
using Enumerable = System.Linq.Enumerable;

[Serializable]
public class Shadow : MonoBehaviour
{
	public Transform shadow;
	
	public Vector3 shadow_pos = Vector3.zero;
	
	private Transform m_transform;
	
	[NonSerialized()]
	public static Vector3 s_shadow_pos;
	
	public virtual void Awake()
	{
		this.m_transform = this.transform;
	}
	
	public virtual void OnSpawn()
	{
		this.enabled = true;
	}
	
	public virtual void LateUpdate()
	{
		if (this.shadow)
		{
			s_shadow_pos = this.m_transform.position;
			s_shadow_pos.y = this.shadow_pos.y;
			this.shadow.position = s_shadow_pos;
		}
	}
	
	public virtual void OnDestroyMy()
	{
		this.enabled = false;
		if (this.shadow)
		{
			this.shadow.gameObject.active = false;
		}
	}
	
	public virtual void Main()
	{
	}
}
