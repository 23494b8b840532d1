using UnityEngine;
using System;

/// <summary>
/// A reward shown with the photo of the player it comes from (a challenge's sender).
/// </summary>
[Serializable]
public class RewardWithPhoto
{
	public Reward reward;
	public Texture2D player_photo;
}
