/*
 * Runs a boss fight that alternates between turrets and a sphere. Every second turret destruction
 * reported to OnTurretDestroyed shields the turrets, and after sphere_move_time seconds a
 * vulnerable, shooting sphere appears. OnDamage drains the sphere's health in equal parts, and
 * each emptied part sends the sphere back and re-arms the surviving turrets. The last part
 * destroys the sphere. The lighting trail is switched off one frame after a part is lost rather
 * than at once. m_invulnerable, the part counters and m_destroyed_turret_cnt are shared state
 * between the two coroutines.
 */
using System;

[System.Serializable]
public class boss_tesla : UnityEngine.MonoBehaviour
{
    public destroyable[] turret_list;
    public turret_controller[] turret_controller_list;
    public UnityEngine.GameObject[] sphere_list;
    public UnityEngine.GameObject[] sphere_move_list;
    public destroyable sphere_detroyable;
    public float sphere_move_time;
    public float total_health;
    public int health_parts_all_cnt;
    public weapons sphere_weapon;
    public UnityEngine.GameObject lighting_trail;
    /// <summary>
    /// Health left in the current part. When it reaches zero or below, a part is lost and this
    /// value is refilled.
    /// </summary>
    float m_health_part;
    float m_start_health;
    int m_health_parts_cnt;
    /// <summary>
    /// True while the sphere is retracted. OnDamage returns at once while it is set.
    /// </summary>
    bool m_invulnerable;
    /// <summary>
    /// Counts destructions since the last sphere phase. Reaching two starts a phase and resets the
    /// counter.
    /// </summary>
    int m_destroyed_turret_cnt;
    public boss_tesla()
    {
        this.sphere_move_time = 5;
        this.total_health = 100;
        this.health_parts_all_cnt = 6;
    }

    public virtual void Start()
    {
        this.m_start_health = this.total_health;
        this.m_health_parts_cnt = this.health_parts_all_cnt;
        // With the defaults, 100 health over 6 parts gives parts of about 16.67 each.
        this.m_health_part = this.m_start_health / this.health_parts_all_cnt;
        // The component stays disabled until a sphere phase begins.
        this.enabled = false;
    }

    public virtual void InitBoss()
    {
        // Arms every turret and enables every controller. This is meant to run after InitTurrets
        // has shown them.
        int index = 0;
        for (; index < turret_list.Length; index++)
        {
            turret_list[index].OnSetVulnerable();
            this.turret_list[index].gameObject.SendMessage("AddToEnemyList");
        }
        index = 0;
        for (; index < turret_controller_list.Length; index++)
        {
            this.turret_controller_list[index].enabled = true;
        }
    }

    public virtual System.Collections.IEnumerator InitTurrets()
    {
        // Activates one shielded turret per frame.
        int index = 0;
        for (; index < this.turret_list.Length; index++)
        {
            this.turret_list[index].gameObject.SetActiveRecursively(true);
            this.turret_list[index].OnSetInvulnerable();
            yield return null;
        }
    }

    public virtual System.Collections.IEnumerator OnTurretDestroyed()
    {
        // The first destruction in each pair only counts and returns.
        this.m_destroyed_turret_cnt = this.m_destroyed_turret_cnt + 1;
        if (this.m_destroyed_turret_cnt < 2)
        {
            yield break;
        }
        this.m_destroyed_turret_cnt = 0;
        int index = 0;
        destroyable turret = null;
        int aliveCount = 0;
        // All turrets, including destroyed ones, are shielded and taken off the enemy list.
        // aliveCount keeps only the survivors.
        while (index < this.turret_list.Length)
        {
            turret = this.turret_list[index];
            turret.OnSetInvulnerable();
            if (!turret.IsDestroyed())
            {
                aliveCount++;
            }
            turret.gameObject.SendMessage("RemoveFromEnemyList");
            index++;
        }
        UnityEngine.MonoBehaviour.print("turret_alives " + aliveCount.ToString());
        index = 0;
        for (; index < this.turret_controller_list.Length; index++)
        {
            this.turret_controller_list[index].gameObject.active = false;
        }
        index = 0;
        for (; index < this.sphere_list.Length; index++)
        {
            this.sphere_list[index].SetActiveRecursively(true);
        }
        index = 0;
        for (; index < this.sphere_move_list.Length; index++)
        {
            this.sphere_move_list[index].SetActiveRecursively(true);
            this.sphere_move_list[index].SendMessage("StartMovement");
        }
        // The sphere is armed and enabled only after the move time has passed.
        yield return new UnityEngine.WaitForSeconds(this.sphere_move_time);
        this.sphere_detroyable.gameObject.SetActiveRecursively(true);
        this.sphere_detroyable.OnSetVulnerable();
        this.m_invulnerable = false;
        this.sphere_detroyable.gameObject.SendMessage("AddToEnemyList");
        this.sphere_weapon.gameObject.active = true;
        this.sphere_weapon.EnableShooting(true);
        this.enabled = true;
        this.lighting_trail.active = true;
        this.lighting_trail.particleEmitter.ClearParticles();
        // Emits one particle per surviving turret. The loop points the k-th particle away from the
        // k-th living turret at a speed of 0.01.
        this.lighting_trail.particleEmitter.Emit(aliveCount);
        UnityEngine.Particle[] particles = this.lighting_trail.particleEmitter.particles;
        aliveCount = 0;
        index = 0;
        for (; index < this.turret_list.Length; index++)
        {
            if (!this.turret_list[index].IsDestroyed())
            {
                particles[aliveCount].velocity = (particles[aliveCount].position - this.turret_list[index].transform.position).normalized * 0.01f;
                aliveCount++;
            }
        }
        // Assigning the array back applies the velocities.
        this.lighting_trail.particleEmitter.particles = particles;
    }

