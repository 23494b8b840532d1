/*
 * Serializable record pairing an intact mesh, a destroyed mesh and a maximum delta.
 */
using UnityEngine;

[System.Serializable]
public class VertexMorphingInfo 
{
	public Mesh m_mesh;
	public Mesh m_mesh_destroyed;
	public float m_max_delta;
}
