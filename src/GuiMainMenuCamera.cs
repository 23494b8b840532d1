using UnityEngine;
using System;

[Serializable]
public class GuiMainMenuCamera : MonoBehaviour
{
		private Vector3 Cam_rotation;
		private bool move_active = true;
		private Vector3 mouse_position;
		private float Camera_Pan_Speed = 800;
		private float decelerate = 0.2f;
		private float Camera_Max_Pan_Angle = 7;
		private Transform Camera_Angle; 
		private bool Camera_movement_active;
		private float Camera_position_Clamp = 1.5f;
		private float smoothTime = 0.8f;
		private Vector3 velocity = Vector3.zero;
        private bool first_level_anim;
        private bool center_level_anim;
        private bool Continue_level_Anim;
		private float X_Camera_Angle = 25;
		private int inv_motion = -1;

	public GameObject[] Levels;
	public  GameObject[] Paths;
	public int NextLevel;
	public bool Camera_Anim_btw_Lev = false;
    public  int Unlocked_level_Count;
	private GameObject Map;
    private GameObject Map_detail;
	private Vector3 camera_pos_levels_GUI;
	private  GameObject levels_in_GUI;
	public GameObject back_achi;
	public GameObject back_buttonAchi;
    private int level_achi_show=0;
	private Transform back_logo;


		public int path_name;
		///////////////////////
		////mesh shader//////
		/////////////////////
		public Material unlock_material_mesh;
		public Material lock_material_mesh;
		public Color color_select;
		public Color color_path;
		private float startTime;
		private	float startTime2;
		private float y_camera_pos = 1.4f;

