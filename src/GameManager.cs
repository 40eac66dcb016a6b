/*
 * Acts as the persistent hub of the game: a singleton component that creates its helper managers
 * on demand as components on its own GameObject, starts them in a fixed order in Start, then after
 * a one-second delay decides which scene or interface to load. Other code reaches every manager
 * through the lazy properties, so the first read, wherever it happens, creates the component. It
 * also downloads an optional promo text and image. When the app loses focus, it turns the saved
 * timers into local notifications, and it cancels them all when focus comes back.
 */
using UnityEngine;
using System.Collections;


public class GameManager : Singleton<GameManager> 
{	
	[HideInInspector] public bool clearSave;
	/// <summary>
	/// Read by LoadGraphics: when true, the game picks what to show itself; when false, it waits a
	/// second and only raises the interface-loaded event.
	/// </summary>
	[HideInInspector] public bool showTitleScreen;
	
	/// <summary>
	/// typeToLoad and whatToLoad are used only when showTitleScreen is true and runGameFromStart is
	/// false; whatToLoad is passed straight to AssetsLoader.Load as the name to load.
	/// </summary>
	[HideInInspector] public LoadingType typeToLoad;
	public string whatToLoad;
	
	[HideInInspector] public SceneNames sceneNames;
	[HideInInspector] public GUIInterfaceNames interfaceNames;
	[HideInInspector] public PopupNames popupNames;
	/// <summary>
	/// When true together with showTitleScreen, LoadGraphics chooses Tutorial or Garage from
	/// tutorial progress and ignores typeToLoad and whatToLoad.
	/// </summary>
	[HideInInspector] public bool runGameFromStart;

	/// <summary>
	/// Backing fields for the lazy properties below; each stays null until its property is first
	/// read.
	/// </summary>
	private GameStatusTracker gameStatus;
	private AssetsLoaderManager assetsLoader;
	private SoundLoaderManager soundLoader;
	private AllSounds allSounds;
	private Purchaser purchaser;
	private AnalyticsManager analyticsManager;
	private FbFunctions fbFunctions;
    private TutorialManager tutorialManager;
    private TimeManagerWrapper timeManagerWrapper;
	private BoxManager boxManager;
	private DailyRewardManager dailyRewardManager;
    private UpgradeManager upgradeManager;
	private SettingsManager settingsManager;
	private AchievementsManager achievementsManager;
	private LeaderboardManager leaderboardManager;
	private PlayFabManager playFabManager;
	private SpecialOfferManager specialOfferManager;

	/// <summary>
	/// Filled asynchronously by LoadPromo and WaitForTexture; until those downloads finish, and
	/// after a failed one, they keep whatever value they already had.
	/// </summary>
	public string PromoURL;
	public Sprite PromoImage;



	#region Managers
	/// <summary>
	/// A plain object rather than a component, created with new on the first read and reused
	/// afterwards.
	/// </summary>
	public GameStatusTracker GameStatus 
	{ 
		get
		{
			if (gameStatus == null)
			{
				gameStatus = new GameStatusTracker();
			}
			return gameStatus; 
		}
	}
	
	/// <summary>
	/// Each manager property below follows one pattern: if the cached reference is null, a new
	/// component of that type is added to this GameObject and cached, so repeated reads share one
	/// instance. A destroyed component compares equal to null in Unity, so it would be added again
	/// on the next read.
	/// </summary>
	public AssetsLoaderManager AssetsLoader 
	{
		get 
		{
			if (assetsLoader == null) 
			{
				assetsLoader = gameObject.AddComponent<AssetsLoaderManager>();
			}
			return assetsLoader;
		} 
	}
	
	public SoundLoaderManager SoundLoader 
	{
		get 
		{
			if (soundLoader == null) 
			{
				soundLoader = gameObject.AddComponent<SoundLoaderManager>();
			}
			return soundLoader;
		} 
	}
	
