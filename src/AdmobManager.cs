/*
 * Loads and shows full-screen ads from two networks through one scene object that is reachable via
 * instance: AdMob interstitial and rewarded video, and Audience Network interstitial. Awake builds
 * the shared request and takes the rewarded-video singleton, so it must run before any Set…ID
 * call. Each Set…ID call stores an ad unit ID and starts a load, and the AdMob ones also attach
 * event handlers. ShowInterstitial picks a network by adPriority and reloads afterwards. A
 * rewarded video only raises static flags in its callback; Update notices them, and one second
 * later PerformPendingTask asks the multiplayer server for the reward or marks it pending.
 */
using UnityEngine;
using System;
using GoogleMobileAds.Api;
using AudienceNetwork;

public class AdmobManager : MonoBehaviour {

	/// <summary>
	/// Replaced by a new object on every RequestInterstitial call, and null until the first one.
	/// </summary>
	GoogleMobileAds.Api.InterstitialAd interstitial;
	/// <summary>
	/// The shared rewarded-video object taken in Awake; every load and show goes through it.
	/// </summary>
	RewardBasedVideoAd rewardBasedVideo;
	public static AdmobManager instance;
	public static string adPriority="0"; //0->AdMob 1->Facebook

	private AudienceNetwork.InterstitialAd interstitialAN;

	//for admob adds
	AdRequest adRequest;
	string adUnitIdInterstitial;
	string adUnitIdRewardVideo;
	
	string adUnitAN;

	/// <summary>
	/// Set in the reward callback and cleared by Update, which hands the work on to
	/// PerformPendingTask.
	/// </summary>
	static bool isAdWatched;
	/// <summary>
	/// Set when a rewarded video closes without a reward; Update only clears it.
	/// </summary>
	static bool isAdSkipped;
	/// <summary>
	/// True from the reward callback until the following close, so the close handler can tell a
	/// finished video from a skipped one.
	/// </summary>
	static bool isVideoFinished;

	/// <summary>
	/// Set by the Audience Network load callback and cleared whenever ShowInterstitial starts a
	/// reload, so it marks an ad that is ready now.
	/// </summary>
	bool isANLoaded;

	/// <summary>
	/// Set when a reward could not be requested because the socket was closed; nothing in this
	/// class clears it.
	/// </summary>
	public static bool isRewardPending;

	//For ad setup section starts here

	public void SetTestAdID()
	{
		adUnitIdInterstitial= "ca-app-pub-3940256099942544/1033173712";
		adUnitIdRewardVideo= "ca-app-pub-3940256099942544/5224354917"; 


		adUnitAN = string.Empty;
		Debug.Log("Test ad id successfully set");
		Debug.Log(adUnitIdInterstitial);
		RequestInterstitial ();
		RequestRewardBasedVideo ();
		// Subscribes after both requests, because interstitial is null until RequestInterstitial
		// creates it.
		AdEventsSubscribe ();

	}

	public void SetInterstitialAdID(string admobFullscreen)
	{
		adUnitIdInterstitial = admobFullscreen;
		Debug.Log("live ad id successfully set");
		Debug.Log(adUnitIdInterstitial);
		
		RequestInterstitial ();
		// Must follow RequestInterstitial, because the handlers attach to the object that call
		// just created.
		InterstitialAdEventsSubscriber ();
	}

	void InterstitialAdEventsSubscriber()
	{
		interstitial.OnAdLoaded += HandleOnAdLoadedInterstitial;
		interstitial.OnAdFailedToLoad += HandleOnAdFailedToLoadInterstitial;
		interstitial.OnAdOpening += HandleOnAdOpeningInterstitial;
		interstitial.OnAdClosed += HandleOnAdClosedInterstitial;
		interstitial.OnAdLeavingApplication += HandleOnAdLeavingApplicationInterstitial;
	}

