// Stand-in for the Google Mobile Ads plugin (GoogleMobileAds.Api): ads load and show on the next frame, no network; settings in Ads.
using System;
using System.Collections.Generic;
using GoogleMobileAds.Api;
using GoogleMobileAds.StandIn;
using UnityEngine;
using UnityEngine.StandIn;

namespace GoogleMobileAds.Api
{
	public static class MobileAds
	{
		public static void Initialize(string appId) => Debug.Log("MobileAds.Initialize " + appId);
	}

	public class AdRequest
	{
		public class Builder
		{
			public AdRequest Build() => new AdRequest();
		}
	}

	public class AdSize
	{
		public static readonly AdSize SmartBanner = new AdSize();
	}

	public enum AdPosition { Top }

	public class AdFailedToLoadEventArgs : EventArgs
	{
		public string Message { get; internal set; }
	}

	public class Reward : EventArgs
	{
		public string Type { get; set; }
		public double Amount { get; set; }
	}

	public class BannerView : Ad
	{
		public BannerView(string adUnitId, AdSize adSize, AdPosition position) { unitId = adUnitId; }

		public void LoadAd(AdRequest request) => Load(unitId);
		public void Show() => Debug.Log("banner shown: " + unitId);
		public void Hide() => Debug.Log("banner hidden: " + unitId);
		public void Destroy() => Debug.Log("banner destroyed: " + unitId);
	}

	public class InterstitialAd : Ad
	{
		public InterstitialAd(string adUnitId) { unitId = adUnitId; }

		public void LoadAd(AdRequest request) => Load(unitId);
		public void Show() => Present(null);
	}

	public class RewardBasedVideoAd : Ad
	{
		static RewardBasedVideoAd() { Engine.Resetting += () => Instance = new RewardBasedVideoAd(); }

		public static RewardBasedVideoAd Instance { get; private set; } = new RewardBasedVideoAd();

		public event EventHandler<EventArgs> OnAdStarted;
		public event EventHandler<Reward> OnAdRewarded;

		public void LoadAd(AdRequest request, string adUnitId) => Load(adUnitId);

		public void Show() => Present(() =>
		{
			OnAdStarted?.Invoke(this, EventArgs.Empty);
			OnAdRewarded?.Invoke(this, Ads.Rewards[unitId]);
		});
	}
}

namespace GoogleMobileAds.StandIn
{
	public static class Ads
	{
		public static bool Fill = true; // false: every load fails with "No fill"
		// Each rewarded video unit's reward, as the ad network's unit settings give it.
		public static readonly Dictionary<string, Reward> Rewards = new Dictionary<string, Reward> {
			["YOUR_COIN_VIDEO_AD_UNIT_ID"] = new Reward { Type = "currency", Amount = 15 },
			["YOUR_COIN_DOUBLER_VIDEO_AD_UNIT_ID"] = new Reward { Type = "seconds", Amount = 300 },
		};
	}

	// What the three ad kinds share: loading and showing an ad unit.
	public abstract class Ad
	{
		public event EventHandler<EventArgs> OnAdLoaded, OnAdOpening, OnAdClosed, OnAdLeavingApplication;
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

		protected string unitId;
		bool loaded;

		public bool IsLoaded() => loaded;

		protected void Load(string adUnitId)
		{
			unitId = adUnitId;
			loaded = false;
			Later(() =>
			{
				loaded = Ads.Fill;
				if (loaded)
					OnAdLoaded?.Invoke(this, EventArgs.Empty);
				else
					OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = "No fill" });
			});
		}

		// An ad is shown once per load: opened, then (for a video) played, then closed.
		protected void Present(Action playing)
		{
			if (!loaded)
				return;
			loaded = false;
			Later(() =>
			{
				OnAdOpening?.Invoke(this, EventArgs.Empty);
				playing?.Invoke();
				OnAdClosed?.Invoke(this, EventArgs.Empty);
			});
		}

		static void Later(Action action) => Engine.EachFrame(() => { action(); return true; });
	}
}
