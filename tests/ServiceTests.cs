using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using Assets.SimpleAndroidNotifications;
using PlayFab;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Jobs 18-21 and 23: settings, cloud save and load, the multiplayer lobby and race, achievements
// and stats, notifications. In a race the player watches the pedal's colour (the shift light).
public class ServiceTests : GameTest
{
    // The player types into the field and leaves it.
    void Enter(string field, string text)
    {
        InputField input = GameObject.Find(field).GetComponent<InputField>();
        input.text = text;
        input.onEndEdit.Invoke(text);
        Type("wait 0.1");
    }

    // The nitro stage the tutorials buy and two engine and turbo stages on the car given.
    void StartInUpgradedCar(string car = "VolkswagenGolfGTI", Action seed = null)
    {
        StartInGarage(() =>
        {
            var white = new CustomColor(1, 1, 1, 1);
            Status.MyCars[0] = new MyCar(car, 1, new UpgradeVisual(white, white, white, "Wheel1"), false);
            Status.SelectedCar = car;
            List<UpgradeMechanic> upgrades = Status.MyCars[0].upgradeMechanic;
            upgrades[(int)UpgradeType.Nitro].UpgradeNumber = 1;
            upgrades[(int)UpgradeType.Engine].UpgradeNumber = 2;
            upgrades[(int)UpgradeType.Turbo].UpgradeNumber = 2;
            seed?.Invoke();
        });
    }

    // Holds the revs in the perfect zone until the start, then shifts up once each time the light
    // turns perfect (or late), with nitro in second gear, until the result shows.
    string RaceToTheLine()
    {
        bool shifted = false, nitro = false;
        string screen = "";
        var watch = Stopwatch.StartNew();
        HoldThePedalInThePerfectZoneUntilTheStart();
        while (watch.Elapsed.TotalSeconds < 60 && !(screen = Type("wait 0.02", "show")).Contains("popups: LevelCompletePopup"))
        {
            if (!nitro && screen.Contains("gearNumberText=2nd"))
            {
                nitro = true;
                Type("tap Nitro");
            }
            if (!shifted && (light == ShiftPerformance.Perfect || light == ShiftPerformance.Late))
            {
                Type("tap ShiftUp");
                shifted = true;
            }
            else if (light == ShiftPerformance.Early)
            {
                shifted = false;
            }
        }
        return Type("wait 1", "show");
    }

