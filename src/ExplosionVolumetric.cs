using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Area damage: everything within explosion_radius of the point is told of the explosion
/// (OnSetExplosion, so physics and burning can use its centre) and takes damage that falls off
/// with distance. A bullet carrying it leaves direct damage to it.
/// </summary>
[Serializable]
public class ExplosionVolumetric : MonoBehaviour
{
	public float explosion_radius = 10.0f;
	/// <summary>0 takes the damage of the bullet on this object.</summary>
	public float damage = 0;
	public LayerMask layer_mask = -1;

	public virtual IEnumerator DoExplosionVolumetric(Vector3 _pos, GameObject _receiver)
	{
		transform.position = _pos;
		float dmg = damage;
		if (dmg == 0)
		{
			bullet b = (bullet)GetComponent(typeof(bullet));
			if (b)
				dmg = b.damage;
		}
		Collider[] cols = Physics.OverlapSphere(_pos, explosion_radius, layer_mask);
		for (int i = 0; i < cols.Length; i++)
		{
			GameObject go = cols[i].gameObject;
			if (!go)
				continue;
			float dist = Vector3.Distance(_pos, cols[i].transform.position);
			go.SendMessage("OnSetExplosion", this, SendMessageOptions.DontRequireReceiver);
			go.SendMessage("OnDamage", dmg * Mathf.Clamp01(1.0f - dist / Mathf.Max(0.001f, explosion_radius)) + (go == _receiver ? dmg * 0.5f : 0), SendMessageOptions.DontRequireReceiver);
		}
		yield return null;
	}
}
