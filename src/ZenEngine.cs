using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Localization;
using Data;
using Purchases;

// The most centered and essential class in the game. Performs a lot of important stuff at the game startup. Like initializing special systems (e.g. Social Plugins) and the data manager.
// All other parts of the game should use the gameSettings class to reference configurations.
public abstract class ZenEngine : MonoBehaviour
{
	public static event System.EventHandler<System.EventArgs> Initialized;

	// App version
	protected readonly string APP_VERSION_NUM;
	
	// Singleton class
	protected static ZenEngine m_ksInstance = null;

	// The flag for debugging
	public bool useDebugTime = false;
	public SystemLanguage debugLanguage = SystemLanguage.English;
	public int debugTime = 1375682100;

	// Online status
	protected float networkTimeout = 2.5f;
	private bool isShowingAlert = false;

	// The general settings for the game
	protected DynamicGameSettings gameSettings;
	private LocalizationManager localizationManager;

	public PlayerDataManager PlayerDataManager 
	{
		get; private set;
	}

	// The class that contains the data recovery logic
	internal DataRecovery RecoveryCenter
	{
		get;
		private set;
	}
	
	// The app store manager
	internal ITransactionLayer AppStoreLayer
	{
		get;
		private set;
	}
	
	public ZenEngine(string appVersion = "0.0.0")
	{
		APP_VERSION_NUM = appVersion;
	}
	
	/***
     * Singleton-specific code
     */
    
    /** Singleton instance. */
	public static ZenEngine Instance
	{
		get
		{
			// The lazy creation loads the "ZenEngine" prefab from Resources. It runs only in play
			// mode, so edit-time access returns null.
			if (m_ksInstance == null && Application.isPlaying)
			{
				GameObject obj = Instantiate(Resources.Load("ZenEngine")) as GameObject;
				m_ksInstance = obj.GetComponent<ZenEngine>();
			}
			return m_ksInstance;
		}
	}
	
	public DynamicGameSettings GameSettings
	{
		get { return gameSettings; }
	}

	public LocalizationManager LocalizationManager
	{
		get { return localizationManager; }
	}

	private void Awake()
	{
		Object[] checkInstances = FindObjectsOfType(typeof(ZenEngine));
		// A duplicate engine, for example one created when a scene containing the engine is
		// reloaded, destroys itself. The first instance survives through DontDestroyOnLoad.
		if (checkInstances.Length > 1)
		{
			// Destroy self
			Destroy(gameObject);
		} 
		else 
		{
			InitializeEngine();
		}
	}

	protected virtual void InitializeEngine()
	{
		// The engine persists across scene loads, and it registers itself as the singleton before
		// its subsystems are built.
		DontDestroyOnLoad(gameObject);

		// Set up the singleton instance
		m_ksInstance = this;

		this.PlayerDataManager = new PlayerDataManager ();
		// The player data session is set up before game settings because Initialize receives this
		// engine.
		this.PlayerDataManager.InitSession ();

		// Create the learning settings
		gameSettings = CreateGameSettings();
		try
		{
			gameSettings.Initialize(this);
		}
		finally
		{
			// The finally block ensures recovery, the store layer and the Initialized event are
			// set even if settings initialization throws; the exception still propagates
			// afterwards.
			this.RecoveryCenter = new DataRecovery();
			
			// Set the app store layer
			AppStoreLayer = CreateAppStore();

			// Fire off initialize event
			if (Initialized != null) {
				Initialized (this, System.EventArgs.Empty);
			}
		}
	}

	// Meant to be overwritten to init social plugins...
	protected virtual void InitSocialPlugins ()
	{}

	private void Start()
	{
	}
	
	private void HandleAlertButtonClickedEvent(string obj)
	{
        isShowingAlert = false;
	}
	
	private void OnDestroy()
	{
	}

	/***
     * All the other shared core class code
     */
    
    #region Connectivity
	public abstract IEnumerator CheckInternetConnectivity(float delay);
	
   	public abstract IEnumerator CheckInternetConnectivity();
	#endregion
	
	/// <summary>
	/// Gets the system language used by the OS preferences
	/// </summary>
	/// <returns></returns>
	public SystemLanguage GetSystemLanguage()
	{
		SystemLanguage systemLanguage = Application.systemLanguage;
		return systemLanguage;
	}


    /// <summary>
    /// Compare version to determine if a new version exists
    /// </summary>
    /// <param name="newVersion">newly fetched version number - shouldn't be null</param>
    /// <param name="currentVersion">original released version number - shouldn't be null</param>
    /// <returns></returns>
    public bool IsNewVersionHigher (string newVersion, string currentVersion)
	{
		bool isNewVersionHigher = false;
		
		// Split versions
		string[] currentArray = currentVersion.Split('.');
		string[] newArray = newVersion.Split('.');

		// If the # of tokens are different, assume they are not compariable
		if (currentArray.Length != newArray.Length){
			return false;
		}

		// Compare elements
		for (int i=0; i<currentArray.Length; ++i)
		{
			// A non-numeric part makes int.Parse throw. Parsing compares numbers, so "1.10" counts
			// as higher than "1.9".
			int currentItem = int.Parse(currentArray[i]);
			int newItem = int.Parse(newArray[i]);
			if (currentItem > newItem) 
			{
				isNewVersionHigher = false;
				break;
			} 
			else if (currentItem < newItem) 
			{
				isNewVersionHigher = true;
				break;
			}
		}
		
		// Will leave at false if both are equal
		return isNewVersionHigher;
	}
	
	/// <summary>
	/// Override this method in order to provide a custom instance of the GameSettings
	/// </summary>
	/// <returns>The game settings.</returns>
	protected virtual DynamicGameSettings CreateGameSettings()
	{
		return new DynamicGameSettings();
	}

	protected virtual ITransactionLayer CreateAppStore() 
	{
		return new FauxStoreManager ();
	}
}
