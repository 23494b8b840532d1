/*
 * Destroys its GameObject once time has counted down, or, when isParticleSystem is set, once the
 * attached particle system is no longer alive or the object is disabled.
 */
using UnityEngine;

[System.Serializable]
public class AutoDestroy : MonoBehaviour
{
    public float time;
    public bool isParticleSystem;

    ParticleSystem ps;

    public virtual void Awake()
    {
        ps = GetComponent(typeof(ParticleSystem)) as ParticleSystem;
    }

    public virtual void OnDisable()
    {
        if (isParticleSystem && ps)
            Destroy(gameObject);
    }

    public virtual void Update()
    {
        if (!isParticleSystem)
        {
            time -= Time.deltaTime;
            // The negated test also destroys when time is NaN.
            if (!(time >= 0))
                Destroy(gameObject);
        }
        else if (ps && !ps.IsAlive())
            Destroy(gameObject);
    }
}
