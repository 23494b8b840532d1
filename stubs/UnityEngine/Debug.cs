// Stand-in for UnityEngine.Debug (the engine is not here): the log goes to standard error; drawing calls do nothing.
using System;

namespace UnityEngine
{
	public sealed class Debug
	{
		// The start may turn the plain log off; errors are always written.
		public static bool s_log = true;

		public static void Log(object message) { if (s_log) Console.Error.WriteLine(message); }
		public static void LogWarning(object message) { Log(message); }
		public static void LogError(object message) { Console.Error.WriteLine("ERROR: " + message); }
		public static void LogException(Exception exception) { Console.Error.WriteLine("EXCEPTION: " + exception); }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
	}
}
