/*
 * Places each chain child every frame at a point blended between a small and a big anchor
 * formation in the link's local space, with the blend built up from the player's vertical screen
 * movement. Start and OnEnable both call InitWeapon, which does its setup once and may replace
 * chain_childs with prefab clones parented to this object. OnEnable then snaps every child onto
 * the link, activates it, resets the blend to zero and records the player's screen position as the
 * baseline. Update also feeds the active plane model's side planes from two children picked by the
 * upgrade that OnSetWeaponUpgrade stores.
 */
using UnityEngine;

/// <summary>
/// Places children by blending between small and big formation anchors, driven by the player's
/// vertical screen movement.
/// </summary>
public class WeaponChainFormation : MonoBehaviour
{
	public Transform linked_transform;
	public Transform[] chain_childs;
	public int create_chain_childs_cnt;
	public GameObject chain_child_prefab;
	public Transform[] formation_small;
	public Transform[] formation_big;
	public GameObject particle_explosion;
	public ExplosionBase explosion_hit;
	public float damage;
	public bool rotation_from_parent;
	public bool lock_formation;
	public int mirrored_cnt;
	public bool forward_chain;
	public bool shooting;
	public bool one_shoot_per_cannon;
	public bool use_side_planes;
	/// <summary>
	/// Turns screen movement into blend change; at zero the menu preview also stays on the small
	/// formation.
	/// </summary>
	public float screen_pos_ratio = 5.0f;
	
	private Transform m_transform;
	private Vector3 	m_player_prev_rel_pos = Vector3.zero;
	private int m_upgrade;
	/// <summary>
	/// Blend factor, 0 for the small formation and 1 for the big one.
	/// </summary>
	private float m_lerp;
	private Vector3 m_prev_screen_pos = Vector3.zero;
	
	public virtual void Start() { InitWeapon(); }
	
	public virtual void OnEnable()
	{
		InitWeapon();
		
		for(int i=0; i<chain_childs.Length; i++)
		{
			chain_childs[i].position = linked_transform.position;
			chain_childs[i].rotation = linked_transform.rotation;
			
			chain_childs[i].gameObject.SetActive(true);
			
			if(shooting)
			{
				// Child i gets the fraction i divided by the count, so four children get 0, 0.25,
				// 0.5 and 0.75.
				if(one_shoot_per_cannon)
					chain_childs[i].BroadcastMessage("SetShootDelayForChain", i*1.0f/chain_childs.Length, SendMessageOptions.DontRequireReceiver);
				
				chain_childs[i].BroadcastMessage("OnEnableShooting", null, SendMessageOptions.DontRequireReceiver);
			}
		}
		
		m_lerp = 0;
		// Baselines the screen position so the first Update measures movement from enable time;
		// with no player instance it falls back to zero.
		m_prev_screen_pos = player_controller.s_instance==null?Vector3.zero:player_controller.s_instance.GetScreenPos();
	}
	
