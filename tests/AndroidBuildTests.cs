using System.Threading;
using GooglePlayGames;
using UnityEngine;
using VelvoNia.Wrappers;
using Xunit;

// The build is the Android one: its UNITY_ANDROID blocks call the device's Java side.
public class AndroidBuildTests
{
	[Fact]
	public void GooglePlayIsTheSocialPlatformTheDeviceHasAnIdAndHasNeitherAnSPenNorATv()
	{
		Fresh.World();
		Social.Active = null;
		new GooglePlayWrapper("1");
		Assert.Same(PlayGamesPlatform.Instance, Social.Active);
		Assert.Matches("^[0-9A-F]{32}$", PlatformUtils.GetDeviceID());
		PlatformUtils.DetectSPen();
		Assert.False(PlatformUtils.s_has_spen);
		Assert.False(PlatformUtils.DetectAndroidTV());
	}

	[Fact]
	public void TheFirstAnalyticsHitOfARunGoesOutWithTheAppsPackageName()
	{
		string dir = Fresh.World();
		Host.GoOnline();
		lock (Host.s_requests)
			Host.s_requests.Clear();
		AchievementsEventsTests.BootToMenu(dir);
		// The run's first hit, the menu's start, goes out with the app's package name.
		string hit = null;
		SpinWait.SpinUntil(() => { lock (Host.s_requests) hit = Host.s_requests.Find(r => r.EndsWith("&el=Start&ev=1")); return hit != null; }, 5000);
		Assert.Contains("&aid=" + Host.PACKAGE_NAME + "&t=event&ec=Mission&", hit);
	}
}
