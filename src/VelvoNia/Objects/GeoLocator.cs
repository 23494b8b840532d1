/*
 * Finds the player's country code from their IP address and loads flag textures from resources.
 * Awake stores the component in the static Instance, so other code can reach it once Awake has
 * run. Locate is a coroutine: it clears countryCode, requests a JSON lookup, waits for the reply
 * and cuts the values out of the text by fixed offsets. On an error, a timeout or an empty result,
 * countryCode ends as "XX", so callers should read it after the coroutine finishes.
 */
using VelvoNia.Helpers;
using System.Collections;
using System.Globalization;
using UnityEngine;
using VelvoNia.Objects;

namespace VelvoNia.Objects {
	public class CountryDetection : MonoBehaviour
	{
		public static CountryDetection Instance;

		public virtual void Awake()
		{
			Instance = this;
		}

		/// <summary>
		/// this is what you want
		/// </summary>
		public string countryCode =string.Empty;

		/// <summary>
		/// Path to player flags
		/// </summary>
		public string flagPath = "flags/";
		
		/// <summary>
		/// Flag dimmensions
		/// </summary>
		public Vector2 flagDimensions = new Vector2(56, 42);
		
		public IEnumerator Locate()
		{
			VelvoNia.Helpers.Logger.LogInfo("Locate: "+(string.IsNullOrEmpty(countryCode)? "Current Location" : countryCode)+", ignoring saved data");
			// Because the code is cleared here, the lookup below runs on every call.
			countryCode = string.Empty;
		

			float lng = 0;
			float lat = 0;

			if (countryCode == string.Empty || countryCode == "XX")
			{

				string url = @"http://www.geoplugin.net/json.gp";

				WWW www = new WWW(url);

				float startTime = Time.time;
				// Polls every 0.2 seconds. An error or 8 seconds of waiting ends the loop; if
				// isDone is still false, the else branch sets "XX".
				while (!www.isDone)
				{
					if (www.error != null || Time.time - startTime > 8)
						break;
					yield return new WaitForSeconds(.2f);
				}

				if (www.error != null)
					Debug.Log(www.error);

				if (www.isDone && www.error == null && www.text != null)
				{
					// The key's 11 characters plus 3 for the quote, colon and quote land on the
					// value: in countryCode":"DE" the two characters taken are DE.
					countryCode = www.text.Substring(www.text.IndexOf("countryCode") + 11 + 3, 2);
					Debug.Log("CountryCode from IP: " + countryCode);

					int valueStart = www.text.IndexOf("longitude") + 9 + 3;
					// Subtracting one drops the closing quote before the comma, so "12.5", yields
					// 12.5.
					int valueEnd = www.text.IndexOf(',', valueStart) - 1;

					if (!float.TryParse(www.text.Substring(valueStart, valueEnd - valueStart), NumberStyles.Any, CultureInfo.InvariantCulture, out lng))
					{
						lng = 0;
					}


					valueStart = www.text.IndexOf("latitude") + 8 + 3;
					valueEnd = www.text.IndexOf(',', valueStart) - 1;
					string latTxt = www.text.Substring(valueStart, valueEnd - valueStart);

					if (!float.TryParse(latTxt, NumberStyles.Any, CultureInfo.InvariantCulture, out lat))
					{
						lat = 0;
					}

				}
				else
				{
					countryCode = "XX";
				}
			}

			if (countryCode == string.Empty || countryCode == "XX")
			{
				countryCode = "XX";
			}
			
			yield return null;

			VelvoNia.Helpers.Logger.LogInfo("CountryDetection.Locate: "+countryCode);

		}
				

		public Texture2D LoadFlag(string cc)
		{
            VelvoNia.Helpers.Logger.LogInfo("100percent/flags/" + cc);
			return Resources.Load("100percent/flags/"+cc, typeof(Texture2D)) as Texture2D;
		}
	}
}
