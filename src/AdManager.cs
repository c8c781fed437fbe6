/*
 * Wraps the Google Mobile Ads SDK as one shared Unity component that loads and shows banner,
 * interstitial and rewarded video ads. Start initializes the SDK and preloads a rewarded video,
 * and each ad's SDK events route back into handlers here that log through SendAdEvent, mute or
 * unmute audio, and restore the banner. Rewards are granted through PlayerDataManager, and owning
 * no-ads suppresses banners and interstitials but never rewarded videos. TheInternetIsDown and
 * TheInternetIsUp flip a shared connectivity flag that gates interstitial requests and video
 * availability and tears down or rebuilds the banner.
 */
using System;
using UnityEngine;
using GoogleMobileAds.Api;

public class AdManager : SingletonBehaviour<AdManager>
{
	private InterstitialAd interstitial;
	private bool interstitialLoaded;
	private BannerView bannerView;

	public enum VideoType{
		INVALID,
		COINDOUBLER,
		COINAGE
	}

	private VideoType videoRewardType;
	private RewardBasedVideoAd rewardedVideo;



	/// <summary>
	/// True only when a video has loaded and the internet flag is set, so a loaded video reads as
	/// unavailable while offline.
	/// </summary>
	public bool VideoIsAvailable{
		get{return videoIsAvailable && internetAvailable;}
		private set{ videoIsAvailable=value;}
	}

	#region Private Vars

	private bool exitToHome;
	private bool videoIsAvailable;
	private Action videoAdSuccess;
	private Action videoAdFail;

	private bool internetAvailable;

	#endregion


	private const string bannerAdUnitId = "YOUR_BANNER_AD_UNIT_ID";
	private const string interstitialAdUnitId = "YOUR_INTERSTITIAL_AD_UNIT_ID";
	private const string coinDoublerVideoAdUnitId = "YOUR_COIN_DOUBLER_VIDEO_AD_UNIT_ID";
	private const string coinGetVideoAdUnitId = "YOUR_COIN_VIDEO_AD_UNIT_ID";


	#region Initalization / Unity Functions

	private void Start(){
		string appId = "YOUR_ADMOB_APP_ID";

		internetAvailable = true;
		MobileAds.Initialize (appId);

		interstitialLoaded = false;
		SetUpRewardedVideo();
	}

	/// <summary>
	/// The flag is cleared before the scene load so the load is triggered only once per request.
	/// </summary>
	private void Update(){
		if (exitToHome) {
			exitToHome = false;
			SceneLoader.Instance.LoadScene ("HomeScene");
		}
	}

	private AdRequest BuildAdRequest(){
		AdRequest request = new AdRequest.Builder ().Build();


		return request;
	}
	#endregion 

	#region Banners
	public void ShowBanner(){
		if (PlayerDataManager.Instance.OwnsNoAds)return;
		if (bannerView != null) {
			bannerView.Show ();
		}
	}

	public void HideBanner(){
		if (bannerView != null) {
			bannerView.Hide ();
		}
	}

	//Kills banner in memory
	public void KillBanner(){
		if (bannerView != null) {
			bannerView.Hide();
			bannerView.Destroy ();
			bannerView=null;
		}
	}

	/// <summary>
	/// Returns early if a banner already exists, so the event handlers are never attached twice;
	/// the banner appears only once it has loaded, through HandleOnBannerLoaded.
	/// </summary>
	public void RequestBanner()
	{
		if (PlayerDataManager.Instance.OwnsNoAds)return;
		if (bannerView != null)return;
		bannerView = new BannerView (bannerAdUnitId, AdSize.SmartBanner, AdPosition.Top);
		bannerView.OnAdLoaded += HandleOnBannerLoaded;
		bannerView.OnAdFailedToLoad += (object sender, AdFailedToLoadEventArgs args) => {
			SendAdEvent("BannerLoadFail");
		};
		bannerView.OnAdOpening += (object sender, EventArgs args) => {
			SendAdEvent("BannerClicked");
		};
		bannerView.OnAdClosed += (object sender, EventArgs args) => {
			SendAdEvent("BannerAdClosed");
		};
		bannerView.OnAdLeavingApplication += (object sender, EventArgs args) => {
			SendAdEvent("BannerLeftGame");
		};

		AdRequest request = BuildAdRequest ();
		if (bannerView != null) {
			bannerView.LoadAd (request);
		} 
	}

