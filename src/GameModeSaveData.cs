using System;
using UnityEngine;

/// <summary>
/// Plain serializable record, not a component, holding a level's best results.
/// </summary>
[Serializable]
public class GameModeSaveData {
///how high on the scoreboard the level was completed
public int score_high;
///what the highest percentage of the enemies that have been killed in this level
public int kill_percentage_high;
}
