/*
 * Drives the garage and its popups with typed taps and reads the printed screen back. It covers
 * each TopBar screen and the way home, the map's mirror prize past the last tier, a tutorial that
 * finds no button, and each side popup's effect on Status, opened links and the quit flag.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// Jobs 3 and 22: the garage screens through TopBar, the other popups.
public class ScreenTests : GameTest
{
    [Fact]
    public void EachGarageScreenLoadsInTurnAndBackReturnsHome()
    {
        StartInGarage();
        string home = Type("show");
        Assert.Contains("interface: TopBar > GarageHomeInterface", home);
        Assert.Contains("coinsText=" + Status.TotalCoins.ToString("N0"), home);
        Assert.Contains("dollarsText=" + Status.TotalDollars.ToString("N0"), home);
        Transform camera = Object.FindObjectOfType<GarageManager>().cameraTransform;
        // The home camera angle is kept to show that opening a screen turns the camera away from
        // it.
        Quaternion homeView = camera.rotation;

        // Each pair is the button typed and the interface name it must print under TopBar; Back
        // after each one must land on home before the next button is tapped.
        foreach (var (button, screen) in new[] { ("MyCars", "MyCarsInterface"), ("BuyCars", "BuyCarsInterface"), ("Upgrades", "UpgradeInterface"), ("Visual", "SelectVisualInterface") })
        {
            Assert.Contains("interface: TopBar > " + screen, Type("tap " + button, "wait 2", "show"));
            Assert.Contains("interface: TopBar > GarageHomeInterface", Type("tap BackButton", "wait 2", "show"));
        }

        Type("tap MyCars", "wait 2");
        Assert.NotEqual(homeView, camera.rotation);
        // The typed back key, not the on-screen BackButton, must also return home.
        Assert.Contains("interface: TopBar > GarageHomeInterface", Type("back", "wait 2", "show"));
        Assert.Empty(Engine.Exceptions);
    }

    // Past the last tier the mirror challenge offers the prize table's last prize.
    [Fact]
    public void TheMapPastTheLastTierOffersTheLastMirrorPrize()
    {
        // With tier 8 completed the map is past its last tier: it must show 16,000, and the race
        // started from it must set that same levelPrize.
        StartInGarage(() => Status.TierCompleteChampionship = 8);
        Assert.Contains("prizeValue=16,000", Type("tap Play", "wait 3", "show"));
        Type("tap MirrorChallenge", "wait 1", "tap RaceButton", "wait 3");
        Assert.Equal(16000, Status.levelPrize);
        Assert.Empty(Engine.Exceptions);
    }

    // A tutorial whose button is not on screen shows no overlay, so it leaves the game's speed
    // alone: nothing would set it back.
    [Fact]
    public void ATutorialWithNoButtonToPointAtLeavesTheSpeedAlone()
    {
        StartGame();
        // Slot_9 is not on screen, so the tutorial has nothing to point at and timeScale must stay
        // at 1.
        GameManager.Instance.TutorialManager.LoadInterfaceTutorial(TutorialTypes.TutorialOpenUltimateCratePopup, "Slot_9", HandDirection.Left, true, 0.5f);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void TheOtherPopupsOpenDoWhatTheySayAndClose()
    {
        // Setting the start count to the rate popup's frequency makes the rate popup open on
        // entering the garage.
        StartInGarage(() => Status.NumberOfEnterInGame = Status.frequencyToShowRatePopup);
        Assert.Contains("popups: RatePopup", Type("show"));
        Type("tap Great", "wait 1");
        Assert.True(Status.RateSeen);
        Assert.Contains("market://details", Application.OpenedUrls.Last());

        Assert.Contains("popups: AboutPopup", Type("tap AboutButton", "wait 1", "show"));
        Type("tap FacebookButton", "tap CloseButton", "wait 1");
        Assert.Contains("fb.com", Application.OpenedUrls.Last());

        Assert.Contains("popups: StatsPopup", Type("tap StatsButton", "wait 1", "show"));
        Type("tap CloseButton", "wait 1");

        int coins = Status.TotalCoins;
        Assert.Contains("popups: SubscribePopup", Type("tap SubscribeButton", "wait 1", "show"));
        // The subscribe button is tapped in two separate openings of the popup, and the coins must
        // rise by 10 in all.
        Type("tap SubscribeYoutubeButton", "wait 1", "tap SubscribeButton", "wait 1", "tap SubscribeYoutubeButton", "wait 1");
        Assert.Equal(coins + 10, Status.TotalCoins);

        Assert.Contains("popups: InstallGamesPopup", Type("tap InstallGamesButton", "wait 1", "show"));
        Type("tap CloseButton", "wait 1");

        Assert.Contains("popups: ExitPopup", Type("tap ExitButton", "wait 1", "show"));
        // An empty popups line means the exit popup closed and nothing else is open.
        Assert.Contains("popups: \n", Type("tap NoButton", "wait 1", "show"));
        Type("tap ExitButton", "wait 1", "tap YesButton");
        Assert.True(GameHost.Quit);
        Assert.Empty(Engine.Exceptions);
    }
}
