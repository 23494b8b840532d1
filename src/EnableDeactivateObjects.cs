/*
 * Each time this component is enabled, it recursively deactivates every object listed in
 * deactivate_objects.
 */
using System.Diagnostics;
using UnityEngine;
using Debug = UnityEngine.Debug;

[System.Serializable]
public class EnableDeactivateObjects : MonoBehaviour
{
  public GameObject[] deactivate_objects;

  public virtual void OnEnable()
  {
    for ( int i = 0; i < deactivate_objects.Length; i++ )
      deactivate_objects [ i ].SetActiveRecursively ( false );
  }
}
