using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using UnityEngine;
using Xunit;

// Jobs 2, 10 and 11: the first-run tutorial race, a race against a bot from the map, and its
// result and prize. The player watches the pedal's colour (the game's shift light) to hold the
// revs in the perfect zone and to shift.
public class RaceTests : GameTest
{
    // Drives until `until` shows, returning that screen; `during` gets each screen before. With
    // byTheLight the player shifts up once each time the light turns perfect (or late, when it
    // was missed).
    string DriveUntil(string until, Action<string> during, bool byTheLight = true)
    {
        string screen = "";
        bool shifted = false;
        var watch = Stopwatch.StartNew();
        while (watch.Elapsed.TotalSeconds < 60)
        {
            screen = Type("wait 0.02", "show");
            if (screen.Contains(until))
            {
                break;
            }
            during?.Invoke(screen);
            if (byTheLight && !shifted && (light == ShiftPerformance.Perfect || light == ShiftPerformance.Late))
            {
                Type("tap ShiftUp");
                shifted = true;
            }
            else if (light == ShiftPerformance.Early)
            {
                shifted = false;
            }
        }
        return screen;
    }

    // A player past the tutorials whose Golf has the first nitro stage the tutorials buy and two
    // engine and turbo stages: a stock car with perfect shifts only draws level with the bot,
    // which launches and shifts perfectly.
    void StartInUpgradedCar()
    {
        StartInGarage(() =>
        {
            List<UpgradeMechanic> upgrades = Status.MyCars[0].upgradeMechanic;
            upgrades[(int)UpgradeType.Nitro].UpgradeNumber = 1;
            upgrades[(int)UpgradeType.Engine].UpgradeNumber = 2;
            upgrades[(int)UpgradeType.Turbo].UpgradeNumber = 2;
        });
    }

    void StartTheFirstChampionshipRace()
    {
        Type("tap Play", "wait 2", "tap Championship_1", "wait 1", "tap RaceButton", "wait 3", "touch", "wait 1");
    }

    [Fact]
    public void TheFirstRunTutorialRaceEndsInTheGarageWithTheTutorialsSeen()
    {
        StartGame();
        var watch = Stopwatch.StartNew();
        while (!Type("show").Contains("popups: TutorialAccPedalPopup") && watch.Elapsed.TotalSeconds < 10)
        {
            Type("wait 0.2");
        }
        var popups = new List<string> { "TutorialAccPedalPopup" };
        HoldThePedalInThePerfectZoneUntilTheStart();
        Assert.Contains("StartLaunchText=", Type("show"));

        // Shift when told: the popup points at ShiftUp.
        string screen = DriveUntil("scene: Garage", s =>
        {
            string shown = s.Split('\n').First(line => line.StartsWith("popups: ")).Substring(8);
            if (shown.Length > 0)
            {
                popups.AddRange(shown.Split(", "));
                Type("tap ShiftUp");
            }
        }, false);

        Assert.Contains("scene: Garage", screen);
        Assert.Equal(new[] { "TutorialAccPedalPopup", "TutorialShiftGearPopup", "TutorialForceShiftGearPopup" }, popups.Distinct());
        Assert.True(Status.TutorialWasSeen(TutorialTypes.TutorialAccPedalPopup));
        Assert.True(Status.TutorialWasSeen(TutorialTypes.TutorialShiftGearPopup));
        Assert.True(Status.TutorialWasSeen(TutorialTypes.TutorialForceShiftGearPopup));
        Assert.Empty(Engine.Exceptions);

        // The save was written: the next start goes to the garage.
        Type("quit");
        StartGame();
        Assert.Contains("scene: Garage", Type("wait 3", "show"));
    }

    [Fact]
    public void ABotRaceFromTheMapIsWonByTheFirstAcrossTheLine()
    {
        StartInUpgradedCar();

        // The pause menu's garage button leaves the race.
        StartTheFirstChampionshipRace();
        Assert.Contains("popups: InGameMenuPopup", Type("tap Menu", "wait 1", "show"));
        Assert.Equal(0, Time.timeScale);
        Assert.Contains("interface: TopBar > GarageHomeInterface", Type("tap GarageButton", "wait 3", "show"));
        Assert.Equal(1, Status.GetLatestRaceNUmber(RaceTypes.Championship, 1));

        StartTheFirstChampionshipRace();
        HoldThePedalInThePerfectZoneUntilTheStart();
        LevelManager level = LevelManager.Instance;
        Transform camera = GameObject.Find("ExteriorCamera").transform;
        CameraPosition anchors = level.playerCarScript.GetComponent<CarSettings>().cameraPosition;
        bool paused = false, nitro = false, outside = false;
        string screen = DriveUntil("popups: LevelCompletePopup", s =>
        {
            if (!nitro && s.Contains("gearNumberText=2nd"))
            {
                nitro = true;
                Type("tap Nitro");
            }
            float lead = level.GetPlayerDistance() - level.GetBotDistance();
            if (!outside && lead > 1 && lead < 5)
            {
                // Leading, the outside camera stands between the side and the front anchor.
                outside = true;
                Type("tap Camera", "wait 0.3");
                Assert.InRange(camera.localPosition.y, anchors.front.localPosition.y, anchors.middle.localPosition.y);
            }
            if (!paused && s.Contains("gearNumberText=3rd"))
            {
                paused = true;
                float distance = level.GetPlayerDistance();
                Assert.Contains("popups: InGameMenuPopup", Type("tap Menu", "wait 0.5", "show"));
                Assert.Equal(distance, level.GetPlayerDistance());
                Type("tap ResumeButton", "wait 1");
                Assert.Equal(1, Time.timeScale);
            }
        });

        Assert.Contains("ShiftText=PERFECT SHIFT", screen);
        Assert.True(nitro && outside && paused);
        Assert.True(level.PlayerWin());
        Assert.False(level.BotWin());
        Assert.Equal(2, Status.GetLatestRaceNUmber(RaceTypes.Championship, 1));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void TheWonPrizeAndShiftBonusesArePaidSavedAndACrateGiven()
    {
        StartInUpgradedCar();
        int dollars = Status.TotalDollars;
        StartTheFirstChampionshipRace();
        HoldThePedalInThePerfectZoneUntilTheStart();
        bool nitro = false;
        DriveUntil("popups: LevelCompletePopup", s =>
        {
            if (!nitro && s.Contains("gearNumberText=2nd"))
            {
                nitro = true;
                Type("tap Nitro");
            }
        });
        int bonuses = LevelManager.Instance.GetPerfectShiftPrize() + LevelManager.Instance.GetGoodShiftPrize();
        Assert.True(bonuses > 0);

        string result = Type("wait 1", "show");
        Assert.Contains("titleText=<color=#00FF41>WINNER</color>", result);
        Assert.Contains("levelPrize=1,000", result);
        Assert.Contains("totalPrizeText=" + (1000 + bonuses).ToString("N0"), result);

        string garage = Type("tap ContinueButton", "wait 3", "show");
        Assert.Contains("interface: TopBar > GarageHomeInterface", garage);
        Assert.Contains("dollarsText=" + (dollars + 1000 + bonuses).ToString("N0"), garage);
        Assert.Contains("popups: BoxReceivedPopup", garage);
        Assert.Empty(Engine.Exceptions);

        Type("quit");
        StartGame();
        Assert.Equal(dollars + 1000 + bonuses, Status.TotalDollars);
        Assert.Equal(2, Status.GetLatestRaceNUmber(RaceTypes.Championship, 1));
    }
}
