using System;
using System.Collections.Generic;
using UnityEngine;
using VelvoNia.Objects;

namespace VelvoNia.Wrappers
{
	public enum GameNotificationType
	{
		Achievement,
		Events,
		Challenges
	}

	/// <summary>
	/// The push types sent with a remote notification (SocialEx once named it FenlaVia).
	/// </summary>
	public enum LANVORARemoteNotifyTypes
	{
		Challenge
	}

	/// <summary>
	/// Scene object for the device's notifications: the push token, the badge counts per kind and
	/// the events raised when a challenge or chat message arrives.
	/// </summary>
	public class NotificationsWrapper : MonoBehaviour
	{
		public static NotificationsWrapper Instance;
		public static event Action NewChallengeNotify;
		public static event Action NewChatMessageNotify;

		/// <summary>
		/// The device's push token; empty until the device registers for push.
		/// </summary>
		public string deviceToken = string.Empty;
		public Dictionary<GameNotificationType, int> counts = new Dictionary<GameNotificationType, int>();
		public bool achievementsLoaded = false;

		public virtual void Awake()
		{
			Instance = this;
		}

		/// <summary>
		/// The challenges' count also goes to the menu's challenge counters (hidden pages too): shown with the count,
		/// hidden at 0.
		/// </summary>
		public void SetNotificationsCount(GameNotificationType type, int count)
		{
			counts[type] = count;
			if (type != GameNotificationType.Challenges)
				return;
			foreach (ChallengesCounter counter in Resources.FindObjectsOfTypeAll<ChallengesCounter>())
			{
				counter.counter_label.text = count.ToString();
				counter.counter_label.gameObject.SetActive(count > 0);
				counter.counter_sprite.gameObject.SetActive(count > 0);
			}
		}

		public void AchievementsLoaded()
		{
			achievementsLoaded = true;
		}
	}
}
