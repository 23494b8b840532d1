/*
 * Manages Google Mobile Ads interstitials and a banner view behind globals.HasAds, holding them in
 * static fields. InitAds restores the saved show counters once, and UpdateFromGameData may replace
 * the delay thresholds. RequestInterstitial loads an ad unless an unused one is already held.
 * ShowInterstitial counts calls up to the delay, then shows a loaded, unused ad and marks it used
 * so the next request replaces it.
 */
using System;
using Boo.Lang.Runtime;
using CodeStage.AntiCheat.ObscuredTypes;
using GoogleMobileAds.Api;
using VelvoNia.Wrappers;
using UnityEngine;

[Serializable]
public class AdsUtils : MonoBehaviour
{
	public static bool s_ad_visible;
	public static InterstitialAd s_interstitial;
	public static bool s_interstitial_used;
	public static int s_ads_banner_show_cnt;
	/// <summary>
	/// Number of calls to let pass before showing; 1 until game data sets it.
	/// </summary>
	public static int s_ads_banner_delay_cnt = 1;
	public static int s_ads_inter_show_cnt;
	public static int s_ads_inter_delay_cnt = 1;
	public static bool s_ads_initialized;
	public static BannerView s_banner_view;
	
	public static void InitAds()
	{
		if (!globals.HasAds())
		{
			return;
		}
		if (s_ads_initialized)
		{
			return;
		}
		s_ads_initialized = true;
		s_ads_banner_show_cnt = ObscuredPrefs.GetInt("s_ads_banner_show_cnt", 0);
		s_ads_inter_show_cnt = ObscuredPrefs.GetInt("s_ads_inter_show_cnt", 0);
	}
	
	public static void UpdateFromGameData()
	{
		if (!globals.HasAds())
		{
			return;
		}
		// Each delay becomes what DeserializeKey returns for its key, with the current value
		// passed in.
		s_ads_banner_delay_cnt = GameDataWrapper.DeserializeKey("s_ads_banner_delay_cnt", s_ads_banner_delay_cnt);
		s_ads_inter_delay_cnt = GameDataWrapper.DeserializeKey("s_ads_inter_delay_cnt", s_ads_inter_delay_cnt);
	}
	
	public static void HideAds()
	{
		if (!RuntimeServices.EqualityOperator(s_banner_view, null))
		{
			s_banner_view.Hide();
		}
	}
	
	public static void ClearBannerView()
	{
		if (!globals.HasAds())
		{
			return;
		}
		s_banner_view = null;
	}
	
	public static void RequestInterstitial()
	{
		if (!globals.HasAds())
		{
			return;
		}
		// An ad that is loaded or loading but not yet shown is kept. A shown one is destroyed
		// before a new one is made.
		if (!RuntimeServices.EqualityOperator(s_interstitial, null))
		{
			if (!s_interstitial_used)
			{
				return;
			}
			else
			{
				s_interstitial.Destroy();
				s_interstitial = null;
				s_interstitial_used = false;
			}
		}
		var unitId = "YOUR_INTERSTITIAL_AD_UNIT_ID";
		s_interstitial = new InterstitialAd(unitId);
		var req = new AdRequest.Builder().AddTestDevice("TEST_DEVICE_ID_1").AddTestDevice("TEST_DEVICE_ID_2").AddTestDevice("TEST_DEVICE_ID_3").Build();
		s_interstitial.LoadAd(req);
	}
	
	public static void ShowInterstitial()
	{
		if (!globals.HasAds())
		{
			return;
		}
		// The counter is saved, so it carries across sessions. With a delay of 1 and a count of 0,
		// the first call only raises the count to 1, and later calls try to show.
		if (s_ads_inter_show_cnt < s_ads_inter_delay_cnt)
		{
			s_ads_inter_show_cnt++;
			ObscuredPrefs.SetInt("s_ads_inter_show_cnt", s_ads_inter_show_cnt);
		}
		else if (!RuntimeServices.EqualityOperator(s_interstitial, null))
		{
			if (s_interstitial.IsLoaded() && !s_interstitial_used)
			{
				s_interstitial.Show();
				s_interstitial_used = true;
			}
		}
	}
	
	public virtual void Main()
	{
	}
}
