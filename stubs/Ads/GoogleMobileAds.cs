// Stand-in for GoogleMobileAds.Api (the ad service is not here): requests are built, but no ad ever loads or shows.
namespace GoogleMobileAds.Api
{
	public sealed class AdRequest
	{
		public sealed class Builder
		{
			public Builder AddTestDevice(string deviceId)
			{
				return this;
			}

			public AdRequest Build()
			{
				return new AdRequest();
			}
		}
	}

	public sealed class InterstitialAd
	{
		public InterstitialAd(string adUnitId)
		{
		}

		// There is no ad network to answer, so the ad never loads.
		public void LoadAd(AdRequest request)
		{
		}

		public bool IsLoaded()
		{
			return false;
		}

		// Shows only a loaded ad, and none ever loads.
		public void Show()
		{
		}

		public void Destroy()
		{
		}
	}

	public sealed class BannerView
	{
		public void Hide()
		{
		}
	}
}
