/*
 * Each frame, including in the editor, publishes this object's position, the inverse of radius and
 * the intensity as global shader values; a radius of 10 gives a w of 0.1.
 */
using System;
using UnityEngine;

[Serializable]
[ExecuteInEditMode]
public class WindZoneMy : MonoBehaviour
{
	public float radius = 10f;
	
	public float intensity = 1f;
	
	public Material material;
	
	private Transform m_transform;
	
	public virtual void Start()
	{
		this.m_transform = this.transform;
	}

	public virtual void Update()
	{
		Shader.SetGlobalVector("_LanvoraWindZonePosGlobal", new Vector4(this.m_transform.position.x, this.m_transform.position.y, this.m_transform.position.z, 1f / this.radius));
		Shader.SetGlobalFloat("_LanvoraWindZoneIntensityGlobal", this.intensity);
	}
}
