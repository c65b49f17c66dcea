using UnityEngine;
using System.Collections.Generic;
using CUDLR;

/// <summary>
/// Receives MediaBrix plugin callbacks by method name on this GameObject, since Initialize passes
/// the GameObject's name. Renaming these methods or the object breaks delivery.
/// </summary>
public class MediaBrixAdManager : MonoBehaviour {
	public static string serverURL = @"http://mobile15.mediabrix.com/manifest";
	public static string appID = @"YOUR_MEDIABRIX_APP_ID";
	public static string ViewsIdentifier = "Android_Views";
	public static string BUILD_DATE = "2013.10.31-1";	// Build date for testing purposes, set it here
	
	protected static MediaBrixAdManager _instance;
	public delegate void AdViewedSuccessfullyDelegate();
	
	// Used to determine if successful packet was handled.
	AdViewedSuccessfullyDelegate onAdSuccessCallback = null;
	
	// State variables
	private bool serviceAvailable = false;
	private bool serviceConnecting = false;

	// Intro ad vars
	private bool viewsAdLoading = false;
	private bool viewsAdLoaded = false;
	private bool viewsAdShowing = false;

	// Reward flags
	private bool sawAdSinceLastClose = false;

	// Auto rotate flag
	private bool autoRotate = false;

	// MediaBrix dictionary
	private Dictionary<string, string> mbrixVars = new Dictionary<string, string>();

	// MediaBrix var definitions
	public int numFreeLevels = 4;

	// Label definitions
	public static event System.EventHandler<System.EventArgs> AdHasBeenLoaded;

	private string rewardConfirmationLabel = string.Empty;
	private string viewsButtonLabel = string.Empty;
	private string flexButtonLabel = string.Empty;
	private string rewardsButtonLabel = string.Empty;
	private const string LoadViewsTitle	= "Load Views Ad";
	private const string LoadingViewsTitle	= "Loading Views Ad";
	private const string ShowViewsTitle	= "Show Views Ad";

	// Misc
	private bool useMbrixVars = true;
	private bool portraitLandscape = true;
	private bool togglePortraitLandscape = true;
	private bool toggleAutoRotate = false;
	
	// Pause flag
	private bool applicationPaused = true;

	/// <summary>
	/// Gets a value indicating whether this <see cref="MediaBrixAdManager"/> has the views ad loaded.
	/// </summary>
	/// <value>
	/// <c>true</c> if views ad loaded; otherwise, <c>false</c>.
	/// </value>
	public bool IsViewsAdLoaded
	{
		get { return viewsAdLoaded; }
		private set { }
	}	

	//--------------------------------------
	// PUBLIC METHODS
	//--------------------------------------
	
	/// <summary>
	/// Singletone Accessor.
	/// </summary>
	public static MediaBrixAdManager Instance()
	{
		// The lookup order is: an existing scene instance first, then a new GameObject named
		// MediaBrixAdManager.
		if (_instance == null) {
			Console.Log("Finding the ad manager in the scene");
			_instance = FindObjectOfType(typeof(MediaBrixAdManager)) as MediaBrixAdManager;
			if(_instance == null)
			{
				Console.Log("Didn't find one in the scene, making one");
				GameObject Obj = new GameObject("MediaBrixAdManager");
				_instance = Obj.AddComponent<MediaBrixAdManager>();
			}
			if(_instance == null)
			{
				Console.Log("Tried to make one but failed?!");
			}
		}
		Console.Log("Returning an instance of the ad manager");
		return _instance;
	}

	/// <summary>
	/// Initialize MediaBrix service.
	/// </summary>
	public void Initialize()
	{
		Console.Log("MediaBrix: Initialize");
		
		// MediaBrix parameters
			mbrixVars["useMBbutton"] = "true";
			mbrixVars["enticeText"] = "Watch this video to receive your reward!";
			mbrixVars["title"] = "Congrats! Please watch this message from our sponsor while your next level is loading.";
			mbrixVars["confirmText"] = "Congratulations!  You have received your reward";
			mbrixVars["rewardText"] = "test reward text";
			mbrixVars["rewardIcon"] = "http://assets.zendesk.com/system/logos/2052/6016/mediabrix_White_Logo.png?1366936940";
			mbrixVars["iconURL"] = "http://assets.zendesk.com/system/logos/2052/6016/mediabrix_White_Logo.png?1366936940";
			mbrixVars["showConfirmation"] = "true";
			// This overwrites the earlier rewardText entry, so only the free-level text reaches
			// the plugin. For example, with numFreeLevels = 4 it reads "4 free levels.".
			mbrixVars["rewardText"] = numFreeLevels + " free levels.";
			mbrixVars["achievementText"] = "this is the achievement text";
			mbrixVars["loadingText"] = "loading text";
			mbrixVars["optinbuttonText"] = "Watch Video Now";

			// Free Rescue parameters
			mbrixVars["rescueTitle"] = "GET " + numFreeLevels + " FREE LEVELS";
			mbrixVars["rescueText"] = " ";
		
		// Resume our own callback handler and notify that we're resumed every time initialize is called
		OnApplicationPause(false);
		
		MediabrixPlugin.Initialize(serverURL, appID, this.gameObject.name);
	}
	
