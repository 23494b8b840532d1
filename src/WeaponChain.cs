/*
 * Trails a chain of child transforms behind linked_transform. A ring buffer samples its recent
 * path, and each Update walks that path backward, placing a child every childs_distance units,
 * optionally mirrored, while line renderers draw the trail. InitWeapon runs once from Start or
 * OnEnable, creating children from the prefab when configured and sizing the buffer; OnEnable then
 * lays the buffer out in a line and starts shooting. Each frame the buffer is shifted by the
 * camera's movement, so the recorded points move with the camera. OnSetWeaponUpgrade decides how
 * many children are active, and m_upgrade also picks the children that place the side planes.
 */
using UnityEngine;

public class WeaponChain : MonoBehaviour
{
	public Transform linked_transform;
	public Transform[] chain_childs;
	public int create_chain_childs_cnt;
	public GameObject chain_child_prefab;
	public GameObject particle_explosion;
	public ExplosionBase explosion_hit;
	public float damage;
	public float childs_distance = 10.0f;
	public bool rotation_from_parent;
	public bool lock_formation;
	public int mirrored_cnt;
	public bool forward_chain;
	public bool shooting;
	public LineRenderer line_renderer;
	public LineRenderer line_renderer_mirror;
	public bool one_shoot_per_cannon;
	public bool use_side_planes;
	
	/// <summary>
	/// Buffer length; 0 means not initialised, and Update then does nothing.
	/// </summary>
	private int m_positions_cnt;
	private Vector3[] m_positions_list;
	/// <summary>
	/// Index of the newest sample; older ones sit at lower indexes and wrap around.
	/// </summary>
	private int m_positions_ix;
	private Transform m_transform;
	private Vector3 	m_player_prev_rel_pos = Vector3.zero;
	private bool m_was_lock_formation;
	private Vector3[] m_childs_pos = new Vector3[10];
	/// <summary>
	/// Sampling step, capped in InitWeapon at half of childs_distance; with the defaults of 2 and
	/// 10 it stays 2.
	/// </summary>
	private float m_sample_dist = 2.0f;
	private int m_upgrade;
	
	public virtual void Start() { InitWeapon(); }
	
	public virtual void OnEnable()
	{
		InitWeapon();
		
		// Spreads the samples along linked_transform.right with the newest at the linked position,
		// e.g. 5 samples at step 2 get offsets 8, 6, 4, 2, 0.
		for(int i=0; i<m_positions_cnt; i++)
			m_positions_list[i] = linked_transform.position+linked_transform.right*((m_positions_cnt-i-1)*m_sample_dist);
		m_positions_ix = m_positions_cnt-1;
		
			
		for(int i=0; i<chain_childs.Length; i++)
		{
			chain_childs[i].position = linked_transform.position;
			chain_childs[i].rotation = linked_transform.rotation;
			
			chain_childs[i].gameObject.SetActive(true);
			
			if(shooting)
			{
				// Staggers fire so child i waits i/Length, e.g. 4 children get 0, 0.25, 0.5 and
				// 0.75.
				if(one_shoot_per_cannon)
					chain_childs[i].BroadcastMessage("SetShootDelayForChain", i*1.0f/chain_childs.Length, SendMessageOptions.DontRequireReceiver);
				
				chain_childs[i].BroadcastMessage("OnEnableShooting", null, SendMessageOptions.DontRequireReceiver);
			}
		}
	}
	
	public virtual void InitWeapon()
	{
		// Start and OnEnable both call this, so the count guards it; a count that comes out as 0
		// lets it run again.
		if(m_positions_cnt!=0)
			return;
		
		m_transform = gameObject.transform;
		m_transform.position = linked_transform.position;
		
		if(chain_child_prefab!=null && create_chain_childs_cnt>0)
		{
			// Deactivating the prefab first means the clones start inactive until OnEnable
			// activates them.
			chain_child_prefab.SetActive(false);
			
			chain_childs = new Transform[create_chain_childs_cnt];
			
			for(int i=0; i<create_chain_childs_cnt; i++)
			{
				GameObject obj = (GameObject)GameObject.Instantiate(chain_child_prefab, m_transform.position, Quaternion.identity);
				chain_childs[i] = obj.transform;
				chain_childs[i].parent = m_transform;
			}
			
			// Mirrored children come in pairs, so the top upgrade is halved, e.g. 6 children give
			// 5/2 = 2.
			m_upgrade = create_chain_childs_cnt-1;
			
			if(mirrored_cnt!=0)
				m_upgrade/=2;
		}
		else
			m_upgrade = chain_childs.Length-1;
		
		if(m_sample_dist>childs_distance*0.5f)
			m_sample_dist=childs_distance*0.5f;
		
		// Enough samples to span one more spacing than there are children, e.g. 4 children,
		// distance 10 and step 2 give 25.
		m_positions_cnt = (int)( ((chain_childs.Length+1)*childs_distance)/m_sample_dist );
		if(m_positions_cnt!=0)
			m_positions_list = new Vector3[m_positions_cnt];

		if(line_renderer!=null)
			line_renderer.SetVertexCount(m_positions_cnt);
			
		if(line_renderer_mirror!=null)
			line_renderer_mirror.SetVertexCount(m_positions_cnt);
		
		if(mirrored_cnt<0)
			mirrored_cnt = 0;
	}
	
