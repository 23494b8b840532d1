/*
 * Spins a transform about one of its local axes at rot_speed full turns per second. OnEnable first
 * runs the one-time Init, which picks the target and axis, then rolls a fresh start angle, speed
 * and direction when those options are set. Update applies the spin, and once a stop method makes
 * m_rot_acc nonzero the speed decays toward zero instead.
 */
using System;

[Serializable]
public class rotator : UnityEngine.MonoBehaviour
{
    public float rot_speed = 1f;
    public UnityEngine.Transform rot_object;
    public RotationAxis axis_front_right_up = RotationAxis.Front;
    public bool on_enable_reset_rot;
    public bool randomize_start_rot;
    public float randomize_start_speed_percentage;
    public bool randomize_start_rot_dir;
    private bool m_alive;
    private UnityEngine.Vector3 m_rot_axis = UnityEngine.Vector3.forward;
    private float m_rot_speed;
    private float m_rot_acc;
    private bool m_initialized;
    private UnityEngine.Quaternion m_start_rot = UnityEngine.Quaternion.identity;

    public virtual void Init()
    {
        if (m_initialized) return;
        m_initialized = true;
        // Without an assigned target the component rotates its own transform.
        if (!(rot_object != null)) rot_object = gameObject.transform;
        if (axis_front_right_up == RotationAxis.Front) m_rot_axis = UnityEngine.Vector3.forward;
        else if (axis_front_right_up == RotationAxis.Right) m_rot_axis = UnityEngine.Vector3.right;
        else if (axis_front_right_up == RotationAxis.Up) m_rot_axis = UnityEngine.Vector3.up;
        // Recorded only on the first Init, so every later enable restores this same rotation.
        if (on_enable_reset_rot) m_start_rot = rot_object.localRotation;
    }

    public virtual void OnEnable()
    {
        Init();
        m_alive = true;
        if (on_enable_reset_rot) rot_object.localRotation = m_start_rot;
        if (randomize_start_rot) rot_object.Rotate(m_rot_axis * UnityEngine.Random.Range(0f, 360f));
        m_rot_speed = rot_speed;
        m_rot_acc = 0;
        // Example: a value of 20 scales the speed by a random factor between 0.8 and 1.2.
        if (randomize_start_speed_percentage != 0) m_rot_speed *= UnityEngine.Random.Range(100f - randomize_start_speed_percentage, 100f + randomize_start_speed_percentage) * 0.01f;
        // The integer Range excludes 2, so the direction flips half the time.
        if (randomize_start_rot_dir && UnityEngine.Random.Range(0, 2) > 0) m_rot_speed = -m_rot_speed;
    }

    public virtual void Update()
    {
        if (!m_alive || !(rot_object != null)) return;
        // Only whether m_rot_acc is nonzero matters: each frame the speed loses the fraction
        // deltaTime of itself, an exponential slowdown.
        if (m_rot_acc != 0) m_rot_speed -= m_rot_speed * UnityEngine.Time.deltaTime;
        // The factor 360 turns the speed in turns per second into degrees.
        rot_object.Rotate(m_rot_axis * (360f * m_rot_speed * UnityEngine.Time.deltaTime));
    }

    public virtual void StopRotation(UnityEngine.GameObject _sender)
    {
        if (!m_alive || _sender != rot_object.gameObject) return;
        m_rot_acc = -0.005f;
    }

    public virtual void StopRotationNull()
    {
        if (m_alive) m_rot_acc = -m_rot_speed * 0.005f;
    }

    public virtual void OnDestroyMy()
    {
        if (m_alive)
        {
            m_rot_acc = -m_rot_speed * 0.005f;
            // A target with a rigidbody stops spinning at once, since Update returns while m_alive
            // is false.
            if (rot_object != null && rot_object.rigidbody != null) m_alive = false;
        }
    }
}
