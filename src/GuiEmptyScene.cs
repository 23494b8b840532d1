using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// The empty level passed through between two heavy levels, so the first is gone before the next
/// loads. LoadEmptySceneThenLevel loads it; its GuiEmptyScene then loads the named level.
/// </summary>
[Serializable]
public class GuiEmptyScene : MonoBehaviour
{
	public const string EMPTY_SCENE_NAME = "EmptyScene";

	[NonSerialized]
	public static string s_next_level_name = string.Empty;

	public static void LoadEmptySceneThenLevel(string _level_name)
	{
		s_next_level_name = _level_name;
		Application.LoadLevel(EMPTY_SCENE_NAME);
	}

	public virtual IEnumerator Start()
	{
		globals.LevelLoaded();
		Resources.UnloadUnusedAssets();
		GC.Collect();
		// One frame on the empty level before the next load.
		yield return null;
		string level_name = s_next_level_name;
		s_next_level_name = string.Empty;
		if (!string.IsNullOrEmpty(level_name))
			Application.LoadLevel(level_name);
	}
}
