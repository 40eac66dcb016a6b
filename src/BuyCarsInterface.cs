/*
 * Runs the car dealer screen, where the player picks a tier, browses the cars of that tier not yet
 * owned, and buys one with dollars or unlocks it with coins. Start builds one tier button per
 * distinct tier, chooses the first tier to show, then calls RefreshCars, which clones a car button
 * per unowned car and selects the first one. UpdateCar then loads that car into the garage view,
 * fills in the blueprint counter and both prices, and highlights its button. Clicks come through
 * PerformClickActions, which dispatches on the button's name. selectedTier, selectedCar,
 * currentCar and the two prices are shared state that the buy paths read later.
 */
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class BuyCarsInterface : GenericInterfaceController
{
    /// <summary>
    /// Links a car type to the colour and sprite used for its button background and blueprint
    /// counter. Lookups use First, so every CarTypes value that can occur needs an entry in
    /// blueprintsColorText or the lookup throws.
    /// </summary>
    [System.Serializable]
    public struct BlueprintsColorText
    {
        public CarTypes type;
        public Color color;
		public Sprite sprite;
    }

    public CarButtonMyCars carButton;
    public TierButtonMyCars tierButton;
    public CarInfoPanel carInfoPanel;
	public Text blueprintsText;
	public Text blueprintsValue;
	public Image blueprintsIcon;
	public BlueprintsColorText[] blueprintsColorText;
	public Text totalDollars;
	public Text totalCoins;               

    [SerializeField]
    private Image buyButtonImage;
    [SerializeField]
    private Image buyNowButtonImage;
    [SerializeField]
    private Sprite buyButtonAvailableSprite;
    [SerializeField]
    private Sprite buyButtonUnavailableSprite;
    [SerializeField]
    private Sprite buyNowButtonAvailableSprite;
    [SerializeField]
    private Text buyText;
    [SerializeField]
    private Image dollarImage;
    [SerializeField]
    private Text buyNowText;
	[SerializeField]
	private GameObject blueprintHolder;
	[SerializeField]
	private GameObject unlockedCarHolder;
    [SerializeField]
    private Text ownedAllCarText; 
    [SerializeField]
    private GameObject manualShiftSymbol;
    [SerializeField]
    private Animator buyButtonAnimator;
    [SerializeField]
    private Animator buyNowButtonAnimator;
    [SerializeField]
    private Text availableText;
    [SerializeField]
    private GameObject specialOfferButton;
    [SerializeField]
    private Text specialOfferPriceText;
    [SerializeField]
    private Text specialOfferSaleText; 
    [SerializeField]
    private GameObject lockImage;

	/// <summary>
	/// Every car from GameStatus.CarInfo, in its original order, which also fixes the order of
	/// tiers and of cars within a tier.
	/// </summary>
	private List<CarsXMLColumns> allCars;
	private List<int> tiers;
	/// <summary>
	/// Unowned cars of selectedTier. Rebuilt by RefreshCars and kept index-aligned with carListObj,
	/// so currentCar indexes both.
	/// </summary>
	private List<CarsXMLColumns> selectedTierCars;
	/// <summary>
	/// Kept in the same order as tiers. CheckCarForNotification indexes both at j - 1.
	/// </summary>
	private List<GameObject> tierListObj = new List<GameObject>();
	/// <summary>
	/// Car buttons cloned by RefreshCars, one per entry of selectedTierCars and in the same order.
	/// </summary>
	private List<GameObject> carListObj = new List<GameObject>();
	private int selectedTier;
	private Transform carsButtonHolder;
	/// <summary>
	/// Car shown in the garage and used by every price and buy path. RefreshCars leaves it
	/// unchanged when the tier has no unowned cars.
	/// </summary>
	private CarsXMLColumns selectedCar;
	private TopBar topBarScript;
	/// <summary>
	/// Both prices are computed in UpdateCar and read by BuyCar and UnlockCar, so they always
	/// belong to the last car passed through UpdateCar.
	/// </summary>
	private int selectedCarPriceDollars;
	private int selectedCarsPriceCoins;
	/// <summary>
	/// Returned by the garage's ChangeCar in UpdateCar. BuySelectedCar reads the displayed car's
	/// colours and part names from it.
	/// </summary>
	private CarSettings carSettings;
	private CarButtonMyCars lastSelectedCarButton;
	private TierButtonMyCars lastSelectedTierButton;
    /// <summary>
    /// Index of selectedCar in selectedTierCars, used by UpdateCar to find the button to highlight.
    /// </summary>
    private int currentCar;
    private int val;
    private ScrollRect scrollRect;
    private float carsButtonHolderWidth;
    /// <summary>
    /// Set by TierButtonClicked only when the tier is actually switched, then consumed in
    /// PerformClickActions to move the tier highlight. It stays false when the subscription popup
    /// opens instead.
    /// </summary>
    private bool selectTier;

    /// <summary>
    /// Set by other screens before this one opens. Start applies tierNeeded once and resets both,
    /// so the next opening starts from the normal tier choice.
    /// </summary>
    public static int tierNeeded;
    public static bool openFromMap = false;

    public override void Start()
    {
		// Cached before base.Start so that UpdateCar can reach the garage manager through the top
		// bar.
		topBarScript = AssetsLoader.currentInterface.GetComponent<TopBar>();

        base.Start();

        allCars = GameStatus.CarInfo;
		// Needs allCars to be assigned first, because GetDistinctTiers reads it.
		tiers = GetDistinctTiers();   
		carsButtonHolder = carButton.transform.parent;
        scrollRect = carsButtonHolder.transform.parent.GetComponent<ScrollRect>();
        
        // One button is cloned from the tierButton template per tier, named "Tier_" plus the tier
        // number. TierButtonClicked parses that name back and Start looks it up with
        // GameObject.Find.
        for (int i = 0; i < tiers.Count; i++)
        {
            var tierBtn = Instantiate(tierButton.gameObject);
			tierListObj.Add(tierBtn);
            tierBtn.transform.SetParent(tierButton.transform.parent, false);
            tierBtn.GetComponent<TierButtonMyCars>().Initialize(tiers[i]);
            tierBtn.name = "Tier_" + tiers[i];

			// Until the buy cars tutorial has been seen, only the first tier's button is usable.
			// Later buttons are made non-interactable and are not activated here.
			if (i > 0 && !GameStatus.TutorialWasSeen(TutorialTypes.TutorialBuyCarsPopup))
            {
				tierBtn.GetComponent<MyButton>().interactable = false;
			}
			else
			{
				tierBtn.SetActive(true);
			}
		}

		// During the tutorial the coin unlock button is disabled and its animation stopped.
		// RefreshCars re-enables them only once the tutorial is seen.
		if (!GameStatus.TutorialWasSeen(TutorialTypes.TutorialBuyCarsPopup))
		{		
			buyNowButtonImage.GetComponent<MyButton>().interactable = false;
            buyNowButtonAnimator.enabled = false;

			AssetsLoader.Load(PopupNames.TutorialSelectCarPopup.ToString(), this);
		}

		// With the default car selected, the screen opens on tier 1. Otherwise it opens on the
		// current tier, except that tier 99 is replaced when subscriptions are hidden or the user
		// lacks one.
		if (GameStatus.SelectedCar == GameStatus.defaultCar)
		{
			selectedTier = 1;
		}
		else
		{			
            selectedTier = GameStatus.CurrentTier;

            if (!GameStatus.showSubscription)
            {
                if (selectedTier == 99)
                {
                    // Tier 99 is mapped to the tier after the last completed championship, capped
                    // at 7. For example, TierCompleteChampionship 3 gives tier 4, while 7 stays 7.
                    if (GameStatus.TierCompleteChampionship < 7)
                    {
                        selectedTier = GameStatus.TierCompleteChampionship + 1;
                    }
                    else
                    {
                        selectedTier = GameStatus.TierCompleteChampionship;
                    }
                }
            }
            else
            {
                if (!GameStatus.UserHaveSubscription)
                {
                    if (selectedTier == 99)
                    {
                        if (GameStatus.TierCompleteChampionship < 7)
                        {
                            selectedTier = GameStatus.TierCompleteChampionship + 1;
                        }
                        else
                        {
                            selectedTier = GameStatus.TierCompleteChampionship;
                        }
                    }
                }
            }   
		}

        // A request from the map overrides the tier chosen above.
        if (openFromMap)
        {
            openFromMap = false;
            selectedTier = tierNeeded;
            tierNeeded = 0;
        }

		// Needs a tier button named for selectedTier. It marks that button as selected before the
		// cars are built.
		lastSelectedTierButton = GameObject.Find("Tier_" + selectedTier).GetComponent<TierButtonMyCars>();
		lastSelectedTierButton.SelectedTier(true, selectedTier);

        availableText.text = TextLoaderManager.GetText(TextIds.Available.ToString());
        ownedAllCarText.text = TextLoaderManager.GetText(TextIds.AllCarsOnwed.ToString());

		// RefreshCars must run before CheckCarForNotification, because the notification pass reads
		// selectedTierCars and carListObj.
		RefreshCars(); 
		CheckCarForNotification();
        CheckIfSpecialOffer();
    }

	/// <summary>
	/// The checks are independent ifs rather than else-ifs, so each test runs for every click. Tier
	/// and car buttons match by name prefix, and the action buttons match by exact name.
	/// </summary>
	public override void PerformClickActions(GameObject button)
	{
		base.PerformClickActions(button);

		if (button.name.Contains("Tier_"))
		{
            SoundLoader.AddFxSound(SoundNames.ButtonGenericTap);

			TierButtonClicked(button.name);

			// The old highlight is removed with the new tier number because selectedTier was
			// already updated by TierButtonClicked.
			if (selectTier)
			{
				selectTier = false;

				if (lastSelectedTierButton != null)
				{
					lastSelectedTierButton.SelectedTier(false, selectedTier);
				}

				lastSelectedTierButton = button.GetComponent<TierButtonMyCars>();
				lastSelectedTierButton.SelectedTier(true, selectedTier);
			}
		}

		if (button.name.Contains("TopCar_"))
		{
            SoundLoader.AddFxSound(SoundNames.ButtonGenericTap);

             CarButtonClicked(button.name);
		}

        if (button.name == "UnlockCar")
        {
            SoundLoader.AddFxSound(SoundNames.ButtonGenericTap);

            UnlockCar();
        }

		if (button.name == "BuyCar")
		{
            SoundLoader.AddFxSound(SoundNames.ButtonGenericTap);

			BuyCar();

			// The tutorial is recorded as seen after any BuyCar click, whether or not the player
			// had enough dollars.
			if (!GameStatus.TutorialWasSeen(TutorialTypes.TutorialBuyCarsPopup))
			{
				GameStatus.AddTutorialSequence(TutorialTypes.TutorialBuyCarsPopup);
				GameStatus.SaveGameStatus(false);			
			}
		}

        if (button.name == "SpecialOfferButton")
        {
            AssetsLoader.Load(PopupNames.SpecialOfferPopup.ToString(), AssetsLoader.currentInterface.GetComponent<GenericInterfaceController>());           
        }
	}
   
    /// <summary>
    /// Dollar purchase: deducts selectedCarPriceDollars and records the car, or opens the dollars
    /// shop if the balance is short. Unlike UnlockCar, it sends no analytics and submits no type
    /// achievements.
    /// </summary>
    private void BuyCar()
    {
		if (GameStatus.TotalDollars >= selectedCarPriceDollars)
        {
            GameStatus.TotalDollars -= selectedCarPriceDollars;
            BuySelectedCar();

            AssetsLoader.Load(PopupNames.BuyCarPopup.ToString(), AssetsLoader.currentInterface.GetComponent<GenericInterfaceController>());
		}
		else
		{
            AssetsLoader.Load(PopupNames.DollarsShopPopup.ToString(), AssetsLoader.currentInterface.GetComponent<GenericInterfaceController>());         
        }
    }

    /// <summary>
    /// Coin purchase of the selected car using selectedCarsPriceCoins as computed in UpdateCar. On
    /// success it deducts the coins, logs the two design events, records the car, then checks the
    /// type achievements. On failure it opens the coins shop.
    /// </summary>
    private void UnlockCar()
    {
        if (GameStatus.TotalCoins >= selectedCarsPriceCoins)
        {
            GameStatus.TotalCoins -= selectedCarsPriceCoins;

            Singleton<GameManager>.Instance.Analytics.NewDesignEvent("CoinsSpend:UnlockCar");
            Singleton<GameManager>.Instance.Analytics.NewDesignEvent("BuyCar:" + selectedCar.CarName);

            BuySelectedCar();
            CheckForAchievements();

            AssetsLoader.Load(PopupNames.BuyCarPopup.ToString(), AssetsLoader.currentInterface.GetComponent<GenericInterfaceController>());

        }
        else
        {
            AssetsLoader.Load(PopupNames.CoinsShopPopup.ToString(), AssetsLoader.currentInterface.GetComponent<GenericInterfaceController>());           
        }
    }

    /// <summary>
    /// Only the selected car's type decides the achievement. Regular cars give one achievement.
    /// Rare and Legendary give one each, plus a second once CarTypeDealerUnlocked reports that type
    /// complete. Exclusive cars give none.
    /// </summary>
    private void CheckForAchievements()
    {
        if (selectedCar.Type == CarTypes.Regular)
        {
            Singleton<GameManager>.Instance.AchievementsManager.SumbitAchievement(AchievementName.achievement_first_of_many);
        }
        else if (selectedCar.Type == CarTypes.Rare)
        {
            Singleton<GameManager>.Instance.AchievementsManager.SumbitAchievement(AchievementName.achievement_car_fanatic);

            if (GameStatus.CarTypeDealerUnlocked(CarTypes.Rare))
            {
                Singleton<GameManager>.Instance.AchievementsManager.SumbitAchievement(AchievementName.achievement_car_collector);
            }
        }
        else if (selectedCar.Type == CarTypes.Legendary)
        {
            Singleton<GameManager>.Instance.AchievementsManager.SumbitAchievement(AchievementName.achievement_car_enthusiast);

            if (GameStatus.CarTypeDealerUnlocked(CarTypes.Legendary))
            {
                Singleton<GameManager>.Instance.AchievementsManager.SumbitAchievement(AchievementName.achievement_ultimate_collector);
            }
        }
    }

	/// <summary>
	/// Builds the owned car record from the car currently displayed in the garage. Its body, first
	/// rim and first clip colours and the name of the first child of the left part of axis 0 become
	/// its UpgradeVisual. For that reason UpdateCar must have set carSettings for selectedCar
	/// first.
	/// </summary>
	private void BuySelectedCar()
	{
		List<MyCar> myCars = GameStatus.MyCars;
		Color bodyColor = carSettings.carVisual.bodyRenderer.material.GetColor("_Color");
		Color rimsColor = carSettings.carVisual.rimsRenderer[0].material.GetColor("_Color");
		Color clipsColor = carSettings.carVisual.clipsRenderer[0].material.GetColor("_Color");
		UpgradeVisual upgrades = new UpgradeVisual(new CustomColor(bodyColor.r, bodyColor.g, bodyColor.b, bodyColor.a), 
			new CustomColor(rimsColor.r, rimsColor.g, rimsColor.b, rimsColor.a),
			new CustomColor(clipsColor.r, clipsColor.g, clipsColor.b, clipsColor.a), carSettings.axis[0].left.GetChild(0).gameObject.name);
		MyCar mycar = new MyCar(selectedCar.CarName, selectedCar.Tier, upgrades, selectedCar.manual);

        if (mycar.manualGearbox)
        {
            Singleton<GameManager>.Instance.AchievementsManager.SumbitAchievement(AchievementName.achievement_purist);
        }

		// Whether the car is already owned is decided by MyCar's equality through List.Contains.
		// Only a new car is added, selected and saved.
		if (!myCars.Contains(mycar))
		{
			myCars.Add(mycar);
			GameStatus.MyCars = myCars;
			GameStatus.SelectedCar = mycar.carName;

			// The dealer record is created or updated to zero remaining blueprints and marked as
			// bought, so blueprint checks later treat the car as complete.
			DealerCar dealerCar = GameStatus.GetDealerCar(selectedCar.CarName);
			if (dealerCar == null)
			{
				dealerCar = new DealerCar(selectedCar.CarName, 0, true);
				GameStatus.AddDealerCar(dealerCar);
			}
			else
			{
				dealerCar.remainingBlueprints = 0;
				dealerCar.wasBuyied = true;
			}

			GameStatus.SaveGameStatus(false);
			currentCar = 0;
		}

        // Buying a tier 99 car sets upgradeNumber to 6 for every upgrade type index from 0 to
        // NumberOfUpgradesTypes - 1, then saves with true.
        if (selectedCar.Tier == 99)
        {
            for (int i = 0; i < GameStatus.NumberOfUpgradesTypes; i++)
            {
                GameStatus.GetOneCarUpgrade((UpgradeType)i).upgradeNumber = 6;
            }
            GameStatus.SaveGameStatus(true);
        }
	}	

	/// <summary>
	/// The car name is taken from the button name that RefreshCars built as "TopCar_" plus the car
	/// name. First throws if no car in allCars matches.
	/// </summary>
	private void CarButtonClicked(string name)
	{
		selectedCar = allCars.First(cond => cond.CarName == name.Split('_')[1]);
   	    currentCar = selectedTierCars.IndexOf(selectedCar);

		DealerCar dealerCar = GameStatus.GetDealerCar(selectedCar.CarName);
		// When the player views a car whose blueprints are complete for the first time, the car is
		// recorded as seen and saved. The badges are then recomputed so its notification clears.
		if (dealerCar != null && dealerCar.remainingBlueprints <= 0 && !GameStatus.HasSeenNotificationAtCar(selectedCar.CarName))
		{
			GameStatus.AddNotificationAtCar(selectedCar.CarName);
			GameStatus.SaveGameStatus(false);
			CheckCarForNotification();
		}

		UpdateCar();
	}

	/// <summary>
	/// Rebuilds the car row for selectedTier and selects its first car.
	/// </summary>
	private void RefreshCars()
	{
		var carButtonWidth = carButton.GetComponent<RectTransform>().rect.width;
		var horizontalLayoutSpacing = carsButtonHolder.GetComponent<HorizontalLayoutGroup>().spacing;
        selectedTierCars = GetSelectedTierCars(selectedTier);

		// Sizes the holder to fit n buttons of width w with spacing s between them, n*w + (n-1)*s.
		// For example, 3 buttons of 200 with spacing 20 give 640. With zero cars the result is -s,
		// but the empty branch below returns.
		carsButtonHolderWidth = carButtonWidth * selectedTierCars.Count + horizontalLayoutSpacing * (selectedTierCars.Count - 1);
		carsButtonHolder.GetComponent<RectTransform>().sizeDelta = new Vector2(carsButtonHolderWidth, carsButtonHolder.GetComponent<RectTransform>().sizeDelta.y);

		carListObj = new List<GameObject>();
		// Only active children are destroyed. An inactive child, such as the carButton template if
		// kept inactive, stays available for cloning.
		for (int k = 0; k < carsButtonHolder.childCount; k++)
		{
			if (carsButtonHolder.GetChild(k).gameObject.activeSelf)
			{
				Destroy(carsButtonHolder.GetChild(k).gameObject);
			}
		}

		// Every car of this tier is owned. The screen shows the all-cars-owned text, greys out and
		// disables both buttons with zero prices, and returns without changing selectedCar.
		if (selectedTierCars.Count < 1)
		{
			blueprintHolder.SetActive(false);
			lockImage.SetActive(false);
			unlockedCarHolder.SetActive(false);
            ownedAllCarText.gameObject.SetActive(true);
			buyButtonImage.GetComponent<MyButton>().interactable = false;
            buyButtonImage.sprite = buyButtonUnavailableSprite;
			buyText.color = new Color(0.7f, 0.7f, 0.7f, 1f);
            buyText.text = TextLoaderManager.GetText(TextIds.Locked.ToString());
            buyText.color = new Color(0.7f, 0.7f, 0.7f, 1f);
            dollarImage.color = new Color(0.7f, 0.7f, 0.7f, 1f);
            totalDollars.color = new Color(0.7f, 0.7f, 0.7f, 1f);
            totalDollars.text = "0";
            buyButtonAnimator.enabled = false;

            buyNowButtonImage.GetComponent<MyButton>().interactable = false;
            buyNowButtonImage.sprite = buyButtonUnavailableSprite;
            buyNowText.text = TextLoaderManager.GetText(TextIds.Buy.ToString());
            buyNowText.color = new Color(0.7f, 0.7f, 0.7f, 1f);
            totalCoins.color = new Color(0.7f, 0.7f, 0.7f, 1f);
            totalCoins.text = "0";
            buyNowButtonAnimator.enabled = false;

            manualShiftSymbol.SetActive(false);
            
            return;
		}
		else
		{
            blueprintHolder.SetActive(true);
            lockImage.SetActive(true);
            unlockedCarHolder.SetActive(false);
            ownedAllCarText.gameObject.SetActive(false);
            buyButtonImage.GetComponent<MyButton>().interactable = true;
            buyButtonImage.sprite = buyButtonAvailableSprite;
            buyText.color = new Color(1f, 1f, 1f, 1f);
            buyText.text = TextLoaderManager.GetText(TextIds.Buy.ToString());
            buyButtonAnimator.enabled = true;
            dollarImage.color = new Color(1f, 1f, 1f, 1f);
            totalDollars.color = new Color(1f, 1f, 1f, 1f);

            // The coin button stays disabled until the tutorial is seen, matching the lock applied
            // in Start.
            if (GameStatus.TutorialWasSeen(TutorialTypes.TutorialBuyCarsPopup))
            {
                buyNowButtonImage.GetComponent<MyButton>().interactable = true;
                buyNowButtonAnimator.enabled = true;
            }

            buyNowButtonImage.sprite = buyNowButtonAvailableSprite;
            buyNowText.text = TextLoaderManager.GetText(TextIds.Buy.ToString());
            buyNowText.color = new Color(1f, 1f, 1f, 1f);
            totalCoins.color = new Color(1f, 1f, 1f, 1f);
        }

		for (int i = 0; i < selectedTierCars.Count; i++)
		{
			GameObject newCarObject = Instantiate(carButton.gameObject);
			carListObj.Add(newCarObject);
			newCarObject.transform.SetParent(carsButtonHolder, false);
			CarButtonMyCars newScript = newCarObject.GetComponent<CarButtonMyCars>();
			newCarObject.name = "TopCar_" + selectedTierCars[i].CarName;
            newScript.ShowNotification(false);
			// Each button's background is coloured by its car type, and its picture is a copy of
			// the sprite loaded from Resources under CarBlueprints with the car's name.
			newScript.carBgImage.color = blueprintsColorText.First(cond => cond.type == selectedTierCars[i].Type).color;
			newScript.carImage.sprite = Instantiate(Resources.Load<Sprite>("CarBlueprints/" + selectedTierCars[i].CarName));
			newCarObject.SetActive(true);
		}

		selectedCar = selectedTierCars[0];

		// The notification check for the first car matches the one in CarButtonClicked, so a car
		// selected automatically is also marked as seen.
		DealerCar dealerCarAux = GameStatus.GetDealerCar(selectedCar.CarName);
		if (dealerCarAux != null && dealerCarAux.remainingBlueprints <= 0 && !GameStatus.HasSeenNotificationAtCar(selectedCar.CarName))
		{
			GameStatus.AddNotificationAtCar(selectedCar.CarName);
			GameStatus.SaveGameStatus(false);
			CheckCarForNotification();
		}

		UpdateCar();
    }

	/// <summary>
	/// The dollar button unlocks when the dealer record has no blueprints left, when the car needs
	/// no parts, or when the tier is 99. In that case the blueprint panel and lock are swapped for
	/// the unlocked panel. Otherwise the button is greyed out, labelled as locked and shows the
	/// blueprint panel.
	/// </summary>
	private void CheckIfBuyButtonIsActive()
	{
		DealerCar dealerCar = GameStatus.GetDealerCar(selectedCar.CarName);
		if ((dealerCar != null && dealerCar.remainingBlueprints <= 0) || selectedCar.NrOfParts == 0 || selectedTier == 99)
		{
			buyButtonImage.GetComponent<MyButton>().interactable = true;
			buyButtonImage.sprite = buyButtonAvailableSprite;
	        buyText.color = new Color(1f, 1f, 1f, 1f);
            buyText.text = TextLoaderManager.GetText(TextIds.Buy.ToString());
	        buyButtonAnimator.enabled = true;
	        dollarImage.color = new Color(1f, 1f, 1f, 1f);
	        totalDollars.color = new Color(1f, 1f, 1f, 1f);
			blueprintHolder.SetActive(false);		
			lockImage.SetActive(false);
			unlockedCarHolder.SetActive(true);
		}		
		else
		{
			buyButtonImage.GetComponent<MyButton>().interactable = false;
			buyButtonImage.sprite = buyButtonUnavailableSprite;
            buyText.text = TextLoaderManager.GetText(TextIds.Locked.ToString());
			buyButtonAnimator.enabled = false;
			buyText.color = new Color(0.7f, 0.7f, 0.7f, 1f);
			dollarImage.color = new Color(0.7f, 0.7f, 0.7f, 1f);
		    totalDollars.color = new Color(0.7f, 0.7f, 0.7f, 1f);
			blueprintHolder.SetActive(true);
			lockImage.SetActive(true);
			unlockedCarHolder.SetActive(false);
		}	
    }

	/// <summary>
	/// Applies selectedCar to the screen: button state, special offer, garage model, info panel,
	/// prices and highlight. currentCar must already index selectedCar in carListObj.
	/// </summary>
	private void UpdateCar()
	{     
		CheckIfBuyButtonIsActive();
        CheckIfSpecialOffer();

        carSettings = topBarScript.garageManager.ChangeCar(selectedTier, selectedCar.CarName);
        manualShiftSymbol.SetActive(selectedCar.manual);
		carInfoPanel.SetCarProperties();

        selectedCarPriceDollars = selectedCar.CarPrice;
        if (selectedCarPriceDollars > 0)
        {
            totalDollars.text = selectedCarPriceDollars.ToString("N0");           
        }
        else
        {
            totalDollars.text = TextLoaderManager.GetText(TextIds.Free.ToString());           
        }

		DealerCar dealerCar = GameStatus.GetDealerCar(selectedCar.CarName);
		// Blueprints owned is the car's part count minus what the dealer record still lacks, or 0
		// when there is no record. For example, 10 parts with 4 remaining gives 6, shown as 6/10.
		int myBlueprints = dealerCar == null ? 0 : selectedCar.NrOfParts - dealerCar.remainingBlueprints;

		BlueprintsColorText BpTypeColor = blueprintsColorText.First(cond => cond.type == selectedCar.Type);
		blueprintsValue.text = GeneralFunctions.ColoredText(myBlueprints, BpTypeColor.color) + "/" + selectedCar.NrOfParts;
		blueprintsText.color = BpTypeColor.color;
		blueprintsIcon.sprite = BpTypeColor.sprite;

		switch (selectedCar.Type)
		{
		case CarTypes.Regular:
            blueprintsText.text = TextLoaderManager.GetText(TextIds.Common.ToString()) + " " + TextLoaderManager.GetText(TextIds.Blueprints.ToString());
			// The coin price is the dollar price converted to coins plus the type's coin value of
			// the missing blueprints. For example, the car above adds the Regular conversion of 4
			// blueprints.
			selectedCarsPriceCoins = Converter.ConvertDollarsToCoins(selectedCar.CarPrice) + Converter.ConvertBlueprintsRegularToCoin(selectedCar.NrOfParts - myBlueprints);
			break;
		case CarTypes.Rare:
            blueprintsText.text = TextLoaderManager.GetText(TextIds.Rare.ToString()) + " " + TextLoaderManager.GetText(TextIds.Blueprints.ToString());
			selectedCarsPriceCoins = Converter.ConvertDollarsToCoins(selectedCar.CarPrice) + Converter.ConvertBlueprintsRareToCoin(selectedCar.NrOfParts - myBlueprints);
			break;
		case CarTypes.Legendary:
            blueprintsText.text = TextLoaderManager.GetText(TextIds.Legendary.ToString()) + " " + TextLoaderManager.GetText(TextIds.Blueprints.ToString());
			selectedCarsPriceCoins = Converter.ConvertDollarsToCoins(selectedCar.CarPrice) + Converter.ConvertBlueprintsLegendaryToCoin(selectedCar.NrOfParts - myBlueprints);
			break;
		case CarTypes.Exclusive:
			// Exclusive cars cost no coins, so the coin label shows the free text.
			selectedCarsPriceCoins = 0;
			break;
		}

		if (selectedCarsPriceCoins > 0)
		{
			totalCoins.text = selectedCarsPriceCoins.ToString("N0");
		}
		else
		{
            totalCoins.text = TextLoaderManager.GetText(TextIds.Free.ToString());
		}

		// The previous button is unhighlighted before the button at currentCar is highlighted.
		// Both calls pass the new car's type.
		if (lastSelectedCarButton != null)
		{
			lastSelectedCarButton.SelectedCar(false, selectedCar.Type);
		}

		lastSelectedCarButton = carListObj[currentCar].GetComponent<CarButtonMyCars>();
		lastSelectedCarButton.SelectedCar(true, selectedCar.Type);	
	}

    /// <summary>
    /// While a special offer is in progress and targets the displayed car, both buy buttons are
    /// hidden in favour of the offer button. For example, a sale of 30 shows "30%" and "OFF" on two
    /// lines. In every other case the buy buttons return and the offer button hides.
    /// </summary>
    private void CheckIfSpecialOffer()
    {
        if (GameStatus.SpecialOfferInfo.state != SpecialOfferState.InProgress)
        {
            buyButtonImage.gameObject.SetActive(true);
            buyNowButtonImage.gameObject.SetActive(true);
            specialOfferButton.SetActive(false);
            return;
        }
        
        SpecialOfferProperties props = Singleton<GameManager>.Instance.SpecialOfferManager.GetSpecialOfferProperties(GameStatus.SpecialOfferInfo.tier);

        if (selectedCar != null && props.content.carName == selectedCar.CarName)
        {
            buyButtonImage.gameObject.SetActive(false);
            buyNowButtonImage.gameObject.SetActive(false);
            specialOfferButton.SetActive(true);
            specialOfferPriceText.text = props.price.ToString("N0");
            specialOfferSaleText.text = props.sale.ToString("N0") + "%\nOFF";
        }
        else
        {
            buyButtonImage.gameObject.SetActive(true);
            buyNowButtonImage.gameObject.SetActive(true);
            specialOfferButton.SetActive(false);
        }
    }
 
	/// <summary>
	/// Parses the tier from a button name such as "Tier_4". Tier 99 without a subscription opens
	/// the subscription popup and leaves the current tier and highlight unchanged.
	/// </summary>
	private void TierButtonClicked(string name)	
	{
		int tier = int.Parse(name.Split('_')[1]);

        if (!GameStatus.UserHaveSubscription && tier == 99)
        {
            AssetsLoader.Load(PopupNames.SubscriptionPopup.ToString(), AssetsLoader.currentInterface.GetComponent<GenericInterfaceController>());  
        }
		else
		{
			selectTier = true;
			selectedTier = tier;
            // Resetting currentCar keeps it in range, because RefreshCars selects the first car of
            // the new tier.
            currentCar = 0;

    		RefreshCars();
			CheckCarForNotification();
		}
	}

	/// <summary>
	/// Collects each tier once, in order of first appearance in allCars. Tier 99 is left out unless
	/// subscriptions are shown.
	/// </summary>
	private List<int> GetDistinctTiers()
	{
		List<int> toReturn = new List<int>();

		for (int i = 0; i < allCars.Count; i++)
		{
			if (!toReturn.Contains(allCars[i].Tier))
			{
                if (!GameStatus.showSubscription)
                {
                    if (allCars[i].Tier != 99)
                    {
                        toReturn.Add(allCars[i].Tier);
                    }
                }
                else
                {
                    toReturn.Add(allCars[i].Tier);
                }
			}
		}

		return toReturn;
	}

	/// <summary>
	/// Keeps only the tier's cars that the player does not own, in allCars order. The result can be
	/// empty.
	/// </summary>
	private List<CarsXMLColumns> GetSelectedTierCars(int tier)
	{
		List<CarsXMLColumns> tierCars = allCars.Where(cond => cond.Tier == tier).ToList();
		List<CarsXMLColumns> notOwnedCars = new List<CarsXMLColumns>();

		for (int i = 0; i < tierCars.Count; i++)
		{
			if (!GameStatus.IHaveThisCar(tierCars[i].CarName))
			{
				notOwnedCars.Add(tierCars[i]);
			}
		}
		return notOwnedCars;
	}   

    public override void ListenForInterfaceWasLoadedEvent()
    {

    }

    /// <summary>
    /// Popups such as the purchase and shop popups can change blueprints, ownership or the offer
    /// state, so badges and the offer button are recomputed when one closes.
    /// </summary>
    public override void PopupWasClosed(string name)
    {
        base.PopupWasClosed(name);

        CheckCarForNotification();
        CheckIfSpecialOffer();
    }

	private void CheckCarForNotification()
	{
		// Each tier button is checked with the cars of its own tier, tier 99 included.
		for (int j = 1; j <= tiers.Count; j++)
		{
		    List<CarsXMLColumns> tierCars = GetSelectedTierCars(tiers[j - 1]);

			tierListObj[j - 1].GetComponent<TierButtonMyCars>().ShowNotification(false);

		    for (int i = 0; i < tierCars.Count; i++)
		    {
                DealerCar dealerCar = GameStatus.GetDealerCar(tierCars[i].CarName);
				if (dealerCar != null && dealerCar.remainingBlueprints <= 0 && !GameStatus.HasSeenNotificationAtCar(tierCars[i].CarName))
                {
                    tierListObj[j - 1].GetComponent<TierButtonMyCars>().ShowNotification(true);
                }
		    }
		}

		// While the tutorial is unseen every car button shows a badge. Otherwise a button shows
		// one only when its car's blueprints are complete and it has not been viewed yet.
		for (int i = 0; i < selectedTierCars.Count; i++)
		{
            if (!GameStatus.TutorialWasSeen(TutorialTypes.TutorialBuyCarsPopup))
            {
                carListObj[i].GetComponent<CarButtonMyCars>().ShowNotification(true);
            }
            else
            {
                carListObj[i].GetComponent<CarButtonMyCars>().ShowNotification(false);
            }

			DealerCar dealerCarAux = GameStatus.GetDealerCar(selectedTierCars[i].CarName);
			if (dealerCarAux != null && dealerCarAux.remainingBlueprints <= 0 && !GameStatus.HasSeenNotificationAtCar(selectedTierCars[i].CarName))
			{
				carListObj[i].GetComponent<CarButtonMyCars>().ShowNotification(true);
			}
		}
	}   

	public override void OnDestroy()
	{
	    base.OnDestroy();
	}   
}
