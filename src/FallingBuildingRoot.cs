using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The debris of a building that replaces it when destroyed: the parts collapse from the last
/// explosion (or the base) and hide after part_life_time. runtime_clone marks a root that is
/// cloned at the building on demand.
/// </summary>
[Serializable]
public class FallingBuildingRoot : MonoBehaviour
{
	public bool runtime_clone = false;
	public GameObject base_object;
	public GameObject[] falling_parts = new GameObject[0];
	public eEnemyType enemy_type = eEnemyType.NONE;
	public float explosion_force = 300.0f;
	public float explosion_radius = 30.0f;
	public float part_life_time = 5.0f;

	ExplosionVolumetric m_explosion;
	bool m_collapsed;

	/// <summary>Gives every part a collider and a resting body while the root is still inactive.</summary>
	public virtual void OnPrepareColliders()
	{
		for (int i = 0; i < falling_parts.Length; i++)
		{
			GameObject part = falling_parts[i];
			if (!part)
				continue;
			if (!part.collider)
				part.AddComponent(typeof(BoxCollider));
			Rigidbody body = part.rigidbody;
			if (!body)
				body = part.AddComponent(typeof(Rigidbody)) as Rigidbody;
			body.isKinematic = true;
			body.useGravity = false;
		}
	}

	public virtual void OnSetExplosion(ExplosionVolumetric _explosion) { m_explosion = _explosion; }

	public virtual void OnDamage(float _damage)
	{
		if (m_collapsed)
			return;
		m_collapsed = true;
		Vector3 center = m_explosion ? m_explosion.transform.position : (base_object ? base_object.transform.position : transform.position);
		for (int i = 0; i < falling_parts.Length; i++)
		{
			Rigidbody body = falling_parts[i] ? falling_parts[i].rigidbody : null;
			if (!body)
				continue;
			body.isKinematic = false;
			body.useGravity = true;
			body.AddExplosionForce(explosion_force, center, explosion_radius, 1.0f);
		}
		StartCoroutine(HidePartsCR());
	}

	IEnumerator HidePartsCR()
	{
		yield return new WaitForSeconds(part_life_time);
		for (int i = 0; i < falling_parts.Length; i++)
			if (falling_parts[i])
				falling_parts[i].SetActive(false);
	}
}
