/*
 * Drives the garage home screen: box slots with timers, badges for new cars and affordable
 * upgrades, a special offer countdown, and buttons that lead to other interfaces, popups or the
 * map scene. Start subscribes to the static BoxManager and SpecialOfferManager events and
 * initialises the box manager. It then fills every slot and polls the slot timers every 0.3
 * seconds through InvokeRepeating. OnDestroy cancels the polling and unsubscribes. Slot widgets in
 * slotsProperties are indexed from 1, and SetTheBox passes that same index to BoxManager, which
 * holds the real slot state, then copies it into the widget. Each time a popup closes, boxes,
 * badges, the reminder tutorial and the offer are refreshed.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GarageHomeInterface : GenericInterfaceController
{
    #region Variables
    /// <summary>
    /// Maps a slot state to its background sprite; GetSlotSprite searches from index 0 and falls
    /// back to the first entry when no state matches.
    /// </summary>
    public SlotsTextures[] slotsTexture;
    /// <summary>
    /// Per-slot widgets; every loop here starts at index 1, so element 0 is never read or
    /// refreshed, and the index doubles as the slot number given to BoxManager.
    /// </summary>
    [SerializeField] SlotsProperties[] slotsProperties;
    /// <summary>
    /// Box sprites by type; lookups search from index 1 and use element 0 only as the fallback for
    /// a type with no entry.
    /// </summary>
    [SerializeField] BoxTextures[] boxTextures;

    [SerializeField] GameObject notificationCar;
    [SerializeField] GameObject notificationUpgrade;

    BoxManager boxManager;

    TopBar topBarScript;

    [SerializeField] PrizeIcons[] prizeIcons;

    [SerializeField] Button tuneButton;

    [SerializeField] Sprite emptyBoxSprite;

    [SerializeField] Text myCarsText;
    [SerializeField] Text buyCarsText;
    [SerializeField] Text upgradeText;
    [SerializeField] Text tuneText;
    [SerializeField] Text visualText;
    [SerializeField] Text playText;

    [SerializeField] GameObject saleObject;
    [SerializeField] Text saleRemainingTimeText;
    /// <summary>
    /// Set only when the offer is in progress, before the repeating ShowSpecialOfferRemainingTime
    /// call that reads it.
    /// </summary>
    TimeManager specialOfferTimeManager;

    FbFunctions facebookManager;
    #endregion

    #region Mono Methods
    /// <summary>
    /// Order matters: the box manager is initialised before RefreshTheBoxes reads slot states, and
    /// the box timers are set in SetTheBox before ShowBoxTime starts polling them.
    /// </summary>
    public override void Start()
    {
        base.Start();
        topBarScript = AssetsLoader.currentInterface.GetComponent<TopBar>();
        boxManager = Singleton<GameManager>.Instance.BoxManager;

        // These are static events, so the handlers keep this component reachable until OnDestroy
        // removes them.
        BoxManager.onBoxOpened += BoxManager_onBoxOpened;
        SpecialOfferManager.onSpecialOfferExpire += SpecialOfferManager_onSpecialOfferExpire;
        facebookManager = Singleton<GameManager>.Instance.FbFunctions;
        boxManager.Init();
        RefreshTheBoxes();
        UpdateCar();
        // Both badges are hidden first, and the two checks below turn them back on only if a
        // condition holds.
        ShowCarNotification(false);
        ShowUpgradeNotification(false);
        CheckCarForNotification();
        CheckUpgradeForNotification();
        CheckIfSpecialOffer();
        // The method is found by its string name, so renaming ShowBoxTime would silently stop the
        // timer text from updating.
        InvokeRepeating("ShowBoxTime", 0, 0.3f);
        CheckIfTuneIsAvailable();
    }

    /// <summary>
    /// In progress shows the sale banner and starts a 0.3 second countdown refresh. Last chance and
    /// every other state hide the banner, and last chance also zeroes the time text.
    /// </summary>
    void CheckIfSpecialOffer()
    {
        if (GameStatus.SpecialOfferInfo.state == SpecialOfferState.InProgress)
        {
            specialOfferTimeManager = Singleton<GameManager>.Instance.SpecialOfferManager.GetTimeManager();
            InvokeRepeating("ShowSpecialOfferRemainingTime", 0, 0.3f);
            saleObject.SetActive(true);
        }
        else if (GameStatus.SpecialOfferInfo.state == SpecialOfferState.LastChance)
        {
            saleObject.SetActive(false);
            saleRemainingTimeText.text = "00:00:00";
        }
        else
            saleObject.SetActive(false);
    }

    /// <summary>
    /// Raised by SpecialOfferManager. Besides hiding the banner, it opens the special offer popup
    /// unless a popup is already showing on the current interface.
    /// </summary>
    void SpecialOfferManager_onSpecialOfferExpire()
    {
        saleObject.SetActive(false);
        saleRemainingTimeText.text = "00:00:00";
        if (!AssetsLoader.currentInterface.GetComponent<GenericInterfaceController>().popUpIsActive)
            AssetsLoader.Load(PopupNames.SpecialOfferPopup.ToString(), AssetsLoader.currentInterface.GetComponent<GenericInterfaceController>());
    }

    void RefreshTexts()
    {
        myCarsText.text = TextLoaderManager.GetText(TextIds.MyCars.ToString());
        buyCarsText.text = TextLoaderManager.GetText(TextIds.BuyCars.ToString());
        upgradeText.text = TextLoaderManager.GetText(TextIds.Upgrades.ToString());
        tuneText.text = TextLoaderManager.GetText(TextIds.Tune.ToString());
        visualText.text = TextLoaderManager.GetText(TextIds.Visual.ToString());
        playText.text = TextLoaderManager.GetText(TextIds.Play.ToString());
    }

    /// <summary>
    /// Counts Available slots from index 1. Only when exactly four are Available does it advance a
    /// shared round counter. For example, three such calls in a row take the counter 1, 2, 3; the
    /// third resets it to 0, activates the first unseen remember-to-open tutorial and returns
    /// false. Any other call returns true and leaves the counter unchanged.
    /// </summary>
    bool CheckIfBoxInProgress()
    {
        int availableSlots = 0;
        for (int i = 1; i < slotsProperties.Length; i++)
        {
            if (slotsProperties[i].state == SlotState.Available)
                availableSlots++;
        }

        if (availableSlots == 4)
        {
            GameStatus.numberOfRoundsWithoutBoxInProgress++;
            if (GameStatus.numberOfRoundsWithoutBoxInProgress == 3)
            {
                GameStatus.numberOfRoundsWithoutBoxInProgress = 0;
                if (!GameStatus.TutorialWasSeen(TutorialTypes.TutorialRememberToOpenBoxFirstPopup))
                    Singleton<GameManager>.Instance.TutorialManager.ActivateTutorial(TutorialTypes.TutorialRememberToOpenBoxFirstPopup);
                else if (!GameStatus.TutorialWasSeen(TutorialTypes.TutorialRememberToOpenBoxSecondPopup))
                    Singleton<GameManager>.Instance.TutorialManager.ActivateTutorial(TutorialTypes.TutorialRememberToOpenBoxSecondPopup);
                return false;
            }
            else
                return true;
        }
        else
            return true;
    }

    /// <summary>
    /// Does something only when CheckIfBoxInProgress returns false. It then activates the matching
    /// on-time tutorial and shows the interface tutorial for whichever remember popup is still
    /// unseen, first before second.
    /// </summary>
    public void ActivateTutorialRememberOpenBox()
    {
        if (CheckIfBoxInProgress())
            return;
        if (!GameStatus.TutorialWasSeen(TutorialTypes.TutorialRememberToOpenBoxFirstPopup))
        {
            Singleton<GameManager>.Instance.TutorialManager.ActivateTutorial(TutorialTypes.TutorialRememberToOpenBoxOnTimeFirstPopup);
            Singleton<GameManager>.Instance.TutorialManager.ShowInterfaceTutorial(TutorialTypes.TutorialRememberToOpenBoxFirstPopup);
        }
        else if (!GameStatus.TutorialWasSeen(TutorialTypes.TutorialRememberToOpenBoxSecondPopup))
        {
            Singleton<GameManager>.Instance.TutorialManager.ActivateTutorial(TutorialTypes.TutorialRememberToOpenBoxOnTimeSecondPopup);
            Singleton<GameManager>.Instance.TutorialManager.ShowInterfaceTutorial(TutorialTypes.TutorialRememberToOpenBoxSecondPopup);
        }
    }

    /// <summary>
    /// The Tune button starts disabled and is enabled as soon as any Nitro, Transmission or Tire
    /// upgrade of the selected car reaches level 4 or higher. For example, Tire at 4 enables it
    /// even if the others are at 0.
    /// </summary>
    void CheckIfTuneIsAvailable()
    {
        tuneButton.interactable = false;
        List<UpgradeMechanic> selectedCarUpgrades = GameStatus.GetMyCarUpgrades(GameStatus.SelectedCar, false);
        for (int i = 0; i < selectedCarUpgrades.Count; i++)
        {
            if (selectedCarUpgrades[i].upgradeType == UpgradeType.Nitro ||
                    selectedCarUpgrades[i].upgradeType == UpgradeType.Transmission ||
                    selectedCarUpgrades[i].upgradeType == UpgradeType.Tire)
            {
                if (selectedCarUpgrades[i].UpgradeNumber >= 4)
                {
                    tuneButton.interactable = true;
                    break;
                }
            }
        }
    }

    void ShowCarNotification(bool val)
    {
        notificationCar.SetActive(val);
    }

    void ShowUpgradeNotification(bool val)
    {
        notificationUpgrade.SetActive(val);
    }

    /// <summary>
    /// Shows the badge when any upgrade below its maximum level either is ready to install or has a
    /// next level the player can afford.
    /// </summary>
    void CheckUpgradeForNotification()
    {
        bool showNotification = false;
        List<UpgradeMechanic> selectedCarUpgrades = GameStatus.GetMyCarUpgrades(GameStatus.SelectedCar, false);
        for (int i = 0; i < selectedCarUpgrades.Count; i++)
        {
            int totalUpgrades = GameStatus.GetNumberOfUpgrades(selectedCarUpgrades[i].upgradeType);
            if (selectedCarUpgrades[i].UpgradeNumber < totalUpgrades)
            {
                // The price is for the next level: an upgrade at level 2 is priced at level 3 and
                // compared with TotalDollars.
                int priceOfUpgrade = GameStatus.GetPriceOfUpgrade(selectedCarUpgrades[i].upgradeType, selectedCarUpgrades[i].UpgradeNumber + 1);
                if (GameStatus.TotalDollars >= priceOfUpgrade ||
                      selectedCarUpgrades[i].UpgradeStatus == UpgradeStatus.ReadyToInstall)
                {
                    showNotification = true;
                    // Setting the index to Count ends the loop after the first match, just as
                    // break would.
                    i = selectedCarUpgrades.Count;
                }
            }
        }
        ShowUpgradeNotification(showNotification);
    }

    /// <summary>
    /// Shows the badge for the first dealer car that has no blueprints left, is not bought, and
    /// whose notification has not been seen yet.
    /// </summary>
    void CheckCarForNotification()
    {
        bool showNotification = false;
        List<DealerCar> dealerCars = GameStatus.DealerCars;
        for (int i = 0; i < dealerCars.Count; i++)
        {
            if (dealerCars[i].remainingBlueprints <= 0 && !dealerCars[i].wasBuyied && !GameStatus.HasSeenNotificationAtCar(dealerCars[i].carName))
            {
                showNotification = true;
                i = dealerCars.Count;
            }
        }
        ShowCarNotification(showNotification);
    }

    /// <summary>
    /// Before the buy-cars tutorial is seen, the garage shows no car. After it, tier 99 without the
    /// subscription flag or without a subscription switches the selection to the first owned tier 1
    /// car. This expects MyCars to contain such a car, since carName is read from the result.
    /// </summary>
    void UpdateCar()
    {
        if (GameStatus.TutorialWasSeen(TutorialTypes.TutorialBuyCarsPopup))
        {

            if (!GameStatus.showSubscription && GameStatus.CurrentTier == 99)
            {
                GameStatus.SelectedCar = GameStatus.MyCars.FirstOrDefault(cond => cond.tier == 1).carName;
            }
            else if (!GameStatus.UserHaveSubscription && GameStatus.CurrentTier == 99)
            {
                GameStatus.SelectedCar = GameStatus.MyCars.FirstOrDefault(cond => cond.tier == 1).carName;
            }
            topBarScript.garageManager.ChangeCar(GameStatus.CurrentTier, GameStatus.SelectedCar);
        }
        else
            topBarScript.garageManager.ClearCars();
    }

    #endregion

    #region Boxes Methods

    /// <summary>
    /// Lets BoxManager update its slot states first, so that SetTheBox copies current states into
    /// each widget.
    /// </summary>
    public void RefreshTheBoxes()
    {
        boxManager.CheckBoxes();
        RefreshTexts();
        for (int i = 1; i < slotsProperties.Length; i++)
        {
            SetTheBox(i);
        }
    }

    /// <summary>
    /// Returns the first entry matching the type; an unknown type gets element 0.
    /// </summary>
    public BoxTextures GetBoxInfo(BoxType boxType)
    {
        for (int i = 1; i < boxTextures.Length; i++)
        {
            if (boxTextures[i].boxType == boxType)
                return boxTextures[i];
        }
        return boxTextures[0];
    }

    Sprite GetBoxSprite(BoxType boxType)
    {
        for (int i = 1; i < boxTextures.Length; i++)
        {
            if (boxTextures[i].boxType == boxType)
                return boxTextures[i].closeSprite;
        }
        return boxTextures[0].closeSprite;
    }

    public Sprite GetPrizeSprite(PrizeType _type)
    {
        // First throws InvalidOperationException when no icon is set for the prize type.
        return prizeIcons.First(cond => cond.prizeType == _type).sprite;
    }

    /// <summary>
    /// Runs every 0.3 seconds and rewrites only in-progress slots, whose timeManager was set by
    /// SetTheBox.
    /// </summary>
    void ShowBoxTime()
    {
        for (int i = 1; i < slotsProperties.Length; i++)
        {
            if (slotsProperties[i].state == SlotState.InProgress)

                slotsProperties[i].timeLeft.text = slotsProperties[i].timeManager.GetRemainingTime();
        }
    }

    Sprite GetSlotSprite(SlotState state)
    {
        for (int i = 0; i < slotsTexture.Length; i++)
        {
            if (slotsTexture[i].state == state)
            {
                return slotsTexture[i].sprite;
            }
        }
        return slotsTexture[0].sprite;
    }

    /// <summary>
    /// Box types outside 0 to 10 are removed and the slot is marked Empty before anything is drawn.
    /// Shared widget settings are then reset to defaults, because a slot can change state between
    /// calls. The state branch below hides or overrides what does not apply.
    /// </summary>
    void SetTheBox(int slotNr)
    {
        if ((int)boxManager.GetBoxType(slotNr) < 0 || (int)boxManager.GetBoxType(slotNr) > 10)
        {
            boxManager.RemoveBox(slotNr);
            boxManager.ChangeSlotState(slotNr, SlotState.Empty);
        }

        // Reads the state from BoxManager, so a slot emptied just above already gets the empty
        // slot sprite.
        SetSlotSprite(slotNr);
        slotsProperties[slotNr].openText.gameObject.SetActive(true);
        slotsProperties[slotNr].timeLeft.gameObject.SetActive(true);
        slotsProperties[slotNr].slotImage.transform.GetComponent<MyButton>().interactable = true;
        slotsProperties[slotNr].state = boxManager.GetSlotState(slotNr);
        slotsProperties[slotNr].boxImage.gameObject.SetActive(true);
        slotsProperties[slotNr].openText.color = new Color(1, 1, 1, 1);
        slotsProperties[slotNr].shineObject.SetActive(false);
        if (slotsProperties[slotNr].state == SlotState.InProgress)
        {
            // Kept on the widget so that ShowBoxTime can read the countdown without asking
            // BoxManager again.
            slotsProperties[slotNr].timeManager = boxManager.GetTimeForBox(slotNr);
            slotsProperties[slotNr].openText.text = TextLoaderManager.GetText(TextIds.InProgress.ToString());
        }
        else if (slotsProperties[slotNr].state == SlotState.Available)
        {
            // Sends two analytics events for every Available slot, each time the boxes are
            // refreshed.
            Singleton<GameManager>.Instance.Analytics.NewDesignEvent("Slot Number:" + slotNr);
            Singleton<GameManager>.Instance.Analytics.NewDesignEvent("Box Type Garage:" + (int)boxManager.GetBoxType(slotNr));
            slotsProperties[slotNr].openText.text = TextLoaderManager.GetText(TextIds.Open.ToString());
            TimeSpan openTime = boxManager.GetOpenTime(boxManager.GetBoxType(slotNr));
            // Only hours, minutes and seconds are formatted, as absolute values. A span of 3 h 5
            // min gives 03:05:00, and any days part is not shown.
            slotsProperties[slotNr].timeLeft.text =
                string.Format("{0:D2}:{1:D2}:{2:D2}", Mathf.Abs(openTime.Hours), Mathf.Abs(openTime.Minutes), Mathf.Abs(openTime.Seconds));
        }
        else if (slotsProperties[slotNr].state == SlotState.Empty)
        {
            slotsProperties[slotNr].openText.text = TextLoaderManager.GetText(TextIds.Empty.ToString());
            slotsProperties[slotNr].openText.color = new Color(0.7f, 0.7f, 0.7f, 1);
            slotsProperties[slotNr].timeLeft.gameObject.SetActive(false);
            // Replaces the box sprite set by SetSlotSprite with the shared empty sprite and
            // disables the slot button.
            slotsProperties[slotNr].boxImage.sprite = emptyBoxSprite;
            slotsProperties[slotNr].slotImage.transform.GetComponent<MyButton>().interactable = false;
        }
        else if (slotsProperties[slotNr].state == SlotState.ReadyToOpen)
        {
            slotsProperties[slotNr].openText.text = TextLoaderManager.GetText(TextIds.OpenNow.ToString());
            slotsProperties[slotNr].shineObject.SetActive(true);
            slotsProperties[slotNr].timeLeft.gameObject.SetActive(false);
        }
    }

    void SetSlotSprite(int slotNr)
    {
        slotsProperties[slotNr].slotImage.sprite =
            GetSlotSprite(boxManager.GetSlotState(slotNr));
        slotsProperties[slotNr].boxImage.sprite =
            GetBoxSprite(boxManager.GetBoxType(slotNr));
    }

    /// <summary>
    /// Redraws only the slot whose box was opened.
    /// </summary>
    void BoxManager_onBoxOpened(int slotNr)
    {
        SetTheBox(slotNr);
    }

    #endregion

    /// <summary>
    /// After any popup closes, boxes, badges, the reminder tutorial and the special offer are
    /// re-evaluated, because the popup may have changed money, boxes or offer state.
    /// </summary>
    public override void PopupWasClosed(string name)
    {
        base.PopupWasClosed(name);
        RefreshTheBoxes();
        CheckCarForNotification();
        CheckUpgradeForNotification();
        ActivateTutorialRememberOpenBox();
        CheckIfSpecialOffer();
    }

    void ShowSpecialOfferRemainingTime()
    {
        saleRemainingTimeText.text = specialOfferTimeManager.GetRemainingTime();
    }
    public override void PerformClickActions(GameObject button)
    {
        base.PerformClickActions(button);
        // Slot buttons are named with the slot number after an underscore: Slot_3 gives 3. A name
        // containing Slot but no underscore makes the index lookup throw.
        if (button.name.Contains("Slot"))
        {
            SoundLoader.AddFxSound(SoundNames.ButtonGenericTap);

            int slotNumber = int.Parse(button.name.Split('_')[1]);
            // Stored before a popup is loaded, so the popup can tell which slot was clicked.
            boxManager.BoxClicked = slotNumber;
            if (boxManager.GetSlotState(slotNumber) == SlotState.ReadyToOpen)
            {
                AssetsLoader.Load(PopupNames.GetBoxPrizePopup.ToString(), AssetsLoader.currentInterface.GetComponent<GenericInterfaceController>());
            }
            else
            {
                // Whichever listed tutorial is still unseen, the same single call marks the
                // current interface tutorial done, before the box popup is opened.
                if (!GameStatus.TutorialWasSeen(TutorialTypes.TutorialOpenCrateOnTime))
                    TutorialManager.TriggerInterfaceTutorialDone();
                else if (boxManager.GetBoxType(slotNumber) == BoxType.Ultimate && !GameStatus.TutorialWasSeen(TutorialTypes.TutorialOpenUltimateCratePopup))
                    TutorialManager.TriggerInterfaceTutorialDone();
                else if (!GameStatus.TutorialWasSeen(TutorialTypes.TutorialRememberToOpenBoxFirstPopup))
                    TutorialManager.TriggerInterfaceTutorialDone();
                else if (!GameStatus.TutorialWasSeen(TutorialTypes.TutorialRememberToOpenBoxSecondPopup))
                    TutorialManager.TriggerInterfaceTutorialDone();

                AssetsLoader.Load(PopupNames.BoxClickedPopup.ToString(), AssetsLoader.currentInterface.GetComponent<GenericInterfaceController>());
            }
        }

        if (button.name == "MyCars")
        {
            SoundLoader.AddFxSound(SoundNames.ButtonGenericTap);
            AssetsLoader.currentInterface.GetComponent<TopBar>().ReverseInterface(MenuInterface.MyCarsInterface);
        }
        if (button.name == "BuyCars")
        {
            SoundLoader.AddFxSound(SoundNames.ButtonGenericTap);
            if (!GameStatus.TutorialWasSeen(TutorialTypes.TutorialBuyCarsPopup))
            {
                TutorialManager.TriggerInterfaceTutorialDone();
                // The first visit to Buy Cars during its tutorial credits 35000 dollars, once,
                // because the tutorial is then marked done.
                GameStatus.TotalDollars += 35000;
            }

            AssetsLoader.currentInterface.GetComponent<TopBar>().ReverseInterface(MenuInterface.BuyCarsInterface);
        }
        if (button.name == "Upgrades")
        {
            SoundLoader.AddFxSound(SoundNames.ButtonGenericTap);

            if (!GameStatus.TutorialWasSeen(TutorialTypes.TutorialUpgradePopup))
                TutorialManager.TriggerInterfaceTutorialDone();

            AssetsLoader.currentInterface.GetComponent<TopBar>().ReverseInterface(MenuInterface.UpgradeInterface);
        }
        if (button.name == "Tune")
        {
            SoundLoader.AddFxSound(SoundNames.ButtonGenericTap);
            AssetsLoader.currentInterface.GetComponent<TopBar>().ReverseInterface(MenuInterface.TuneInterface);
        }
        if (button.name == "Visual")
        {
            SoundLoader.AddFxSound(SoundNames.ButtonGenericTap);
            AssetsLoader.currentInterface.GetComponent<TopBar>().ReverseInterface(MenuInterface.SelectVisualInterface);
        }
        if (button.name == "Play")
        {
            GameStatus.MenuSelectedCar = string.Empty;
            SoundLoader.AddFxSound(SoundNames.ButtonPlay);
            if (!GameStatus.TutorialWasSeen(TutorialTypes.TutorialRaceFirstTime))
                TutorialManager.TriggerInterfaceTutorialDone();
            else if (!GameStatus.TutorialWasSeen(TutorialTypes.TutorialRaceSecondTime))
                TutorialManager.TriggerInterfaceTutorialDone();

            PlayGame();
            // Returns at once, since PlayGame loads another scene and no later button check
            // applies.
            return;
        }
        if (button.name == "SpecialOfferButton")
        {
            AssetsLoader.Load(PopupNames.SpecialOfferPopup.ToString(), AssetsLoader.currentInterface.GetComponent<GenericInterfaceController>());
        }
        if (button.name == "FacebookButton")
        {
            facebookManager.ShareOnFacebook(FacebookShareSuccess);
        }
        if (button.name == "GooglePlusButton")
        {
            Application.OpenURL("https://plus.google.com/share?url=https%3A//play.google.com/store/apps/details?id=com.example.dragsim2018");
        }
        if (button.name == "ExitButton")
        {
            AssetsLoader.Load(PopupNames.ExitPopup.ToString(), AssetsLoader.currentInterface.GetComponent<GenericInterfaceController>());
        }
        if (button.name == "AboutButton")
        {
            AssetsLoader.Load(PopupNames.AboutPopup.ToString(), AssetsLoader.currentInterface.GetComponent<GenericInterfaceController>());
        }
        if (button.name == "MoreGamesButton")
        {
            Application.OpenURL("https://play.google.com/store/apps/dev?id=DEVELOPER_ID");
        }
        if (button.name == "StatsButton")
        {
            AssetsLoader.Load(PopupNames.StatsPopup.ToString(), AssetsLoader.currentInterface.GetComponent<GenericInterfaceController>());
        }
        if (button.name == "SubscribeButton")
        {
            AssetsLoader.Load(PopupNames.SubscribePopup.ToString(), AssetsLoader.currentInterface.GetComponent<GenericInterfaceController>());
        }
        if (button.name == "InstallGamesButton")
        {
            AssetsLoader.Load(PopupNames.InstallGamesPopup.ToString(), AssetsLoader.currentInterface.GetComponent<GenericInterfaceController>());
        }
    }

    void FacebookShareSuccess()
    {
        print("AM SHERUIT CU SUCCES");
    }

    void PlayGame()
    {
        // Records the garage as the previous scene before the map scene and its interface are
        // loaded.
        GameStatus.lastScene = SceneNames.Garage;
        Singleton<GameManager>.Instance.AssetsLoader.Load(
                    SceneNames.Map.ToString(),
                    GUIInterfaceNames.MapInterface.ToString());
    }

    /// <summary>
    /// Stops both the slot timer and the offer countdown, then removes the static event handlers so
    /// they no longer fire on a destroyed screen.
    /// </summary>
    public override void OnDestroy()
    {
        base.OnDestroy();
        CancelInvoke();
        BoxManager.onBoxOpened -= BoxManager_onBoxOpened;
        SpecialOfferManager.onSpecialOfferExpire -= SpecialOfferManager_onSpecialOfferExpire;
    }
    /// <summary>
    /// Overridden with an empty body, so this screen ignores the interface-loaded event.
    /// </summary>
    public override void ListenForInterfaceWasLoadedEvent() { }

    #region Structs

    /// <summary>
    /// Widgets and runtime data for one box slot; state and timeManager are filled at runtime by
    /// SetTheBox.
    /// </summary>
    [Serializable]
    public struct SlotsProperties
    {
        public SlotState state;
        public Image slotImage;
        public Image boxImage;
        public Text timeLeft;
        public Text openText;
        public GameObject shineObject;
        public TimeManager timeManager;

    }
    /// <summary>
    /// One state-to-sprite pair, searched in order by GetSlotSprite.
    /// </summary>
    [Serializable]
    public struct SlotsTextures
    {
        public SlotState state;
        public Sprite sprite;
    }
    #endregion

    [SerializeField] private GameObject exitButton;
    [SerializeField] private GameObject googlePlusButton;

    [SerializeField] private GUIStyle guiStyle;

}
