/*
 * Registers itself, reports the level as loaded and hides itself in Awake; whenever OnGUI runs, it
 * restores normal time scale and loads the game-over level by index.
 */
using UnityEngine;

[System.Serializable]
public class gui_game_over : MonoBehaviour
{
	[System.NonSerialized]
	public static gui_game_over s_instance;
	#region Editor
	// Called once after the MonoBehaviours are created
	
	public void Awake () 
	{ 
		s_instance = this;
		globals.LevelLoaded();
		
		gameObject.SetActive(false);
	}
	
	public void OnGUI()
	{
		Time.timeScale = 1;
		globals.LoadLevelMy(globals.s_gameover_level_ix, false);
	}
	
	#endregion
}
