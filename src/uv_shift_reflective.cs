/*
 * Sets the shared material's _Reflect offset: u follows the camera's x position, wrapping once
 * every 100 units, and v scrolls with time.
 */
using System;
using UnityEngine;

[Serializable]
public class uv_shift_reflective : MonoBehaviour
{
    public float u_shift = 0.5f;
    public float v_shift = 0.5f;

    // Update is called once per frame
    public virtual void Update()
    {
        renderer.sharedMaterial.SetTextureOffset("_Reflect", new Vector2(Mathf.Repeat(camera_movement.s_camera_pos.x / 100, 1), Mathf.Repeat(Time.time * v_shift, 1)));
    }
}