	private void OnApplicationPause (bool pausedState)
	{
		Console.Log ("MediaBrix: OnApplicationPaused " + pausedState);

		// If we receive the pause and we're not paused, then pause!
		if (pausedState && !applicationPaused)
		{
			MediabrixPlugin.Pause ();
		}
		// Otherwise, if we should be resuming and the pause state was paused, then resume!
		else if (!pausedState && applicationPaused)
		{
			MediabrixPlugin.Resume();
		}
		else
		{
			Debug.LogError ("Trying to pause or resume the application but the media brix manager is out of sync. It thinks paused = " + applicationPaused + " but we're trying to go to focused = " + pausedState);
		}
		applicationPaused = pausedState;
	}

	//--------------------------------------
	// MediaBrixEvents:
	//--------------------------------------
	//
	public void	OnStarted(string status)					
	{
		Console.Log ("MediaBrix: OnStarted:" + status);

		// Change states
		serviceConnecting = false;
		serviceAvailable = true;
		viewsButtonLabel = LoadViewsTitle;
		viewsAdLoading = false;

		// Load an ad
			StartLoadingAd ();
	}
	
	//--------------------------------------
	/// <summary>
	/// Starts the loading ad.
	/// </summary>
	public void StartLoadingAd()
	{
		Console.Log ("MediaBrix: StartLoadingAd");
		
		// Set loading state
		viewsAdLoading = true;
		viewsAdShowing = false;
		
		// Call MediaBrix to begin loading an ad
		MediabrixPlugin.Load(ViewsIdentifier, useMbrixVars ? mbrixVars : null);
		
		// Update label
		viewsButtonLabel = LoadingViewsTitle;
	}
	
	//--------------------------------------
	public void	OnAdReady(string target)					
	{
		if (string.IsNullOrEmpty(target))
		{
			return;
		}

		// Check for "Views" ad
		if (target.Equals(ViewsIdentifier)) {
			viewsAdLoading = false;
			viewsAdLoaded = true;
			viewsButtonLabel = ShowViewsTitle;
			if (AdHasBeenLoaded != null) {
				// Subscribers are notified only after viewsAdLoaded is already true, so they can
				// call ShowAd straight away.
				AdHasBeenLoaded(this, System.EventArgs.Empty);
			}
		}

		Console.Log ("MediaBrix: OnAdReady: " + target);
	}
	
	//--------------------------------------
	public void	OnAdRewardConfirmation(string target)		
	{
		// User completed a video, reward him
		sawAdSinceLastClose = true;

		rewardConfirmationLabel = "Rewards true";
		Console.Log ("MediaBrix: OnAdRewardConfirmation");
	}
	
	//--------------------------------------
	public void	OnAdClosed(string target)					
	{
		// Check for "Views" ad
		if (target.Equals(ViewsIdentifier)) 
		{
			viewsAdLoading = false;
			viewsAdLoaded = false;
			viewsAdShowing = false;
		
			viewsButtonLabel = LoadViewsTitle;
			Console.Log("setting ViewsButtonLabel to " + viewsButtonLabel);
			// Closing a Views ad immediately queues the next one.
			StartLoadingAd();
		}

		if (sawAdSinceLastClose) {
			// The callback is invoked and then cleared, so a reward fires at most once per ShowAd.
			// A null callback passed to ShowAd would throw here.
			onAdSuccessCallback();
			onAdSuccessCallback = null;
		}
		// This is reset on every close, so a confirmation with no following close for the same ad
		// is never carried over.
		sawAdSinceLastClose = false;

		Console.Log ("MediaBrix: OnAdClosed: " + target);
	}
	
	
	//--------------------------------------
	public void	OnAdUnavailable(string target)				
	{
		if (string.IsNullOrEmpty(target))
		{
			return;
		}

		// Check for "Views" ad
		if (target.Equals(ViewsIdentifier)) 
		{
			viewsAdLoading = false;
			viewsAdLoaded = false;
			viewsAdShowing = false;
			viewsButtonLabel = LoadViewsTitle;
		}

		Console.Log ("MediaBrix: OnAdUnavailable: " + target);
	}
	
	// Buttons
	//--------------------------------------
	public void ShowAd(AdViewedSuccessfullyDelegate adSuccessCallback)
	{
		Console.Log ("MediaBrix: onViewsButtonClick - viewsAdLoaded (" + viewsAdLoaded + ") and viewsAdShowing (" + viewsAdShowing + ")");
		// An ad is shown only when one is loaded and none is already showing. Otherwise the
		// callback is discarded and never called.
		if (viewsAdLoaded && !viewsAdShowing)
		{
			viewsAdShowing = true;
			viewsAdLoading = false;
			onAdSuccessCallback = adSuccessCallback;

			Console.Log ("MediaBrix: Launching ad");

			// Play the view!
			MediabrixPlugin.Show(ViewsIdentifier);

			// Change button state
			viewsButtonLabel = string.Empty;
		}
		else
		{
			Debug.LogError("MediaBrix: Tried to show an ad that wasn't available");
		}
	}
}
