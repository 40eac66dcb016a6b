using System.Linq;
using UnityEngine;
using Xunit;

// Jobs 4 to 8: buy a car, choose it, upgrade, tune, paint and rims; each result is read again
// from the save by a new start.
public class GarageTests : GameTest
{
    static string Power => Object.FindObjectOfType<CarInfoPanel>().powerProperty.valueText.text;

    [Fact]
    public void BuyingACarTakesTheMoneyAndAddsSelectsAndSavesIt()
    {
        StartInGarage(() => Status.TotalDollars = 40000);
        int coins = Status.TotalCoins;
        Type("tap BuyCars", "wait 2", "tap Tier_1", "tap TopCar_MiniCooperS", "tap UnlockCar", "wait 1");
        Assert.Contains("popups: CoinsShopPopup", Type("show"));
        Assert.Equal(coins, Status.TotalCoins);

        Type("tap CloseButton", "wait 1", "tap TopCar_HondaCivicTypeR", "tap BuyCar", "wait 1");
        Assert.Contains("popups: BuyCarPopup", Type("show"));
        Assert.Equal(10000, Status.TotalDollars);
        // The car drives in through the door, then the garage comes back home.
        Assert.Contains("interface: TopBar > GarageHomeInterface", Type("tap CloseButton", "wait 5", "show"));

        StartGame();
        Assert.Equal(10000, Status.TotalDollars);
        Assert.Contains(Status.MyCars, car => car.carName == "HondaCivicTypeR");
        Assert.Equal("HondaCivicTypeR", Status.SelectedCar);
        Assert.True(Status.GetDealerCar("HondaCivicTypeR").wasBuyied);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void TheChosenCarIsSavedAndShownInTheGarage()
    {
        StartInGarage(() => Status.MyCars.Add(StockCar("HondaCivicTypeR", 1, true)));
        Type("tap MyCars", "wait 2", "tap Tier_1", "tap TopCar_HondaCivicTypeR", "tap SelectCar", "wait 2");
        Assert.Contains("interface: TopBar > GarageHomeInterface", Type("show"));
        // Home puts the selected car on the garage floor.
        Assert.StartsWith("HondaCivicTypeR", Object.FindObjectOfType<GarageManager>().GetCarSettings().name);
        Assert.Empty(Engine.Exceptions);

        StartGame();
        Assert.Equal("HondaCivicTypeR", Status.SelectedCar);
    }

    // The store answers late that the subscription has lapsed: the exclusive car the player
    // drives gives way to a tier-1 car on the car list as it does at home.
    [Fact]
    public void ALapsedSubscriptionsCarListOpensOnTierOne()
    {
        StartInGarage(() => Status.MyCars.Add(StockCar("KoenigseggRegera", 99)));
        Status.UserHaveSubscription = true;
        Type("tap MyCars", "wait 2", "tap Tier_99", "tap TopCar_KoenigseggRegera", "tap SelectCar", "wait 2");
        Assert.Equal("KoenigseggRegera", Status.SelectedCar);
        Status.UserHaveSubscription = false;
        Assert.Contains("tierName=T1", Type("tap MyCars", "wait 2", "show"));
        Assert.Equal("VolkswagenGolfGTI", Status.SelectedCar);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void EarlyStagesInstallAtOnceLaterOnesAreDeliveredOrPaidWithCoins()
    {
        StartInGarage(() =>
        {
            Status.TotalDollars = 5000;
            Status.TotalCoins = 50;
        }, TutorialTypes.TutorialUpgradePopup, TutorialTypes.TutorialUpgradeNitroPopup, TutorialTypes.TutorialBuyNitroFirstUpgradePopup, TutorialTypes.TutorialBuyNitroSecondUpgradePopup);

        // The upgrade tutorial dims the garage but for the button it points at, then its hand
        // points at the real buttons: the nitro's first stage.
        Assert.Contains("popups: TutorialUpgradePopup", Type("tap SettingsButton", "wait 1", "show"));
        Type("tap Upgrades", "wait 2", "tap Nitro", "wait 1", "tap BuyButton", "wait 1", "tap BuyUpgradeButton", "wait 2");
        Assert.Equal(5000 - 300, Status.TotalDollars);
        Assert.Equal(1, Status.GetOneCarUpgrade(UpgradeType.Nitro).UpgradeNumber);
        Assert.True(Status.TutorialWasSeen(TutorialTypes.TutorialBuyNitroSecondUpgradePopup));

        // The engine's first three stages install at once.
        Type("tap Upgrades", "wait 2", "tap Engine", "wait 1");
        string stock = Power;
        for (int stage = 1; stage <= 3; stage++)
        {
            Type("tap BuyButton", "wait 1", "tap BuyUpgradeButton", "wait 1");
        }
        Assert.Equal(4700 - 360 - 720 - 1080, Status.TotalDollars);
        Assert.Equal(3, Status.GetOneCarUpgrade(UpgradeType.Engine).UpgradeNumber);
        Assert.NotEqual(stock, Power);

        // Stage 4 is bought, then delivered after the tier's time unless coins skip it.
        string delivery = Type("tap BuyButton", "wait 1", "tap BuyUpgradeButton", "wait 1", "show");
        Assert.Equal(2540 - 1440, Status.TotalDollars);
        Assert.Contains("timeText=00:14:5", delivery);
        Assert.Equal(UpgradeStatus.InProgress, Status.GetOneCarUpgrade(UpgradeType.Engine).UpgradeStatus);
        Type("tap BuyButton", "wait 1", "tap BuyNowButton", "wait 1");
        Assert.True(Status.TotalCoins < 50);

        StartGame();
        Assert.Equal(4, Status.GetOneCarUpgrade(UpgradeType.Engine).UpgradeNumber);
        Assert.Equal(UpgradeStatus.Available, Status.GetOneCarUpgrade(UpgradeType.Engine).UpgradeStatus);
        Assert.Empty(Engine.Exceptions);
    }

    // A delivery is timed with its own car's tier, not the selected car's.
    [Fact]
    public void ADeliveryIsTimedByItsOwnCarsTier()
    {
        StartInGarage(() =>
        {
            Status.MyCars.Add(StockCar("Alfa4C", 2));
            Status.SelectedCar = "Alfa4C";
            Status.GetOneCarUpgrade(UpgradeType.Engine).UpgradeNumber = 3;
            Status.GetOneCarUpgrade(UpgradeType.Engine).UpgradeStatus = UpgradeStatus.InProgress;
            Status.SelectedCar = "VolkswagenGolfGTI";
        });
        Type("tap MyCars", "wait 2", "tap Tier_2", "tap TopCar_Alfa4C", "tap SelectCar", "wait 2", "tap Upgrades", "wait 2");
        Assert.Contains("timeText=00:29:5", Type("show"));

        // The panel shown again for the stage installed drops its countdown; shown again as the
        // next stage to buy, its background takes touches again.
        var panel = GameObject.Find("Upgrade_4").GetComponent<UpgradeButtonProperties>();
        panel.InitUpgrade(UpgradeType.Engine, UpgradeStatus.Available, 4, 4, 0);
        string installed = Type("wait 0.5", "show");
        Assert.DoesNotContain("timeText=00:", installed);
        Assert.Contains("Upgrade_4(off)", installed);
        panel.InitUpgrade(UpgradeType.Engine, UpgradeStatus.Available, 3, 4, 0);
        Assert.Contains("Upgrade_4, BuyButton,", Type("show"));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void TuningIsSavedAndTheDynoTimesAreRecomputed()
    {
        StartInGarage(() =>
        {
            foreach (UpgradeType type in new[] { UpgradeType.Nitro, UpgradeType.Transmission, UpgradeType.Tire })
            {
                Status.GetOneCarUpgrade(type).UpgradeNumber = 4;
            }
        });
        Type("tap Tune", "wait 2");
        Assert.Contains("interface: TopBar > TuneInterface", Type("show"));
        string stock = Power;
        // The transmission is tuned up, nitro and tires down.
        Assert.Contains("values: TransmissionSlider=1, NitroSlider=1, TireSlider=1", Type("show"));
        Assert.Contains("values: TransmissionSlider=1.2, NitroSlider=0, TireSlider=0", Type("slide TransmissionSlider 1.2", "slide NitroSlider 0", "slide TireSlider 0", "show"));
        Type("tap Dyno", "wait 0.5");
        Assert.NotEqual(stock, Power);
        // The gearbox moved again after the dyno run: what is applied is what the screen shows.
        Type("slide TransmissionSlider 0.8", "tap Apply", "wait 0.5");
        string applied = Type("show");

        StartGame();
        FineTuning tuning = Status.GetTuningValues;
        Assert.Equal((0.8f, 0f, 0f), (tuning.gearboxTuning, tuning.nitroTuning, tuning.tireTuning));
        Assert.Equal(applied, Type("wait 3", "tap Tune", "wait 2", "show"));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void PaintIsBoughtWithDollarsAndRimsWithCoinsAndBothAreSaved()
    {
        StartInGarage(() =>
        {
            Status.TotalDollars = 5000;
            Status.TotalCoins = 50;
        });
        Type("tap Visual", "wait 2", "tap PaintButton", "wait 2");
        Assert.Contains("interface: TopBar > VisualInterface", Type("show"));
        Type("color 255 0 0", "tap ApplyButton", "wait 0.5");
        Assert.Equal(3000, Status.TotalDollars);
        // The rims chosen, a look at the dollar shop leaves the picker on the rims.
        Type("tap RimsColorButton", "tap DollarsShopButton", "wait 1", "tap CloseButton", "wait 1", "color 0 0 255", "tap ApplyButton", "wait 0.5");
        Assert.Equal(2000, Status.TotalDollars);

        Type("tap BackButton", "wait 2", "tap Visual", "wait 2", "tap RimsButton", "wait 2", "tap Wheel3_Button", "tap BuyButton", "wait 0.5");
        Assert.Equal(40, Status.TotalCoins);

        StartGame();
        UpgradeVisual visual = Status.GetMyCarVisualUpgrade("VolkswagenGolfGTI");
        Assert.Equal((1f, 0f, 0f), (visual.bodyColor.r, visual.bodyColor.g, visual.bodyColor.b));
        Assert.Equal((0f, 0f, 1f), (visual.rimsColor.r, visual.rimsColor.g, visual.rimsColor.b));
        Assert.Contains("Wheel3", visual.rimsOwned);
        Assert.Equal("Wheel3", visual.rimsSelected);
        Assert.Equal((2000, 40), (Status.TotalDollars, Status.TotalCoins));
        Assert.Empty(Engine.Exceptions);
    }
}
