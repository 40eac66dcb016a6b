/*
 * Lists the player's owned cars grouped by tier and lets them choose one to drive. Start builds
 * one tier button per distinct tier, resolves the saved tier and car, and calls RefreshCars, which
 * rebuilds the car buttons for the current tier. UpdateCar then shows the chosen car in the
 * garage, fills the info panel and moves the highlight. Click handling parses the tier or car from
 * the button name ("Tier_<n>" or "TopCar_<carName>"), so the names given when buttons are built
 * are what links buttons to data. "SelectCar" stores the choice, saves and returns to the garage
 * home.
 */
using UnityEngine.UI;
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

public class MyCarsInterface : GenericInterfaceController {

	/// <summary>
	/// Pairs a car type with the background tint of its car buttons; RefreshCars takes the first
	/// entry whose type matches, so every car type that can appear needs an entry.
	/// </summary>
	[System.Serializable]
	public struct BgColor
	{
		public CarTypes type;
		public Color color;
	}

	/// <summary>
	/// The first RefreshCars keeps the saved car selected; every later call selects the first car
	/// of the tier.
	/// </summary>
	private bool firstRun = true;
	private TopBar topBarScript;

	public BgColor[] bgColor;

	public CarButtonMyCars carButton;
	public TierButtonMyCars tierButton;
	public CarInfoPanel carInfoPanel;
	private Transform carsButtonHolder;
	public GameObject manualGearbox;

	private List<MyCar> myCars;
	private List<int> myCarTiers;
	private List<MyCar> selectedTierCars;
	private int selectedTier;
	private MyCar selectedCar;

	private CarButtonMyCars lastSelectedCarButton;
	private TierButtonMyCars lastSelectedTierButton;

	/// <summary>
	/// Index into selectedTierCars and, because buttons are built in the same order, into
	/// carListObj; UpdateCar highlights the button at this index.
	/// </summary>
	private int currentCar;
	private float carsButtonHolderWidth;
	private ScrollRect scrollRect;

    int val = 0;
    List<CarsXMLColumns> allCars;
    CarsXMLColumns selectedCarForType;
    List<GameObject> tierListObj = new List<GameObject> ();
    List<GameObject> carListObj = new List<GameObject>();

    /// <summary>
    /// Set only when a tier click actually switches tiers, so the highlight does not move when the
    /// subscription popup opens instead.
    /// </summary>
    bool selectTier = false;

    public override void Start()
    {
        topBarScript = AssetsLoader.currentInterface.GetComponent<TopBar>();

		base.Start ();

		allCars = GameStatus.CarInfo;
		carsButtonHolder = carButton.transform.parent;
		myCars = GameStatus.MyCars;
        scrollRect = carsButtonHolder.transform.parent.GetComponent<ScrollRect>();
        
		// Sorted ascending, so the tier buttons are created in tier order.
		myCarTiers = GetDistinctTiers ();

		for (int i = 0; i < myCarTiers.Count; i++) {
			var carTierButtonTemp = Instantiate (tierButton.gameObject);
            tierListObj.Add(carTierButtonTemp);
            carTierButtonTemp.transform.SetParent(tierButton.transform.parent, false);
            carTierButtonTemp.GetComponent<TierButtonMyCars> ().Initialize(myCarTiers[i]);
			carTierButtonTemp.name = "Tier_" + myCarTiers[i].ToString();
			carTierButtonTemp.SetActive (true);
		}
       
        selectedTier = GameStatus.CurrentTier;

        // Tier 99 is the premium tier. Without subscriptions shown, or without a subscription, a
        // saved current tier of 99 falls back to tier 1 and its first car, as the garage home
        // does, so tier 1 must have a button.
        if (!GameStatus.showSubscription)
        {
            if(selectedTier == 99)
            {
                selectedTier = 1;
                GameStatus.SelectedCar = GameStatus.MyCars.FirstOrDefault(cond => cond.tier == 1).carName;
            }
        }
        else
        {
            if (!GameStatus.UserHaveSubscription)
            {
                if (selectedTier == 99)
                {
                    selectedTier = 1;
                    GameStatus.SelectedCar = GameStatus.MyCars.FirstOrDefault(cond => cond.tier == 1).carName;
                }
            }
        }

        // The saved car must belong to the resolved tier, otherwise First throws; currentCar is
        // its position in that tier's list.
        selectedTierCars = GetSelectedTierCars (selectedTier);
		selectedCar = selectedTierCars.First (cond => cond.carName == GameStatus.SelectedCar);
		currentCar = selectedTierCars.IndexOf (selectedCar);

		// Finds the button by the "Tier_<n>" name set above, so the resolved tier must be one of
		// the listed tiers.
		lastSelectedTierButton = GameObject.Find ("Tier_" + selectedTier.ToString()).GetComponent<TierButtonMyCars>();
		lastSelectedTierButton.SelectedTier (true, selectedTier);

		RefreshCars ();

	}

