/*
 * Plain serializable data holders for the menus: splash timing, per-mission display and progress
 * data indexed [mode, difficulty], a name/score pair, and a comparer that orders scores highest
 * first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


[System.Serializable]
public class SplashTextureInfo
{
	public GameObject texture_go;
	
	public float show_time;
	public Color background_color;
	
	public SplashTextureInfo()
	{
		show_time = 5;
		background_color = new Color(0,0,0,1);
	}
}

[System.Serializable]
public class MissionData
{
	public string mission_name;
	public Texture mission_texture;
	public Texture full_screen_texture;

	public string object_name;

	public int level_ix;
	public int[,] score = new int[2,3];
	public int[,] kill_percentage = new int[2,3];

	/// <summary>
	/// Up to 5 achievements per mode; achievements_cnt gives how many slots are filled.
	/// </summary>
	public Achievement[,] achievements = new Achievement[2,5];
	public int[] achievements_cnt = new int[2];
};

[System.Serializable]
public class PlayerScoreData
{
	public string player_name;
	public int score;
}

[System.Serializable]
public class ScoreComparer : IComparer
{
	public virtual int Compare(System.Object trA, System.Object trB)
	{
		int res = (trA as PlayerScoreData).score - (trB as PlayerScoreData).score;
		// Returns 1 when A is lower, so higher scores sort first: 3000 against 5000 gives 1.
		return res < 0 ? 1 : res > 0 ? -1 : 0;
	}
}