	public void SetVideoRewardAdID(string admobReward)
	{
		adUnitIdRewardVideo = admobReward;
		
		Debug.Log("live ad id successfully set");
		Debug.Log(adUnitIdRewardVideo);

		RequestRewardBasedVideo ();
		// rewardBasedVideo is the single instance from Awake, so on every call the handlers attach
		// to that same object.
		VideoRewardAdEventsSubscriber ();
	}

	void VideoRewardAdEventsSubscriber()
	{
		rewardBasedVideo.OnAdLoaded += HandleRewardBasedVideoLoaded;
		rewardBasedVideo.OnAdFailedToLoad += HandleRewardBasedVideoFailedToLoad;
		rewardBasedVideo.OnAdOpening += HandleRewardBasedVideoOpened;
		rewardBasedVideo.OnAdStarted += HandleRewardBasedVideoStarted;
		rewardBasedVideo.OnAdRewarded += HandleRewardBasedVideoRewarded;
		rewardBasedVideo.OnAdClosed += HandleRewardBasedVideoClosed;
		rewardBasedVideo.OnAdLeavingApplication += HandleRewardBasedVideoLeftApplication;
	}

	//for ad setup section ends here

	public void SetANInterstitialAdID(string anFullscreen)
	{
		adUnitAN = anFullscreen;
		Debug.Log("live ad id successfully set");
		Debug.Log(adUnitAN);
		
		LoadANInterstitial ();
	}

	// Use this for initialization
	void Awake () {
		instance = this;

		// This one request, limited to G-rated content, is reused for every AdMob load.
		adRequest = new AdRequest.Builder()
			.AddExtra("max_ad_content_rating", "G")
				.Build();

		rewardBasedVideo = RewardBasedVideoAd.Instance;
	}

	// Use this for initialization
	void Start () {
		Application.targetFrameRate = 60;
	}

	void AdEventsSubscribe()
	{
		// Called when an ad request has successfully loaded.
		interstitial.OnAdLoaded += HandleOnAdLoadedInterstitial;

		// Called when an ad request failed to load.
		interstitial.OnAdFailedToLoad += HandleOnAdFailedToLoadInterstitial;
		// Called when an ad is shown.
		interstitial.OnAdOpening += HandleOnAdOpeningInterstitial;
		// Called when the ad is closed.
		interstitial.OnAdClosed += HandleOnAdClosedInterstitial;
		// Called when the ad click caused the user to leave the application.
		interstitial.OnAdLeavingApplication += HandleOnAdLeavingApplicationInterstitial;

		rewardBasedVideo.OnAdLoaded += HandleRewardBasedVideoLoaded;
		rewardBasedVideo.OnAdFailedToLoad += HandleRewardBasedVideoFailedToLoad;
		rewardBasedVideo.OnAdOpening += HandleRewardBasedVideoOpened;
		rewardBasedVideo.OnAdStarted += HandleRewardBasedVideoStarted;
		rewardBasedVideo.OnAdRewarded += HandleRewardBasedVideoRewarded;
		rewardBasedVideo.OnAdClosed += HandleRewardBasedVideoClosed;
		rewardBasedVideo.OnAdLeavingApplication += HandleRewardBasedVideoLeftApplication;
	}

	void OnDestroy()
	{
		// interstitial is non-null only after a request, so handlers are removed only when both ad
		// objects exist.
		if (interstitial != null && rewardBasedVideo != null) 
		{

			interstitial.Destroy();
			interstitial.OnAdLoaded -= HandleOnAdLoadedInterstitial;
			// Called when an ad request failed to load.
			interstitial.OnAdFailedToLoad -= HandleOnAdFailedToLoadInterstitial;
			// Called when an ad is shown.
			interstitial.OnAdOpening -= HandleOnAdOpeningInterstitial;
			// Called when the ad is closed.
			interstitial.OnAdClosed -= HandleOnAdClosedInterstitial;
			// Called when the ad click caused the user to leave the application.
			interstitial.OnAdLeavingApplication -= HandleOnAdLeavingApplicationInterstitial;

			rewardBasedVideo.OnAdLoaded -= HandleRewardBasedVideoLoaded;
			rewardBasedVideo.OnAdFailedToLoad -= HandleRewardBasedVideoFailedToLoad;
			rewardBasedVideo.OnAdOpening -= HandleRewardBasedVideoOpened;
			rewardBasedVideo.OnAdStarted -= HandleRewardBasedVideoStarted;
			rewardBasedVideo.OnAdRewarded -= HandleRewardBasedVideoRewarded;
			rewardBasedVideo.OnAdClosed -= HandleRewardBasedVideoClosed;
			rewardBasedVideo.OnAdLeavingApplication -= HandleRewardBasedVideoLeftApplication;
		}
		if (interstitialAN != null)
		{
			interstitialAN.Dispose();
		}
		
	}

