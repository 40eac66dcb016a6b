/*
 * Runs the upgrade shop for the selected car. Category buttons are children of categoryHolder
 * named after UpgradeType values. Selecting one rebuilds the stage buttons, refreshes that type's
 * slot indicators and previews stat changes in carInfo. Clicking a stage previews the gain from
 * the owned stage to it. The buy button either opens the purchase popup or, when the type is
 * ReadyToInstall, installs the next stage, saves, and rechecks notifications and an achievement.
 * Start must run first, because it caches carSettings and upgradeManager and subscribes to the
 * static onUpgradeArrived event that OnDestroy removes.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class UpgradeInterface : GenericInterfaceController
{
    /// <summary>
    /// Pairs an upgrade type with the parent of its slot images. UpdateSlots looks entries up with
    /// First, so any type it is called for needs an entry or First throws
    /// InvalidOperationException.
    /// </summary>
    [Serializable]
    public struct SlotHolderCategory
    {
        public UpgradeType type;
        public Transform holder;
    }

    [SerializeField]
    private GameObject upgradeButtonPrefab;
    [SerializeField]
    private Transform upgradesHolder;

    [SerializeField]
    private CarInfoPanel carInfo;

    /// <summary>
    /// The category currently shown. It is set only by UpgradeCategoriesClicked and read by
    /// install, preview, and the re-selection after popups and upgrade arrivals.
    /// </summary>
    private UpgradeType currentUpgradeType;

    [SerializeField]
    private Sprite activeCategory;
    [SerializeField]
    private Sprite inactiveCategory;

    [SerializeField]
    private Transform categoryHolder;

    [SerializeField]
    private SlotHolderCategory[] slotHolderCategory;
    [SerializeField]
    private Sprite slotInstalled;
    [SerializeField]
    private Sprite slotUninstalled;

    private CarSettings carSettings;
    private UpgradeManager upgradeManager;
    /// <summary>
    /// The stage button last highlighted; the next stage or buy click clears its highlight before
    /// highlighting the new one.
    /// </summary>
    private UpgradeButtonProperties lastUpgradeStageClicked;

    private Image lastCategoryImageClicked;
    /// <summary>
    /// On first read this falls back to the scene object named Engine, matching the category Start
    /// selects by default.
    /// </summary>
    private Image LastCategoryImageClicked
    {
        get
        {
            if (lastCategoryImageClicked == null)
            {
                lastCategoryImageClicked = GameObject.Find("Engine").GetComponent<Image>();
            }

            return lastCategoryImageClicked;
        }
        set
        {
            lastCategoryImageClicked = value;
        }
    }

    public override void Start()
    {
        base.Start();
        carSettings = Singleton<GarageManager>.Instance.GetCarSettings();
        upgradeManager = Singleton<GameManager>.Instance.UpgradeManager;
        UpgradeManager.onUpgradeArrived += UpgradeManager_onUpgradeArrived;

        // Engine is the default category, so its sprite is made active through the fallback above
        // before its stages are built.
        LastCategoryImageClicked.sprite = activeCategory;
        UpgradeCategoriesClicked(UpgradeType.Engine.ToString());

        // Each category child's name must parse as an UpgradeType, or Enum.Parse throws. Until the
        // nitro popup tutorial is seen, every category except Nitro is made non-interactive.
        for (int i = 0; i < categoryHolder.childCount; i++)
        {
            if (GameStatus.TutorialWasSeen(TutorialTypes.TutorialUpgradeNitroPopup) == false &&
                categoryHolder.GetChild(i).gameObject.name != "Nitro")
            {
                categoryHolder.GetChild(i).GetComponent<MyButton>().interactable = false;
            }

            UpgradeType type = (UpgradeType)Enum.Parse(typeof(UpgradeType), categoryHolder.GetChild(i).gameObject.name);
            UpdateSlots(type);
        }

        CheckUpgradeForNotification();
    }

    /// <summary>
    /// Shows the first numberOfUpgrades slot images and hides the rest, marking the first
    /// upgradeNumberOwned as installed. For example, with 5 stages, 2 owned and 6 slots, slots 0
    /// and 1 are installed, 2 to 4 are uninstalled, and slot 5 is hidden.
    /// </summary>
    private void UpdateSlots(UpgradeType type)
    {
        int numberOfUpgrades = GameStatus.GetNumberOfUpgrades(type);

        Transform holder = slotHolderCategory.First(cond => cond.type == type).holder;

        int upgradeNumberOwned = GameStatus.GetOneCarUpgrade(type).UpgradeNumber;

        for (int i = 0; i < holder.childCount; i++)
        {
            if (i >= numberOfUpgrades)
            {
                holder.GetChild(i).gameObject.SetActive(false);
            }
            else
            {
                if (i <= upgradeNumberOwned - 1)
                {
                    holder.GetChild(i).GetComponent<Image>().sprite = slotInstalled;
                }
                else
                {
                    holder.GetChild(i).GetComponent<Image>().sprite = slotUninstalled;
                }
            }
        }
    }

    /// <summary>
    /// Re-selects the current category so the stage buttons and slots reflect the arrived upgrade.
    /// </summary>
    private void UpgradeManager_onUpgradeArrived()
    {
        UpgradeCategoriesClicked(currentUpgradeType.ToString());
    }

    /// <summary>
    /// Rebuilds the stage list. Active children are destroyed and inactive ones are kept, then one
    /// button is created per stage. Buttons are named Upgrade_1 to Upgrade_N, the format
    /// PerformClickActions parses. Each button receives the type's status, the owned count, its own
    /// stage number and its price.
    /// </summary>
    private void InitializeUpgrades(UpgradeType type)
    {
        int numberOfUpgrades = GameStatus.GetNumberOfUpgrades(type);

        for (int i = 0; i < upgradesHolder.childCount; i++)
        {
            if (upgradesHolder.GetChild(i).gameObject.activeSelf)
            {
                Destroy(upgradesHolder.GetChild(i).gameObject);
            }
        }

        for (int i = 1; i <= numberOfUpgrades; i++)
        {           
            GameObject button = Instantiate(upgradeButtonPrefab.gameObject);
            button.transform.SetParent(upgradesHolder, false);
            button.name = "Upgrade_" + i;
            int priceToBuy = GameStatus.GetPriceOfUpgrade(type, i);
            button.GetComponent<UpgradeButtonProperties>().InitUpgrade(type, GameStatus.GetOneCarUpgrade(type).UpgradeStatus, GameStatus.GetOneCarUpgrade(type).UpgradeNumber, i, priceToBuy);
            button.SetActive(true);
        }
    }

    /// <summary>
    /// category must be an UpgradeType name. The selection is stored both here and on the manager.
    /// The preview starts at the owned stage, so its first stat change is zero.
    /// </summary>
    private void UpgradeCategoriesClicked(string category)
    {
        upgradeManager.CheckUpgrades();

        UpgradeType type = (UpgradeType)Enum.Parse(typeof(UpgradeType), category);
        currentUpgradeType = type;
        upgradeManager.CurrentUpgrade = type;

        InitializeUpgrades(type);
        UpdateSlots(type);

        UpdateUpgradeInfo(GameStatus.GetOneCarUpgrade(type).UpgradeNumber);
    }

    private void ChangeCategorySprite(GameObject obj)
    {
        LastCategoryImageClicked.sprite = inactiveCategory;
        LastCategoryImageClicked = obj.GetComponent<Image>();
        LastCategoryImageClicked.sprite = activeCategory;
    }

    /// <summary>
    /// Buttons are routed by GameObject name through independent checks. Stage buttons match by
    /// containing Upgrade, which none of the category names or BuyButton do.
    /// </summary>
    public override void PerformClickActions(GameObject button)
    {
        base.PerformClickActions(button);

        if (button.name == "Engine")
        {
            SoundLoader.AddFxSound(SoundNames.ButtonGenericTap, false);
            ChangeCategorySprite(button);
            UpgradeCategoriesClicked(button.name);
        }

        if (button.name == "Transmission")
        {
            SoundLoader.AddFxSound(SoundNames.ButtonGenericTap, false);
            ChangeCategorySprite(button);
            UpgradeCategoriesClicked(button.name);
        }

        if (button.name == "Tire")
        {
            SoundLoader.AddFxSound(SoundNames.ButtonGenericTap, false);
            ChangeCategorySprite(button);
            UpgradeCategoriesClicked(button.name);
        }

        if (button.name == "Turbo")
        {
            SoundLoader.AddFxSound(SoundNames.ButtonGenericTap, false);
            ChangeCategorySprite(button);
            UpgradeCategoriesClicked(button.name);
        }

        if (button.name == "Nitro")
        {
            SoundLoader.AddFxSound(SoundNames.ButtonGenericTap, false);
            ChangeCategorySprite(button);
            UpgradeCategoriesClicked(button.name);

            // On the first Nitro visit during the tutorial, this closes the current tutorial step
            // and shows the buy-first-nitro-stage popup if it has not been seen.
            if (GameStatus.TutorialWasSeen(TutorialTypes.TutorialUpgradeNitroPopup) == false)
            {
                TutorialManager.TriggerInterfaceTutorialDone();

                if (GameStatus.TutorialWasSeen(TutorialTypes.TutorialBuyNitroFirstUpgradePopup) == false)
                {
                    Singleton<GameManager>.Instance.TutorialManager.ShowInterfaceTutorial(TutorialTypes.TutorialBuyNitroFirstUpgradePopup);
                }
            }
        }

        if (button.name == "Body")
        {
            SoundLoader.AddFxSound(SoundNames.ButtonGenericTap, false);
            ChangeCategorySprite(button);
            UpgradeCategoriesClicked(button.name);
        }

        if (button.name == "Exhaust")
        {
            SoundLoader.AddFxSound(SoundNames.ButtonGenericTap, false);
            ChangeCategorySprite(button);
            UpgradeCategoriesClicked(button.name);
        }

        // Acts on the current category's status, not on the stage the button sits on.
        // ReadyToInstall installs the next stage and rebuilds the view; any other status opens the
        // purchase popup.
        if (button.name == "BuyButton")
        {
            if (GameStatus.GetOneCarUpgrade(currentUpgradeType).UpgradeStatus == UpgradeStatus.ReadyToInstall)
            {
                SoundLoader.AddFxSound(SoundNames.UpgradeInstalled, false);
                InstallUpgrade();
                UpgradeCategoriesClicked(currentUpgradeType.ToString());
            }
            else
            {
                SoundLoader.AddFxSound(SoundNames.ButtonBuyUpgrade, false);
                AssetsLoader.Load(PopupNames.UpgradeClickedPopup.ToString(), AssetsLoader.currentInterface.GetComponent<GenericInterfaceController>());

                if (GameStatus.TutorialWasSeen(TutorialTypes.TutorialBuyNitroFirstUpgradePopup) == false)
                {
                    TutorialManager.TriggerInterfaceTutorialDone();
                }

                if (lastUpgradeStageClicked != null)
                {
                    lastUpgradeStageClicked.SelectedImageShow(false);
                }
                // The buy button must be a child of a stage button, because its parent's
                // UpgradeButtonProperties becomes the highlighted stage.
                lastUpgradeStageClicked = button.transform.parent.GetComponent<UpgradeButtonProperties>();
                lastUpgradeStageClicked.SelectedImageShow(true);
            }
        }

        if (button.name.Contains("Upgrade"))
        {
            SoundLoader.AddFxSound(SoundNames.ButtonGenericTap, false);
            if (lastUpgradeStageClicked != null)
            {
                lastUpgradeStageClicked.SelectedImageShow(false);
            }
            lastUpgradeStageClicked = button.GetComponent<UpgradeButtonProperties>();
            lastUpgradeStageClicked.SelectedImageShow(true);

            // The stage number is the part after the underscore; for example, Upgrade_3 gives 3.
            int upgradeNumber = int.Parse(button.name.Split('_')[1]);

            UpdateUpgradeInfo(upgradeNumber);
        }
    }

    /// <summary>
    /// Marks the type Available again, then raises its owned stage by one and saves. Notifications
    /// and the achievement are then rechecked against the new count.
    /// </summary>
    public void InstallUpgrade()
    {
        upgradeManager.UpgradeWasInstalled();
        upgradeManager.ChangeUpgradeState(GameStatus.SelectedCar, currentUpgradeType, UpgradeStatus.Available);

        GameStatus.GetOneCarUpgrade(currentUpgradeType).UpgradeNumber++;
        GameStatus.SaveGameStatus(true);
        CheckUpgradeForNotification();
        CheckForAchievements();
    }

    /// <summary>
    /// Sums the stage counts of the seven upgrade types and submits the achievement when
    /// GetMyUpgradesNumber reports the same total.
    /// </summary>
    private void CheckForAchievements()
    {
        int totalUpgradeStages = GameStatus.GetNumberOfUpgrades(UpgradeType.Body)
            + GameStatus.GetNumberOfUpgrades(UpgradeType.Engine)
            + GameStatus.GetNumberOfUpgrades(UpgradeType.Exhaust)
            + GameStatus.GetNumberOfUpgrades(UpgradeType.Nitro)
            + GameStatus.GetNumberOfUpgrades(UpgradeType.Tire)
            + GameStatus.GetNumberOfUpgrades(UpgradeType.Transmission)
            + GameStatus.GetNumberOfUpgrades(UpgradeType.Turbo);

        if (totalUpgradeStages == GameStatus.GetMyUpgradesNumber())
        {
            Singleton<GameManager>.Instance.AchievementsManager.SumbitAchievement(AchievementName.achievement_performance_junkie);
        }
    }

    /// <summary>
    /// Previews the change from the owned stage to upgradeNumber. Each type's per-stage gain, a
    /// percentage of a base car property, is multiplied by the stage difference. For example,
    /// maxTorque 400 and EngineUpgradePercent 5 give 20 per stage; with 1 owned and stage 3 chosen
    /// the difference is 2, so statChange is 40. A stage below the owned one gives a negative
    /// difference.
    /// </summary>
    private void UpdateUpgradeInfo(int upgradeNumber)
    {
        Singleton<GameManager>.Instance.Analytics.NewDesignEvent("Upgrade Number:" + upgradeNumber);

        carInfo.RecalculateUpgrades(carSettings.carProperties);

        float engineIncrease = carSettings.carProperties.maxTorque * carSettings.carProperties.EngineUpgradePercent / 100f;
        float turboIncrease = carSettings.carProperties.maxTorque * carSettings.carProperties.TurboUpgradePercent / 100f;
        float exhaustIncrease = carSettings.carProperties.maxTorque * carSettings.carProperties.ExhaustUpgradePercent / 100f;

        float tireIncrease = carSettings.carProperties.frictionCoef * carSettings.carProperties.TireUpgradePercent / 100f;

        // Transmission divides by 10 where the others divide by 100. With shiftTime 0.5 and a
        // percent of 4, each stage is worth 0.2.
        float transmissionIncrease = carSettings.carProperties.gearbox.shiftTime * carSettings.carProperties.TransmissionUpgradepercent / 10f;
        float transmissionWeightIncrease = carSettings.carProperties.mass * carSettings.carProperties.TransmissionUpgradepercent / 100f;
        float bodyUpgradeWeightDecrease = carSettings.carProperties.mass * carSettings.carProperties.BodyUpgradePercent / 100f;

        float statChange = 0f;
        float weightChange = 0f;

        switch (currentUpgradeType)
        {
            case UpgradeType.Engine:
                // CeilToInt rounds up, so a preview of 20.2 shows 21, and a negative value such as
                // -12.5 in the body case becomes -12.
                statChange = Mathf.CeilToInt(engineIncrease * (upgradeNumber - GameStatus.GetOneCarUpgrade(currentUpgradeType).UpgradeNumber));
                break;
            case UpgradeType.Turbo:
                statChange = Mathf.CeilToInt(turboIncrease * (upgradeNumber - GameStatus.GetOneCarUpgrade(currentUpgradeType).UpgradeNumber));
                break;
            case UpgradeType.Exhaust:
                statChange = Mathf.CeilToInt(exhaustIncrease * (upgradeNumber - GameStatus.GetOneCarUpgrade(currentUpgradeType).UpgradeNumber));
                break;
            case UpgradeType.Transmission:
                // The transmission value is shown as a reduction and is not rounded. It also
                // reports a weight change through weightChange.
                statChange = -transmissionIncrease * (upgradeNumber - GameStatus.GetOneCarUpgrade(currentUpgradeType).UpgradeNumber);

                weightChange = Mathf.CeilToInt(-transmissionWeightIncrease * (upgradeNumber - GameStatus.GetOneCarUpgrade(currentUpgradeType).UpgradeNumber));
                break;
            case UpgradeType.Tire:
                // The tire gain is scaled by 100 before rounding up. frictionCoef 1.0 and
                // TireUpgradePercent 3 give 0.03 per stage, shown as 3 for one stage.
                statChange = Mathf.CeilToInt(tireIncrease * (upgradeNumber - GameStatus.GetOneCarUpgrade(currentUpgradeType).UpgradeNumber) * 100f);
                break;
            case UpgradeType.Body:
                // The body weight reduction is passed through statChange, not weightChange. Turbo, Nitro and other
                // unlisted types keep their zero values.
                statChange = Mathf.CeilToInt(-bodyUpgradeWeightDecrease * (upgradeNumber - GameStatus.GetOneCarUpgrade(currentUpgradeType).UpgradeNumber));
                break;
        }
        carInfo.SetCarPropsWithUpgrades(currentUpgradeType, statChange, weightChange);
    }

    /// <summary>
    /// After any popup closes, the current category is rebuilt and the notification badges are
    /// rechecked, so a purchase made in the popup shows up.
    /// </summary>
    public override void PopupWasClosed(string name)
    {
        base.PopupWasClosed(name);
        UpgradeCategoriesClicked(currentUpgradeType.ToString());
        CheckUpgradeForNotification();
    }

    /// <summary>
    /// Each category button needs a child named NotificationImage.
    /// </summary>
    private void ShowUpgradeNotification(Transform obj, bool val)
    {
        obj.Find("NotificationImage").gameObject.SetActive(val);
    }

    /// <summary>
    /// Badges a category when it is not fully upgraded and either the next stage is affordable with
    /// TotalDollars or the type is ReadyToInstall. For example, with 2 of 5 owned the price of
    /// stage 3 is compared, and a category at 5 of 5 is always cleared.
    /// </summary>
    private void CheckUpgradeForNotification()
    {
        bool showNotification = false;

        for (int i = 0; i < categoryHolder.childCount; i++)
        {
            showNotification = false;

            UpgradeType type = (UpgradeType)Enum.Parse(typeof(UpgradeType), categoryHolder.GetChild(i).gameObject.name);
            int numberOfAvailableUpgrades = GameStatus.GetNumberOfUpgrades(type);

            if (GameStatus.GetOneCarUpgrade(type).UpgradeNumber < numberOfAvailableUpgrades)
            {
                int priceOfUpgrade = GameStatus.GetPriceOfUpgrade(type, GameStatus.GetOneCarUpgrade(type).UpgradeNumber + 1);

                if (GameStatus.TotalDollars >= priceOfUpgrade || GameStatus.GetOneCarUpgrade(type).UpgradeStatus == UpgradeStatus.ReadyToInstall)
                {
                    showNotification = true;
                    ShowUpgradeNotification(categoryHolder.GetChild(i), showNotification);
                }
                else
                {
                    ShowUpgradeNotification(categoryHolder.GetChild(i), showNotification);
                }
            }
            else
            {
                ShowUpgradeNotification(categoryHolder.GetChild(i), showNotification);
            }
        }
    }

    public override void ListenForInterfaceWasLoadedEvent()
    {

    }

    /// <summary>
    /// Removes the static event subscription so the destroyed screen is no longer called.
    /// </summary>
    public override void OnDestroy()
    {
        base.OnDestroy();
        UpgradeManager.onUpgradeArrived -= UpgradeManager_onUpgradeArrived;
    }
}
