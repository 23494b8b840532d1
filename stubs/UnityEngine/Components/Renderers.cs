// Stand-in for UnityEngine's Renderer family, Mesh, MeshFilter, Light, Projector and GUITexture (the engine is not here): they hold their state; nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum LightType { Directional = 1, Point = 2 }

	public class Renderer : Component
	{
		Material[] m_materials = new Material[0];
		MaterialPropertyBlock m_block;
		bool m_enabled = true;
		public int lightmapIndex = -1;
		public Vector4 lightmapTilingOffset = new Vector4(1f, 1f, 0f, 0f);

		public bool enabled
		{
			get { return m_enabled; }
			set { m_enabled = value; }
		}

		// Seen while it is drawn: enabled, on an active object.
		public bool isVisible
		{
			get { return m_enabled && (object)gameObject != null && gameObject.activeInHierarchy; }
		}

		// A renderer always draws with something: a blank material is made when none was given.
		public Material sharedMaterial
		{
			get
			{
				if (m_materials.Length == 0 || m_materials[0] == null)
					sharedMaterial = new Material(Shader.Find("Diffuse"));
				return m_materials[0];
			}
			set
			{
				if (m_materials.Length == 0)
					m_materials = new Material[1];
				else
					m_materials = (Material[])m_materials.Clone();
				m_materials[0] = value;
			}
		}

		// The renderer's own copy of its material, made on first use, as the engine does.
		public Material material
		{
			get
			{
				Material m = sharedMaterial;
				if (m.m_instance_for != (object)this)
				{
					m = Instance(m);
					m_materials = (Material[])m_materials.Clone();
					m_materials[0] = m;
				}
				return m;
			}
			set { sharedMaterial = value; }
		}

		Material Instance(Material m)
		{
			Material c = new Material(m);
			c.name = m.name.EndsWith(" (Instance)") ? m.name : m.name + " (Instance)";
			c.m_instance_for = this;
			return c;
		}

		public void SetPropertyBlock(MaterialPropertyBlock properties)
		{
			if (properties == null)
				m_block = null;
			else
			{
				m_block = new MaterialPropertyBlock();
				m_block.m_values = properties.m_values.Copy();
			}
		}

		// The world box of its mesh, or of a unit cube at the transform when it has none.
		public Bounds bounds
		{
			get
			{
				Transform t = transform;
				Bounds local = LocalBounds();
				Matrix4x4 m = t.localToWorldMatrix;
				Vector3 c = local.center, e = local.extents;
				Bounds res = new Bounds(m.MultiplyPoint(c), Vector3.zero);
				for (int i = 0; i < 8; i++)
					res.Encapsulate(m.MultiplyPoint(c + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z)));
				return res;
			}
		}

		internal virtual Bounds LocalBounds()
		{
			MeshFilter mf = GetComponent<MeshFilter>();
			if ((object)mf != null && mf.sharedMesh != null && mf.sharedMesh.vertexCount > 0)
				return mf.sharedMesh.bounds;
			return new Bounds(Vector3.zero, Vector3.one);
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class LineRenderer : Renderer
	{
		Vector3[] m_positions = new Vector3[0];
		public bool useWorldSpace = true;

		public int positionCount
		{
			get { return m_positions.Length; }
			set { Array.Resize(ref m_positions, Math.Max(0, value)); }
		}

		public void SetVertexCount(int count)
		{
			positionCount = count;
		}

		public void SetPosition(int index, Vector3 position)
		{
			if (index < 0 || index >= m_positions.Length)
				throw new IndexOutOfRangeException("LineRenderer.SetPosition index out of bounds");
			m_positions[index] = position;
		}
	}

	public class TrailRenderer : Renderer
	{
		public float time = 5f;
	}

	public sealed class Mesh : Object
	{
		Vector3[] m_vertices = new Vector3[0];
		Vector3[] m_normals = new Vector3[0];
		List<int[]> m_submeshes = new List<int[]> { new int[0] };
		public Bounds bounds;

		public Mesh()
		{
		}

		static T[] Copy<T>(T[] a)
		{
			return a == null ? new T[0] : (T[])a.Clone();
		}

		public Vector3[] vertices { get { return Copy(m_vertices); } set { m_vertices = Copy(value); } }
		public Vector3[] normals { get { return Copy(m_normals); } set { m_normals = Copy(value); } }

		public int vertexCount { get { return m_vertices.Length; } }

		// All submeshes' triangles; setting them makes one submesh and recalculates the bounds, as the engine does.
		public int[] triangles
		{
			get
			{
				List<int> all = new List<int>();
				foreach (int[] s in m_submeshes)
					all.AddRange(s);
				return all.ToArray();
			}
			set
			{
				m_submeshes = new List<int[]> { Copy(value) };
				RecalculateBounds();
			}
		}

		public void RecalculateBounds()
		{
			if (m_vertices.Length == 0)
			{
				bounds = new Bounds();
				return;
			}
			Vector3 min = m_vertices[0], max = m_vertices[0];
			foreach (Vector3 v in m_vertices)
			{
				min = Vector3.Min(min, v);
				max = Vector3.Max(max, v);
			}
			Bounds b = new Bounds();
			b.SetMinMax(min, max);
			bounds = b;
		}

		// Each vertex's normal is the normalized sum of its triangles' face normals.
		public void RecalculateNormals()
		{
			Vector3[] n = new Vector3[m_vertices.Length];
			foreach (int[] tris in m_submeshes)
				for (int i = 0; i + 2 < tris.Length; i += 3)
				{
					int a = tris[i], b = tris[i + 1], c = tris[i + 2];
					if (a >= n.Length || b >= n.Length || c >= n.Length)
						continue;
					Vector3 f = Vector3.Cross(m_vertices[b] - m_vertices[a], m_vertices[c] - m_vertices[a]);
					n[a] += f;
					n[b] += f;
					n[c] += f;
				}
			for (int i = 0; i < n.Length; i++)
				n[i] = n[i].normalized;
			m_normals = n;
		}
	}

	public sealed class MeshFilter : Component
	{
		Mesh m_mesh;
		int m_own;

		public Mesh sharedMesh
		{
			get { return m_mesh; }
			set { m_mesh = value; m_own = 0; }
		}

		// The filter's own copy of its mesh, made on first use (a copy made by Instantiate makes its own).
		public Mesh mesh
		{
			get
			{
				if (m_mesh == null)
				{
					m_mesh = new Mesh();
					m_own = GetInstanceID();
				}
				else if (m_own != GetInstanceID())
				{
					Mesh c = Instantiate(m_mesh);
					c.name = m_mesh.name + " Instance";
					m_mesh = c;
					m_own = GetInstanceID();
				}
				return m_mesh;
			}
			set { m_mesh = value; m_own = GetInstanceID(); }
		}
	}

	public sealed class Light : Behaviour
	{
		public LightType type = LightType.Point;
		public bool alreadyLightmapped;
	}

	public sealed class Projector : Behaviour
	{
		public Material material;
	}

	public class GUIElement : Behaviour
	{
	}

	// A texture on the screen: its rect is the transform's viewport position plus the pixel inset.
	public sealed class GUITexture : GUIElement
	{
		public Texture texture;
		public Rect pixelInset;
	}
}
