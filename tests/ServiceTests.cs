/*
 * Checks the settings and the online services through typed taps and test switches on the stubbed
 * services: PlayFabClientAPI.TestUnreachable, FB.TestShareCancelled and
 * StandardPurchasingModule.TestPaid are set before one action and reset in a finally block, so a
 * failing assert cannot leave them on for the tests after. Results are read from Status, the
 * SettingsManager, the printed screen and recorders such as NotificationManager.Scheduled and
 * FbFunctions.logMessage. Where a change must outlast a restart, the test quits and starts again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.SimpleAndroidNotifications;
using Facebook.Unity;
using PlayFab;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

// Jobs 18-20 and 23: settings, cloud save and load, the multiplayer lobby and race,
// notifications; the Facebook sign-in and share.
public class ServiceTests : GameTest
{
    [Fact]
    public void SettingsAreAppliedAndSaved()
    {
        StartInGarage();
        Type("tap SettingsButton", "wait 1");
        // The arrows step units to MPH, graphics to LOW and resolution to MEDIUM; the On and Off
        // buttons set antialiasing, mirror and notifications directly.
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
        // The width must still be 1440 after the restart, so the saved resolution level has to be
        // applied again at start.
        Assert.Equal(1440, Screen.width);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void TheCloudKeepsTheSaveAndGivesItBack()
    {
        // The cloud save must hold 5000. It is set before the save so that the later change to 100
        // can be undone by loading.
        StartInGarage(() => Status.TotalDollars = 5000);
        Assert.Contains("popups: CloudPopup", Type("tap SettingsButton", "wait 1", "tap CloudButton", "wait 1", "show"));
        string saved = Type("tap SaveGameButton", "wait 1", "show");
        Assert.Contains("popups: SaveLoadCloudPopup", saved);
        // The popup prints its title and state together; SUCCESSFUL for both save and load is what
        // tells this case apart from the failed sign-in.
        Assert.Contains("titlePopup=SAVE GAME | stateText=SUCCESSFUL", saved);
        Type("tap CloseButton", "wait 1");

        // Progress changes after the cloud save; loading brings the saved one back.
        Status.TotalDollars = 100;
        string loaded = Type("tap SettingsButton", "wait 1", "tap CloudButton", "wait 1", "tap LoadGameButton", "wait 1", "show");
        Assert.Contains("titlePopup=LOAD GAME | stateText=SUCCESSFUL", loaded);
        // Loading must replace the local 100 with the cloud's 5000 at once, and the restart shows
        // that the loaded value was also written to the local save.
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
        // With PlayFab unreachable, the save goes through a sign-in first, and the popup must
        // report LOGIN and FAILED.
        PlayFabClientAPI.TestUnreachable = true;
        try
        {
            string shown = Type("tap SettingsButton", "wait 1", "tap CloudButton", "wait 1", "tap SaveGameButton", "wait 1", "show");
            Assert.Contains("titlePopup=LOGIN | stateText=FAILED", shown);
            // The close button must stay switched on after a failure; otherwise the popup could
            // not be dismissed.
            Assert.DoesNotContain("CloseButton(off)", shown);
            Assert.Contains("popups: \n", Type("tap CloseButton", "wait 1", "show"));
        }
        finally
        {
            PlayFabClientAPI.TestUnreachable = false;
        }
    }

    [Fact]
    public void FacebookSignInAsksToPublishACancelledShareIsNoSuccessAndUserInfoComesBack()
    {
        StartInGarage();
        // Signs in from the cloud popup, then closes both popups; the access token's permissions
        // must then include publishing.
        Type("tap SettingsButton", "wait 1", "tap CloudButton", "wait 1", "tap LoginButton", "wait 1", "tap CloseButton", "wait 1", "tap CloseButton", "wait 1");
        Assert.Contains("publish_actions", AccessToken.CurrentAccessToken.Permissions);

        // The player closes the share dialog without sharing, then shares.
        FB.TestShareCancelled = true;
        try
        {
            Type("tap FacebookButton", "wait 1");
        }
        finally
        {
            FB.TestShareCancelled = false;
        }
        // A cancelled share must leave no success message, while the completed share that follows
        // must add one.
        Assert.DoesNotContain("Fb Feed Success", FbFunctions.logMessage);
        Type("tap FacebookButton", "wait 1");
        Assert.Contains("Fb Feed Success", FbFunctions.logMessage);

        FbUser user = null;
        // The name is checked right after the call, so the user info must arrive before
        // GetUserInfo returns; otherwise user stays null and the check fails.
        GameManager.Instance.FbFunctions.GetUserInfo(info => user = info);
        Assert.Equal("Player", user?.name);
        Assert.Empty(Engine.Exceptions);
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
        // JoinPrivate must start switched off while the other three lobby buttons are on.
        Assert.Contains("buttons: CreateRoom, JoinRandom, CreatePrivate, JoinPrivate(off)", lobby);
        Type("type PlayerName Racer");
        Assert.Equal("Racer", Status.PlayerName);

        // A private room nobody made.
        string error = Type("type RoomName NoSuchRoom", "tap JoinPrivate", "wait 1", "show");
        Assert.Contains("popups: PrivateRoomErrorPopup", error);
        Assert.Contains("roomName=NoSuchRoom", error);
        Type("tap CloseButton", "wait 1");

        // A private room of one's own waits for a friend, its name to share; back leaves it.
        string room = Type("tap CreatePrivate", "wait 2", "show");
        Assert.Contains("interface: MultiplayerWaitingInterface", room);
        // The private room is named from the player name with _Room appended: Racer gives
        // Racer_Room.
        Assert.Contains("playerRoomNameText=Racer_Room", room);
        Assert.Contains("interface: MultiplayerInterface", Type("tap BackButton", "wait 3", "show"));

        // No public room of this tier: a one-player room races a bot with the same upgrades.
        string waiting = Type("tap JoinRandom", "wait 2", "show");
        Assert.Contains("interface: MultiplayerWaitingInterface", waiting);
        Assert.Contains("name=Racer", waiting);
        // With no opponent joining, the room must reach the race scene within the next seven
        // seconds, against a bot.
        Assert.Contains("scene: Level_1_Forest", Type("wait 7", "show"));
        Type("touch", "wait 1");
        string result = RaceToTheLine();
        int bonuses = LevelManager.Instance.GetPerfectShiftPrize() + LevelManager.Instance.GetGoodShiftPrize();
        // For this tier-1 car the expected prize is element 1 of multiplayerMoneyPrize.
        int prize = Status.multiplayerMoneyPrize[1];
        Assert.Contains("titleText=<color=#00FF41>WINNER</color>", result);
        Assert.Contains("levelPrize=" + prize.ToString("N0"), result);

        Type("tap ContinueButton", "wait 3");
        // After Continue the money is the starting dollars plus the table prize plus the
        // perfect-shift and good-shift bonuses.
        Assert.Equal(dollars + prize + bonuses, Status.TotalDollars);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void ATier99CarRacesForTheLastMultiplayerPrize()
    {
        // A player who drives an exclusive car and subscribes in the store.
        StartInGarage(() =>
        {
            Status.MyCars.Add(StockCar("KoenigseggRegera", 99));
            Status.SelectedCar = "KoenigseggRegera";
        });
        // TestPaid makes the store report the subscription as paid, so the purchase completes with
        // no real payment.
        StandardPurchasingModule.TestPaid = true;
        try
        {
            // The subscription button is named Button_ followed by the integer value of the
            // product's enum member.
            Type("tap BuyCars", "wait 2", "tap Tier_99", "wait 1", "tap Button_" + (int)ShopProductNames.Subscription, "wait 0.5");
        }
        finally
        {
            StandardPurchasingModule.TestPaid = false;
        }
        Assert.True(Status.UserHaveSubscription);
        // Unsubscribed at start, the garage took a tier-1 car: the player chooses the exclusive one again.
        Type("tap CloseButton", "wait 1", "tap BackButton", "wait 2", "tap MyCars", "wait 2", "tap Tier_99", "tap TopCar_KoenigseggRegera", "tap SelectCar", "wait 2");
        Assert.Equal("KoenigseggRegera", Status.SelectedCar);
        Type("tap Play", "wait 3", "tap MultiplayerChallenge", "wait 2", "tap JoinRandom", "wait 9");
        Assert.Contains("scene: Level_1_Forest", Type("show"));
        // The tier-99 car must race for the last entry of the multiplayer prize table.
        Assert.Equal(Status.multiplayerMoneyPrize.Last(), Status.levelPrize);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void LeavingTheGameSchedulesANotificationPerTimerAndReturningCancelsThem()
    {
        // A racing crate waits to be claimed; opening it from slot 1 starts the first timer.
        StartInGarage(() => Status.ReceivedBox = (int)BoxType.Racing);
        // A crate opening and the next daily reward: two timers.
        Type("tap ClaimButton", "wait 1", "tap Slot_1", "wait 1", "tap OpenButton", "wait 1");
        // Claiming day 1 of the daily reward starts the second timer.
        Type("tap DailyRewardButton", "wait 1", "tap Day_1", "wait 2", "tap GetPrizeButton", "wait 1");
        List<TimeHolder> timers = Status.GetTimeHodler();
        Assert.Equal(2, timers.Count);

        // Notifications are off at first.
        Type("focus off");
        Assert.Empty(NotificationManager.Scheduled);
        Type("focus on", "tap SettingsButton", "wait 1", "tap OnNotificationButton", "tap CloseButton", "wait 1");

        Type("focus off");
        // There is one notification per timer, in the timer list's order: the crate first, then
        // the daily reward.
        Assert.Equal(new[] { "Prize crate open!", "Claim your daily reward now!" }, NotificationManager.Scheduled.Select(n => n.Message));
        for (int i = 0; i < timers.Count; i++)
        {
            // Time left is the timer's expireTime span minus the time since its start, which is
            // stored as a DateTime binary in a string. For example, an expireTime of 02:00:00
            // started 10 minutes ago leaves 01:50:00.
            TimeSpan left = TimeSpan.Parse(timers[i].expireTime) - (DateTime.Now - DateTime.FromBinary(Convert.ToInt64(timers[i].time)));
            // The delay was computed earlier than the time left here. So it may exceed that time
            // left by up to 5 s, or fall short of it by up to 1 s.
            Assert.InRange((left - NotificationManager.Scheduled[i].Delay).TotalSeconds, -5, 1);
            // The delay must also lie between the timer's full length and one minute less, which
            // holds only for timers started just now.
            Assert.InRange(NotificationManager.Scheduled[i].Delay, TimeSpan.Parse(timers[i].expireTime) - TimeSpan.FromMinutes(1), TimeSpan.Parse(timers[i].expireTime));
        }
        Type("focus on");
        // Regaining focus must cancel every scheduled notification.
        Assert.Empty(NotificationManager.Scheduled);
        Assert.Empty(Engine.Exceptions);
    }
}
