using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

// Jobs 2, 10, 11 and 21: the first-run tutorial race, a race against a bot from the map, its
// result and prize, and the achievements and record it reports. The player watches the pedal's
// colour (the game's shift light) to hold the revs in the perfect zone and to shift.
public class RaceTests : GameTest
{
    void StartTheFirstChampionshipRace()
    {
        Type("tap Play", "wait 2", "tap Championship_1", "wait 1", "tap RaceButton", "wait 3", "touch", "wait 1");
    }

    // Starts the first championship race with the pedal held down all through the countdown
    // (floored) or in the perfect zone, shifts on the light into third and leaves for the garage
    // (the race stays unplayed); returns the screen at the start and the distance 3 s after it.
    (string, float) LaunchAndLeave(bool floored)
    {
        StartTheFirstChampionshipRace();
        if (floored)
        {
            var watch = Stopwatch.StartNew();
            Type("down Accelerate");
            while (!Type("show").Contains("speedMetricText=") && watch.Elapsed.TotalSeconds < 20)
            {
                Type("wait 0.02");
            }
            Type("up Accelerate");
        }
        else
        {
            HoldThePedalInThePerfectZoneUntilTheStart();
        }
        string start = Type("show");
        LevelManager level = LevelManager.Instance;
        float at3 = 0;
        DriveUntil("gearNumberText=3rd", s =>
        {
            if (at3 == 0 && level.GetPlayerTime() >= 3)
            {
                at3 = level.GetPlayerDistance() - (level.GetPlayerTime() - 3) * level.playerCarScript.carEngine.Velocity;
            }
        });
        Type("tap Menu", "wait 1", "tap GarageButton", "wait 3");
        return (start, at3);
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
    public void ABotRaceFromTheMapIsWonByTheFirstAcrossTheLineAndItsPrizeIsPaidAndReported()
    {
        // Nine wins before this one.
        StartInUpgradedCar(seed: () =>
        {
            for (int i = 0; i < 9; i++)
            {
                Status.IncreaseAchievementProperty(PropetyToCount.WinRaces);
            }
        });
        int dollars = Status.TotalDollars;
        int progress = Social.ReportedProgress.Count, scores = Social.ReportedScores.Count;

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

        // The result: prize and shift bonuses; the win, the shifts and the time reported.
        int bonuses = level.GetPerfectShiftPrize() + level.GetGoodShiftPrize();
        Assert.True(bonuses > 0);
        string result = Type("wait 1", "show");
        Assert.Contains("titleText=<color=#00FF41>WINNER</color>", result);
        Assert.Contains("levelPrize=1,000", result);
        Assert.Contains("totalPrizeText=" + (1000 + bonuses).ToString("N0"), result);
        float time = level.GetPlayerTime();
        bool quarter = Status.RaceDistance == 402;
        Assert.Equal(10, Status.GetAchievementPropertyVaue(PropetyToCount.WinRaces));
        Assert.True(Status.GetAchievementPropertyVaue(PropetyToCount.PerfectShifts) > 0);
        Assert.Equal(new[] { ("ACHIEVEMENT_ID_ROOKIE_RACER", 100.0) }, Social.ReportedProgress.Skip(progress));
        Assert.Equal(new[] { (quarter ? "LEADERBOARD_ID_QUARTER_MILE" : "LEADERBOARD_ID_HALF_MILE", long.Parse(time.ToString("0.000", CultureInfo.InvariantCulture).Replace(".", ""))) }, Social.ReportedScores.Skip(scores));

        string garage = Type("tap ContinueButton", "wait 3", "show");
        Assert.Contains("interface: TopBar > GarageHomeInterface", garage);
        Assert.Contains("dollarsText=" + (dollars + 1000 + bonuses).ToString("N0"), garage);
        Assert.Contains("popups: BoxReceivedPopup", garage);
        Assert.Empty(Engine.Exceptions);

        Type("quit");
        StartGame();
        Assert.Equal(dollars + 1000 + bonuses, Status.TotalDollars);
        Assert.Equal(2, Status.GetLatestRaceNUmber(RaceTypes.Championship, 1));

        // The crate won opens at once; then StatsPopup shows the record.
        Type("wait 3", "tap ClaimButton", "wait 1");
        for (int i = 0; i < 5 && Type("show").Contains("popups: GetBoxPrizePopup"); i++)
        {
            Type("tap GetPrizeButton", "wait 1");
        }
        string stats = Type("tap StatsButton", "wait 1", "show");
        Assert.Contains("popups: StatsPopup", stats);
        Assert.Contains((quarter ? "best14ValueText=" : "best12ValueText=") + time.ToString("F3") + " s", stats);
        int shown = Social.AchievementsUIShown + Social.LeaderboardUIShown;
        Type("tap AchievementsButton", "tap LeaderboardsButton");
        Assert.Equal(shown + 2, Social.AchievementsUIShown + Social.LeaderboardUIShown);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void AWheelspinStartLosesGroundToAPerfectStart()
    {
        StartInUpgradedCar();
        (string spun, float spunAt3) = LaunchAndLeave(true);
        // Held in the zone the revs may still end just out of it at the start: again until perfect.
        (string start, float perfectAt3) = LaunchAndLeave(false);
        for (int tries = 1; tries < 4 && !start.Contains("StartLaunchText=PERFECT START"); tries++)
        {
            (start, perfectAt3) = LaunchAndLeave(false);
        }

        // Floored, the revs run past the zone and the tyres spin: 3 s in, the car is behind.
        Assert.Contains("StartLaunchText=WHEELSPIN START", spun);
        Assert.Contains("StartLaunchText=PERFECT START", start);
        Assert.True(perfectAt3 > spunAt3, perfectAt3 + " m after a perfect start, " + spunAt3 + " m after a wheelspin");
        Assert.Empty(Engine.Exceptions);
    }

    // The pilot challenge's gear knob asks for a manual shift; no typed touch drags it, so the
    // engine is asked straight: a shift asked while another is pending is refused and leaves the
    // pending one as it was, which still completes and drives on.
    [Fact]
    public void AShiftAskedWhileAnotherIsPendingLeavesThePendingOneToComplete()
    {
        StartGame();
        CarProperties golf = Resources.Load<GameObject>("Cars/Tier1/VolkswagenGolfGTI").GetComponent<CarSettings>().carProperties;
        var engine = new CarEngine(golf);
        Assert.True(engine.ShiftGear(1));
        Assert.False(engine.ShiftGear(1, true));
        engine.Move(1);
        Assert.Equal(2, engine.GearNumber);
        Assert.True(engine.Acceleration > 0);

        // A manual shift waits for the knob's release, even when an automatic one is asked meanwhile.
        Assert.True(engine.ShiftGear(1, true));
        Assert.False(engine.ShiftGear(1));
        engine.Move(1);
        Assert.Equal(2, engine.GearNumber);
    }
}
