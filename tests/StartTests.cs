/*
 * Starts the game twice: a fresh run should open the tutorial race with its in-game interface and
 * loaded car data, and a run after the tutorial step is saved should open the garage home screen.
 */
using Xunit;

// Job 1: the game starts from the host.
public class StartTests : GameTest
{
    [Fact]
    public void FirstRunShowsTheTutorialRaceThenLaterRunsTheGarage()
    {
        StartGame();
        string shown = Type("wait 3", "show");
        Assert.Contains("scene: Tutorial", shown);
        Assert.Contains("interface: InGameInterface", shown);
        Assert.True(Status.CarInfo.Count > 0);

        // The tutorial step is recorded and saved before restarting, so the second start begins
        // from a status that has passed the tutorial.
        Status.AddTutorialSequence(TutorialTypes.TutorialAccPedalPopup);
        Status.SaveGameStatus(true);

        StartGame();
        shown = Type("wait 3", "show");
        Assert.Contains("scene: Garage", shown);
        Assert.Contains("interface: TopBar > GarageHomeInterface", shown);
        Assert.Contains("myCarsText=MY CARS", shown);
    }
}