    public override void PerformClickActions(GameObject button)
    {
        base.PerformClickActions(button);

		// Car names must not contain '_', because CarButtonClicked keeps only the text after the
		// first underscore.
		if (button.name.Contains ("TopCar_")) {
            SoundLoader.AddFxSound(SoundNames.ButtonGenericTap, false);
            CarButtonClicked (button.name);
        }

		if (button.name.Contains ("Tier_")) {
            SoundLoader.AddFxSound(SoundNames.ButtonGenericTap, false);
            TierButtonClicked (button.name);
            // TierButtonClicked has already updated selectedTier, so the old button is switched
            // off and the tapped one on, both with the new tier value.
            if (selectTier)
            {
                selectTier = false;
                if(lastSelectedTierButton != null)
                {
                    lastSelectedTierButton.SelectedTier(false, selectedTier);
                }
                lastSelectedTierButton = button.GetComponent<TierButtonMyCars>();
                lastSelectedTierButton.SelectedTier (true, selectedTier);
            }
		}
			
		if (button.name == "SelectCar") {
            SoundLoader.AddFxSound(SoundNames.ButtonGenericTap, false);
            GameStatus.SelectedCar = selectedCar.carName;
            GameStatus.SaveGameStatus (false);
            topBarScript.ReverseInterface (MenuInterface.GarageHomeInterface);
		}
	}

	private void TierButtonClicked(string name)
	{
		// Takes the number after the underscore, for example "Tier_3" gives 3.
		int tier = System.Int32.Parse (name.Split(new char[]{ '_' })[1]);

        // Tier 99 without a subscription opens the subscription popup and leaves the current tier,
        // car and highlight unchanged.
        if (!GameStatus.UserHaveSubscription && tier == 99)
        {
            AssetsLoader.Load(PopupNames.SubscriptionPopup.ToString(), AssetsLoader.currentInterface.GetComponent<GenericInterfaceController>());
        }
        else
        {
            selectTier = true;
            selectedTier = tier;
            // Matches RefreshCars, which selects the first car of the tier after the first run.
            currentCar = 0;
            RefreshCars();
        }        
	}

	private void CarButtonClicked(string name)
	{
		// Searches all owned cars by the name after "TopCar_"; the index is then taken in the
		// current tier's list, which holds the tapped button.
		selectedCar = myCars.First (cond => cond.carName == name.Split (new char[]{ '_' })[1]);

		currentCar = selectedTierCars.IndexOf (selectedCar);

        UpdateCar();
	}

