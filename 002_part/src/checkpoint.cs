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
		
		
		// Mode 1 is skipped when survival is off and mode 0 when arcade is off; any other mode
		// always triggers.
		if (globals.s_game_mode == 1 && !survival)
			return;
		
		if (globals.s_game_mode == 0 && !arcade)
			return;
		
		// Set once and never cleared here, so later entries return early at the top.
		m_trigerred = true;
	}
}
