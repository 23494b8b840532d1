/*
 * At start, including in the editor, makes this object's camera render with replacement_shader,
 * picking subshaders by replacement_tag.
 */
using UnityEngine;
[System.Serializable]
[ExecuteInEditMode]
public class CameraReplacementShader : MonoBehaviour
{
	public Shader replacement_shader;
	public string replacement_tag = "RenderType";
	
	public virtual void Start()
	{
		if ( replacement_shader && camera )
			camera.SetReplacementShader(replacement_shader, replacement_tag);
	}
}