		private float drag_z_scale = 1f;
	public virtual void  Start ()
	{
		// The base pitch is stored as 360 minus the tilt, so 25 gives 335, matching how Unity
		// reports negative euler angles.
		Cam_rotation = new Vector3 (360 - X_Camera_Angle, 0, 0);
		// Get the map and the levels_in_GUI gameobject to set animation position
		Map = GameObject.Find("map");
		Map_detail = GameObject.Find("map_detail");
		levels_in_GUI = GameObject.Find("levels_in_GUI");
		Camera_Angle = transform;
        // block the level and the path what you can enter
		unlocked_levels(Missions.GetUnlockedMissionsCount());
        ground_paths_unnactive();

		selection_effects();
	}
    public virtual void Update()
    {
		//set box collider off from map when level office is created, but it`s active
		if (level_achi_show > 0 && Camera_movement_active)
			(Map.gameObject.GetComponent(typeof(BoxCollider)) as BoxCollider).enabled = false;
		else
			(Map.gameObject.GetComponent(typeof(BoxCollider)) as BoxCollider).enabled = true;

		// if here is click and the level office is nonactive, than enter in selected level
		// if is achievement page open, than in bottom - back button
		if (move_active && level_achi_show == 0 && (levels_in_GUI.gameObject.GetComponent(typeof(UIPanel)) as UIPanel).alpha == 1)
		{

			// A press held for over 0.3 seconds sends OnClick to the map, so a quick tap does not
			// trigger this.
			float click_time = Time.time - startTime2;
			if (click_time > 0.3f)
			{
				Map.SendMessage("OnClick");

				if ((levels_in_GUI.gameObject.GetComponent(typeof(UIPanel)) as UIPanel).alpha < 0.7f && (levels_in_GUI.gameObject.GetComponent(typeof(UIPanel)) as UIPanel).alpha > 0.3f)
					back_achi.SendMessage("OnClick");
			}
		}
		// off colision with map, if achievemnt page is true
		if ((levels_in_GUI.gameObject.GetComponent(typeof(UIPanel)) as UIPanel).alpha == 0)
			(Map.gameObject.GetComponent(typeof(BoxCollider)) as BoxCollider).enabled = false;
		// set achievement named alpha close to levels_in_GUI named
		(back_buttonAchi.gameObject.GetComponent(typeof(UIPanel)) as UIPanel).alpha = (levels_in_GUI.gameObject.GetComponent(typeof(UIPanel)) as UIPanel).alpha;

		// make animation for camera posiotion, when back buton is pressed
		if (center_level_anim == true)
				transform.position = Vector3.SmoothDamp(transform.position, new Vector3(0,0,1.21f), ref velocity, smoothTime);	
			
		// if camera movements not blocked
			if (Camera_movement_active == true)
		{
				// animation camera position for Frist_Level and Continue screen
				if (first_level_anim == true)
						transform.position = Vector3.SmoothDamp(transform.position, Levels[0].transform.TransformPoint(0,-160,120*y_camera_pos*-1)
				                                        , ref velocity, smoothTime); 

				// Unlocked_level_Count must be at least 1 here, or the index falls below zero.
				if (Continue_level_Anim == true)
						transform.position = Vector3.SmoothDamp(transform.position, Levels[Unlocked_level_Count - 1].transform.TransformPoint(0,-160,120*y_camera_pos*-1)
					                                    , ref velocity, smoothTime);
						
	
								
				// if here is click - make active moving with camera
				if (Input.GetMouseButtonDown (0))
                {
					Continue_level_Anim = false;
                    move_active = true;
                    first_level_anim = false;
					center_level_anim = false;
					startTime2 =  Time.time; // save the time when click was make
                    mouse_position = Input.mousePosition;
                }
				// make passive moving with camera make first animation when click is up
				if (Input.GetMouseButtonUp (0))
                {
                    move_active = false;
					startTime = Time.time; // save the time for animation
                }
				//event for anim move when level office closed, and correct camera position for current level
				if (Camera_Anim_btw_Lev == true)
			    {
				// play animation for movement
				transform.position =
						 Vector3.SmoothDamp(transform.position, Levels[path_name].transform.TransformPoint(0,-160,140*y_camera_pos*-1)
					                            , ref velocity, smoothTime);

				// off moving with camera if animation is running
						if (move_active == true)
						Camera_Anim_btw_Lev = false;
						else
						Camera_Anim_btw_Lev = true;
					
				}
				// movement with camera
			Vector3 delta = Vector3.zero;
			if (move_active == true) 
			{
				// the delta-mouse motion
				delta = (Input.mousePosition - mouse_position) * inv_motion * .005f;
				
				// move without touch the camera angle
				transform.position = Vector3.SmoothDamp (transform.position, new Vector3 (
					
                        Mathf.Clamp ((transform.position).x  + delta.x
                                        , Camera_position_Clamp * -1, Camera_position_Clamp),
                        Mathf.Clamp ((transform.position).y + delta.y
                                        , Camera_position_Clamp * -1, Camera_position_Clamp), 
					                                 y_camera_pos*drag_z_scale)
				                                        , ref velocity, smoothTime);
							
				////////move camera & rotation camera angle
						// clamp X-Angle for neutral position
				float angle = Mathf.Clamp (Camera_Angle.rotation.eulerAngles.x + delta.y * .08f * -1
				                           , (360 - Camera_Max_Pan_Angle) - X_Camera_Angle
				                            , 360 - Camera_Max_Pan_Angle);
                ////x
                Quaternion rot = Camera_Angle.rotation;
					Vector3 eu = rot.eulerAngles;
					eu.x = angle;
					rot.eulerAngles = eu;
					Camera_Angle.rotation = rot;


				//// Y-Angle
			
				// clamp Y-Angle for neutral position
				angle =  Camera_Angle.rotation.eulerAngles.y + delta.x * .08f;
				
				// Yaw is split at 180 so a small left turn, seen as 355, clamps near 360 instead
				// of jumping to 0; with a max of 7 the range is 0..7 or 353..360.
				if (angle >= 0 && angle <= 180)  // first part
					angle = Mathf.Clamp (angle, 0, Camera_Max_Pan_Angle);
               
				if (angle >= 180 && angle <= 360)  // second part
					angle = Mathf.Clamp (angle,360 - Camera_Max_Pan_Angle, 360);
                ////y
          
            rot = Camera_Angle.rotation; 
					eu = rot.eulerAngles;
					eu.y = angle;
					rot.eulerAngles = eu;
					Camera_Angle.rotation = rot;

				} // end move active

			else // if was make move with camera
			{
				// make slow return from position
				transform.position = Vector3.SmoothDamp (transform.position
				                                         , new Vector3 (
					transform.position.x + delta.x,							                               
					transform.position.y + delta.y,
					y_camera_pos)
					                                        , ref velocity, smoothTime);
				// Make smooth return to neutral position
				float p = (Time.time - startTime)/20.0f;
		
            ////x
               Quaternion rot = transform.rotation;
				Vector3 eu = rot.eulerAngles;
					float smoothAngle = Mathf.SmoothStep (transform.rotation.eulerAngles.x, 360 - X_Camera_Angle, p);
					eu.x = smoothAngle;
					rot.eulerAngles = eu; 
					transform.rotation = rot;

			
				//////y
				////first part
				if (transform.rotation.eulerAngles.y > 0 && 
				    transform.rotation.eulerAngles.y < Camera_Max_Pan_Angle + 1)
				{
                    rot = transform.rotation;
					eu = rot.eulerAngles;
						smoothAngle = Mathf.SmoothStep (transform.rotation.eulerAngles.y, 0, p);
						eu.y = smoothAngle;
						rot.eulerAngles = eu; 
						transform.rotation = rot;
					}
               
					////second part
				if (transform.rotation.eulerAngles.y > 360 - Camera_Max_Pan_Angle - 1 && 
				    transform.rotation.eulerAngles.y <= 360)
				{
                    rot = transform.rotation;
					eu = rot.eulerAngles;
						smoothAngle = Mathf.SmoothStep (transform.rotation.eulerAngles.y, 360, p);
						eu.y = smoothAngle;
						rot.eulerAngles = eu; 
						transform.rotation = rot;
					}							
				}
		}
	}

