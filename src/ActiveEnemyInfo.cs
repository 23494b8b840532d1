/*
 * Pairs an enemy GameObject with its type; IsPlayerSide is true for either player type, air or
 * ground.
 */
using UnityEngine;

[System.Serializable]
public class ActiveEnemyInfo {
	
	public GameObject m_enemy_go;
	public eActiveEnemyType m_enemy_type = eActiveEnemyType.AET_ENEMY_AIR;
	
	
	public virtual bool IsPlayerSide() {
		bool is_player_side = (m_enemy_type == eActiveEnemyType.AET_PLAYER_AIR);
		if (!is_player_side)
			is_player_side = (m_enemy_type == eActiveEnemyType.AET_PLAYER_GROUND);

		return is_player_side;
	}
}
