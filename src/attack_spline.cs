/*
 * Spawns a wave of enemies when triggered and sets up each one's weapons, placement, animation
 * timing and formation slot. Start resolves the placement transform and offsets and sizes the slot
 * array. OnTriggerEnterMy filters by game mode and difficulty, then runs SpawnAll, which calls
 * Respawn once per attacker with spawn_delay between calls. Respawn picks a slot, spawns through
 * EnemyInfo and applies the configured parameters, and SpawnedDestroyed later clears that slot,
 * counts the kill and may spawn a bonus when none are left alive. Counters and offsets such as
 * m_attacker_cnt, m_shoots_cnt, m_anim_pos_offset and m_rot_offset advance with each spawn and are
 * reset by SpawnAll or SurvivalInit.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class attack_spline  : MonoBehaviour
{

    public AnimationClip anim_clip;
    public SplineControllerEx attacker;

    public SplineControllerEx[] attackers_list;

    /// <summary>
    /// Configured wave size; m_attacker_cnt copies it in Start and counts down, so the spawn order
    /// is attacker_count minus m_attacker_cnt.
    /// </summary>
    public int attacker_count = 1;
    public float spawn_delay = 1.0f;


    /// <summary>
    /// Passed to SetHealthMultiplyer only when nonzero, so 0 leaves the spawned enemy's health
    /// unchanged.
    /// </summary>
    public float health = 0;

    public EnemyWeaponType weapon_type = EnemyWeaponType.EWT_DEFAULT;
    public int shoots_cnt = 1;
    public float shoot_firerate = 0;
    public float shoot_time = 0;
    public float shoot_delay = 0;
    /// <summary>
    /// Added once per spawn order to shoot_delay and floored at 0; for example, shoot_delay 1 and
    /// add 0.25 make the third spawn (order 2) wait 1.5.
    /// </summary>
    public float shoot_delay_add = 0;
    public ShootDirectionType shoot_direction = ShootDirectionType.WEAPON_DEFINED;
    public float shoot_rotation = 0;
    public float shoot_rotation_spread = 0;

    public EnemyWeaponType weapon2_type = EnemyWeaponType.EWT_DEFAULT;
    /// <summary>
    /// When set, the second weapon goes only to every other spawn, switched through
    /// m_switch_weapon_ix.
    /// </summary>
    public bool alternate_weapons = false;
    public float shoot2_firerate = 0;
    public float shoot2_time = 0;
    public float shoot2_delay = 0;
    public float shoot2_delay_add = 0;
    public ShootDirectionType shoot2_direction = ShootDirectionType.WEAPON_DEFINED;
    public float shoot2_rotation = 0;
    public float shoot2_rotation_spread = 0;
    /// <summary>
    /// Zero means SetTurretDelay is never called on the spawned enemy.
    /// </summary>
    public float turret_delay = 0;

    public float anim_speed = 1;
    public float anim_start_time = 0;
    /// <summary>
    /// Zero means play to the clip's end; Start resets negative values and values past the clip
    /// length to 0.
    /// </summary>
    public float anim_stop_time = 0;
    public float anim_start_delay = 0;

    /// <summary>
    /// A positive value makes Respawn compute a pause moment and pass it to WaitForAnimEnd; 0 plays
    /// straight through.
    /// </summary>
    public float anim_pause_time = 0;
    public float anim_pause_time_rand = 0;
    public float anim_pause_sustain = 0;
    public float anim_pause_blend_time = 1.0f;
    public float anim_pause_speed = 0;

    public float survival_attack_delay = 0;
    public float survival_next_attack_delay = 0;

    /// <summary>
    /// Start converts this into a world direction of spline_pos_trans, and Respawn adds it to
    /// m_anim_pos_offset after each spawn when there is no formation, which spaces successive
    /// attackers.
    /// </summary>
    public Vector3 pos_shift = Vector3.zero;
    /// <summary>
    /// Added to m_rot_offset after every spawn, so each later attacker is rotated one step further;
    /// SpawnAll resets the total.
    /// </summary>
    public Vector3 rot_shift = Vector3.zero;
    /// <summary>
    /// Added to the animation offset only when PlatformUtils.IsLandscape() is true.
    /// </summary>
    public Vector3 wide_pos_offset = Vector3.zero;

    public eFallFrequencyType fall_frequency = eFallFrequencyType.FFT_AUTO;
    public bool use_animation_scene_root = false;
    public Transform spline_pos_trans;
    public bool rotate_to_player = false;

    public bool destroyable_path = false;
    public float destroyable_time = 1.0f;

    public float undestroyable_time = 0;

    public bool use_camera_collider = true;
    public bool dynamic_attach = false;
    private float time_offset = 0;
    public Vector3 dynamic_attach_offset = new Vector3(0.0f, 50.0f, 0.0f);
    public eAnimEndState anim_end_state = eAnimEndState.AES_DEFAULT;

    public eAppearEffect enter_effect = eAppearEffect.AE_NONE;

    public attack_spline[] childs_attacks;

    /// <summary>
    /// -1 means unpinned; otherwise the spawned object is parented to the parent enemy's pin_list
    /// entry at this index, but only if that index exists.
    /// </summary>
    public int pin_index = -1;

    public eBonusType bonus_type = eBonusType.BONUS_COIN;

    public eDogFightType dog_fight_type = eDogFightType.DFT_NONE;
    public float dog_fight_time = 0;

    public int survival_delay_cnt = 0;
    public bool arcade = true;
    public bool survival = true;

    public bool easy_difficulty = true;
    public bool medium_difficulty = true;
    public bool hard_difficulty = true;

    private EnemyInfo m_enemy_info;
    /// <summary>
    /// Spawns still to make; decremented by SpawnAll and by dynamic-attach respawns, and
    /// overwritten by SetAttackerCount. SpawnAll does not restore it.
    /// </summary>
    private int m_attacker_cnt = 1;
    /// <summary>
    /// Set to m_attacker_cnt when SpawnAll starts and decremented per death; reaching exactly 0
    /// triggers the bonus and formation stats.
    /// </summary>
    private int m_alive_cnt = 0;
    /// <summary>
    /// Allocated only when UseSpawnedList is true; the slot index is the same_delay_ix used for
    /// formation position, camera offset and pause timing.
    /// </summary>
    private SplineControllerEx[] m_spawned_attacker_list;

    private Vector3 m_rot_offset = Vector3.zero;


    private bool m_path_destroyed = false;
    private Vector3 m_pos_shift_tr = Vector3.zero;

    private EnemyInfo m_parent_enemy_info;

    /// <summary>
    /// Animation seconds elapsed since a dynamic-attach wave began; SpawnAll advances it, so
    /// enemies respawned later join at that point of the clip.
    /// </summary>
    private float m_dynamic_attach_anim_time = 0;
    private Vector3 m_anim_pos_offset = Vector3.zero;
    /// <summary>
    /// 0 means the next spawn gets the primary weapon, 1 means the second weapon; it flips only
    /// when alternate_weapons is set.
    /// </summary>
    private int m_switch_weapon_ix = 0;
    /// <summary>
    /// 0 means the next spawn comes from attacker; k means attackers_list[k-1]; it cycles through
    /// all of them and wraps back to 0.
    /// </summary>
    private int m_attacker_ix = 0;
    public AttackFormation m_attack_formation;

    private FollowCamera m_follow_camera;

    /// <summary>
    /// Spawns that still get weapon parameters; decremented per spawn, so once it hits 0 later
    /// spawns skip weapon setup here.
    /// </summary>
    int m_shoots_cnt = 1;
    /// <summary>
    /// One instance shared by all spawners; SetParams overwrites it right before each
    /// SetWeaponParams or SetWeapon2ndParams call.
    /// </summary>
    static WeaponAttackParams s_weapon_attack_params = new WeaponAttackParams();

    /// <summary>
    /// Rotating start point for the free-slot search in ordered formations, advanced once per
    /// spawn.
    /// </summary>
    int m_formation_spawned_ix = 0;

    [System.NonSerialized]
    public static bool s_level_part_spawning_hack = false;

    public virtual void Awake()
    {
        // An inactive attacker reference is replaced with the object returned by
        // EnemyManager.CreatePrefabInstance, so later SetActive and spawning work on that returned
        // object.
        if(attacker && !attacker.gameObject.activeInHierarchy)
            attacker = EnemyManager.CreatePrefabInstance(attacker);
    }

    public virtual void Start()
    {
        if (attacker)
            m_enemy_info = attacker.GetEnemyInfo();

        m_attacker_cnt = attacker_count;

        m_follow_camera = GetComponent(typeof(FollowCamera)) as FollowCamera;

        // The difficulty bonus applies only to spawners that shoot at all; a shoots_cnt of 0 stays
        // 0.
        if (shoots_cnt > 0)
            shoots_cnt += globals.s_diff_enemy_bullets_cnt_add;

        m_shoots_cnt = shoots_cnt;
        // The marker is hidden because only its transform is used for placement.
        if (spline_pos_trans)
            spline_pos_trans.gameObject.SetActive(false);

        if (!spline_pos_trans && use_animation_scene_root)
            spline_pos_trans = AnimationSceneRoot.s_scene_root;

        // With a formation, slot 0 gives the first placement: a local offset under the scene root,
        // or otherwise the placement transform itself.
        if (m_attack_formation)
        {
            Transform tr = m_attack_formation.GetPosTransform(0);
            if (tr)
            {
                if (use_animation_scene_root)
                    m_anim_pos_offset = tr.localPosition;
                else
                    spline_pos_trans = tr;
            }
        }
        else
        {
            // Only the first child matters: it becomes spline_pos_trans if none was assigned, or,
            // with an assigned marker and the scene root, its local position becomes the offset.
            foreach (Transform tr in transform)
            {
                if (spline_pos_trans)
                {
                    if (use_animation_scene_root)
                    {
                        m_anim_pos_offset = tr.localPosition;
                        break;
                    }
                }
                else
                {
                    spline_pos_trans = tr;
                    break;
                }
            }
            if (spline_pos_trans)
                m_pos_shift_tr = spline_pos_trans.TransformDirection(pos_shift);
        }

        if (PlatformUtils.IsLandscape())
            m_anim_pos_offset += wide_pos_offset;


        // Slot count is the larger of attacker count and formation positions; for example, 3
        // attackers with 5 formation positions give 5 slots.
        if (UseSpawnedList())
        {
            int spawned_list_cnt = m_attacker_cnt;
            if (m_attack_formation && m_attack_formation.m_pos_list.Length > m_attacker_cnt)
                spawned_list_cnt = m_attack_formation.m_pos_list.Length;

            m_spawned_attacker_list = new SplineControllerEx[spawned_list_cnt];
            for (int ix = 0; ix < spawned_list_cnt; ix++)
                m_spawned_attacker_list[ix] = null;
        }

        // Negative times are clamped to 0, and a stop time beyond the clip length falls back to 0,
        // which means play the full clip.
        if (anim_start_time < 0)
            anim_start_time = 0;
        if (anim_stop_time < 0)
            anim_stop_time = 0;
        if (anim_clip)
        {
            if (anim_stop_time > anim_clip.length)
                anim_stop_time = 0;
        }

    }

    bool UseSpawnedList()
    {
        // Slot tracking is needed for path destruction, formations and camera following.
        // m_follow_camera is set in Start, so calling this earlier ignores the camera.
        return destroyable_path || m_attack_formation != null || m_follow_camera != null;
    }

    public virtual void OnTriggerEnterMy()
    {
        if (!attacker)
            return;

        // In survival mode, a spawner flagged arcade is skipped when survival is off or the enemy
        // is an airplane or an airship. In arcade mode, spawners not flagged arcade are skipped.
        if (globals.s_game_mode == (int)eGameMode.GM_SURVIVE && arcade)
        {
            if (!survival || (m_enemy_info && (m_enemy_info.IsAirplane() || m_enemy_info.GetEnemyType() == eEnemyType.AIRSHIP)))
                return;
        }
        if (globals.s_game_mode == (int)eGameMode.GM_ARCADE && !arcade)
            return;

        // Each difficulty has its own enable flag; a difficulty with its flag cleared spawns
        // nothing.
        eDifficulty difficulty_mod = globals.GetDifficultyModulo();
        if (difficulty_mod == eDifficulty.EASY && !easy_difficulty)
            return;
        if (difficulty_mod == eDifficulty.MEDIUM && !medium_difficulty)
            return;
        if (difficulty_mod == eDifficulty.HARD && !hard_difficulty)
            return;

        StartCoroutine(SpawnAll());
    }

    public virtual void Respawn()
    {

        // same_delay_ix is this spawn's slot or order index and drives formation position, camera
        // offset, pause timing and where the controller is stored.
        EnemyInfo child_info = null;
        int same_delay_ix = 0;
        if (UseSpawnedList())
        {
            int ix;
            // Random formations scan from a random slot, wrapping, and take the first free one;
            // with 4 slots, start 2 and slot 2 taken, slot 3 is used. If every slot is full, index
            // 0 is used.
            if (m_attack_formation && m_attack_formation.random)
            {
                int start_ix = Random.Range(0, m_spawned_attacker_list.Length);
                for (ix = 0; ix < m_spawned_attacker_list.Length; ix++)
                {
                    int f_ix = (ix + start_ix) % m_spawned_attacker_list.Length;
                    if (m_spawned_attacker_list[f_ix] == null)
                    {
                        same_delay_ix = f_ix;
                        break;
                    }
                }
            }
            else
            {
                // Ordered search from m_formation_spawned_ix; without a formation that index stays
                // 0, so the lowest free slot is taken.
                for (ix = 0; ix < m_spawned_attacker_list.Length; ix++)
                {
                    int f_ix = (ix + m_formation_spawned_ix) % m_spawned_attacker_list.Length;
                    if (m_spawned_attacker_list[f_ix] == null)
                    {
                        same_delay_ix = f_ix;
                        break;
                    }
                }
                if (m_attack_formation)
                {
                    m_formation_spawned_ix++;
                    if (m_formation_spawned_ix >= m_spawned_attacker_list.Length)
                        m_formation_spawned_ix = 0;
                }
            }
        }
        else
        {
            // Without slots the index is the number already spawned, clamped to the last one; with
            // attacker_count 4 and 3 remaining it is 1.
            same_delay_ix = Mathf.Clamp(attacker_count - m_attacker_cnt, 0, attacker_count - 1);
        }

        if (m_attack_formation)
        {
            Transform pos_tr = m_attack_formation.GetPosTransform(same_delay_ix);
            if (pos_tr)
            {
                if (use_animation_scene_root)
                {
                    m_anim_pos_offset = pos_tr.localPosition;
                    if (PlatformUtils.IsLandscape())
                        m_anim_pos_offset += wide_pos_offset;
                }
                else
                    spline_pos_trans = pos_tr;
            }
        }

        // Cycles through the spawn sources: attacker, attackers_list[0], attackers_list[1], then
        // attacker again. m_enemy_info is overwritten here, which changes later IsAirplane checks
        // and kill counting.
        if (attackers_list != null && attackers_list.Length != 0)
        {
            if (m_attacker_ix > 0)
            {
                m_enemy_info = attackers_list[m_attacker_ix - 1] == null ? null : attackers_list[m_attacker_ix - 1].GetEnemyInfo();

                ++m_attacker_ix;
                if (m_attacker_ix > attackers_list.Length)
                    m_attacker_ix = 0;
            }
            else
            {
                m_enemy_info = attacker == null ? null : attacker.GetEnemyInfo();
                m_attacker_ix = 1;
            }

            if (m_enemy_info)
                child_info = m_enemy_info.SpawnEnemy();
        }
        else if (m_enemy_info)
            child_info = m_enemy_info.SpawnEnemy();
        else if (attacker)
        {
            attacker.gameObject.SetActive(true);
            attacker.gameObject.SendMessage("OnSetAttackInfo", gameObject, SendMessageOptions.DontRequireReceiver);
        }

        if (!child_info)
            return;

        // child_obj is the object that gets messages and is placed; root_transform below is the
        // one positioned in the world.
        GameObject child_obj = (child_info.child_obj == null ? child_info.gameObject : child_info.child_obj);
        child_obj.SendMessage("OnSpawn", null, SendMessageOptions.DontRequireReceiver);

        if (child_info.m_child_destroyable)
        {
            // Gives the spawned destroyable a reference to this spawner.
            child_info.m_child_destroyable.SetSpawner(this);
            if (enter_effect != eAppearEffect.AE_NONE)
                child_info.m_child_destroyable.PlayEnterEffect(enter_effect);
        }

        if (child_info.m_ai_controller_spline)
        {
            if (dog_fight_type != eDogFightType.DFT_NONE)
                child_info.m_ai_controller_spline.StartDogFight(dog_fight_type, dog_fight_time, anim_start_delay);

            // attacks_lerp spreads the spawn order over 0..1 so weapons can vary across the wave.
            // For example, with attacker_count 5 the third spawn has shoot_ix 2, giving 2/4 = 0.5.
            // A single attacker always gets 0.5, which also avoids dividing by zero.
            int shoot_ix = Mathf.Clamp(attacker_count - m_attacker_cnt, 0, attacker_count);
            float attacks_lerp = attacker_count <= 1 ? 0.5f : shoot_ix * 1.0f / (attacker_count - 1);
            // The primary weapon goes only to spawns whose turn is 0. With alternate_weapons and
            // both weapons, spawns alternate: the first gets the primary weapon and sets the turn
            // to 1, and the next gets the second weapon and resets it to 0.
            if (m_shoots_cnt > 0 && m_switch_weapon_ix == 0)
            {
                // A survival wave of several attackers with no delay_add is staggered 0.5 s per
                // order with at least 1 s; with shoot_delay 0 the third spawn waits 1 + 2*0.5 = 2.
                if (globals.s_game_mode == (int)eGameMode.GM_SURVIVE && attacker_count > 1 && shoot_delay_add == 0)
                    s_weapon_attack_params.SetParams(shoot_firerate, shoot_direction, shoot_rotation, shoot_rotation_spread,
                        Mathf.Max(1.0f, shoot_delay) + shoot_ix * 0.5f,
                        shoot_time, attacks_lerp);
                else
                    s_weapon_attack_params.SetParams(shoot_firerate, shoot_direction, shoot_rotation, shoot_rotation_spread,
                        Mathf.Max(0.0f, shoot_delay + shoot_ix * shoot_delay_add),
                        shoot_time, attacks_lerp);

                child_info.m_ai_controller_spline.SetWeaponParams(s_weapon_attack_params, weapon_type);
            }

            // Without alternate_weapons, every armed spawn gets both weapons.
            if (m_shoots_cnt > 0 && weapon2_type != EnemyWeaponType.EWT_DEFAULT)
            {
                if (m_switch_weapon_ix == 1 || !alternate_weapons)
                {
                    s_weapon_attack_params.SetParams(shoot2_firerate, shoot2_direction, shoot2_rotation, shoot2_rotation_spread,
                        Mathf.Max(0.0f, shoot2_delay + shoot_ix * shoot2_delay_add), shoot2_time, attacks_lerp);

                    child_info.m_ai_controller_spline.SetWeapon2ndParams(s_weapon_attack_params, weapon2_type);
                    if (alternate_weapons)
                        m_switch_weapon_ix = 0;
                }
                else
                {
                    if (alternate_weapons)
                        m_switch_weapon_ix = 1;
                }
            }
            if (turret_delay != 0)
                child_info.m_ai_controller_spline.SetTurretDelay(turret_delay);

            child_info.m_ai_controller_spline.SetFallFrequencyType(fall_frequency);
        }

        SplineControllerEx spline_controller = child_info.m_spline_controller;
        Animation animation = child_info.m_child_animation;
        Transform root_transform = child_info.m_root_transform;

        // Each child attack starts its own wave with this new enemy as its parent, which its
        // pin_index may attach to.
        if (childs_attacks != null && childs_attacks.Length != 0)
            for (int ix = 0; ix < childs_attacks.Length; ix++)
            {
                childs_attacks[ix].SetParentEnemyInfo(child_info);
                StartCoroutine(childs_attacks[ix].SpawnAll());
            }

        bool force_play = false;
        // Pinning applies only when the parent's pin list has an entry at pin_index. It stops the
        // clip from autoplaying here, is passed to WaitForAnimEnd, and reparents the object after
        // setup.
        if (m_parent_enemy_info && pin_index != -1 && m_parent_enemy_info.m_ai_controller_spline.pin_list != null && m_parent_enemy_info.m_ai_controller_spline.pin_list.Length > pin_index)
            force_play = true;
        
        if (anim_clip && animation)
        {
            if (spline_pos_trans)
            {
                // The root is placed at the marker plus the accumulated offset while the child is
                // reset under it. Rotation faces the player, copies the marker, or adds the
                // accumulated rot_shift.
                root_transform.position = spline_pos_trans.position + m_anim_pos_offset;
                child_obj.transform.localPosition = Vector3.zero;
                child_obj.transform.localRotation = Quaternion.identity;
                if (rotate_to_player)
                    root_transform.rotation = Quaternion.LookRotation(player_controller.GetPlayerOrTailGunnerPos() - root_transform.position);
                else if (m_rot_offset == Vector3.zero)
                    root_transform.rotation = spline_pos_trans.rotation;
                else
                    root_transform.rotation = spline_pos_trans.rotation * Quaternion.Euler(m_rot_offset);
            }
            else
            {
                // Without a marker the animation root sits at the world origin.
                root_transform.position = Vector3.zero;
                root_transform.rotation = Quaternion.identity;
            }


            if (spline_controller)
            {
                spline_controller.StartAnimation();
                if (m_follow_camera)
                {
                    // The camera offset is the marker's local position plus pos_shift times the
                    // slot; slot 2 adds two shifts.
                    if (spline_pos_trans)
                        m_follow_camera.SetAttackOffset(spline_pos_trans.localPosition + spline_pos_trans.TransformDirection(pos_shift * same_delay_ix));
                    spline_controller.SetFollowCamera(m_follow_camera);
                }
            }

            // Any earlier "anim_1" is removed first so a reused enemy plays this spawner's clip.
            if (animation.GetClipCount() != 0)
                animation.RemoveClip("anim_1");

            animation.AddClip(anim_clip, "anim_1");
            animation["anim_1"].speed = anim_speed;
            animation.wrapMode = m_follow_camera ? WrapMode.Loop : WrapMode.Once;
            if(!force_play)
                animation.Play("anim_1");

            // For dynamic attach, airplanes following the camera resume at the destroyed
            // predecessor's clip time and other airplanes join at the elapsed time. Non-airplanes
            // start 3*anim_speed earlier, floored at 0; for example, elapsed 5, start 0 and speed
            // 1 give 2.
            float anim_start_t = anim_start_time;
            if (dynamic_attach)
            {
                if (m_enemy_info.IsAirplane())
                {
                    if (m_follow_camera)
                        anim_start_t = m_destroyed_anim_time;
                    else
                        anim_start_t = m_dynamic_attach_anim_time + anim_start_time;
                }
                else
                    anim_start_t = Mathf.Max(0, m_dynamic_attach_anim_time + anim_start_time - 3.0f * anim_speed);
            }
            if (anim_start_t != 0)
                animation["anim_1"].time = anim_start_t;


            if (spline_controller)
            {
                if (m_follow_camera)
                {
                    if (anim_start_delay != 0)
                        StartCoroutine(spline_controller.FollowingCameraWaitForAnimStart(anim_start_delay));
                    spline_controller.SetAnimEndState(anim_end_state);
                }
                else
                {
                    if (anim_pause_time > 0)
                    {
                        // Seconds until the pause are (pause point ± random − start) / speed minus
                        // order*spawn_delay, floored at 0; for example, pause 6, start 1, speed 1,
                        // slot 2 and delay 1 give 3. Because later spawns start spawn_delay apart,
                        // this lines their pauses up in time.
                        float pause_time = (anim_pause_time + Random.Range(-anim_pause_time_rand, anim_pause_time_rand) - anim_start_t) / anim_speed - same_delay_ix * spawn_delay;
                        pause_time = Mathf.Max(pause_time, 0);
                        // The start delay is passed only while no dynamic-attach time has elapsed,
                        // so late joiners start at once.
                        spline_controller.WaitForAnimEnd(anim_stop_time == 0 ? anim_clip.length : anim_stop_time,
                            m_dynamic_attach_anim_time == 0 ? anim_start_delay : 0, pause_time, anim_pause_sustain, anim_pause_blend_time, anim_pause_speed, force_play);
                    }
                    else
                    {
                        // Remaining play time in seconds; a 10 s clip started at 2 with speed 2
                        // gives 4.
                        float anim_time = ((anim_stop_time == 0 ? anim_clip.length : anim_stop_time) - anim_start_t) / anim_speed;
                        spline_controller.WaitForAnimEnd(anim_time, m_dynamic_attach_anim_time == 0 ? anim_start_delay : 0, 0, 0, 0, 0, force_play);
                    }
                    spline_controller.SetAnimEndState(anim_end_state);
                }
            }


            if (dynamic_attach && !m_follow_camera)
            {
                child_info.m_ai_controller_spline.StartDynamicAttach(anim_start_t, dynamic_attach_offset);
            }
        }
        else
        {
            if (spline_pos_trans)
            {
                root_transform.position = spline_pos_trans.position + m_anim_pos_offset;
                child_obj.transform.localPosition = Vector3.zero;
                child_obj.transform.localRotation = Quaternion.identity;
                if (rotate_to_player)
                    root_transform.rotation = Quaternion.LookRotation(player_controller.GetPlayerOrTailGunnerPos() - root_transform.position);
                else if (m_rot_offset == Vector3.zero)
                    root_transform.rotation = spline_pos_trans.rotation;
                else
                    root_transform.rotation = spline_pos_trans.rotation * Quaternion.Euler(m_rot_offset);
                // A non-animated spawn is still placed and gets a zero-length WaitForAnimEnd,
                // unless it is dog fighting.
                if (spline_controller && dog_fight_type == eDogFightType.DFT_NONE)
                    spline_controller.WaitForAnimEnd(0, 0, 0, 0, 0, 0, false);
            }

        }
        if (force_play)
        {
            child_obj.transform.parent = m_parent_enemy_info.m_ai_controller_spline.pin_list[pin_index];
            child_obj.transform.localPosition = Vector3.zero;
            child_obj.transform.localRotation = Quaternion.identity;
        }

        // The slot is recorded, a destroyed-time check is started with destroyable_time, and a
        // path already destroyed is passed on at once.
        if (spline_controller && UseSpawnedList())
        {
            m_spawned_attacker_list[same_delay_ix] = spline_controller;
            StartCoroutine(spline_controller.SetCheckDestroyedTime(destroyable_time));
            if (m_path_destroyed)
                spline_controller.SetPathDestroyed();
        }


        // Formation movement starts only if there is a next formation or a follow camera, and
        // resumes from the formation time of the enemy destroyed last.
        if (child_info.m_ai_controller_spline && m_attack_formation)
            if (m_attack_formation.GetNextFormation() || m_follow_camera)
            {
                child_info.m_ai_controller_spline.SetFormationTime(m_destroyed_formation_time);
                StartCoroutine(child_info.m_ai_controller_spline.HandleFormationLerpCR(m_attack_formation, anim_speed, same_delay_ix, m_follow_camera));
            }

        if (child_info.m_child_destroyable)
        {
            if (health != 0)
                child_info.m_child_destroyable.SetHealthMultiplyer(health);
            child_info.m_child_destroyable.SetUndestroyableTimeFromAttack(undestroyable_time);
        }

        if (child_info && child_info.camera_collider_obj)
        {
            child_info.camera_collider_obj.SetActive(true);
            child_info.camera_collider_obj.SendMessage("OnSpawn", null, SendMessageOptions.DontRequireReceiver);
        }

        // Counts down armed spawns; once it reaches 0, spawns from here on get no weapon
        // parameters.
        if (m_shoots_cnt > 0)
            m_shoots_cnt--;

        // Offsets accumulate per spawn, so the next spawn lands one pos_shift further along and
        // one rot_shift more rotated.
        if (m_attack_formation == null)
            m_anim_pos_offset += m_pos_shift_tr;

        m_rot_offset += rot_shift;
    }


    public virtual void OnAnimatePlayer()
    {
        // Spawns one enemy and lets the one in slot 0 drive the player's transform; this needs the
        // slot array allocated in Start.
        if (m_spawned_attacker_list != null && m_spawned_attacker_list.Length != 0)
        {
            Respawn();
            player_controller.s_instance.DeactivateTailGunner();
            PlayerPlaneModel model = player_controller.s_instance.GetActivePlaneModel();
            model.DeactivateAllWeapons();
            model.ActivateSidePlanes(false);
            if (m_spawned_attacker_list[0] != null)
                player_controller.s_instance.SetAnimatedTransform(m_spawned_attacker_list[0].transform);
        }
    }

    public virtual void OnStopAnimatePlayer()
    {
        // Restores the player model's main weapon and side planes and clears every animated
        // transform that the OnAnimate methods set.
        PlayerPlaneModel model = player_controller.s_instance.GetActivePlaneModel();
        model.ActivateMainWeapon();
        model.ActivateSidePlanes(true);
        player_controller.s_instance.SetAnimatedTransform(null);
        player_controller.s_instance.GetActivePlaneModel().SetSidePlanesAnimatedTransform(null, false);
        player_controller.s_instance.GetActivePlaneModel().SetSidePlanesAnimatedTransform(null, true);
    }

    /// <summary>
    /// Same as OnAnimatePlayer, but the slot 0 enemy drives the side plane with flag true instead
    /// of the player.
    /// </summary>
    public virtual void OnAnimateWingmanLeft()
    {
        if (m_spawned_attacker_list != null && m_spawned_attacker_list.Length != 0)
        {
            Respawn();
            if (m_spawned_attacker_list[0] != null)
                player_controller.s_instance.GetActivePlaneModel().SetSidePlanesAnimatedTransform(m_spawned_attacker_list[0].transform, true);
        }
    }

    /// <summary>
    /// Same as the left-wingman handler, but with flag false for the other side plane.
    /// </summary>
    public virtual void OnAnimateWingmanRight()
    {
        if (m_spawned_attacker_list != null && m_spawned_attacker_list.Length != 0)
        {
            Respawn();
            if (m_spawned_attacker_list[0] != null)
                player_controller.s_instance.GetActivePlaneModel().SetSidePlanesAnimatedTransform(m_spawned_attacker_list[0].transform, false);
        }
    }

    public virtual void SetShootsCount(object _shoots_cnt)
    {
        // The argument must be a boxed int; any other type throws InvalidCastException on the
        // unboxing cast.
        m_shoots_cnt = (int)_shoots_cnt;
    }

    public virtual IEnumerator HandleFollowCameraCR()
    {
        // Counts the camera stay time down to 1 s; SpawnedDestroyed keeps replacing lost enemies
        // only while it is above 1.5.
        while (m_follow_camera.follow_camera_stay_time > 1.0f)
        {
            m_follow_camera.follow_camera_stay_time -= Time.deltaTime;
            yield return null;
        }
    }

    public virtual IEnumerator SpawnAll()
    {
        if(s_level_part_spawning_hack)
            yield return null;

        // Child attacks get their alive counts reset to their remaining spawn counts before any of
        // them spawn.
        if (childs_attacks != null && childs_attacks.Length != 0)
            for (int ix = 0; ix < childs_attacks.Length; ix++)
                childs_attacks[ix].m_alive_cnt = childs_attacks[ix].m_attacker_cnt;

        m_rot_offset = Vector3.zero;
        m_dynamic_attach_anim_time = 0;
        m_alive_cnt = m_attacker_cnt;

        // With a follow camera, dynamic attach spawns the whole wave and then runs the stay-time
        // countdown. Otherwise it spawns one enemy and tracks elapsed clip time so that
        // replacements from SpawnedDestroyed join mid-clip.
        if(dynamic_attach)
        {
            if (m_attacker_cnt > 0 && anim_clip)
            {
                if (m_follow_camera)
                {
                    while (m_attacker_cnt > 0)
                    {
                        Respawn();
                        m_attacker_cnt--;
                        yield return new WaitForSeconds(spawn_delay);
                    }
                    StartCoroutine(HandleFollowCameraCR());
                }
                else
                {
                    Respawn();
                    m_attacker_cnt--;

                    yield return new WaitForSeconds(anim_start_delay);

                    float dynamic_anim_len = (anim_stop_time == 0 ? anim_clip.length : anim_stop_time) - anim_start_time;
                    while (m_dynamic_attach_anim_time < dynamic_anim_len)
                    {
                        m_dynamic_attach_anim_time += Time.deltaTime * anim_speed;
                        yield return null;
                    }
                    // After the clip's span has elapsed, dynamic attach stays off for this
                    // instance, so later waves spawn normally.
                    dynamic_attach = false;
                }
            }
        }
        else
        {
            // Normal waves spawn one attacker per spawn_delay until the remaining count reaches 0.
            while (m_attacker_cnt > 0)
            {
                Respawn();
                m_attacker_cnt--;
                yield return new WaitForSeconds(spawn_delay);
            }
        }
        yield break;
    }

    public virtual void OnPathDestroy()
    {
        // Flags the path so later spawns get it too, and tells every living spawned controller
        // now; it relies on the slot array that destroyable_path forces Start to allocate.
        if (destroyable_path)
        {
            m_path_destroyed = true;
            for (int ix = 0; ix < m_spawned_attacker_list.Length; ix++)
                if (m_spawned_attacker_list[ix])
                    m_spawned_attacker_list[ix].SetPathDestroyed();
        }
    }

    Trigger m_on_spawned_detroyed_trigger;
    public virtual void SetOnSpawnedDestroyedTrigger(Trigger _trigger)
    {
        m_on_spawned_detroyed_trigger = _trigger;
    }
    float m_destroyed_anim_time = 0;
    float m_destroyed_formation_time = 0;
    public virtual void SpawnedDestroyed(GameObject _sender, ai_controller_spline _ai_ctrl)
    {
        // Cleared first so the next spawn inherits a time only from the enemy just destroyed.
        m_destroyed_anim_time = 0;
        m_destroyed_formation_time = 0;

        if (UseSpawnedList())
        {
            for (int ix = 0; ix < m_spawned_attacker_list.Length; ix++)
            {
                // The slot is matched by the sender object; its clip time and, for camera or
                // dynamic attach, its formation time are kept so a replacement can continue from
                // there.
                if (m_spawned_attacker_list[ix] && m_spawned_attacker_list[ix].gameObject == _sender)
                {
                    Animation destroyed_anim = m_spawned_attacker_list[ix].animation;
                    if (destroyed_anim && destroyed_anim["anim_1"] != null)
                        m_destroyed_anim_time = destroyed_anim["anim_1"].time;
                    if (_ai_ctrl)
                        if (m_follow_camera || dynamic_attach)
                            m_destroyed_formation_time = _ai_ctrl.GetFormationTime();
                    m_spawned_attacker_list[ix] = null;
                    break;
                }
            }
        }


        // The kill is counted on the destroyed enemy's own info when available, otherwise on this
        // spawner's current info, and only for non-friends.
        if (_ai_ctrl && _ai_ctrl.GetEnemyInfo() && !true.Equals(_ai_ctrl.GetEnemyInfo().IsFriend()))
            _ai_ctrl.GetEnemyInfo().IncrementKilledCounter();
        else if (m_enemy_info && !true.Equals(m_enemy_info.IsFriend()))
            m_enemy_info.IncrementKilledCounter();

        // With dynamic attach, a loss is replaced while the camera stay time is above 1.5, or,
        // without a camera, while spawns remain.
        if (dynamic_attach)
        {
            if (m_follow_camera)
            {
                if (m_follow_camera.follow_camera_stay_time > 1.5f)
                    Respawn();
            }
            else if (m_attacker_cnt > 0)
            {
                Respawn();
                m_attacker_cnt--;
            }
        }
        m_alive_cnt--;
        if (m_alive_cnt == 0)
        {
            if(!m_enemy_info || !true.Equals(m_enemy_info.IsFriend()))
                BonusManager.s_instance.SpawnBonus(bonus_type, _sender.transform.position, false, false);
            // A wave of more than one airplane also records a formation kill when its last member
            // dies.
            if (attacker_count > 1 && m_enemy_info && m_enemy_info.IsAirplane())
                Stats.StatsEnemyKilled(eEnemyType.FORMATION);

        }

        // In survival, the next attack is requested once this wave and all active air enemies are
        // at or below the allowed survivor count.
        if (globals.IsSurvival() && GameplaySurvival.s_instance && m_alive_cnt <= GameplaySurvival.s_instance.airplanes_alive_for_next_attack)
        {
            if (globals.s_instance.GetEnemyTypeCount(eActiveEnemyType.AET_ENEMY_AIR) <= GameplaySurvival.s_instance.airplanes_alive_for_next_attack)
                GameplaySurvival.s_instance.AllAttackersDestroyed(this);
        }

        if(m_on_spawned_detroyed_trigger)
            m_on_spawned_detroyed_trigger.OnSpawnedDestroyed();
    }

    public virtual void SetAttackerCount(float _attacker_cnt)
    {
        m_attacker_cnt = (int)_attacker_cnt;
    }

    public virtual float GetTotalAttackTime()
    {
        float total_time = 0;
        // Estimated duration plus survival_next_attack_delay; for example, an 8 s clip at speed 2
        // with 1 s start delay, 0.5 s spawn delay and 3 remaining gives 4 + 1 + 1 = 6. The
        // dog-fight case subtracts 5 s.
        if (m_follow_camera)
            total_time = m_follow_camera.follow_camera_stay_time + m_follow_camera.follow_lerp_time * 1.5f + spawn_delay * (m_attacker_cnt - 1);
        else if (anim_clip && anim_speed != 0)
            total_time = anim_clip.length / anim_speed + anim_start_delay + spawn_delay * (m_attacker_cnt - 1);
        else if (dog_fight_type != eDogFightType.DFT_NONE && dog_fight_time != 0)
            total_time = dog_fight_time + spawn_delay * (m_attacker_cnt - 1) - 5.0f;
        total_time += survival_next_attack_delay;
        return total_time;
    }

    public virtual void SetNextSurvivalWeapon()
    {
        if (!m_enemy_info || !m_enemy_info.m_ai_controller_spline)
            return;
        // Asks the enemy's AI controller for the weapon after the current one; it affects only
        // future spawns.
        weapon_type = (EnemyWeaponType)m_enemy_info.m_ai_controller_spline.GetNextWeapon((int)weapon_type);
    }

    public virtual void SetParentEnemyInfo(EnemyInfo _enemy_info)
    {
        m_parent_enemy_info = _enemy_info;
    }


    public virtual AttackFormation GetAttackFormation()
    {
        return m_attack_formation;
    }

    public virtual void SetAttackFormation(AttackFormation _attack_formation)
    {
        m_attack_formation = _attack_formation;
    }

    public virtual void SurvivalInit()
    {
        // Recomputes the placement exactly as Start does, but clears the offset first so repeated
        // calls do not stack landscape offsets.
        m_anim_pos_offset = Vector3.zero;
        if (m_attack_formation)
        {
            Transform tr = m_attack_formation.GetPosTransform(0);
            if (tr)
            {
                if (use_animation_scene_root)
                    m_anim_pos_offset = tr.localPosition;
                else
                    spline_pos_trans = tr;
            }
        }
        else
        {
            foreach (Transform tr in transform)
            {
                if (spline_pos_trans)
                {
                    if (use_animation_scene_root)
                    {
                        m_anim_pos_offset = tr.localPosition;
                        break;
                    }
                }
                else
                {
                    spline_pos_trans = tr;
                    break;
                }
            }
            if (spline_pos_trans)
                m_pos_shift_tr = spline_pos_trans.TransformDirection(pos_shift);
        }

        if (PlatformUtils.IsLandscape())
            m_anim_pos_offset += wide_pos_offset;

        m_destroyed_anim_time = 0;
        m_destroyed_formation_time = 0;
        m_formation_spawned_ix = 0;

        // Slots and the inherited times are cleared so the next survival wave starts empty, and
        // child attacks get their shot counts back.
        if (UseSpawnedList())
        {
            for (int ix = 0; ix < m_spawned_attacker_list.Length; ix++)
                m_spawned_attacker_list[ix] = null;
        }

        if (childs_attacks != null && childs_attacks.Length != 0)
            for (int ix = 0; ix < childs_attacks.Length; ix++)
                childs_attacks[ix].SetShootsCount(childs_attacks[ix].shoots_cnt);
    }

    public virtual void OnStopAttack()
    {
        // Only spawned objects that are still active are told to stop attacking.
        if (UseSpawnedList())
        {
            for (int ix = 0; ix < m_spawned_attacker_list.Length; ix++)
                if (m_spawned_attacker_list[ix] && m_spawned_attacker_list[ix].active)
                    m_spawned_attacker_list[ix].SendMessage("OnStopAttack", null, SendMessageOptions.DontRequireReceiver);
        }
    }

}