		public virtual void Camera_movement_true()
		{
			Camera_movement_active = true;
		}
		public virtual void Camera_movement_false()
		{
			Camera_movement_active = false;
		}

		// required for animation when new screen open - serve also for set unlocked_level_count correct
		public virtual void first_level_Anim_true()
		{
        first_level_anim = true;
        unlocked_levels(1);
		}
		// every time when camera should move to new pos there open achievement, activete center mode.
		public virtual void center_level_anim_true()
		{
			center_level_anim = true;
		}
	public virtual void center_level_anim_false()
	{
		center_level_anim = false;
	}
	// every new level create achievement object and deactive movement and palpable raycast from map
		public virtual void level_achi_false()
		{
			level_achi_show -= 1;
		}

		public virtual void level_achi_true()
		{
			level_achi_show += 1;
		}
	// request for continue animation on screen
		public virtual void Continue_level_anim_true()
		{
			Continue_level_Anim = true;
		}
		//take number with level and apply it to all variables
	public virtual void set_path_name(object _path_ix)
		{
			path_name = (int)_path_ix;
			selection_effects();
		}
	// save the position for camera when use achi
	public virtual void send_camera_position()
	{
		camera_pos_levels_GUI = GameObject.Find ("CameraForMap").gameObject.transform.position;

	}
	// play animation between levels, when there is no achi page, and check if level was select again - nothing to do
	public virtual void play_anim_btw_levels(object _level_ix)
		{
            if (NextLevel == (int)_level_ix)
                Camera_Anim_btw_Lev = false;
            else if (NextLevel != (int)_level_ix)
             {
			Camera_Anim_btw_Lev = true;
            NextLevel = (int)_level_ix;
            first_level_anim = false;
		}
		}
	// here mean unlocked_level_Count = selected_level + 1
	public virtual void unlocked_levels(int _unlocked_cnt)
		{
			// _unlocked_cnt = Unlocked level for new achi call pos
			Unlocked_level_Count = _unlocked_cnt;
		////////////////////////////////
		//////ground and mesh active////
		//////////////////////////////
		GameObject selected_ground = Levels[path_name].transform.Find("ground").gameObject;
		// The selection tween on the current ground is removed before recoloring, so it does not
		// overwrite the lock colors.
		Destroy(selected_ground.gameObject.GetComponent(typeof(TweenColor)) as TweenColor);

		// activate levels
		for ( int i = 0; i <= _unlocked_cnt; i++ )
		{
				GameObject lock_icon = GameObject.Find(Levels[i].name.ToString()+"/lock_icon");
				GameObject current_flag = GameObject.Find(Levels[i].name.ToString()+"/flag_Germany");
				
				(current_flag.gameObject.GetComponent(typeof(UIWidget)) as UIWidget).depth = 0;
				
				// active levels
				(lock_icon.gameObject.GetComponent(typeof(UIWidget)) as UIWidget).alpha = 0;
				// active material mesh
				Transform met = Levels [i].transform.Find ("mesh_icon");
				(met.gameObject.GetComponent(typeof(MeshRenderer)) as MeshRenderer).material = unlock_material_mesh;
				(met.gameObject.GetComponent(typeof(MeshRenderer)) as MeshRenderer).material.color =
						new Color (0.6f, 0.6f, 0.6f, 1);
            
				/// paths
				UIWidget actual_ground =  Paths [i].gameObject.GetComponent (typeof(UIWidget)) as UIWidget;
				BoxCollider actual_collider = (Paths [i].gameObject.GetComponent (typeof(BoxCollider)) as BoxCollider);
                actual_ground.color = color_path; 
				actual_collider.collider.enabled = true;
				// levels
				BoxCollider actual_level_collider = Levels[i].gameObject.GetComponent(typeof(BoxCollider)) as BoxCollider;
				actual_level_collider.collider.enabled = true;
		}

		// block levels
		for ( int i = _unlocked_cnt; i < Levels.Length; i++ )
		{
							
			// get scripts
			GameObject lock_icon = GameObject.Find(Levels[i].name.ToString()+"/lock_icon");
			GameObject current_flag = GameObject.Find(Levels[i].name.ToString()+"/flag_Germany");
				
			(current_flag.gameObject.GetComponent(typeof(UIWidget)) as UIWidget).depth = 4;
			
			(current_flag.gameObject.GetComponent(typeof(UIWidget)) as UIWidget).alpha = 1;
			(lock_icon.gameObject.GetComponent(typeof(UIWidget)) as UIWidget).alpha = 1;
			// block mesh
			Transform met = Levels [i].transform.Find ("mesh_icon");
			UIWidget ground_widget = Levels [i].transform.Find ("ground").gameObject.GetComponent (typeof(UIWidget)) as UIWidget;
			(met.gameObject.GetComponent (typeof(MeshRenderer)) as MeshRenderer).material = lock_material_mesh;
			ground_widget.color = new Color (0.3f, 0.3f, 0.3f, 0.8f);
				
			/////ground
            // paths
			UIWidget actual_ground =  Paths [i - 1].gameObject.GetComponent (typeof(UIWidget)) as UIWidget;
			BoxCollider actual_collider = (Paths [i- 1].gameObject.GetComponent (typeof(BoxCollider)) as BoxCollider);
				 
			actual_ground.color = new Color (0.3f, 0.3f, 0.3f, .65f);
			actual_collider.collider.enabled = false;
				
			// levels
			BoxCollider actual_l_collider = Levels[i].gameObject.GetComponent(typeof(BoxCollider)) as BoxCollider;
			actual_l_collider.collider.enabled = false;
		}
	}

