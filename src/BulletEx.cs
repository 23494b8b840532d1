/*
 * Extends the pooled bullet with a health pool, speed that changes toward speed_max, an optional
 * child that slides along its own forward axis, and optional drift with the camera. EmitBullet
 * resets this state before calling the base, and UpdateInternal applies the extra motion before
 * the base update runs.
 */
using UnityEngine;
using System.Collections;
[System.Serializable]
public class BulletEx : bullet
{
		public float acceleration;
		public float speed_max=100.0f;
		public float health=1.0f;
		public GameObject on_emit_activate;
		public Transform animated_trans;
		public float animated_speed;
		public bool add_camera_movement;
		
		/// <summary>
		/// Remaining health for the current flight; refilled from health on each emit and lowered
		/// by OnDamage.
		/// </summary>
		private float m_health = 1.0f;
		
		public override void EmitBullet(Transform sender_trans, Vector3 pos, Quaternion rot, int _bullet_ix)
		{
			if ( animated_trans )
			{
				m_animated_transform = animated_trans;
				// The animated child restarts at the bullet's origin on each emit because
				// UpdateInternal keeps moving it away.
				m_animated_transform.localPosition = Vector3.zero;
				m_animated_transform.localRotation = Quaternion.identity;
			}
			m_health = health;
			base.EmitBullet(sender_trans, pos, rot, _bullet_ix);
			
			if ( on_emit_activate )
				on_emit_activate.SetActive(false);
		}
		
		public override void AfterEmit()
		{
			base.AfterEmit();
			
			if ( on_emit_activate )
				on_emit_activate.SetActive(true);
		}
		
		public override void UpdateInternal()
		{
			if ( m_delayed_deactivation )
				return;
			
			if ( m_transform.parent && parent_cannon )	//this checking is due to ricochet bullets with fully physical interactions
				return;
				
			if ( acceleration != 0.0f )
				m_speed = (acceleration <= 0.0f ? Mathf.Max(speed_max, m_speed + acceleration * Time.deltaTime) : Mathf.Min(speed_max, m_speed + acceleration * Time.deltaTime));
			
			if ( animated_trans && animated_speed != 0.0f )
				m_animated_transform.position = m_animated_transform.position + m_animated_transform.forward * animated_speed * Time.deltaTime;
			
			if ( add_camera_movement )
				m_transform.position += camera_movement.GetFramePositionDelta();
				
			base.UpdateInternal();
		}
		
		public override IEnumerator DeactivateBullet()
		{
			if ( animated_trans && animated_trans.animation )
				animated_trans.animation.Stop();
				
			StartCoroutine(base.DeactivateBullet());
			// The base deactivation runs as its own coroutine on this object, so the returned
			// enumerator is empty and ends at once.
			return UnityScript.Lang.UnityRuntimeServices.EmptyEnumerator;
		}
		
		public override void OnDamage(float _damage)
		{
			m_health -= _damage;
			if ( m_health <= 0 )
			{
				m_health = 0;
				StartCoroutine(OnDestroyMy());
				return;
			}
		}
}
