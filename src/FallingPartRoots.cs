/*
 * Swaps an object between its intact model and its falling-parts hierarchy, and passes setup,
 * spawn and damage on to the falling parts root. Init caches whether small parts exist, and
 * OnSpawn brings back the intact model.
 */
using UnityEngine;

[System.Serializable]
public class FallingPartRoots : MonoBehaviour
{
	public GameObject default_model_root;
	public FallingPartBase falling_parts_root;

	private bool m_has_small_parts;
	private bool m_falling_activated;

	public virtual void Init(destroyable _destroyable_root, ExplosionSet _explosion_set)
	{
		falling_parts_root.Init(_destroyable_root, _explosion_set);
		m_has_small_parts = falling_parts_root.HasSmallParts();
		m_falling_activated = false;
	}
	
	public virtual void OnSpawn()
	{
		default_model_root.SetActive(true);
		falling_parts_root.OnSpawn();
		m_falling_activated = false;
	}
	
	/// <summary>
	/// Damage is passed to the falling parts root on every call, whether or not the models were
	/// swapped.
	/// </summary>
	public virtual void OnDamageFallingParts(Vector3 _speed_vector, FallingDamageType _falling_damage_type)
	{
		// Only the first damage after Init or OnSpawn hides the intact model and turns on the
		// falling parts. Later calls skip this step.
		if (!m_falling_activated)
		{
			default_model_root.SetActive(false);
			falling_parts_root.gameObject.SetActiveRecursively(true);
		}
		falling_parts_root.OnDamageFallingParts(_speed_vector, _falling_damage_type);
		m_falling_activated = true;
	}
	
	public virtual bool HasSmallParts()
	{
		return m_has_small_parts;
	}
}