	// click animation btw off level lock_icon to lock_icon
	// block pickable the ground and village
		public virtual void ground_paths_unnactive()
		{
				// ground an village after unlocked levels is disable
				for ( int i = 0; i <= Unlocked_level_Count; i++ )
				{
					
			       // set invalid paths
			       if (i < Unlocked_level_Count - 1)
				   {
						  
						BoxCollider actual_collider = (Paths[i].gameObject.GetComponent (typeof(BoxCollider)) as BoxCollider);
							actual_collider.collider.enabled = false;
	
				    }	
				    // set invalid villages
				    BoxCollider actual_village = (Levels[ i].gameObject.GetComponent (typeof(BoxCollider)) as BoxCollider);	
				
					actual_village.collider.enabled = false;
				}
		}	
	// activate ground when enter in level		
		public virtual void ground_paths_active()
		{		
		BoxCollider level_collider = null;
		BoxCollider path_collider = null;

		// Enables paths and levels in order and stops at the last unlocked level, so its outgoing
		// path stays off.
		for ( int i = 0; i <= Unlocked_level_Count; i++ )
		{
				if(i == Unlocked_level_Count-1)
				{
					level_collider = (Levels[i].gameObject.GetComponent (typeof(BoxCollider)) as BoxCollider);
					level_collider.collider.enabled = true;
					break;
				}

				path_collider = (Paths[i].gameObject.GetComponent (typeof(BoxCollider)) as BoxCollider);
					path_collider.collider.enabled = true;

					level_collider = (Levels[i].gameObject.GetComponent (typeof(BoxCollider)) as BoxCollider);
					level_collider.collider.enabled = true;
				}
		}

