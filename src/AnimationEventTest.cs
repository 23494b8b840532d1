/*
 * Builds a clip at runtime that eases local x from 0 to 10 over three seconds, and its event at
 * second one calls InstantiateParticle to spawn prefab at the object's position and rotation.
 */
using System;
using UnityEngine;
using Object=UnityEngine.Object;

[RequireComponent(typeof(Animation))]
[Serializable]
public class AnimationEventTest : MonoBehaviour
{
    public GameObject prefab;

    public virtual void Start()
    {
        var clip = new AnimationClip();
        var curve = AnimationCurve.EaseInOut(0f, 0f, 3f, 10f);
        // An empty path targets this object's own Transform rather than a child.
        clip.SetCurve(string.Empty, typeof(Transform), "m_LocalPosition.x", curve);

        var e = new AnimationEvent();
        e.time = 1;
        e.functionName = "InstantiateParticle";

        clip.AddEvent(e);

        GetComponent<Animation>().AddClip (clip, "test");
        GetComponent<Animation>().Play ("test");
    }

    public virtual void InstantiateParticle(AnimationEvent animEvent)
    {
        Object.Instantiate(prefab, transform.position, transform.rotation);
    }
}
