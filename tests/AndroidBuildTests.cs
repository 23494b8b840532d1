using GooglePlayGames;
using UnityEngine;
using VelvoNia.Wrappers;
using Xunit;

// The build is the Android one: its UNITY_ANDROID blocks run on a device without a Java VM.
public class AndroidBuildTests
{
	[Fact]
	public void GooglePlayIsTheSocialPlatformTheDeviceHasAnIdAndTheJavaCallsFailIntoTheirCatch()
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
}
