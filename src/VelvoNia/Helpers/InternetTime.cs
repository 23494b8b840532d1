using VelvoNia.Helpers;
using VelvoNia.Wrappers;
using Parse;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


namespace VelvoNia.Helpers {
	public class InternetTime : MonoBehaviour {


		private static DateTime parseUTC = DateTime.MinValue;
		private static DateTime startTime = DateTime.Now;
		private static InternetTime s_instance = null;
		
		public static InternetTime Instance {
			get {
				if (s_instance == null) {
					GameObject go = new GameObject("0_InternetTime");
					s_instance = go.AddComponent<InternetTime>();
				}
				return s_instance;
			}
		}
		
		private static DateTime timeNow;
		private static DateTime lastCheckTime;
		
		private void OnDestroy() {
			s_instance = null;
		}

		private bool initialized = false;
		private bool reloaded = false;
		
		private bool gettingTime = false;
		private bool lastInternetStatusConnected = true;



		private InternetTime() {}


		private IEnumerator Start() {
			while(!ConnectionChecker.FirstTimeChecked) {
				yield return null;
			}
			
			bool ready = false;
			LoadInternetTime(() => ready = true);
			
			while(!ready) {
				yield return null;
			}
			initialized = true;
			StartCoroutine(CoStart());
			
		}
		
		
		
		public static bool Initialized {
			get {
				if (Instance != null)
					return Instance.initialized;
				return false;
			}
		}

		private IEnumerator CoStart() {
			while(true) {
				yield return StartCoroutine(CoUpdate());
			}
		}




		private IEnumerator CoUpdate() {
			bool needReloadTime = Math.Abs((DateTime.Now - lastCheckTime).TotalHours) > 0.5;
			
			timeNow = DateTime.Now;
			if (needReloadTime || !lastInternetStatusConnected) {
				if (ConnectionChecker.Connected) {
					bool ready = false;
					
					yield return new WaitForSeconds(0.5f);
					
					LoadInternetTime(() => ready = true);

					while(!ready)
						yield return null;
				}
			}
			if (reloaded) {
				reloaded = false;
				startTime = DateTime.Now;
			}
			lastInternetStatusConnected = ConnectionChecker.Connected;
		}

		private void LoadInternetTime(System.Action callback) {
			timeNow = DateTime.Now;

			if (!gettingTime && ConnectionChecker.Connected) {
				lastCheckTime = DateTime.Now; 
				gettingTime = true;
				string stackTrace = string.Empty;
				ParseCloud.CallFunctionAsync<object>("getUtcTime", new Dictionary<string, object>()).ContinueWith(t => {
					SocialEx.RecordParseRequest("InternetTime.LoadInternetTime cloud function", stackTrace, true);
					if (!t.IsFaulted) {
						try {
							string s = t.Result as string;
							Logger.LogInfo("Server time UtcNow " + s + System.Environment.NewLine + stackTrace);
							parseUTC = DateTime.Parse(s);
							if (parseUTC.Kind == DateTimeKind.Local) {
								parseUTC = parseUTC.ToUniversalTime(); 
							}
						} catch(Exception) {
							parseUTC = DateTime.MinValue;
						}
						reloaded = true;
					} else {
						Logger.LogException(t.Exception);
					}
					gettingTime = false;

					callback();

				});
			} else {
				callback();
			}
		}
		
		
		public static DateTime UTCNow {
			get {
				try {
					if (parseUTC > DateTime.MinValue) {
						return parseUTC + (timeNow - startTime);
					} else
						return DateTime.UtcNow;
				}	  
				catch (System.Exception ex) {
					Logger.LogException(ex);
					return DateTime.UtcNow;
				}
			}
		}
		
		public static DateTime ShanghaiNow {
			get {
				return UTCNow.AddHours(8);
			}
		}
	}

	public static class Logger {
		public static void LogException(System.Exception ex) {

			if (ex is AggregateException) {
				Debug.LogException(ex);
				if ((ex as AggregateException).InnerException != null) {
					Logger.LogException((ex as AggregateException).InnerException);
				}
				if ((ex as AggregateException).InnerExceptions != null) { 
					foreach (System.Exception ex2 in (ex as AggregateException).InnerExceptions) {
						Logger.LogException(ex2);
					}
				}
			} else {
				Debug.LogException(ex);
			}
		}

		public static void LogInfo(object message) {
			LogInfo(string.Empty + message);
		}

		public static void LogInfo(string message) {
#if DEBUG
			UnityEngine.Debug.LogWarning(message);
#endif
		}
	}

}
