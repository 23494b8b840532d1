/*
 * Acts as the base for explosion effects, with virtual hooks that do nothing here. A static pair
 * of parallel lists caches one live copy per inactive prefab, so repeated CreatePrefabInstance
 * calls on the same prefab share one object. OnDestroy empties a copy's slot, and the next new
 * copy reuses that slot before the count grows.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class 	ExplosionBase	: MonoBehaviour
{
	/// <summary>
	/// Highest used slot count; slots below it may be null after OnDestroy.
	/// </summary>
	static public int		s_explosion_instances_cnt;
	static public ExplosionBase[]	s_explosion_instance_list	= new ExplosionBase[100];
	static public ExplosionBase[]	s_explosion_prefab_list		= new ExplosionBase[100];

	/// <summary>
	/// Silences every cached copy still alive but leaves the lists and count as they are.
	/// </summary>
	public static void ClearStaticData() {
		for(int i=0; i<s_explosion_instances_cnt; ++i) if(s_explosion_instance_list[i] != null) {
				
				s_explosion_instance_list[i].DeactivateLightsAll();
				s_explosion_instance_list[i].StopAllCoroutinesMy();
		}
	}
	
	public		void OnDestroy() {
		
		// Frees this copy's slot so a later CreatePrefabInstance can fill it.
		for(int i=0; i<s_explosion_instances_cnt; ++i) if(s_explosion_instance_list[i] == this) {
				
				s_explosion_instance_list[i] = null;
				s_explosion_prefab_list[i] = null;
				break;
		}
	}
	public		virtual void OnExplosion(Vector3 pos) {}
	public		virtual void OnExplosion(Vector3 pos, Quaternion rot) {}
	public		virtual void OnExplosion(Transform _attach_to) {}
	public		virtual void OnExplosionSelf() {}
	public		virtual void DeactivateLightsAll() {}
	public		virtual void StopAllCoroutinesMy() {}
	
	public		virtual bool IsInstanced() { return false; }

	// Unity messages and steps that explosion.cs overrides; the base explosion does nothing.
	public		virtual void Awake() {}
	public		virtual void OnDisable() {}
	public		virtual IEnumerator SelfDeactivateCR() { yield break; }
	public		virtual IEnumerator ExplosionParticle(Vector3 pos, Quaternion rot, bool use_rot, Transform _attach_to) { yield break; }
	public		virtual IEnumerator DeactivateLightCR(Light _deactivate_light) { yield break; }
	public		virtual IEnumerator ExplosionSound(Vector3 _pos) { yield break; }
	public		virtual IEnumerator ExplosionWindZone(Vector3 _pos) { yield break; }
	
	static public ExplosionBase	 CreatePrefabInstance(ExplosionBase _explosion_instance)
	{
		ExplosionBase		_ret = _explosion_instance;
		
		// Only inactive objects are treated as templates; an active one is returned as given.
		if(_explosion_instance && !_explosion_instance.gameObject.active) {
			
			for(int i=0; i<s_explosion_instances_cnt; ++i) {
				
				if(s_explosion_prefab_list[i] == _explosion_instance && s_explosion_instance_list[i]) {
					
					return s_explosion_instance_list[i];
				}
			}
			
			GameObject	_root_obj = (GameObject)Object.Instantiate(_explosion_instance.gameObject);
			
			// While globals.s_loading_static_player_data is set, the copy survives scene loads.
			if(globals.s_loading_static_player_data) DontDestroyOnLoad(_root_obj);
			
			_ret = (ExplosionBase)_root_obj.GetComponent(typeof(ExplosionBase));
		
			bool	found_free_spot	= false;
		
			// Example: with a count of 3 and slot 1 null, the copy goes into slot 1 and the count
			// stays 3.
			for(int i=0; i<s_explosion_instances_cnt; ++i) {
				
				if(s_explosion_instance_list[i] == null) {
					
					s_explosion_instance_list[i] = _ret;
					s_explosion_prefab_list[i] = _explosion_instance;
						
					found_free_spot = true;
					break;
				}					
			}
			
			// Beyond 100 slots the copy is returned uncached, so the next request clones again.
			if(!found_free_spot && s_explosion_instances_cnt < 100) {
				
				s_explosion_instance_list[s_explosion_instances_cnt] = _ret;
				s_explosion_prefab_list[s_explosion_instances_cnt] = _explosion_instance;
				
				s_explosion_instances_cnt++;					
			}	
			
		}
		
		return _ret;
	}
	
	public		void Main ()
	{}
	
}
