/*
 * Sets the shared material's _LightMap offset from elapsed time: at 3 s with shift 0.5, 1.5 wraps
 * to 0.5.
 */
using System;
using UnityEngine;

[Serializable]
public class uv_shift_lightmap : MonoBehaviour
{
    public float u_shift = 0.5f;
    public float v_shift = 0.5f;

    // Update is called once per frame
    public virtual void Update()
    {
        renderer.sharedMaterial.SetTextureOffset("_LightMap", new Vector2(Mathf.Repeat(Time.time * u_shift, 1), Mathf.Repeat(Time.time * v_shift, 1)));
    }
}
