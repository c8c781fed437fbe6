/*
 * Runs purchase and ad flows through the UI, switching Billing.Pay and Ads.Fill to choose outcomes
 * and checking the log lines caught by the constructor's handler. Log records every line and
 * snapshots the listener volume when a reward line arrives; Banner drains the log and returns only
 * the banner events. Dispose unhooks the handler so a finished test stops recording.
 */
using System.Collections.Generic;
using System.Linq;
using GoogleMobileAds.StandIn;
using UnityEngine;
using UnityEngine.Purchasing.Security;
using UnityEngine.StandIn;
using Xunit;

public class IapTests : System.IDisposable
{
	readonly List<string> logs = new List<string>();
	/// <summary>
	/// Stays -1 until a reward line is logged.
	/// </summary>
	float volumeAtReward = -1;

	public IapTests() { Application.logMessageReceived += Log; }

	public void Dispose() { Application.logMessageReceived -= Log; }

	void Log(string text, string stack, LogType type)
	{
		logs.Add(text);
		if (text.StartsWith("#VID# reward")) volumeAtReward = AudioListener.volume;
	}

	// The banner's shows and hides since the last call.
	string[] Banner()
	{
		// Keeps the text before the colon, e.g. "banner shown"; each banner line must carry a
		// colon.
		var seen = logs.Where(l => l.StartsWith("banner ")).Select(l => l.Substring(0, l.IndexOf(':'))).ToArray();
		// Clears every line, not just banner lines, so later checks see only what follows.
		logs.Clear();
		return seen;
	}

	[Fact]
	public void UnpaidPurchasesShowTheErrorAndGrantNothing()
	{
		Game.Home();
		Assert.Contains("txt_Price: \"0.99 USD\"", Game.Open("btn_RemoveAds"));
		// Billing doesn't pay unless Paid sets it, so the purchase fails.
		Assert.Contains("The purchase could not be completed.", Game.Open("btn_BuyNoAds"));
		Assert.DoesNotContain("btn_BuyNoAds", Player.Screen());
		Player.Click("btn_Restore");
		Assert.Contains(logs, l => l.StartsWith("RestorePurchases"));
		Game.Open("btn_Home");
		Assert.Contains("txt_Price: \"0.99 USD\"", Game.Open("btn_BuyCoinDoubler"));
		Assert.Contains("The purchase could not be completed.", Game.Open("btn_BuyDoubler"));

		var pdm = PlayerDataManager.Instance;
		// Neither the flag nor the saved key may exist.
		Assert.False(pdm.OwnsNoAds || pdm.OwnsCoinDoubler || pdm.HasKey("noads") || pdm.HasKey("coindoubler"));
		Assert.Contains("btn_BuyCoinDoubler", Game.Open("btn_Home"));
	}

	[Fact]
	public void TheBannerHidesOnPauseAndGameOverWhereTheInterstitialShows()
	{
		Game.Home();
		Assert.Equal(new[] { "banner shown" }, Banner());
		Player.Click("btn_Play");
		Player.Wait(2);
		Player.Click("btn_Pause");
		Assert.Equal(new[] { "banner hidden" }, Banner());
		Player.Click("btn_Resume");
		// Long enough for the game to end with no chain drawn.
		Player.Wait(70);
		Assert.Contains("GameOverMenu", Player.Screen());
		// Hidden as the game ends and for the interstitial, which shows the banner again as it closes.
		Assert.Equal(new[] { "banner hidden", "banner hidden", "banner shown" }, Banner());
	}

	/// <summary>Clicks a buy button with billing set to pay, for this click only.</summary>
	static string Paid(string button)
	{
		// Reset in finally so a failed assert can't leave billing paying for later tests.
		Billing.Pay = true;
		try {
			return Game.Open(button);
		} finally {
			Billing.Pay = false;
		}
	}

	[Fact]
	public void PaidNoAdsRemovesTheAdsForGood()
	{
		var folder = Game.Home();
		Game.Open("btn_RemoveAds");
		Assert.Contains("Ads removed. Thank you!", Paid("btn_BuyNoAds"));
		Assert.True(PlayerDataManager.Instance.OwnsNoAds && PlayerDataManager.Instance.HasKey("noads"));
		// Buying no-ads destroys the banner after hiding it.
		Assert.Equal(new[] { "banner shown", "banner hidden", "banner destroyed" }, Banner());
		Game.Open("btn_Ok");
		Assert.Contains("You have already removed the ads.", Game.Open("btn_RemoveAds"));
		Assert.Contains("HomeMenu", Game.Open("btn_Ok"));

		// Restarts over the same folder, so ownership must come back from saved data.
		Game.Home(folder);
		Assert.True(PlayerDataManager.Instance.OwnsNoAds);
		Assert.Contains("You have already removed the ads.", Game.Open("btn_RemoveAds"));
		Assert.Empty(Banner());
	}

