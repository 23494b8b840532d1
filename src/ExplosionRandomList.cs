/*
 * Forwards each explosion trigger to one randomly chosen entry of its list, and forwards light
 * deactivation and coroutine stopping to every entry.
 */
using UnityEngine;

[System.Serializable]
public class 	ExplosionRandomList		: ExplosionBase
{
	/// <summary>
	/// During Awake, each inactive entry is replaced by its shared cached copy from
	/// ExplosionBase.CreatePrefabInstance.
	/// </summary>
	public ExplosionBase[]	explosion_list;			
	public bool	particle_instanced		= false;

	/// <summary>
	/// Holds the most recent pick.
	/// </summary>
	private ExplosionBase		m_temp_explosion;

	public void Awake() {
		
		if(explosion_list!=null) {
			for(int i = 0; i < explosion_list.Length; ++i) {
				
				explosion_list[i] = ExplosionBase.CreatePrefabInstance(explosion_list[i]);
			}
		}
	}
	
	public override void 	OnExplosion(Vector3 pos) {
		
		if(explosion_list != null && explosion_list.Length != 0) {
		
			// Random.Range on integers excludes the upper bound, so a list of 3 yields 0, 1 or 2
			// with equal chance.
			m_temp_explosion = explosion_list[Random.Range(0, explosion_list.Length)];
			
			// A null entry makes this trigger do nothing; no second pick is made.
			if(m_temp_explosion) m_temp_explosion.OnExplosion(pos);
			
		}	
		
	}
	
	public override void 	OnExplosion(Vector3 pos, Quaternion rot) {
		
		if(explosion_list != null && explosion_list.Length != 0) {
		
			m_temp_explosion = explosion_list[Random.Range(0, explosion_list.Length)];
			
			if(m_temp_explosion) m_temp_explosion.OnExplosion(pos, rot);
			
		}	
		
	}
		
	public override void 	OnExplosion(Transform _attach_to) {
		
		if(explosion_list != null && explosion_list.Length != 0) {
		
			m_temp_explosion = explosion_list[Random.Range(0, explosion_list.Length)];
			
			if(m_temp_explosion) m_temp_explosion.OnExplosion(_attach_to);
			
		}	
		
	}
		
	public override void 	OnExplosionSelf() {
		
		if(explosion_list != null && explosion_list.Length != 0) {
		
			m_temp_explosion = explosion_list[Random.Range(0, explosion_list.Length)];
			
			if(m_temp_explosion) m_temp_explosion.OnExplosionSelf();
			
		}	
		
	}
		
	public override void 	DeactivateLightsAll() {
		
		if(explosion_list != null && explosion_list.Length != 0) {
			
			// Covers every entry, not just the last pick, since earlier triggers may have used any
			// of them.
			for(int i = 0; i < explosion_list.Length; ++i) if(explosion_list[i]) explosion_list[i].DeactivateLightsAll();
		}
		
	}
		
	public override void 	StopAllCoroutinesMy() {
		
		if(explosion_list != null && explosion_list.Length != 0) {
			
			for(int i = 0; i < explosion_list.Length; ++i) if(explosion_list[i]) explosion_list[i].StopAllCoroutinesMy();
		}
		
	}
	
	/// <summary>
	/// Reports the inspector flag, not the state of the listed entries.
	/// </summary>
	public override bool	IsInstanced() {
		return particle_instanced;
	}
	
	
	
}
