/*
 * Maps between positions in the serialized controller list and the controllers themselves, with -1
 * meaning "none" in both directions.
 */
using UnityEngine;

[System.Serializable]
public class 	EnemySet	: MonoBehaviour
{
	public	SplineControllerEx[]attacker_list;

	public void Awake() {
	}
	
	public	SplineControllerEx		GetEnemyPtr(int _enemy_ix) {
		
		if(_enemy_ix == -1 || _enemy_ix >= attacker_list.Length) return null;
		
		return attacker_list[_enemy_ix];
	}
	
	
	/// <summary>
	/// Returns the first matching position; -1 for no match, which GetEnemyPtr maps back to null.
	/// </summary>
	public	int		FindEnemyIx(SplineControllerEx _enemy_ptr) {
	
		for(int i = 0; i < attacker_list.Length; ++i) {
			
			if(attacker_list[i] == _enemy_ptr) {
				
				return i;
			}
		}
		
		return -1;
	}
	
	public		void Main ()
	{}
	
	
	
}
