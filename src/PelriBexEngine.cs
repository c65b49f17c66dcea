/*
 * Game-specific engine on top of ZenEngine. Initialization sends DebugUtils log events to the
 * Unity console, chooses a store by platform, subscribes to store events and then starts the
 * store, the game store and RecoveryCenter. A successful inventory load marks every returned
 * product as owned in the player data. It also captures a screenshot and, after polling for the
 * file, posts it to Facebook.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Common.Debugging;

using Data;

using Purchases;

using UnityEngine;

using Debug = UnityEngine.Debug;
using File = System.IO.File;

/// <summary>
/// Game-specific Zen Engine 
/// </summary>
public class PelriBexEngine : ZenEngine
{
    /// <summary>
    /// Game store.
    /// </summary>
    public PelriBexStore GameStore { get; private set; }

    /// <summary>
    /// Initializes a new instance of the <see cref="PelriBexEngine"/> class.
    /// </summary>
    public PelriBexEngine() : base("0.0.0")
    {
    }

	public override IEnumerator CheckInternetConnectivity ()
	{
        yield return null;
	}

	public override IEnumerator CheckInternetConnectivity (float delay)
	{
		yield return null;
	}

    /// <summary>
    /// Initializes the engine.
    /// </summary>
    protected override void InitializeEngine()
    {
        // The logging handlers go first so the logs of the data managers built by the base reach
        // the engine log; removing them first keeps a second initialization from doubling them.
        DebugUtils.Logged -= LoggingHandler;
        DebugUtils.Logged += LoggingHandler;
        DebugUtils.WarningLogged -= WarnLoggingHandler;
        DebugUtils.WarningLogged += WarnLoggingHandler;
        DebugUtils.ErrorLogged -= ErrorLoggingHandler;
        DebugUtils.ErrorLogged += ErrorLoggingHandler;

        // The base initialization runs after the log handlers are attached and before anything
        // that uses AppStoreLayer.
        base.InitializeEngine();

        GameStore = new PelriBexStore();

        // The handlers are attached before InitializeService starts the store, so load results it
        // reports reach them.
        AppStoreLayer.InventoryLoaded += this.AppStoreLayer_InventoryLoaded;
        AppStoreLayer.StoreListLoaded += AppStoreLayer_StoreListLoaded;

        AppStoreLayer.InitializeService(AppStoreLayer.ProductIDs);

        GameStore.Initialize();
        RecoveryCenter.Initialize();
    }

    private void Start()
    {
        // Records a GA design event named after the loaded scene, e.g. "SCREENS:" followed by the
        // level name.
        GA.API.Design.NewEvent("SCREENS:" + Application.loadedLevelName);
        MediaBrixAdManager.Instance().Initialize();
    }

    /// <summary>
    /// Initializes the app store layer.
    /// </summary>
    /// <returns>The app store.</returns>
    protected override ITransactionLayer CreateAppStore()
    {
        ITransactionLayer AppStore;
        // iPhone gets the Apple store and Android the Google store; every other platform, the
        // editor included, gets FauxStoreManager.
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            DebugUtils.Log("Creating App AppStore!");
            AppStore = new AppleStoreManager();
        }
        else if (Application.platform == RuntimePlatform.Android)
        {
            string publicKey = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";
            AppStore = new GoogleStoreManager(publicKey);
        }
        else
        {
            AppStore = new FauxStoreManager();
        }

        return AppStore;
    }

    private void AppStoreLayer_InventoryLoaded(object sender, InventoryEventArgs e)
    {
        // Only a Success state grants ownership; on failure nothing is owned and the result is
        // just logged.
        if (e.State == Network.RequestState.Success)
        {
            DebugUtils.Log("Store Load Succeeded!");
            DebugUtils.Log("Store Type: " + sender.GetType().ToString());
            if (e.Inventory.Count > 0)
            {
                foreach (var item in e.Inventory)
                {
                    // Ownership is recorded before the diagnostic logs for each item.
                    global::PlayerDataManager.API.DataManager.OwnProduct(item);

                    DebugUtils.Log("Product Type: " + item.GetType().ToString());
                    DebugUtils.Log("Transaction State: " + e.State.ToString());
                    DebugUtils.Log("ProductID: " + item.ProductID);
                    DebugUtils.Log("ProductName: " + item.ProductName);
                }
            }
            else
            {
                DebugUtils.Log("Nothing In Inventory");
            }
        }
        else
        {
            DebugUtils.Log("Store Load Failed!");
            DebugUtils.Log("Store Type: " + sender.GetType().ToString());
            DebugUtils.Log("Transaction State: " + e.State.ToString());
        }
    }

    private void AppStoreLayer_StoreListLoaded(object sender, StoreListEventArgs e)
    {
        if (e.State == Network.RequestState.Success)
        {
            var gaSettings = GA.SettingsGA;

            DebugUtils.Log("Store Product List Load Succeeded!");
            DebugUtils.Log("Store Type: " + sender.GetType().ToString());
            if (e.ItemList.Count > 0)
            {

                // Only the first item of the list is logged in detail.
                DebugUtils.Log("Product Type: " + e.ItemList[0].GetType().ToString());
                DebugUtils.Log("Transaction State: " + e.State.ToString());
                DebugUtils.Log("ProductID: " + e.ItemList[0].ProductID);
                DebugUtils.Log("ProductName: " + e.ItemList[0].ProductName);
            }
            else
            {
                DebugUtils.Log("No Items");
            }
        }
        else
        {
            DebugUtils.Log("Store Product List Load Failed!");
            DebugUtils.Log("Store Type: " + sender.GetType().ToString());
            DebugUtils.Log("Transaction State: " + e.State.ToString());
        }
    }


    /// <summary>
    /// Static handlers give the -= and += in InitializeEngine the same delegate every time.
    /// </summary>
    private static void LoggingHandler(object sender, DebugUtils.DebugEventArgs e)
    {
        Debug.Log(e.Message);
    }

    private static void WarnLoggingHandler(object sender, DebugUtils.DebugEventArgs e)
    {
        Debug.LogWarning(e.Message);
    }

    private static void ErrorLoggingHandler(object sender, DebugUtils.DebugEventArgs e)
    {
        Debug.LogError(e.Message);
    }

    /// <summary>
    /// Gets the instance.
    /// </summary>
    /// <value>The instance.</value>
    public static new PelriBexEngine Instance
    {
        get
        {
            // A hard cast, so it throws InvalidCastException if the shared instance is another
            // ZenEngine type.
            return (PelriBexEngine)m_ksInstance;
        }
    }

    public const string FACEBOOK_SCREENSHOT_CAPTION = @"";

    public void PostScreenshotToFacebook(string levelname, Action<string, object> completionHandler)
    {
        // For a level named "3-2" the file is "AZ3-2Screenshot.png".
        string screenshotName = "AZ" + levelname + "Screenshot.png";
        // The file is not there the moment the call returns, which is why the coroutine polls for
        // it.
        Application.CaptureScreenshot(screenshotName);

        StartCoroutine(WaitForAndPostScreenshot(screenshotName, completionHandler));
    }

    public const string SCREENSHOT_WATERMARK_TAG = "ScreenshotWatermark";

    protected IEnumerator WaitForAndPostScreenshot(string screenshotFilename, Action<string, object> completionHandler)
    {
        // Checks every 0.5 s for up to 10 s, at most 20 checks, looking under persistentDataPath.
        float waitIncrement = .5f;
        float timeout = 10f;
        float waited = 0;
        string pathToImage = Application.persistentDataPath + "/" + screenshotFilename;
        while (waited < timeout)
        {
            yield return new WaitForSeconds(waitIncrement);
            waited += waitIncrement;

            if (File.Exists(pathToImage))
            {
                // The button state is set to SENDING and the button refreshed before the bytes are
                // read and posted.
                EndingWordAnimator.postScreenshotToFacebookState = CyclePostScreenshotToFacebookButtonComponent.ButtonState.SENDING;
                UnityEngine.Object obj = FindObjectOfType(typeof(CyclePostScreenshotToFacebookButtonComponent));
                CyclePostScreenshotToFacebookButtonComponent cycleButton = obj as CyclePostScreenshotToFacebookButtonComponent;
                cycleButton.UpdateGameObjectActiveBasedOnState();
                byte[] bytes = File.ReadAllBytes(pathToImage);
                // Posts the image with an empty caption; completionHandler is handed to postImage
                // to report the outcome.
                Facebook.instance.postImage(bytes, string.Empty, completionHandler);
                yield break;
            }
        }
        
        // On timeout the handler gets (null, null), so completionHandler must not be null.
        completionHandler.Invoke(null, null);

        yield return null;
    }
}
