/*
 * Shows the stored survival score, or 0 when none is stored, in survive mode, and "0" for every
 * other mode.
 */
using UnityEngine;
using VelvoNia.Helpers;
using VelvoNia.ScoreSystem;
using VelvoNia.Wrappers;

[System.Serializable]
public class GuiScore : MonoBehaviour
{
	public eGameMode score_type = eGameMode.GM_ARCADE;
	public UILabel score_label;
	
	virtual public void UpdateGui()
	{
		if(score_label)
			if(score_type == eGameMode.GM_SURVIVE)
				score_label.text = ScorePrefs.GetInt(ScoreTypes.Survival.ToString(), 0).ToString();
			else
				score_label.text = "0";
	}
}
