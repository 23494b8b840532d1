/*
 * Runs in edit mode too, publishing the direction toward this light, optionally in the target's
 * local space, as a global shader vector remapped from -1..1 to 0..1; straight down gives (0.5, 0,
 * 0.5).
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityScript.Lang;
using Enumerable = System.Linq.Enumerable;

[Serializable]
[ExecuteInEditMode]
public class SetupLight : MonoBehaviour
{
	public Transform target;
	
	public virtual void Update()
	{
		Vector3 dir = -this.transform.forward;
		if (this.target)
		{
			dir = this.target.InverseTransformDirection(dir);
		}
		Shader.SetGlobalVector("_DotLightDirection", new Vector4(dir.x * 0.5F + 0.5F, dir.y * 0.5F + 0.5F, dir.z * 0.5F + 0.5F, 0));
	}
	
	public virtual void Main()
	{
	}
}
