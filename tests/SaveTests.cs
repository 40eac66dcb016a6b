/*
 * Writes progress, quits and starts again through the GameTest helpers, then reads Status for what
 * the save brought back: a crate timer and the start count, or a fresh first start when the save
 * file holds text that is no save.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// Job 24: progress is kept in the save file across starts.
public class SaveTests : GameTest
{
    [Fact]
    public void ATimerAndTheStartCountComeBackAfterARestart()
    {
        StartInGarage(() => Status.ReceivedBox = (int)BoxType.Racing);
        Type("tap ClaimButton", "wait 1", "tap Slot_1", "wait 1", "tap OpenButton", "wait 1");
        TimeHolder timer = Status.GetTimeHodler().Single(t => t.timeName == BoxType.Racing + "_1");
        int starts = Status.NumberOfEnterInGame;
        Type("quit");

        StartGame();
        Assert.Equal(timer.time, Status.GetTimeHodler().Single(t => t.timeName == timer.timeName).time);
        // Each start is counted once, so the restart must add exactly one.
        Assert.Equal(starts + 1, Status.NumberOfEnterInGame);
        Assert.Contains("timeLeft=01:59:", Type("wait 3", "show"));
    }

    [Fact]
    public void AnUnreadableSaveStartsTheGameFresh()
    {
        File.WriteAllText(Path.Combine(DataFolder, "Values"), "not a save");
        StartGame();
        Assert.Equal(1, Status.NumberOfEnterInGame);
        Assert.Contains("scene: Tutorial", Type("wait 3", "show"));
    }
}
