/*
 * Edit-mode data holder with two UV shift values and a Projector reference; it has no behaviour.
 */
using UnityEngine;


[ExecuteInEditMode]
public class WaterProjectorObject : MonoBehaviour 
{
	public float u_shift = 0.5f;
	public float v_shift = 0.5f;
	public Projector projector;
}
