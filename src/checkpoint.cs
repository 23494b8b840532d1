using UnityEngine;

[System.Serializable]
public class checkpoint : MonoBehaviour {
	
		
	public bool level_end = false;
	
	public bool arcade = true;
	public bool survival = true;

	private bool m_trigerred = false;
		
	public virtual void OnTriggerEnterMy  ()
	{
		if (m_trigerred)
			return;
		
		
		// GM_SURVIVE is skipped when survival is off and GM_ARCADE when arcade is off; any other
		// mode always triggers.
		if (globals.s_game_mode == (int)eGameMode.GM_SURVIVE && !survival)
			return;
		
		if (globals.s_game_mode == (int)eGameMode.GM_ARCADE && !arcade)
			return;
		
		// Set once and never cleared here, so later entries return early at the top.
		m_trigerred = true;

		// The level's end marker wins the level (a victory clears the checkpoint). Any other checkpoint
		// saves the level and its difficulty, which LoadCheckpointAndLevel and the legacy menu's
		// Continue go on from.
		if (level_end)
		{
			if (globals.s_instance)
				globals.s_instance.MissionVictory(1f, null, true, 3f);
			return;
		}
		PlayerPrefs.SetInt("level_ix" + globals.GetGMSufix(), Application.loadedLevel);
		PlayerPrefs.SetInt("difficulty" + globals.GetGMSufix(), globals.s_difficulty);
	}
}
