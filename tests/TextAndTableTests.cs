using System;
using System.Linq;
using UnityEngine;
using Xunit;

// Job 1's texts and tables, and the race card of job 9 with its gate: what the screens show comes
// from the XML tables and the text table, in the current language.
public class TextAndTableTests : GameTest
{
    [Fact]
    public void TextsAreUpperCasedInTheCurrentLanguageAndUnknownIdsGiveNull()
    {
        StartInGarage();
        Assert.Equal(SuportedLanguages.EN, TextLoaderManager.GetCurrentLanguage());
        Assert.Equal("PLAY", TextLoaderManager.GetText(TextIds.Play.ToString()));
        Assert.Null(TextLoaderManager.GetText("NoSuchText"));

        Assert.Contains("titleText=SETTINGS", Type("tap SettingsButton", "wait 1", "show"));
        string shown = Type("tap RightArrowLanguageButton", "wait 0.5", "show");
        Assert.Equal(SuportedLanguages.FR, GameManager.Instance.SettingsManager.Language);
        Assert.Contains("titleText=PARAMÈTRES", shown);
        Assert.Equal("JOUER", TextLoaderManager.GetText(TextIds.Play.ToString()));
    }

    [Fact]
    public void TheMapPopupShowsTheRaceCardFromTheRaceTable()
    {
        StartInGarage();
        RaceXMLColumns race = XMLReader.LoadRaceData(RaceTypes.Championship.ToString()).First(r => r.Tier == 1 && r.RaceNumber == 1);
        int races = XMLReader.LoadRaceData(RaceTypes.Championship.ToString()).Count(r => r.Tier == 1);

        Assert.Contains("interface: MapInterface", Type("tap Play", "wait 3", "show"));
        string card = Type("tap Championship_1", "wait 1", "show");
        Assert.Contains("popups: MapPopup", card);
        Assert.Contains("titleText=CHAMPIONSHIP", card);
        Assert.Contains("moneyPrizeText=" + race.WinPrize.ToString("N0"), card);
        Assert.Contains("raceTypeText=" + (race.Distance == 402 ? "1/4" : "1/2") + " MILE", card);
        Assert.Contains("raceNumberText=1/" + races, card);
        Assert.Contains(">1</color>", card);

        // The pilot challenge asks for a manual car: with an automatic one its race can't be started.
        card = Type("tap CloseButton", "wait 1", "tap PilotChallenge_1", "wait 1", "show");
        Assert.Contains("MANUAL CAR REQUIRED", card);
        Assert.Contains("scene: Map", Type("tap RaceButton", "wait 3", "show"));
    }

    // The quick race's blueprint prize stays locked when its cooldown ends and no car can take it.
    [Fact]
    public void TheQuickRaceBlueprintPrizeStaysLockedWhenNoCarCanTakeIt()
    {
        StartInGarage(() => Status.DealerCars = Status.CarInfo.Where(c => c.Tier == 2).Select(c => new DealerCar(c.CarName, 0)).ToList());
        Type("tap Play", "wait 3");
        Status.AddTimeToTimeHolder("QuickRace_Time", DateTime.Now.ToBinary().ToString(), TimeSpan.FromSeconds(1).ToString());
        Assert.Contains("BlueprintButton(off)", Type("tap QuickRace", "wait 3", "show"));
        Type("tap BlueprintButton", "wait 0.5");
        Assert.Empty(Engine.Exceptions);
    }
}
