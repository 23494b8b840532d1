/*
 * Computes static multipliers that scale enemy health and enemy attack power from the active
 * mission part and the player's active plane model. Init must run once both exist; without either
 * one, neutral values are set. CalcEnemyHealth then applies the offset and multipliers to a base
 * health. CalcSurvivalHealthMP ramps the survival multiplier between a stored min and max over
 * time. Every path through Init leaves s_survival_health_mp at 1.
 */
using System;
using VelvoNia.Helpers;
using UnityEngine;

[Serializable]
public class DamageManager : MonoBehaviour {
	[NonSerialized]
	public static float s_enemy_health_offset;
	[NonSerialized]
	public static float s_enemy_health_mp = 1f;
    [NonSerialized]
    public static float s_survival_health_mp = 1f;
    [NonSerialized]
    public static float s_enemy_attack_power_mp = 1f;
    [NonSerialized]
    public static float s_survival_health_mp_min = 1f;
    [NonSerialized]
    public static float s_survival_health_mp_max = 2f;
	
	public static void Init() {
		PlayerPlaneModel plane_model = player_controller.s_instance.GetActivePlaneModel();
		MissionPartData mission_part_data = Missions.GetActiveMissionPartData();
		
		if (mission_part_data && plane_model) {
			if (globals.IsArcade()) {
				// Arcade example: health min 4 and attack min 2 give health_1 2 and an offset of
				// 1. Health max 20 and attack max 5 give health_2 4, and the multiplier becomes
				// max(1, 40 - 1) * 0.1 = 3.9.
				float health_1 = mission_part_data.enemy_health_min / Mathf.Max(1f, plane_model.attack_power_min);
				float health_2 = mission_part_data.enemy_health_max / Mathf.Max(1f, plane_model.attack_power_max);
				
				s_enemy_health_offset = Mathf.Max(0f, health_1 - 1f);
				// The Max(1, ...) * 0.1 floor keeps the multiplier at 0.1 or more.
				s_enemy_health_mp = Mathf.Max(1f, health_2 * 10f - s_enemy_health_offset) * 0.1f;
			} else {
				// Outside arcade the fixed values 1 and 10 replace mission health. With attack
				// powers of 1, the offset is 0 and the multiplier is max(1, 100) * 0.1 = 10.
				float health_1 = 1f / Mathf.Max(1f, plane_model.attack_power_min);
				float health_2 = 10f / Mathf.Max(1f, plane_model.attack_power_max);
				
				s_enemy_health_offset = Mathf.Max(0f, health_1 - 1f);
				s_enemy_health_mp = Mathf.Max(1f, health_2 * 10f - s_enemy_health_offset) * 0.1f;
				
                s_survival_health_mp_min = mission_part_data.enemy_health_min;
                s_survival_health_mp_max = mission_part_data.enemy_health_max;
                s_survival_health_mp = s_survival_health_mp_min;
			}

			// Armor below 1 counts as 1, so armor can only lower the enemy attack multiplier.
			s_enemy_attack_power_mp = mission_part_data.enemy_attack_power_mp / Mathf.Max(plane_model.armor, 1f);

			global::VelvoNia.Helpers.Logger.LogInfo("### s_enemy_health_offset:" + s_enemy_health_offset + "  s_enemy_health_mp:" + s_enemy_health_mp + " s_enemy_attack_power_mp:" + s_enemy_attack_power_mp);
		} else {
			s_enemy_health_offset = 0f;
			s_enemy_health_mp = 1f;
			s_enemy_attack_power_mp = 1f;

            s_survival_health_mp_min = 1f;
            s_survival_health_mp_max = 2f;
		}

        // by default only Endless Mode uses this
        s_survival_health_mp = 1;
	}
    /// <summary>
    /// Example: offset 1, multiplier 3.9, survival 1 and base health 10 give 1 + 39 = 40.
    /// </summary>
    public static float CalcEnemyHealth(float _health) {
        return s_enemy_health_offset + _health * s_enemy_health_mp * s_survival_health_mp; 
    }
	public static void CalcPlayerHealth() {}
    public static void CalcSurvivalHealthMP(float _health_mp_time) {
        // Linear from the min at time 0 to the max at time 285, with no clamp, so larger times go
        // past the max. E.g. min 1, max 2 and time 142.5 give 1.5.
        s_survival_health_mp = s_survival_health_mp_min + _health_mp_time * (s_survival_health_mp_max - s_survival_health_mp_min) / 285f;
    }
	public virtual void Main() {}
}
