/*
 * Every frame, including in the editor, writes this object's position and fire_radius into each
 * listed material.
 */
using UnityEngine;
[System.Serializable]
[ExecuteInEditMode]
public class BurningMaterial : MonoBehaviour
{
	public float fire_radius;
	public Material[] burning_materials;
	
	public void  Update ()
	{
		Vector4 fire_center = transform.position;
		for ( int i = 0; i < burning_materials.Length; i++ )
		{
			burning_materials[i].SetFloat("_Fire_Offset", fire_radius);
			burning_materials[i].SetVector("_Fire_Center", fire_center);
		}
	}
}