    [Fact]
    public void SettingsAreAppliedAndSaved()
    {
        StartInGarage();
        Type("tap SettingsButton", "wait 1");
        string shown = Type("tap RightArrowUnitsButton", "tap RightArrowGraphicsButton", "tap LeftArrowResolutionButton",
            "tap OnAntialiasingButton", "tap OffMirrorButton", "tap OnNotificationButton", "show");
        Assert.Contains("value=MPH", shown);
        Assert.Contains("value=LOW", shown);
        Assert.Contains("value=MEDIUM", shown);
        // Applied: antialiasing on, the full-HD screen drawn at 75 %.
        Assert.Equal(2, QualitySettings.antiAliasing);
        Assert.Equal(1440, Screen.width);
        Type("tap CloseButton", "wait 1", "quit");

        StartGame();
        SettingsManager settings = GameManager.Instance.SettingsManager;
        Assert.Equal(Metrics.Imperial, settings.Metric);
        Assert.Equal(QualityLevel.Low, settings.QualityLevel);
        Assert.Equal(QualityLevel.Medium, settings.ResolutionLevel);
        Assert.True(settings.AntiAliasing);
        Assert.False(settings.Mirror);
        Assert.True(settings.Notification);
        Assert.Equal(1440, Screen.width);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void TheCloudKeepsTheSaveAndGivesItBack()
    {
        StartInGarage(() => Status.TotalDollars = 5000);
        Assert.Contains("popups: CloudPopup", Type("tap SettingsButton", "wait 1", "tap CloudButton", "wait 1", "show"));
        string saved = Type("tap SaveGameButton", "wait 1", "show");
        Assert.Contains("popups: SaveLoadCloudPopup", saved);
        Assert.Contains("titlePopup=SAVE GAME | stateText=SUCCESSFUL", saved);
        Type("tap CloseButton", "wait 1");

        // Progress changes after the cloud save; loading brings the saved one back.
        Status.TotalDollars = 100;
        string loaded = Type("tap SettingsButton", "wait 1", "tap CloudButton", "wait 1", "tap LoadGameButton", "wait 1", "show");
        Assert.Contains("titlePopup=LOAD GAME | stateText=SUCCESSFUL", loaded);
        Assert.Equal(5000, Status.TotalDollars);
        Type("tap CloseButton", "wait 1", "quit");
        StartGame();
        Assert.Equal(5000, Status.TotalDollars);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void AFailedSignInShowsFailedAndThePopupCanClose()
    {
        StartInGarage();
        PlayFabClientAPI.TestUnreachable = true;
        try
        {
            string shown = Type("tap SettingsButton", "wait 1", "tap CloudButton", "wait 1", "tap SaveGameButton", "wait 1", "show");
            Assert.Contains("titlePopup=LOGIN | stateText=FAILED", shown);
            Assert.DoesNotContain("CloseButton(off)", shown);
            Assert.Contains("popups: \n", Type("tap CloseButton", "wait 1", "show"));
        }
        finally
        {
            PlayFabClientAPI.TestUnreachable = false;
        }
    }

    [Fact]
    public void TheLobbyConnectsAndARoomWithNoOpponentRacesABotForTheMultiplayerPrize()
    {
        // The strongest tier-1 car: the bot drives a random tier-1 car with as many upgrades.
        StartInUpgradedCar("FordFocusRS");
        int dollars = Status.TotalDollars;
        string lobby = Type("tap Play", "wait 3", "tap MultiplayerChallenge", "wait 2", "show");
        Assert.Contains("interface: MultiplayerInterface", lobby);
        Assert.Contains("log=CONNECTED", lobby);
        Assert.Contains("buttons: CreateRoom, JoinRandom, CreatePrivate, JoinPrivate(off)", lobby);
        Enter("PlayerName", "Racer");
        Assert.Equal("Racer", Status.PlayerName);

        // A private room nobody made.
        Enter("RoomName", "NoSuchRoom");
        string error = Type("tap JoinPrivate", "wait 1", "show");
        Assert.Contains("popups: PrivateRoomErrorPopup", error);
        Assert.Contains("roomName=NoSuchRoom", error);
        Type("tap CloseButton", "wait 1");

        // A private room of one's own waits for a friend, its name to share; back leaves it.
        string room = Type("tap CreatePrivate", "wait 2", "show");
        Assert.Contains("interface: MultiplayerWaitingInterface", room);
        Assert.Contains("playerRoomNameText=Racer_Room", room);
        Assert.Contains("interface: MultiplayerInterface", Type("tap BackButton", "wait 3", "show"));

        // No public room of this tier: a one-player room races a bot with the same upgrades.
        string waiting = Type("tap JoinRandom", "wait 2", "show");
        Assert.Contains("interface: MultiplayerWaitingInterface", waiting);
        Assert.Contains("name=Racer", waiting);
        Assert.Contains("scene: Level_1_Forest", Type("wait 7", "show"));
        Type("touch", "wait 1");
        string result = RaceToTheLine();
        int bonuses = LevelManager.Instance.GetPerfectShiftPrize() + LevelManager.Instance.GetGoodShiftPrize();
        int prize = Status.multiplayerMoneyPrize[1];
        Assert.Contains("titleText=<color=#00FF41>WINNER</color>", result);
        Assert.Contains("levelPrize=" + prize.ToString("N0"), result);

        Type("tap ContinueButton", "wait 3");
        Assert.Equal(dollars + prize + bonuses, Status.TotalDollars);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void ATier99CarRacesForTheLastMultiplayerPrize()
    {
        StartInGarage();
        // A subscriber who drives an exclusive car.
        var white = new CustomColor(1, 1, 1, 1);
        Status.UserHaveSubscription = true;
        Status.MyCars.Add(new MyCar("KoenigseggRegera", 99, new UpgradeVisual(white, white, white, "Wheel1"), false));
        Status.SelectedCar = "KoenigseggRegera";
        Type("tap Play", "wait 3", "tap MultiplayerChallenge", "wait 2", "tap JoinRandom", "wait 9");
        Assert.Contains("scene: Level_1_Forest", Type("show"));
        Assert.Equal(Status.multiplayerMoneyPrize.Last(), Status.levelPrize);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void AWonRaceReportsTheAchievementAndTheRecordThatStatsShows()
    {
        // Nine wins before this one.
        StartInUpgradedCar(seed: () =>
        {
            for (int i = 0; i < 9; i++)
            {
                Status.IncreaseAchievementProperty(PropetyToCount.WinRaces);
            }
        });
        int progress = Social.ReportedProgress.Count, scores = Social.ReportedScores.Count;
        Type("tap Play", "wait 2", "tap Championship_1", "wait 1", "tap RaceButton", "wait 3", "touch", "wait 1");
        Assert.Contains("titleText=<color=#00FF41>WINNER</color>", RaceToTheLine());
        float time = LevelManager.Instance.GetPlayerTime();
        bool quarter = Status.RaceDistance == 402;
        Assert.Equal(10, Status.GetAchievementPropertyVaue(PropetyToCount.WinRaces));
        Assert.True(Status.GetAchievementPropertyVaue(PropetyToCount.PerfectShifts) > 0);
        Assert.Equal(new[] { ("ACHIEVEMENT_ID_ROOKIE_RACER", 100.0) }, Social.ReportedProgress.Skip(progress));
        Assert.Equal(new[] { (quarter ? "LEADERBOARD_ID_QUARTER_MILE" : "LEADERBOARD_ID_HALF_MILE", long.Parse(time.ToString("0.000", CultureInfo.InvariantCulture).Replace(".", ""))) }, Social.ReportedScores.Skip(scores));

        // The crate won opens at once; its prizes are taken one by one.
        Type("tap ContinueButton", "wait 3", "tap ClaimButton", "wait 1");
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
    public void LeavingTheGameSchedulesANotificationPerTimerAndReturningCancelsThem()
    {
        StartInGarage(() => Status.ReceivedBox = (int)BoxType.Racing);
        // A crate opening and the next daily reward: two timers.
        Type("tap ClaimButton", "wait 1", "tap Slot_1", "wait 1", "tap OpenButton", "wait 1");
        Type("tap DailyRewardButton", "wait 1", "tap Day_1", "wait 2", "tap GetPrizeButton", "wait 1");
        List<TimeHolder> timers = Status.GetTimeHodler();
        Assert.Equal(2, timers.Count);

        // Notifications are off at first.
        Type("focus off");
        Assert.Empty(NotificationManager.Scheduled);
        Type("focus on", "tap SettingsButton", "wait 1", "tap OnNotificationButton", "tap CloseButton", "wait 1");

        Type("focus off");
        Assert.Equal(new[] { "Prize crate open!", "Claim your daily reward now!" }, NotificationManager.Scheduled.Select(n => n.Message));
        for (int i = 0; i < timers.Count; i++)
        {
            TimeSpan left = TimeSpan.Parse(timers[i].expireTime) - (DateTime.Now - DateTime.FromBinary(Convert.ToInt64(timers[i].time)));
            Assert.InRange((left - NotificationManager.Scheduled[i].Delay).TotalSeconds, -1, 1);
            Assert.InRange(NotificationManager.Scheduled[i].Delay, TimeSpan.Parse(timers[i].expireTime) - TimeSpan.FromMinutes(1), TimeSpan.Parse(timers[i].expireTime));
        }
        Type("focus on");
        Assert.Empty(NotificationManager.Scheduled);
        Assert.Empty(Engine.Exceptions);
    }
}
