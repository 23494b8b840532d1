/*
 * Keeps a pool of bullet objects per manager and one static list of bullets in flight that every
 * manager shares. Start instantiates bullets_cnt inactive copies of the prefab as children.
 * EmitBullet hands out pool slots in round-robin order and appends each bullet to the shared list,
 * passing its index so DeactivateBullet can remove it by swapping in the last entry.
 * UpdateInternalAll drives every active bullet, and CreatePrefabInstance maps each inactive
 * manager prefab to one shared scene instance.
 */
using UnityEngine;

[System.Serializable]
public class BulletsManager : MonoBehaviour 
{
	     
		public GameObject bullet_prefab;
		public int bullets_cnt=100;
		private bullet[] bullets_array;
		private GameObject new_bullet;
		/// <summary>
		/// Next pool slot to hand out; it wraps to zero after bullets_cnt - 1.
		/// </summary>
		private int activeIndex=0;
		private bullet m_bullet;
 
		/// <summary>
		/// Bullets in flight from all managers, capped at 100; only the first s_active_bullets_cnt
		/// entries are read.
		/// </summary>
		private static bullet[] s_active_bullets_array;
		private static int s_active_bullets_cnt=0;
		/// <summary>
		/// Parallel lists: slot i holds the instance made for the prefab in the same slot of
		/// s_bullets_mng_prefab_list, and OnDestroy nulls both so the slot can be reused.
		/// </summary>
		public static BulletsManager[] s_bullets_mng_instance_list = new BulletsManager[100];
		public static BulletsManager[] s_bullets_mng_prefab_list = new BulletsManager[100];
		public static int s_bullets_mng_instances_cnt=0;
		
		public static void ClearStaticData()
		{}
		
		public virtual void Awake () 
		{        
				// Only the first manager to wake creates the list, so later managers share it.
				if(s_active_bullets_array == null)
				{
					s_active_bullets_array = new bullet[100];
					s_active_bullets_cnt = 0;
				}
		}
		
		public virtual void Start() 
		{
			// Create buller prefabs
			if( bullet_prefab == null)
			{
				Debug.LogWarning("Missing bullet prefab in: " + gameObject.name);
				return;
			}
			
			bullets_array   = new bullet[bullets_cnt];
			
			//instatiate #bullets_cnt of bullet_prefabs and get their bullet scripts
			for (int i = 0; i < bullets_cnt; i++)
			{
				new_bullet = (GameObject)Instantiate(bullet_prefab, transform.position, Quaternion.identity);
				bullets_array[i] = (bullet)new_bullet.GetComponent(typeof(bullet));
				new_bullet.SetActive(false);
				new_bullet.transform.parent = transform;
			}
			
			bullet_prefab.SetActive(false);
		}
		
		public static void DeactivateBulletsOnLevelExit()
		{
			for ( int i = 0; i < s_active_bullets_cnt; ++i )
			{
				if ( s_active_bullets_array[i] != null )
				{
					// Each active bullet is told to deactivate for level exit and its slot is
					// cleared before the count is reset.
					s_active_bullets_array[i].DeactivateBulletOnLevelExit();
					s_active_bullets_array[i] = null;
				}
			}
			s_active_bullets_cnt = 0;
		}
		
