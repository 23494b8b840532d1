// Stand-in for GoogleMobileAds.Api (the ad service is not here): requests are built as asked, but no ad ever loads or shows.
using System.Collections.Generic;

namespace GoogleMobileAds.Api
{
	public sealed class AdRequest
	{
		readonly List<string> m_test_devices;

		AdRequest(List<string> testDevices)
		{
			m_test_devices = testDevices;
		}

		public List<string> TestDevices
		{
			get { return m_test_devices; }
		}

		public sealed class Builder
		{
			readonly List<string> m_test_devices = new List<string>();

			public Builder AddTestDevice(string deviceId)
			{
				m_test_devices.Add(deviceId);
				return this;
			}

			public AdRequest Build()
			{
				return new AdRequest(new List<string>(m_test_devices));
			}
		}
	}

	public sealed class InterstitialAd
	{
		readonly string m_ad_unit_id;
		bool m_destroyed;

		public InterstitialAd(string adUnitId)
		{
			m_ad_unit_id = adUnitId;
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
			m_destroyed = true;
		}
	}

	public sealed class BannerView
	{
		bool m_visible;

		public void Hide()
		{
			m_visible = false;
		}
	}
}