    public virtual System.Collections.IEnumerator OnDamage(float damage)
    {
        if (this.m_invulnerable)
        {
            yield break;
        }
        // The hit reduces both the total and the current part. Only an emptied part triggers the
        // rest of the method.
        this.total_health = this.total_health - damage;
        this.m_health_part = this.m_health_part - damage;
        if (this.m_health_part > 0)
        {
            yield break;
        }
        int index = 0;
        // Any overflow damage is discarded, because the total is rebuilt from whole parts. For
        // example, with 6 parts of 16.67, a fresh part hit for 20 leaves 5 parts and a total of
        // 83.33.
        this.m_health_part = this.m_start_health / this.health_parts_all_cnt;
        this.m_health_parts_cnt = this.m_health_parts_cnt - 1;
        this.total_health = this.m_health_parts_cnt * this.m_health_part;
        UnityEngine.MonoBehaviour.print("total_health " + this.total_health.ToString() + " parts_cnt " + this.m_health_parts_cnt.ToString());
        this.sphere_detroyable.gameObject.SendMessage("RemoveFromEnemyList");
        // When the final part is lost, the spheres are hidden and the sphere is force-destroyed.
        // The trail is switched off one frame later.
        if (this.m_health_parts_cnt <= 0)
        {
            index = 0;
            for (; index < this.sphere_list.Length; index++)
            {
                this.sphere_list[index].SetActiveRecursively(false);
            }
            this.sphere_detroyable.OnForcedDestroy();
            this.sphere_weapon.gameObject.active = false;
            this.enabled = false;
            yield return null;
            this.lighting_trail.active = false;
            yield break;
        }
        index = 0;
        // Otherwise the spheres reverse while the sphere is reset to its default material, hidden
        // and shielded.
        for (; index < this.sphere_move_list.Length; index++)
        {
            this.sphere_move_list[index].SetActiveRecursively(true);
            this.sphere_move_list[index].SendMessage("InvertMovement");
        }
        this.sphere_detroyable.SetDefaultMaterial();
        this.sphere_detroyable.gameObject.SetActiveRecursively(false);
        this.sphere_detroyable.OnSetInvulnerable();
        this.m_invulnerable = true;
        this.sphere_weapon.gameObject.active = false;
        this.enabled = false;
        // Waits one frame before turning the trail off, then waits out the move time before the
        // turrets return.
        yield return null;
        this.lighting_trail.active = false;
        yield return new UnityEngine.WaitForSeconds(this.sphere_move_time);
        index = 0;
        for (; index < this.sphere_list.Length; index++)
        {
            this.sphere_list[index].SetActiveRecursively(false);
        }
        int aliveCount = 0;
        index = 0;
        for (; index < this.turret_list.Length; index++)
        {
            if (!this.turret_list[index].IsDestroyed())
            {
                aliveCount++;
            }
        }
        int shootDelay = 0;
        index = 0;
        // Turret controllers must match turret_list index for index. Each survivor fires at rate 1
        // / aliveCount with delays 1, 2, 3 and so on in order. The division happens only inside
        // the loop, so when no turrets survive nothing is sent.
        for (; index < this.turret_list.Length; index++)
        {
            if (!this.turret_list[index].IsDestroyed())
            {
                shootDelay++;
                this.turret_controller_list[index].gameObject.active = true;
                this.turret_controller_list[index].SendMessage("SetFirerate", 1f / aliveCount);
                this.turret_controller_list[index].SendMessage("SetShootDelay", shootDelay);
                this.turret_list[index].OnSetVulnerable();
                this.turret_list[index].gameObject.SendMessage("AddToEnemyList");
            }
        }
    }

}
