/*
 * Tilts and stretches an object by its distance to the 3D camera, running one of three steps per
 * frame: distance, then scale, then rotation.
 */
using UnityEngine;
using System;

[Serializable]
public class GuiSoftLookAt : MonoBehaviour
{
	public GameObject Camera_3d;
	private float dst;
	private Transform this_obj;
	private int switch_step = 1;

	public virtual void  Start () {
	
		this_obj = this.gameObject.GetComponent("Transform") as Transform;
		
	}
		
	public virtual void  Update () {

	// switch_step starts at 1, so the first frame scales with dst still 0.
	switch_step++;
		switch (switch_step)
		{
		case 1:
				clamp_dst();
				break;
		case 2:
				make_scale();
				break;
		case 3:
				make_rotation();
				switch_step = 0;
				break;

		}
	}

		public virtual void clamp_dst()
		{
				 // For example, a distance of 0.95 gives (0.95 - 0.70) * 2.2 = 0.55.
				 dst = Mathf.Clamp( ( Vector3.Distance (transform.position,
                                          Camera_3d.transform.position) - .70f) * 2.2f, 0, 1);
		
		}

		public virtual void make_rotation()
		{
				// dst 0 gives 359 degrees and dst 1 gives 342.
				float angle = Mathf.Lerp (359, 342, dst);
				Quaternion rot = transform.rotation;
				Vector3 eu = rot.eulerAngles;
				eu.x = angle;	
				rot.eulerAngles = eu;
				transform.rotation = rot;
		}

		public virtual void make_scale()
		{
            float scale_y = Mathf.Lerp (  1.65f, 1, dst);
				
				Vector3 scale = transform.localScale ;
				scale.y = scale_y;
				transform.localScale  = scale;
		}


}