	// Update is called once per frame
	void Update () {	
		// Work raised by the reward callback is moved onto the frame loop here, then delayed one
		// second before PerformPendingTask runs.
		if(isAdWatched)
		{
			isAdWatched = false;
			Invoke("PerformPendingTask",1f);
		}

		if(isAdSkipped)
		{
			isAdSkipped = false;
		}
	}

	void PerformPendingTask()
	{
		Debug.Log("ad watching completed, performing pending task");
		//performing pending-task after getting back from ad.
		Debug.Log ("Ad fully complete");
		// Rewards are requested from the server only over an open socket; otherwise
		// isRewardPending records that one is owed.
		if (MultiPlayerManager.instance.IsSocketAvailableAndOpen ()) {
			Debug.Log ("Socket is available and open");
			MultiPlayerManager.instance.RequestWatchVideoRewards ();
		} else {
			isRewardPending = true;
			Debug.Log ("Socket is not available and open");
		}
	}

	public void LoadANInterstitial()
	{
		// Each call makes a new ad object, registers it with this GameObject and starts loading;
		// isANLoaded turns true only when the load callback fires.
		interstitialAN = new AudienceNetwork.InterstitialAd(adUnitAN);
		
		// Register for ad events.
		interstitialAN.Register(this.gameObject);
		
		// Set delegates for interstitial ad events.
		interstitialAN.InterstitialAdDidLoad = delegate() {
			Debug.Log("Interstitial ad loaded.");
			isANLoaded = true;
		};
		// A failed load is only logged, so isANLoaded stays false until a later LoadAd succeeds.
		interstitialAN.InterstitialAdDidFailWithError = delegate(string error) {
			Debug.Log("Interstitial ad failed to load with error: " + error);
		};
		interstitialAN.InterstitialAdWillLogImpression = delegate() {
			Debug.Log("Interstitial ad logged impression.");
		};
		interstitialAN.InterstitialAdDidClick = delegate() {
			Debug.Log("Interstitial ad clicked.");
		};
		
		// Initiate a request to load an ad.
		interstitialAN.LoadAd();
	}

	void RequestInterstitial()
	{
		// A fresh ad object is created each time, since the old one is never loaded again.
		interstitial = new GoogleMobileAds.Api.InterstitialAd(adUnitIdInterstitial);
		interstitial.LoadAd(adRequest);
	}

	void RequestRewardBasedVideo()
	{
		rewardBasedVideo.LoadAd(adRequest, adUnitIdRewardVideo);
	}

	#region AdEvents
	
	#region interstitial
	
	public void HandleOnAdLoadedInterstitial(object sender, EventArgs args)
	{
		MonoBehaviour.print("OnAdLoaded event received.");
	}
	
	public void HandleOnAdFailedToLoadInterstitial(object sender, AdFailedToLoadEventArgs args)
	{
		
		MonoBehaviour.print("Interstitial Failed to load: " + args.Message);
		// Retries at once with a new ad object.
		RequestInterstitial ();
	}
	
	public void HandleOnAdOpeningInterstitial(object sender, EventArgs args)
	{
		MonoBehaviour.print("AdOpening");
	}
	
