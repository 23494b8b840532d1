/*
 * Places a vehicle and its linked model. On spawn, the linked model root is deactivated for two
 * frames, moved to this object's position and rotation, then reactivated. On destroy, any Joint on
 * that root is set to break. A touch position can also move the vehicle onto the ground under it.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class ai_vehicle : MonoBehaviour {
	public new WheelCollider vehicle_wheel;
	public new WheelCollider vehicle_wheel2;
	public new WheelCollider vehicle_wheel3;
	public new WheelCollider vehicle_wheel4;
	public Transform vehicle_model1;
	public Transform vehicle_model2;
	public bool reverse_enabled;
	public Animation cam_animation;
	public GameObject linked_model_root;
	[System.NonSerialized]
	public static int s_ground_layer_mask = 67108864;
	
	float m_vehicle_speed;
	Vector3 m_vehicle_prev_pos = Vector3.zero;
	float m_vehicle_backward_time;
	float cur_velocity;
	float cur_velocity_x;
	float cur_velocity_y;
	float m_wheel_angle;
	bool first_frame = true;
	float m_start_delay = 4.0f;
	
	public virtual void  Start (){
		
	}

	public virtual IEnumerator  OnSpawn (){
		linked_model_root.SetActiveRecursively(false);
		yield return null; //wait for a frame so that the final view has rendered
		yield return null;
		// The pose is copied while the root is inactive, so it reappears already in place.
		linked_model_root.transform.position = transform.position;
		linked_model_root.transform.rotation = transform.rotation;
		
		linked_model_root.SetActiveRecursively(true);
		
	}
	
	public virtual void  OnDestroyMy (){
		Joint joint = (Joint)linked_model_root.GetComponent(typeof(Joint));
		if(joint){
			// With zero break force and torque, any load on the joint exceeds the limit, so the
			// joint breaks.
			joint.breakForce = 0.0f;
			joint.breakTorque = 0.0f;
		}
	}
	
	public virtual void  UpdatePosFromTouch (){
		Vector3 pos = (Vector3)PlatformUtils.GetMovingTouchPos();
		// Keeps the ray inside the screen area set by player_controller's static bounds.
		pos.x = Mathf.Clamp(pos.x, player_controller.s_min_touch_pos_x, player_controller.s_max_touch_pos_x);
		pos.y = Mathf.Clamp(pos.y, 0.0f, player_controller.s_max_touch_pos_y);
		RaycastHit hit = new RaycastHit();
		Ray ray = camera_movement.s_camera_transform.camera.ScreenPointToRay(pos);
		// Casts up to 1000 units; on a miss the vehicle stays where it was, and on a hit it is
		// placed 2 units above the hit point.
		if(Physics.Raycast(ray, out hit, 1000.0f, s_ground_layer_mask + 1))
		transform.position = hit.point + new Vector3(0, 2, 0);
	}
	
	public virtual void  Main (){
	}
}
