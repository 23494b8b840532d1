/*
 * Animates the mesh as a travelling sine wave. Start builds a 360-entry sine table indexed by
 * whole degrees. Each Update rewrites every vertex height from that table and recalculates the
 * normals. It edits sharedMesh, so every object using that mesh shows the same motion.
 */
using System;

[System.Serializable]
public class mesh_waves : UnityEngine.MonoBehaviour
{
	public float waves_heightor = 0.25f;
	public float waves_speedor = (float)12;
	float[] sin_table;
	
	public virtual void Start()
	{
		sin_table = new float[360];
		{
			for (int i = 0; i < 360; i++)
			{
				sin_table[i] = UnityEngine.Mathf.Sin(0.017453292f * i);
			}
		}
	}
	
	public virtual void Update()
	{
		UnityEngine.MeshFilter filter = ((UnityEngine.Component)this).GetComponent(typeof(UnityEngine.MeshFilter)) as UnityEngine.MeshFilter;
		UnityEngine.Mesh mesh = filter.sharedMesh;
		UnityEngine.Vector3[] vertices = mesh.vertices;
		UnityEngine.Vector3[] normals = mesh.normals;
		{
			for (int i = 0; i < UnityScript.Lang.Extensions.get_length((System.Array)vertices); i++)
			{
				// The phase is speed × time + 2 × index radians, wrapped into one turn and floored
				// to whole degrees. Example: at time 0, vertex 1 has phase 2 rad, about 114.6°, so
				// it uses index 114. Its sine is about 0.91, which times 0.25 gives a height of
				// about 0.23.
				vertices[i].y = sin_table[(int)UnityEngine.Mathf.Floor(57.29578f * UnityEngine.Mathf.Repeat(waves_speedor * UnityEngine.Time.time + i * 2f, 6.2831855f))] * waves_heightor;
			}
		}
		mesh.vertices = vertices;
		mesh.RecalculateNormals();
	}
	
	public virtual void Main()
	{
	}
}
