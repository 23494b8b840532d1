/*
 * Each LateUpdate queues the mesh with this object's world matrix, material and layer for
 * camera_movement.s_camera alone, for that frame only.
 */
using System;
using UnityEngine;

[Serializable]
public class DrawMeshTest : MonoBehaviour {
	public Material material;
	public Mesh mesh;
	
	
	public virtual void LateUpdate() {
		Graphics.DrawMesh(mesh, transform.localToWorldMatrix, material, gameObject.layer, camera_movement.s_camera);
	}

	public virtual void Main() {}
}