	public virtual void InitWeapon()
	{
		// A set m_transform marks the weapon as already set up.
		if(m_transform!=null)
			return;
		
		m_transform = gameObject.transform;
		m_transform.position = linked_transform.position;
		
		// The prefab is deactivated before cloning, so every clone starts inactive until OnEnable
		// activates it.
		if(chain_child_prefab!=null && create_chain_childs_cnt>0)
		{
			chain_child_prefab.SetActive(false);
			
			chain_childs = new Transform[create_chain_childs_cnt];
			
			for(int i=0; i<create_chain_childs_cnt; i++)
			{
				GameObject obj = (GameObject)GameObject.Instantiate(chain_child_prefab, m_transform.position, Quaternion.identity);
				chain_childs[i] = obj.transform;
				chain_childs[i].parent = m_transform;
			}
			
			// Example: 6 created children give upgrade 5, or 2 when mirrored.
			m_upgrade = create_chain_childs_cnt-1;
			
			if(mirrored_cnt!=0)
				m_upgrade/=2;
		}
		else
			m_upgrade = chain_childs.Length-1;
		
		if(mirrored_cnt<0)
			mirrored_cnt = 0;
	}
	
	
	public virtual void Update()
	{
		if(Time.timeScale==0)
			return;

		if(m_transform==null)
			return;
		
		if(camera_movement.s_instance==null)
			return;
		
		// Vertical screen movement as a fraction of the screen height. Moving up widens the
		// formation, moving down tightens it.
		float delta_screen = player_controller.s_instance.GetScreenPos().y-m_prev_screen_pos.y;
		delta_screen/=Screen.height;
		
		if(PlayerSpecialWeapon.s_main_menu_preview)
		{
			// The menu preview swings the blend back and forth unless the ratio is zero.
			if(screen_pos_ratio==0)
				m_lerp = 0;
			else
				m_lerp = Mathf.PingPong(Time.timeSinceLevelLoad*0.5f, 1.0f);
		}
		else
		{
			// Example: ratio 5 and a move of a tenth of the screen height add 0.5; the clamp keeps
			// the blend within 0 to 1.
			m_lerp = Mathf.Clamp01(m_lerp+delta_screen*screen_pos_ratio);
			
			m_prev_screen_pos = player_controller.s_instance.GetScreenPos();
		}
		
		Vector3 pos = Vector3.zero;
		Vector3 delta;
		// Children are held no further than 175 units ahead of the camera, plus the landscape
		// offset.
		float min_player_max_dist = 175.0f+(PlatformUtils.IsLandscape()?camera_movement.s_landscape_z_offset:0.0f);

		for(int i=0; i<chain_childs.Length; i++)
		{
			// Children without both anchors are not moved this frame.
			if(formation_small.Length>i && formation_big.Length>i &&
				formation_small[i]!=null && formation_big[i]!=null)
			{
				// The same SmoothStep eases position and rotation, so children move slowly near
				// both ends of the blend.
				pos = linked_transform.TransformPoint(Vector3.Lerp(formation_small[i].localPosition, formation_big[i].localPosition, Mathf.SmoothStep(0.0f, 1.0f, m_lerp)));
				
				delta = pos-camera_movement.s_camera_pos;
				
				// Only z is limited; a point 200 units ahead of the camera is pulled back to 175
				// with no landscape offset, keeping its x and y.
				if(!(delta.z<=min_player_max_dist))
				{
					pos.z = camera_movement.s_camera_pos.z+min_player_max_dist;
				}

				chain_childs[i].position = pos;
				// The anchors' local rotation is applied before the link rotation.
				chain_childs[i].rotation = linked_transform.rotation*Quaternion.Slerp(formation_small[i].localRotation, formation_big[i].localRotation, Mathf.SmoothStep(0.0f, 1.0f, m_lerp));
			}
		}
		

		if(chain_childs.Length>1 && !PlayerSpecialWeapon.IsSidePlanesNoChain() && use_side_planes)
		{
			// With mirroring, upgrade n uses children 2n and 2n+1, capped at the last index.
			if(mirrored_cnt!=0)
			{
				player_controller.s_instance.GetActivePlaneModel().UpdateSidePlanesPos(chain_childs[Mathf.Min(chain_childs.Length-1, m_upgrade*2)].position, chain_childs[Mathf.Min(chain_childs.Length-1, m_upgrade*2+1)].position);
				player_controller.s_instance.GetActivePlaneModel().UpdateSidePlanesRot(chain_childs[Mathf.Min(chain_childs.Length-1, m_upgrade*2)].rotation, chain_childs[Mathf.Min(chain_childs.Length-1, m_upgrade*2+1)].rotation);
			}
			else
			{
				// Without mirroring the pair is index (upgrade+1)/2-1, at least 0, and the upgrade
				// index; upgrade 3 gives children 1 and 3.
				player_controller.s_instance.GetActivePlaneModel().UpdateSidePlanesPos(chain_childs[Mathf.Max(0, ((m_upgrade+1)/2)-1)].position, chain_childs[m_upgrade].position);
				player_controller.s_instance.GetActivePlaneModel().UpdateSidePlanesRot(chain_childs[Mathf.Max(0, ((m_upgrade+1)/2)-1)].rotation, chain_childs[m_upgrade].rotation);
			}
		}
	}
	
	public virtual void OnSetWeaponUpgrade(int _upgrade)
	{
		m_upgrade = _upgrade;
		
		// Side planes take one step, so one fewer level of children is switched on.
		if(use_side_planes)
			_upgrade--;
	
		// After the decrement, a value of 1 activates indices 0 to 3 when mirrored, or 0 and 1
		// otherwise.
		for(int i=0; i<chain_childs.Length; i++)
			if(mirrored_cnt!=0)
				chain_childs[i].gameObject.SetActive(i<=_upgrade*2+1);
			else
				chain_childs[i].gameObject.SetActive(i<=_upgrade);
		
		// Only children left active are sent OnEnableShooting.
		for(int i=0; i<chain_childs.Length; i++)
			if(chain_childs[i].gameObject.activeInHierarchy)
				chain_childs[i].BroadcastMessage("OnEnableShooting", null, SendMessageOptions.DontRequireReceiver);
	}
}
