// Stand-in for the rendering step of the Unity player loop (the engine is not here; nothing is drawn): after LateUpdate,
// the legacy particles that touch a collider send OnParticleCollision, then each enabled camera, in depth order, sends
// its messages: OnPreCull to its scripts, OnWillRenderObject to the scripts of each renderer it sees, OnPreRender,
// OnPostRender, and OnRenderImage with plain render textures (a temporary source of the camera's size, its target).
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static partial class Engine
	{
		static void Render()
		{
			List<Camera> cameras = new List<Camera>();
			List<Renderer> renderers = new List<Renderer>();
			List<ParticleEmitter> emitters = new List<ParticleEmitter>();
			foreach (GameObject go in AllGameObjects())
				if (go.activeInHierarchy)
					foreach (Component c in go.m_components)
					{
						if (c is Camera && ((Camera)c).enabled)
							cameras.Add((Camera)c);
						else if (c is Renderer && Takes(go, "OnWillRenderObject"))
							renderers.Add((Renderer)c);
						else if (c is ParticleEmitter && ((ParticleEmitter)c).enabled && Takes(go, "OnParticleCollision"))
							emitters.Add((ParticleEmitter)c);
					}
			ParticleCollisions(emitters);
			foreach (Camera cam in cameras.OrderBy(c => c.depth))
			{
				if (cam.m_destroyed || !cam.enabled || !cam.gameObject.activeInHierarchy)
					continue;
				SendToScripts(cam.gameObject, "OnPreCull");
				foreach (Renderer r in renderers)
					if (!r.m_destroyed && r.isVisible && (cam.cullingMask & (1 << (r.gameObject.layer & 31))) != 0)
						SendToScripts(r.gameObject, "OnWillRenderObject");
				SendToScripts(cam.gameObject, "OnPreRender");
				SendToScripts(cam.gameObject, "OnPostRender");
				RenderImage(cam);
			}
		}

		// The started, enabled scripts of an object, as the frame's other messages reach them.
		static List<MonoBehaviour> Scripts(GameObject go)
		{
			List<MonoBehaviour> res = new List<MonoBehaviour>();
			foreach (Component c in go.m_components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if ((object)mb != null && !mb.m_destroyed && mb.enabled && s_started.Contains(mb))
					res.Add(mb);
			}
			return res;
		}

		static bool Takes(GameObject go, string message)
		{
			return Scripts(go).Exists(mb => FindMethod(mb.GetType(), message, true) != null);
		}

		static void SendToScripts(GameObject go, string message)
		{
			foreach (MonoBehaviour mb in Scripts(go))
				if (mb.enabled && go.activeInHierarchy)
					Call(mb, message, null, false);
		}

		// Each image effect on the camera takes the rendered picture (a temporary texture of the camera's size) and writes
		// it to the camera's target (null: the screen).
		static void RenderImage(Camera cam)
		{
			foreach (MonoBehaviour mb in Scripts(cam.gameObject))
			{
				MethodInfo mi = mb.GetType().GetMethod("OnRenderImage", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new[] { typeof(RenderTexture), typeof(RenderTexture) }, null);
				if (mi == null || !mb.enabled)
					continue;
				RenderTexture source = RenderTexture.GetTemporary(cam.pixelWidth, cam.pixelHeight, 24);
				try
				{
					mi.Invoke(mb, new object[] { source, cam.targetTexture });
				}
				catch (TargetInvocationException e)
				{
					Debug.LogException(e.InnerException);
				}
				RenderTexture.ReleaseTemporary(source);
			}
		}

		// A legacy emitter whose object takes OnParticleCollision (its collision messages are on) sends it for each collider
		// outside its own hierarchy that one of its particles touches, and that collider's object gets it back with the
		// emitter's object.
		static void ParticleCollisions(List<ParticleEmitter> emitters)
		{
			if (emitters.Count == 0)
				return;
			List<Collider> colliders = Physics.LiveColliders(Physics.AllLayers);
			foreach (ParticleEmitter emitter in emitters)
			{
				// An earlier emitter's hit may have ended this one, or the collider it would touch.
				GameObject go = emitter.gameObject;
				if (emitter.m_destroyed || !emitter.enabled || !go.activeInHierarchy)
					continue;
				Transform root = go.transform.root;
				List<Collider> others = colliders.FindAll(c => c.IsLive() && !c.transform.IsChildOf(root));
				List<GameObject> hit = new List<GameObject>();
				foreach (Particle p in emitter.particles)
				{
					Vector3 pos = emitter.useWorldSpace ? p.position : go.transform.TransformPoint(p.position);
					foreach (Collider c in others)
						if (!hit.Contains(c.gameObject) && c.OverlapsSphere(pos, p.size * 0.5f))
							hit.Add(c.gameObject);
				}
				foreach (GameObject other in hit)
				{
					go.SendMessage("OnParticleCollision", other, SendMessageOptions.DontRequireReceiver);
					other.SendMessage("OnParticleCollision", go, SendMessageOptions.DontRequireReceiver);
				}
			}
		}
	}
}
