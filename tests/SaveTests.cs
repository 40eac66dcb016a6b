using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Job 24: progress is kept in the save file across starts.
public class SaveTests : GameTest
{
    [Fact]
    public void SettingsAndProgressComeBackAfterARestart()
    {
        StartInGarage(() => Status.ReceivedBox = (int)BoxType.Racing);
        Type("tap ClaimButton", "wait 1", "tap Slot_1", "wait 1", "tap OpenButton", "wait 1");
        TimeHolder timer = Status.GetTimeHodler().Single(t => t.timeName == BoxType.Racing + "_1");
        Type("tap SettingsButton", "wait 1", "tap RightArrowLanguageButton", "tap RightArrowUnitsButton", "tap CloseButton", "wait 1", "quit");
        SuportedLanguages language = GameManager.Instance.SettingsManager.Language;
        Metrics units = GameManager.Instance.SettingsManager.Metric;
        int starts = Status.NumberOfEnterInGame;

        StartGame();
        Assert.Equal(SuportedLanguages.FR, language);
        Assert.Equal(language, GameManager.Instance.SettingsManager.Language);
        Assert.Equal(units, GameManager.Instance.SettingsManager.Metric);
        Assert.Equal(Metrics.Imperial, units);
        Assert.Equal(timer.time, Status.GetTimeHodler().Single(t => t.timeName == timer.timeName).time);
        Assert.Equal(starts + 1, Status.NumberOfEnterInGame);
        Assert.Equal("VolkswagenGolfGTI", Status.SelectedCar);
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