	/// <summary>
	/// Unlike the others, this only looks up an existing AllSounds component and never adds one, so
	/// it returns null unless one is attached; a null result is not cached, so the lookup repeats
	/// on every read.
	/// </summary>
	public AllSounds AllGameSounds 
	{
		get 
		{
			if (allSounds == null) 
			{
				allSounds = gameObject.GetComponent<AllSounds>();
			}
			return allSounds;
		} 
	}

	public Purchaser Purchaser 
	{
		get 
		{
			if (purchaser == null) 
			{
				purchaser = gameObject.AddComponent<Purchaser>();
			}
			return purchaser;
		} 
	}

    public AnalyticsManager Analytics
    {
        get
        {
            if (analyticsManager == null)
            {
                analyticsManager = gameObject.AddComponent<AnalyticsManager>();
            }
            return analyticsManager;
        }
    }

	public FbFunctions FbFunctions
    {
		get {
			if (fbFunctions == null) {
				fbFunctions = gameObject.AddComponent<FbFunctions>();
			}
			return fbFunctions;
		}
	}
	
	public TutorialManager TutorialManager
    {
		get 
        {
			if (tutorialManager == null) 
            {
				tutorialManager = gameObject.AddComponent<TutorialManager>();
			}
			return tutorialManager;
		}
	}

    public TimeManagerWrapper TimeManagerWrapper
    {
        get
        {
            if (timeManagerWrapper == null)
            {
                timeManagerWrapper = gameObject.AddComponent<TimeManagerWrapper>();
            }
            return timeManagerWrapper;
        }
    }

	public BoxManager BoxManager{
		get {
			if(boxManager == null)
            {
				boxManager = gameObject.AddComponent<BoxManager>();
			}
			return boxManager;
		}
	}
	
	public DailyRewardManager DailyRewardManager{
		get {
			if(dailyRewardManager == null)
            {
				dailyRewardManager = gameObject.AddComponent<DailyRewardManager>();
			}
			return dailyRewardManager;
		}
	}

	public UpgradeManager UpgradeManager
    {
		get
        {
			if(upgradeManager == null)
            {
				upgradeManager = gameObject.AddComponent<UpgradeManager>();
			}
			return upgradeManager;
		}
	}

	public SettingsManager SettingsManager
    {
		get
        {
			if(settingsManager == null)
            {
				settingsManager = gameObject.AddComponent<SettingsManager>();
			}
			return settingsManager;
		}
	}

	public AchievementsManager AchievementsManager
    {
		get 
        {
			if(achievementsManager == null)
            {
				achievementsManager = gameObject.AddComponent<AchievementsManager>();
			}
			return achievementsManager;
		}
	}

	public LeaderboardManager LeaderboardManager
    {
		get
        {
			if(leaderboardManager == null)
            {
				leaderboardManager = gameObject.AddComponent<LeaderboardManager>();
			}
			return leaderboardManager;
		}
	}

	public PlayFabManager PlayFabManager
    {
		get
        {
			if(playFabManager == null)
            {
				playFabManager = gameObject.AddComponent<PlayFabManager>();
			}
			return playFabManager;
		}
	}

	public SpecialOfferManager SpecialOfferManager
    {
		get
        {
			if(specialOfferManager == null)
            {
				specialOfferManager = gameObject.AddComponent<SpecialOfferManager>();
			}
			return specialOfferManager;
		}
	}
	#endregion

	public override void Awake()
	{
		base.Awake();
	}

