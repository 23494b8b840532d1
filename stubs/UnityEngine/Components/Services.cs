// Stand-in for UnityEngine's static services (QualitySettings, SystemInfo, Graphics, Gizmos, Profiler, Handheld, the Android bridge...)
// (the engine is not here): settings are kept, the machine's own values are answered, drawing does nothing, and the
// Android Java bridge has the app's activity, which answers the app's package name; any other Java call answers nothing.
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace UnityEngine
{
	public enum QualityLevel { Fastest = 0, Fast = 1, Simple = 2, Good = 3, Beautiful = 4, Fantastic = 5 }

	public enum AndroidActivityIndicatorStyle { Small = 2 }

	public sealed class QualitySettings
	{
		static int s_level = (int)QualityLevel.Good;
		public static int masterTextureLimit;
		public static int maximumLODLevel;
		public static bool softVegetation = true;

		public static string[] names
		{
			get { return Enum.GetNames(typeof(QualityLevel)); }
		}

		public static QualityLevel currentLevel
		{
			get { return (QualityLevel)s_level; }
			set { SetQualityLevel((int)value, true); }
		}

		public static void SetQualityLevel(int index, bool applyExpensiveChanges)
		{
			s_level = Mathf.Clamp(index, 0, names.Length - 1);
		}
	}

	// What this machine is; there is no graphics device, but the engine stand-in takes every texture and effect setting.
	public sealed class SystemInfo
	{
		static string ReadLine(string path, string fallback)
		{
			try
			{
				if (File.Exists(path))
				{
					string s = File.ReadAllText(path).Trim();
					if (s.Length > 0)
						return s;
				}
			}
			catch (Exception)
			{
			}
			return fallback;
		}

		public static string deviceModel
		{
			get { return ReadLine("/sys/class/dmi/id/product_name", "PC"); }
		}

		public static string operatingSystem { get { return RuntimeInformation.OSDescription; } }

		public static int systemMemorySize
		{
			get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)); }
		}

		public static bool supportsImageEffects { get { return true; } }
		public static bool supportsRenderTextures { get { return true; } }

		public static bool SupportsRenderTextureFormat(RenderTextureFormat format)
		{
			return true;
		}
	}

	// Draws nothing.
	public sealed class Graphics
	{
		public static void Blit(Texture source, RenderTexture dest, Material mat, int pass)
		{
		}

		public static void DrawMesh(Mesh mesh, Matrix4x4 matrix, Material material, int layer, Camera camera)
		{
		}
	}

	// Editor drawing: nothing is drawn; the color is kept.
	public sealed class Gizmos
	{
		public static Color color = Color.white;

		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawWireSphere(Vector3 center, float radius) { }
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
	}

	public sealed class StaticBatchingUtility
	{
		public static void Combine(GameObject[] gos, GameObject staticBatchRoot)
		{
		}
	}

	// Memory figures from the runtime's garbage collector.
	public sealed class Profiler
	{
		public static uint usedHeapSize
		{
			get { return (uint)Math.Min(uint.MaxValue, Environment.WorkingSet); }
		}

		public static uint GetMonoHeapSize()
		{
			return (uint)Math.Min(uint.MaxValue, Math.Max(GC.GetGCMemoryInfo().HeapSizeBytes, GC.GetTotalMemory(false)));
		}

		public static uint GetMonoUsedSize()
		{
			return (uint)Math.Min(uint.MaxValue, GC.GetTotalMemory(false));
		}
	}

	public sealed class StackTraceUtility
	{
		public static string ExtractStackTrace()
		{
			return Environment.StackTrace;
		}
	}

	// A phone's own services: no phone here; the calls do nothing.
	public sealed class Handheld
	{
		public static void SetActivityIndicatorStyle(AndroidActivityIndicatorStyle style)
		{
		}

		public static void StartActivityIndicator()
		{
		}

		public static void StopActivityIndicator()
		{
		}
	}

	// The Java bridge of an Android build: UnityPlayer's currentActivity is the app's activity, whose getPackageName answers
	// the app's package name (set by the start); any other class, field or call the stand-in has nothing for answers
	// nothing (null, 0, false).
	public class AndroidJavaObject : IDisposable
	{
		public static string s_package_name;
		const string ACTIVITY = "com.unity3d.player.UnityPlayerActivity";
		readonly string m_class;

		public AndroidJavaObject(string className, params object[] args)
		{
			m_class = className;
		}

		public void Call(string methodName, params object[] args)
		{
		}

		public T Call<T>(string methodName, params object[] args)
		{
			if (m_class == ACTIVITY && methodName == "getPackageName")
				return (T)(object)s_package_name;
			return default(T);
		}

		public T CallStatic<T>(string methodName, params object[] args)
		{
			return default(T);
		}

		public T Get<T>(string fieldName)
		{
			return default(T);
		}

		public T GetStatic<T>(string fieldName)
		{
			if (m_class == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity")
				return (T)(object)new AndroidJavaObject(ACTIVITY);
			return default(T);
		}

		public void Dispose()
		{
		}

		public override string ToString()
		{
			return m_class;
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className)
		{
		}
	}

	public sealed class AndroidJNI
	{
		// JNI_OK: the thread is attached to the VM.
		public static int AttachCurrentThread()
		{
			return 0;
		}
	}

	// A second touch surface (Xperia Play): there is none.
	public sealed class AndroidInput
	{
		public static int touchCountSecondary { get { return 0; } }
		public static bool secondaryTouchEnabled { get { return false; } }

		public static Touch GetSecondaryTouch(int index)
		{
			throw new ArgumentOutOfRangeException("index", "There is no secondary touch surface");
		}
	}
}
