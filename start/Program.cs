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
			else if (args[i] == "--country")
				Host.s_country = args[++i].ToUpperInvariant();
		}
		if (Array.IndexOf(args, "--legacy-menu") >= 0)
			Levels.s_legacy_menu = true;
		if (Array.IndexOf(args, "--offline") >= 0)
			online = false;
		Host.SetNetwork(online);
		SignInOptions.Read(args);
		Host.Boot(data, server);
		// The admin tool that uploads and downloads events and mission data, as its own scene object.
		if (Array.IndexOf(args, "--events-admin") >= 0)
			Levels.BuildEventsAdmin();
		Host.RunFrames(10);
		// The debug autoplay tester, started once the main menu is up: it then plays missions by itself.
		if (Array.IndexOf(args, "--tester") >= 0)
		{
			while (Application.loadedLevel != globals.s_mainmenu_level_ix && !Engine.s_quit)
				Host.RunFrames(1);
			PlayerControllerTester.TesterStart(false);
		}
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