	/// <summary>
	/// ShowBanner re-checks OwnsNoAds, so a banner that finishes loading after a no-ads purchase
	/// stays hidden.
	/// </summary>
	public void HandleOnBannerLoaded(object sender, EventArgs args)
	{
		ShowBanner ();
		SendAdEvent("BannerShown");
	}

	#endregion 



	#region Interstitials

	public void RequestInterstitial()
	{
		// Cleared before the early return so an earlier loaded ad cannot be shown once ads are
		// disallowed or offline.
		interstitialLoaded = false;

		if(!internetAvailable || PlayerDataManager.Instance.OwnsNoAds)return;
		
		// The interstitial object is created once and reused for later loads, which keeps its
		// handlers from stacking up.
		if (interstitial == null) {
			interstitial = new InterstitialAd (interstitialAdUnitId);
			interstitial.OnAdLoaded += HandleOnInterstitialLoaded;
			interstitial.OnAdFailedToLoad += (object sender, AdFailedToLoadEventArgs args) => {
				SendAdEvent("InterstitialLoadFail");
				ShowBanner();
			};
			interstitial.OnAdOpening += HandleOnAdOpening;
			interstitial.OnAdClosed += HandleOnAdClosed;
			interstitial.OnAdLeavingApplication += (object sender, EventArgs args) => {
				SendAdEvent("InterstitialLeftGame");
			};
		}

		AdRequest request = BuildAdRequest ();
		interstitial.LoadAd (request);
	}

	private void HandleOnInterstitialLoaded(object sender, EventArgs args){
		interstitialLoaded = true;
	}

	/// <summary>
	/// Muting only when audio is on leaves a player's existing mute untouched.
	/// </summary>
	private void HandleOnAdOpening(object sender, EventArgs args){
		SendAdEvent("InterstitialShown");
		if (!AudioManager.Instance.Muted) {
			AudioManager.Instance.MuteAudio (savePrefs:false);
		}
	}

	private void HandleOnAdClosed(object sender, EventArgs args)
	{
		SendAdEvent("InterstitialClosed");
		ShowBanner();
		if (!AudioManager.Instance.Muted) {
			AudioManager.Instance.UnmuteAudio (savePrefs:false);
		}
	}

	/// <summary>
	/// Requires both this class's loaded flag and the SDK's IsLoaded; the banner is hidden first
	/// and brought back by HandleOnAdClosed.
	/// </summary>
	public void ShowInterstitial()
	{
		if(PlayerDataManager.Instance.OwnsNoAds)return;
		if (interstitialLoaded && interstitial != null && interstitial.IsLoaded ()) {
			HideBanner ();
			interstitial.Show ();
		}
	}

	#endregion 

	#region Video

	/// <summary>
	/// Uses the SDK's single shared rewarded video instance, so these handlers serve every video
	/// type requested later.
	/// </summary>
	private void SetUpRewardedVideo(){
		VideoIsAvailable = false;
		rewardedVideo = RewardBasedVideoAd.Instance;

		rewardedVideo.OnAdLoaded += HandleRewardBasedVideoLoaded;
		rewardedVideo.OnAdFailedToLoad += HandleRewardBasedVideoFail;
		rewardedVideo.OnAdOpening += HandleRewardBasedVideoOpen;
		rewardedVideo.OnAdStarted += (object sender, EventArgs args) => {
			SendAdEvent("VideoStarted");
		};
		rewardedVideo.OnAdRewarded += HandleRewardBasedVideoRewarded;
		rewardedVideo.OnAdClosed += HandleRewardBasedVideoClose;
		rewardedVideo.OnAdLeavingApplication += (object sender, EventArgs args) => {
			SendAdEvent("VideoAdClickCausedUserLeave");
		};
			
		RequestVideoAd (VideoType.COINAGE);	// Preload a video
	}
	private void HandleRewardBasedVideoLoaded(object sender, EventArgs args){
		SendAdEvent("VideoLoaded");
		VideoIsAvailable = true;
	}

