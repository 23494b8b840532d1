using System;
using UnityEngine;

/// <summary>Points from a decal-receiving mesh to the object that takes its damage.</summary>
[Serializable]
public class ObjectReference : MonoBehaviour
{
	public GameObject object_reference;
}
