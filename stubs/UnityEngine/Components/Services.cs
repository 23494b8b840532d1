// Stand-in for UnityEngine's static services (QualitySettings, SystemInfo, RenderSettings, Graphics, Gizmos, Profiler, Handheld, the Android bridge...)
// (the engine is not here): settings are kept, the machine's own values are answered, drawing does nothing, and the
// Android Java bridge fails as on a device without a Java VM.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;

namespace UnityEngine
{
	public enum QualityLevel { Fastest = 0, Fast = 1, Simple = 2, Good = 3, Beautiful = 4, Fantastic = 5 }

	public enum FogMode { Linear = 1, Exponential = 2, ExponentialSquared = 3 }

	public enum DeviceType { Unknown = 0, Handheld = 1, Console = 2, Desktop = 3 }

	public enum AndroidActivityIndicatorStyle { DontShow = -1, Large = 0, InversedLarge = 1, Small = 2, InversedSmall = 3 }

	public enum iOSActivityIndicatorStyle { DontShow = -1, WhiteLarge = 0, White = 1, Gray = 2 }

	public sealed class QualitySettings
	{
		static int s_level = (int)QualityLevel.Good;
		public static int masterTextureLimit;
		public static int maximumLODLevel;
		public static float lodBias = 1f;
		public static bool softVegetation = true;
		public static int pixelLightCount = 2;
		public static float shadowDistance = 40f;
		public static int antiAliasing;
		public static int vSyncCount = 1;
		public static int anisotropicFiltering;
		public static int particleRaycastBudget = 256;

		public static string[] names
		{
			get { return Enum.GetNames(typeof(QualityLevel)); }
		}

		public static QualityLevel currentLevel
		{
			get { return (QualityLevel)s_level; }
			set { SetQualityLevel((int)value, true); }
		}

		public static int GetQualityLevel()
		{
			return s_level;
		}

		public static void SetQualityLevel(int index)
		{
			SetQualityLevel(index, true);
		}

		public static void SetQualityLevel(int index, bool applyExpensiveChanges)
		{
			s_level = Mathf.Clamp(index, 0, names.Length - 1);
		}

		public static void IncreaseLevel()
		{
			SetQualityLevel(s_level + 1);
		}

		public static void DecreaseLevel()
		{
			SetQualityLevel(s_level - 1);
		}
	}

	// What this machine is; there is no graphics device, but the engine stand-in takes every texture and effect setting.
	public sealed class SystemInfo
	{
		static string s_device_id;

		public static string deviceUniqueIdentifier
		{
			get
			{
				if (s_device_id == null)
				{
					const string key = "UnityEngine.SystemInfo.deviceUniqueIdentifier";
					s_device_id = PlayerPrefs.GetString(key, string.Empty);
					if (s_device_id.Length == 0)
					{
						s_device_id = Guid.NewGuid().ToString("N");
						PlayerPrefs.SetString(key, s_device_id);
						PlayerPrefs.Save();
					}
				}
				return s_device_id;
			}
		}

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

		public static string deviceName { get { return Environment.MachineName; } }
		public static DeviceType deviceType { get { return DeviceType.Desktop; } }
		public static string operatingSystem { get { return RuntimeInformation.OSDescription; } }
		public static int processorCount { get { return Environment.ProcessorCount; } }
		public static string processorType { get { return RuntimeInformation.ProcessArchitecture.ToString(); } }

