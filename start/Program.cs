// The start: the host's part of the engine. It sets the data folder, registers a builder for each level the code loads,
// loads level 0, runs frames and reads the player's device commands from standard input, one a line.
using System;
using System.Globalization;
using System.IO;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		string data = Path.Combine(Directory.GetCurrentDirectory(), "data");
		string server = null;
		bool online = true;
		for (int i = 0; i + 1 < args.Length; i++)
		{
			if (args[i] == "--data")
				data = args[++i];
			else if (args[i] == "--server")
				server = args[++i];
		}
		if (Array.IndexOf(args, "--legacy-menu") >= 0)
			Levels.s_legacy_menu = true;
		if (Array.IndexOf(args, "--offline") >= 0)
			online = false;
		if (online)
			Host.GoOnline();
		Host.Boot(data, server);
		// The admin tool that uploads and downloads events and mission data, as its own scene object.
		if (Array.IndexOf(args, "--events-admin") >= 0)
			Levels.BuildEventsAdmin();
		Host.RunFrames(10);
		Console.WriteLine(Host.Screen());
		string line;
		while (!Engine.s_quit && (line = Console.ReadLine()) != null)
		{
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("#"))
				continue;
			if (line == "quit")
				break;
			Console.WriteLine("> " + line);
			Console.WriteLine(Host.Command(line));
		}
		// The app ends (quit, the game's own Application.Quit, or the end of the input) as a device ends it.
		Engine.Quit();
		return 0;
	}
}
