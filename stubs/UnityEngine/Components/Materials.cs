// Stand-in for UnityEngine's Shader, Material and MaterialPropertyBlock (the engine is not here): values kept in dictionaries, nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Shader : Object
	{
		static readonly Dictionary<string, Shader> s_shaders = new Dictionary<string, Shader>();
		static readonly Dictionary<string, object> s_globals = new Dictionary<string, object>();
		static readonly HashSet<string> s_keywords = new HashSet<string>();
		public static int globalMaximumLOD = int.MaxValue;
		public int maximumLOD = int.MaxValue;

		Shader(string name)
		{
			this.name = name;
		}

		// Shaders are assets looked up by name: the same name gives the same shader.
		public static Shader Find(string name)
		{
			if (name == null)
				return null;
			Shader s;
			// Any name not seen before makes and registers a new shader, so Find gives null only
			// for a null name, unlike Unity, which gives null when no shader by that name exists.
			if (!s_shaders.TryGetValue(name, out s) || IsNull(s))
			{
				s = new Shader(name);
				s_shaders[name] = s;
				Resources.RegisterAsset(s);
			}
			return s;
		}

		/// <summary>
		/// A fixed value: this stub always reports true, unlike Unity, which reports whether the
		/// shader can run on the current graphics hardware.
		/// </summary>
		public bool isSupported { get { return true; } }

		public static void SetGlobalColor(string name, Color value) { s_globals[name] = value; }
		public static void SetGlobalVector(string name, Vector4 value) { s_globals[name] = value; }
		public static void SetGlobalFloat(string name, float value) { s_globals[name] = value; }
		public static void SetGlobalTexture(string name, Texture value) { s_globals[name] = value; }
		public static void SetGlobalMatrix(string name, Matrix4x4 value) { s_globals[name] = value; }

		static T Global<T>(string name)
		{
			object v;
			return s_globals.TryGetValue(name, out v) && v is T ? (T)v : default(T);
		}

		public static Matrix4x4 GetGlobalMatrix(string name) { return Global<Matrix4x4>(name); }

		public static void EnableKeyword(string keyword) { s_keywords.Add(keyword); }
		public static void DisableKeyword(string keyword) { s_keywords.Remove(keyword); }
		public static bool IsKeywordEnabled(string keyword) { return s_keywords.Contains(keyword); }
	}

	// The named values of a material or a property block.
	public class MaterialValues
	{
		internal Dictionary<string, Color> colors = new Dictionary<string, Color>();
		internal Dictionary<string, float> floats = new Dictionary<string, float>();
		internal Dictionary<string, Vector4> vectors = new Dictionary<string, Vector4>();
		internal Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
		internal Dictionary<string, Matrix4x4> matrices = new Dictionary<string, Matrix4x4>();
		internal Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
		internal Dictionary<string, Vector2> scales = new Dictionary<string, Vector2>();

		internal MaterialValues Copy()
		{
			MaterialValues c = new MaterialValues();
			c.CopyFrom(this);
			return c;
		}

		internal void CopyFrom(MaterialValues o)
		{
			colors = new Dictionary<string, Color>(o.colors);
			floats = new Dictionary<string, float>(o.floats);
			vectors = new Dictionary<string, Vector4>(o.vectors);
			textures = new Dictionary<string, Texture>(o.textures);
			matrices = new Dictionary<string, Matrix4x4>(o.matrices);
			offsets = new Dictionary<string, Vector2>(o.offsets);
			scales = new Dictionary<string, Vector2>(o.scales);
		}

		internal void Clear()
		{
			CopyFrom(new MaterialValues());
		}

		internal bool Has(string name)
		{
			return colors.ContainsKey(name) || floats.ContainsKey(name) || vectors.ContainsKey(name) || textures.ContainsKey(name)
				|| matrices.ContainsKey(name);
		}

		internal static T Get<T>(Dictionary<string, T> d, string name, T def)
		{
			T v;
			return d.TryGetValue(name, out v) ? v : def;
		}
	}

	public class Material : Object
	{
		MaterialValues m_values = new MaterialValues();
		object m_values_owner;
		Shader m_shader;
		int m_render_queue = -1;
		List<string> m_keywords = new List<string>();
		internal Renderer m_instance_for;

		public Material(Shader shader)
		{
			m_shader = shader;
			m_values_owner = this;
			name = shader == null ? string.Empty : shader.name;
		}

		public Material(Material source)
		{
			m_values_owner = this;
			name = source.name;
			CopyPropertiesFromMaterial(source);
		}

		// A copy made by Instantiate shares the dictionaries until it first touches them.
		void Own()
		{
			if (ReferenceEquals(m_values_owner, this))
				return;
			m_values = m_values.Copy();
			m_keywords = new List<string>(m_keywords);
			m_values_owner = this;
		}

		MaterialValues V
		{
			get { Own(); return m_values; }
		}

		public Shader shader
		{
			get { return m_shader; }
			set { m_shader = value; }
		}

		public Color color
		{
			get { return GetColor("_Color"); }
			set { SetColor("_Color", value); }
		}

		public Texture mainTexture
		{
			get { return GetTexture("_MainTex"); }
			set { SetTexture("_MainTex", value); }
		}

		public Vector2 mainTextureOffset
		{
			get { return GetTextureOffset("_MainTex"); }
			set { SetTextureOffset("_MainTex", value); }
		}

		public Vector2 mainTextureScale
		{
			get { return GetTextureScale("_MainTex"); }
			set { SetTextureScale("_MainTex", value); }
		}

		public void SetColor(string name, Color value) { V.colors[name] = value; }
		public Color GetColor(string name) { return MaterialValues.Get(V.colors, name, Color.white); }
		public void SetFloat(string name, float value) { V.floats[name] = value; }
		public void SetVector(string name, Vector4 value) { V.vectors[name] = value; }
		public Vector4 GetVector(string name) { return MaterialValues.Get(V.vectors, name, Vector4.zero); }
		public void SetTexture(string name, Texture value) { V.textures[name] = value; }
		public Texture GetTexture(string name) { return MaterialValues.Get(V.textures, name, null); }
		public void SetMatrix(string name, Matrix4x4 value) { V.matrices[name] = value; }
		public Matrix4x4 GetMatrix(string name) { return MaterialValues.Get(V.matrices, name, Matrix4x4.identity); }
		public void SetTextureOffset(string name, Vector2 value) { V.offsets[name] = value; }
		public Vector2 GetTextureOffset(string name) { return MaterialValues.Get(V.offsets, name, Vector2.zero); }
		public void SetTextureScale(string name, Vector2 value) { V.scales[name] = value; }
		public Vector2 GetTextureScale(string name) { return MaterialValues.Get(V.scales, name, Vector2.one); }

		// Without the shader's source, a material has a property once a value was given to it.
		public bool HasProperty(string name)
		{
			return V.Has(name);
		}

		public void CopyPropertiesFromMaterial(Material mat)
		{
			V.CopyFrom(mat.V);
			m_shader = mat.m_shader;
			m_render_queue = mat.m_render_queue;
			m_keywords = new List<string>(mat.m_keywords);
		}
	}

	public sealed class MaterialPropertyBlock
	{
		internal MaterialValues m_values = new MaterialValues();

		public void AddColor(string name, Color value) { m_values.colors[name] = value; }
		public void AddFloat(string name, float value) { m_values.floats[name] = value; }
		public void AddVector(string name, Vector4 value) { m_values.vectors[name] = value; }

		public void Clear()
		{
			m_values.Clear();
		}
	}
}
