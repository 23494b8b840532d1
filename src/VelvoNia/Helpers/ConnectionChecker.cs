/*
 * Tracks internet reachability through a scene component that registers itself as the shared
 * instance in Awake and unregisters in OnDestroy. Update starts a check coroutine once per period
 * when none is running, and between checks it marks the connection lost as soon as the OS reports
 * no reachability. A check downloads the ping addresses in order until one returns a small body,
 * and a change from lost to connected raises InternetReconnected.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace VelvoNia.Helpers
{
	public class ConnectionChecker : MonoBehaviour
	{
		public static event ConnectionEventHandler InternetReconnected;
		
		private static ConnectionChecker s_instance = null;
		public static ConnectionChecker Instance
		{
			get
			{
				return s_instance;
			}
		}
		
		private ConnectionChecker() {}
		
		private const float checkPeriod  = 60f;
		private const float maxResponseTime = 5f;
		private bool lostConnection;
		private float lastCheckTime;
		private bool firstTimeChecked = false;
		private bool hasInternetConnection = true;
		private bool finished = true;
		
		private static List<string> pingAddresses = new List<string>()
		{
			@"https://www.google-analytics.com/__utm.gif", 
			@"http://www.game-studio.example/_ping.txt",
		};
		
		void OnApplicationPause( bool pause )
		{
			if( pause )
				return;
			
			// Resuming resets the state to connected and unchecked, so a loss that spanned the
			// pause raises no InternetReconnected, and the next Update checks immediately.
			lostConnection = false;
			hasInternetConnection = true;
			firstTimeChecked = false;
			
			CheckConnection();
		}
		
		public static bool FirstTimeChecked
		{
			get
			{
				if( ConnectionChecker.Instance != null )
					return ConnectionChecker.Instance.firstTimeChecked;
				return false;
			}
		}
		
		void Awake()
		{
			s_instance = this;
			CheckConnection();
		}
		
		void OnDestroy()
		{
			s_instance = null;
		}
		
		// Use this for initialization
		void Start()
		{
		}
		
		// Update is called once per frame
		void Update()
		{	
			// finished keeps checks from overlapping.
			if( finished && Time.time - lastCheckTime > checkPeriod )
				StartCoroutine( CheckConnectionCR() );
			else if( !FastCheckOK )
				hasInternetConnection = false;
		}
		
		private bool FastCheckOK
		{
			get
			{
				switch( Application.internetReachability )
				{
				case NetworkReachability.ReachableViaCarrierDataNetwork:
					return true;
				case NetworkReachability.ReachableViaLocalAreaNetwork:
					return true;
				case NetworkReachability.NotReachable:
					return false;
				}
				
				return false;
			}
		}
		
		private IEnumerator CheckConnectionCR()
		{
			finished = false;
			if( !FastCheckOK )
			{
				hasInternetConnection = false;
			}
			else
			{
				bool ok = false;
				foreach( string pingAddress in pingAddresses )
				{
					WWW www_test = new WWW( pingAddress );
					yield return www_test;
					// A ping counts only when there is no error and the body is 1 to 39 bytes
					// long.
					if( www_test != null && www_test.error == null && www_test.isDone && www_test.size > 0 && www_test.size < 40 )
						ok = true;
					Logger.LogInfo( pingAddress + " " + ok );
					if( ok )
						break;
				}
				
				hasInternetConnection = ok;
			}
			
			lastCheckTime = Time.time;
			// After a failure the next check comes 10 seconds sooner, at 50 seconds instead of 60.
			if( !hasInternetConnection )
				lastCheckTime -= 10f;
			
			finished = true;
			firstTimeChecked = true;
			
			if( lostConnection && hasInternetConnection )
				OnConnectionReconnected();
			
			lostConnection = !hasInternetConnection;
			yield return null;
		}
		
		public void OnConnectionReconnected()
		{
			Logger.LogInfo( "OnConnectionReconnected event fired" );
			
			if( ConnectionChecker.InternetReconnected != null )
				ConnectionChecker.InternetReconnected(); // fire the event;
		}
		
		public void CheckConnection()
		{
			// Backdating by one second past the period makes Update's elapsed-time test pass on
			// its next frame if no check is running.
			lastCheckTime = Time.time - checkPeriod - 1f;  // Check immediately
		}

		public static bool Connected
		{
			get
			{
				if( ConnectionChecker.Instance != null )
					return ConnectionChecker.Instance.hasInternetConnection && ConnectionChecker.Instance.FastCheckOK;
				return false;
			}
		}
	}
}