	///////////////////////////////////
	//mesh effects color for chose////
	/////////////////////////////////
		public virtual void selection_effects()
		{
				Transform ground = Levels [path_name].transform.Find ("ground");
		
				// add the ground tween component
				if ((ground.gameObject.GetComponent (typeof(TweenColor)) as TweenColor) == null)
					{
					ground.gameObject.AddComponent(typeof(TweenColor));

					var ground_tw_com = ground.gameObject.GetComponent (typeof(TweenColor)) as TweenColor;
					TweenColor.Begin (Levels [path_name], 0.75f, Color.white);

					ground_tw_com.style = UITweener.Style.PingPong;
                    ground_tw_com.method = UITweener.Method.EaseInOut;
                    ground_tw_com.from = Color.white;
                    ground_tw_com.to = color_select;
	            }
		



			//// unselect levels and remove component - 
			for (int  i = 0; i < int.Parse(Levels[path_name].transform.name); i++ )
			{
					Transform level_ground = Levels[i].transform.Find ("ground");

					if ((level_ground.gameObject.GetComponent (typeof(TweenColor)) as TweenColor) != null)
					{
						Destroy (level_ground.gameObject.GetComponent (typeof(TweenColor)) as TweenColor);
	
						// set ground color 
						(level_ground.gameObject.GetComponent (typeof(UIWidget)) as UIWidget).color = Color.white;

						// mesh
						Transform mesh_icon = Levels [i].transform.Find ("mesh_icon");
						Material materialf = (mesh_icon.gameObject.GetComponent (typeof(MeshRenderer)) as MeshRenderer).material;
						materialf.color = new Color (0.6f, 0.6f, 0.6f, 1); 
					}
			}	
			//// unselect levels and remove component - SecondPart
			for (int  i = path_name + 1; i < Levels.Length; i++ )
			{
					Transform level_ground = Levels[i].transform.Find ("ground");

					if ((level_ground.gameObject.GetComponent (typeof(TweenColor)) as TweenColor) != null)
					{
						Destroy (level_ground.gameObject.GetComponent (typeof(TweenColor)) as TweenColor);

						// set ground color 
						(level_ground.gameObject.GetComponent (typeof(UIWidget)) as UIWidget).color = Color.white;

						// mesh
						Transform mesh_icon = Levels [i].transform.Find ("mesh_icon");
						Material materialf = (mesh_icon.gameObject.GetComponent (typeof(MeshRenderer)) as MeshRenderer).material;
						materialf.color = new Color (0.6f, 0.6f, 0.6f, 1); 
					}
		}	
			// set mesh color
			Transform selected_mesh_icon = Levels [path_name].transform.Find ("mesh_icon");
			// The selected mesh copies the ground's current color once, when this runs, not every
			// frame.
			Material material = (selected_mesh_icon.gameObject.GetComponent (typeof(MeshRenderer)) as MeshRenderer).material;
		
			(material.color) = 
				       (ground.gameObject.GetComponent (typeof(UIWidget)) as UIWidget).color;
		

	
		}	



}
