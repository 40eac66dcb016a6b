/*
 * Runs a single drag race scene from setup to the results popup. Start picks shaders for the level
 * and goes either straight into PrepareForRace or into the tutorial path. PrepareForRace loads the
 * player car and its opponents, places the finish line, sets up the cameras and input, then plays
 * the intro camera sequence until a tap skips it. A countdown then starts the race. Update and
 * LateUpdate drive the speedometer, timing, win checks, camera effects and finish detection each
 * frame. LevelCompleted then swaps to the parking scene and shows the results and ads.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System;
using Facebook.Unity;
using MKGlowSystem;
using UnityEngine.Events;

/// <summary>
/// Scene-level race controller reached through the Singleton base. Most of its state is per-race
/// flags that are only ever set from false to true during one race, so a new race relies on a fresh
/// scene instance.
/// </summary>
public class LevelManager : Singleton<LevelManager>
{
    /// <summary>
    /// Signature for handlers of the static level-complete event.
    /// </summary>
    public delegate void LevelComplete();
    /// <summary>
    /// Static event, so subscribers outlive any one instance unless they unsubscribe; this class
    /// subscribes LevelCompleted in PrepareForRace and removes it in OnDestroy.
    /// </summary>
    public static event LevelComplete onLevelComplete;


    SoundLoaderManager soundLoader;
    /// <summary>
    /// Lazily caches the GameManager's sound loader on first access, so it may be read before Start
    /// without depending on script execution order.
    /// </summary>
    public SoundLoaderManager SoundLoader
    {
        get
        {
            if (soundLoader == null)
            {
                soundLoader = GameManager.Instance.SoundLoader;
            }
            {
                return soundLoader;
            }
        }
    }

    /// <summary>
    /// Raises onLevelComplete only when at least one handler is attached, because invoking a null
    /// delegate would throw.
    /// </summary>
    public static void TriggerLevelCompleteEvent()
    {
        if (onLevelComplete != null)
        {
            onLevelComplete();
        }
    }

    /// <summary>
    /// A multiplayer opponent time; -1 means unset, and GetBotTime then falls back to the local bot
    /// timers.
    /// </summary>
    public float botTimeMultiplayer = -1f;

    /// <summary>
    /// Static countdown gate read by StartTheRace: the button only starts the countdown when this
    /// is at least 0.5. Start sets it to 2 for normal races and 0 for the tutorial path, which
    /// blocks the tap-to-count flow there.
    /// </summary>
    public static float timeToStartRace = 0.5f;
    public Transform startCarPosition;
    public Transform carPosition;
    public Transform[] startBotPosition;
    public GameObject finishPrefab;
    public Transform[] botPosition;
    private float playerTime;
    /// <summary>
    /// Per-bot elapsed race time, sized to the bot count in InstantiateOpponent and advanced in
    /// CalculateTimes until each bot crosses the line.
    /// </summary>
    private float[] botTime;

    internal CameraManager cameraManager;

    public PlayerCar playerCarScript;
    public GenericCar[] botScript;
    private int nrOfBots;

    /// <summary>
    /// Largest bot distance, refreshed each driving frame in Update and read by GetBotDistance and
    /// the exterior camera.
    /// </summary>
    private float fastestBotDistance;
    private InGameInterface inGameInterface;
    public Transform quarterMileHolder;
    public Transform halfMileHolder;
    public Transform startHolder;

    private bool levelComplete;
    private bool isPaused;
    private bool drive;
    private bool interiorIsActive;
    private bool finishReached;
    private int raceDistance;
    private bool playerWinTheRace;
    private bool botWinTheRace;
    private bool cameraFinishIsActive;
    /// <summary>
    /// Re-arm flag for the "look at the opponent" camera; CanWatchOpponent clears it when it fires
    /// and sets it again once the player pulls more than 10 units ahead.
    /// </summary>
    private bool allowToWatchAtTheOpponent = true;
    /// <summary>
    /// Set once the player is more than 10 past the line and every bot is at least 5 past it; after
    /// that LateUpdate stops touching the cameras and the spoilers stop updating.
    /// </summary>
    private bool finishWasSeen;

    private string selectedCar;
    internal Speedometer speedometer;

    private GameObject finish;
    private FinishProperties finishScript;
    private bool inGameInterfaceHide;
    [SerializeField]
    GameObject finishParking;
    GameObject exteriorDriver;

    private SpecialSounds revEngineSound;
    /// <summary>
    /// Counter shared by all bot exhaust coroutines. It picks short waits for the first three rev
    /// cycles and longer waits after that.
    /// </summary>
    private int revEngineNumber;

    /// <summary>
    /// Full nitro duration captured at setup, used as the denominator when filling the nitro gauge.
    /// </summary>
    private float nitroTime;
    private bool nitroInUse;

    private int numberOfPerfectShifts;
    private int numberOfGoodShifts;
    private int prizeForPerfectShift = 50;//should never be changed from 50
    private int prizeForGoodShift = 25;//should never be changed from 25

    private float topSpeed;
    /// <summary>
    /// Race time at which the player first reached 100 km/h, set once while timeSpeedReached is
    /// false.
    /// </summary>
    private float timeSpeed;
    private bool timeSpeedReached;

    private bool allowToShowShiftTutorial;
    private bool allowToShowForceShiftTutorial;

    private Camera inputCamera;

    private Animator playerIntroAnimator;
    private Animator[] botsIntroAnimator;
    /// <summary>
    /// One flag per bot so that bot's finish sound plays at most once.
    /// </summary>
    private bool[] botsEndSound;

    private CarSettings[] botsSettings;

    private bool isTutorial;
    private bool tutorialWasSeenIntro;

    public bool driveBySoundPlayed;
    public Transform rain;
    private SpecialSounds engineLoopSound;
    public AudioClip loopEngine;

    private CarSettings playerCarSettings;

    private bool spoilerAnimStart;

    private Metrics unitMetrics;

    public PhotonView view;

    private float initialSoundVolume;

    public GUIStyle style;

    List<GameObject> planeList;

    private string displayString;

    public Material[] changeMaterialShader;
    public Material asphaltMaterial;

    private GameStatusTracker gameStatus;
    /// <summary>
    /// Lazily cached accessor for the shared game state, same pattern as SoundLoader.
    /// </summary>
    GameStatusTracker GameStatus
    {
        get
        {
            if (gameStatus == null)
            {
                gameStatus = GameManager.Instance.GameStatus;
            }
            {
                return gameStatus;
            }
        }
    }

    private AssetsLoaderManager assetsLoader;
    /// <summary>
    /// Lazily cached accessor for the assets loader, whose currentInterface supplies the in-game
    /// UI.
    /// </summary>
    AssetsLoaderManager AssetsLoader
    {
        get
        {
            if (assetsLoader == null)
            {
                assetsLoader = GameManager.Instance.AssetsLoader;
            }
            {
                return assetsLoader;
            }
        }
    }

    private bool dramaticStart;
    private int selectedTier;
    private bool skipEventAdded;

    /// <summary>
    /// Level 2 forces a mobile diffuse shader on the listed materials. Level 6 always uses the glow
    /// emission shader, but turns on the planar reflection object and reflective asphalt only at
    /// High quality. Other levels keep their materials. Tutorial state decides between a full race
    /// setup and the tutorial path.
    /// </summary>
    void Start()
    {
        if (changeMaterialShader.Length > 0)
        {
            for (int i = 0; i < changeMaterialShader.Length; i++)
            {
                if (GameStatus.currentLevel == LevelNames.Level_2_City)
                {
                    changeMaterialShader[i].shader = Shader.Find("Mobile/Diffuse");
                }
                else if (GameStatus.currentLevel == LevelNames.Level_6_City_Night)
                {
                    if (GameStatus.Settings.quality.qualityLevel != QualityLevel.High)
                    {
                        GameObject.Find("oras_modern").GetComponent<PlanarRealtimeReflection>().enabled = false;
                        changeMaterialShader[i].shader = Shader.Find("MK/MKGlow/Emission/Diffuse");
                        asphaltMaterial.shader = Shader.Find("Mobile/Diffuse");
                    }
                    else
                    {
                        GameObject.Find("oras_modern").GetComponent<PlanarRealtimeReflection>().enabled = true;
                        changeMaterialShader[i].shader = Shader.Find("MK/MKGlow/Emission/Diffuse");
                        asphaltMaterial.shader = Shader.Find("Realtime Reflections/Planar Reflection");
                    }
                }
            }
        }
        // Online races create a networked holder whose PhotonView carries every RPC this class
        // sends.
        if (PhotonNetwork.connected)
        {
            view = PhotonNetwork.Instantiate("Multiplayer/PhotonViewHolder", new Vector3(), Quaternion.identity, 0).GetComponent<PhotonView>();
        }

        tutorialWasSeenIntro = GameStatus.TutorialWasSeen(TutorialTypes.TutorialAccPedalPopup);

        unitMetrics = GameManager.Instance.SettingsManager.Metric;

        // Setting timeToStartRace after PrepareForRace is harmless, because it is only read later
        // when a button is pressed.
        if (tutorialWasSeenIntro)
        {
            PrepareForRace();

            timeToStartRace = 2f;
        }
        else
        {
            InitTutorialSequence();

            timeToStartRace = 0f;
        }
    }

    /// <summary>
    /// Builds the whole race. Order matters: the interface and speedometer must exist before
    /// LoadCars, which can disable the nitro button. raceDistance must be read before
    /// SetTierLevelGraphics and finish placement. The player car must exist before the speedometer
    /// and cameras are initialised.
    /// </summary>
    void PrepareForRace()
    {
        Time.timeScale = 1;


        // Both events are static; OnDestroy removes these handlers again.
        LevelManager.onLevelComplete += LevelCompleted;
        CarEngine.onGearChanged += GearChanged;

        inGameInterface = AssetsLoader.currentInterface.GetComponent<InGameInterface>();
        inGameInterface.gameObject.SetActive(false);
        speedometer = inGameInterface.GetSpeedometer();

        raceDistance = GameStatus.RaceDistance;

        SetTierLevelGraphics();

        // After the tutorial the player races their own car; during it the currently selected car
        // is used.
        if (tutorialWasSeenIntro)
        {
            selectedCar = GameStatus.playerCarName;
        }
        else
        {
            selectedCar = GameStatus.SelectedCar;
        }

        LoadCars();

        InitializeSpeedometers();

        finish = Instantiate(Resources.Load("Level/Finish")) as GameObject;
        // The finish is placed on the z axis at raceDistance, so car Distance values and track
        // positions share the same units.
        finish.transform.position = new Vector3(0, 0, raceDistance);
        finish.transform.rotation = Quaternion.identity;

        finishScript = finish.GetComponent<FinishProperties>();

        if (finishPrefab != null)
        {
            GameObject myFinish = Instantiate(finishPrefab);
            myFinish.transform.position = new Vector3(0, 0, raceDistance);
            myFinish.transform.rotation = Quaternion.identity;
        }

        cameraManager = GameObject.Find("CameraManager").GetComponent<CameraManager>();
        cameraManager.InitializeCameraManager(playerCarScript.GetComponent<CarSettings>(), playerCarScript.GetInteriorCamera(),
            cameraManager.transform.GetChild(0).gameObject, finishScript.finishCamera, LevelCameras.Interior, GameManager.Instance.SettingsManager.QualityLevel);

        playerCarScript.SetInteriorCamera(false);

        playerTime = 0;

        playerWinTheRace = false;
        botWinTheRace = false;

        // The intro cameras and tap-to-skip input are only armed outside the tutorial path.
        if (tutorialWasSeenIntro)
        {
        SetInteriorCamera();

        
        StartCoroutine(IntroSequence());

        // A client asks the master over RPC to arm its skip input and also arms its own after 3
        // seconds. The master arms its own input only in races against a bot. AddSkipEvent's guard
        // makes repeated calls harmless.
        if (PhotonNetwork.connected)
        {
            if (!PhotonNetwork.isMasterClient)
            {
                view.RPC("AddSkipEvent", PhotonTargets.MasterClient);
                Invoke("AddSkipEvent", 3f);
            }//aici intra cel care e client 
            else
            {
                if (MultiplayerWaitingInterface.raceWithBot)
                {
                    AddSkipEvent();
                }
            }
        }
        else
        {
            AddSkipEvent();
        }

        }
        cameraManager.GetActiveCameraScript().EnableCamera(false);

        StartCoroutine(StartDrivePlayerTo());

        // Each bot drives from its start holder to its matching botPosition slot, so botPosition
        // needs at least as many entries as there are bots.
        for (int i = 0; i < nrOfBots; i++)
        {
            botScript[i].DriveTo(botPosition[i]);
        }

        finishParking.SetActive(false);

        if (inputCamera == null)
        {
            inputCamera = GameObject.Find("CanvasCamera").GetComponent<Camera>();
        }

        // The looping engine sound exists only on the tutorial path; it is created silent and
        // faded in later by StartLoopSoundEngine.
        if (!tutorialWasSeenIntro && loopEngine != null)
        {
            engineLoopSound = new SpecialSounds(loopEngine, null);
            SoundLoader.AddSpecialSound(engineLoopSound, gameObject, true);
            engineLoopSound.StopSound();
        }

        nitroTime = playerCarScript.NitroTime;

        // Counts races since the last opponent glance. The first time, the target is set to a
        // random 2, 3 or 4, because Random.Range with ints excludes its upper bound.
        GameStatus.raceNumberForAnimationToWatchToOpponent++;
        if (GameStatus.raceNumberToWatchToOpponent == 0)
        {
            GameStatus.raceNumberToWatchToOpponent = UnityEngine.Random.Range(2, 5);
        }

        // Cleared only here, after LoadCars has run, so the tutorial path still builds its cars
        // with lights off while isTutorial is true.
        isTutorial = false;

        // Must run after the cameras and the player's intro animator exist, since EnableGlow
        // touches both.
        if (GameStatus.Settings.quality.qualityLevel != QualityLevel.High)
        {
            EnableGlow(false);
        }
        else
        {
            EnableGlow(true);
        }

    }

    /// <summary>
    /// Guarded by skipEventAdded so the touch handler is attached only once, even when the RPC and
    /// the delayed Invoke both arrive.
    /// </summary>
    public void AddSkipEvent()
    {
        if (!skipEventAdded)
        {
            Debug.Log("ADD SKIP EVENT");
            skipEventAdded = true;
            UserInputManager.SetInputCamera(inputCamera);
            UserInputManager.onScreenTouch += AccelerationButtonPressed;
        }
    }

    /// <summary>
    /// The one-second delay lets the intro start before the player car drives to its start slot.
    /// </summary>
    IEnumerator StartDrivePlayerTo()
    {
        yield return new WaitForSeconds(1f);
        playerCarScript.DriveTo(carPosition);
    }

    /// <summary>
    /// A raceDistance of 402 shows the quarter-mile holder and 804 shows the half-mile holder;
    /// other distances change neither. Within the chosen holder, and in startHolder, each child up
    /// to the completed championship tier is shown. For example, a tier value of 1 enables children
    /// 0 and 1 and hides children 2 and up.
    /// </summary>
    void SetTierLevelGraphics()
    {
        if (quarterMileHolder != null && halfMileHolder != null)
        {
            if (raceDistance == 402)
            {
                halfMileHolder.gameObject.SetActive(false);

                for (int i = 0; i < quarterMileHolder.childCount; i++)
                {
                    if (i <= GameStatus.TierCompleteChampionship)
                    {
                        quarterMileHolder.GetChild(i).gameObject.SetActive(true);
                    }
                    else
                    {
                        quarterMileHolder.GetChild(i).gameObject.SetActive(false);
                    }
                }
            }
            else if (raceDistance == 804)
            {
                quarterMileHolder.gameObject.SetActive(false);


                for (int i = 0; i < halfMileHolder.childCount; i++)
                {
                    if (i <= GameStatus.TierCompleteChampionship)
                    {
                        halfMileHolder.GetChild(i).gameObject.SetActive(true);
                    }
                    else
                    {
                        halfMileHolder.GetChild(i).gameObject.SetActive(false);
                    }
                }
            }
        }

        if (startHolder != null)
        {
            for (int i = 0; i < startHolder.childCount; i++)
            {
                if (i <= GameStatus.TierCompleteChampionship)
                {
                    startHolder.GetChild(i).gameObject.SetActive(true);
                }
                else
                {
                    startHolder.GetChild(i).gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Marks the tutorial before PrepareForRace so car setup inside it takes the tutorial branches.
    /// </summary>
    void InitTutorialSequence()
    {
        isTutorial = true;

        finishParking.SetActive(false);
        PrepareForRace();
    }
    /// <summary>
    /// Builds two fixed bots with neutral tuning, both parented to race slots, with their intro
    /// cameras and lights turned off, then sets them driving.
    /// </summary>
    void LoadCarsForTutorial()
    {
        nrOfBots = 2;
        botScript = new Bot[nrOfBots];

        GameObject botCar1 = Instantiate(Resources.Load<GameObject>("Cars/Tier3/DodgeChallenger"));
        botCar1.transform.SetParent(carPosition, false);
        botScript[0] = botCar1.AddComponent<Bot>();
        CarSettings car1 = botCar1.GetComponent<CarSettings>();
        car1.cameraIntroAnimator.gameObject.SetActive(false);
        car1.carLights.SetActive(false);
        botScript[0].InitializeCar(car1, new List<UpgradeMechanic>(), new FineTuning(1, 1, 1), null);

        GameObject botCar2 = Instantiate(Resources.Load<GameObject>("Cars/Tier3/FordMustang2015"));
        botCar2.transform.SetParent(botPosition[0], false);
        botScript[1] = botCar2.AddComponent<Bot>();
        CarSettings car2 = botCar2.GetComponent<CarSettings>();
        car2.cameraIntroAnimator.gameObject.SetActive(false);
        car2.carLights.SetActive(false);
        botScript[1].InitializeCar(car2, new List<UpgradeMechanic>(), new FineTuning(1, 1, 1), null);

        StartBotsOnTutorial();
    }
    /// <summary>
    /// Passing -1 to StartDriving is the same start value used for every bot in StartRace. The bots
    /// are removed after 10 seconds.
    /// </summary>
    void StartBotsOnTutorial()
    {
        for (int i = 0; i < nrOfBots; i++)
        {
            botScript[i].StartDriving(-1);
        }

        Invoke("DestroyBots", 10);
    }
    /// <summary>
    /// The dust particle holders are destroyed explicitly as well as the car objects, then the
    /// normal race setup runs.
    /// </summary>
    void DestroyBots()
    {
        Destroy(botScript[0].gameObject.GetComponent<CarSettings>().dustParticleHolder.gameObject);
        Destroy(botScript[1].gameObject.GetComponent<CarSettings>().dustParticleHolder.gameObject);

        Destroy(botScript[0].gameObject);
        Destroy(botScript[1].gameObject);

        PrepareForRace();
    }

    /// <summary>
    /// Camera intro with three phases. First the player's intro camera for 4.8 s. Then, outside
    /// Time Trial, a random bot's camera with a Front (AnimNumber 1–2) or Back (1–4) clip; in Time
    /// Trial the player's camera plays that clip instead. Finally the player's camera again for 5 s
    /// with a Front 1–2 or Back 1–3 clip, then the Finish trigger. SkipIntro ends it early through
    /// StopAllCoroutines.
    /// </summary>
    IEnumerator IntroSequence()
    {
        int botAnimNumber = UnityEngine.Random.Range(0, botsIntroAnimator.Length);
        int frontOrBack = UnityEngine.Random.Range(0, 2);

        playerIntroAnimator.gameObject.SetActive(true);
        yield return new WaitForSeconds(4.8f);
        if (GameStatus.lastRaceType != RaceTypes.TimeTrial)
        {
            playerIntroAnimator.gameObject.SetActive(false);
            botsIntroAnimator[botAnimNumber].gameObject.SetActive(true);
            if (frontOrBack == 0)
            {
                botsIntroAnimator[botAnimNumber].SetTrigger("Front");
                botsIntroAnimator[botAnimNumber].SetInteger("AnimNumber", UnityEngine.Random.Range(1, 3));
            }
            else
            {
                botsIntroAnimator[botAnimNumber].SetTrigger("Back");
                botsIntroAnimator[botAnimNumber].SetInteger("AnimNumber", UnityEngine.Random.Range(1, 5));
            }
        }
        else
        {
            frontOrBack = UnityEngine.Random.Range(0, 2);

            if (frontOrBack == 0)
            {
                playerIntroAnimator.SetTrigger("Front");
                playerIntroAnimator.SetInteger("AnimNumber", UnityEngine.Random.Range(1, 3));
            }
            else
            {
                playerIntroAnimator.SetTrigger("Back");
                playerIntroAnimator.SetInteger("AnimNumber", UnityEngine.Random.Range(1, 4));
            }
        }

        yield return new WaitForSeconds(5f);
        if (GameStatus.lastRaceType != RaceTypes.TimeTrial)
        {
            botsIntroAnimator[botAnimNumber].gameObject.SetActive(false);
        }
        playerIntroAnimator.gameObject.SetActive(true);

        frontOrBack = UnityEngine.Random.Range(0, 2);

        if (frontOrBack == 0)
        {
            playerIntroAnimator.SetTrigger("Front");
            playerIntroAnimator.SetInteger("AnimNumber", UnityEngine.Random.Range(1, 3));
        }
        else
        {
            playerIntroAnimator.SetTrigger("Back");
            playerIntroAnimator.SetInteger("AnimNumber", UnityEngine.Random.Range(1, 4));
        }

        yield return new WaitForSeconds(5f);


        playerIntroAnimator.SetTrigger("Finish");
    }

    /// <summary>
    /// Called when the countdown ends, locally or by network code. The player launches with the
    /// given pedal percentage, every bot starts, and the dramatic-start camera runs until Update
    /// sees a shift past first gear or a skid.
    /// </summary>
    public void StartRace(float acc)
    {
        dramaticStart = true;
        playerCarScript.StartDriving(acc);

        for (int i = 0; i < nrOfBots; i++)
        {
            botScript[i].StartDriving(-1);
        }

        inGameInterface.StartRace();
        drive = true;
        cameraManager.DramaticStart();
        playerCarScript.DramaticStartLaunch();
    }

    /// <summary>
    /// Detaches itself on the first tap, so only one tap is handled. Online, only the master
    /// broadcasts SkipIntro to all, and the countdown then starts from DriverAnim. Offline, the
    /// intro is skipped locally and the Accelerate or LaunchControl button must be pressed to start
    /// the countdown.
    /// </summary>
    public void AccelerationButtonPressed(Vector2 position)
    {

        UserInputManager.onScreenTouch -= AccelerationButtonPressed;
        UserInputManager.SetInputCamera(null);
        if (PhotonNetwork.connected)
        {
            if (PhotonNetwork.isMasterClient)
                view.RPC("SkipIntro", PhotonTargets.All);

        }
        else
        {
            SkipIntro();
            UserInputManager.onButtonDown += StartTheRace;
        }
    }

    /// <summary>
    /// Spends the launch control price from the saved coins, records the spend, saves, then arms
    /// launch control on the player car.
    /// </summary>
    public void ActivateLaunchControl()
    {
        GameStatus.TotalCoins -= GameStatus.launchControlPrice;
      
        GameManager.Instance.Analytics.NewDesignEvent("CoinsSpend:LaunchControl");
        GameStatus.SaveGameStatus(false);
        playerCarScript.ActivateLaunchControl();
    }

    /// <summary>
    /// StopAllCoroutines ends the intro sequence, every exhaust and rev loop, and the delayed drive
    /// coroutine together. Cars are then snapped to their start slots, the race UI is shown, and
    /// the driver animation follows 0.3 s later.
    /// </summary>
    public void SkipIntro()
    {
        StopAllCoroutines();

        playerCarScript.ExhaustNitroAtStart(false);

        for (int i = 0; i < nrOfBots; i++)
        {
            botScript[i].ExhaustNitroAtStart(false);
            botScript[i].SetStartPosition(botPosition[i]);

            botsIntroAnimator[i].gameObject.SetActive(false);
        }

        inGameInterface.gameObject.SetActive(true);
        inGameInterface.GetComponent<Animator>().SetTrigger("Show");
        inGameInterface.startAnimWasSkipped = true;

        inGameInterface.tapToStartText.gameObject.SetActive(false);
        // Flips interiorIsActive, so the race starts on the opposite of the view chosen earlier.
        SwitchCamera();
        playerIntroAnimator.gameObject.SetActive(false);

        cameraManager.DisableEnableActiveCamera(true);

        // revEngineSound is only created when bots exist, so the check avoids touching it in solo
        // races.
        if (nrOfBots > 0)
        {
            revEngineSound.StopSound();
        }

        playerCarScript.SetStartPosition(carPosition);

        Invoke("DriverAnim", .3f);
    }

    /// <summary>
    /// The timeToStartRace gate is 0 on the tutorial path, so button presses never start the
    /// countdown there. Otherwise the handler detaches after the first valid press.
    /// </summary>
    void StartTheRace(GameObject button)
    {
        if (button.name == "Accelerate" || button.name == "LaunchControl")
        {
            if (timeToStartRace >= 0.5f)
            {
                StartCoroutine(Count());
                UserInputManager.onButtonDown -= StartTheRace;
            }
        }
    }

    /// <summary>
    /// Online there is no button press step, so the countdown starts here on every peer after the
    /// SkipIntro RPC.
    /// </summary>
    void DriverAnim()
    {
        playerCarScript.AnimationDriver(DriverAnimations.Start);
        if (PhotonNetwork.connected)
        {
            StartCoroutine(Count());
        }
    }

    /// <summary>
    /// On the tutorial path the opponent list is replaced with one fixed bot before opponents are
    /// created, since InstantiateOpponent sizes everything from botName.
    /// </summary>
    void LoadCars()
    {
        InstantiatePlayer();

        if (!tutorialWasSeenIntro)
        {
            GameStatus.botName = new List<string>();
            GameStatus.botName.Add("PorschePanamera2017");
            GameStatus.botUpgrades = -30;
        }
        

        InstantiateOpponent();
    }

    /// <summary>
    /// Loads the car prefab from Resources under "Cars/Tier{tier}/{name}". For example, tier 3 and
    /// car "X" give "Cars/Tier3/X". The parked showcase copy is cloned before the PlayerCar
    /// component is added, so the copy has no PlayerCar, and its driver, particles and interior are
    /// turned off for the finish parking scene.
    /// </summary>
    void InstantiatePlayer()
    {
        selectedTier = GameStatus.GetCarTierFromXML(selectedCar);

        GameObject playerCar = Instantiate(Resources.Load<GameObject>("Cars/Tier" + selectedTier + "/" + selectedCar));
        playerCar.name = selectedCar;
        playerCar.transform.SetParent(startCarPosition, false);

        GameObject parkedCar = Instantiate(playerCar);
        CarSettings car = parkedCar.GetComponent<CarSettings>();
        car.exteriorDriver.SetActive(false);
        car.cameraIntroAnimator.gameObject.SetActive(false);
        car.nitroParticleHolder.gameObject.SetActive(false);
        car.nitroLightsParticleHolder.gameObject.SetActive(false);
        car.dustParticleHolder.gameObject.SetActive(false);
        parkedCar.transform.SetParent(finishParking.GetComponent<ParkingProperties>().carHolder, false);
        car.SetCarForGame(GameStatus.GetMyCarVisualUpgrade(selectedCar));
        car.interior.SetActive(false);

        playerCarScript = playerCar.AddComponent<PlayerCar>();
        playerCarSettings = playerCar.GetComponent<CarSettings>();

        exteriorDriver = playerCarSettings.exteriorDriver;

        // Only the airport and night city levels use car lights, and never on the tutorial path;
        // projector lights also require High quality. The race car and the parked copy are kept in
        // the same state.
        if (GameStatus.currentLevel == LevelNames.Level_5_Airport || GameStatus.currentLevel == LevelNames.Level_6_City_Night)
        {
            if (!isTutorial)
            {
                playerCarSettings.carLights.SetActive(true);
                car.carLights.SetActive(true);

                if (GameStatus.Settings.quality.qualityLevel != QualityLevel.High)
                {
                    playerCarSettings.projectorLeftLight.SetActive(false);
                    car.projectorLeftLight.SetActive(false);
                    playerCarSettings.projectorRightLight.SetActive(false);
                    car.projectorRightLight.SetActive(false);


                }
                else
                {
                    playerCarSettings.projectorLeftLight.SetActive(true);
                    car.projectorLeftLight.SetActive(true);
                    playerCarSettings.projectorRightLight.SetActive(true);
                    car.projectorRightLight.SetActive(true);
                }
            }
            else
            {
                playerCarSettings.carLights.SetActive(false);
                car.carLights.SetActive(false);
                playerCarSettings.lensFlares.SetActive(false);
                car.lensFlares.SetActive(false);
            }
        }
        else
        {
            playerCarSettings.carLights.SetActive(false);
            car.carLights.SetActive(false);
            playerCarSettings.lensFlares.SetActive(false);
            car.lensFlares.SetActive(false);
        }

        playerCarScript.InitializeCar(playerCarSettings, GameStatus.GetMyCarUpgrades(selectedCar, true), GameStatus.GetTuningValues,
            GameStatus.GetMyCarVisualUpgrade(selectedCar));

        // The intro camera animator is hidden until IntroSequence activates it.
        playerIntroAnimator = playerCarSettings.cameraIntroAnimator;
        playerIntroAnimator.gameObject.SetActive(false);

        // Without a nitro upgrade the nitro button is disabled, except in Mirror Challenge.
        if (GameStatus.GetMyCarUpgrades(selectedCar, true)[(int)UpgradeType.Nitro].UpgradeNumber <= 0 && GameStatus.lastRaceType != RaceTypes.MirrorChallenge)
        {
            inGameInterface.DisableNitroButton();
        }
    }

    /// <summary>
    /// Every per-bot array is sized from botName.Count, so botName, startBotPosition and
    /// botPosition must stay aligned by index. Real multiplayer opponents take their tier,
    /// upgrades, tuning and visuals from the opponent data. Local bots use the player's tier, or
    /// tier 4 on the tutorial path, with neutral tuning.
    /// </summary>
    void InstantiateOpponent()
    {
        nrOfBots = GameStatus.botName.Count;
        botScript = new GenericCar[nrOfBots];
        botTime = new float[nrOfBots];
        botsIntroAnimator = new Animator[nrOfBots];
        botsEndSound = new bool[nrOfBots];
        botsSettings = new CarSettings[nrOfBots];

        for (int i = 0; i < nrOfBots; i++)
        {
            GameObject carBot;

            UpgradeVisual visual = GameStatus.upgradeVisual;
            List<UpgradeMechanic> upgrades = new List<UpgradeMechanic>();
            FineTuning fineTuning = new FineTuning(1, 1, 1);
            if (GameStatus.useRealOponent)
            {
                visual = GameStatus.oponentCar.upgradeVisual;
                upgrades = GameStatus.oponentCar.upgradeMechanic;
                fineTuning = GameStatus.oponentCar.fineTuning;

                carBot = Instantiate(Resources.Load<GameObject>("Cars/Tier"+ GameStatus.oponentCar.tier + "/" + GameStatus.botName[i]));
                botScript[i] = carBot.AddComponent<MultiplayerOpponent>();
            }
            else
            {
                if(!tutorialWasSeenIntro)
                {
                    carBot = Instantiate(Resources.Load<GameObject>("Cars/Tier4/" + GameStatus.botName[i]));
                }
                else
                {
                    carBot = Instantiate(Resources.Load<GameObject>("Cars/Tier" + selectedTier + "/" + GameStatus.botName[i]));
                }
                botScript[i] = carBot.AddComponent<Bot>();
            }

            carBot.transform.SetParent(startBotPosition[i], false);
            carBot.name = GameStatus.botName[i];
            CarSettings car = carBot.GetComponent<CarSettings>();

            botsIntroAnimator[i] = car.cameraIntroAnimator;

            if (GameStatus.Settings.quality.qualityLevel != QualityLevel.High)
            {
                // The first child of each bot's intro camera carries the glow component, switched
                // on only at High quality.
                botsIntroAnimator[i].transform.GetChild(0).GetComponent<MKGlow>().enabled = false;
            }
            else
            {
                botsIntroAnimator[i].transform.GetChild(0).GetComponent<MKGlow>().enabled = true;
            }

            if (GameStatus.currentLevel == LevelNames.Level_5_Airport || GameStatus.currentLevel == LevelNames.Level_6_City_Night)
            {
                if (!isTutorial)
                {
                    car.carLights.SetActive(true);


                    if (GameStatus.Settings.quality.qualityLevel != QualityLevel.High)
                    {
                        car.projectorLeftLight.SetActive(false);
                        car.projectorRightLight.SetActive(false);


                    }
                    else
                    {
                        car.projectorLeftLight.SetActive(true);
                        car.projectorRightLight.SetActive(true);
                    }
                }
                else
                {
                    car.carLights.SetActive(false);
                    car.lensFlares.SetActive(false);
                }
            }
            else
            {
                car.carLights.SetActive(false);
                car.lensFlares.SetActive(false);
            }

            botsIntroAnimator[i].gameObject.SetActive(false);
            botsEndSound[i] = false;

            botScript[i].InitializeCar(car, upgrades, fineTuning, visual);
            botsSettings[i] = car;

            // Only bot 0's exhaust loop owns the shared rev sound, so the sound plays once per
            // cycle rather than once per bot.
            if (i == 0)
            {
                StartCoroutine(ExhaustNitroAtStartBot(botScript[i], true));
            }
            else
            {
                StartCoroutine(ExhaustNitroAtStartBot(botScript[i]));
            }

            // Mirror Challenge and Quick Race recolour the bots.
            if (GameStatus.lastRaceType == RaceTypes.MirrorChallenge || GameStatus.lastRaceType == RaceTypes.QuickRace)
            {
                car.SetColorOnBot();
            }
        }

        // The rev sound is taken from bot 0 and created stopped; bot 0's exhaust coroutine plays
        // and stops it.
        if (nrOfBots > 0)
        {
            AudioClip revSoundClip = botsSettings[0].carProperties.carSounds.revSound;
            revEngineSound = new SpecialSounds(revSoundClip, null);
            SoundLoader.AddSpecialSound(revEngineSound, gameObject, true);
            revEngineSound.StopSound();
        }

        // These one-race handoff values are cleared so the next race does not reuse a previous
        // opponent's setup.
        GameStatus.upgradeVisual = null;
        GameStatus.useRealOponent = false;
    }

    /// <summary>
    /// Endless flame loop: wait 0.4–0.7 s, flames on for 0.1–0.3 s, then it starts itself again. It
    /// only ends through StopAllCoroutines.
    /// </summary>
    IEnumerator ExhaustNitroAtStartPlayer()
    {
        yield return new WaitForSeconds(UnityEngine.Random.Range(0.4f, 0.7f));

        playerCarScript.ExhaustNitroAtStart(true);

        yield return new WaitForSeconds(UnityEngine.Random.Range(0.1f, 0.3f));

        playerCarScript.ExhaustNitroAtStart(false);

        StartCoroutine(ExhaustNitroAtStartPlayer());
    }

    /// <summary>
    /// Repeating rev-and-flame cycle for one bot, always timed from bot 0's sound settings. Flames
    /// turn on at secondToStartFlames and off at secondToHighPartRevSound. For example, 0.4 and 1.1
    /// give 0.7 s of flames. The sound-owning loop then waits out the rest of the clip before
    /// stopping it, and the coroutine restarts itself.
    /// </summary>
    IEnumerator ExhaustNitroAtStartBot(GenericCar bot, bool sound = false)
    {
        revEngineNumber++;

        if (revEngineNumber <= 3)
        {
            yield return new WaitForSeconds(UnityEngine.Random.Range(1f, 1.5f));
        }
        else
        {
            yield return new WaitForSeconds(UnityEngine.Random.Range(3f, 4f));
        }

        if (sound)
        {
            revEngineSound.PlaySound();
        }

        yield return new WaitForSeconds(botsSettings[0].carProperties.carSounds.secondToStartFlames);
        SoundLoader.AddFxSound(botsSettings[0].carProperties.carSounds.blowOffValveSound);
        bot.ExhaustNitroAtStart(true);
        yield return new WaitForSeconds(botsSettings[0].carProperties.carSounds.secondToHighPartRevSound - botsSettings[0].carProperties.carSounds.secondToStartFlames);
        bot.ExhaustNitroAtStart(false);

        if(sound)
        {
            yield return new WaitForSeconds(botsSettings[0].carProperties.carSounds.revSound.length - botsSettings[0].carProperties.carSounds.secondToHighPartRevSound);
            revEngineSound.StopSound();
        }

        StartCoroutine(ExhaustNitroAtStartBot(bot, sound));
    }

    private bool speedometerInitialized;

    /// <summary>
    /// The dial count is MaxRPM in thousands, rounded up. For example, 7500 gives 7, and the 500
    /// remainder bumps it to 8, while 7000 stays 7.
    /// </summary>
    void InitializeSpeedometers()
    {
        speedometerInitialized = true;
        int maxRPM = (int)playerCarScript.MaxRPM / 1000;
        if (playerCarScript.MaxRPM % 1000 != 0)
        {
            maxRPM += 1;
        }
        speedometer.InitializeSpeedometer(maxRPM, (int)playerCarScript.MaxRPM, playerCarScript.shiftWindow);
    }

    /// <summary>
    /// Camera logic runs after the cars move, and only while racing and before the finish is seen.
    /// The camera gets the signed gap between the leading bot and the player.
    /// </summary>
    void LateUpdate()
    {
        if (isTutorial)
            return;
        if (!drive)
            return;
        if (finishWasSeen)
            return;

        cameraManager.UpdateCamera(playerCarScript.VelocityKMH, playerCarScript.Acceleration, (GetFastestBot() - playerCarScript.Distance));

        // In the last 100 units of the race, when the leading bot is within 7 units and 10 km/h of
        // the player, the close-race camera takes priority over the occasional opponent glance.
        if ((playerCarScript.Distance > raceDistance - 100) && Mathf.Abs(GetFastestBot() - playerCarScript.Distance) <= 7f && Mathf.Abs(GetFastestBotSpeed() - playerCarScript.VelocityKmh) <= 10)
        {
            cameraManager.WatchAtTheOpponentIfIsClose();
        }
        else if (CanWatchOpponent())
        {
            // The glance plays only once enough races have passed; it then picks a new random gap
            // of 2–4 races and resets the counter.
            if (GameStatus.raceNumberToWatchToOpponent <= GameStatus.raceNumberForAnimationToWatchToOpponent)
            {
                GameStatus.raceNumberToWatchToOpponent = UnityEngine.Random.Range(2, 5);
                GameStatus.raceNumberForAnimationToWatchToOpponent = 0;
                cameraManager.WatchAtOponent();
                playerCarScript.AnimationDriver(DriverAnimations.Damnyou);
            }
        }
    }

    /// <summary>
    /// Largest bot distance, floored at 0, so it is 0 when there are no bots.
    /// </summary>
    float GetFastestBot()
    {
        float maxValue = 0;

        for (int i = 0; i < nrOfBots; i++)
        {
            if (botScript[i].Distance > maxValue)
            {
                maxValue = botScript[i].Distance;
            }
        }

        return maxValue;
    }

    /// <summary>
    /// Highest bot speed in km/h, floored at 0 in the same way.
    /// </summary>
    float GetFastestBotSpeed()
    {
        float maxValue = 0;

        for (int i = 0; i < nrOfBots; i++)
        {
            if (botScript[i].VelocityKMH > maxValue)
            {
                maxValue = botScript[i].VelocityKMH;
            }
        }

        return maxValue;
    }

    /// <summary>
    /// Fires once when the leading bot gets more than 1 unit ahead of a player past 30 units, with
    /// no winner yet. It then disarms until the player leads by more than 10 units, which re-arms
    /// it. The outer test lets that re-arm case through even while disarmed.
    /// </summary>
    bool CanWatchOpponent()
    {
        if (allowToWatchAtTheOpponent || GetBotDistance() - GetPlayerDistance() < -10)
        {
            if (GetPlayerDistance() > 30 && !PlayerWin() && !BotWin())
            {
                float dif = (GetBotDistance() - GetPlayerDistance());
                if (dif > 1)
                {
                    allowToWatchAtTheOpponent = false;
                    return true;
                }
                else if (dif < -10)
                {
                    allowToWatchAtTheOpponent = true;
                    return false;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// A zero deltaTime, as when GamePause sets timeScale to 0, skips the whole frame. Before the
    /// race starts, the else branch lets the player rev in neutral with the needle showing RPM.
    /// </summary>
    void Update()
    {
        if (isTutorial || Time.deltaTime == 0)
            return;
        if (rain != null)
        {
            // The rain object follows the player along z only.
            rain.position = new Vector3(rain.position.x, rain.position.y, playerCarScript.transform.position.z);
        }

        if (!finishWasSeen)
        {
            OpenSpoiler();
        }

        if (drive)
        {
            if (unitMetrics == Metrics.Metric)
            {
                // The speed shown and the optimum shift point both come from the current gear;
                // OptimumGearShift is indexed by gear number, so it needs an entry for every gear
                // including 0.
                speedometer.SetSpeed(playerCarScript.VelocityKmh, playerCarScript.GearNumber, playerCarScript.OptimumGearShift[playerCarScript.GearNumber]);
            }
            else
            {
                speedometer.SetSpeed(playerCarScript.VelocityMph, playerCarScript.GearNumber, playerCarScript.OptimumGearShift[playerCarScript.GearNumber]);
            }
            speedometer.SetNeedle(playerCarScript.EngineRPM);
            speedometer.SetOptimumRPM(playerCarScript.GearNumber, playerCarScript.OptimumGearShift[playerCarScript.GearNumber]);

            fastestBotDistance = GetFastestBot();

            CalculateTimes();

            if (nitroInUse)
            {
                // Gauge fill is remaining nitro over the full duration. For example, 1.5 of 3
                // seconds gives 0.5.
                inGameInterface.FillNitroImage(playerCarScript.NitroTime / nitroTime);

            }

            // With 20 units to go, the finish camera, end music and disabled menu buttons are set
            // once.
            if (((raceDistance - playerCarScript.Distance) < 20f) && cameraFinishIsActive == false)
            {
                cameraFinishIsActive = true;
                cameraManager.SwitchCamera(LevelCameras.Finish);
                playerCarScript.SetInteriorCamera(false);
                SoundLoader.AddLoopSound(SoundNames.EndLevel_Music);
                inGameInterface.DisableMenuButtons();
            }

            if (!finishWasSeen)
            {
                // The finish is seen once the player is over 10 past the line and every bot is at
                // least 5 past it. With no bots this holds as soon as the player is 10 past.
                // LevelCompleted then runs 2 s later.
                if (playerCarScript.Distance - raceDistance > 10f)
                {
                    bool playerIsInFront = true;

                    for (int i = 0; i < nrOfBots; i++)
                    {
                        if (botScript[i].Distance - raceDistance < 5)
                        {
                            playerIsInFront = false;
                            break;
                        }
                    }

                    if (playerIsInFront)
                    {
                        finishWasSeen = true;
                        finishScript.FinishReached(playerWinTheRace);

                        speedometer.StopRunning();

                        Invoke("LevelCompleted", 2f);
                    }
                }
            }

            if (dramaticStart)
            {
                if (playerCarScript.GearNumber > 1 || playerCarScript.IsSkidding)
                {
                    dramaticStart = false;
                    cameraManager.EndDramaticStart();
                }
            }

            // Shift tutorials run only on the tutorial path, after the dramatic start ends and
            // before the line. A Good shift re-arms both popups. A Perfect shift then shows the
            // shift popup once, and a Late shift below top gear shows the force-shift popup once.
            if (!dramaticStart)
            {
                if (!tutorialWasSeenIntro)
                {
                    if (playerCarScript.Distance < raceDistance)
                    {
                        if (playerCarScript.CheckShiftPerformanceForTutorial() == ShiftPerformance.Good)
                        {
                            if (!allowToShowShiftTutorial || !allowToShowForceShiftTutorial)
                            {
                                allowToShowShiftTutorial = true;
                                allowToShowForceShiftTutorial = true;
                            }
                        }
                        if (playerCarScript.CheckShiftPerformanceForTutorial() == ShiftPerformance.Perfect)
                        {
                            if (allowToShowShiftTutorial)
                            {
                                allowToShowShiftTutorial = false;
                                inGameInterface.shiftButton.SetActive(true);
                                GameManager.Instance.TutorialManager.ShowInterfaceTutorial(TutorialTypes.TutorialShiftGearPopup);
                            }
                        }
                        else if (playerCarScript.CheckShiftPerformanceForTutorial() == ShiftPerformance.Late && playerCarScript.GearNumber < playerCarScript.NrOfGears)
                        {
                            if (allowToShowForceShiftTutorial)
                            {
                                allowToShowForceShiftTutorial = false;
                                GameManager.Instance.TutorialManager.ShowInterfaceTutorial(TutorialTypes.TutorialForceShiftGearPopup);
                            }
                        }
                    }
                }
            }

            // After 3 s of racing, the proximity meter shows how close the player is when leading
            // by up to 10 units. It is 1 when level and falls linearly. For example, a 4-unit lead
            // gives 1 − 0.4 = 0.6. It shows 0 when a bot leads or the lead is over 10.
            if (playerTime >= 3 && !playerWinTheRace)
            {
                float dif = fastestBotDistance - playerCarScript.Distance;
                if (dif > 0 || dif < -10)
                {
                    ProximitySensor(0f);
                }
                else
                {
                    if (playerCarScript.Distance - raceDistance < 1)
                    {
                        ProximitySensor(1 - (-dif / 10));
                    }
                }
            }

            // Bots past the line play their end animation every frame. Each plays its finish sound
            // once, and only after the player's finish sound has played.
            bool botIsRacing = false;
            for (int i = 0; i < nrOfBots; i++)
            {
                if (botScript[i].Distance < raceDistance)
                {
                    botIsRacing = true;
                }
                else
                {
                    if (driveBySoundPlayed == true && !botsEndSound[i])
                    {
                        botsEndSound[i] = true;
                        if (botsSettings[i].carProperties.carSounds.finishSound != null)
                        {
                            SoundLoader.AddFxSound(botsSettings[i].carProperties.carSounds.finishSound);
                        }
                    }
                    botScript[i].DoLevelEndAnimation();
                }
            }

            // The player's finish sound plays once and also stops the engine sounds.
            if (playerCarScript.Distance > raceDistance)
            {
                playerCarScript.DoLevelEndAnimation();
                if (!driveBySoundPlayed)
                {
                    StopCarSounds();
                    driveBySoundPlayed = true;
                    if (playerCarSettings.carProperties.carSounds.finishSound != null)
                    {
                        SoundLoader.AddFxSound(playerCarSettings.carProperties.carSounds.finishSound);
                    }
                }


                if (botIsRacing == false && finishReached == false)
                {
                    finishReached = true;
                }
            }
        }
        else
        {
            // speedometerInitialized is only true after PrepareForRace, so this pre-race branch
            // never reaches an unset car or interface.
            if (speedometerInitialized)
            {
                playerCarScript.Accelerate(inGameInterface.IsAccelerating());

                speedometer.SetSpeed((int)playerCarScript.EngineRPM, 0, playerCarScript.OptimumGearShift[0]);
                speedometer.SetNeedle(playerCarScript.EngineRPM);
                speedometer.SetOptimumRPM(0, playerCarScript.OptimumGearShift[0]);

                ProximitySensor(0f);
            }
        }
    }

    void ProximitySensor(float val)
    {
        inGameInterface.SetProximitySensor(val);
    }

    public void ESPSensor(bool val)
    {
        inGameInterface.SetESPSensor(val);
    }

    /// <summary>
    /// The Start trigger is set every frame while a car with an active spoiler is at 100 km/h or
    /// more.
    /// </summary>
    void OpenSpoiler()
    {
        if (playerCarSettings.spoiler != null && playerCarSettings.spoiler.gameObject.activeInHierarchy)
        {
            if (playerCarScript.VelocityKmh >= 100)
            {
                playerCarSettings.spoiler.SetTrigger("Start");
            }
        }

        {
            for (int i = 0; i < nrOfBots; i++)
            {
                if (botsSettings[i].spoiler != null && botsSettings[i].spoiler.gameObject.activeInHierarchy)
                {
                    if (botScript[i].carEngine.VelocityKmh >= 100)
                    {
                        botsSettings[i].spoiler.SetTrigger("Start");
                    }
                }
            }
        }
    }

    /// <summary>
    /// The player's timer and progress bar advance only before the line. The first frame at or past
    /// the line settles the result. Outside Time Trial, crossing first means a win. In Time Trial,
    /// the player wins if the target time is at least playerTime; for example, a 12.5 target and a
    /// 12.3 time is a win. The first bot to cross while no winner is set makes the player lose.
    /// </summary>
    void CalculateTimes()
    {
        if (playerCarScript.Distance < raceDistance)
        {
            playerTime += Time.deltaTime;
            inGameInterface.UpdatePlayerTime(playerTime);
            inGameInterface.UpdatePlayerProgressBar(playerCarScript.Distance / raceDistance);
            if (playerCarScript.VelocityKmh >= 100 && !timeSpeedReached)
            {
                timeSpeedReached = true;
                timeSpeed = playerTime;
            }
        }
        else if (playerCarScript.Distance >= raceDistance && !botWinTheRace && !playerWinTheRace)
        {
            if (GameStatus.lastRaceType != RaceTypes.TimeTrial)
            {
                playerWinTheRace = true;
                ProximitySensor(0f);
            }
            else
            {
                playerWinTheRace = GameStatus.timeTrialTargetTime >= playerTime;
            }

            if (playerWinTheRace)
            {
                // The race counter only advances for wins after the tutorial.
                if (tutorialWasSeenIntro)
                {
                    GameStatus.IncreaseRaceNumber(GameStatus.lastRaceType, GameStatus.lastRaceTier);
                }
                playerCarScript.AnimationDriver(DriverAnimations.Win);
            }
        }

        for (int i = 0; i < botScript.Length; i++)
        {
            if (botScript[i].Distance < raceDistance)
            {
                botTime[i] += Time.deltaTime;
                inGameInterface.UpdateOpponentProgressBar(botScript[i].Distance / raceDistance, i);
            }
            else if (botScript[i].Distance >= raceDistance && !botWinTheRace && !playerWinTheRace)
            {
                botWinTheRace = true;
                playerCarScript.AnimationDriver(DriverAnimations.Lost);
            }
        }

        // Top speed is recorded in the player's chosen units on the first frame past the line, and
        // the race UI is hidden then.
        if (playerCarScript.Distance >= raceDistance)
        {
            if (!inGameInterfaceHide)
            {
                inGameInterfaceHide = true;
                if (unitMetrics == Metrics.Metric)
                {
                    topSpeed = playerCarScript.VelocityKmh;
                }
                else
                {
                    topSpeed = playerCarScript.VelocityMph;
                }
                inGameInterface.finishReached = true;
                inGameInterface.GetComponent<Animator>().SetTrigger("Hide");
            }
        }
    }

    /// <summary>
    /// Plays the three-second countdown, then Go, then rates the launch. Offline, or alone in the
    /// room, the race starts here with the pedal percentage at Go. With other players, the start
    /// value is stored and sent to them instead, so the race is started through network code.
    /// </summary>
    IEnumerator Count()
    {
        UserInputManager.onScreenTouch -= AccelerationButtonPressed;
        inGameInterface.StartCounting(true);

        float startTime = 0;
        int beeps = 0;

        // One beep is played when each of the seconds 0, 1 and 2 is crossed (three beeps in
        // total), then "Go" after 3 seconds; beeps is capped at 3 so the last frames add no extra
        // beep.
        while (startTime < 3)
        {
            startTime += Time.deltaTime;
            if (startTime > beeps)
            {
                if (beeps < 3)
                {
                    beeps++;
                    SoundLoader.AddFxSound(SoundNames.CountdownBeep);
                }
            }
            yield return null;
        }

        SoundLoader.AddFxSound(SoundNames.CountdownGo);
        inGameInterface.SetStartLaunchText(playerCarScript.CheckStartPerformance());
        if (!PhotonNetwork.connected)
        {
            StartRace(playerCarScript.AccelerationPercent);
        }
        else
        {
            if ((PhotonNetwork.connected && PhotonNetwork.room.PlayerCount == 1))
            {
                StartRace(playerCarScript.AccelerationPercent);
            }
            else
            {
                Sync.SetStartAcceleration(playerCarScript.AccelerationPercent);
                view.RPC("SetStartValue", PhotonTargets.Others, playerCarScript.AccelerationPercent);
            }
        }

        yield return new WaitForSeconds(1f);
        inGameInterface.StartCounting(false);
        
    }

    /// <summary>
    /// The interior view shows the interior camera. The exterior view shows the outside driver and
    /// hands the camera the current gap and speed.
    /// </summary>
    void SetInteriorCamera()
    {
        playerCarScript.SetInteriorCamera(interiorIsActive);

        if (interiorIsActive)
        {
            cameraManager.SwitchCamera(LevelCameras.Interior);
            if (nitroInUse)
            {
            }
        }
        else
        {
            cameraManager.SwitchCamera(LevelCameras.Exterior);
            exteriorDriver.SetActive(true);
            cameraManager.SetDistanceAndVelocity(fastestBotDistance - playerCarScript.Distance, playerCarScript.VelocityKMH);
        }
    }

    public void SwitchCamera()
    {
        interiorIsActive = !interiorIsActive;
        SetInteriorCamera();
    }

    /// <summary>
    /// Only upshifts are rated, and only when the gear read after the shift is above neutral and
    /// below the top gear. Perfect and Good results feed the shift prizes.
    /// </summary>
    internal void ShiftGear(int direction)
    {
        playerCarScript.ShiftGear(direction, false);

        if (playerCarScript.carEngine.GearNumber > 0 && (playerCarScript.carEngine.GearNumber < playerCarScript.carEngine.NrOfGears && direction > 0))
        {
            ShiftPerformance performance = playerCarScript.CheckShiftPerformance();
            inGameInterface.SetShiftText(performance);

            if (performance == ShiftPerformance.Perfect)
            {
                numberOfPerfectShifts++;
            }
            else if (performance == ShiftPerformance.Good)
            {
                numberOfGoodShifts++;
            }
        }
    }

    /// <summary>
    /// Begins a manual upshift; ManualShiftGear completes or releases it.
    /// </summary>
    internal void StartManualShiftGear()
    {
        playerCarScript.ShiftGear(1, true);
    }

    /// <summary>
    /// With true, the shift is rated and counted before it is applied; with false, it is passed
    /// through unrated.
    /// </summary>
    internal void ManualShiftGear(bool shifting)
    {
        if (shifting)
        {
            ShiftPerformance performance = playerCarScript.CheckShiftPerformance();
            inGameInterface.SetShiftText(performance);

            if (performance == ShiftPerformance.Perfect)
            {
                numberOfPerfectShifts++;
            }
            else if (performance == ShiftPerformance.Good)
            {
                numberOfGoodShifts++;
            }

            playerCarScript.ShiftGearManual(shifting);

        }
        else
        {
            playerCarScript.ShiftGearManual(shifting);
        }
    }

    void GearChanged()
    {
        speedometer.SetNumberOfGear(playerCarScript.GearNumber);
    }

    /// <summary>
    /// Subscribes StopNitro for this use; StopNitro removes itself, so each use adds and then
    /// removes exactly one handler.
    /// </summary>
    internal void UseNitro()
    {
        playerCarScript.UseNitro();
        nitroInUse = true;
        if (interiorIsActive)
        {
        }
        cameraManager.StartNitroEffect();

    GenericCar.onStopNitro += StopNitro;
    }

    void StopNitro()
    {
    GenericCar.onStopNitro -= StopNitro;
        nitroInUse = false;
        if (interiorIsActive)
        {
        }
        inGameInterface.FillNitroImage(0);
        cameraManager.StopNitroEffect();
    }

    public float GetPlayerDistance()
    {
        return this.playerCarScript.Distance;
    }

    public float GetMaxRPM()
    {
        return this.playerCarScript.MaxRPM;
    }

    public float GetBotDistance()
    {
        return this.fastestBotDistance;
    }

    /// <summary>
    /// Reached from the static event or the delayed Invoke in Update; the levelComplete guard runs
    /// it only once. It hides the race cars and shows the parking scene with the parked copy.
    /// Results come from a popup offline, an RPC with the player's time when others are in the
    /// room, or the coroutine when alone.
    /// </summary>
    void LevelCompleted()
    {
        if (levelComplete)
            return;
        levelComplete = true;

        cameraManager.DisableEnableActiveCamera(false);
        finishParking.SetActive(true);
        for (int i = 0; i < nrOfBots; i++)
        {
            botScript[i].gameObject.SetActive(false);
        }
        playerCarScript.gameObject.SetActive(false);

        if (GameStatus.Settings.quality.qualityLevel != QualityLevel.High)
        {
            finishParking.GetComponent<ParkingProperties>().glow.enabled = false;
        }
        else
        {
            finishParking.GetComponent<ParkingProperties>().glow.enabled = true;
        }

        if (!tutorialWasSeenIntro)
        {
            StartCoroutine(StartLoopSoundEngine());
        }

        if (!PhotonNetwork.connected)
        {
                Invoke("ShowLevelCompletePopup", 2f);
        }
        else
        {
            if (PhotonNetwork.room.PlayerCount > 1)
            {
                view.RPC("RaceFinished", PhotonTargets.Others, playerTime);
            }
            else
            {
                StartCoroutine(ShowLevelComplete());
            }
        }

        CheckForAchievements();

        // Boxes are granted only for wins after the tutorial and outside Quick Race, Multiplayer,
        // Weekly and Monthly championships.
        if (PlayerWin() && GameStatus.lastRaceType != RaceTypes.QuickRace &&
        GameStatus.lastRaceType != RaceTypes.Multiplayer &&
        tutorialWasSeenIntro && GameStatus.lastRaceType != RaceTypes.WeeklyChampionship
         && GameStatus.lastRaceType != RaceTypes.MonthlyChampionship)
        {
            
            GameManager.Instance.BoxManager.GenerateBox();
        }
        
    }

    /// <summary>
    /// Fades the tutorial engine loop in by lerping toward 0.7 each frame and stops once volume
    /// reaches 0.65; it restarts from silence if playback stops.
    /// </summary>
    IEnumerator StartLoopSoundEngine()
    {
        float volume = 0;

        while (volume < 0.65f)
        {
            if(!engineLoopSound.IsPlaying())
            {
                engineLoopSound.SetVolume(0);
                engineLoopSound.PlaySound();
            }
            volume = Mathf.Lerp(engineLoopSound.GetVolume(), 0.7f, Time.deltaTime);
            engineLoopSound.SetVolume(volume);
            yield return null;
        }
    }

    /// <summary>
    /// Waits one extra frame if the level is not yet marked complete, then 2 s, then shows the
    /// results and schedules ads.
    /// </summary>
    public IEnumerator ShowLevelComplete()
    {
        if (!levelComplete)
        {
            yield return null;
        }
        yield return new WaitForSeconds(2f);

        inGameInterface.LevelComplete();

        Invoke("ShowAds", 1f);
    }

    /// <summary>
    /// The results popup is only shown after the tutorial.
    /// </summary>
    void ShowLevelCompletePopup()
    {
        if (tutorialWasSeenIntro)
        {
            inGameInterface.LevelComplete();

            Invoke("ShowAds", 1f);
        }
    }

    /// <summary>
    /// The ad counter advances only once the blueprints tutorial is seen. An interstitial shows
    /// when it is a multiple of the frequency. For example, with frequency 3 it shows on the 3rd,
    /// 6th and later races, if an ad is available and the player is not ad-free. The sound volume
    /// is saved just before showing.
    /// </summary>
    void ShowAds()
    {
        if(GameStatus.TutorialWasSeen(TutorialTypes.TutorialBlueprintsPopup))
        {
            GameStatus.showInterstitialNumber++;
        }

        if (GameStatus.showInterstitialNumber % GameStatus.interstitialFrequency == 0 && Advertisements.Instance.IsInterstitialAvailable() && GameStatus.TutorialWasSeen(TutorialTypes.TutorialBlueprintsPopup) && !GameStatus.AdsFree)
        {
            initialSoundVolume = GameManager.Instance.SettingsManager.SoundVolume;
           Advertisements.Instance.ShowInterstitial(CompleteMethodInterstitial);
        }
    }

    void CompleteMethodInterstitial(bool arg0)
    {
    }

    /// <summary>
    /// Records the three intro tutorials as seen and saves once. The garage loads a second later.
    /// </summary>
    public void TutorialIntroDone()
    {
        if (!GameStatus.TutorialWasSeen(TutorialTypes.TutorialAccPedalPopup))
        {
            GameStatus.AddTutorialSequence(TutorialTypes.TutorialAccPedalPopup);
            GameStatus.AddTutorialSequence(TutorialTypes.TutorialShiftGearPopup);
            GameStatus.AddTutorialSequence(TutorialTypes.TutorialForceShiftGearPopup);
            GameStatus.SaveGameStatus(false);
        }
        Invoke("TutIntroDone", 1f);
    }
    /// <summary>
    /// Stops all coroutines, including the engine fade, before silencing the loop sound and loading
    /// the garage.
    /// </summary>
    void TutIntroDone()
    {
        StopAllCoroutines();
        engineLoopSound.StopSound();
        GameStatus.lastScene = SceneNames.MainScene;
        AssetsLoader.Load(SceneNames.Garage.ToString(), GUIInterfaceNames.TopBar.ToString());
    }

    public void StopCarSounds()
    {
        playerCarScript.StopSounds();
    }

    public float GetPlayerTime()
    {
        return this.playerTime;
    }

    /// <summary>
    /// Without a multiplayer time, this returns the index-th smallest bot time. The stored array is
    /// replaced with a sorted copy. For example, {10.2, 9.8} with index 0 returns 9.8.
    /// </summary>
    public float GetBotTime(int index)
    {
        if(botTimeMultiplayer!=-1)
        {
            return botTimeMultiplayer;
        }
        else
        {
            botTime = botTime.OrderBy(time => time).ToArray();
            return botTime[index];
        }
        
    }

    public bool PlayerWin()
    {
        return this.playerWinTheRace;
    }

    public void SetPlayerWinTheRace(bool value)
    {
        playerWinTheRace = value;
    }

    public bool BotWin()
    {
        return this.botWinTheRace;
    }

    public float GetRaceDistance()
    {
        return this.raceDistance;
    }

    /// <summary>
    /// Each Perfect shift is worth 50. For example, 3 Perfect shifts give 150.
    /// </summary>
    public int GetPerfectShiftPrize()
    {
        return numberOfPerfectShifts * prizeForPerfectShift;
    }

    /// <summary>
    /// Each Good shift is worth 25. For example, 2 Good shifts give 50.
    /// </summary>
    public int GetGoodShiftPrize()
    {
        return numberOfGoodShifts * prizeForGoodShift;
    }

    public float GetPlayerTopSpeed()
    {
        return topSpeed;
    }
    public float GetSpeedTime()
    {
        return timeSpeed;
    }

    /// <summary>
    /// Finds and caches the canvas camera on first use.
    /// </summary>
    public Camera GetInputCamera()
    {
        if (inputCamera == null)
        {
            inputCamera = GameObject.Find("CanvasCamera").GetComponent<Camera>();
            return inputCamera;
        }
        else
        {
            return inputCamera;
        }
    }

    public int GetNumberOfGears()
    {
        return playerCarScript.NrOfGears;
    }

    public bool GetDramaticStart()
    {
        return dramaticStart;
    }

    /// <summary>
    /// Stopping time also makes Update return early, because deltaTime becomes 0.
    /// </summary>
    public void GamePause()
    {
        Time.timeScale = 0;
        StopCarSounds();
    }

    public void GameResume()
    {
        Time.timeScale = 1;
        playerCarScript.PlayEngineSounds();
    }

    /// <summary>
    /// The static events would otherwise keep pointing at this destroyed instance. Online sessions
    /// are also disconnected when the scene ends.
    /// </summary>
    void OnDestroy()
    {
        CarEngine.onGearChanged -= GearChanged;
        LevelManager.onLevelComplete -= LevelCompleted;
        UserInputManager.onButtonDown -= StartTheRace;
        UserInputManager.onScreenTouch -= AccelerationButtonPressed;

      GenericCar.onStopNitro -= StopNitro;
        UserInputManager.SetInputCamera(null);
        if (PhotonNetwork.connected)
        {
            PhotonNetwork.Disconnect();
        }
    }

    /// <summary>
    /// The glow component sits on the first child of the player's intro camera.
    /// </summary>
    public void EnableGlow(bool val)
    {
        cameraManager.ActivateCameraGlow(val);
        playerIntroAnimator.transform.GetChild(0).GetComponent<MKGlow>().enabled = val;
    }

    /// <summary>
    /// Each chain submits only the highest tier reached. For example, 150 perfect starts submit
    /// only the middle start achievement.
    /// </summary>
    void CheckForAchievements()
    {
        if(GameStatus.GetAchievementPropertyVaue(PropetyToCount.PerfectStarts)>=1000) //call 1K
        {
            GameManager.Instance.AchievementsManager.SumbitAchievement(AchievementName.achievement_start_master);
        }
        else if (GameStatus.GetAchievementPropertyVaue(PropetyToCount.PerfectStarts) >= 100) //call 100
        {
            GameManager.Instance.AchievementsManager.SumbitAchievement(AchievementName.achievement_start_pro);
        }
        else if (GameStatus.GetAchievementPropertyVaue(PropetyToCount.PerfectStarts) >= 10) //call 10
        {
            GameManager.Instance.AchievementsManager.SumbitAchievement(AchievementName.achievement_start_rookie);
        }



        if (GameStatus.GetAchievementPropertyVaue(PropetyToCount.PerfectShifts) >= 10000) //call 10K
        {
            GameManager.Instance.AchievementsManager.SumbitAchievement(AchievementName.achievement_ultimate_shifter);
        }
        else if (GameStatus.GetAchievementPropertyVaue(PropetyToCount.PerfectShifts) >= 500) //call 500
        {
            GameManager.Instance.AchievementsManager.SumbitAchievement(AchievementName.achievement_master_shifter);
        }
        else if (GameStatus.GetAchievementPropertyVaue(PropetyToCount.PerfectShifts) >= 50) //call 50
        {
            GameManager.Instance.AchievementsManager.SumbitAchievement(AchievementName.achievement_pro_shifter);
        }
     
    }
}
