/*
 * Plain record of a corona's transform, type and position.
 */
using UnityEngine;

[System.Serializable]
public class CoronaData
{
	public Transform m_transform;
	public int m_type;
	public Vector3 m_position;
}
