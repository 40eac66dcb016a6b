using System;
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

    protected void StartGame()
    {
        GameHost.Start(DataFolder);
    }

    // A player past the first-run tutorials: the garage comes up at start.
    protected void StartInGarage()
    {
        StartGame();
        foreach (TutorialTypes tutorial in Enum.GetValues(typeof(TutorialTypes)))
        {
            Status.AddTutorialSequence(tutorial);
        }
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