	public virtual void Update()
	{
		if( m_positions_cnt==0 || Time.timeScale==0 )
			return;		
		
		if(camera_movement.s_instance==null)
			return;
		
		int i=0;
		int ix=-1;
		int jx=-1;
		Vector3 segment = Vector3.zero;
		Vector3 last_dir = Vector3.zero;
		
		// Children move with this transform as its children; the first locked frame snapshots
		// their positions and restores them after the parent moves, so they do not jump.
		if(lock_formation)
		{
			if(!m_was_lock_formation)
			{
				for(i=0; i<chain_childs.Length; i++)
					m_childs_pos[i] = chain_childs[i].position;
			}
				
			m_transform.position = linked_transform.position;
			
			if(!m_was_lock_formation)
			{
				m_was_lock_formation = true;
				for(i=0; i<chain_childs.Length; i++)
					chain_childs[i].position = m_childs_pos[i];
			}
		}
		else
		{
			m_was_lock_formation = false;
			
			#region chain points	
			for(i=0; i<m_positions_cnt; i++)
				m_positions_list[i] = m_positions_list[i] + (camera_movement.s_camera_pos-camera_movement.s_prev_cam_pos);
			
			Vector3 pl_pos = player_controller.s_instance.GetRelPos();

			Vector3 strt_pos = linked_transform.position;
			
			// A new slot is taken only after the player's relative position has moved more than
			// one step; otherwise the newest slot is overwritten, so the head always tracks
			// linked_transform.
			if(Vector3.SqrMagnitude(pl_pos-m_player_prev_rel_pos)>m_sample_dist*m_sample_dist)
			{
				m_positions_ix++;
				if(m_positions_ix>=m_positions_cnt)
					m_positions_ix = 0;
							
				m_positions_list[m_positions_ix] = strt_pos;
				m_player_prev_rel_pos = pl_pos;
			}
			else
				m_positions_list[m_positions_ix] = strt_pos;
			
			int parent_cnt = 0;
			
			float accumulated_dist = 0;
			float d;
			Vector3 end_pos = Vector3.zero;
			
			// Walks from newest to oldest, with ix the current sample and jx the next older, both
			// wrapping, e.g. count 25, newest 2 and i 3 give ix 24 and jx 23.
			for(i=0; i<m_positions_cnt; i++)
			{
				ix = m_positions_ix-i;
				if(ix<0)
					ix += m_positions_cnt;
				
				jx = ix-1;
				if(jx<0)
					jx = m_positions_cnt-1;
				
				if(line_renderer!=null)
					line_renderer.SetPosition(i, m_positions_list[ix]);
				if(line_renderer_mirror!=null)
					line_renderer_mirror.SetPosition(i, strt_pos-m_positions_list[ix]+strt_pos);
				
				segment = m_positions_list[jx]-m_positions_list[ix];
				
				d = segment.magnitude;
				
				accumulated_dist+=d;
				
				// Segment lengths add up until they pass childs_distance; zero-length segments
				// place nothing.
				if(accumulated_dist<=childs_distance || d<=0.00001f)
					continue;
				
				// Steps back along the segment that overshot, e.g. distance 10, 8 gathered before
				// and d 4 places the point 2 units in and carries 2 on.
				end_pos = m_positions_list[ix]+segment.normalized*(childs_distance-accumulated_dist+d);
				
				accumulated_dist-=childs_distance;
				
				// Places mirrored_cnt+1 children per point: k 1 reflects through strt_pos, k 2
				// keeps x and reflects y and z, and k 3 keeps z and reflects x and y, e.g. strt at
				// the origin and end (3,0,-4) give (-3,0,4), (3,0,4) and (-3,0,-4).
				for(int k=0; k<=mirrored_cnt; k++)
				{
					if(mirrored_cnt!=0)
					{
						Vector3 pos = Vector3.zero;
						if(k==0)
							pos = end_pos;
						else
						if(k==1)
							pos = strt_pos-end_pos+strt_pos;
						else
						if(k==2)
						{
							pos = strt_pos-end_pos;
							pos.x = -pos.x;
							pos+=strt_pos;
						}
						else
						if(k==3)
						{
							pos = strt_pos-end_pos;
							pos.z = -pos.z;
							pos+=strt_pos;
						}
						
						chain_childs[parent_cnt].position = pos;
					}
					else
					if(forward_chain)
						chain_childs[parent_cnt].position = Vector3.Lerp(chain_childs[parent_cnt].position, strt_pos-end_pos+strt_pos, Time.deltaTime*10.0f);
					else
						chain_childs[parent_cnt].position = end_pos;
					
					if(rotation_from_parent)
					{
						last_dir = (chain_childs[parent_cnt].position-strt_pos);
						chain_childs[parent_cnt].rotation = Quaternion.Slerp(chain_childs[parent_cnt].rotation, Quaternion.LookRotation(last_dir.normalized), Time.deltaTime*5.0f);
					}
					else
					if(gameObject.layer==10 && player_controller.s_perspective_correction && !PlayerSpecialWeapon.s_main_menu_preview)
					{
						// Yaw correction from the viewport x offset times field of view times
						// aspect, scaled by the camera forward's horizontal length,
						// cos(asin(|y|)).
						float dir_angle = (camera_movement.s_camera.WorldToViewportPoint(chain_childs[parent_cnt].position).x-0.5f)
								*camera_movement.s_camera.fieldOfView
								*Screen.width
								/Screen.height;
							
						dir_angle*=Mathf.Cos(Mathf.Asin(Mathf.Abs(camera_movement.s_camera_transform.forward.y)));
						
						chain_childs[parent_cnt].eulerAngles = new Vector3(0, camera_movement.s_camera_transform.eulerAngles.y+dir_angle, 0);
					}
					else
						chain_childs[parent_cnt].rotation = linked_transform.rotation;
					
					parent_cnt++;
					
					if(parent_cnt>=chain_childs.Length)
					{
						break;
					}
				}
				
				if(parent_cnt>=chain_childs.Length)
				{
					break;
				}
			}

			// i is where the walk stopped; later line vertices collapse onto the last placed
			// point.
			if(line_renderer!=null)
			{
				for(int l=i+1; l<m_positions_cnt; l++)
					line_renderer.SetPosition(l, end_pos);	
			}
			
			if(line_renderer_mirror!=null)
			{
				for(int l=i+1; l<m_positions_cnt; l++)
					line_renderer_mirror.SetPosition(l, strt_pos-end_pos+strt_pos);	
			}
			
				// With no child placed, children ease into a 3-unit diagonal stagger; with some
				// placed, each remaining one follows its predecessor at (5,-1,5).
				if(parent_cnt==0)
				{
					for(int k=0; k<chain_childs.Length; k++)
						chain_childs[k].position = Vector3.Lerp(chain_childs[k].position, strt_pos+new Vector3(k*3, 0, -k*3), Time.deltaTime*10.0f);
				}
				else
				if(parent_cnt<chain_childs.Length && chain_childs.Length>1)
				{
					for(int k=parent_cnt; k<chain_childs.Length; k++)
						chain_childs[k].position = Vector3.Lerp(chain_childs[k].position, chain_childs[k-1].position+new Vector3(5.0f, -1.0f, 5.0f), Time.deltaTime*10.0f);
				}
			#endregion
			
			
			// Side planes use two children chosen by m_upgrade, e.g. unmirrored with m_upgrade 3
			// they are children 1 and 3, and mirrored with 2 they are 4 and 5, clamped to the
			// last.
			if(chain_childs.Length>1 && !PlayerSpecialWeapon.IsSidePlanesNoChain() && use_side_planes)
			{
				if(mirrored_cnt!=0)
				{
					player_controller.s_instance.GetActivePlaneModel().UpdateSidePlanesPos(chain_childs[Mathf.Min(chain_childs.Length-1, m_upgrade*2)].position, chain_childs[Mathf.Min(chain_childs.Length-1, m_upgrade*2+1)].position);
				}
				else
				{
					player_controller.s_instance.GetActivePlaneModel().UpdateSidePlanesPos(chain_childs[Mathf.Max(0, ((m_upgrade+1)/2)-1)].position, chain_childs[m_upgrade].position);
				}
			}
		}
	}
	
	/// <summary>
	/// Child i is active when i &lt;= 2*upgrade+1, after subtracting one with side planes, e.g.
	/// upgrade 2 activates children 0-3; active children are then told to shoot.
	/// </summary>
	public virtual void OnSetWeaponUpgrade(int _upgrade)
	{
		m_upgrade = _upgrade;
		
		if(use_side_planes)
			_upgrade--;
		
		for(int i=0; i<chain_childs.Length; i++)
			if(mirrored_cnt!=0)
				chain_childs[i].gameObject.SetActive(i<=_upgrade*2+1);
			else
				chain_childs[i].gameObject.SetActive(i<=_upgrade*2+1);
				
		for(int i=0; i<chain_childs.Length; i++)
			if(chain_childs[i].gameObject.activeInHierarchy)
				chain_childs[i].BroadcastMessage("OnEnableShooting", null, SendMessageOptions.DontRequireReceiver);
	}
}