	/// <summary>
	/// Calls the fail callback from the last ShowVideoAd call, then requests a new COINAGE video
	/// whatever type had failed.
	/// </summary>
	private void HandleRewardBasedVideoFail(object sender, AdFailedToLoadEventArgs args){
		SendAdEvent("VideoLoadFail");
		if (videoAdFail != null) {
			videoAdFail ();
		}
		//If we fail, retry
		RequestVideoAd(VideoType.COINAGE);
	}

	private void HandleRewardBasedVideoOpen(object sender, EventArgs args){
		SendAdEvent("VideoOpening");

		if (!AudioManager.Instance.Muted) {
			AudioManager.Instance.MuteAudio (savePrefs:false);
		}
	}

	/// <summary>
	/// The next video is requested at once, so VideoIsAvailable stays false until it loads.
	/// </summary>
	private void HandleRewardBasedVideoClose(object sender, EventArgs args){
		SendAdEvent("VideoClosed");

		//After we close a video, get a new one
		RequestVideoAd(VideoType.COINAGE);

		if (!AudioManager.Instance.Muted) {
			AudioManager.Instance.UnmuteAudio (savePrefs:false);
		}

	}

	/// <summary>
	/// The reward amount is truncated to an int, so 30.9 seconds becomes 30; reward types other
	/// than seconds and currency grant nothing but still run the success callback.
	/// </summary>
	private void HandleRewardBasedVideoRewarded(System.Object sender, Reward phatLoots){
		Debug.Log ("#VID# reward: " + phatLoots.Type + " amount: "+ phatLoots.Amount);

		if (phatLoots.Type == "seconds") {
			Debug.Log ("coindoubler time awarded");
			PlayerDataManager.Instance.StartTimedCoinDoubler ((int)phatLoots.Amount);
		} else if (phatLoots.Type == "currency"){
			Debug.Log ("currency awarded");
			PlayerDataManager.Instance.AddCurrency ((int)phatLoots.Amount);
		}
			
		if (videoAdSuccess != null) {
			videoAdSuccess ();
		}
	}
	#endregion
		
	/// <summary>
	/// Marks video unavailable until the SDK's load event fires, and records the requested type
	/// before mapping it to its ad unit.
	/// </summary>
	public void RequestVideoAd(VideoType videoType){
		VideoIsAvailable = false;
		string videoAdUnitId = "INVALID";
		videoRewardType = videoType;
		switch (videoType) {
		case VideoType.COINAGE:
			videoAdUnitId = AdManager.coinGetVideoAdUnitId;
			break;
		case VideoType.COINDOUBLER:
			videoAdUnitId = AdManager.coinDoublerVideoAdUnitId;
			break;
		}

		AdRequest request = BuildAdRequest ();
		rewardedVideo.LoadAd (request, videoAdUnitId);

	}

	/// <summary>
	/// The callbacks stay stored until the next call, so later reward or load-failure events reuse
	/// them.
	/// </summary>
	public void ShowVideoAd(Action success=null, Action fail=null){
		if (!VideoIsAvailable) {
			Debug.LogError("ShowVideoAd called but no video available to show");
			return;
		}
		videoAdSuccess=success;
		videoAdFail = fail;
		rewardedVideo.Show ();
	}

	#region Helper Functions
	private void SendAdEvent(string whatHappened){
	}

	#endregion 

	public void TheInternetIsDown(){
		internetAvailable = false;
		KillBanner ();
	}

	/// <summary>
	/// Checks the old flag before setting it so the banner is requested only on a change from down
	/// to up.
	/// </summary>
	public void TheInternetIsUp(){
		if (!internetAvailable) {
			RequestBanner();
		}
		internetAvailable = true;
	}
}