	public void HandleOnAdClosedInterstitial(object sender, EventArgs args)
	{
		MonoBehaviour.print("AdClosed");
	}
	
	public void HandleOnAdLeavingApplicationInterstitial(object sender, EventArgs args)
	{
		MonoBehaviour.print("LeavingApplication");
	}
	
	#endregion
	
	#region rewardedVideo

	public void HandleRewardBasedVideoRewarded(object sender, Reward args)
	{
		// Only flags are set here; Update picks up isAdWatched on a later frame.
		isAdWatched = true;
		isVideoFinished = true;
	}

	public void HandleRewardBasedVideoLoaded (object sender, EventArgs args)
	{
	}
	
	public void HandleRewardBasedVideoFailedToLoad (object sender, EventArgs args)
	{
	}
	
	public void HandleRewardBasedVideoOpened (object sender, EventArgs args)
	{
	}

	public void HandleRewardBasedVideoStarted (object sender, EventArgs args)
	{
	}

	public void HandleRewardBasedVideoClosed (object sender, EventArgs args)
	{
		// Example: after the reward callback fired, isVideoFinished is true, so it is reset here
		// and isAdWatched is left for Update. When the video closes without a reward,
		// isVideoFinished is false and isAdSkipped is set instead.
		if(!isVideoFinished)
		{
			isAdSkipped = true;
		}
		else
		{
			isVideoFinished = false;
		}
		// Reloads after every close so the next ShowRewardVideo can find an ad ready.
		RequestRewardBasedVideo ();
	}

	public void HandleRewardBasedVideoLeftApplication (object sender, EventArgs args)
	{
	}

	#endregion
	
	#endregion


	public void ShowInterstitial()
	{
		// Shows the preferred network's ad if it is loaded, or else the other network's, also
		// when the preferred network was never set up. Afterwards the ads that were checked get
		// reloaded so the next call has one ready.
		if(adPriority == "0")
		{
			if(interstitial != null || interstitialAN != null)
			{
				if(interstitial != null && interstitial.IsLoaded())
				{
					interstitial.Show();
				}
				else
				{
					if(interstitialAN!=null)
					{
						if(isANLoaded)
						{
							interstitialAN.Show();
						}
						// Cleared before the reload, so a later call does not show the Audience
						// Network ad until its load callback fires again.
						isANLoaded = false;
						interstitialAN.LoadAd();
						
					}
				}
				if(interstitial != null)
					RequestInterstitial();
			}
		}
		else
		{
			// Any adPriority other than "0" takes this branch.
			if(interstitialAN!=null || interstitial != null)
			{
				// Example with adPriority "1": the Audience Network ad is not ready and the AdMob
				// ad is loaded. The AdMob ad shows, a new AdMob ad is requested, and the Audience
				// Network ad reloads as well.
				if(isANLoaded)
				{
					interstitialAN.Show();
				}
				else
				{
					if(interstitial != null)
					{
						if(interstitial.IsLoaded())
						{
							interstitial.Show();
						}
						RequestInterstitial();
					}
				}
				isANLoaded = false;
				if(interstitialAN!=null)
					interstitialAN.LoadAd();
			}
		}
	}

	public void ShowRewardVideo()
	{

		// Nothing happens unless UIManager reports that both the internet and the server are
		// reachable.
		if (UIManager.instance.CheckIsUserConnectedToInternetAndServer()) 
		{
			if(rewardBasedVideo != null)
			{
				// If no ad is loaded, the call only starts a load, so nothing is shown this time.
				if (rewardBasedVideo.IsLoaded ()) {
					rewardBasedVideo.Show ();
				} else {
					RequestRewardBasedVideo ();
				}
			}
		}
	}

	public bool IsRewardVideoAdLoaded()
	{
		if(rewardBasedVideo != null)
		{
			if(rewardBasedVideo.IsLoaded())
			{
				return true;
			}
			else
				return false;
		}
		else
			return false;
	}
}