	[Fact]
	public void PaidCoinDoublerIsOwnedForGood()
	{
		var folder = Game.Home();
		Game.Open("btn_BuyCoinDoubler");
		Assert.Contains("Coin Doubler bought!", Paid("btn_BuyDoubler"));
		Assert.True(PlayerDataManager.Instance.OwnsCoinDoubler);
		Assert.False(PlayerDataManager.Instance.OwnsNoAds);
		var screen = Game.Open("btn_Ok");
		Assert.DoesNotContain("btn_BuyCoinDoubler", screen);
		Assert.Contains("txt_DoublerStatus: \"x2s\"", screen);

		Game.Home(folder);
		Assert.True(PlayerDataManager.Instance.OwnsCoinDoubler);
		Assert.Contains("txt_DoublerStatus: \"x2s\"", Player.Screen());
		Game.Open("btn_Store");
		Assert.Contains("You already own the Coin Doubler.", Game.Open("btn_CoinDoubler"));
		Assert.Contains("HomeMenu", Game.Open("btn_Ok"));
	}

	[Fact]
	public void ARewardedVideoOnTheHomeMenuPaysItsReward()
	{
		// Ads are unfilled before start, so the reward row starts non-interactable.
		Ads.Fill = false;
		try {
			var folder = Game.Home();
			Assert.Contains("hlg_Buttons_Row02: button (not interactable)", Player.Screen());
			Ads.Fill = true;
			// Two frames after fill returns, the row becomes interactable.
			Player.Frames(2);
			Assert.Contains("hlg_Buttons_Row02: button", Player.Screen());
			Assert.DoesNotContain("hlg_Buttons_Row02: button (", Player.Screen());
			// The doubler screen's video, left unwatched, gives way to the coin video again.
			Assert.Contains("btn_PlayAd", Game.Open("btn_BuyCoinDoubler"));
			Game.Open("btn_Home");

			Player.Click("hlg_Buttons_Row02");
			Player.Wait(1);
			// Audio is silent when the reward is logged and back to full volume afterwards.
			Assert.Equal(0f, volumeAtReward);
			Assert.Equal(1f, AudioListener.volume);
			Assert.Equal(15, PlayerDataManager.Instance.currency);
			Assert.Contains("txt_Coins: \"15\"", Player.Screen());

			// Reloads from the same folder to prove the 15 coins were saved.
			Game.Reset(folder);
			Assert.Equal(15, SingletonBehaviour<PlayerDataManager>.Instance.currency);
		} finally {
			// Restored in finally so later tests get filled ads.
			Ads.Fill = true;
		}
	}

	[Fact]
	public void TheCoinDoublerVideoStartsTheTimedDoublerShownOnTheHomeMenu()
	{
		Game.Home();
		Ads.Fill = false;
		try {
			Game.Open("btn_BuyCoinDoubler");
			Player.Click("btn_PlayAd");
			Player.Wait(1);
			// With no fill, the video isn't shown and nothing is granted.
			Assert.Contains("ShowVideoAd called but no video available to show", logs);
			Assert.False(PlayerDataManager.Instance.OwnsCoinDoubler);
		} finally {
			Ads.Fill = true;
		}
		Game.Open("btn_Home");
		Game.Open("btn_BuyCoinDoubler");
		Assert.Contains("Thanks for watching! Your coins are doubled for a while.", Game.Open("btn_PlayAd"));
		var screen = Game.Open("btn_Ok");
		// The timed doubler shows "x2 m:ss" with 4 or 5 minutes left.
		Assert.Matches("txt_DoublerStatus: \"x2 [45]:[0-5][0-9]\"", screen);
		Assert.DoesNotContain("btn_BuyCoinDoubler", screen);
		// Watching starts the doubler but adds no coins.
		Assert.Equal(0, PlayerDataManager.Instance.currency);
	}
}
