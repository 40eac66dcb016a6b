/*
 * Checks the crate slots and crate shop, the daily reward, the coin and dollar shops, the
 * subscription lock and the special offer through the player's typed taps, plus a few rules
 * checked straight on the prize manager and the status. Most tests shape the save through
 * StartInGarage's seed before its second start, then read Status, the text printed by "show" or
 * the last analytics event. Timed features are moved with SeedTimer; when the game must load the
 * changed state, a test calls SaveGameStatus and then StartGame. RevealAll taps through the prize
 * popups a crate or reward opens.
 */
using System;
using System.Linq;
using GameAnalyticsSDK;
using UnityEngine;
using Xunit;

// Jobs 12-17: crates, the crate shop, the daily reward, the coin and dollar shops, the
// subscription, the special offer; and the rules they rest on: crate ranges, blueprint totals,
// collections, the offers' last tier.
public class ShopTests : GameTest
{
    // A saved start time that makes a timer of that length end `inSeconds` from now.
    static void SeedTimer(string name, TimeSpan length, double inSeconds)
    {
        Status.DeleteTimeFromTimeHolder(name);
        // The start is stored as a DateTime.ToBinary string with the length beside it: for two
        // hours and -1 the start is now minus 2 h 1 s, so the timer ended a second ago; with 5 it
        // ends five seconds from now.
        Status.AddTimeToTimeHolder(name, DateTime.Now.Subtract(length).AddSeconds(inSeconds).ToBinary().ToString(), length.ToString());
    }

    // Taps through the prizes until the prize popup has closed.
    void RevealAll()
    {
        // "PrizePopup" matches the crate, video crate and daily reward prize popups alike; the cap
        // of ten taps keeps a popup that stays open from looping forever.
        for (int i = 0; i < 10 && Type("show").Contains("PrizePopup"); i++)
        {
            Type("tap GetPrizeButton", "wait 0.5");
        }
    }

