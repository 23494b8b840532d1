// Stand-in for UnityEngine's Input and Screen (the engine is not here): the device is the start, which feeds taps, clicks, keys and tilt.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase { Began = 0, Moved = 1, Ended = 3, Canceled = 4 }

	public enum DeviceOrientation { Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4 }

	public enum ScreenOrientation { Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5 }

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
		Mouse0 = 323, Mouse1, Mouse2,
		JoystickButton0 = 330, JoystickButton1, JoystickButton2, JoystickButton3, JoystickButton4, JoystickButton5, JoystickButton6, JoystickButton7, JoystickButton8, JoystickButton9
	}

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public TouchPhase phase;
	}

	public sealed class Input
	{
		// What the device does this frame and the next; the start queues it.
		static readonly Queue<Action> s_next = new Queue<Action>();
		static readonly HashSet<KeyCode> s_held = new HashSet<KeyCode>(), s_down = new HashSet<KeyCode>(), s_up = new HashSet<KeyCode>();
		static readonly List<Touch> s_touches = new List<Touch>();
		static bool s_mouse_held, s_mouse_down, s_mouse_up;
		internal static Vector2? s_gui_tap;
		public static Vector3 mousePosition;
		public static Vector3 acceleration = new Vector3(0f, 0f, -1f);
		public static DeviceOrientation deviceOrientation = DeviceOrientation.LandscapeLeft;
		public static bool simulateMouseWithTouches = true;
		public static bool touchSupported = true;

		// A tap at (x, y) in screen points from the top left, as IMGUI counts: down this frame, up the next.
		public static void QueueTap(float x, float y)
		{
			Vector2 p = new Vector2(x, Screen.height - y);
			s_next.Enqueue(() => { Press(p, TouchPhase.Began); s_mouse_down = s_mouse_held = true; });
			s_next.Enqueue(() => { Press(p, TouchPhase.Ended); s_mouse_up = true; s_mouse_held = false; s_gui_tap = new Vector2(x, y); });
		}

		public static void QueueKey(KeyCode key)
		{
			s_next.Enqueue(() => { s_down.Add(key); s_held.Add(key); });
			s_next.Enqueue(() => { s_up.Add(key); s_held.Remove(key); });
		}

		static void Press(Vector2 p, TouchPhase phase)
		{
			mousePosition = new Vector3(p.x, p.y, 0f);
			s_touches.Add(new Touch { fingerId = 0, position = p, phase = phase });
		}

		internal static void BeginFrame()
		{
			if (s_next.Count > 0)
				s_next.Dequeue()();
		}

		internal static void EndFrame()
		{
			s_down.Clear();
			s_up.Clear();
			s_touches.Clear();
			s_mouse_down = s_mouse_up = false;
			s_gui_tap = null;
		}

		public static int touchCount { get { return s_touches.Count; } }
		public static Touch GetTouch(int index) { return s_touches[index]; }

		public static bool GetMouseButton(int button) { return button == 0 && s_mouse_held; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && s_mouse_down; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && s_mouse_up; }

		public static bool GetKeyDown(KeyCode key) { return s_down.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return s_up.Contains(key); }

		public static KeyCode KeyOf(string name)
		{
			KeyCode k;
			if (name.Length == 1 && char.IsDigit(name[0]))
				return KeyCode.Alpha0 + (name[0] - '0');
			if (Enum.TryParse(name, true, out k))
				return k;
			switch (name.ToLowerInvariant())
			{
				case "up": return KeyCode.UpArrow;
				case "down": return KeyCode.DownArrow;
				case "left": return KeyCode.LeftArrow;
				case "right": return KeyCode.RightArrow;
				case "escape": case "esc": return KeyCode.Escape;
				case "enter": return KeyCode.Return;
				case "space": return KeyCode.Space;
			}
			return KeyCode.None;
		}

		public static bool anyKeyDown { get { return s_down.Count > 0 || s_mouse_down; } }

		public static float GetAxisRaw(string axisName)
		{
			switch (axisName)
			{
				case "Horizontal": return (s_held.Contains(KeyCode.RightArrow) ? 1f : 0f) - (s_held.Contains(KeyCode.LeftArrow) ? 1f : 0f);
				case "Vertical": return (s_held.Contains(KeyCode.UpArrow) ? 1f : 0f) - (s_held.Contains(KeyCode.DownArrow) ? 1f : 0f);
			}
			return 0f;
		}

		public static float GetAxis(string axisName)
		{
			// This returns the raw value with no smoothing; Unity's GetAxis eases toward the keys
			// by the axis's sensitivity and gravity.
			return GetAxisRaw(axisName);
		}

		public static string[] GetJoystickNames()
		{
			// No joystick is ever reported here; Unity lists the connected ones.
			return new string[0];
		}
	}

	public sealed class Screen
	{
		public static int width = 1280;
		public static int height = 720;
		public static float dpi = 160f;
		static ScreenOrientation s_orientation = ScreenOrientation.LandscapeLeft;

		// The device turns to the orientation asked for: a portrait screen is taller than wide.
		public static ScreenOrientation orientation
		{
			get { return s_orientation; }
			set
			{
				s_orientation = value;
				bool portrait = value == ScreenOrientation.Portrait || value == ScreenOrientation.PortraitUpsideDown;
				if (value != ScreenOrientation.AutoRotation && portrait != height > width)
				{
					int w = width;
					width = height;
					height = w;
				}
			}
		}
		public static bool autorotateToPortrait, autorotateToPortraitUpsideDown, autorotateToLandscapeLeft = true, autorotateToLandscapeRight = true;
		public static int sleepTimeout;
		public static bool showCursor = true;

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			// The fullscreen flag is ignored here; in Unity it switches fullscreen mode.
			Screen.width = width;
			Screen.height = height;
		}
	}

	public sealed class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}
}
