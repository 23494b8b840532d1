/*
 * Describes one pooled enemy type and is also the component on every pooled copy. On the prefab,
 * Awake caches components of child_obj and asks EnemyManager to build an EnemyArray of enemy_cnt
 * slots; EnemyArray.CreateEnemyInstances then calls PrefabInit and SetEnemyArray on it. SpawnEnemy
 * on the prefab takes a copy from that array and activates it, while DeactivateEnemy on a copy
 * unregisters it and hides it so the array can hand it out again.
 */
using System.Diagnostics;
using UnityEngine;
using Object = UnityEngine.Object;
using Debug = UnityEngine.Debug;

[System.Serializable]
public class EnemyInfo : MonoBehaviour
{
  public int enemy_cnt = 10;
  public eEnemyType enemy_type = eEnemyType.NONE;

  public GameObject camera_collider_obj;
  public GameObject child_obj;
  public bool dynamic_spawn;
  [HideInInspector]
  public SplineControllerEx m_spline_controller;
  [HideInInspector]
  public Transform m_root_transform;
  [HideInInspector]
  public Animation m_child_animation;
  [HideInInspector]
  public destroyable m_child_destroyable;
  [HideInInspector]
  public ai_controller_spline m_ai_controller_spline;

  int m_enemy_ix = -1;
  EnemyArray m_enemy_array;
  [HideInInspector]
  public bool m_permanent_rigid_body;

  public virtual void Awake()
  {
    // Skipped while EnemyManager.s_creating_instances is set, when child_obj is missing, or when
    // enemy_cnt is 0; the cached fields then stay null and later methods skip their null-checked
    // calls.
    if ( !EnemyManager.s_creating_instances && child_obj && enemy_cnt != 0 )
    {
      m_spline_controller = (SplineControllerEx) child_obj.GetComponent ( typeof (SplineControllerEx ) );
      m_ai_controller_spline = (ai_controller_spline) child_obj.GetComponent ( typeof ( ai_controller_spline ) );
      // A rigidbody present at this point counts as permanent; DeactivateEnemy keeps such a
      // rigidbody but makes it kinematic, and destroys any other.
      m_permanent_rigid_body = child_obj.rigidbody != null;

      m_root_transform = transform.root;
      m_child_animation = child_obj.animation;
      m_child_destroyable = (destroyable) child_obj.GetComponent ( typeof ( destroyable ) );

      EnemyManager.GetInstance ().CreateEnemyArray( enemy_cnt, this, enemy_type );
    }
  }

  public virtual void PrefabInit()
  {
    if ( m_ai_controller_spline )
      m_ai_controller_spline.PrefabInit();

    if ( m_child_destroyable )
      m_child_destroyable.PrefabInit ();
  }

  public virtual void InternalInit()
  {
    if ( m_ai_controller_spline )
      m_ai_controller_spline.InternalInit();
  }

  public virtual void UpdateInternal()
  {
    if ( m_spline_controller )
      m_spline_controller.UpdateInternal();
    if ( m_ai_controller_spline )
      m_ai_controller_spline.LateUpdateInternal();
  }

  public virtual void SetEnemyIx( object _enemy_ix )
  {
    // Unboxes the argument, so anything but a boxed int throws InvalidCastException.
    m_enemy_ix = (int) _enemy_ix;
  }

  public virtual void DeactivateEnemy()
  {
    if ( m_ai_controller_spline )
      m_ai_controller_spline.RemoveFromEnemyList ();
    // -1 means not registered with EnemyManager; resetting it after the call stops a second
    // DeactivateEnemy from calling the manager again.
    if ( m_enemy_ix != -1 )
    {
      EnemyManager.GetInstance ().DeactivateEnemy ( m_enemy_ix );
      m_enemy_ix = -1;
    }
    Rigidbody rigid_body = child_obj ? child_obj.rigidbody : null;

    if ( rigid_body )
    {
      if ( m_permanent_rigid_body )
      {
        rigid_body.isKinematic = true;
        rigid_body.useGravity = false;
        rigid_body.interpolation = RigidbodyInterpolation.None;
      }
      else
        Destroy( rigid_body );
    }

    gameObject.SetActive ( false );
  }

  public virtual void SetEnemyArray( EnemyArray _enemy_array )
  {
    m_enemy_array = _enemy_array;
  }

  public virtual EnemyInfo SpawnEnemy()
  {
    EnemyInfo retval = null;
    retval = m_enemy_array.SpawnEnemy(Vector3.zero, Quaternion.identity);
    if ( retval )
      retval.gameObject.SetActive ( true );
    return retval;
  }

  public virtual void IncrementKilledCounter()
  {
    Stats.StatsEnemyKilled(enemy_type);
  }

  public virtual bool IsAirplane()
  {
    return m_child_destroyable ? m_child_destroyable.is_plane : false;
  }

  public virtual eEnemyType GetEnemyType()
  {
    return enemy_type;
  }

  public virtual object IsFriend()
  {
    // Boxed true when child_obj is on layer 10, boxed false otherwise, and null when there is no
    // child_obj.
    return child_obj ? (object) ( child_obj.layer == 10 ) : null;
  }
}
