// Stand-in for Unity Ads' UnityEngine.Advertisements.Advertisement (the service is not here): not supported on this device, so never initialized and never ready.
namespace UnityEngine.Advertisements
{
	public static class Advertisement
	{
		public static bool allowPrecache;

		public static bool isSupported
		{
			get { return false; }
		}

		public static bool isInitialized
		{
			get { return false; }
		}

		// Unsupported here: nothing starts, so isInitialized stays false.
		public static void Initialize(string appId, bool testMode)
		{
		}

		public static bool IsReady()
		{
			return false;
		}
	}
}
