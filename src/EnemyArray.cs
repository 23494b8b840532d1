/*
 * Pools copies of one enemy prefab. Init sizes the slot array, CreateEnemyInstances prepares and
 * hides the prefab, and SpawnEnemy reuses an inactive copy or clones a new one until the array is
 * full. Each spawned enemy is registered with EnemyManager and counted in Stats unless it reports
 * itself friendly.
 */
using System;
using System.Diagnostics;
using UnityEngine;
using Object = UnityEngine.Object;
using Debug = UnityEngine.Debug;

[System.Serializable]
public class EnemyArray
{
  EnemyInfo m_enemy_prefab;
  /// <summary>
  /// Number of slots filled so far; slots below it hold instances and slots from it upward are
  /// still null.
  /// </summary>
  int m_enemy_cnt;
  eEnemyType m_enemy_type;
  EnemyInfo[] m_enemy_list;
  int m_active_ix;

  public EnemyArray()
  {
    m_enemy_type = eEnemyType.NONE;
  }

  public virtual void Init(int _cnt, EnemyInfo _enemy_prefab, eEnemyType _enemy_type)
  {
    m_enemy_prefab = _enemy_prefab;
    m_enemy_type = _enemy_type;
    m_enemy_list = new EnemyInfo[_cnt];
  }

  public virtual void CreateEnemyInstances()
  {
    m_enemy_prefab.PrefabInit ();
    m_enemy_prefab.SetEnemyArray ( this );
    m_enemy_prefab.gameObject.SetActive ( false );
  }

  public virtual EnemyInfo SpawnEnemy( Vector3 pos, Quaternion rot )
  {
		// Returns null once EnemyManager has 100 or more active enemies, however many free copies
		// the pool holds.
		if ( EnemyManager.GetInstance().GetActiveEnemyCnt() >= 100 )
			return null;
    EnemyInfo retval = null;
    // attempt to find a non-active enemy
    if ( m_enemy_list[m_active_ix] != null && m_enemy_list[m_active_ix].gameObject.activeSelf == false )
      retval = m_enemy_list[m_active_ix];
    else
    {
      // Round-robin scan from the slot after m_active_ix, wrapping at m_enemy_cnt; with 3
      // instances and m_active_ix 2, slots 0, 1 and 2 are tried in that order.
      for ( int counter = 0; counter < m_enemy_cnt; counter++ )
      {
        ++m_active_ix;
        if ( m_active_ix >= m_enemy_cnt )
          m_active_ix = 0;
        if ( m_enemy_list[m_active_ix] != null && m_enemy_list[m_active_ix].gameObject.activeSelf == false )
        {
          retval = m_enemy_list[m_active_ix];
          break;
        }
      }
    }

    // attempt to create a new instance if not in scene
    if ( retval == null && m_enemy_cnt < m_enemy_list.Length)
    {
      GameObject instance = null;
      instance = (GameObject) Object.Instantiate ( m_enemy_prefab.gameObject, Vector3.zero, Quaternion.identity );
      instance.SetActive ( true );
      retval = (EnemyInfo) instance.GetComponent ( typeof ( EnemyInfo ));
      m_enemy_list[m_enemy_cnt] = retval;
      retval.InternalInit();
      m_active_ix = m_enemy_cnt;
      m_enemy_cnt++;
    }

    if (retval)
    {
      retval.SetEnemyIx ( EnemyManager.GetInstance().GetActiveEnemyCnt() );
      m_active_ix++;
      if ( m_active_ix >= m_enemy_cnt )
        m_active_ix = 0;
      EnemyManager.GetInstance().AddEnemy( retval );
			// IsFriend returns null when there is no child_obj, and true.Equals(null) is false, so
			// such enemies are counted as spawned too.
			if (!true.Equals(retval.IsFriend()))
			  Stats.StatsEnemySpawned(m_enemy_type);
    }

    return retval; // EnemyInfo
  }
}
