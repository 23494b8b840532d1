// Stand-in for UnityEngine's Event (IMGUI; the engine is not here): during the OnGUI pass the current event is a Repaint at the device's pointer.
namespace UnityEngine
{
	public enum EventType { MouseDown = 0, MouseUp = 1, MouseMove = 2, MouseDrag = 3, KeyDown = 4, KeyUp = 5, ScrollWheel = 6, Repaint = 7, Layout = 8, Used = 12 }

	public class Event
	{
		public EventType type;
		public Vector2 mousePosition;
		public Vector2 delta;

		// Set for the OnGUI pass only; null outside it, as in Unity.
		public static Event current { get; internal set; }
	}
}
