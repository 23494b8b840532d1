/*
 * Links one renderer to a uv_clouds_test: when the object is about to render, a root first
 * triggers the shadow render, then each linked renderer gets the shadow matrix and texture.
 */
using System;
using UnityEngine;

[Serializable]
public class uv_clouds_test_root : MonoBehaviour
{
    public uv_clouds_test shadow_renderer;
    public bool is_root = false;

    // Use this for initialization
    public virtual void Awake()
    {
        renderer.material.SetTextureOffset("_MainTex", new Vector2(0, 0));
    }

    public virtual void OnWillRenderObject()
    {
        if (shadow_renderer)
        {
            if (is_root)
                shadow_renderer.RenderShadow();
            shadow_renderer.UpdateInternal(renderer);
        }
    }
}
