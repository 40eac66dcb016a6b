using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Job 24: progress is kept in the save file across starts.
public class SaveTests : GameTest
{
    [Fact]
    public void SettingsAndProgressComeBackAfterARestart()
    {
        StartInGarage();
        Type("tap SettingsButton", "wait 1", "tap RightArrowLanguageButton", "tap RightArrowUnitsButton", "wait 1");
        SuportedLanguages language = GameManager.Instance.SettingsManager.Language;
        Metrics units = GameManager.Instance.SettingsManager.Metric;
        Status.ReceivedBox = (int)BoxType.Racing;
        Status.SaveGameStatus();
        int starts = Status.NumberOfEnterInGame;

        StartGame();
        Assert.Equal(language, GameManager.Instance.SettingsManager.Language);
        Assert.Equal(units, GameManager.Instance.SettingsManager.Metric);
        Assert.Equal((int)BoxType.Racing, Status.ReceivedBox);
        Assert.Equal(starts + 1, Status.NumberOfEnterInGame);
        Assert.True(Status.TutorialWasSeen(TutorialTypes.TutorialAccPedalPopup));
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
