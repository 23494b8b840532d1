/*
 * Moves the object each frame by pos_shift units per second, scaled by frame time.
 */
using System;

[Serializable]
public class position_shift : UnityEngine.MonoBehaviour
{
    public UnityEngine.Vector3 pos_shift = UnityEngine.Vector3.zero;

    public virtual void Update()
    {
        transform.position += pos_shift * UnityEngine.Time.deltaTime;
    }
}
