/*
 * Keeps one scene-wide instance that places an airplane camera rig over the player and eases the
 * camera's height on each draw call. Awake registers the instance and hides it. Activate moves the
 * rig to the player's x and z (not in the main menu), resets the camera height and its smoothing
 * speed, then shows the rig. DrawAirplane, called from outside, advances bullets and the active
 * plane model, then smooths the camera toward one of two heights. Each static entry point returns
 * silently when no instance exists.
 */
using UnityEngine;

[System.Serializable]
public class gui_airplane : MonoBehaviour
{
	public Camera airplane_camera;

	[System.NonSerialized]
	public static gui_airplane s_instance;

	/// <summary>
	/// Velocity carried between SmoothDamp calls. Activate resets it to zero so the ease restarts
	/// cleanly from the 75-unit height.
	/// </summary>
	float m_cam_speed = 0;
	#region Editor
	// Called once after the MonoBehaviours are created
	
	public void Awake () 
	{ 
		// Register before hiding: the static helpers reach the object through s_instance even
		// while it is inactive.
		s_instance = this;
		gameObject.SetActive(false);
	}
	
	public static void Activate()
	{
		if(!s_instance)
			return;

		// Only x and z are copied from the player, so the rig keeps its own height. This is
		// skipped while the main menu is loaded.
		if (!Missions.IsMainMenuLoaded()) {
			Vector3 position = s_instance.transform.position;
			position.z = player_controller.s_player_transform.position.z;
			s_instance.transform.position = position;
			position = s_instance.transform.position;
			position.x = player_controller.s_player_transform.position.x;
			s_instance.transform.position = position;
		}
		s_instance.m_cam_speed = 0;
		Vector3 cam_position = s_instance.airplane_camera.transform.localPosition;
		cam_position.y = 75;
		s_instance.airplane_camera.transform.localPosition = cam_position;
		s_instance.gameObject.SetActive(true);
	}


	public static void Deactivate()
	{
		if(!s_instance)
			return;

		s_instance.gameObject.SetActive(false);
	}
	
	public static void DrawAirplane(Rect _rect)
	{
		if(!s_instance)
			return;

		s_instance.DrawAirplaneInternal(_rect);
	}

	void DrawAirplaneInternal(Rect _rect)
  {
		// Nothing below runs while the rig is hidden, so deactivating it also stops these bullet
		// and plane-model updates.
		if(!gameObject.activeInHierarchy)
			return;
		
		
		BulletsManager.UpdateInternalAll();
		player_controller.s_instance.GetActivePlaneModel().UpdateInternal();
      
		// && binds tighter than ||. The raised height applies when the playing event uses a
		// special weapon other than the three listed, or whenever the player is invulnerable, with
		// or without an event.
		if (Achievements.s_event_playing != null 
			&& Achievements.s_event_playing.weapon_type != eSpecialWeaponType.SW_NONE
			&& Achievements.s_event_playing.weapon_type != eSpecialWeaponType.SW_TAIL_GUNNER
			&& Achievements.s_event_playing.weapon_type != eSpecialWeaponType.SW_MAIN_CANNON 
			|| PlayerSpecialWeapon.IsPlayerInvulnerable())
 		{
			// Eases over about 0.5 s at no more than 200 units/s. Both branches share m_cam_speed,
			// so switching targets keeps the current momentum.
			float new_y = Mathf.SmoothDamp(this.airplane_camera.transform.localPosition.y, 130, ref m_cam_speed, 0.5f, 200);
			Vector3 cam_position = airplane_camera.transform.localPosition;
			cam_position.y = new_y;
			airplane_camera.transform.localPosition = cam_position;
		}
		else {
			float new_y = Mathf.SmoothDamp(this.airplane_camera.transform.localPosition.y, 75, ref m_cam_speed, 0.5f, 200);
			Vector3 cam_position = airplane_camera.transform.localPosition;
			cam_position.y = new_y;
			airplane_camera.transform.localPosition = cam_position;
		}
   }


	#endregion
}
