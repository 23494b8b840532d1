// Stand-in for UnityEngine.Application and Time (the engine is not here): levels load through the start's builders; time advances by a fixed frame step.
using System;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform { WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

	public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }

	public sealed class Application
	{
		internal static int s_loaded_level = -1;
		static string s_data_path;
		public static int targetFrameRate = -1;
		public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
		public static NetworkReachability internetReachability = NetworkReachability.NotReachable;
		public static string version = "1.0";

		public static int loadedLevel
		{
			get { return s_loaded_level; }
		}

		public static int levelCount
		{
			get
			{
				int n = 0;
				foreach (int ix in Engine.s_level_builders.Keys)
					n = Math.Max(n, ix + 1);
				return n;
			}
		}

		/// <summary>
		/// Always true here; in Unity it is false in the editor outside play mode.
		/// </summary>
		public static bool isPlaying
		{
			get { return true; }
		}

		public static bool isEditor
		{
			get { return false; }
		}

		// The player's data folder; the start sets it, and PlayerPrefs keeps its file there.
		public static string persistentDataPath
		{
			get
			{
				if (s_data_path == null)
					s_data_path = Path.Combine(Directory.GetCurrentDirectory(), "data");
				return s_data_path;
			}
			set
			{
				s_data_path = value;
				PlayerPrefs.Reload();
			}
		}

		/// <summary>
		/// Here the same folder as persistentDataPath; Unity gives the game's own data folder.
		/// </summary>
		public static string dataPath
		{
			get { return persistentDataPath; }
		}

		public static void LoadLevel(int index)
		{
			Engine.RequestLevel(index);
		}

		public static void LoadLevel(string name)
		{
			int ix = Engine.LevelIndex(name);
			if (ix < 0)
				Debug.LogError("Level '" + name + "' is not in the build");
			else
				Engine.RequestLevel(ix);
		}

		/// <summary>
		/// Only logs the URL; Unity opens it.
		/// </summary>
		public static void OpenURL(string url)
		{
			Debug.Log("OpenURL " + url);
		}

		public static void Quit()
		{
			Engine.s_quit = true;
		}
	}

	public sealed class Time
	{
		static float s_time, s_unscaled_time, s_level_load_time, s_fixed_time, s_fixed_acc;
		static float s_delta, s_unscaled_delta;
		static bool s_in_fixed;
		public static float timeScale = 1f;
		public static float fixedDeltaTime = 0.02f;
		public static float maximumDeltaTime = 0.3333333f;
		// The length of one frame of the player loop; the start may change it.
		public static float s_frame_step = 1f / 30f;
		static int s_frame_count;

		public static float time { get { return s_in_fixed ? s_fixed_time : s_time; } }
		public static float deltaTime { get { return s_in_fixed ? fixedDeltaTime : s_delta; } }
		/// <summary>
		/// Not smoothed here, just the last frame's scaled delta.
		/// </summary>
		public static float smoothDeltaTime { get { return s_delta; } }
		public static float unscaledDeltaTime { get { return s_unscaled_delta; } }
		/// <summary>
		/// Counts fixed frame steps, not wall-clock time as in Unity.
		/// </summary>
		public static float realtimeSinceStartup { get { return s_unscaled_time; } }
		public static float timeSinceLevelLoad { get { return s_time - s_level_load_time; } }
		public static int frameCount { get { return s_frame_count; } }

		internal static void BeginFrame()
		{
			s_frame_count++;
			s_unscaled_delta = s_frame_step;
			s_unscaled_time += s_frame_step;
			s_delta = Math.Min(s_frame_step, maximumDeltaTime) * timeScale;
			s_time += s_delta;
			s_fixed_acc += s_delta;
		}

		internal static int FixedStepsThisFrame()
		{
			int n = 0;
			while (s_fixed_acc >= fixedDeltaTime && fixedDeltaTime > 0f)
			{
				s_fixed_acc -= fixedDeltaTime;
				n++;
			}
			return n;
		}

		internal static void BeginFixedStep()
		{
			s_fixed_time += fixedDeltaTime;
			s_in_fixed = true;
		}

		internal static void EndFixedStep()
		{
			s_in_fixed = false;
		}

		internal static void OnLevelLoaded()
		{
			s_level_load_time = s_time;
		}
	}
}
