/*
 * Awards the stored daily reward and then shows its prizes one at a time. Start turns the reward
 * into a prize list. SavePrize applies every prize to the game status and saves before ShowAPrize
 * shows the first one, so the blueprint stats on screen already include the whole award. Each tap
 * on GetPrizeButton shows and removes the next prize, and once none are left the same tap closes
 * the popup. On destroy, if the claim tutorial has not been seen, tutorial steps are queued and a
 * follow-up popup is loaded.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class GetDailyRewardPrizePopup : GenericPopup
{
    [SerializeField]
    private GameObject prizeBlueprintHolder;
    [SerializeField]
    private Image prizeBlueprintBG;
    [SerializeField]
    private Image prizeBlueprintImage;
    [SerializeField]
    private Text prizeValue;
    [SerializeField]
    private Image prizeCashImage;
    [SerializeField]
    private Text prizeCashValue;
    /// <summary>
    /// Maps prize type to cash icon. ShowAPrize takes the first entry whose type matches and throws
    /// if Dollars or Coins has no entry.
    /// </summary>
    [SerializeField]
    private PrizeIcons[] prizeIcons;
    [SerializeField]
    private Animator prizeAnimator;
    [SerializeField]
    private Text numberOfPrizeRemains;
    [SerializeField]
    private Text blueprintsStatsText;
    /// <summary>
    /// Shown only for blueprint prizes. Each entry needs an Image component because
    /// ColorBluprintsLine tints it.
    /// </summary>
    [SerializeField]
    private GameObject[] prizeBlueprintObjects;
    [SerializeField]
    private GameObject[] prizeCashObjects;
    /// <summary>
    /// Maps prize type to color for both the background and the blueprint line. A blueprint type
    /// with no entry makes First throw.
    /// </summary>
    [SerializeField]
    private BlueprintsColor[] blueprintsColor;

    private List<CarsXMLColumns> carInfo;
    private List<DealerCar> localCarList;
    /// <summary>
    /// Working list of dealer cars. Start replaces this empty list with GameStatus.DealerCars, and
    /// SavePrize writes it back.
    /// </summary>
    private List<DealerCar> localDealerCars = new List<DealerCar>();
    /// <summary>
    /// Prizes not yet shown. Index 0 is the next one, and ShowAPrize removes it after showing it.
    /// </summary>
    private List<Prize> prizeReceived = new List<Prize>();
    private PrizeManager prizeManager = new PrizeManager();
    private DailyRewardManager dailyRewardManager;
    /// <summary>
    /// Prize count taken before any prize is shown, used as the denominator of the progress text.
    /// </summary>
    private int totalPrizes;
    /// <summary>
    /// Maps prize type to sound. A missing type is tolerated here, unlike the icon and color
    /// tables.
    /// </summary>
    [SerializeField]
    private PrizeSound[] prizeSound;

    //------------------------------------------------------------------------//

    #region DATA_TYPES

    [System.Serializable]
    public struct BlueprintsColor
    {
        public PrizeType type;
        public Color color;
    }

    [System.Serializable]
    public struct PrizeIcons
    {
        public PrizeType type;
        public Sprite sprite;
    }

    [System.Serializable]
    public struct PrizeSound
    {
        public PrizeType type;
        public SoundNames soundName;
    }

    #endregion

    //------------------------------------------------------------------------//

    #region DRIVER_METHODS

    public override void Start()
    {
        base.Start();
        localDealerCars = GameStatus.DealerCars;
        dailyRewardManager = GameManager.Instance.DailyRewardManager;
        // Expands the stored reward type and value into the list of single prizes.
        prizeReceived = prizeManager.GenerateDailyRewardPrize(GameStatus.dailyRewardPrize.type, GameStatus.dailyRewardPrize.value);
        totalPrizes = prizeReceived.Count;
        // Prizes are saved before the first is shown, so the whole reward is stored however many
        // prizes the player reveals. The blueprint stats then read the updated counts.
        SavePrize();
        // Shows the first prize at once. This call sets no animator trigger; EnablePopup sets it
        // for the first prize.
        ShowAPrize();
    }

    //------------------------------------------------------------------------//

    public override void PerformClickActionsPopup(GameObject button)
    {
        base.PerformClickActionsPopup(button);
        if (button.name == "GetPrizeButton")
        {
            SoundLoader.AddFxSound(SoundNames.ButtonGenericTap, false);
            // The previous ShowAPrize has already removed its prize, so this is true only while
            // unseen prizes remain.
            if (prizeReceived.Count > 0)
            {
                ShowAPrize();
                prizeAnimator.SetTrigger("ShowPrize");
            }
            else
                ClosePopup(true, null);
        }
    }

    //------------------------------------------------------------------------//

    public override void OnDestroy()
    {
        base.OnDestroy();
        // Runs until the claim tutorial is marked seen. It queues both daily-reward tutorial
        // steps, saves them, then opens the follow-up popup.
        if (!GameStatus.TutorialWasSeen(TutorialTypes.TutorialClaimDailyRewardPopup))
        {
            GameStatus.AddTutorialSequence(TutorialTypes.TutorialDailyRewardPopup);
            GameStatus.AddTutorialSequence(TutorialTypes.TutorialClaimDailyRewardPopup);

            // Saving before the next popup loads keeps the queued tutorial steps in the stored
            // status.
            GameStatus.SaveGameStatus(false);
            AssetsLoader.Load(PopupNames.ComeBackTomorrowForPrizePopup.ToString(), (GenericInterfaceController)null);
        }
    }

    #endregion

    //------------------------------------------------------------------------//

    #region OWN_METHODS

    /// <summary>
    /// Saves all received prizes.
    /// </summary>
    private void SavePrize()
    {
        // Applies every prize in one pass. Dollars and Coins add to the totals, the three car
        // types lower that car's remaining blueprints, and any other type changes nothing.
        for (int i = 0; i < prizeReceived.Count; i++)
        {
            if (prizeReceived[i].type == PrizeType.Dollars)
                GameStatus.TotalDollars += prizeReceived[i].value;
            else if (prizeReceived[i].type == PrizeType.Coins)
                GameStatus.TotalCoins += prizeReceived[i].value;
            else if (prizeReceived[i].type == PrizeType.Regular || prizeReceived[i].type == PrizeType.Rare || prizeReceived[i].type == PrizeType.Legendary)
            {
                DealerCar dealerCar = GetDealerCar(prizeReceived[i].name);
                if (dealerCar == null)
                {
                    // A car not yet in the list starts from its full blueprint count. Example: a
                    // car needing 10 with a prize of 3 gives 7 remaining, and a prize of 12 gives
                    // -2, which is clamped to 0.
                    int blueprintsFromXML = GameStatus.GetCarBlueprintsFromXML(prizeReceived[i].name);
                    int remainingBlueprints = blueprintsFromXML - prizeReceived[i].value;
                    if (remainingBlueprints < 0)
                        remainingBlueprints = 0;
                    localDealerCars.Add(new DealerCar(prizeReceived[i].name, remainingBlueprints, false));
                }
                else
                    SetDealerCarBlueprints(dealerCar.carName, prizeReceived[i].value);
            }
        }
        // Writes the working list back and marks the reward claimed before saving, so the one save
        // holds both the prizes and the claim.
        GameStatus.DealerCars = localDealerCars;
        dailyRewardManager.PrizeWasClaimed();
        GameStatus.SaveGameStatus(false);
    }

    /// <summary>
    /// Displays a prize and deletes it from the prize list.
    /// </summary>
    private void ShowAPrize()
    {
        // First throws when no sound entry matches the type. The empty catch lets the prize show
        // without a sound.
        try
        {
            SoundLoader.AddFxSound(prizeSound.First(cond => cond.type == prizeReceived[0].type).soundName, false);
        }
        catch { }
        // Cash prizes show the icon and amount and hide the blueprint parts. Every other type is
        // handled as a car blueprint.
        if (prizeReceived[0].type == PrizeType.Dollars || prizeReceived[0].type == PrizeType.Coins)
        {
            blueprintsStatsText.text = string.Empty;
            prizeBlueprintHolder.SetActive(false);
            EnableDisableObjects(prizeBlueprintObjects, false);
            prizeCashImage.gameObject.SetActive(true);
            EnableDisableObjects(prizeCashObjects, true);
            prizeCashImage.sprite = prizeIcons.First(cond => cond.type == prizeReceived[0].type).sprite;
            // N0 formats with group separators and no decimals, for example 12,500 in a culture
            // that uses commas.
            prizeCashValue.text = prizeReceived[0].value.ToString("N0");
        }
        else
        {
            // Reads counts that SavePrize has already updated. For a new car needing 10 with a
            // prize of 3, the text reads 3/10.
            WriteBlueprintsStats();
            prizeBlueprintHolder.SetActive(true);
            EnableDisableObjects(prizeBlueprintObjects, true);
            ColorBluprintsLine(prizeReceived[0].type);
            prizeCashImage.gameObject.SetActive(false);
            EnableDisableObjects(prizeCashObjects, false);
            prizeBlueprintBG.color = blueprintsColor.First(cond => cond.type == prizeReceived[0].type).color;
            // Loads the sprite named after the car from the CarBlueprints resources folder and
            // assigns a copy made by Instantiate.
            prizeBlueprintImage.sprite = Instantiate(Resources.Load<Sprite>("CarBlueprints/" + prizeReceived[0].name));
            // Looks the car up in GameStatus, which SavePrize has just set to the working list, so
            // a car added there is found.
            DealerCar dealerCar = GameStatus.GetDealerCar(prizeReceived[0].name);
            // Zero remaining means every blueprint for the car is collected, so the achievement
            // check runs for its type.
            if (dealerCar.remainingBlueprints == 0)
            {
                if (prizeReceived[0].type == PrizeType.Regular)
                    CheckForAchievements(CarTypes.Regular);
                else if (prizeReceived[0].type == PrizeType.Rare)
                    CheckForAchievements(CarTypes.Rare);
                else if (prizeReceived[0].type == PrizeType.Legendary)
                    CheckForAchievements(CarTypes.Legendary);
            }
            prizeValue.text = "x" + prizeReceived[0].value.ToString();
        }
        // Removing the prize only after it is shown keeps index 0 valid through this method.
        // Example: with 3 prizes, the first call leaves 2 and writes 1/3.
        prizeReceived.RemoveAt(0);
        numberOfPrizeRemains.text = (totalPrizes - prizeReceived.Count).ToString() + "/" + totalPrizes;
    }

    /// <summary>
    /// Submits achievements for a completed car. Regular submits one. Rare and Legendary each
    /// submit one, plus a second when GameStatus reports that car type's dealer as unlocked.
    /// </summary>
    private void CheckForAchievements(CarTypes type)
    {
        if (type == CarTypes.Regular)
            GameManager.Instance.AchievementsManager.SumbitAchievement(AchievementName.achievement_first_of_many);
        else if (type == CarTypes.Rare)
        {
            GameManager.Instance.AchievementsManager.SumbitAchievement(AchievementName.achievement_car_fanatic);
            if (GameStatus.CarTypeDealerUnlocked(CarTypes.Rare))
                GameManager.Instance.AchievementsManager.SumbitAchievement(AchievementName.achievement_car_collector);
        }
        else if (type == CarTypes.Legendary)
        {
            GameManager.Instance.AchievementsManager.SumbitAchievement(AchievementName.achievement_car_enthusiast);
            if (GameStatus.CarTypeDealerUnlocked(CarTypes.Legendary))
                GameManager.Instance.AchievementsManager.SumbitAchievement(AchievementName.achievement_ultimate_collector);
        }
    }

    //------------------------------------------------------------------------//

    /// <summary>
    /// Change color for all objects that have the same color as the text
    /// </summary>
    private void ColorBluprintsLine(PrizeType _type)
    {
        // Every object gets the same color. The lookup runs again for each object and throws if
        // the type has no entry.
        for (int i = 0; i < prizeBlueprintObjects.Length; i++)
        {
            prizeBlueprintObjects[i].GetComponent<Image>().color = blueprintsColor.First(cond => cond.type == _type).color;
        }
    }

    private void EnableDisableObjects(GameObject[] objs, bool state)
    {
        for (int i = 0; i < objs.Length; i++)
        {
            objs[i].SetActive(state);
        }
    }

    /// <summary>
    /// Needs the car to have an entry in the working list, which SavePrize creates or updates for
    /// every blueprint prize. Unlocked is total minus remaining, for example 10 - 7 = 3.
    /// </summary>
    private void WriteBlueprintsStats()
    {
        DealerCar dealerCar = GetDealerCar(prizeReceived[0].name);
        int blueprintsFromXML = GameStatus.GetCarBlueprintsFromXML(prizeReceived[0].name);
        int unlockedBlueprints = blueprintsFromXML - dealerCar.remainingBlueprints;
        blueprintsStatsText.text = unlockedBlueprints.ToString() + "/" + blueprintsFromXML.ToString();
    }

    /// <summary>
    /// Returns the first car whose name matches under string.Compare, which is case-sensitive, or
    /// null when none matches.
    /// </summary>
    private DealerCar GetDealerCar(string carName)
    {
        for (int i = 0; i < localDealerCars.Count; i++)
            if (string.Compare(localDealerCars[i].carName, carName) == 0)
                return localDealerCars[i];
        return null;
    }

    /// <summary>
    /// Updates every matching entry, not just the first, and stops each one at 0.
    /// </summary>
    private void SetDealerCarBlueprints(string carName, int val)
    {
        for (int i = 0; i < localDealerCars.Count; i++)
            if (string.Compare(localDealerCars[i].carName, carName) == 0)
                localDealerCars[i].remainingBlueprints = Mathf.Max(0, localDealerCars[i].remainingBlueprints - val);
    }

    //------------------------------------------------------------------------//

    /// <summary>
    /// Overide method in order to play popup show animation
    /// </summary>
    public override void EnablePopup()
    {
        base.EnablePopup();
        // Plays the show animation for the first prize. Later prizes set the same trigger from the
        // button handler.
        prizeAnimator.SetTrigger("ShowPrize");
    }

    //------------------------------------------------------------------------//

    public override void BackButtonPresssed()
    {
    }

    #endregion
}
