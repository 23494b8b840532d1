/*
 * Reads the object's name as a level index and hands it to the map camera, which selects that
 * level and moves toward it.
 */
using UnityEngine;
using System;

[Serializable]
public class GuiMainMenuPath : MonoBehaviour
{
	public object this_path_name;

	public virtual void  Start () 
		{
		}


	// sending the selected path to call achievement
	public virtual void send_path_name()
	{
		// The object's name must be a plain integer, or int.Parse throws before the camera is told
		// anything.
		this_path_name = int.Parse (this.transform.name);
		(GameObject.Find ("CameraForMap").GetComponent (typeof(GuiMainMenuCamera)) as GuiMainMenuCamera).set_path_name(this_path_name);
			(GameObject.Find ("CameraForMap").GetComponent (typeof(GuiMainMenuCamera)) as GuiMainMenuCamera).Camera_Anim_btw_Lev = true;
	}

}
