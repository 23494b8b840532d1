/*
 * Whenever the object is about to render, in the editor too, copies the attached Projector
 * material's _Projector matrix into the global shader matrix _WaterProjector; without a Projector
 * it does nothing.
 */
using UnityEngine;

[ExecuteInEditMode]
public class WaterProjector : MonoBehaviour 
{
	public float u_shift = 0.5f;
	public float v_shift = 0.5f;

	public virtual void OnWillRenderObject()
	{
		Projector monoProj  = (Projector) GetComponent( typeof(Projector));
		if (!monoProj )
			return;
		Matrix4x4 proj = monoProj.material.GetMatrix ("_Projector");
		Shader.SetGlobalMatrix ("_WaterProjector", proj);
	}
}