	private void RefreshCars()
	{
		selectedTierCars = GetSelectedTierCars ();
		
		// Only active children are destroyed, so an inactive template button under the same holder
		// survives and can be cloned again.
		for (int i = 0; i < carsButtonHolder.childCount; i++) {
			if (carsButtonHolder.GetChild (i).gameObject.activeSelf) {
				Destroy (carsButtonHolder.GetChild (i).gameObject);
			}
		}

		float carButtonWidth = carButton.GetComponent<RectTransform> ().rect.width;
		float spacing = carsButtonHolder.GetComponent<HorizontalLayoutGroup> ().spacing;
		// Sizes the scroll content to fit every button, for example 3 cars of width 200 with
		// spacing 10 give 200*3 + 10*2 = 620.
		carsButtonHolderWidth = carButtonWidth * selectedTierCars.Count + spacing * (selectedTierCars.Count - 1);
		carsButtonHolder.GetComponent<RectTransform> ().sizeDelta = new Vector2 (carsButtonHolderWidth, carsButtonHolder.GetComponent<RectTransform> ().sizeDelta.y);

		// Scrolls back to the left edge for the new list.
		scrollRect.horizontalScrollbar.value = 0;
        carListObj = new List<GameObject>();
		for (int i = 0; i < selectedTierCars.Count; i++)
        {
			var carButtonTemp = Instantiate (carButton.gameObject);
            carListObj.Add(carButtonTemp);
            var carButtonTempScript = carButtonTemp.GetComponent<CarButtonMyCars> ();

			carButtonTemp.transform.SetParent (carsButtonHolder, false);
			carButtonTemp.name = "TopCar_" + selectedTierCars[i].carName;

            carButtonTempScript.ShowNotification(false);

            // The car's type is looked up in the full car table to choose its background tint.
            selectedCarForType = allCars.First (cond1 => cond1.CarName == selectedTierCars [i].carName);
			carButtonTempScript.carBgImage.color = bgColor.First (cond => cond.type == selectedCarForType.Type).color;

			// The blueprint sprite is loaded by car name from "CarBlueprints", so each owned car
			// needs a sprite of the same name there.
			carButtonTempScript.carImage.sprite = Instantiate (Resources.Load<Sprite> ("CarBlueprints/" + selectedTierCars [i].carName));

			carButtonTemp.SetActive (true);
		}

		// Update car based on car selected
		if (selectedTierCars.Count != 0) 
		{
			if(firstRun)
			{
				selectedCar = selectedTierCars.First (cond => cond.carName == GameStatus.SelectedCar);

				firstRun = false;
			}
			else
			{
				selectedCar = selectedTierCars[0];
			}
			// Skipped for an empty tier, where there is no button to highlight.
			UpdateCar();
		}       
    }

    private void UpdateCar()
    {        
        // The garage manager switches the displayed car before the info panel reads its
        // properties.
        topBarScript.garageManager.ChangeCar(selectedTier, selectedCar.carName);
        
        carInfoPanel.SetCarProperties ();

        CarsXMLColumns carsInfoTemp = allCars.First(cond => cond.CarName == selectedCar.carName);
        // Shows the manual gearbox indicator only for cars that have one.
        manualGearbox.SetActive(selectedCar.manualGearbox);

        if (lastSelectedCarButton != null) {
			lastSelectedCarButton.SelectedCar (false, carsInfoTemp.Type);
		}
		    
		// Relies on currentCar being set to the selected car's position before this call.
		lastSelectedCarButton = carListObj[currentCar].GetComponent<CarButtonMyCars>();
		lastSelectedCarButton.SelectedCar (true, carsInfoTemp.Type);

    }

    private List<MyCar> GetSelectedTierCars()
	{
		// Filters by the selectedTier field; the overload below takes the tier as an argument.
		return myCars.Where (cond => cond.tier == selectedTier).ToList();
	}

	/// <summary>
	/// Collects each tier once, keeping cars' order until the final sort, for example tiers 3, 1,
	/// 99, 1 give 1, 3 when subscriptions are hidden and 1, 3, 99 when shown.
	/// </summary>
	private List<int> GetDistinctTiers()
	{
		List<int> tiers = new List<int> ();
        
        for (int i = 0; i < myCars.Count; i++) {

			if(!tiers.Contains(myCars[i].tier))
            {
                if (!GameStatus.showSubscription)
                {
                    if(myCars[i].tier != 99)
                    {
                        tiers.Add(myCars[i].tier);
                    }
                }
                else
                {
                    tiers.Add(myCars[i].tier);
                }               
			}
		}

		return tiers.OrderBy (cond => cond).ToList ();
	}

	private List<MyCar> GetSelectedTierCars(int tier)
	{
		return myCars.Where (cond => cond.tier == tier).ToList();
	}

	public override void ListenForInterfaceWasLoadedEvent ()
	{

	}

	public override void OnDestroy ()
	{
		base.OnDestroy ();


	}

}
