/*
 * Moves a weapon object that follows a linked transform, pushing it forward along that transform's
 * facing while detached and pulling it back while attached. Each enable starts a cycle: detach,
 * wait attack_time seconds, then attach, and pressing X toggles the state in between. Detaching
 * shows detached_weapons and hides attached_weapons, broadcasting shooting on/off messages, and
 * attaching does the reverse. The coroutines only ramp m_detach_dist, and LateUpdate reads it
 * every frame to move the object and clamp its z.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityScript.Lang;

[System.Serializable]
public class WeaponRType : MonoBehaviour
{
    public float attack_time = 8f;
    public float max_detach_dist = 75f;
    public Transform linked_transform;
    public GameObject attached_weapons;
    public GameObject detached_weapons;
    public Transform[] chain_childs;
    public GameObject particle_explosion;
    public ExplosionBase explosion_hit;
    public float damage;
    public float childs_distance = 10f;
    public bool rotation_from_parent;
    public bool lock_formation;
    public int mirrored_cnt;
    public bool shooting;
    int m_positions_cnt;
    Vector3[] m_positions_list;
    int m_positions_ix;
    Transform m_transform;
    Vector3 m_player_prev_rel_pos = Vector3.zero;
    bool m_was_lock_formation;
    Vector3[] m_childs_pos = new Vector3[10];
    bool m_attached = true;
    float m_detach_dist = 5f;
    float m_max_detach_dist_runtime = 75f;
    public void Start()
    {
        InitWeapon();
    }

    public void OnEnable()
    {
        InitWeapon();
        m_attached = true;
        m_detach_dist = 5f;
        // Runtime cap is reset from the inspector value on every enable, so each cycle starts from
        // the same limits.
        m_max_detach_dist_runtime = max_detach_dist;
        for (int i = 0; i < m_positions_cnt; i++ )
        {
            // Seeds every buffered position with the linked transform's current position.
            m_positions_list[i] = linked_transform.position;
        }
        StartCoroutine_Auto(DoWeaponCycle());
    }

    public IEnumerator DoWeaponCycle()
    {
        StartCoroutine_Auto(DetachWeaponCR());
        yield return new WaitForSeconds(attack_time);
        StartCoroutine_Auto(AttachWeaponCR());
    }
    public void InitWeapon()
    {
        // Unity calls OnEnable before Start, so the later call returns here unless the buffer
        // count came out zero.
        if (m_positions_cnt != 0)
            return;
        // One slot group per chain child plus one, scaled by spacing; for example, 3 children with
        // childs_distance 10 give (3+1)*10 = 40 slots.
        m_positions_cnt = (int)((Extensions.get_length(chain_childs) + 1) * childs_distance);
        if (m_positions_cnt!=0)
            m_positions_list=new Vector3[m_positions_cnt];
        m_transform = gameObject.transform;
        m_transform.position = linked_transform.position;
        if (mirrored_cnt < 0) mirrored_cnt = 0;
    }
    public IEnumerator DetachWeaponCR()
    {
        m_attached = false;
        if (detached_weapons)
        {
            detached_weapons.SetActive(true);
            detached_weapons.BroadcastMessage("OnEnableShooting", null, SendMessageOptions.DontRequireReceiver);
        }
        if (attached_weapons)
        {
            attached_weapons.BroadcastMessage("OnDisableShooting", null, SendMessageOptions.DontRequireReceiver);
            attached_weapons.SetActive(false);
        }
        float detach_forward_time = 5f;
        while (detach_forward_time > 0)
        {
            // Grows 50 units per second for 5 seconds but never past the cap; from 5 with a cap of
            // 75 it reaches 75 after 1.4 seconds and then holds.
            m_detach_dist = Mathf.Min(m_max_detach_dist_runtime, m_detach_dist + 50f * Time.deltaTime);
            detach_forward_time -= Time.deltaTime;
            yield return null;
        }
    }

    public IEnumerator AttachWeaponCR()
    {
        m_attached = true;
        if (attached_weapons)
        {
            attached_weapons.SetActive(true);
            attached_weapons.BroadcastMessage("OnEnableShooting", null, SendMessageOptions.DontRequireReceiver);
        }
        if (detached_weapons)
        {
            detached_weapons.BroadcastMessage("OnDisableShooting", null, SendMessageOptions.DontRequireReceiver);
            detached_weapons.SetActive(false);
        }
        float detach_backward_time = 5f;
        // Ends early once the distance is back at its 5-unit resting value.
        while (detach_backward_time > 0 && m_detach_dist > 5f)
        {
            m_detach_dist = Mathf.Max(5f, m_detach_dist - 50f * Time.deltaTime);
            detach_backward_time -= Time.deltaTime;
            yield return null;
        }
    }

    public void LateUpdate()
    {
        var automatic = false;
        // automatic weapon deactivation+attach
        if (Input.GetKeyDown(KeyCode.X) || automatic)
        {
            if(m_attached)
            {
                StopCoroutine("AttachWeaponCR");
                StartCoroutine("DetachWeaponCR");
            }
            else
            {
                StopCoroutine("DetachWeaponCR");
                StartCoroutine("AttachWeaponCR");
            }

        }
        // The lerp rate is higher when the weapon is close: at distance 5 with cap 75 the rate is
        // 75 per second, and at distance 75 it is 5, so the return is snappy and the far position
        // eases in.
        m_transform.position = Vector3.Lerp(m_transform.position, linked_transform.position + linked_transform.forward * m_detach_dist, Time.deltaTime * Mathf.Max (5f, m_max_detach_dist_runtime + 5f - m_detach_dist));
        Vector3 pos = m_transform.position;
        // Keeps z at least 5 ahead of the linked transform and no more than 175 past the camera,
        // plus an extra offset in landscape.
        pos.z = Mathf.Max(linked_transform.position.z+5f, Mathf.Min(camera_movement.s_camera_pos.z + 175f + (PlatformUtils.IsLandscape()? camera_movement.s_landscape_z_offset : 0), m_transform.position.z));
        m_transform.position = pos;
    }
    public void Main()
    {
    }
}
