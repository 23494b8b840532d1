/*
 * Two entry points that each record a stat and save the global stats at once.
 */
using UnityEngine;
[System.Serializable]
public class CSharpBridge : MonoBehaviour
{
	public void OnSendChallenge()
	{
		Stats.AddStats(eEnemyType.CHALLENGE_SEND);
		Stats.SaveGlobalStats();
	}
	
	public void OnSendFacebookFriendInvitation()
	{
		Stats.AddStats(eEnemyType.FACEBOOK_FRIEND_INVITED);
		Stats.SaveGlobalStats();
	}
}
