// The device and the scene loader of the start: levels are built by Levels, commands drive Input, NGUI clicks and frames.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;

public static class Host
{
	public static void Boot(string dataFolder, string serverFolder)
	{
		Engine.Reset();
		Directory.CreateDirectory(dataFolder);
		Application.persistentDataPath = Path.GetFullPath(dataFolder);
		Parse.ParseClient.ServerFolder = Path.GetFullPath(serverFolder ?? Path.Combine(dataFolder, "..", "server"));
		Debug.s_log = Environment.GetEnvironmentVariable("GAME_LOG") == "1";
		Levels.Register();
		Engine.LoadLevelNow(0);
	}

	public static void RunFrames(int n)
	{
		for (int i = 0; i < n && !Engine.s_quit; i++)
			Engine.Frame();
	}

	// Runs one command of the device and answers with what the screen shows after it.
	public static string Command(string line)
	{
		string[] parts = line.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
		switch (parts[0])
		{
			case "frames":
				RunFrames(parts.Length > 1 ? int.Parse(parts[1], CultureInfo.InvariantCulture) : 1);
				break;
			case "tap":
				Input.QueueTap(float.Parse(parts[1], CultureInfo.InvariantCulture), float.Parse(parts[2], CultureInfo.InvariantCulture));
				RunFrames(3);
				break;
			case "key":
				Input.QueueKey(Input.KeyOf(parts[1]));
				RunFrames(3);
				break;
			case "screen":
				break;
			default:
				return "unknown command: " + parts[0];
		}
		return Screen();
	}

	// What a player sees: the level, and the IMGUI texts and buttons drawn in the last frame.
	public static string Screen()
	{
		StringBuilder sb = new StringBuilder();
		sb.AppendLine("level " + Application.loadedLevel + " frame " + Time.frameCount);
		foreach (string s in GUI.s_last_frame)
			sb.AppendLine("  " + s);
		return sb.ToString().TrimEnd();
	}
}
