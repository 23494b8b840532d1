/*
 * Keeps a scene-wide clipper instance with clip distances and lists of objects with z ranges. It
 * shows or hides the object held in the static obj_renderer in a way that depends on that object's
 * layer.
 */
using System;
using UnityEngine;

[Serializable]
public class MyRendererInfo
{
	public GameObject m_object;
	
	public float m_min_z;
	
	public float m_max_z;
}

[Serializable]
public class WorldClipper : MonoBehaviour
{
	public float clip_far = 350f;
	
	public float clip_near;
	
	public MyRendererInfo[] renderer_list_check_in;
	
	public MyRendererInfo[] renderer_list_check_out;
	
	[NonSerialized]
	public static MyRendererInfo obj_renderer;
	
	[NonSerialized]
	public static float cam_pos_z;
	
	private int m_check_in_ix;
	
	private int m_check_out_ix;
	
	private float m_prev_cam_pos_z;
	
	[NonSerialized]
	public static WorldClipper s_instance;

	static WorldClipper()
	{
		WorldClipper.s_instance = null;
	}
	
	public virtual void Awake()
	{
		WorldClipper.s_instance = this;
		// The inspector value is replaced: clip_far ends at 80 in landscape and 0 otherwise.
		this.clip_far = 0;
		if (PlatformUtils.IsLandscape())
		{
			this.clip_far += 80f;
		}
	}
	
	public virtual void OnPlayerInitialized()
	{
	}
	
	public virtual void SetObjectVisible(bool _visible)
	{
		if (!WorldClipper.obj_renderer.m_object)
		{
			return;
		}
		// Objects on layer 18 toggle their parent, or themselves when they have no parent, along
		// with all children.
		if (WorldClipper.obj_renderer.m_object.layer == 18)
		{
			Transform transform = WorldClipper.obj_renderer.m_object.transform;
			if (transform.parent)
			{
				transform = transform.parent;
			}
			transform.gameObject.SetActiveRecursively(_visible);
		}
		else if (WorldClipper.obj_renderer.m_object.layer == 22)
		{
			// On layer 22, showing reactivates only the parent object itself, while hiding
			// deactivates the parent and all of its children.
			if (_visible)
			{
				WorldClipper.obj_renderer.m_object.transform.parent.gameObject.active = true;
			}
			else
			{
				WorldClipper.obj_renderer.m_object.transform.parent.gameObject.SetActiveRecursively(false);
			}
		}
		else
		{
			WorldClipper.obj_renderer.m_object.active = _visible;
		}
	}
}
