/*
 * On Awake, publishes the scene root statically, bakes wind data into tree meshes and
 * static-batches listed objects under the root, timing all of this into globals. ClearStaticData
 * resets the published root and batch count between levels.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class AnimationSceneRoot : MonoBehaviour
{
	public Transform scene_root;
	public bool delete_deactivated_objects;
	public GameObject[] static_batching_objects;
	public GameObject[] trees_objects;
	public static Transform s_scene_root;
	
	public static void ClearStaticData()
	{
		s_scene_root = null;
		globals.s_level_static_batching_count = 0;
	}
	
	public virtual void Awake()
	{
		s_scene_root = scene_root;
		globals.s_level_static_batching_time = UnityEngine.Time.realtimeSinceStartup;
		// Trees are processed only when scene_root is set, and always with a rotation of 0.
		if (!RuntimeServices.EqualityOperator(trees_objects, null) && scene_root as UnityEngine.Object != null)
		{
			for (int i = 0; i < trees_objects.Length; i++)
			{
				CalculateTreeWindVertexColors(trees_objects[i], 0);
			}
		}
		globals.s_level_static_batching_count = 0;
		if (!RuntimeServices.EqualityOperator(static_batching_objects, null) && static_batching_objects.Length != 0 && scene_root as UnityEngine.Object != null)
		{
			globals.s_level_static_batching_count = static_batching_objects.Length;
			StaticBatchingUtility.Combine(static_batching_objects, scene_root.gameObject);
			Resources.UnloadUnusedAssets();
		}
		// The elapsed real time covers both tree baking and batching.
		globals.s_level_static_batching_time = UnityEngine.Time.realtimeSinceStartup - globals.s_level_static_batching_time;
	}
	
	/// <summary>
	/// Writes wind data into the mesh normals, not its colors. Each vertex gets a height fraction
	/// in y and, in x and z, the horizontal offset toward the object's origin, scaled by 0.1 and
	/// capped at length 1. Since this edits the shared mesh, every object using it sees the change.
	/// </summary>
	public static void CalculateTreeWindVertexColors(GameObject gobj, float _scene_euler_rot_y)
	{
		MeshFilter meshFilter = (MeshFilter)RuntimeServices.Coerce(gobj.GetComponent(typeof(MeshFilter)), typeof(MeshFilter));
		if (((meshFilter as UnityEngine.Object) != null) && ((meshFilter.sharedMesh as UnityEngine.Object) != null))
		{
			Mesh sharedMesh = meshFilter.sharedMesh;
			Vector3[] vertices = sharedMesh.vertices;
			int length = vertices.Length;
			if (length != 0)
			{
				Vector3[] normals = sharedMesh.normals;
				// Missing or mismatched normals are replaced by a zeroed array.
				if (normals.Length != length)
				{
					normals = new Vector3[length];
				}
				Matrix4x4 matrix4x4 = gobj.transform.localToWorldMatrix;
				if (_scene_euler_rot_y != 0)
				{
					matrix4x4 = Matrix4x4.TRS(new Vector3(0f, 0f, 0f), UnityEngine.Quaternion.Euler(0f, _scene_euler_rot_y, 0f), Vector3.one) * matrix4x4;
				}
				float num = 100000f;
				float num2 = -100000f;
				for (int i = 0; i < length; i++)
				{
					Vector3 vector = matrix4x4.MultiplyPoint(vertices[i]);
					if (!(vector.y >= num))
					{
						num = vector.y;
					}
					if (!(vector.y <= num2))
					{
						num2 = vector.y;
					}
				}
				// Lowering the minimum by 1 keeps the lowest vertex above 0. With heights from 0
				// to 9, the range becomes −1 to 9, so a vertex at 4 gets (4+1)/10 = 0.5.
				num -= 1f;
				for (int j = 0; j < length; j++)
				{
					Vector3 vector2 = matrix4x4.MultiplyPoint(vertices[j]);
					float num3 = Mathf.Clamp01((vector2.y - num) / (num2 - num));
					Vector3 vector3 = matrix4x4.MultiplyPoint(new Vector3(0f, 0f, 0f)) - vector2;
					vector3.y = 0f;
					// A vertex 5 units from the origin gives an offset of length 0.5; one 20 units
					// away gives 2, which is normalized to 1.
					vector3 *= 0.1f;
					if (!(vector3.magnitude <= 1f))
					{
						vector3.Normalize();
					}
					// The inverse matrix takes the world-space value back to mesh space.
					normals[j] = matrix4x4.inverse.MultiplyVector(new Vector3(vector3.x, num3, vector3.z));
				}
				sharedMesh.normals = normals;
			}
		}
	}
	
	public virtual void Main()
	{
	}
}
