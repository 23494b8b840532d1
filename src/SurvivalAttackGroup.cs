/*
 * Turns the active children of this object into an ordered list of survival attacks and prepares
 * their chaining data. InitGroup wraps each child that carries an attack_spline or a Trigger in a
 * SurvivalAttackInfo and sorts the list by object name. It then adjusts each spline's timing and
 * links chained attacks. GetAttackTemplates hands the resulting array to callers.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class SurvivalAttackGroup : MonoBehaviour 
{

    public float time = 60.0f;

    private SurvivalAttackInfo[] m_attack_templates;

    public static int SurvivalAttackNameComparer(SurvivalAttackInfo trA, SurvivalAttackInfo trB)
    {
        return System.String.Compare(trA.GetGameObjectName(), trB.GetGameObjectName(), System.StringComparison.OrdinalIgnoreCase);
    }

    public virtual void InitGroup()
    {
        SurvivalAttackInfo attack = null;
        List<SurvivalAttackInfo> survival_attacks = new List<SurvivalAttackInfo>();
        foreach (Transform t in transform)
        {
            if (t.gameObject.active)
            {
                if (t.GetComponent(typeof(attack_spline)) || t.GetComponent(typeof(Trigger)))
                {
                    attack = new SurvivalAttackInfo();
                    attack.attack_template = (attack_spline)t.GetComponent(typeof(attack_spline));
                    attack.trigger = (Trigger)t.GetComponent(typeof(Trigger));
                    survival_attacks.Add(attack);
                }
            }
        }

        // With no qualifying child, the group deactivates its GameObject and the template array
        // stays null.
        if (survival_attacks.Count > 0)
        {
            // Ordinal, case-insensitive name order fixes the attack sequence and decides which
            // entry counts as the previous one when chaining.
            survival_attacks.Sort(SurvivalAttackNameComparer);
            m_attack_templates = survival_attacks.ToArray();
        }
        else
        {
            survival_attacks = null;
            gameObject.SetActive(false);
            return;
        }

        attack_spline attack_template = null;
        for (int i = 0; i < this.m_attack_templates.Length; i++)
        {
            attack_template = this.m_attack_templates[i].attack_template;
            if (!attack_template)
                continue;

            // Keeps the spline undestroyable until at least 0.25 after its shoot delay; for
            // example, a delay of 1.0 with an undestroyable time of 0.5 becomes 1.25.
            if (attack_template.shoot_delay + 0.25f > attack_template.undestroyable_time)
                attack_template.undestroyable_time = attack_template.shoot_delay + 0.25f;

            this.m_attack_templates[i].used_cnt = 0;

            // A name containing "_#N" with N above 1 chains this attack to the previous entry. The
            // previous entry gets use_next_attack and a delay equal to their z distance divided by
            // camera_movement.s_speed, floored at 0, and chain_attack_start_ix points N-1 entries
            // back. For example, "_#3" at index 5 starts at 3, and z 120 after z 100 at speed 10
            // gives a delay of 2.
            int ix = attack_template.gameObject.name.IndexOf("_#");
            if (ix != -1 && i != 0)
            {
                int chain_cnt = int.Parse(attack_template.gameObject.name.Substring(ix + 2));
                if (chain_cnt > 1)
                {
                    this.m_attack_templates[i - 1].use_next_attack = true;
                    if (this.m_attack_templates[i - 1].attack_template)
                        this.m_attack_templates[i - 1].next_attack_delay = Mathf.Max(0, ((attack_template.transform.position.z - this.m_attack_templates[i - 1].attack_template.transform.position.z) / camera_movement.s_speed));
                    this.m_attack_templates[i].chain_attack_start_ix = i - chain_cnt + 1;
                }
            }
        }
    }

    /// <summary>
    /// Returns the stored array itself, which is null before InitGroup runs or when no child
    /// qualified.
    /// </summary>
    public virtual SurvivalAttackInfo[] GetAttackTemplates()
    {
        return this.m_attack_templates;
    }
}
