// Stand-in for UnityEngine's Renderer family, Mesh, MeshFilter, Light, Projector and GUITexture (the engine is not here): they hold their state; nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum LightType { Spot = 0, Directional = 1, Point = 2, Area = 3 }

	public enum LightShadows { None = 0, Hard = 1, Soft = 2 }

	public enum LightRenderMode { Auto = 0, ForcePixel = 1, ForceVertex = 2 }

	public class Renderer : Component
	{
		Material[] m_materials = new Material[0];
		MaterialPropertyBlock m_block;
		bool m_enabled = true;
		public int lightmapIndex = -1;
		public Vector4 lightmapTilingOffset = new Vector4(1f, 1f, 0f, 0f);
		public bool castShadows = true;
		public bool receiveShadows = true;
		public bool useLightProbes;
		public int sortingOrder;
		public int sortingLayerID;
		public string sortingLayerName = "Default";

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

		public Vector4 lightmapScaleOffset
		{
			get { return lightmapTilingOffset; }
			set { lightmapTilingOffset = value; }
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

		public Material[] sharedMaterials
		{
			get { return (Material[])m_materials.Clone(); }
			set { m_materials = value == null ? new Material[0] : (Material[])value.Clone(); }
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

		public Material[] materials
		{
			get
			{
				Material[] res = (Material[])m_materials.Clone();
				for (int i = 0; i < res.Length; i++)
					if (res[i] != null && res[i].m_instance_for != (object)this)
						res[i] = Instance(res[i]);
				m_materials = res;
				return (Material[])res.Clone();
			}
			set { sharedMaterials = value; }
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

		public void GetPropertyBlock(MaterialPropertyBlock dest)
		{
			dest.m_values = m_block == null ? new MaterialValues() : m_block.m_values.Copy();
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

	public class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh;
		public Transform[] bones = new Transform[0];
		public Transform rootBone;
		public bool updateWhenOffscreen;
		public Bounds localBounds = new Bounds(Vector3.zero, Vector3.one);

		internal override Bounds LocalBounds()
		{
			return localBounds;
		}
	}

	public class LineRenderer : Renderer
	{
		Vector3[] m_positions = new Vector3[0];
		public bool useWorldSpace = true;
		public float startWidth = 1f, endWidth = 1f;
		public Color startColor = Color.white, endColor = Color.white;

		public int positionCount
		{
			get { return m_positions.Length; }
			set { Array.Resize(ref m_positions, Math.Max(0, value)); }
		}

		public void SetVertexCount(int count)
		{
			positionCount = count;
		}

		public int numPositions
		{
			get { return positionCount; }
			set { positionCount = value; }
		}

		public void SetPosition(int index, Vector3 position)
		{
			if (index < 0 || index >= m_positions.Length)
				throw new IndexOutOfRangeException("LineRenderer.SetPosition index out of bounds");
			m_positions[index] = position;
		}

		public Vector3 GetPosition(int index)
		{
			return m_positions[index];
		}

		public void SetPositions(Vector3[] positions)
		{
			m_positions = (Vector3[])positions.Clone();
		}

		public void SetWidth(float start, float end)
		{
			startWidth = start;
			endWidth = end;
		}

		public void SetColors(Color start, Color end)
		{
			startColor = start;
			endColor = end;
		}
	}

	public class TrailRenderer : Renderer
	{
		public float time = 5f;
		public float startWidth = 1f;
		public float endWidth = 1f;
		public bool autodestruct;
		public float minVertexDistance = 0.1f;

		public void Clear()
		{
		}
	}

	public sealed class Mesh : Object
	{
		Vector3[] m_vertices = new Vector3[0];
		Vector3[] m_normals = new Vector3[0];
		Vector4[] m_tangents = new Vector4[0];
		Vector2[] m_uv = new Vector2[0];
		Vector2[] m_uv2 = new Vector2[0];
		Color[] m_colors = new Color[0];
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
		public Vector4[] tangents { get { return Copy(m_tangents); } set { m_tangents = Copy(value); } }
		public Vector2[] uv { get { return Copy(m_uv); } set { m_uv = Copy(value); } }
		public Vector2[] uv1 { get { return uv2; } set { uv2 = value; } }
		public Vector2[] uv2 { get { return Copy(m_uv2); } set { m_uv2 = Copy(value); } }
		public Color[] colors { get { return Copy(m_colors); } set { m_colors = Copy(value); } }

		public Color32[] colors32
		{
			get { return Array.ConvertAll(m_colors, c => (Color32)c); }
			set { m_colors = value == null ? new Color[0] : Array.ConvertAll(value, c => (Color)c); }
		}

		public int vertexCount { get { return m_vertices.Length; } }

		public int subMeshCount
		{
			get { return m_submeshes.Count; }
			set
			{
				m_submeshes = new List<int[]>(m_submeshes);
				while (m_submeshes.Count < value)
					m_submeshes.Add(new int[0]);
				if (value >= 0 && m_submeshes.Count > value)
					m_submeshes.RemoveRange(value, m_submeshes.Count - value);
			}
		}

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

		public int[] GetTriangles(int submesh)
		{
			return Copy(m_submeshes[submesh]);
		}

		public void SetTriangles(int[] triangles, int submesh)
		{
			subMeshCount = Math.Max(subMeshCount, submesh + 1);
			m_submeshes[submesh] = Copy(triangles);
			RecalculateBounds();
		}

		public int[] GetIndices(int submesh)
		{
			return GetTriangles(submesh);
		}

		public void Clear()
		{
			Clear(true);
		}

		public void Clear(bool keepVertexLayout)
		{
			m_vertices = new Vector3[0];
			m_normals = new Vector3[0];
			m_tangents = new Vector4[0];
			m_uv = new Vector2[0];
			m_uv2 = new Vector2[0];
			m_colors = new Color[0];
			m_submeshes = new List<int[]> { new int[0] };
			bounds = new Bounds();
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

		public void MarkDynamic()
		{
		}

		public void Optimize()
		{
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
					Mesh c = (Mesh)Instantiate(m_mesh);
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
		public Color color = Color.white;
		public float intensity = 1f;
		public float range = 10f;
		public float spotAngle = 30f;
		public LightShadows shadows = LightShadows.None;
		public float shadowStrength = 1f;
		public float shadowBias = 0.05f;
		public int cullingMask = -1;
		public bool alreadyLightmapped;
		public LightRenderMode renderMode = LightRenderMode.Auto;
		public Texture cookie;
		public Flare flare;
	}

	public sealed class Flare : Object
	{
	}

	public sealed class Projector : Behaviour
	{
		public Material material;
		public bool orthographic;
		public float orthographicSize = 10f;
		public float fieldOfView = 60f;
		public float aspectRatio = 1f;
		public float nearClipPlane = 0.1f;
		public float farClipPlane = 100f;
		public int ignoreLayers;
	}

	public class GUIElement : Behaviour
	{
		public bool HitTest(Vector3 screenPosition)
		{
			return HitTest(screenPosition, null);
		}

		public virtual bool HitTest(Vector3 screenPosition, Camera camera)
		{
			return GetScreenRect(camera).Contains(new Vector2(screenPosition.x, screenPosition.y));
		}

		public virtual Rect GetScreenRect(Camera camera)
		{
			return new Rect(0f, 0f, 0f, 0f);
		}

		public Rect GetScreenRect()
		{
			return GetScreenRect(null);
		}
	}

	// A texture on the screen: its rect is the transform's viewport position plus the pixel inset.
	public sealed class GUITexture : GUIElement
	{
		public Texture texture;
		public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
		public Rect pixelInset;
		public int leftBorder, rightBorder, topBorder, bottomBorder;

		public override Rect GetScreenRect(Camera camera)
		{
			Vector3 p = transform.position;
			Vector3 s = transform.lossyScale;
			float w = Screen.width, h = Screen.height;
			return new Rect(p.x * w - s.x * w * 0.5f + pixelInset.x, p.y * h - s.y * h * 0.5f + pixelInset.y,
				s.x * w + pixelInset.width, s.y * h + pixelInset.height);
		}
	}

	public sealed class GUIText : GUIElement
	{
		public string text = string.Empty;
		public Material material;
		public Color color = Color.white;
		public int fontSize;
		public Vector2 pixelOffset;
	}
}