		public static BulletsManager CreatePrefabInstance(BulletsManager _bullets_mng_instance)
		{
			BulletsManager _return = _bullets_mng_instance;
			// A manager whose object is inactive is treated as a prefab; an active one is returned
			// unchanged.
			if ( _bullets_mng_instance && !_bullets_mng_instance.gameObject.active )
			{
				for ( int i = 0; i < s_bullets_mng_instances_cnt; ++i )
				{
					if ( s_bullets_mng_prefab_list[i] == _bullets_mng_instance && s_bullets_mng_instance_list[i] )
						return s_bullets_mng_instance_list[i];
				}
				GameObject newObj = ( GameObject )Instantiate( _bullets_mng_instance.gameObject );
				if ( globals.s_loading_static_player_data )
					DontDestroyOnLoad( newObj );
				_return = ( BulletsManager )newObj.GetComponent( "BulletsManager" );
				bool found_free_spot = false;
				for ( int i = 0; i < s_bullets_mng_instances_cnt; ++i )
				{
					if ( s_bullets_mng_instance_list[i] == null )
					{
						s_bullets_mng_instance_list[i] = _return;
						s_bullets_mng_prefab_list[i] = _bullets_mng_instance;
						found_free_spot = true;
						break;
					}
				}
				// With no freed slot and all 100 in use, the new instance is still returned but
				// not registered, so a later call for the same prefab makes another copy.
				if ( found_free_spot == false && s_bullets_mng_instances_cnt < 100 )
				{
					s_bullets_mng_instance_list[s_bullets_mng_instances_cnt] = _return;
					s_bullets_mng_prefab_list[s_bullets_mng_instances_cnt] = _bullets_mng_instance;
					++s_bullets_mng_instances_cnt;
				}
			}
			
			return _return;
		}
		
		//! Checks if there is an free bullet avaible. If there is one it acivates it and chages its colider, position, velocity.
		public virtual void EmitBullet(Transform sender_trans, Vector3 pos, Quaternion rot)
		{
			EmitBullet(sender_trans, pos, rot, 0.0f);
		}
		
		public virtual void EmitBullet(Transform sender_trans, Vector3 pos, Quaternion rot, float _speed)
		{
			if ( !sender_trans || !bullet_prefab )
				return;
				
			bullet new_bullet = bullets_array[activeIndex];
			// Only the slot at activeIndex is tried: if that bullet is still in flight, or 100
			// bullets are active, nothing is emitted and activeIndex does not advance.
			if ( !new_bullet.gameObject.active && s_active_bullets_cnt < 100 )
			{
				// The bullet receives its position in the shared list, which DeactivateBullet
				// later uses to remove it.
				new_bullet.EmitBullet(sender_trans, pos, rot, s_active_bullets_cnt, _speed);
				activeIndex++;
				if ( activeIndex >= bullets_cnt )
					activeIndex = 0;
				s_active_bullets_array[s_active_bullets_cnt] = new_bullet;
				++s_active_bullets_cnt;
			}
		}
		
		public virtual void OnDestroy()
		{
			for ( int i = 0; i < s_bullets_mng_instances_cnt; ++i )
			{
				if ( s_bullets_mng_instance_list[i] == this )
				{
					s_bullets_mng_instance_list[i] = null;
					s_bullets_mng_prefab_list[i] = null;
					break;
				}
			}
		}
		
		//returns bullets managers bullet instance
		public virtual bullet GetBullet()
		{
			// Reads the component from the prefab itself, not from a pooled copy; while
			// bullet_prefab is unset the result is null and is looked up again on the next call.
			if ( !m_bullet )
				m_bullet = !bullet_prefab ? null : (bullet)bullet_prefab.GetComponent(typeof(bullet));
			return m_bullet;	
		}
		
		//! static
		public static void DeactivateBullet(int bullet_ix)
		{
			// Swap-remove: the last active bullet moves into the freed slot and is told its new
			// index. Example: with 5 active, removing index 1 moves entry 4 to index 1, calls
			// SetBulletIx(1), and leaves a count of 4.
			if ( bullet_ix != s_active_bullets_cnt - 1 )
			{
				s_active_bullets_array[bullet_ix] = s_active_bullets_array[s_active_bullets_cnt - 1];
				s_active_bullets_array[bullet_ix].SetBulletIx( bullet_ix );
			}
			else
				s_active_bullets_array[bullet_ix] = null;
			
			s_active_bullets_cnt--;
			if ( s_active_bullets_cnt < 0 )
			{
				print("FATAL ERROR : static function DeactivateBullet(bullet_ix : int)");
				s_active_bullets_cnt = 0;
			}
		}
		
		public static void UpdateInternalAll()
		{
			for ( int i = 0; i < s_active_bullets_cnt; ++i )
				s_active_bullets_array[i].UpdateInternal();
		}
    
}
