// Stand-in for the Google Play OBB downloader plug-in (the plug-in is not here): the game's data is already in the data folder, so no expansion file is needed or fetched.
using UnityEngine;

public static class GooglePlayDownloader
{
	public static string GetExpansionFilePath()
	{
		return Application.dataPath;
	}

	// The main data is already at the expansion path, so it is answered at once and nothing waits for a download.
	public static string GetMainOBBPath(string expansionFilePath)
	{
		return expansionFilePath;
	}

	public static void FetchOBB()
	{
	}
}
