using System.Collections;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Fresh
{
	// A new world and a new data folder, as a first run of the game has.
	public static string World()
	{
		string dir = Path.Combine(Path.GetTempPath(), "game-tests", Path.GetRandomFileName());
		Directory.CreateDirectory(dir);
		Engine.Reset();
		Screen.orientation = ScreenOrientation.LandscapeLeft;
		Application.persistentDataPath = Path.Combine(dir, "data");
		Parse.ParseClient.ServerFolder = Path.Combine(dir, "server");
		Parse.ParseClient.Offline = false;
		return dir;
	}
}
