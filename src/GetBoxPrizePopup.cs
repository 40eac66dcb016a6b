/*
 * Opens a prize box and reveals its prizes one per tap. The box comes from a clicked garage slot
 * when BoxManager.BoxClicked is at least 0, otherwise from GameStatus.ReceivedBox. All generated
 * prizes are credited at once in SavePrize, dollars and coins to the totals and blueprints to the
 * dealer-car list, before the first is shown. ShowAPrize then consumes prizeReceived from the
 * front, and each GetPrizeButton tap shows the next. When none remain, LoadPopups opens a pending
 * tutorial or closes the popup.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public class GetBoxPrizePopup : GenericPopup
{
    [SerializeField]
    private Text numberOfPrizeRemains;

    [SerializeField]
    private Text boxTitle;

    [SerializeField]
    private Text boxTierText;

    [SerializeField]
    private Image boxImage;

    [SerializeField]
    private Image prizeBlueprintBG;

    [SerializeField]
    private Image prizeBlueprintImage;

    [SerializeField]
    private GameObject[] prizeBlueprintObjects;

    [SerializeField]
    private Text prizeValue;

    [SerializeField]
    private Image prizeCashImage;

    [SerializeField]
    private GameObject[] prizeCashObjects;

    [SerializeField]
    private Text prizeCashValue;

    [SerializeField]
    private Animator prizeAnimator;

    [SerializeField]
    private Text blueprintsStatsText;

    [SerializeField]
    private Sprite dollarIconSprite;

    [SerializeField]
    private Sprite coinsIconSprite;

    [SerializeField]
    private GameObject blueprintsprizeHolder;

    /// <summary>
    /// Needs one entry per prize type that can be shown, because First throws
    /// InvalidOperationException when nothing matches.
    /// </summary>
    [SerializeField]
    private PrizeSound[] prizeSound;

    /// <summary>
    /// Same rule as prizeSound for the Regular, Rare and Legendary types.
    /// </summary>
    [SerializeField]
    private BlueprintsColor[] blueprintsColor;

    private BoxManager boxManager;

    private GarageHomeInterface garageHomeInterface;

    /// <summary>
    /// Pending prizes; ShowAPrize always reads index 0 and then removes it.
    /// </summary>
    private List<Prize> prizeReceived = new List<Prize>();

    private PrizeManager prizeManager = new PrizeManager();

    /// <summary>
    /// Count at generation time, kept as the denominator of the "shown/total" progress text.
    /// </summary>
    private int totalPrizes;

    /// <summary>
    /// Working dealer-car list, taken from GameStatus.DealerCars in Start and written back in
    /// SavePrize.
    /// </summary>
    private List<DealerCar> localDealerCars = new List<DealerCar>();

    private BoxType boxTypeReceived;

    [System.Serializable]
    public struct PrizeSound
    {
        public PrizeType type;

        public SoundNames soundName;
    }

    [System.Serializable]
    public struct BlueprintsColor
    {
        public PrizeType type;

        public Color color;
    }

    public override void Start()
    {
        base.Start();
        boxManager = GameManager.Instance.BoxManager;
        int slotNumber = boxManager.BoxClicked;
        garageHomeInterface = parent.GetComponent<TopBar>().garageHomeInterfaceController;
        localDealerCars = GameStatus.DealerCars;
        // A slot box also takes its tier from BoxManager, and OpenBox runs only after the prizes
        // are saved and the first one is shown.
        if (slotNumber >= 0)
        {
            boxTypeReceived = boxManager.GetBoxType(slotNumber);
            BoxTextures boxInfo = garageHomeInterface.GetBoxInfo(boxManager.GetBoxType(slotNumber));
            prizeReceived = prizeManager.GeneratePrize(boxManager.GetBoxType(slotNumber), boxManager.GetBoxTire(slotNumber));
            boxTitle.text = TextLoaderManager.GetText(boxInfo.boxName.ToString()) + " " + TextLoaderManager.GetText(TextIds.Crate.ToString());
            boxTierText.text = "T" + boxManager.GetBoxTire(slotNumber);
            boxImage.sprite = boxInfo.openSprite;
            totalPrizes = prizeReceived.Count;
            SavePrize();
            ShowAPrize();
            boxManager.OpenBox(slotNumber);
        }
        else
        {
            BoxTextures boxInfo = garageHomeInterface.GetBoxInfo((BoxType)GameStatus.ReceivedBox);
            // Subscription boxes show no title or tier text.
            if (GameStatus.ReceivedBox == (int)BoxType.MonthlySubscription || GameStatus.ReceivedBox == (int)BoxType.WeeklySubscription)
            {
                boxTitle.text = string.Empty;
                boxTierText.text = string.Empty;
            }
            else
            {
                boxTitle.text = TextLoaderManager.GetText(boxInfo.boxName.ToString()) + " " + TextLoaderManager.GetText(TextIds.Crate.ToString());
                boxTierText.text = "T" + GameStatus.CurrentTier;
            }
            boxImage.sprite = boxInfo.openSprite;
            boxTypeReceived = (BoxType)GameStatus.ReceivedBox;
            prizeReceived = prizeManager.GeneratePrize((BoxType)GameStatus.ReceivedBox, GameStatus.CurrentTier);
            totalPrizes = prizeReceived.Count;
            SavePrize();
            ShowAPrize();
        }
        // Clears both box sources and saves, so the same box is not opened again.
        GameStatus.ReceivedBox = -1;
        boxManager.BoxClicked = -1;
        GameStatus.SaveGameStatus();
    }

    private void EnableDisableObjects(GameObject[] objs, bool state)
    {
        for (int i = 0; i < objs.Length; i++)
        {
            objs[i].SetActive(state);
        }
    }

    public override void PerformClickActionsPopup(GameObject button)
    {
        base.PerformClickActionsPopup(button);
        if (button.name == "GetPrizeButton")
        {
            SoundLoader.AddFxSound(SoundNames.ButtonGenericTap);
            // With prizes left, shows the next and replays the reveal animation; after the last,
            // moves on to LoadPopups.
            if (prizeReceived.Count > 0)
            {
                ShowAPrize();
                prizeAnimator.SetTrigger("ShowPrize");
            }
            else
            {
                LoadPopups();
            }
        }
    }

    private void SavePrize()
    {
        for (int i = 0; i < prizeReceived.Count; i++)
        {
            if (prizeReceived[i].type == PrizeType.Dollars)
            {
                GameStatus.TotalDollars += prizeReceived[i].value;
            }
            else if (prizeReceived[i].type == PrizeType.Coins)
            {
                GameStatus.TotalCoins += prizeReceived[i].value;
            }
            else if (prizeReceived[i].type == PrizeType.Regular || prizeReceived[i].type == PrizeType.Rare || prizeReceived[i].type == PrizeType.Legendary)
            {
                // A car with no dealer entry gets one: its blueprint total minus this prize,
                // floored at 0. A 10-blueprint car receiving 3 starts at 7 remaining.
                DealerCar dealerCar = GetDealerCar(prizeReceived[i].name);
                if (dealerCar == null)
                {
                    int remainingBlueprints = GameStatus.GetCarBlueprintsFromXML(prizeReceived[i].name) - prizeReceived[i].value;
                    if (remainingBlueprints < 0)
                    {
                        remainingBlueprints = 0;
                    }
                    localDealerCars.Add(new DealerCar(prizeReceived[i].name, remainingBlueprints));
                }
                else
                {
                    // An existing entry is reduced and floored at 0: 2 remaining minus 5 gives 0.
                    SetDealerCarBlueprints(dealerCar.carName, prizeReceived[i].value);
                }
            }
        }
        GameStatus.DealerCars = localDealerCars;
        GameStatus.SaveGameStatus();
    }

    /// <summary>
    /// Updates every entry with the name, not just the first, using a culture-sensitive,
    /// case-sensitive compare.
    /// </summary>
    private void SetDealerCarBlueprints(string carName, int val)
    {
        for (int i = 0; i < localDealerCars.Count; i++)
        {
            if (string.Compare(localDealerCars[i].carName, carName) == 0)
            {
                localDealerCars[i].remainingBlueprints = Mathf.Max(0, localDealerCars[i].remainingBlueprints - val);
            }
        }
    }

    /// <summary>
    /// Returns the first entry whose name matches, or null if none does.
    /// </summary>
    private DealerCar GetDealerCar(string carName)
    {
        for (int i = 0; i < localDealerCars.Count; i++)
        {
            if (string.Compare(localDealerCars[i].carName, carName) == 0)
            {
                return localDealerCars[i];
            }
        }
        return null;
    }

    private void ShowAPrize()
    {
        // Plays the sound mapped to the current prize's type before the view switches.
        SoundLoader.AddFxSound(prizeSound.First((PrizeSound cond) => cond.type == prizeReceived[0].type).soundName);
        if (prizeReceived[0].type == PrizeType.Dollars || prizeReceived[0].type == PrizeType.Coins)
        {
            blueprintsStatsText.text = string.Empty;
            blueprintsprizeHolder.gameObject.SetActive(false);
            EnableDisableObjects(prizeBlueprintObjects, false);
            prizeCashImage.gameObject.SetActive(true);
            EnableDisableObjects(prizeCashObjects, true);
            if (prizeReceived[0].type == PrizeType.Dollars)
            {
                prizeCashImage.sprite = dollarIconSprite;
            }
            else
            {
                prizeCashImage.sprite = coinsIconSprite;
            }
            prizeCashValue.text = prizeReceived[0].value.ToString("N0");
        }
        else
        {
            // Because every prize was credited in SavePrize first, these stats already include all
            // blueprints from this box, even ones for the same car that are shown later.
            WriteBlueprintsStats();
            blueprintsprizeHolder.gameObject.SetActive(true);
            EnableDisableObjects(prizeBlueprintObjects, true);
            ColorBluprintsLine(prizeReceived[0].type);
            prizeCashImage.gameObject.SetActive(false);
            EnableDisableObjects(prizeCashObjects, false);
            prizeBlueprintBG.color = blueprintsColor.First((BlueprintsColor cond) => cond.type == prizeReceived[0].type).color;
            // Loads the sprite from Resources at "CarBlueprints/<car name>" and shows an
            // instantiated copy.
            prizeBlueprintImage.sprite = Object.Instantiate((Sprite)Resources.Load("CarBlueprints/" + prizeReceived[0].name, typeof(Sprite)));
            // Reads the saved dealer list. Zero remaining blueprints means the car is fully
            // collected, which triggers the achievements for its type.
            DealerCar dealerCar = GameStatus.GetDealerCar(prizeReceived[0].name);
            if (dealerCar.remainingBlueprints == 0)
            {
                if (prizeReceived[0].type == PrizeType.Regular)
                {
                    CheckForAchievements(CarTypes.Regular);
                }
                else if (prizeReceived[0].type == PrizeType.Rare)
                {
                    CheckForAchievements(CarTypes.Rare);
                }
                else if (prizeReceived[0].type == PrizeType.Legendary)
                {
                    CheckForAchievements(CarTypes.Legendary);
                }
            }
            prizeValue.text = "x" + prizeReceived[0].value;
        }
        // Progress counts shown prizes: with 3 in total, the first reveal leaves 2 and writes
        // "1/3".
        prizeReceived.RemoveAt(0);
        numberOfPrizeRemains.text = (totalPrizes - prizeReceived.Count) + "/" + totalPrizes;
    }

    private void CheckForAchievements(CarTypes type)
    {
        if (type == CarTypes.Regular)
        {
            // A regular car submits one achievement. Rare and Legendary cars each submit one, plus
            // a second when CarTypeDealerUnlocked returns true for that type.
            GameManager.Instance.AchievementsManager.SumbitAchievement(AchievementName.achievement_first_of_many);
        }
        else if (type == CarTypes.Rare)
        {
            GameManager.Instance.AchievementsManager.SumbitAchievement(AchievementName.achievement_car_fanatic);
            if (GameStatus.CarTypeDealerUnlocked(CarTypes.Rare))
            {
                GameManager.Instance.AchievementsManager.SumbitAchievement(AchievementName.achievement_car_collector);
            }
        }
        else if (type == CarTypes.Legendary)
        {
            GameManager.Instance.AchievementsManager.SumbitAchievement(AchievementName.achievement_car_enthusiast);
            if (GameStatus.CarTypeDealerUnlocked(CarTypes.Legendary))
            {
                GameManager.Instance.AchievementsManager.SumbitAchievement(AchievementName.achievement_ultimate_collector);
            }
        }
    }

    private void ColorBluprintsLine(PrizeType _type)
    {
        for (int i = 0; i < prizeBlueprintObjects.Length; i++)
        {
            // Every line object gets the color mapped to the prize type.
            prizeBlueprintObjects[i].GetComponent<Image>().color = blueprintsColor.First((BlueprintsColor cond) => cond.type == _type).color;
        }
    }

    private void WriteBlueprintsStats()
    {
        DealerCar dealerCar = GetDealerCar(prizeReceived[0].name);
        int carBlueprintsFromXML = GameStatus.GetCarBlueprintsFromXML(prizeReceived[0].name);
        // Collected = total - remaining: 10 in total with 7 remaining shows "3/10". The entry
        // exists because SavePrize adds it.
        int collectedBlueprints = carBlueprintsFromXML - dealerCar.remainingBlueprints;
        blueprintsStatsText.text = collectedBlueprints + "/" + carBlueprintsFromXML;
    }

    public override void EnablePopup()
    {
        base.EnablePopup();
        // Replays the reveal each time the popup is re-enabled.
        prizeAnimator.SetTrigger("ShowPrize");
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
    }

    private void LoadPopups()
    {
        // The blueprints tutorial takes priority. Next, an Ultimate box opens the tier-2 buy-car
        // tutorial and records it as seen. Only when neither applies does the popup close itself.
        if (!GameStatus.TutorialWasSeen(TutorialTypes.TutorialBlueprintsPopup))
        {
            AssetsLoader.Load(PopupNames.TutorialBlueprintsPopup.ToString());
        }
        else if (boxTypeReceived == BoxType.Ultimate && !GameStatus.TutorialWasSeen(TutorialTypes.TutorialBuyCarTier2))
        {
            AssetsLoader.Load(PopupNames.TutorialBuyCarTier2Popup.ToString());
            GameStatus.AddTutorialSequence(TutorialTypes.TutorialBuyCarTier2);
            GameStatus.SaveGameStatus();
        }
        else
        {
            ClosePopup(autoDestroy : true);
        }
    }

    /// <summary>
    /// Left empty so the back button cannot dismiss the popup mid-reveal.
    /// </summary>
    public override void BackButtonPresssed()
    {
    }
}
