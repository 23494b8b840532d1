/*
 * Adds a game object to the global enemy list once it comes within activation_distance ahead of
 * the camera on z, and removes it on disable or on OnDestroyMy. It tracks up to two bullets and
 * one turret that follow it. On removal each bullet either picks a new target or drops this one,
 * and the turret is told to reset.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Target : MonoBehaviour {
	public bool on_start_add;
	public float activation_distance;
	/// <summary>
	/// -1 means not listed. This value makes a repeated add or remove do nothing.
	/// </summary>
	private int m_enemy_list_ix;
	private bullet m_following_bullet;
	private bullet m_following_bullet2;
	private GameObject m_following_turret;
	private Transform m_transform;
	
	public Target() {
		this.on_start_add = true;
		this.activation_distance = 250f;
		this.m_enemy_list_ix = -1;
	}
	
	public virtual void Awake() {
		this.m_enemy_list_ix = -1;
		this.m_following_bullet = null;
		this.m_following_bullet2 = null;
		this.m_following_turret = null;
		this.m_transform = this.transform;
		if (PlatformUtils.IsLandscape()) {
			// Gives 350 in landscape with the default value.
			this.activation_distance += 100f;
		}
	}
	
	public virtual void OnSpawn() {
		this.AddToEnemyList();
	}
	
	public virtual void OnDestroyMy() {
		if (this.on_start_add) {
			// Coroutines are stopped only when on_start_add is set, since only then does OnEnable
			// start the polling.
			this.StopAllCoroutines();
		}
		this.RemoveFromEnemyList();
	}
	
	public virtual void OnEnable() {
		if (this.on_start_add) {
			this.StartCoroutine(this.OnStartAddCR());
		}
	}
	
	/// <summary>
	/// Waits one frame, then checks once a second. With camera z 0 and distance 250, an object at z
	/// 400 keeps waiting and one at z 249 is added.
	/// </summary>
	public virtual IEnumerator OnStartAddCR() {
		yield return null;
		for (; ; ) {
			if (this.m_transform.position.z >= (camera_movement.s_camera_pos.z + this.activation_distance)) {
				yield return new WaitForSeconds(1f);
			} else {
				this.AddToEnemyList();
				break;
			}
		}
	}
	
	public virtual void OnDisable() {
		this.RemoveFromEnemyList();
	}
	
	public virtual void AddToEnemyList() {
		if (this.m_enemy_list_ix != -1) {
			return;
		}
		this.m_enemy_list_ix = globals.s_instance.AddEnemy(this.gameObject, eActiveEnemyType.AET_ENEMY_OTHER);
		this.m_following_bullet = null;
		this.m_following_bullet2 = null;
		this.m_following_turret = null;
	}
	
	public virtual void RemoveFromEnemyList() {
		if (this.m_enemy_list_ix != -1) {
			globals.s_instance.RemoveEnemy(this.m_enemy_list_ix);
			this.m_enemy_list_ix = -1;
		}
		if (this.m_following_bullet) {
			// A follow_next bullet picks another target; any other bullet is left with none.
			if (this.m_following_bullet.follow_next) {
				this.m_following_bullet.AssignEnemyToFollow();
			} else {
				this.m_following_bullet.SetEnemyToFollow(null);
			}
			this.m_following_bullet = null;
		}
		if (this.m_following_bullet2) {
			if (this.m_following_bullet2.follow_next) {
				this.m_following_bullet2.AssignEnemyToFollow();
			} else {
				this.m_following_bullet2.SetEnemyToFollow(null);
			}
			this.m_following_bullet2 = null;
		}
		if (this.m_following_turret) {
			this.m_following_turret.SendMessage("ResetEnemyPlane", null, SendMessageOptions.DontRequireReceiver);
			this.m_following_turret = null;
		}
	}
	
	/// <summary>
	/// A second bullet goes into the second slot, and any further call overwrites that slot.
	/// </summary>
	public virtual void SetFollowingBullet(bullet _set_following_bullet) {
		if (this.m_following_bullet) {
			this.m_following_bullet2 = _set_following_bullet;
		} else {
			this.m_following_bullet = _set_following_bullet;
		}
	}
	
	/// <summary>
	/// If the bullet is not in the first slot, the second slot is cleared even when it holds a
	/// different bullet.
	/// </summary>
	public virtual void ClearFollowingBullet(bullet _clear_following_bullet) {
		if (this.m_following_bullet == _clear_following_bullet) {
			this.m_following_bullet = null;
		} else {
			this.m_following_bullet2 = null;
		}
	}
	
	public virtual void SetFollowingTurret(GameObject _following_turret) {
		this.m_following_turret = _following_turret;
	}
	
	public virtual void Main() {
	}
}