	// Use this for initialization
	void Start ()
	{
		// Keeps the manager, and every component added to it, alive across scene loads.
		DontDestroyOnLoad(gameObject);
		
		Application.targetFrameRate = 60;
		
		gameObject.AddComponent<UserInputManager>();

        Screen.sleepTimeout = SleepTimeout.NeverSleep;
		// Saved status is loaded before anything else, because the later steps read it, and the
		// end of Start increments and saves it.
		GameStatus.LoadGameStatus();
		FbFunctions.CallFBInit();
		
		// Settings are initialised before the sound loader because SoundVolume is passed to it a
		// few lines below.
		SettingsManager.Init();
		Advertisements.Instance.Initialize();
		// Init caches the Facebook helper that cloud login needs, so it must run before any cloud
		// save or load.
		PlayFabManager.Init();
		SpecialOfferManager.Init();
		AchievementsManager.Initialize();
		
		SoundLoader.InitializeSoundManager(SettingsManager.SoundVolume);

		// LoadGraphics runs one second later through Invoke; the remaining steps below run first,
		// in this same frame.
		Invoke("LoadGraphics", 1f);

		UpgradeManager.Init();
		GameStatus.PopulateChampionshipData();
		// The launch counter is incremented after championship data is populated, and the status
		// is saved right away.
		GameStatus.NumberOfEnterInGame ++;
		GameStatus.SaveGameStatus(false);
		
        CustomNotificationManager.Instance.RequestNotificationPermission();
    }
	
	private IEnumerator LoadPromo()
	{
		Debug.Log("LOAD PROMO"+GameStatus.CrossPromo);

		WWW www = new WWW("http://www.selvonex.com/adandroid.txt");
        
		yield return www;

		// Nothing happens on a download error or an empty body.
		if (www.error == null && www.text != string.Empty)
		{
			string[] promoData = www.text.Split(',');

			// The text must hold at least two comma-separated fields, and only the second is used:
			// a text of "x,y" gives PromoURL "y".
			PromoURL = promoData[1];

			Debug.Log("TextLoaded");
			WWW imageWww = new WWW("http://www.selvonex.com/adandroid.png");
			// The image download runs as its own coroutine, so LoadPromo ends without waiting for
			// it.
			StartCoroutine(WaitForTexture(imageWww));
		}
    }

	private IEnumerator WaitForTexture(WWW www)
	{
		yield return www;
		
		if (www.error == null)
		{
			// The sprite covers the whole downloaded texture, with its pivot at the centre.
			PromoImage = Sprite.Create(www.texture, new Rect(0, 0, www.texture.width, www.texture.height), new Vector2(0.5f, 0.5f));
        }
		else
		{
			Debug.Log("ERROR " + www.error);
		}
	}

	
	private void LoadGraphics()
	{
		// The promo is fetched only while CrossPromo is below 4, so values 0 through 3 still fetch
		// it.
		if(GameStatus.CrossPromo<4)
			StartCoroutine(LoadPromo());

        Purchaser.StartIntitializePurchaser();
		
		//Come from main menu, see if first run or not and load the apropriate screen and scene
		if(showTitleScreen)
		{
			if (!runGameFromStart)
			{
				Debug.Log("LOADING: " + whatToLoad);
				// The three checks compare against distinct enum values, so at most one Load call
				// runs.
				if (typeToLoad == LoadingType.Scene)
					AssetsLoader.Load(whatToLoad, LoadingType.Scene, false);
				
				if (typeToLoad == LoadingType.Popup)
					AssetsLoader.Load(whatToLoad, (GenericInterfaceController)null);
				
				if (typeToLoad == LoadingType.Interface)
					AssetsLoader.Load(whatToLoad, LoadingType.Interface, false);
			}
			else
			{
				// A player who has not seen the TutorialAccPedalPopup tutorial is sent to the
				// Tutorial scene with the in-game interface; everyone else goes to the Garage with
				// the top bar.
				if (!GameStatus.TutorialWasSeen(TutorialTypes.TutorialAccPedalPopup))
				{
					Debug.Log("FIRST RUN");
					AssetsLoader.Load(SceneNames.Tutorial.ToString(), GUIInterfaceNames.InGameInterface.ToString(), false);
				}
				else
				{
					AssetsLoader.Load(SceneNames.Garage.ToString(), GUIInterfaceNames.TopBar.ToString(), false);
				}
			}
        }
		else //If not from main menu, wait for 1 second and load pressed scene
		{
			Debug.Log("NOT FIRST SCENE");
			// Gives the scene that is already open a second before StartFromAnotherScene raises
			// the interface-loaded event.
			Invoke("StartFromAnotherScene", 1f);
        }
    }
	