		public static int systemMemorySize
		{
			get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)); }
		}

		public static int graphicsMemorySize { get { return 0; } }
		public static string graphicsDeviceName { get { return "None"; } }
		public static string graphicsDeviceVendor { get { return "None"; } }
		public static string graphicsDeviceVersion { get { return "None"; } }
		public static int graphicsDeviceID { get { return 0; } }
		public static int graphicsDeviceVendorID { get { return 0; } }
		public static int graphicsShaderLevel { get { return 30; } }
		public static bool supportsImageEffects { get { return true; } }
		public static bool supportsRenderTextures { get { return true; } }
		public static bool supportsShadows { get { return true; } }
		public static bool supportsVibration { get { return false; } }
		public static bool supportsAccelerometer { get { return false; } }
		public static bool supportsGyroscope { get { return false; } }
		public static bool supportsLocationService { get { return false; } }
		public static int maxTextureSize { get { return 4096; } }

		public static bool SupportsRenderTextureFormat(RenderTextureFormat format)
		{
			return true;
		}
	}

	public sealed class RenderSettings
	{
		public static bool fog;
		public static FogMode fogMode = FogMode.ExponentialSquared;
		public static Color fogColor = Color.gray;
		public static float fogDensity = 0.01f;
		public static float fogStartDistance;
		public static float fogEndDistance = 300f;
		public static Color ambientLight = new Color(0.2f, 0.2f, 0.2f, 1f);
		public static Material skybox;
		public static float haloStrength = 0.5f;
		public static float flareStrength = 1f;
	}

	public sealed class LightmapData
	{
		public Texture2D lightmapFar;
		public Texture2D lightmapNear;
	}

	public enum LightmapsMode { Single = 0, Dual = 1, Directional = 2 }

	public sealed class LightmapSettings
	{
		public static LightmapData[] lightmaps = new LightmapData[0];
		public static LightmapsMode lightmapsMode = LightmapsMode.Single;
	}

	// Draws nothing.
	public sealed class Graphics
	{
		public static void Blit(Texture source, RenderTexture dest)
		{
		}

		public static void Blit(Texture source, RenderTexture dest, Material mat)
		{
		}

		public static void Blit(Texture source, RenderTexture dest, Material mat, int pass)
		{
		}

		public static void Blit(Texture source, Material mat)
		{
		}

		public static void Blit(Texture source, Material mat, int pass)
		{
		}

		public static void DrawMesh(Mesh mesh, Matrix4x4 matrix, Material material, int layer)
		{
		}

		public static void DrawMesh(Mesh mesh, Matrix4x4 matrix, Material material, int layer, Camera camera)
		{
		}

		public static void DrawMesh(Mesh mesh, Matrix4x4 matrix, Material material, int layer, Camera camera, int submeshIndex)
		{
		}

		public static void DrawMesh(Mesh mesh, Vector3 position, Quaternion rotation, Material material, int layer)
		{
		}

		public static void DrawTexture(Rect screenRect, Texture texture)
		{
		}

		public static void DrawTexture(Rect screenRect, Texture texture, Material mat)
		{
		}
	}

	// Editor drawing: nothing is drawn; the color is kept.
	public sealed class Gizmos
	{
		public static Color color = Color.white;
		public static Matrix4x4 matrix = Matrix4x4.identity;

		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawRay(Vector3 from, Vector3 direction) { }
		public static void DrawRay(Ray r) { }
		public static void DrawSphere(Vector3 center, float radius) { }
		public static void DrawWireSphere(Vector3 center, float radius) { }
		public static void DrawCube(Vector3 center, Vector3 size) { }
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
		public static void DrawIcon(Vector3 center, string name) { }
		public static void DrawIcon(Vector3 center, string name, bool allowScaling) { }
		public static void DrawFrustum(Vector3 center, float fov, float maxRange, float minRange, float aspect) { }
	}

	public sealed class StaticBatchingUtility
	{
		public static void Combine(GameObject staticBatchRoot)
		{
		}

		public static void Combine(GameObject[] gos, GameObject staticBatchRoot)
		{
		}
	}

	// Memory figures from the runtime's garbage collector.
	public sealed class Profiler
	{
		public static bool enabled;
		public static string logFile;
		public static bool enableBinaryLog;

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

		public static void BeginSample(string name)
		{
		}

		public static void BeginSample(string name, Object targetObject)
		{
		}

		public static void EndSample()
		{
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
		static int s_style = (int)AndroidActivityIndicatorStyle.DontShow;
		static bool s_indicator;
		public static bool use32BitDisplayBuffer = true;

		public static void Vibrate()
		{
		}

		public static void SetActivityIndicatorStyle(AndroidActivityIndicatorStyle style)
		{
			s_style = (int)style;
		}

		public static void SetActivityIndicatorStyle(iOSActivityIndicatorStyle style)
		{
			s_style = (int)style;
		}

		public static int GetActivityIndicatorStyle()
		{
			return s_style;
		}

		public static void StartActivityIndicator()
		{
			s_indicator = true;
		}

		public static void StopActivityIndicator()
		{
			s_indicator = false;
		}

		public static bool PlayFullScreenMovie(string path)
		{
			return false;
		}
	}

	// The Java bridge of an Android build: this device has no Java VM, so no Java class or object can be reached and
	// making one fails, as it does on a device without the VM.
	public class AndroidJavaObject : IDisposable
	{
		readonly string m_class;

		public AndroidJavaObject(string className, params object[] args)
		{
			m_class = className;
			throw new Exception("JNI: no Java VM on this device to find " + className);
		}

		public void Call(string methodName, params object[] args)
		{
		}

		public T Call<T>(string methodName, params object[] args)
		{
			return default(T);
		}

		public void CallStatic(string methodName, params object[] args)
		{
		}

		public T CallStatic<T>(string methodName, params object[] args)
		{
			return default(T);
		}

		public T Get<T>(string fieldName)
		{
			return default(T);
		}

		public void Set<T>(string fieldName, T val)
		{
		}

		public T GetStatic<T>(string fieldName)
		{
			return default(T);
		}

		public void SetStatic<T>(string fieldName, T val)
		{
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
		// JNI_ERR: there is no VM to attach to.
		public static int AttachCurrentThread()
		{
			return -1;
		}

		public static int DetachCurrentThread()
		{
			return 0;
		}
	}

	// A second touch surface (Xperia Play): there is none.
	public sealed class AndroidInput
	{
		public static int touchCountSecondary { get { return 0; } }
		public static bool secondaryTouchEnabled { get { return false; } }
		public static int secondaryTouchWidth { get { return 0; } }
		public static int secondaryTouchHeight { get { return 0; } }

		public static Touch GetSecondaryTouch(int index)
		{
			throw new ArgumentOutOfRangeException("index", "There is no secondary touch surface");
		}
	}
}
