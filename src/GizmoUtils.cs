/*
 * An empty MonoBehaviour with no fields or methods, adding no behaviour to its object.
 */
using System;
using UnityEngine;

[Serializable]
public class GizmoUtils : MonoBehaviour
{
}
