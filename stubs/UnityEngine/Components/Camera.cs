// Stand-in for UnityEngine.Camera (the engine is not here): its settings and real projection math from its transform and the screen size; nothing is rendered.
namespace UnityEngine
{
	public sealed class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public bool orthographic;
		public float orthographicSize = 5f;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;
		public float depth;
		public int cullingMask = -1;
		public Color backgroundColor = new Color(0.19215687f, 0.3019608f, 0.4745098f, 0.019607844f);
		public Rect rect = new Rect(0f, 0f, 1f, 1f);
		public RenderTexture targetTexture;
		float m_aspect = -1f;
		bool m_has_projection;
		Matrix4x4 m_projection;
		bool m_has_world_to_camera;
		Matrix4x4 m_world_to_camera;

		// The first enabled camera on an active object tagged "MainCamera".
		public static Camera main
		{
			get
			{
				foreach (GameObject go in Engine.AllGameObjects())
					if (go.tag == "MainCamera" && go.activeInHierarchy)
						foreach (Camera c in go.GetComponents<Camera>())
							if (c.enabled)
								return c;
				return null;
			}
		}

		public float fov
		{
			get { return fieldOfView; }
			set { fieldOfView = value; }
		}

		float TargetWidth { get { return (object)targetTexture != null ? targetTexture.width : Screen.width; } }
		float TargetHeight { get { return (object)targetTexture != null ? targetTexture.height : Screen.height; } }

		public Rect pixelRect
		{
			get { return new Rect(rect.x * TargetWidth, rect.y * TargetHeight, rect.width * TargetWidth, rect.height * TargetHeight); }
			set { rect = new Rect(value.x / TargetWidth, value.y / TargetHeight, value.width / TargetWidth, value.height / TargetHeight); }
		}

		public int pixelWidth { get { return (int)pixelRect.width; } }
		public int pixelHeight { get { return (int)pixelRect.height; } }

		public float aspect
		{
			get
			{
				if (m_aspect > 0f)
					return m_aspect;
				Rect r = pixelRect;
				return r.height > 0f ? r.width / r.height : 1f;
			}
			set { m_aspect = value; }
		}

		public void ResetAspect()
		{
			m_aspect = -1f;
		}

		public Matrix4x4 projectionMatrix
		{
			get
			{
				if (m_has_projection)
					return m_projection;
				if (orthographic)
				{
					float w = orthographicSize * aspect;
					return Matrix4x4.Ortho(-w, w, -orthographicSize, orthographicSize, nearClipPlane, farClipPlane);
				}
				return Matrix4x4.Perspective(fieldOfView, aspect, nearClipPlane, farClipPlane);
			}
			set
			{
				m_projection = value;
				m_has_projection = true;
			}
		}

		// World to camera space; camera space looks down -z, as in OpenGL.
		public Matrix4x4 worldToCameraMatrix
		{
			get
			{
				if (m_has_world_to_camera)
					return m_world_to_camera;
				return Matrix4x4.Scale(new Vector3(1f, 1f, -1f)) * Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one).inverse;
			}
			set
			{
				m_world_to_camera = value;
				m_has_world_to_camera = true;
			}
		}

		public Matrix4x4 cameraToWorldMatrix
		{
			get { return worldToCameraMatrix.inverse; }
		}

		// ---- projections: view space has x right, y up, z forward (the distance in front of the camera) ----

		Vector3 ToView(Vector3 world)
		{
			Vector3 c = worldToCameraMatrix.MultiplyPoint(world);
			return new Vector3(c.x, c.y, -c.z);
		}

		Vector3 FromView(Vector3 view)
		{
			return cameraToWorldMatrix.MultiplyPoint(new Vector3(view.x, view.y, -view.z));
		}

		float HalfHeightAt(float z)
		{
			return orthographic ? orthographicSize : z * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
		}

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 v = ToView(position);
			float hh = HalfHeightAt(v.z);
			float hw = hh * aspect;
			if (hh == 0f)
				return new Vector3(0.5f, 0.5f, v.z);
			return new Vector3(0.5f + 0.5f * v.x / hw, 0.5f + 0.5f * v.y / hh, v.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			float hh = HalfHeightAt(position.z);
			float hw = hh * aspect;
			return FromView(new Vector3((position.x - 0.5f) * 2f * hw, (position.y - 0.5f) * 2f * hh, position.z));
		}

		public Vector3 ViewportToScreenPoint(Vector3 position)
		{
			Rect r = pixelRect;
			return new Vector3(r.x + position.x * r.width, r.y + position.y * r.height, position.z);
		}

		public Vector3 ScreenToViewportPoint(Vector3 position)
		{
			Rect r = pixelRect;
			return new Vector3(r.width == 0f ? 0f : (position.x - r.x) / r.width, r.height == 0f ? 0f : (position.y - r.y) / r.height, position.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			return ViewportToScreenPoint(WorldToViewportPoint(position));
		}

		// A ray from the near plane through the point.
		public Ray ViewportPointToRay(Vector3 position)
		{
			Vector3 near = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
			if (orthographic)
				return new Ray(near, transform.forward);
			Vector3 far = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane + 1f));
			return new Ray(near, far - near);
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			return ViewportPointToRay(ScreenToViewportPoint(position));
		}

		// ---- rendering: nothing is drawn ----

		public void RenderWithShader(Shader shader, string replacementTag)
		{
		}

		/// <summary>
		/// An empty body: in Unity this call makes the camera render with the replacement shader
		/// from then on, but here the shader and tag are dropped and nothing is kept for later
		/// calls to read.
		/// </summary>
		public void SetReplacementShader(Shader shader, string replacementTag)
		{
		}
	}
}
