using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test gets its own data folder (Application.persistentDataPath) and starts the game through
// the host's own setup, then types the player's commands.
public abstract class GameTest : IDisposable
{
    protected readonly string DataFolder = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        Directory.CreateDirectory(DataFolder);
    }

    // The pedal's colour, the game's shift light, as the player sees it in a race.
    protected ShiftPerformance light;

    protected void StartGame()
    {
        GameHost.Start(DataFolder);
        // A start clears the game's static events as a new process has them: the player looks again.
        InGameInterface.onChangePadelColor += performance => light = performance;
    }

    // Presses the pedal below the perfect zone and lets go above it until the race starts.
    protected void HoldThePedalInThePerfectZoneUntilTheStart()
    {
        bool down = false;
        var watch = Stopwatch.StartNew();
        while (!Type("show").Contains("speedMetricText=") && watch.Elapsed.TotalSeconds < 20)
        {
            if (!down && (light == ShiftPerformance.Early || light == ShiftPerformance.Good))
            {
                Type("down Accelerate");
                down = true;
            }
            else if (down && light == ShiftPerformance.Late)
            {
                Type("up Accelerate");
                down = false;
            }
            else
            {
                Type("wait 0.02");
            }
        }
    }

    // A player past the first-run tutorials with one car (what buying the first car leaves):
    // the garage comes up at start. seed changes the progress further before it is saved; the
    // unseen tutorials are left out.
    protected void StartInGarage(Action seed = null, params TutorialTypes[] unseen)
    {
        StartGame();
        foreach (TutorialTypes tutorial in Enum.GetValues(typeof(TutorialTypes)))
        {
            if (Array.IndexOf(unseen, tutorial) < 0)
            {
                Status.AddTutorialSequence(tutorial);
            }
        }
        Status.MyCars.Add(StockCar("VolkswagenGolfGTI", 1));
        Status.SelectedCar = "VolkswagenGolfGTI";
        seed?.Invoke();
        Status.SaveGameStatus(true);
        StartGame();
        Type("wait 3");
    }

    // A car as the dealer hands it over: white, the first rims.
    protected static MyCar StockCar(string name, int tier, bool manual = false)
    {
        var white = new CustomColor(1, 1, 1, 1);
        return new MyCar(name, tier, new UpgradeVisual(white, white, white, "Wheel1"), manual);
    }

    // The player's Golf (or the car given) with the first nitro stage the tutorials buy and two
    // engine and turbo stages: a stock car with perfect shifts only draws level with the bot,
    // which launches and shifts perfectly.
    protected void StartInUpgradedCar(string car = "VolkswagenGolfGTI", Action seed = null)
    {
        StartInGarage(() =>
        {
            Status.MyCars[0] = StockCar(car, 1);
            Status.SelectedCar = car;
            List<UpgradeMechanic> upgrades = Status.MyCars[0].upgradeMechanic;
            upgrades[(int)UpgradeType.Nitro].UpgradeNumber = 1;
            upgrades[(int)UpgradeType.Engine].UpgradeNumber = 2;
            upgrades[(int)UpgradeType.Turbo].UpgradeNumber = 2;
            seed?.Invoke();
        });
    }

    // Drives until `until` shows, returning that screen; `during` gets each screen before. With
    // byTheLight the player shifts up once each time the light turns perfect (or late, when it
    // was missed).
    protected string DriveUntil(string until, Action<string> during, bool byTheLight = true)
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

    // From the start line to the result: the revs held in the perfect zone, shifts on the light,
    // nitro in second gear.
    protected string RaceToTheLine()
    {
        bool nitro = false;
        HoldThePedalInThePerfectZoneUntilTheStart();
        DriveUntil("popups: LevelCompletePopup", s =>
        {
            if (!nitro && s.Contains("gearNumberText=2nd"))
            {
                nitro = true;
                Type("tap Nitro");
            }
        });
        return Type("wait 1", "show");
    }

    // Types the lines in turn; returns what they printed.
    protected string Type(params string[] lines)
    {
        var output = new StringBuilder();
        foreach (string line in lines)
        {
            output.Append(GameHost.Run(line));
        }
        return output.ToString();
    }

    protected static GameStatusTracker Status => GameManager.Instance.GameStatus;

    public void Dispose()
    {
        Engine.Reset();
        try
        {
            Directory.Delete(DataFolder, true);
        }
        catch (IOException)
        {
        }
    }
}
