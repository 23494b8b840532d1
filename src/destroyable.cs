/*
 * Gives a scene object health, damage handling and a one-time destruction sequence. Damage arrives
 * through OnDamage, often by SendMessage, and lowers m_health. Once health reaches zero while the
 * object is destroyable and within the destroy distance ahead of the camera, OnDestroyMy runs and
 * is broadcast to the object's components and children. Destruction swaps materials or meshes,
 * notifies counters, spawners and registered listeners, spawns bonuses and explosions, then starts
 * coroutines that make the object physical, burn it out or deactivate it. OnSpawn resets the
 * per-life flags and restores the default materials that Awake cached, so Awake must run before
 * any reuse.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class destroyable : MonoBehaviour
{
    /// <summary>
    /// Each of these is put on the main renderer and on every renderer in mesh_renderer_list:
    /// material_hit briefly on each surviving hit, material_destroyed on destruction,
    /// material_burned when the burn-out ends, and material_spawn during the fade-in.
    /// </summary>
    public Material material_hit = null;
    public Material material_destroyed = null;
    public Material material_burned = null;
    public Material material_spawn = null;
    /// <summary>
    /// The main renderer's shared material is cached as the default in Awake and PrefabInit. Every
    /// material change made to it is copied to mesh_renderer_list.
    /// </summary>
    public Renderer mesh_renderer = null;
    public Renderer[] mesh_renderer_list = null;
    public Mesh mesh_destroyed = null;
    public Renderer shadow_renderer = null;
    /// <summary>
    /// Base health only. CalcHealth scales it and may pass it through DamageManager, so the live
    /// value is m_health.
    /// </summary>
    public float health = 100.0f;
    /// <summary>
    /// Starting values, copied into m_destroyable and m_vulnerable by Awake and OnSpawn. Runtime
    /// messages change only those copies.
    /// </summary>
    public bool is_destroyable = true;
    public bool is_vulnerable = true;
    public bool is_plane = false;
    /// <summary>
    /// These choose which parts MakePhysical turns into rigid bodies: the object itself, its direct
    /// child transforms, or the objects in physical_child_list.
    /// </summary>
    public bool physical_self = false;
    public bool physical_childs = false;
    /// <summary>
    /// When set and a SplineControllerEx is present, the spline speed vector scaled by
    /// physic_speed_ratio becomes the falling body's starting velocity.
    /// </summary>
    public bool physic_use_speed = false;
    public float physic_speed_ratio = 1.0f;
    /// <summary>
    /// Uses -up instead of forward as the torque axis, but only when the object itself becomes
    /// physical.
    /// </summary>
    public bool physic_forward_3ds = false;
    public float physic_fall_force = 0.0f;
    public float physic_torque_min = 0.0f;
    public float physic_torque_max = 0.0f;
    public float physic_explosion_force = 0.0f;
    public float physic_explosion_upwards = 0.0f;
    public float physic_mass = 1.0f;
    public bool physic_detach_joint = false;
    /// <summary>
    /// take_player_health hits the player at half strength on trigger contact.
    /// collision_take_health is applied to this object as ordinary damage.
    /// </summary>
    public float take_player_health = 0.0f;
    public float collision_take_health = 0.0f;
    public bool explode_on_player_pos = false;
    /// <summary>
    /// explosion plays on destruction and explosion_damage on each surviving hit. A set type other
    /// than NONE replaces either one with that set's ground explosion in Awake.
    /// </summary>
    public ExplosionBase explosion;
    public ExplosionBase explosion_damage;
    public eExplosionSetType explosion_type = eExplosionSetType.EXPLOSION_SET_NONE;
    public eExplosionSetType explosion_damage_type = eExplosionSetType.EXPLOSION_SET_NONE;
    public ExplosionBase explosion_spawn;
    /// <summary>
    /// Seconds that DoAlphaDecline takes to burn out the destroyed object; zero skips the burn-out.
    /// The tree and tent flags select different shader parameters.
    /// </summary>
    public float alpha_decline_time = 0.0f;
    public bool alpha_decline_tree = false;
    public bool alpha_decline_tent = false;
    /// <summary>
    /// Makes the cutoff follow lost health on every hit instead of flashing material_hit.
    /// </summary>
    public bool alpha_decline_by_damage = false;
    public eBonusType bonus_type = eBonusType.BONUS_NONE;
    public bool on_spawned_destroyed = false;
    /// <summary>
    /// Any of these flags makes destruction end in DoDestruct. The first flag set wins:
    /// whole-object deactivation, recursive deactivation, or disabling only the collider and this
    /// component.
    /// </summary>
    public bool deactivate_on_destroy = false;
    public bool deactivate_on_destroy_recursive = false;
    public bool deactivate_on_destroy_collider = false;
    /// <summary>
    /// Shared by all instances and rewritten at the start of each OnDamage call. It is true only
    /// while a super-damage hit bypasses the destroy distance.
    /// </summary>
    [System.NonSerialized]
    public static bool s_is_destroyable_special = false;
    /// <summary>
    /// Objects that receive the same damage amount by SendMessage after this object has handled a
    /// hit it survives.
    /// </summary>
    public GameObject[] reflect_damage_list = null;
    /// <summary>
    /// Targets of OnPathDestroy, sent when this object is destroyed or when it receives
    /// OnPathDestroy itself.
    /// </summary>
    public GameObject[] on_path_destroy = null;
    public GameObject[] physical_child_list = null;
    public bool physical_childs_detach = false;
    public eEnemyType enemy_type = eEnemyType.NONE;
    public destroyed_counter2 notify_destroyed_counter = null;
    /// <summary>
    /// Seconds of undestroyable protection started by OnEnable; zero turns it off.
    /// </summary>
    public float undestroyable_time = 0.0f;
    /// <summary>
    /// The tint that the default branch of DoAlphaDecline lerps toward.
    /// </summary>
    [System.NonSerialized]
    public static Color s_color_destroyed = new Color(0.1254902f, 0.1254902f, 0.1254902f, 1.0f);
    /// <summary>
    /// When set, Awake allocates a five-slot list that AddToNotifyOnDestroyList fills. Otherwise
    /// registrations are ignored.
    /// </summary>
    public bool register_to_enemies = true;
    /// <summary>
    /// The default material taken from mesh_renderer. SetDefaultMaterial and OnDisable write it
    /// back.
    /// </summary>
    Material m_shared_material = null;
    /// <summary>
    /// Set once per life by OnDestroyMy and cleared by OnSpawn. It blocks further damage and a
    /// second destruction.
    /// </summary>
    bool m_destroyed = false;
    Transform m_transform;
    SplineControllerEx m_spline_controller_ex;
    ai_controller_spline m_ai_controller_spline;
    /// <summary>
    /// Limits MakePhysical to one run per life; OnSpawn clears it.
    /// </summary>
    bool m_is_physical = false;
    attack_spline m_spawner;
    /// <summary>
    /// m_vulnerable gates all damage. m_destroyable gates only the change to destroyed, so an
    /// undestroyable object still loses health and flashes.
    /// </summary>
    bool m_vulnerable = true;
    bool m_destroyable = true;
    float m_start_health;
    float m_health;
    /// <summary>
    /// True while the hit flash shows. It blocks new flashes and damage explosions until the
    /// default material is restored.
    /// </summary>
    bool m_inside_material_change = false;
    /// <summary>
    /// True during DoAlphaFadeIn. Damage and player contact are ignored meanwhile.
    /// </summary>
    bool m_inside_spawn_material_change = false;
    /// <summary>
    /// Distance ahead of the camera along z within which lethal damage destroys the object. Start
    /// sets it to 150 or 600, plus a landscape offset.
    /// </summary>
    float m_destroy_dist = 300.0f;
    bool m_inside_undestroyable_coroutine = false;
    Material m_shared_shadow_material = null;
    GameObject[] m_notify_on_destroy_list = null;
    FallingPartRoots m_falling_part_roots = null;
    /// <summary>
    /// Restored by OnSpawn, because MakePhysical may move a falling plane to another layer.
    /// </summary>
    int m_orig_layer = 1;
    
    virtual public void Awake()
    {
        // Falls back to this object's MeshRenderer only when neither a renderer nor a renderer
        // list was assigned.
        if( mesh_renderer == null )
            if( mesh_renderer_list == null || mesh_renderer_list.Length == 0 )
                mesh_renderer = (MeshRenderer)GetComponent( typeof(MeshRenderer) );
        
        if( mesh_renderer != null )
            m_shared_material = mesh_renderer.sharedMaterial;
        
        if( shadow_renderer )
            m_shared_shadow_material = shadow_renderer.sharedMaterial;
        
        m_destroyed = false;
        m_transform = transform;
        m_spline_controller_ex = (SplineControllerEx) GetComponent(typeof(SplineControllerEx));
        m_ai_controller_spline = (ai_controller_spline) GetComponent(typeof(ai_controller_spline));
        m_is_physical = false;
        CalcHealth();
        m_vulnerable = is_vulnerable;
        m_destroyable = is_destroyable;

        // Each prefab reference is replaced with an instance from ExplosionBase. The set-type
        // checks below may then overwrite those instances.
        explosion = ExplosionBase.CreatePrefabInstance( explosion );
        explosion_damage = ExplosionBase.CreatePrefabInstance( explosion_damage );
        explosion_spawn = ExplosionBase.CreatePrefabInstance( explosion_spawn );
        
        if( explosion_type != eExplosionSetType.EXPLOSION_SET_NONE )
            explosion = ExplosionSetList.GetExplosionSet( explosion_type ).explosion_ground;

        if( explosion_damage_type != eExplosionSetType.EXPLOSION_SET_NONE )
            explosion_damage = ExplosionSetList.GetExplosionSet( explosion_damage_type ).explosion_ground;
        
        if( register_to_enemies )
            m_notify_on_destroy_list = new GameObject[5];
        
        // FallingPartRoots is initialised with the set for explosion_type even when that type is
        // NONE.
        m_falling_part_roots = (FallingPartRoots) GetComponent(typeof(FallingPartRoots));
        if( m_falling_part_roots )
            m_falling_part_roots.Init(this, ExplosionSetList.GetExplosionSet(explosion_type) );
        
        m_orig_layer = gameObject.layer;
    }
    
    /// <summary>
    /// Tidies renderer assignments. When mesh_renderer is unset, it takes the first non-null list
    /// entry and clears that slot, then compacts the list so later loops meet no nulls. Example:
    /// list [null, A, B] gives mesh_renderer A and list [B].
    /// </summary>
    virtual public void PrefabInit()
    {
        if( mesh_renderer == null )
        {
            if( mesh_renderer_list != null && mesh_renderer_list.Length != 0 )
            {
                for(int i = 0; i < mesh_renderer_list.Length; i++)
                {
                    if( mesh_renderer_list[i] != null )
                    {
                        mesh_renderer = mesh_renderer_list[i];
                        mesh_renderer_list[i] = null;
                        break;
                    }
                }
            }
            else
            {
                mesh_renderer = (MeshRenderer)GetComponent( typeof(MeshRenderer) );
            }
        }
        
        if( mesh_renderer_list != null && mesh_renderer_list.Length != 0 )
        {
            bool has_none = false;
            for(int i = 0; i < mesh_renderer_list.Length; i++)
            {
                if( mesh_renderer_list[i] == null )
                {
                    has_none = true;
                    break;
                }
            }
            
            if( has_none )
            {
                // Entries are cast to MeshRenderer, so each list entry must be one at this point.
                System.Collections.Generic.List< MeshRenderer > new_list = new System.Collections.Generic.List< MeshRenderer >();
                
                for(int i = 0; i < mesh_renderer_list.Length; i++)
                    if( mesh_renderer_list[i] != null )
                        new_list.Add( (MeshRenderer)mesh_renderer_list[i] );
                
                mesh_renderer_list = new_list.ToArray();
            }
        }
        
        if( mesh_renderer != null )
            m_shared_material = mesh_renderer.sharedMaterial;
    }
    
    virtual public void Start()
    {
        // Planes get the shorter destroy distance; in landscape the camera's z offset is added on
        // top.
        m_destroy_dist = (is_plane) ? 150 : 600;
        m_destroy_dist += (!PlatformUtils.IsLandscape()) ? 0 : camera_movement.s_landscape_z_offset;
    }
    
    virtual public void OnSetMaxDestroyDist()
    {
        // Large enough to lift the distance limit in practice. It is applied after a protection
        // timer longer than two seconds.
        m_destroy_dist = 10000.0f;
    }
    
    // function can be sent message
    virtual public void OnDamage(float damage)
    {
        // Ignored after destruction, while invulnerable, or during the spawn fade-in.
        if( m_destroyed || !m_vulnerable || m_inside_spawn_material_change )
            return;
        
        s_is_destroyable_special = false;
        // Super damage applies only to spline-driven objects that are not following the camera and
        // are not dynamically attached.
        if( PlayerSpecialWeapon.IsSuperDamage() && m_spline_controller_ex && !m_spline_controller_ex.IsFollowingCamera() )
        {
            s_is_destroyable_special = true;
            if( m_ai_controller_spline )
                if( m_ai_controller_spline.IsDynamicAttach() ) // not protect in attached state!!!
                    s_is_destroyable_special = false;
        }
        
        if( s_is_destroyable_special )
        {
            // The amount is fixed whatever damage arrives. Example: m_health 150 drops to 50 and
            // the object survives the special hit.
            damage = 100.0f;
            m_destroyable = true;
        }
        
        // Health can go below zero. It is clamped to zero only when destruction happens.
        m_health -= damage;
        
        if( m_health <= 0 && m_destroyable )
        {
            // Lethal damage destroys only within the destroy distance or on a special hit.
            // Otherwise the survivor effects below still run. Example: camera z 100, distance 600,
            // object z 800 stays alive.
            if( camera_movement.s_camera_pos.z + m_destroy_dist > m_transform.position.z || s_is_destroyable_special )
            {
                m_health = 0;
                // OnDestroyMy runs here directly and again through the broadcast to this object
                // and its children. The m_destroyed guard makes the second call on this component
                // do nothing.
                OnDestroyMy();
                BroadcastMessage("OnDestroyMy", null, SendMessageOptions.DontRequireReceiver);
                return;
            }
        }
        
        if( explosion_damage && !m_inside_material_change )
            explosion_damage.OnExplosion( (explode_on_player_pos) ? player_controller.s_player_pos : m_transform.position );
        
        // Small falling parts begin to drop once health is below 90 percent of its starting value.
        if( !m_inside_material_change && m_falling_part_roots && m_spline_controller_ex && m_falling_part_roots.HasSmallParts() )
            if( m_health < m_start_health * 0.9f )
                m_falling_part_roots.OnDamageFallingParts(  m_spline_controller_ex.GetSpeedVector(),  FallingDamageType.FDT_DAMAGE );
        
        if( !alpha_decline_by_damage && material_hit && mesh_renderer && !m_inside_material_change )
        {
            StartCoroutine( ChangeHitMaterial() );
            // Hit sound and particle are skipped at graphic quality 0.
            if( gui_settings.s_graphic_quality != 0 )
            {
                ExplosionSetList.s_instance.PlayHitSound();
                ExplosionSetList.s_instance.PlayHitParticle( m_transform );
            }
        }
        
        if( alpha_decline_by_damage )
            AlphaDeclineByDamage(damage);
        
        if( reflect_damage_list.Length != 0 )
        {                                                   // do reflect damage
            foreach (GameObject go in reflect_damage_list)
                go.SendMessage("OnDamage", damage, SendMessageOptions.DontRequireReceiver);
        }
    }
    
    // function can be sent message
    virtual public void OnSpawn()
    {
        // Resets every per-life flag so a pooled instance behaves like a new one. Materials come
        // back from the values cached in Awake.
        m_vulnerable = is_vulnerable;
        m_destroyable = is_destroyable;
        CalcHealth();
        m_destroyed = false;
        m_is_physical = false;
        m_inside_material_change = false;
        m_inside_spawn_material_change = false;
        SetDefaultMaterial();
        SetDefaultShadowMaterial();
        if( explosion_spawn )
            explosion_spawn.gameObject.SetActiveRecursively( false ); // deactivate by recursive for shadows
        gameObject.layer = m_orig_layer;
    }
    
    virtual public void PlayEnterEffect(eAppearEffect _enter_effect)
    {
        // Only AE_ALPHA_FADE is handled, with a three-second fade; other effects do nothing.
        switch( _enter_effect )
        {
        case eAppearEffect.AE_ALPHA_FADE:           // free alpha cutoff material
            if( material_spawn )
                StartCoroutine( DoAlphaFadeIn(3.0f) );
            break;
        }
    }
    
    virtual public void SetSpawner(attack_spline _spawner)
    {
        m_spawner = _spawner;
    }
    
    /// <summary>
    /// Shows material_hit for 0.05 seconds, then restores the default. It skips the restore if the
    /// object was destroyed meanwhile, so the material set by OnDestroyMy stays.
    /// </summary>
    virtual public IEnumerator ChangeHitMaterial()
    {
        m_inside_material_change = true;
        
        mesh_renderer.sharedMaterial = material_hit;
        if( mesh_renderer_list.Length != 0 )
        {
            for(int i = 0; i < mesh_renderer_list.Length; i++)
                mesh_renderer_list[i].sharedMaterial = material_hit;
        }
        
        yield return new WaitForSeconds( 0.05f );
        
        if( !m_destroyed )
            SetDefaultMaterial();
    }
    
    virtual public void ResetChangedDefaultMaterial()
    {
        // Ends a running hit flash early. The coroutine's own restore later finds the default
        // already in place.
        if( m_inside_material_change )
            SetDefaultMaterial();
    }
    
    virtual public void SetDefaultMaterial()
    {
        if( !mesh_renderer )
            return;
        
        mesh_renderer.sharedMaterial = m_shared_material;
        if( mesh_renderer_list.Length != 0 )
        {
            for(int i = 0; i < mesh_renderer_list.Length; i++)
                mesh_renderer_list[i].sharedMaterial = m_shared_material;
        }
        
        // Clearing this flag is what lets hit flashes and damage explosions happen again.
        m_inside_material_change = false;
    }
    
    virtual public void SetDefaultShadowMaterial()
    {
        if( shadow_renderer )
            shadow_renderer.sharedMaterial = m_shared_shadow_material;
    }
    
    // function can be sent message
    virtual public void OnPlayerTriggerEnter()
    {
        if( m_destroyed || m_inside_spawn_material_change )
            return;
        
        if( take_player_health != 0 )
            player_controller.s_instance.OnDamage( take_player_health * 0.5f );  // temp damage due to positional problems
        
        if( collision_take_health != 0 )
            OnDamage( collision_take_health );
    }
    
    // function can be sent message
    virtual public void OnPathDestroy()
    {
        // Passes the message along the chain, then makes this object physical. SendMessage here
        // uses the default option, which expects a receiver on each target.
        foreach (GameObject go in on_path_destroy)
            go.SendMessage("OnPathDestroy");

        StartCoroutine( MakePhysical() );
    }
    
    /// <summary>
    /// Turns the object into falling rigid bodies once per life. It handles the object itself, then
    /// its direct children, then physical_child_list, and the list only once destroyed. One frame
    /// passes after each child so the work spreads over frames.
    /// </summary>
    virtual public IEnumerator MakePhysical()
    {
        if( m_is_physical )
            yield break;
        
        // minimum one valid mechanism specified
        if( physical_child_list.Length == 0 && !physical_self && !physical_childs )
            yield break;
        
        m_last_explosion_volumetric = null;
        m_is_physical = true;
        
        Rigidbody rigidbody = null;
        bool is_detached = false;
        
        if( physical_self )
        {
            if( is_plane )
            {
                // A shared countdown in globals decides which planes fall. With FFT_AUTO, only the
                // plane that brings the count to zero falls and asks its controller for a delayed
                // destroy. That plane reloads the count from the frequency, jittered by -1 or 0
                // when the frequency is above 1. Example: frequency 3 reloads 2 or 3. FFT_ALWAYS
                // always falls and resets the count; FFT_NEVER stops here.
                eFallFrequencyType fall_freq = ( (!m_ai_controller_spline) ? eFallFrequencyType.FFT_AUTO : m_ai_controller_spline.GetFallFrequencyType() );
                if( fall_freq == eFallFrequencyType.FFT_AUTO )
                {
                    globals.s_plane_fall_down_cnt--;
                    if( globals.s_plane_fall_down_cnt == 0 )
                    {
                        if( globals.s_plane_fall_down_freq > 1 )
                            globals.s_plane_fall_down_cnt = globals.s_plane_fall_down_freq + Random.Range(-1, 1);
                        else
                            globals.s_plane_fall_down_cnt = globals.s_plane_fall_down_freq;
                        
                        if( m_ai_controller_spline )
                            m_ai_controller_spline.SetDelayedDestroy();
                    }
                    else
                        yield break;
                }
                else if( fall_freq == eFallFrequencyType.FFT_ALWAYS )
                    globals.s_plane_fall_down_cnt = globals.s_plane_fall_down_freq;
                else if( fall_freq == eFallFrequencyType.FFT_NEVER )
                    yield break;
                
                // FALL DOWN PLANE CONTROLLER
                gameObject.layer = 30;
                
                // The falling plane gets a kinematic body without gravity, so scripts rather than
                // physics keep driving its motion.
                rigidbody = GetComponent(typeof(Rigidbody)) as Rigidbody;
                if( !rigidbody )
                    rigidbody = gameObject.AddComponent( typeof(Rigidbody) ) as Rigidbody; 
                
                rigidbody.isKinematic = true;
                rigidbody.useGravity = false;
                rigidbody.interpolation = RigidbodyInterpolation.None;
                
                yield break;
            }
            
            if( physic_use_speed && m_spline_controller_ex )    // me moves by spline please do last destruct iteration
            {
                // Hands the last spline step to the spline controller and records the detach, so
                // the child-list pass does not repeat it.
                m_spline_controller_ex.DoDestructPhysical();
                is_detached = true;
            }
            
            if( physical_childs_detach )
                m_transform.parent = null;
            
            if( physic_detach_joint )
            {
                Joint joint = (Joint) m_transform.GetComponent( typeof(Joint) );
                if( joint )
                {
                    // Break limits of zero make the joint break on the next physics step.
                    joint.breakForce = 0;
                    joint.breakTorque = 0;
                }
            }
            
            if( physic_use_speed && m_spline_controller_ex )    // me moves by spline please do last destruct iteration
                m_transform.position += m_spline_controller_ex.GetSpeedVector() * (0.9f * physic_speed_ratio * Time.deltaTime);
            
            rigidbody = GetComponent(typeof(Rigidbody)) as Rigidbody;
            if( !rigidbody )
                rigidbody = gameObject.AddComponent( typeof(Rigidbody) ) as Rigidbody; 
            
            rigidbody.isKinematic = false;
            rigidbody.useGravity = true;
            rigidbody.interpolation = RigidbodyInterpolation.Interpolate;
            
            Vector3 torque = (physic_forward_3ds) ? -m_transform.up : m_transform.forward;
            if( physic_torque_max != 0 )
                rigidbody.AddTorque( torque * Random.Range(physic_torque_min, physic_torque_max), ForceMode.Acceleration );
            
            if( physic_use_speed && m_spline_controller_ex )
            {
                // Velocity continues the spline motion, scaled, with physic_fall_force pushing
                // down. Rotation speed is turned from degrees into radians for the torque.
                rigidbody.velocity = m_spline_controller_ex.GetSpeedVector() * physic_speed_ratio - Vector3.up * physic_fall_force;
                rigidbody.AddRelativeTorque( m_spline_controller_ex.GetRotationSpeed() * Mathf.Deg2Rad, ForceMode.VelocityChange );
            }
            
            if( physic_explosion_force != 0 )
                if( m_destroyed )                       // forced destroy
                    rigidbody.AddExplosionForce( physic_explosion_force, m_transform.position, 0, physic_explosion_upwards );
            
            if( m_last_explosion_volumetric )           // last explosion volumetric
                rigidbody.AddExplosionForce( 250.0f, m_last_explosion_volumetric.transform.position, 0, physic_explosion_upwards * 2.0f );
        }
        
        if( physical_childs )                       // childs
        {
            // Direct children only, with one frame after each.
            foreach(Transform child in m_transform)
            {
                rigidbody = child.rigidbody;
                if( !rigidbody )
                    rigidbody = child.gameObject.AddComponent( typeof(Rigidbody) ) as Rigidbody; 
                
                rigidbody.isKinematic = false;
                rigidbody.useGravity = true;
                rigidbody.interpolation = RigidbodyInterpolation.Interpolate;
                
                if( physic_torque_max != 0 )
                    rigidbody.AddTorque( m_transform.forward * Random.Range(physic_torque_min, physic_torque_max), ForceMode.Acceleration );
                
                if( physic_explosion_force != 0 )
                    rigidbody.AddExplosionForce( physic_explosion_force, m_transform.position, 0, physic_explosion_upwards );
                
                yield return null;
            }
        }
        
        Vector3 speed_vecor = Vector3.zero;
        if( physic_use_speed && m_spline_controller_ex && physical_child_list.Length != 0 )
        {
            if( !is_detached )
            {
                m_spline_controller_ex.DoDestructPhysical();
                is_detached = true;
            }
            
            // Children in physical_child_list take the spline speed's magnitude along the parent's
            // forward axis, not the raw speed vector.
            speed_vecor = m_spline_controller_ex.GetSpeedVector().magnitude * m_transform.forward * physic_speed_ratio - Vector3.up * physic_fall_force;
        }
        
        // The list breaks apart only once the object is destroyed. A path destroy on a live object
        // leaves the list intact.
        if( m_destroyed )
        {
            for(int i = 0; i < physical_child_list.Length; i++) // destroyed state
            {
                GameObject child = physical_child_list[i];
                if( physical_childs_detach )
                    child.transform.parent = null;
                
                // Colliders are switched on here, so these parts collide only once they fall.
                if( child.collider )
                    child.collider.enabled = true;
                
                if( physic_detach_joint )
                {
                    Joint joint = (Joint) child.GetComponent( typeof(Joint) );
                    if( joint )
                    {
                        joint.breakForce = 0;
                        joint.breakTorque = 0;
                    }
                }
                
                rigidbody = child.rigidbody;
                if( !rigidbody )
                    rigidbody = child.AddComponent( typeof(Rigidbody) ) as Rigidbody; 
                    
                rigidbody.isKinematic = false;
                rigidbody.useGravity = true;
                rigidbody.interpolation = RigidbodyInterpolation.Interpolate;
                
                if( physic_torque_max != 0 )
                    rigidbody.AddTorque( m_transform.forward * Random.Range(physic_torque_min, physic_torque_max), ForceMode.Acceleration );
                
                if( physic_use_speed )
                    rigidbody.AddForce( speed_vecor, ForceMode.VelocityChange );
                
                if( physic_explosion_force != 0 )
                    rigidbody.AddExplosionForce( physic_explosion_force, m_transform.position, 0, physic_explosion_upwards );
                
                yield return null;
            }
        }
    }
    
    // function can be sent message
    virtual public void OnForcedDestroy()
    {
        // Clears the protections first so that the guards in OnDestroyMy pass. The broadcast also
        // reaches children.
        m_health = 0;
        m_vulnerable = true;
        m_destroyable = true;
        OnDestroyMy();
        BroadcastMessage("OnDestroyMy", null, SendMessageOptions.DontRequireReceiver);
    }
    
    // function can be sent message
    virtual public void OnForcedDestroyOnlyMe()
    {
        print("OnForcedDestroyOnlyMe()");
        
        // Same as OnForcedDestroy, but SendMessage limits the second call to this object's
        // components and leaves children alone.
        m_health = 0;
        m_vulnerable = true;
        m_destroyable = true;
        OnDestroyMy();
        SendMessage("OnDestroyMy", null, SendMessageOptions.DontRequireReceiver);
    }
    
    // function can be sent message only from this script
    virtual public void OnDestroyMy()
    {
        if( m_destroyed || !m_vulnerable || !m_destroyable )
            return;
        
        m_destroyed = true;
        m_inside_undestroyable_coroutine = false;
        
        if( enemy_type != eEnemyType.NONE )
        {
            Stats.StatsEnemyKilled( enemy_type );
            // Turrets add 10 score on top of the kill statistic.
            if( enemy_type == eEnemyType.TURRET )
                player_controller.s_instance.OnAddScore( 10 );
        }
        
        if( on_path_destroy.Length != 0 )
        {
            foreach (GameObject go in on_path_destroy)
                go.SendMessage("OnPathDestroy");
        }
        
        if( notify_destroyed_counter )
            notify_destroyed_counter.OnObjectDestroyed();
        
        if( m_notify_on_destroy_list != null )
        {
            for(int i = 0; i < m_notify_on_destroy_list.Length; i++)
                if( m_notify_on_destroy_list[i] )
                    m_notify_on_destroy_list[i].SendMessage( "NotifyOnDestroy", this, SendMessageOptions.DontRequireReceiver );
        }
        
        if( mesh_renderer ) // replace mesh with other
        {
            if( material_destroyed ) // replace material with destroy
            {
                mesh_renderer.sharedMaterial = material_destroyed;
                if( mesh_renderer_list.Length != 0 )
                {
                    for(int i = 0; i < mesh_renderer_list.Length; i++)
                        mesh_renderer_list[i].sharedMaterial = material_destroyed;
                }
            }
            else if( m_inside_material_change ) // if default is changed
                    SetDefaultMaterial();
                    
            if( mesh_destroyed )
            {
                // The MeshFilter is looked up on the renderer's object, which can differ from this
                // one.
                MeshFilter mesh_filter = (MeshFilter) mesh_renderer.gameObject.GetComponent( typeof(MeshFilter) );
                if( mesh_filter )
                    mesh_filter.mesh = mesh_destroyed;
            }
            
            if( alpha_decline_time != 0 )
                StartCoroutine( DoAlphaDecline() );
        }
        
        if( bonus_type != eBonusType.BONUS_NONE )
            BonusManager.s_instance.SpawnBonus( bonus_type, m_transform.position, false, false );
        
        if( on_spawned_destroyed && m_spawner )
            m_spawner.SpawnedDestroyed(gameObject, m_ai_controller_spline);
        
        // With a burn-out the deactivation waits: DoAlphaDecline starts DoDestruct when it ends,
        // and MakePhysical runs directly meanwhile.
        if( ( deactivate_on_destroy || deactivate_on_destroy_recursive || deactivate_on_destroy_collider ) && alpha_decline_time == 0 )
            StartCoroutine( DoDestruct() );
        else
            StartCoroutine( MakePhysical() );
        
        // OnDestroyFallingParts runs first and returns true only when its parts made their own
        // ground explosion. In that case the regular explosion is skipped.
        if( !OnDestroyFallingParts() && explosion )
            explosion.OnExplosion( (explode_on_player_pos) ? player_controller.s_player_pos : m_transform.position, m_transform.rotation );
    }
    
    virtual public IEnumerator DoDestruct()
    {
        // Deactivation waits until MakePhysical finishes, including its per-child frames. If the
        // object is already physical, MakePhysical returns at once.
        yield return StartCoroutine( MakePhysical() );
        
        if( deactivate_on_destroy )
            gameObject.active = false;
        else if( deactivate_on_destroy_recursive )
            gameObject.SetActiveRecursively( false );
        else if( deactivate_on_destroy_collider )
        {
            if( gameObject.collider )
                gameObject.collider.enabled = false;
            enabled = false;
        }
    }
    
    /// <summary>
    /// The latest volumetric explosion reported to a spline-driven or tent object. DoAlphaDecline
    /// reads it to place the fire centre.
    /// </summary>
    ExplosionVolumetric m_last_explosion_volumetric = null;
    
    virtual public void OnSetExplosion(ExplosionVolumetric _expl_volumetric)
    {
        // Spline-driven and tent objects only record the explosion. Others with a Rigidbody are
        // pushed at once with force 100 and a radius four times the explosion's.
        if( physic_use_speed || alpha_decline_tent )
        {
            m_last_explosion_volumetric = _expl_volumetric;
            return;
        }
        
        Rigidbody rigidbody = this.rigidbody;
        if( rigidbody )
            rigidbody.AddExplosionForce( 100.0f, _expl_volumetric.transform.position, _expl_volumetric.explosion_radius * 4.0f, physic_explosion_upwards * 2.0f );
    }
    
    virtual public void OnSetExplosion2(ExplosionVolumetric _expl_volumetric)
    {
        OnSetExplosion(_expl_volumetric);
    }
    
    virtual public void AlphaDeclineByDamage(float _damage)
    {
        // Reading mesh_renderer.material gives this renderer its own material instance. That
        // instance is then shared with the list renderers.
        if( RenderSettingsMy.GetFreezeShader() && mesh_renderer.material.shader != RenderSettingsMy.GetFreezeShader() )
        {
            mesh_renderer.material.shader = RenderSettingsMy.GetFreezeShader();
            mesh_renderer.material.SetFloat("_Cutoff", 0);
        }
        
        // Cutoff grows with the square of the fraction of health lost. Example: health 40 of 100
        // gives 0.6 lost and a cutoff of 0.36.
        float alpha_delta = Mathf.Clamp01(1.0f - m_health / m_start_health);
        alpha_delta *= alpha_delta;
        mesh_renderer.material.SetFloat("_Cutoff", Mathf.Min(1.0f, alpha_delta));
        
        if( mesh_renderer_list.Length != 0 )
        {
            foreach( Renderer renderer in mesh_renderer_list )
                renderer.sharedMaterial = mesh_renderer.material;
        }
    }
    
    virtual public IEnumerator DoAlphaDecline()
    {
        // With the tree flag the countdown starts at 70 percent, while state still divides by the
        // full time. Example: 2 s gives a 1.4 s countdown and a first state near 0.3.
        float alpha_delta = alpha_decline_time;
        if( alpha_decline_tree )
            alpha_delta *= 0.7f;
        float state = 0;
        // The fire-centre offset is read from the shared material before any per-renderer instance
        // is made.
        bool is_fire_center_offset = mesh_renderer.sharedMaterial.HasProperty("_Fire_Center_Offset");
        Vector4 fire_center_offset = Vector4.zero;
        if( is_fire_center_offset )
            fire_center_offset = mesh_renderer.sharedMaterial.GetVector("_Fire_Center_Offset");
        
        if( alpha_decline_tent && m_last_explosion_volumetric )
            mesh_renderer.material.SetVector( "_Fire_Center", m_last_explosion_volumetric.transform.position );
        
        // The loop ends because Mathf.Max clamps the countdown to exactly zero.
        while( alpha_delta != 0 )
        {
            alpha_delta = Mathf.Max( 0, alpha_delta - Time.deltaTime );
            state = 1.0f - alpha_delta / alpha_decline_time;
            
            mesh_renderer.material.SetFloat("_Cutoff", state);
            
            if( is_fire_center_offset )
                mesh_renderer.material.SetVector( "_Fire_Center", m_transform.TransformPoint(fire_center_offset) );
            else if( alpha_decline_tree )
                mesh_renderer.material.SetFloat("_Fire_Cutoff", Mathf.Clamp((state - 0.2f) * 1.1f, 0, 1));
            else if( alpha_decline_tent )
                mesh_renderer.material.SetFloat("_Fire_Offset", state * 1000.0f);
            else
            {
                // Fire cutoff lags the main cutoff: state 0.1 gives 0 and state 0.6 gives 0.55.
                // The colour reaches the destroyed tint at state 0.5, since Lerp clamps its
                // factor.
                mesh_renderer.material.SetFloat("_Fire_Cutoff", Mathf.Clamp((state - 0.1f) * 1.1f, 0, 1));
                mesh_renderer.material.color = Color.Lerp( Color.white, s_color_destroyed, state * 2.0f );
            }
            
            if( mesh_renderer_list.Length != 0 )
            {
                for(int i = 0; i < mesh_renderer_list.Length; i++)
                    mesh_renderer_list[i].sharedMaterial = mesh_renderer.material;
            }
            
            yield return null;
        }
        
        if( material_burned )
        {
            mesh_renderer.sharedMaterial = material_burned;
            if( mesh_renderer_list.Length != 0 )
            {
                for(int i = 0; i < mesh_renderer_list.Length; i++)
                    mesh_renderer_list[i].sharedMaterial = material_burned;
            }
        }
        
        // Deactivation happens here, after the burn-out, because OnDestroyMy put it off.
        if( deactivate_on_destroy || deactivate_on_destroy_recursive || deactivate_on_destroy_collider )
             StartCoroutine( DoDestruct() );
    }
    
    /// <summary>
    /// Runs the burn-out in reverse over _fadein_time. Cutoff falls from 1 to 0 while the shadow's
    /// alpha rises to its default, and damage is blocked throughout.
    /// </summary>
    virtual public IEnumerator DoAlphaFadeIn( float _fadein_time )
    {
        if( material_spawn )
        {
            float alpha_delta = _fadein_time;
            float state = 0;
            
            m_inside_spawn_material_change = true;
            
            mesh_renderer.sharedMaterial = material_spawn;
            if( mesh_renderer_list.Length != 0 )
            {
                for(int i = 0; i < mesh_renderer_list.Length; i++)
                    mesh_renderer_list[i].sharedMaterial = material_spawn;
            }
            
            if( explosion_spawn )
            {
                explosion_spawn.gameObject.SetActiveRecursively( true ); // activate with shadows
                explosion_spawn.OnExplosionSelf();
            }
            
            while( alpha_delta != 0 )
            {
                alpha_delta = Mathf.Max( 0, alpha_delta - Time.deltaTime );
                state = alpha_delta / _fadein_time;
                
                mesh_renderer.material.SetFloat("_Cutoff", state);
                
                mesh_renderer.material.SetFloat("_Fire_Cutoff", Mathf.Clamp((state - 0.1f) * 1.1f, 0, 1));
                
                if( mesh_renderer_list.Length != 0 )
                {
                    for(int i = 0; i < mesh_renderer_list.Length; i++)
                        mesh_renderer_list[i].sharedMaterial = mesh_renderer.material;
                }
                
                if( shadow_renderer )
                {
                    // Example: state 0.25 with a default shadow alpha of 0.8 gives 0.6.
                    float alpha = (1.0f - state) * m_shared_shadow_material.color.a;
                    Color temp_color = shadow_renderer.material.color;
                    temp_color.a = alpha;
                    shadow_renderer.material.color = temp_color;
                }
                
                yield return null;
            }
            
            SetDefaultMaterial();
            SetDefaultShadowMaterial();
            if( explosion_spawn )
                explosion_spawn.gameObject.SetActiveRecursively( false ); // deactivate by recursive for shadows
            m_inside_spawn_material_change = false;
        }
    }

    virtual public void CalcHealth()
    {
        SetHealthMultiplyer(1.0f);
    }

    virtual public void SetHealthMultiplyer(float _health_mp)
    {
        // Layer 10 uses the raw scaled health. Every other layer goes through
        // DamageManager.CalcEnemyHealth.
        if( gameObject.layer == 10 )   // also player can be enemy check is needed
            m_health = health * _health_mp;
        else
            m_health = DamageManager.CalcEnemyHealth(health * _health_mp);
        
        m_start_health = m_health;
    }
    
    virtual public void SetProlongHealthMultiplyer(float _health_mp)
    {                               // called many times, do not undo by CalcHealth();
        // Scaled against the starting value, so repeated calls do not compound. Example: 0.5
        // applied twice still leaves half.
        m_health = _health_mp * m_start_health;
    }
    
    // function can be sent message
    virtual public void OnSetVulnerable()
    {
        m_vulnerable = true;
    }
    
    // function can be sent message
    virtual public void OnSetInvulnerable()
    {
        m_vulnerable = false;
    }
    
    // function can be sent message
    virtual public void OnSetDestroyable()
    {
        m_destroyable = true;
    }
    
    // function can be sent message
    virtual public void OnSetUndestroyable()
    {
        // Damage is still taken while undestroyable; only the change to destroyed is blocked.
        m_destroyable = false;
    }
    
    virtual public void OnEnable()
    {
        // Restarts the protection each time the object is enabled. The flag is cleared first so
        // the coroutine's re-entry guard does not skip it.
        if( undestroyable_time != 0 )
        {
            m_inside_undestroyable_coroutine = false;
            WaitUndestroyableTimeDefault();
        }
    }
    
    virtual public void OnDisable()
    {
        m_inside_undestroyable_coroutine = false;
        
        // An unfinished hit flash would otherwise leave material_hit showing after re-enable. The
        // restore skips null list entries.
        if( m_inside_material_change && !m_destroyed && mesh_renderer != null )
        {
            mesh_renderer.sharedMaterial = m_shared_material;
            if( mesh_renderer_list.Length != 0 )
            {
                for(int i = 0; i < mesh_renderer_list.Length; i++)
                    if( mesh_renderer_list[i] != null )
                        mesh_renderer_list[i].sharedMaterial = m_shared_material;
            }
        }
        
        m_inside_material_change = false;
    }
    
    virtual public void SetUndestroyableTimeFromAttack(float _set_undestroyable_time)
    {
        // Restarts protection. A running timer is stopped and destroyability restored, then a new
        // timer starts with the given time, or with the default when that is not positive.
        if( m_inside_undestroyable_coroutine )
        {
            StopCoroutine( "WaitUndestroyableTimeCR" );
            m_inside_undestroyable_coroutine = false;
            m_destroyable = true;
        }
        
        if( _set_undestroyable_time > 0 )
            StartCoroutine( "WaitUndestroyableTimeCR", _set_undestroyable_time );
        else if( undestroyable_time > 0 )
            StartCoroutine( "WaitUndestroyableTimeCR", undestroyable_time );
    }
    
    virtual public void WaitUndestroyableTimeDefault()
    {
        StartCoroutine( "WaitUndestroyableTimeCR", undestroyable_time );
    }
    
    IEnumerator WaitUndestroyableTimeCR(float _undestroyable_time)
    {
        // Ignores the call while another timer runs. A timer longer than two seconds also lifts
        // the destroy-distance limit when it expires.
        if( m_inside_undestroyable_coroutine )
            yield break;
        
        m_inside_undestroyable_coroutine = true;
        m_destroyable = false;
        
        yield return new WaitForSeconds( _undestroyable_time );
        
        if( _undestroyable_time > 2 )
            OnSetMaxDestroyDist();
        
        m_destroyable = true;
        m_inside_undestroyable_coroutine = false;
    }
    
    virtual public bool IsDestroyed()
    {
        return m_destroyed;
    }

    virtual public float GetHealth()
    {
        return m_health;
    }
    
    // condition for flying when damaged
    virtual public bool IsDamagedHalf()
    {
        // Only a vulnerable object counts, and only below half its starting health.
        return ( m_vulnerable && m_health < m_start_health * 0.5f );
    }
    
    virtual public void AddToNotifyOnDestroyList( GameObject _notify_obj )
    {
        // Takes the first free slot. When all five are full the object is not registered, and
        // duplicates are not checked.
        if( m_notify_on_destroy_list != null )
        {
            for(int i = 0; i < m_notify_on_destroy_list.Length; i++)
            {
                if( !m_notify_on_destroy_list[i] )
                {
                    m_notify_on_destroy_list[i] = _notify_obj;
                    break;
                }
            }
        }
    }

    virtual public void RemoveFromNotifyOnDestroyList( GameObject _notify_obj )
    {
        if( m_notify_on_destroy_list != null )
        {
            for(int i = 0; i < m_notify_on_destroy_list.Length; i++)
            {
                if( m_notify_on_destroy_list[i] == _notify_obj )
                {
                    m_notify_on_destroy_list[i] = null;
                    break;
                }
            }
        }
    }
    
    /// <summary>
    /// Returns true only for non-plane objects moving under 20 units per second, whose parts make a
    /// ground explosion. Faster objects shed parts as destroyed. Planes choose by the
    /// delayed-destroy flag and always return false.
    /// </summary>
    virtual public bool OnDestroyFallingParts()
    {
        bool is_new_explosion = false;
        
        if( m_falling_part_roots && m_spline_controller_ex )
            if( is_plane )
            {
                if( m_ai_controller_spline && m_ai_controller_spline.IsDelayedDestroy() )
                    m_falling_part_roots.OnDamageFallingParts(  m_spline_controller_ex.GetSpeedVector(),  FallingDamageType.FDT_DESTROY );
                else
                    m_falling_part_roots.OnDamageFallingParts(  m_spline_controller_ex.GetSpeedVector(),  FallingDamageType.FDT_GROUND_EXPLOSION );
            }
            else
            {
                if( m_spline_controller_ex.GetSpeedVector().sqrMagnitude < 400 ) // magnitude < 20.0f
                {
                    m_falling_part_roots.OnDamageFallingParts(  m_spline_controller_ex.GetSpeedVector(),  FallingDamageType.FDT_GROUND_EXPLOSION );
                    is_new_explosion = true;
                }
                else
                    m_falling_part_roots.OnDamageFallingParts(  m_spline_controller_ex.GetSpeedVector(),  FallingDamageType.FDT_DESTROY );
            }
        
        return is_new_explosion;
    }
    
    virtual public void OnGroundExplosion()
    {
        // Acts only after destruction, letting a later ground hit finish the falling parts.
        if( m_falling_part_roots && m_spline_controller_ex && m_destroyed )
            m_falling_part_roots.OnDamageFallingParts(  m_spline_controller_ex.GetSpeedVector(),  FallingDamageType.FDT_GROUND_EXPLOSION );
    }
    
    virtual public eEnemyType GetEnemyType()
    {
        // Undestroyable objects report NONE. Otherwise the AI controller's type takes priority
        // over the field.
        return (m_destroyable) ? ((!m_ai_controller_spline) ? enemy_type : m_ai_controller_spline.GetEnemyType()) : eEnemyType.NONE;
    }
}
