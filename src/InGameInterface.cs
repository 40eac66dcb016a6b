/*
 * Drives the in-race heads-up display: Start configures widgets from GameStatus (bot count, race
 * type, tutorial flags, coins), then clicks reach PerformClickActions by GameObject name and are
 * forwarded to LevelManager, while other game code pushes progress, timer, sensor and shift
 * feedback through the public setters. The raceStart flag, set only by StartRace, gates shift
 * feedback and nitro use. The accelerating flag is set on press, but releases are tracked only
 * until StartRace unsubscribes. Pausing sets pauseWasPressed, which is consumed when the
 * interface's show animation finishes. Start subscribes to three events and OnDestroy removes all
 * three.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class InGameInterface : GenericInterfaceController
{
    /// <summary>
    /// Pairs a shift result with the tint given to the shift-up button; the padelColor array is
    /// searched by type when the color event fires.
    /// </summary>
    [System.Serializable]
    public struct PadelColor
    {
        public ShiftPerformance type;
        public Color32 color;
    }

    /// <summary>
    /// The event is static, so a raised performance reaches every subscribed instance, not only
    /// this one.
    /// </summary>
    public static event ChangePadelColor onChangePadelColor;

    public GameObject countdown;

    public GameObject accelerateButton, shiftButton, shiftDownButton;
    public GameObject speedometer;
    public Text shiftText;

    /// <summary>
    /// These four colors are shared by SetShiftText and SetStartLaunchText, one per
    /// ShiftPerformance value.
    /// </summary>
    public Color32 earlyColor;
    public Color32 goodColor;
    public Color32 perfectColor;
    public Color32 lateColor;

    public Animator proximitySensor;

    public GameObject espSensor;

    public Slider playerProgressBar;
    /// <summary>
    /// Only the first botCount bars are used and the rest are hidden in Start;
    /// UpdateOpponentProgressBar indexes this array directly, so its index must be below the array
    /// length.
    /// </summary>
    public Slider[] opponentProgressBar;

    public Text playerTime;
    public GameObject targetTimeObj;
    public Text targetTimeText;

    public Image nitroImageFill;
    public Animator nitroAnimator;

    public GameObject nitroButton;

    private int botCount;

    public GameObject manualShiftGearbox;
    public Text startLaunchText;

    [SerializeField]
    private Button menuButton, cameraButton;

    /// <summary>
    /// Cached in Start from shiftButton and recolored by InGameInterface_onChangePadelColor.
    /// </summary>
    private Image shiftUpImage;
    [SerializeField]
    private PadelColor[] padelColor;

    public Text tapToStartText;
    public GameObject nitroInteriorEffect;

    [SerializeField]
    private GameObject launchControlButton;
    [SerializeField]
    private Text launchControlPrice;
    [SerializeField]
    private Sprite launchControlActiveSprite, launchControlInactiveSprite;

    /// <summary>
    /// Stays false until StartRace; SetShiftText and the Nitro click do nothing while it is false.
    /// </summary>
    private bool raceStart;
    /// <summary>
    /// The null check skips raising the event when nothing has subscribed.
    /// </summary>
    public static void TriggerChangePadelColorEvent(ShiftPerformance performance)
    {
        if (onChangePadelColor != null)
        {
            onChangePadelColor(performance);
        }
    }
    public override void Start()
    {
        base.Start();

        // The image is cached before the handler is subscribed, because the handler writes to it.
        shiftUpImage = shiftButton.GetComponent<Image>();
        onChangePadelColor += InGameInterface_onChangePadelColor;

        botCount = GameStatus.botName.Count;

        countdown.SetActive(false);

        shiftText.text = string.Empty;
        shiftButton.SetActive(false);
        shiftDownButton.SetActive(false);
        manualShiftGearbox.SetActive(false);


        SetESPSensor(false);

        // Accelerate releases are tracked only until StartRace removes this handler.
        UserInputManager.onButtonUp += PerformButtonUpActions;

        UpdatePlayerProgressBar(0);
        // Example with three bars and two bots: bars 0 and 1 are reset to 0 and bar 2 is hidden.
        for (int i = 0; i < opponentProgressBar.Length; i++)
        {
            if (i >= botCount)
            {
                opponentProgressBar[i].gameObject.SetActive(false);
            }
            else
            {
                UpdateOpponentProgressBar(0, i);
            }
        }

        FillNitroImage(1);


        // Time trials show the target countdown instead of the elapsed timer; passing 0 elapsed
        // fills the text with the whole target time.
        if (GameStatus.lastRaceType != RaceTypes.TimeTrial)
        {
            targetTimeObj.SetActive(false);
        }
        else
        {
            targetTimeObj.SetActive(true);
            playerTime.gameObject.SetActive(false);
            UpdatePlayerTime(0);
        }

        // Menu and camera stay locked until the accelerator-pedal tutorial has been seen.
        if (GameStatus.TutorialWasSeen(TutorialTypes.TutorialAccPedalPopup))
        {
            menuButton.interactable = true;
            cameraButton.interactable = true;
        }
        else
        {
            menuButton.interactable = false;
            cameraButton.interactable = false;
        }

        tapToStartText.gameObject.SetActive(false);
        // The hint is shown only to players past the pedal tutorial who have not yet seen the
        // nitro second-upgrade popup, three seconds later; Invoke finds the method by its string
        // name, so renaming ShowTapToStartText breaks it without a compile error.
        if (GameStatus.TutorialWasSeen(TutorialTypes.TutorialAccPedalPopup) && !GameStatus.TutorialWasSeen(TutorialTypes.TutorialBuyNitroSecondUpgradePopup))
        {
            Invoke("ShowTapToStartText", 3);

        }
        else
        {
            tapToStartText.gameObject.SetActive(false);
        }


        // Launch control is offered only after the nitro in-game tutorial; its sprite and
        // interactability reflect the coin balance at Start and are not rechecked in this class.
        if (GameStatus.TutorialWasSeen(TutorialTypes.TutorialNitroInGamePopup))
        {
            launchControlPrice.text = GameStatus.launchControlPrice.ToString();
            if (GameStatus.TotalCoins >= GameStatus.launchControlPrice)
            {
                launchControlButton.GetComponent<MyButton>().interactable = true;
                launchControlButton.GetComponent<Image>().sprite = launchControlActiveSprite;
            }
            else
            {
                launchControlButton.GetComponent<MyButton>().interactable = false;
                launchControlButton.GetComponent<Image>().sprite = launchControlInactiveSprite;
            }
        }
        else
        {
            launchControlButton.SetActive(false);
        }
        // In a networked session the menu button is locked regardless of the tutorial state above.
        if (PhotonNetwork.connected)
        {
            menuButton.interactable = false;
        }
    }

    void ShowTapToStartText()
    {
        // If the intro animation was skipped, the delayed hint is not shown at all.
        if (!startAnimWasSkipped)
        {
            tapToStartText.text = TextLoaderManager.GetText(TextIds.TapToStartRace.ToString());
            tapToStartText.gameObject.SetActive(true);
        }
       
    }

    private void InGameInterface_onChangePadelColor(ShiftPerformance performance)
    {
        // Enumerable.First throws InvalidOperationException when no entry matches, so padelColor
        // needs an entry for every performance that is raised; if there are duplicates, the first
        // one wins.
        shiftUpImage.color = padelColor.First(entry => entry.type == performance).color;
    }

    public void DisableNitroButton()
    {
        nitroButton.SetActive(false);
    }

    public override void EnableButtons()
    {
        Debug.Log("EnableButtons");
        base.EnableButtons();
        // Clearing the flag lets the back button be handled again once buttons are re-enabled.
        backButtonPressed = false;
    }

    public override void DisableButtons()
    {
        Debug.Log("DIsable Buttons");
        base.DisableButtons();
    }

    /// <summary>
    /// Unsubscribes from the popup-closed event; buttons are re-enabled only when the manual-shift
    /// popup opened by StartRace is the one closing.
    /// </summary>
    public override void PopupWasClosed(string name)
    {
        AssetsLoaderManager.onPopupWasClosed -= PopupWasClosed;
        popUpIsActive = false;
        if (manualPopupActive)
        {
            manualPopupActive = false;
            EnableButtons();
        }
    }

    public override void AllWasLoaded()
    {
        base.AllWasLoaded();
        // A first race shows the pedal tutorial; otherwise, if nitro is visible and its tutorial
        // is unseen, time is frozen (timeScale 0) while that popup loads, and it stays frozen
        // until something resets Time.timeScale.
        if (!GameStatus.TutorialWasSeen(TutorialTypes.TutorialAccPedalPopup ))
        {
            GameManager.Instance.TutorialManager.ShowInterfaceTutorial(TutorialTypes.TutorialAccPedalPopup, false);
        }
        else
        { 
           if (nitroButton.activeInHierarchy && !GameStatus.TutorialWasSeen(TutorialTypes.TutorialNitroInGamePopup))
            {
                Time.timeScale = 0;
                AssetsLoader.Load(PopupNames.TutorialNitroInGamePopup.ToString(), this);
            }
        }
        
    }

    /// <summary>
    /// Subscribed when the interface hides for a pause; it fires for any finished animation, so it
    /// filters by state name and unsubscribes after the show animation so later animations are
    /// ignored.
    /// </summary>
    void AnimatorManager_onDoneAnimation(AnimatorStateInfo stateinfo)
    {
        if (stateinfo.IsName("ShowInterfaceAnimation"))
        {
            EnableButtons();
            if (pauseWasPressed)
            {
                pauseWasPressed = false;
                LevelManager.Instance.GameResume();
            }
            AnimatorManager.onDoneAnimation -= AnimatorManager_onDoneAnimation;
        }
    }
    /// <summary>
    /// Sets the Image fillAmount, where 1 is full; Start calls it with 1.
    /// </summary>
    public void FillNitroImage(float val)
    {
        nitroImageFill.fillAmount = val;
    }
    void SetNitroAnimator()
    {
        nitroAnimator.SetTrigger("Active");
    }

    public Speedometer GetSpeedometer()
    {
        return speedometer.GetComponent<Speedometer>();
    }

    /// <summary>
    /// Ignored before StartRace. A perfect shift also increments the perfect-shift achievement
    /// counter, and a value matching none of the four cases leaves the text unchanged.
    /// </summary>
    public void SetShiftText(ShiftPerformance result)
    {
        if (!raceStart)
        {
            return;
        }
        if (result == ShiftPerformance.Early)
        {
            shiftText.color = earlyColor;
            shiftText.text = TextLoaderManager.GetText(TextIds.EarlyShift.ToString());
            shiftText.GetComponent<Animator>().SetTrigger("showText");
        }
        else if (result == ShiftPerformance.Good)
        {
            shiftText.color = goodColor;
            shiftText.text = TextLoaderManager.GetText(TextIds.GoodShift.ToString());
            shiftText.GetComponent<Animator>().SetTrigger("showText");
        }
        else if (result == ShiftPerformance.Perfect)
        {
            shiftText.color = perfectColor;
            shiftText.text = TextLoaderManager.GetText(TextIds.PerfectShift.ToString());
            GameStatus.IncreaseAchievementProperty(PropetyToCount.PerfectShifts);
            shiftText.GetComponent<Animator>().SetTrigger("showText");
        }
        else if (result == ShiftPerformance.Late)
        {
            shiftText.color = lateColor;
            shiftText.text = TextLoaderManager.GetText(TextIds.LateShift.ToString());
            shiftText.GetComponent<Animator>().SetTrigger("showText");
        }
    }

    /// <summary>
    /// Unlike SetShiftText, this is not gated by raceStart; any result other than Early, Good or
    /// Perfect is shown as a wheelspin start, and the animation trigger fires in every case.
    /// </summary>
    public void SetStartLaunchText(ShiftPerformance result)
    {

        if (result == ShiftPerformance.Early)
        {
            startLaunchText.color = earlyColor;
            startLaunchText.text = TextLoaderManager.GetText(TextIds.Slow.ToString()) + " " + TextLoaderManager.GetText(TextIds.Start.ToString());
        }
        else if (result == ShiftPerformance.Good)
        {
            startLaunchText.color = goodColor;
            startLaunchText.text = TextLoaderManager.GetText(TextIds.Good.ToString()) + " " + TextLoaderManager.GetText(TextIds.Start.ToString());
        }
        else if (result == ShiftPerformance.Perfect)
        {
            startLaunchText.color = perfectColor;
            startLaunchText.text = TextLoaderManager.GetText(TextIds.Perfect.ToString()) + " " + TextLoaderManager.GetText(TextIds.Start.ToString());
            GameStatus.IncreaseAchievementProperty(PropetyToCount.PerfectStarts);
        }
        else
        {
            startLaunchText.color = lateColor;
            startLaunchText.text = TextLoaderManager.GetText(TextIds.Wheelspin.ToString()) + " " + TextLoaderManager.GetText(TextIds.Start.ToString());
        }
        startLaunchText.GetComponent<Animator>().SetTrigger("showText");
    }

    bool accelerating = false;

    /// <summary>
    /// Only the Accelerate release matters: it clears the flag and restores the button's scale.
    /// </summary>
    private void PerformButtonUpActions(GameObject button)
    {
        if (button.name == "Accelerate")
        {
            accelerating = false;
            accelerateButton.transform.localScale = Vector3.one;
        }
    }

    internal bool finishReached = false;
    /// <summary>
    /// Base handling runs first in every case; the pause is then skipped online, after the finish,
    /// or before the shift-gear tutorial, and otherwise it follows the same sequence as the Menu
    /// button.
    /// </summary>
    public override void BackButtonPresssed()
    {
        base.BackButtonPresssed();
        if (PhotonNetwork.connected)
        {
            return;
        }
        if (finishReached)
        {
            return;
        }
        if (!GameStatus.TutorialWasSeen(TutorialTypes.TutorialShiftGearPopup))
        {
            return;
        }
        SoundLoader.AddFxSound(SoundNames.ButtonGenericTap);
        LevelManager.Instance.GamePause();
        pauseWasPressed = true;

        GetComponent<Animator>().SetTrigger("Hide");
        AnimatorManager.onDoneAnimation += AnimatorManager_onDoneAnimation;

        AssetsLoader.Load("InGameMenuPopup", this);
    }
    /// <summary>
    /// Each branch is checked independently against the clicked GameObject's name, so renaming a
    /// scene object disconnects its action.
    /// </summary>
    public override void PerformClickActions(GameObject button)
    {
        base.PerformClickActions(button);
        if (button.name == "Menu")
        {
            SoundLoader.AddFxSound(SoundNames.ButtonGenericTap);
            LevelManager.Instance.GamePause();
            pauseWasPressed = true;

            GetComponent<Animator>().SetTrigger("Hide");
            AnimatorManager.onDoneAnimation += AnimatorManager_onDoneAnimation;

            AssetsLoader.Load("InGameMenuPopup", this);
        }

        if (button.name == "Camera")
        {
            SoundLoader.AddFxSound(SoundNames.ButtonGenericTap);
            LevelManager.Instance.SwitchCamera();
        }

        if (button.name == "ShiftUp")
        {
            TutorialManager.TriggerInterfaceTutorialDone();

            // The argument gives the gear direction: +1 shifts up and -1, below, shifts down.
            LevelManager.Instance.ShiftGear(1);
        }

        if (button.name == "ShiftDown")
        {
            LevelManager.Instance.ShiftGear(-1);
        }

        // The first accelerator press hides launch control, so it can no longer be chosen for this
        // race.
        if (button.name == "Accelerate")
        {
            accelerating = true;
            TutorialManager.TriggerInterfaceTutorialDone();
            if (launchControlButton.activeInHierarchy)
            {
                launchControlButton.SetActive(false);
            }
        }
        // Launch control replaces the accelerator: both buttons are hidden and accelerating is set
        // as if the pedal were held.
        if (button.name == "LaunchControl")
        {
            accelerating = true;
            GameManager.Instance.Analytics.NewDesignEvent("LaunchControl");
            TutorialManager.TriggerInterfaceTutorialDone();
            accelerateButton.SetActive(false);
            launchControlButton.SetActive(false);
            LevelManager.Instance.ActivateLaunchControl();

        }
        if (button.name == "Nitro")
        {
            if (!raceStart)
                return;
            SetNitroAnimator();

            LevelManager.Instance.UseNitro();

        }

    }

    /// <summary>
    /// Removing the button-up handler first freezes accelerating at its current value for the rest
    /// of the race. PilotChallenge gets the manual gearbox instead of the shift buttons, and the
    /// shift buttons appear only once the shift tutorial has been seen.
    /// </summary>
    internal void StartRace()
    {
        UserInputManager.onButtonUp -= PerformButtonUpActions;
        raceStart = true;
        speedometer.GetComponent<Speedometer>().RaceStart();
        if (GameStatus.lastRaceType == RaceTypes.PilotChallenge)
        {
            manualShiftGearbox.SetActive(true);
            if (!GameStatus.TutorialWasSeen(TutorialTypes.TutorialManualShiftInGamePopup))
            {
                // Time is frozen for the popup, and manualPopupActive makes PopupWasClosed
                // re-enable the buttons when it closes.
                Time.timeScale = 0;
                AssetsLoader.Load(PopupNames.TutorialManualShiftInGamePopup.ToString(), this);
                manualPopupActive = true;
            }
        }
        else if (GameStatus.TutorialWasSeen(TutorialTypes.TutorialShiftGearPopup))
        {
            shiftButton.SetActive(true);
            shiftDownButton.SetActive(true);
        }
        accelerateButton.SetActive(false);
        launchControlButton.SetActive(false);
    }
    internal void StartCounting(bool state)
    {
        countdown.SetActive(state);
    }

    internal bool IsAccelerating()
    {
        return accelerating;
    }
    bool pauseWasPressed;
    internal void LevelComplete()
    {
        AssetsLoader.Load(PopupNames.LevelCompletePopup.ToString(), this);
    }

    /// <summary>
    /// A value of 0 hides the sensor; otherwise every child image is tinted from green toward red,
    /// for example val 0.25 gives color (0.25, 0.75, 0, 1).
    /// </summary>
    public void SetProximitySensor(float val)
    {
        if (val == 0)
        {
            if (proximitySensor.gameObject.activeSelf)
            {
                proximitySensor.gameObject.SetActive(false);
            }
        }
        else
        {
            if (!proximitySensor.gameObject.activeSelf)
            {
                proximitySensor.gameObject.SetActive(true);
            }

            proximitySensor.SetFloat("value", val);

            for (int i = 0; i < proximitySensor.transform.childCount; i++)
            {
                proximitySensor.transform.GetChild(i).GetComponent<Image>().color = new Color(val, 1 - val, 0, 1);
            }
        }

    }

    /// <summary>
    /// SetActive is called only when the state actually changes.
    /// </summary>
    public void SetESPSensor(bool value)
    {
        if (espSensor.activeSelf != value)
        {
            espSensor.SetActive(value);
        }
    }
    public void UpdatePlayerProgressBar(float val)
    {
        playerProgressBar.value = val;
    }
    public void UpdateOpponentProgressBar(float val, int nr)
    {
        opponentProgressBar[nr].value = val;
    }
    /// <summary>
    /// Only the TimeSpan Seconds component is formatted, so minutes drop out: 65.25 s shows
    /// "05:250". In a time trial, a target of 30 and time 12.5 show "17:500", and time 31.5 shows a
    /// red "+01:500".
    /// </summary>
    public void UpdatePlayerTime(float time)
    {
        if (GameStatus.lastRaceType != RaceTypes.TimeTrial)
        {
            TimeSpan t = TimeSpan.FromSeconds(time);
            playerTime.text = string.Format("{0:D2}:{1:D3}", t.Seconds, t.Milliseconds);
        }
        else
        {
            float playerTimeLeft = ((GameStatus.timeTrialTargetTime) - (time));
            if(playerTimeLeft >= 0)
            {
                TimeSpan t = TimeSpan.FromSeconds(playerTimeLeft);
                targetTimeText.text = string.Format("{0:D2}:{1:D3}", t.Seconds, t.Milliseconds);
            }
            else
            {
                playerTimeLeft = Mathf.Abs(playerTimeLeft);
                TimeSpan t = TimeSpan.FromSeconds(playerTimeLeft);
                string answer = string.Format("{0:D2}:{1:D3}", t.Seconds, t.Milliseconds);
                targetTimeText.text= GeneralFunctions.ColoredText("+"+answer, new Color(1, 0, 0.1843137f));
            }
            
        }
        
    }

    public void DisableMenuButtons()
    {
        menuButton.interactable = cameraButton.interactable = false;
    }

    /// <summary>
    /// All three subscriptions are removed; the static events would otherwise keep calling handlers
    /// on a destroyed object.
    /// </summary>
    public override void OnDestroy()
    {
        base.OnDestroy();
        UserInputManager.onButtonUp -= PerformButtonUpActions;
        AnimatorManager.onDoneAnimation -= AnimatorManager_onDoneAnimation;
        onChangePadelColor -= InGameInterface_onChangePadelColor;

    }

    /// <summary>
    /// Set from outside this class and read by ShowTapToStartText.
    /// </summary>
    internal bool startAnimWasSkipped = false;
    /// <summary>
    /// Set in StartRace when the manual-shift tutorial opens, and cleared in PopupWasClosed.
    /// </summary>
    private bool manualPopupActive;

}
