using System;
using System.Collections.Generic;
using UnityEngine;
using Parse;
using VelvoNia.Objects;
using Logger = VelvoNia.Helpers.Logger;

namespace VelvoNia.Wrappers
{
	/// <summary>
	/// Scene object for the Parse backend: Instance is set once Parse is ready (SocialEx waits for
	/// it), and it registers the device for push and sends pushes. The first instance survives
	/// scene loads, and later duplicates destroy themselves.
	/// </summary>
	public class ParseWrapper : MonoBehaviour
	{
		public static ParseWrapper Instance = null;

		public virtual void Awake()
		{
			if (Instance)
			{
				Destroy(gameObject);
			}
			else
			{
				// The backend needs no start-up here, so it is ready at once.
				Instance = this;
				DontDestroyOnLoad(gameObject);
			}
		}

		public virtual void OnDestroy()
		{
			if (Instance == this)
				Instance = null;
		}

		/// <summary>
		/// Registers the device's push token with the backend, for the current player.
		/// </summary>
		public static void RegisterDeviceTokenREST(string deviceToken)
		{
			if (string.IsNullOrEmpty(deviceToken) || GlobalEx.player == null)
				return;

			DeviceDBO device = new DeviceDBO()
			{
				Device_token = deviceToken,
				Player_id = GlobalEx.player.ID
			};
			ParseDBAdapter.SaveDevice(device, res => {
				if (!res)
					Logger.LogInfo("ParseWrapper: device token not registered");
			});
		}

		/// <summary>
		/// Sends the text to the devices; type tells the game what the push is about.
		/// </summary>
		public static void PushNotifications(List<string> deviceTokens, string text, string type)
		{
			if (deviceTokens == null || deviceTokens.Count == 0)
				return;

			try
			{
				ParsePush.SendAsync(deviceTokens, text, type).Wait();
			}
			catch (Exception e)
			{
				Logger.LogException(e);
			}
		}
	}
}
