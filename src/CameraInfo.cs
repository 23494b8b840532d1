/*
 * Holds serializable camera placement and projection values and copies them onto a Unity Camera
 * when ApplyToCamera is called.
 */
using UnityEngine;

[System.Serializable]
public class CameraInfo {

	public bool		use_default = true;
	public Vector3	pos			= new Vector3(0, 130, -36);
	public float	rotation_x	= 55.0f;
	
	public float	FieldOfView	= 60.0f;
	public float	clip_near	= 20.0f;
	public float	clip_far	= 400.0f;
	
	public virtual void ApplyToCamera(Camera _camera) {
		_camera.transform.position				= pos;
		// The Euler angles come back as a copy, so only x is changed and the whole vector is
		// written back, which keeps the camera's current y and z rotation.
		Vector3 angles							= _camera.transform.eulerAngles;
		angles.x								= rotation_x;
		_camera.transform.eulerAngles			= angles;
		_camera.fieldOfView						= FieldOfView;
		_camera.nearClipPlane					= clip_near;
		_camera.farClipPlane					= clip_far;
	}

}