    [Fact]
    public void ACrateGoesToAFreeSlotOpensOnTimeAndCreditsItsPrizes()
    {
        StartInGarage(() =>
        {
            // Slots 2 to 4 are filled, so slot 1 is the only free one for the won crate.
            for (int slot = 2; slot <= 4; slot++)
            {
                Status.SlotInfo.Add(new SlotInfo { state = SlotState.Available, slotNumber = slot, boxInfo = new BoxInfo { type = BoxType.Valuable, tier = 1 } });
            }
            // A crate left as received makes the next start show BoxReceivedPopup.
            Status.ReceivedBox = (int)BoxType.Racing;
        }, TutorialTypes.TutorialOpenCrateOnTime, TutorialTypes.TutorialOpenCrateOnTimePopup);
        Assert.Contains("popups: BoxReceivedPopup", Type("show"));
        // The first timed crate: its popup closes once, into the tutorial popup that records the tutorial.
        Type("tap ClaimButton", "wait 1", "tap Slot_1", "wait 1", "tap OpenButton", "wait 1");
        // The trailing newline checks the tutorial popup is the only one listed.
        Assert.Contains("popups: TutorialOpenCrateTimePopup\n", Type("show"));
        Type("tap CloseButton", "wait 1");
        Assert.True(Status.TutorialWasSeen(TutorialTypes.TutorialOpenCrateOnTimePopup));
        SlotInfo crate = Status.SlotInfo.Single(s => s.slotNumber == 1);
        Assert.Equal(BoxType.Racing, crate.boxInfo.type);
        Assert.Equal(SlotState.InProgress, crate.state);
        Assert.True(Status.CheckIfExistInTimeHolder("Racing_1"));

        // Two hours later, with another crate won: the slots are full, and the timed crate is ready.
        SeedTimer("Racing_1", TimeSpan.FromHours(2), -1);
        Status.ReceivedBox = (int)BoxType.Racing;
        Status.SaveGameStatus(true);
        StartGame();
        Assert.Contains("popups: SlotsFullPopup", Type("wait 3", "show"));
        Type("tap CloseButton", "wait 2");
        // With every slot taken, closing SlotsFullPopup leaves no crate waiting: ReceivedBox goes
        // back to -1.
        Assert.Equal(-1, Status.ReceivedBox);
        Assert.Equal(SlotState.ReadyToOpen, Status.SlotInfo.Single(s => s.slotNumber == 1).state);

        int dollars = Status.TotalDollars, coins = Status.TotalCoins;
        Assert.Contains("popups: GetBoxPrizePopup", Type("tap Slot_1", "wait 1", "show"));
        RevealAll();
        // The same dollar and coin ranges as the crate shop lists for the racing crate.
        Assert.InRange(Status.TotalDollars - dollars, 2400, 2600);
        Assert.InRange(Status.TotalCoins - coins, 2, 4);
        Assert.NotEmpty(Status.DealerCars);
        Assert.DoesNotContain(Status.SlotInfo, s => s.slotNumber == 1);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void TheCrateShopSellsACrateForCoinsAndAVideoCrateThenCoolsDown()
    {
        StartInGarage(() => Status.TotalCoins = 100);
        // The crates list their prizes at the tier they open at: the racing crate's dollars and coins as credited below.
        string crates = Type("tap BoxShopButton", "wait 1", "show");
        // The racing crate costs 20 coins and lists x2,400 dollars and x2 coins, as credited
        // below.
        Assert.Contains("Price=20 | Prize0=x2,400 | Prize1=x2 |", crates);
        Assert.DoesNotContain("=x0 ", crates);
        Type("tap Button_" + (int)BoxType.Racing, "wait 1");
        Assert.Contains("popups: GetBoxPrizePopup", Type("show"));
        // 100 coins less the 20 paid, plus the crate's 2 to 4: between 82 and 84.
        Assert.InRange(Status.TotalCoins, 100 - 20 + 2, 100 - 20 + 4);
        Assert.InRange(Status.TotalDollars, 2400, 2600);
        RevealAll();

        // Blueprint and car counts before the video crate; its blueprints either add a dealer car
        // or lower the blueprints still needed.
        int blueprints = Status.DealerCars.Sum(d => d.remainingBlueprints);
        int dealerCars = Status.DealerCars.Count;
        Type("tap BoxShopButton", "wait 1", "tap VideoRewardButton", "wait 1");
        Assert.Contains("popups: GetVideoRewardBoxPrizePopup", Type("show"));
        Assert.True(Status.DealerCars.Count > dealerCars || Status.DealerCars.Sum(d => d.remainingBlueprints) < blueprints);
        RevealAll();
        string shop = Type("tap BoxShopButton", "wait 1", "show");
        Assert.Contains("VideoRewardButton(off)", shop);
        // The video crate cools down for just under twenty minutes.
        Assert.Contains("timeText=00:19:", shop);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void TheDailyRewardOfTheLastDayIsCreditedAndANewRoundIsTimed()
    {
        StartInGarage(() =>
        {
            // Day 14 is claimed and day 15's timer ended a second ago; the first day's timer is
            // removed so its return shows the new round was timed.
            Status.DeleteTimeFromTimeHolder("DailyRewardTime_1");
            Status.DailyRewardClaimed = 14;
            Status.DailyRewardStatus = SlotState.InProgress;
            SeedTimer("DailyRewardTime_15", TimeSpan.FromHours(24), -1);
        });
        int round = Status.DailyRewardIteration;
        string days = Type("tap DailyRewardButton", "wait 1", "show");
        Assert.Contains("Day_14(off), Day_15,", days);
        Type("tap Day_15", "wait 1");
        Assert.Contains("popups: GetDailyRewardPrizePopup", Type("show"));
        // Day 15 gives two legendary blueprints.
        Assert.Equal(2, Status.DealerCars.Sum(d => Status.GetCarBlueprintsFromXML(d.carName) - d.remainingBlueprints));
        Assert.Equal(0, Status.DailyRewardClaimed);
        Assert.Equal(round + 1, Status.DailyRewardIteration);
        Assert.Equal(SlotState.InProgress, Status.DailyRewardStatus);
        Assert.True(Status.CheckIfExistInTimeHolder("DailyRewardTime_1"));
        RevealAll();
        Assert.Contains("Day_1(off)", Type("tap DailyRewardButton", "wait 1", "show"));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void ShopPurchasesAreDeclinedUnpaidAndVideosPayCoinsAndDollars()
    {
        StartInGarage();
        int coins = Status.TotalCoins, dollars = Status.TotalDollars;
        // The store purchase is declined, so nothing is credited and a Failed design event is
        // logged.
        Type("tap CoinsShopButton", "wait 1", "tap Button_" + (int)ShopProductNames.RookiePackCoins, "wait 0.5");
        Assert.Equal(coins, Status.TotalCoins);
        Assert.Equal("design:Shop Coins:Failed:Tier=0", GameAnalytics.Events.Last());
        Type("tap VideoRewardButton", "wait 0.5");
        // A watched video pays 5 coins here and 2000 dollars in the dollar shop.
        Assert.Equal(coins + 5, Status.TotalCoins);

        Type("tap CloseButton", "wait 1", "tap DollarsShopButton", "wait 1", "tap Button_" + (int)ShopProductNames.RookiePack, "wait 0.5");
        Assert.Equal(dollars, Status.TotalDollars);
        Assert.Equal("design:Shop Dollars:Failed:Tier=0", GameAnalytics.Events.Last());
        string shop = Type("tap VideoRewardButton", "wait 0.5", "show");
        Assert.Equal(dollars + 2000, Status.TotalDollars);
        Assert.Contains("VideoRewardButton(off)", shop);
        Assert.Contains("timeText=00:19:", shop);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void UnpaidTier99AndTheExclusiveChampionshipsStayLocked()
    {
        // The save says paid; the store's receipts at start say otherwise.
        StartInGarage(() =>
        {
            Status.UserHaveSubscription = true;
            Status.AdsFree = true;
        });
        // The start read the flags back as unpaid although the save said paid.
        Assert.False(Status.UserHaveSubscription);
        Assert.False(Status.AdsFree);

        Type("tap BuyCars", "wait 2", "tap Tier_99", "wait 1");
        Assert.Contains("popups: SubscriptionPopup", Type("show"));
        Type("tap Button_" + (int)ShopProductNames.Subscription, "wait 0.5");
        Assert.False(Status.UserHaveSubscription);
        Assert.Equal("design:Shop Subscription:Failed:Tier=0", GameAnalytics.Events.Last());
        Assert.Contains("popups: SubscriptionPopup", Type("tap CloseButton", "wait 1", "tap Tier_99", "wait 1", "show"));

        Type("tap CloseButton", "wait 1", "tap BackButton", "wait 2", "tap Play", "wait 3");
        Assert.Contains("popups: SubscriptionPopup", Type("tap WeeklySubscription", "wait 1", "show"));
        Assert.Contains("popups: SubscriptionPopup", Type("tap CloseButton", "wait 1", "tap MonthlySubscription", "wait 1", "show"));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void TheSpecialOfferAfterATierSellsItsCarAndEndsInALastChance()
    {
        StartInGarage(() =>
        {
            // The first championship tier done and 80% of the second.
            Status.TierCompleteChampionship = 1;
            // Raises the second tier's race number until the races done reach 80% of the tier:
            // with 10 races it stops at race number 9, since 8 done is not below 8.
            while (Status.GetLatestRaceNUmber(RaceTypes.Championship, 2) - 1 < Status.GetMaxRaceNumber(RaceTypes.Championship, 2) * 0.8f)
            {
                Status.IncreaseRaceNumber(RaceTypes.Championship, 2);
            }
            Status.TotalCoins = 500;
        });
        // Opening and closing the About popup lets the offer popup come up within the 1.5 s wait.
        Assert.Contains("popups: SpecialOfferPopup", Type("tap AboutButton", "wait 1", "tap CloseButton", "wait 1.5", "show"));
        Assert.Equal(SpecialOfferState.InProgress, Status.SpecialOfferInfo.state);
        Assert.Contains("SaleRemainingTime=01:59:", Type("tap CloseButton", "wait 1", "show"));

        Type("tap SpecialOfferButton", "wait 1", "tap BuyNowButton", "wait 1");
        // The offer's car costs 462 coins and becomes the selected car.
        Assert.Equal(500 - 462, Status.TotalCoins);
        Assert.Equal(40000, Status.TotalDollars);
        Assert.Equal("MercedesG636x6", Status.SelectedCar);
        Assert.Equal(SpecialOfferState.Empty, Status.SpecialOfferInfo.state);
        StartGame();
        Assert.Contains(Status.MyCars, car => car.carName == "MercedesG636x6");

        // The next offer runs out while the garage is open.
        Status.SpecialOfferInfo.state = SpecialOfferState.InProgress;
        // The offer's timer ends five seconds after this start; the six-second wait below runs
        // past it.
        SeedTimer("SpecialOffer_3", TimeSpan.FromHours(2), 5);
        Status.SaveGameStatus(true);
        StartGame();
        Assert.Contains("popups: SpecialOfferPopup", Type("wait 6", "show"));
        Assert.Equal(SpecialOfferState.LastChance, Status.SpecialOfferInfo.state);
        // Closing the expired offer brings the last-chance popup; Yes empties the offer.
        Assert.Contains("LastChancePopup", Type("tap CloseButton", "wait 1", "show"));
        Type("tap YesButton", "wait 1");
        Assert.Equal(SpecialOfferState.Empty, Status.SpecialOfferInfo.state);
        Assert.Empty(Engine.Exceptions);
        // Declined for good: a new start keeps it closed.
        StartGame();
        Assert.Equal(SpecialOfferState.Empty, Status.SpecialOfferInfo.state);
        Assert.DoesNotContain("SpecialOfferPopup", Type("wait 3", "show"));
    }

    // Showing a crate's possible prizes leaves the prize table as it was.
    [Fact]
    public void ACratesRangesAreTheSameEachTimeTheyAreShown()
    {
        StartGame();
        var prizes = new PrizeManager();
        // Read twice: equal minimums show the first read left the table unchanged.
        int first = prizes.GetBoxContent(BoxType.Racing, 3).First(c => c.prizeType == PrizeType.Dollars).minValue;
        int second = prizes.GetBoxContent(BoxType.Racing, 3).First(c => c.prizeType == PrizeType.Dollars).minValue;
        Assert.Equal(first, second);
    }

    // A daily reward's blueprints all go to cars while they can take them: a car already given
    // its last blueprints in this reward takes none of the rest.
    [Fact]
    public void ADailyRewardsBlueprintsAllGoToCarsThatCanTakeThem()
    {
        StartGame();
        // Only rare dealer cars, all but one, so every rare blueprint must land on one of them.
        Status.DealerCars = Status.CarInfo.Where(c => c.Type == CarTypes.Rare && c.CarName != "LamborghiniAventador").Select(c => new DealerCar(c.CarName, 1)).ToList();
        for (int i = 0; i < 10; i++)
        {
            // Ten draws, since the split among cars can differ each time; each must hand out all
            // 20.
            Assert.Equal(20, new PrizeManager().GenerateDailyRewardPrize(PrizeType.Rare, 20).Sum(p => p.value));
        }
    }

    // The dealer opens on a tier whose cars are all owned while a special offer runs.
    [Fact]
    public void TheDealerOpensOnATierAllOwnedWhileASpecialOfferRuns()
    {
        StartInGarage(() =>
        {
            // Every tier-1 car is owned while an offer for tier 3 runs.
            Status.MyCars.AddRange(Status.CarInfo.Where(c => c.Tier == 1 && c.CarName != "VolkswagenGolfGTI").Select(c => StockCar(c.CarName, 1)));
            Status.SpecialOfferInfo.state = SpecialOfferState.InProgress;
            Status.SpecialOfferInfo.tier = 3;
        });
        string dealer = Type("tap BuyCars", "wait 2", "show");
        Assert.Contains("ownedAllCarText=ALL CARS OWNED", dealer);
        Assert.DoesNotContain("SpecialOfferButton", dealer);
        Assert.Empty(Engine.Exceptions);
    }

    // The first car of the table has its blueprint total.
    [Fact]
    public void TheFirstCarOfTheTableHasItsBlueprintTotal()
    {
        StartGame();
        CarsXMLColumns car = Status.CarInfo[0];
        Assert.Equal(car.NrOfParts, Status.GetCarBlueprintsFromXML(car.CarName));
    }

    // Finished cars of another type do not complete a collection.
    [Fact]
    public void ACollectionCountsOnlyCarsOfItsType()
    {
        StartGame();
        int rare = Status.CarInfo.Count(c => c.Type == CarTypes.Rare);
        // As many regular cars as there are rare ones, so a count alone cannot unlock the rare
        // collection.
        Status.DealerCars = Status.CarInfo.Where(c => c.Type == CarTypes.Regular).Take(rare).Select(c => new DealerCar(c.CarName, 0)).ToList();
        Assert.False(Status.CarTypeDealerUnlocked(CarTypes.Rare));
        Status.DealerCars.AddRange(Status.CarInfo.Where(c => c.Type == CarTypes.Rare).Select(c => new DealerCar(c.CarName, 0)));
        Assert.True(Status.CarTypeDealerUnlocked(CarTypes.Rare));
    }

    // Past the last offer's tier no offer is activated.
    [Fact]
    public void NoSpecialOfferPastTheLastOffersTier()
    {
        StartInGarage(() =>
        {
            Status.TierCompleteChampionship = 6;
            Status.SpecialOfferInfo.state = SpecialOfferState.Available;
        });
        // An empty popups line: no popup, the offer included, came up.
        Assert.Contains("popups: \n", Type("tap AboutButton", "wait 1", "tap CloseButton", "wait 1.5", "show"));
        Assert.Empty(Engine.Exceptions);
    }
}
