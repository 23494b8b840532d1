// Stand-in for UnityEngine's Event (IMGUI; the engine is not here): during the OnGUI pass the current event is a Repaint.
namespace UnityEngine
{
	public enum EventType { ScrollWheel = 6, Repaint = 7 }

	public class Event
	{
		public EventType type;
		public Vector2 delta;

		// Set for the OnGUI pass only; null outside it, as in Unity.
		public static Event current { get; internal set; }
	}
}
