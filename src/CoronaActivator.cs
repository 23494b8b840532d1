/*
 * Hides this object's renderer in Awake. While enabled, it registers its transform, renderer and
 * corona_type with the shared CoronaParticler and removes them again on disable. Awake runs before
 * the first OnEnable, so the cached references are ready.
 */
using UnityEngine;

[System.Serializable]
public class CoronaActivator : MonoBehaviour 
{
	public int corona_type;
		
    private Transform m_transform;
    private Renderer m_renderer;

	public virtual void OnEnable()
	{
		if ( CoronaParticler.s_instance && m_transform && m_renderer)
			CoronaParticler.s_instance.AddCorona(m_transform, m_renderer, corona_type);
	}
	
	public virtual void OnDisable()
	{
		if ( CoronaParticler.s_instance && m_transform )
			CoronaParticler.s_instance.RemoveCorona(m_transform);
	}
	
	public virtual void Awake()
	{
		renderer.enabled = false;
		m_transform = transform;
		m_renderer = renderer;
	}
}