	private void StartFromAnotherScene()
	{
		AssetsLoaderManager.TriggerInterfaceWasLoadedEvent();
	}


	void OnApplicationFocus(bool focusStatus) 
	{
		// Notifications are scheduled only when focus is lost and the Notification setting is on;
		// every other case, including regaining focus, cancels all pending ones.
		if(!focusStatus && SettingsManager.Notification)
		{
			var timeHodlerList = GameStatus.GetTimeHodler();
			for (int i = 0; i < timeHodlerList.Count; i++)
			{
				if (timeHodlerList[i].timeName.Contains("DailyReward"))
				{
					// Each notification fires after the timer's expireTime minus the time elapsed
					// since its stored start: a timer started 3 hours ago with expireTime 24:00:00
					// fires in 21 hours. time holds a DateTime in ToBinary form as a string, and
					// expireTime holds a TimeSpan string.
					var date = System.DateTime.FromBinary(System.Convert.ToInt64(timeHodlerList[i].time));
					var difference = System.DateTime.Now.Subtract(date);
					difference = System.TimeSpan.Parse(timeHodlerList[i].expireTime).Subtract(difference);
					print(timeHodlerList[i].timeName + "      " + difference);
					CustomNotificationManager.Instance.AddNotification("Drag Sim 2018", "Claim your daily reward now!", difference);
				}
				
				else if (timeHodlerList[i].timeName.Contains(UpgradeType.Body.ToString()) || 
					timeHodlerList[i].timeName.Contains(UpgradeType.Engine.ToString()) || 
					timeHodlerList[i].timeName.Contains(UpgradeType.Exhaust.ToString()) ||
					timeHodlerList[i].timeName.Contains(UpgradeType.Nitro.ToString()) ||
					timeHodlerList[i].timeName.Contains(UpgradeType.Tire.ToString()) ||
					timeHodlerList[i].timeName.Contains(UpgradeType.Transmission.ToString()) ||
						timeHodlerList[i].timeName.Contains(UpgradeType.Turbo.ToString()))
				{
					// Timer names are matched by substring, so the daily-reward test wins when a
					// name would match several groups, and a name that matches no group schedules
					// nothing.
					var date = System.DateTime.FromBinary(System.Convert.ToInt64(timeHodlerList[i].time));
					var difference = System.DateTime.Now.Subtract(date);
					difference = System.TimeSpan.Parse(timeHodlerList[i].expireTime).Subtract(difference);
					CustomNotificationManager.Instance.AddNotification("Drag Sim 2018", "Upgrade delivered!", difference);
				}
				
				else 
				if (timeHodlerList[i].timeName.Contains(BoxType.Champion.ToString()) || 
					timeHodlerList[i].timeName.Contains(BoxType.Racing.ToString()) || 
					timeHodlerList[i].timeName.Contains(BoxType.Ultimate.ToString()) ||
					timeHodlerList[i].timeName.Contains(BoxType.Valuable.ToString()))
				{
					var date = System.DateTime.FromBinary(System.Convert.ToInt64(timeHodlerList[i].time));
					var difference = System.DateTime.Now.Subtract(date);
					difference = System.TimeSpan.Parse(timeHodlerList[i].expireTime).Subtract(difference);
					CustomNotificationManager.Instance.AddNotification("Drag Sim 2018", "Prize crate open!", difference);
				}
			}
		}
		else
		{
			CustomNotificationManager.Instance.CancelAll();
		}
	}

	void OnApplicationPause (bool pause)
	{
		if (!pause)
		{
			// Reports app activation to Facebook each time the game resumes from a pause.
			FbFunctions.ActivateApp();
		}
	}
}
