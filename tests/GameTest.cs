using System;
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
        var white = new CustomColor(1, 1, 1, 1);
        Status.MyCars.Add(new MyCar("VolkswagenGolfGTI", 1, new UpgradeVisual(white, white, white, "Wheel1"), false));
        Status.SelectedCar = "VolkswagenGolfGTI";
        seed?.Invoke();
        Status.SaveGameStatus(true);
        StartGame();
        Type("wait 3");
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
