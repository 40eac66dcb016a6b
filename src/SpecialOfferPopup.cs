/*
 * Shows the current special offer, a car plus a dollar amount for a coin price, and carries out
 * the purchase. Start reads the offer properties for the tier stored in
 * GameStatus.SpecialOfferInfo, then fills the car image, values, discount and last-chance marker.
 * A successful buy does several steps in order: it takes the coins, adds the dollars, adds the car
 * and its dealer record, submits achievements, closes the offer and saves. It then opens the
 * buy-car popup. With too few coins the coin shop opens instead.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class SpecialOfferPopup : GenericPopup
{
    #region DECLARATIONS    

    public Text limitedOfferText;
    public Image carImage;
    public Text dollarsValueText;
    public Text coinsPriceText;
    public Text saleText;
    public GameObject lastChanceObject;

    private SpecialOfferProperties specialOfferProperties;
    /// <summary>
    /// Set in BuyOffer before BuySelectedCar and CheckForAchievements run; both of them read it.
    /// </summary>
    private CarsXMLColumns selectedCar;

    #endregion


    #region START UP

    public override void Start()
    {
        base.Start();

        limitedOfferText.text = TextLoaderManager.GetText(TextIds.LimitedOffer.ToString())  + "!";

        //Get the special offer properties
        specialOfferProperties = Singleton<GameManager>.Instance.SpecialOfferManager.GetSpecialOfferProperties(GameStatus.SpecialOfferInfo.tier);

        SetPopupOffer();
    }

    /// <summary>
    /// Loads the car image
    /// </summary>
    void SetPopupOffer()
    {
        // Loads the sprite from the Resources path "CarBlueprints/" followed by the car name, then
        // uses an instantiated copy of it.
        carImage.sprite = Instantiate(Resources.Load<Sprite>("CarBlueprints/" + specialOfferProperties.content.carName));
        dollarsValueText.text = specialOfferProperties.content.dollars.ToString("N0");
        coinsPriceText.text = specialOfferProperties.price.ToString("N0");
        // A sale of 30 shows "30%" above "OFF" on a second line.
        saleText.text = specialOfferProperties.sale + "%\nOFF";

        if (GameStatus.SpecialOfferInfo.state == SpecialOfferState.LastChance)
            lastChanceObject.SetActive(true);
        else
            lastChanceObject.SetActive(false);
    }

    void BuyOffer()
    {
        if (GameStatus.TotalCoins >= specialOfferProperties.price)
        {
            // First throws InvalidOperationException if no car has this name. This happens before
            // any coins are taken.
            selectedCar = GameStatus.CarInfo.First(cond => cond.CarName == specialOfferProperties.content.carName);

            GameStatus.TotalCoins -= specialOfferProperties.price;
            Singleton<GameManager>.Instance.Analytics.NewDesignEvent("CoinsSpend:SpecialOffer");

            GameStatus.TotalDollars += specialOfferProperties.content.dollars;

            // BuySelectedCar runs before CheckForAchievements, and the offer is closed before the
            // final save.
            BuySelectedCar();
            CheckForAchievements();

            Singleton<GameManager>.Instance.SpecialOfferManager.CloseSpecialOffer();
            GameStatus.SaveGameStatus();

            //Success analytics
            Singleton<GameManager>.Instance.Analytics.NewDesignEvent("Special Offer:" + specialOfferProperties.content.carName + ":Success:Tier", GameStatus.SpecialOfferInfo.tier);

            AssetsLoader.Load(PopupNames.BuyCarPopup.ToString(), AssetsLoader.currentInterface.GetComponent<GenericInterfaceController>());
        }
        else
            AssetsLoader.Load(PopupNames.CoinsShopPopup.ToString(), (GenericInterfaceController)null);
    }

    /// <summary>
    /// Submits the achievement for the car's type. For Rare and Legendary it also submits a
    /// collector achievement when CarTypeDealerUnlocked returns true for that type. Any other type
    /// submits nothing.
    /// </summary>
    void CheckForAchievements()
    {
        if (selectedCar.Type == CarTypes.Regular)
            Singleton<GameManager>.Instance.AchievementsManager.SumbitAchievement(AchievementName.achievement_first_of_many);
        else if (selectedCar.Type == CarTypes.Rare)
        {
            Singleton<GameManager>.Instance.AchievementsManager.SumbitAchievement(AchievementName.achievement_car_fanatic);

            if (GameStatus.CarTypeDealerUnlocked(CarTypes.Rare))
                Singleton<GameManager>.Instance.AchievementsManager.SumbitAchievement(AchievementName.achievement_car_collector);
        }
        else if (selectedCar.Type == CarTypes.Legendary)
        {
            Singleton<GameManager>.Instance.AchievementsManager.SumbitAchievement(AchievementName.achievement_car_enthusiast);
            if (GameStatus.CarTypeDealerUnlocked(CarTypes.Legendary))
                Singleton<GameManager>.Instance.AchievementsManager.SumbitAchievement(AchievementName.achievement_ultimate_collector);
        }
    }

    /// <summary>
    /// ChangeCar switches the garage to the car. The method then reads the body colour, the colour
    /// of the first rims and clips renderers, and the name of the first left wheel child on the
    /// first axis. These are packed into an UpgradeVisual that is stored with the new MyCar.
    /// </summary>
    void BuySelectedCar()
    {
        //Add the car to my cars
        List<MyCar> myCars = GameStatus.MyCars;

        CarSettings selectedCarSettings = AssetsLoader.currentInterface.GetComponent<TopBar>().garageManager.ChangeCar(GameStatus.SpecialOfferInfo.tier, selectedCar.CarName);

        Color bodyColor = selectedCarSettings.carVisual.bodyRenderer.material.GetColor("_Color");
        // Needs at least one rims renderer, one clips renderer and one axis, because it reads
        // index 0 of each.
        Color rimsColor = selectedCarSettings.carVisual.rimsRenderer[0].material.GetColor("_Color");
        Color clipsColor = selectedCarSettings.carVisual.clipsRenderer[0].material.GetColor("_Color");

        UpgradeVisual upgradeVisual = new UpgradeVisual(
            new CustomColor(bodyColor.r, bodyColor.g, bodyColor.b, bodyColor.a),
            new CustomColor(rimsColor.r, rimsColor.g, rimsColor.b, rimsColor.a),
            new CustomColor(clipsColor.r, clipsColor.g, clipsColor.b, clipsColor.a),
            selectedCarSettings.axis[0].left.GetChild(0).gameObject.name);

        MyCar carToAdd = new MyCar(selectedCar.CarName, selectedCar.Tier, upgradeVisual, selectedCar.manual);
        // The purist achievement is submitted for a manual gearbox even if the car turns out to be
        // owned already.
        if (carToAdd.manualGearbox)
            Singleton<GameManager>.Instance.AchievementsManager.SumbitAchievement(AchievementName.achievement_purist);

        // Contains uses MyCar's Equals. If a matching car is already in the list, nothing is
        // added, selected or saved here.
        if (!myCars.Contains(carToAdd))
        {
            myCars.Add(carToAdd);
            GameStatus.MyCars = myCars;
            GameStatus.SelectedCar = carToAdd.carName;

            // With no dealer record, one is created with 0 blueprints and marked bought; an
            // existing record is set to the same values.
            DealerCar selectedDealerCar = GameStatus.GetDealerCar(selectedCar.CarName);
            if (selectedDealerCar == null)
            {
                selectedDealerCar = new DealerCar(selectedCar.CarName, 0, true);
                GameStatus.AddDealerCar(selectedDealerCar);
            }
            else
            {
                selectedDealerCar.remainingBlueprints = 0;
                selectedDealerCar.wasBuyied = true;
            }


            

            //SAVE GAME
            GameStatus.SaveGameStatus();
        }
    }

    #endregion


    #region INPUTS

    public override void PerformClickActionsPopup(GameObject button)
    {
        base.PerformClickActionsPopup(button);

        // For a last-chance offer, closing also opens LastChancePopup.
        if (button.name == "CloseButton")
        {
            ClosePopup();

            //Play the "Popup no thanks" if the offer is a "Last Chance"
            if (GameStatus.SpecialOfferInfo.state == SpecialOfferState.LastChance)
                AssetsLoader.Load(PopupNames.LastChancePopup.ToString());
        }

        if (button.name == "BuyNowButton")
            BuyOffer();

        if (button.name == "ShopButton")
            AssetsLoader.Load(PopupNames.CoinsShopPopup.ToString(), (GenericInterfaceController)null);        
    }

    #endregion

}
