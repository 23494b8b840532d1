/*
 * Applies an effect to colliders that enter or stay in this trigger, filtered by layer_mask and
 * throttled by damage_repeat_delay. Each accepted hit spawns the optional particle and explosion
 * effects, then sends one message: forced destroy, make physical or damage, checked in that order.
 * While the message is sent, the global Stats.s_weapon_type holds special_weapon_type so receivers
 * see it, and is then restored.
 */
using System;

[Serializable]
public class trigger_damage : UnityEngine.MonoBehaviour
{
    public UnityEngine.GameObject particle_explosion;
    public ExplosionBase explosion_hit;
    public float damage;
    public UnityEngine.LayerMask layer_mask = -1;
    public bool on_forced_destroy;
    public bool make_physical;
    public float damage_repeat_delay;
    public eSpecialWeaponType special_weapon_type = eSpecialWeaponType.SW_NONE;
    private float m_last_damage_time;

    public virtual void Awake()
    {
        explosion_hit = ExplosionBase.CreatePrefabInstance(explosion_hit);
    }

    public virtual void OnEnable()
    {
        m_last_damage_time = 0;
    }

    public virtual void OnTriggerEnter(UnityEngine.Collider other)
    {
        // Masking the layer with 31 keeps the shift within an int's 32 bits.
        if (((1 << (other.gameObject.layer & 31)) & layer_mask.value) == 0) return;
        // One timestamp covers all colliders: with a delay of 0.5 the trigger hits at most once
        // per 0.5 seconds overall, and a zero time scale blocks every hit.
        if (UnityEngine.Time.timeScale == 0 || (damage_repeat_delay > 0 && !(UnityEngine.Time.timeSinceLevelLoad - m_last_damage_time >= damage_repeat_delay))) return;
        m_last_damage_time = UnityEngine.Time.timeSinceLevelLoad;
        if (particle_explosion != null)
        {
            UnityEngine.Vector3 position = other.transform.position;
            UnityEngine.GameObject original = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(particle_explosion, position, UnityEngine.Quaternion.identity);
            original.particleEmitter.emit = true;
        }
        if (explosion_hit != null) explosion_hit.OnExplosion(other.transform.position);
        eSpecialWeaponType prev_weapon_type = default(eSpecialWeaponType);
        if (special_weapon_type != eSpecialWeaponType.SW_NONE)
        {
            prev_weapon_type = Stats.s_weapon_type;
            Stats.s_weapon_type = special_weapon_type;
        }
        if (on_forced_destroy) other.SendMessage("OnForcedDestroy", null, UnityEngine.SendMessageOptions.DontRequireReceiver);
        else if (make_physical) other.SendMessage("MakePhysical", null, UnityEngine.SendMessageOptions.DontRequireReceiver);
        else if (damage_repeat_delay < 0) other.SendMessage("OnDamage", damage * UnityEngine.Time.deltaTime, UnityEngine.SendMessageOptions.DontRequireReceiver);
        else other.SendMessage("OnDamage", damage, UnityEngine.SendMessageOptions.DontRequireReceiver);
        if (special_weapon_type != eSpecialWeaponType.SW_NONE) Stats.s_weapon_type = prev_weapon_type;
    }

    public virtual void OnTriggerStay(UnityEngine.Collider other)
    {
        // With a delay of zero, damage lands only on entry.
        if (damage_repeat_delay != 0) OnTriggerEnter(other);
    }
}
