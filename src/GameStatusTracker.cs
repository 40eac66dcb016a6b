/*
 * Keeps the player's saved progress in one SavedProperties object and gives typed access to it,
 * along with race, time-trial, car and upgrade tables that XMLReader loads on first use. Each
 * change to saved data sets saveRequested. SaveGameStatus writes through SaveManager only when
 * that flag is set or forceSave is passed, and SaveComplete clears the flag only on success.
 * userSavedProperties stays null until LoadComplete or SetUserSavedProperties assigns it, so
 * LoadGameStatus must have delivered its result before any saved-data accessor runs. Championship
 * lookups other than time trials need PopulateChampionshipData to have run first. A few setters
 * (MyCars, the two time records, SetUserSavedProperties) save at once instead of waiting for a
 * later SaveGameStatus call.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using UnityEngine;
using UnityEngine.Events;
using System.Security.Cryptography;

/// <summary>
/// Identifiers stored in the saved tutorialSeens list. No values are given, so each member's value
/// is its position in this list.
/// </summary>
public enum TutorialTypes
{
    HomeIntro,
    HomeQuickRace,
    Health,
    VisualUpgrade,
    DealerAndUpgradeShop,
    DragRaceTips,
    UpgradeDescription,
    CameraPosition,
    Achievements,
    BlueprintDescription,
    AddGPSignal,
    MapTutorial,
    UpgradePopup,
    CollectionTutorial,
    RacingTutorial,
    TimeTrialTutorial,
    MulticarTutorial,
    Shifting,
    GPSignal,
    TimeTrialSimpleExit,
    AutomaticGearbox,
    MulticarCompleted,
    Subscribe,
    TutorialAccPedalPopup,
    TutorialBlueprintsPopup,
    TutorialBuyCarTier2,
    TutorialBuyCarsPopup,
    TutorialBuyNitroFirstUpgradePopup,
    TutorialBuyNitroSecondUpgradePopup,
    TutorialClaimDailyRewardPopup,
    TutorialDailyRewardPopup,
    TutorialForceShiftGearPopup,
    TutorialGiveSomeCoinsPopup,
    TutorialManualShiftInGamePopup,
    TutorialNitroInGamePopup,
    TutorialOpenCrateOnTime,
    TutorialOpenCrateOnTimePopup,
    TutorialOpenUltimateCrateOnCoins,
    TutorialOpenUltimateCratePopup,
    TutorialRaceFirstTime,
    TutorialRaceSecondTime,
    TutorialRatePopup,
    TutorialRememberToOpenBoxFirstPopup,
    TutorialRememberToOpenBoxSecondPopup,
    TutorialRememberToOpenBoxOnTimeFirstPopup,
    TutorialRememberToOpenBoxOnTimeSecondPopup,
    TutorialSelectFirstRaceMap,
    TutorialSelectSecondRaceMap,
    TutorialShiftGearPopup,
    TutorialUpgradeNitroPopup,
    TutorialUpgradePopup
}

/// <summary>
/// Holds all player state plus the cached XML tables, and routes every saved-data change through
/// the saveRequested flag.
/// </summary>
public class GameStatusTracker 
{
    /// <summary>
    /// When true, TutorialWasSeen reports every tutorial as already seen, so no tutorial flow
    /// starts.
    /// </summary>
    private bool debugMode = false;

    /// <summary>
    /// Shared by LoadGameStatus and SaveGameStatus to build the path under
    /// Application.persistentDataPath, so changing it moves both the read and the write.
    /// </summary>
    public static string fileName = "Values";
    public LevelNames currentLevel;

    public int interstitialFrequency = 2;
    public int showInterstitialNumber = 1;
    public DailyRewardProprty dailyRewardPrize;

    public Operation saveLoadCloudOperation;



    public string MenuSelectedCar;
    /// <summary>
    /// A null or empty saved name falls back to defaultCar, so a fresh save behaves as if the
    /// default car is selected. CurrentTier and GetTuningValues rely on this to take their default
    /// branches.
    /// </summary>
    public string SelectedCar
    {
        get
        {
            if (string.IsNullOrEmpty(userSavedProperties.selectedCar))
            {
                return defaultCar;
            }
            return userSavedProperties.selectedCar;
        }

        set
        {
            userSavedProperties.selectedCar = value;
            saveRequested = true;
        }
    }

   

    /// <summary>
    /// Null until PopulateChampionshipData fills it. GetChampionshipData, GetRacePrize and
    /// GetMaxRaceNumber read it without checking for null.
    /// </summary>
    private List<XMLChampionship> xmlChamiponship;

    private List<TimeTrialXML> xmlTimeTrialChamiponship;

    /// <summary>
    /// Zero means unset. The RaceDistance getter then reports 402 instead.
    /// </summary>
    private int raceDistance;
    public List<string> botName = new List<string>();

    public int botUpgrades;
    public UpgradeVisual upgradeVisual;
    public int levelPrize;
    public int blueprintPrize;
    public RaceTypes lastRaceType;
    public int lastRaceTier;
    public string carWillReceiveBlueprint;

    public string playerCarName;
    public int playerTierNumber;

    public SceneNames lastScene = SceneNames.Garage;
    public bool useRealOponent;
    public MyCar oponentCar;

    public bool showSubscription = true;
    public bool rateWasSeenThisSession;
    public float timeTrialTargetTime;
    public int raceNumberForAnimationToWatchToOpponent;
    public int raceNumberToWatchToOpponent;

    public MenuInterface currentMenuInterface;
    public int numberOfRoundsWithoutBoxInProgress;

    public bool showCongratulationsPopup;
    private List<CarsXMLColumns> carInfo;

    public int launchControlPrice = 3;

    public string defaultCar = "DodgeChallenger";
    public int defaultTier = 3;
    /// <summary>
    /// Upgrade levels used while the garage is empty. Nitro is built with 0 and the other six with
    /// 3. GetMyCarUpgrades hands out this same list instance, so a caller that edits it changes the
    /// defaults for every later call.
    /// </summary>
    private List<UpgradeMechanic> defaultUpgrade = new List<UpgradeMechanic>
    { 
        new UpgradeMechanic(UpgradeType.Engine,3) ,
        new UpgradeMechanic(UpgradeType.Transmission,3) ,
        new UpgradeMechanic(UpgradeType.Tire,3) ,
        new UpgradeMechanic(UpgradeType.Turbo,3) ,
        new UpgradeMechanic(UpgradeType.Nitro,0) ,
        new UpgradeMechanic(UpgradeType.Body,3) ,
        new UpgradeMechanic(UpgradeType.Exhaust,3)
    };

    private List<CarsUpgradesXML> upgradeInfo;

    public int frequencyToShowRatePopup = 5;

    /// <summary>
    /// The single object that LoadGameStatus fills and SaveGameStatus writes. Every saved-data
    /// accessor below reads or edits it in place.
    /// </summary>
    private SavedProperties userSavedProperties;

    public bool UserHaveSubscription
    {
        get { return userSavedProperties.userHaveSubscription; }
        set
        {
            userSavedProperties.userHaveSubscription = value;
            saveRequested = true;
        }

    }

    //Completed Race

    public int GetLatestRaceNUmber(RaceTypes type, int tier)
    {
        CompletedRace race = userSavedProperties.completedRaces.FirstOrDefault(conditions => conditions.raceType == type && conditions.tier == tier);
        if (race == null)
        {
            race = new CompletedRace(type, tier, 1);
            userSavedProperties.completedRaces.Add(race);
            saveRequested = true;
            return 1;
        }
        else
        {
            return race.raceNumber;
        }
    }

    /// <summary>
    /// Removes the progress entry for the pair. The next GetLatestRaceNUmber call recreates it at
    /// race 1.
    /// </summary>
    public void RemoveCompleteRace(RaceTypes type, int tier)
    {
        CompletedRace race = userSavedProperties.completedRaces.FirstOrDefault(conditions => conditions.raceType == type && conditions.tier == tier);
        if (race != null)
        {
            userSavedProperties.completedRaces.Remove(race);
            saveRequested = true;
        }
    }

    //Time Holder

    public void AddTimeToTimeHolder(string timeName, string time, string expireTime)
    {
        TimeHolder timeHolder = new TimeHolder(timeName, time, expireTime);
        userSavedProperties.timeHolder.Add(timeHolder);
        saveRequested = true;
    }

    /// <summary>
    /// Removes only the first entry with this name. Any duplicates stay, and nothing is flagged
    /// when there is no match.
    /// </summary>
    public void DeleteTimeFromTimeHolder(string timeName)
    {

        TimeHolder timeHolder = userSavedProperties.timeHolder.FirstOrDefault(cond => cond.timeName == timeName);

        if (timeHolder != null)
        {
            userSavedProperties.timeHolder.Remove(timeHolder);
            saveRequested = true;
        }

    }

    public bool CheckIfExistInTimeHolder(string timeName)
    {
        TimeHolder timeHolder = userSavedProperties.timeHolder.FirstOrDefault(cond => cond.timeName == timeName);
        if (timeHolder != null)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Uses First, so it throws when the name is absent; callers guard with
    /// CheckIfExistInTimeHolder. It returns the stored time string, not expireTime.
    /// </summary>
    public string GetValueFromKeyTimeHodler(string timeName)
    {
        TimeHolder timeHolder = userSavedProperties.timeHolder.First(cond => cond.timeName == timeName);
      
        return timeHolder.time;
       
    }

    /// <summary>
    /// Returns the live saved list. Edits made through it do not set saveRequested.
    /// </summary>
    public List<TimeHolder> GetTimeHodler()
    {
        return userSavedProperties.timeHolder;
    }

    // CHAMPIONSHIP XML READER

    public List<TimeTrialXML> XMLTimeTrialChamiponship
    {
        // Loaded once from the "TimeTrial" data on first read and cached afterward.
        get
        {
            if (xmlTimeTrialChamiponship == null)
            {
                xmlTimeTrialChamiponship = XMLReader.LoadTimeTrialData("TimeTrial");
            }
            return xmlTimeTrialChamiponship;
        }
    }

    /// <summary>
    /// Pairs a race type with its rows, so one list can hold every race type's table.
    /// </summary>
    public struct XMLChampionship
    {
        public RaceTypes raceType;
        public List<RaceXMLColumns> championshipData;
        public XMLChampionship(RaceTypes _raceType, List<RaceXMLColumns> _championshipData)
        {
            raceType = _raceType;
            championshipData = _championshipData;
        }
    }

    /// <summary>
    /// Rebuilds the cache from scratch for six race types; each call reloads all of them. Time
    /// trials are kept apart, and reading the property on the last line forces them to load now
    /// instead of on first use.
    /// </summary>
    public void PopulateChampionshipData()
    {
        xmlChamiponship = new List<XMLChampionship>();
        xmlChamiponship.Add(new XMLChampionship(RaceTypes.Championship, XMLReader.LoadRaceData(RaceTypes.Championship.ToString())));
        xmlChamiponship.Add(new XMLChampionship(RaceTypes.Ladder, XMLReader.LoadRaceData(RaceTypes.Ladder.ToString())));
        xmlChamiponship.Add(new XMLChampionship(RaceTypes.Multicar, XMLReader.LoadRaceData(RaceTypes.Multicar.ToString())));
        xmlChamiponship.Add(new XMLChampionship(RaceTypes.PilotChallenge, XMLReader.LoadRaceData(RaceTypes.PilotChallenge.ToString())));
        xmlChamiponship.Add(new XMLChampionship(RaceTypes.WeeklyChampionship, XMLReader.LoadRaceData(RaceTypes.WeeklyChampionship.ToString())));
        xmlChamiponship.Add(new XMLChampionship(RaceTypes.MonthlyChampionship, XMLReader.LoadRaceData(RaceTypes.MonthlyChampionship.ToString())));
        var timeTrialData = XMLTimeTrialChamiponship;
    }

    public List<RaceXMLColumns> GetChampionshipData(RaceTypes type)
    {
        // Throws when the type is not one of the six loaded in PopulateChampionshipData, for
        // example QuickRace or TimeTrial.
        return xmlChamiponship.First(cond => cond.raceType == type).championshipData;
    }

    /// <summary>
    /// TimeTrial prizes come from the time-trial table and every other type from the championship
    /// cache. Both paths use First, so an unknown tier and race number pair throws instead of
    /// returning 0.
    /// </summary>
    public int GetRacePrize(RaceTypes type, int tier, int raceNumber)
    {
        if (type != RaceTypes.TimeTrial)
        {
            List<RaceXMLColumns> raceRows = xmlChamiponship.First(cond => cond.raceType == type).championshipData;
            return raceRows.First(conditions => conditions.Tier == tier && conditions.RaceNumber == raceNumber).WinPrize;
        }
        else
        {
            return XMLTimeTrialChamiponship.First(cond => cond.tier == tier && cond.raceNumber == raceNumber).winPrize;
        }


    }

    /// <summary>
    /// Counts the rows for the tier instead of reading a maximum. For example, tier 2 rows numbered
    /// 1 to 5 give 5. The count equals the highest race number only when a tier's rows run 1..N
    /// with no gaps or repeats.
    /// </summary>
    public int GetMaxRaceNumber(RaceTypes type, int tier)
    {
        if (type != RaceTypes.TimeTrial)
        {
            List<RaceXMLColumns> raceRows = xmlChamiponship.First(cond => cond.raceType == type).championshipData;
            return raceRows.Where(conditions => conditions.Tier == tier).Count();
        }
        else
        {
            return XMLTimeTrialChamiponship.Where(cond => cond.tier == tier).Count();
        }

    }


    //TUTORIALS

    public bool TutorialWasSeen(TutorialTypes tut)
    {
        if (debugMode)
        {
            return true;
        }
        for (int i = 0; i < userSavedProperties.tutorialSeens.Count; i++)
        {
            if (userSavedProperties.tutorialSeens[i] == tut)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Appends without a duplicate check, so marking a tutorial twice stores it twice.
    /// </summary>
    public void AddTutorialSequence(TutorialTypes tut)
    {
        userSavedProperties.tutorialSeens.Add(tut);
        saveRequested = true;
    }


    /// <summary>
    /// QuickRace, MirrorChallenge and Multiplayer have no stored progress, so they return at once.
    /// For other types the stored number becomes the current one plus 1, for example 3 becomes 4.
    /// The lookup uses First, so an entry for the type and tier must already exist, as
    /// GetLatestRaceNUmber creates it.
    /// </summary>
    public void IncreaseRaceNumber(RaceTypes type, int tier)
    {
        if (type == RaceTypes.QuickRace || type == RaceTypes.MirrorChallenge || type == RaceTypes.Multiplayer)
        {
            return;
        }
        Debug.Log("set latest race number");
        CompletedRace race = userSavedProperties.completedRaces.First(conditions => conditions.raceType == type && conditions.tier == tier);
        Debug.Log(race);

        if (race == null)
        {
            race = new CompletedRace(type, tier, GetLatestRaceNUmber(type, tier) + 1);
            userSavedProperties.completedRaces.Add(race);

            Debug.Log(userSavedProperties.completedRaces.Count);
        }
        else
        {
            race.raceNumber = GetLatestRaceNUmber(type, tier) + 1;
        }
        saveRequested = true;


    }

    public int RaceDistance
    {
        get
        {
            // Setting the distance back to 0 brings this default back.
            if (raceDistance == 0)
            {
                return 402;//1/4 mile
            }
            else
            {
                return raceDistance;
            }
        }

        set
        {
            raceDistance = value;
        }
    }

    public int NumberOfEnterInGame
    {
        get
        {
            return userSavedProperties.numberOfEnterInGame;
        }

        set
        {

            userSavedProperties.numberOfEnterInGame = value;
            saveRequested = true;
        }
    }

    public bool PlayerRate
    {
        get
        {
            return userSavedProperties.playerRate;
        }

        set
        {

            userSavedProperties.playerRate = value;
            saveRequested = true;
        }
    }

    //Cars General settings

    public List<CarsXMLColumns> CarInfo
    {
        get
        {
            if (carInfo == null)
            {
                carInfo = XMLReader.LoadCarData("Cars");
                
            }
            return carInfo;
        }
    }

    /// <summary>
    /// Returns -1 when the car name is not in the car table.
    /// </summary>
    public int GetCarTierFromXML(string carName)
    {
        for (int i = 0; i < CarInfo.Count; i++)
        {
            if (CarInfo[i].CarName == carName)
            {
                return CarInfo[i].Tier;
            }
        }
        return -1;
    }

    /// <summary>
    /// Returns -1 for unknown cars, the same as the tier lookup.
    /// </summary>
    public int GetCarBlueprintsFromXML(string carName)
    {
        for (int i = 0; i < CarInfo.Count; i++)
        {
            if (CarInfo[i].CarName == carName)
            {
                return CarInfo[i].NrOfParts;
            }
        }
        return -1;
    }

    /// <summary>
    /// Reads the carInfo field directly instead of the CarInfo property. It therefore only works
    /// after CarInfo has been read at least once; before that the field is still null.
    /// </summary>
    public int TotalNumberOfCarType(CarTypes carType)
    {
        int total = 0;
        for (int i = 0; i < carInfo.Count; i++)
        {
            if (carInfo[i].Type == carType)
            {
                total++;
            }
        }
        return total;
    }

    /// <summary>
    /// Replacing the whole list saves at once instead of waiting for the next SaveGameStatus call.
    /// </summary>
    public List<MyCar> MyCars
    {
        get { return userSavedProperties.myCars; }

        set
        {
            userSavedProperties.myCars = value;
            saveRequested = true;
            SaveGameStatus();
        }
    }

    /// <summary>
    /// Exact, case-sensitive name match against the owned cars.
    /// </summary>
    public bool IHaveThisCar(string carName)
    {
        MyCar myCar = userSavedProperties.myCars.FirstOrDefault(cond => cond.carName == carName);
        if (myCar != null)
        {
            return true;
        }
      
        return false;

    }

    /// <summary>
    /// The default car reports defaultTier (3) even if it is not owned. Any other selected car must
    /// be in myCars, or First throws.
    /// </summary>
    public int CurrentTier {
        get
        {
            if (SelectedCar == defaultCar)
            {
                return defaultTier;
            }
            else
            {
                return userSavedProperties.myCars.First(cond => cond.carName == SelectedCar).tier;
            }
        }
    }

    public int TierCompleteChampionship
    {

        get
        {
            return userSavedProperties.tierCompleteChampionship;
        }

        set
        {
            userSavedProperties.tierCompleteChampionship = value;
            saveRequested = true;
        }



    }

    //Tuning


    public FineTuning GetTuningValues
    {
        get
        {
            if (SelectedCar == defaultCar)
            {
                return new FineTuning(1f, 1f, 1f);
            }
            else
            {
                return userSavedProperties.myCars.First(cond => cond.carName == SelectedCar).fineTuning;
            }
        }

    }


    /// <summary>
    /// Requires SelectedCar to be an owned car; otherwise First throws. The default car only works
    /// here once it has been added to myCars.
    /// </summary>
    public void SetTuningValues(FineTuning fineTuning)
    {
        userSavedProperties.myCars.First(cond => cond.carName == SelectedCar).fineTuning = fineTuning;
        saveRequested = true;
    }


    //Mechanic Upgrades

    public void SetMyCarUpgrade(List<UpgradeMechanic> upgr)
    {
        userSavedProperties.myCars.First(cond => cond.carName == SelectedCar).upgradeMechanic = upgr;
        saveRequested = true;
    }

    public void SetMyCarVisualUpgrade(UpgradeVisual upgr)
    {
        userSavedProperties.myCars.First(cond => cond.carName == SelectedCar).upgradeVisual = upgr;
        saveRequested = true;
    }

    /// <summary>
    /// There are three outcomes. In tutorial mode with no cars, it returns the shared
    /// defaultUpgrade list. For an unowned car, it returns a new seven-entry list built with 0.
    /// Otherwise it returns the owned car's own stored list.
    /// </summary>
    public List<UpgradeMechanic> GetMyCarUpgrades(string carName, bool tutorial = false)
    {
        if (tutorial && userSavedProperties.myCars.Count < 1)
        {
            return defaultUpgrade;
        }
        else
        {
            MyCar myCar =  userSavedProperties.myCars.FirstOrDefault(cond => cond.carName == carName);
            if (myCar == null){
                return new List<UpgradeMechanic>
                {
                    new UpgradeMechanic(UpgradeType.Engine,0) ,
                    new UpgradeMechanic(UpgradeType.Transmission,0) ,
                    new UpgradeMechanic(UpgradeType.Tire,0) ,
                    new UpgradeMechanic(UpgradeType.Turbo,0) ,
                    new UpgradeMechanic(UpgradeType.Nitro,0) ,
                    new UpgradeMechanic(UpgradeType.Body,0),
                    new UpgradeMechanic(UpgradeType.Exhaust, 0)
                };
            }
            return myCar.upgradeMechanic;
        }
    }

    /// <summary>
    /// With an empty garage it reads from defaultUpgrade. Otherwise the selected car must be owned
    /// and must have an entry of this type, or First throws.
    /// </summary>
    public UpgradeMechanic GetOneCarUpgrade(UpgradeType upgrType)
    {
        if (userSavedProperties.myCars.Count < 1)
        {
            return defaultUpgrade.First(cond => cond.upgradeType == upgrType);
        }
        else
        {
            return userSavedProperties.myCars.First(cond => cond.carName == SelectedCar).upgradeMechanic.First(cond => cond.upgradeType == upgrType);
        }
    }

    public bool CarHaveManualGearbox()
    {
        // Only valid when SelectedCar is owned; there is no default branch here.
        return userSavedProperties.myCars.First(cond => cond.carName == SelectedCar).manualGearbox;
    }

    /// <summary>
    /// Returns null for a car that is not owned, so callers must handle a missing visual setup.
    /// </summary>
    public UpgradeVisual GetMyCarVisualUpgrade(string carName)
    {
        if (userSavedProperties.myCars.Count > 0)
        {
            var myCar = userSavedProperties.myCars.FirstOrDefault(cond => cond.carName == carName);
            if (myCar != null)
            {
                return myCar.upgradeVisual;
            }
           
        }

        return null;
    }

    /// <summary>
    /// Passes tutorial false, so defaultUpgrade is never used. An unowned selected car is summed
    /// from the freshly built fallback list.
    /// </summary>
    public int GetMyUpgradesNumber()
    {
        var total = 0;
        List<UpgradeMechanic> upgradeMechanics = GetMyCarUpgrades(SelectedCar, false);
        for (int i = 0; i < upgradeMechanics.Count; i++)
        {
            total += upgradeMechanics[i].UpgradeNumber;
        }

        return total;
    }

    public MyCar GetAllMyCarProperties(string carName)
    {
        return userSavedProperties.myCars.FirstOrDefault(cond => cond.carName == carName);
     
    }


    //Upgrade  Get

    public List<CarsUpgradesXML> UpgradeInfo
    {
        // Loaded once from the "Upgrades" data and cached.
        get
        {
            if (upgradeInfo == null)
            {
                upgradeInfo = XMLReader.LoadUpgradeXML("Upgrades");
            }
            return upgradeInfo;
        }
    }

    /// <summary>
    /// Finds the row for the current tier and this type, then counts its nonzero prices. For
    /// example, prices {100, 250, 0, 0} give 2.
    /// </summary>
    public int GetNumberOfUpgrades(UpgradeType type)
    {
        return UpgradeInfo.First(cond => cond.tier == CurrentTier && cond.type == type).upgradePrices.Where(cond => cond != 0).Count();
    }



    /// <summary>
    /// Indexes the price row directly. upgradeNumber must lie inside the row, and a zero-padded
    /// slot returns 0 instead of failing.
    /// </summary>
    public int GetPriceOfUpgrade(UpgradeType type, int upgradeNumber)
    {
        return UpgradeInfo.First(cond => cond.tier == CurrentTier && cond.type == type).upgradePrices[upgradeNumber];
    }

    /// <summary>
    /// Uses the same tier and type row as the price lookup, indexed the same way into upgradeTimes.
    /// </summary>
    public System.TimeSpan GetTimeOfUpgrade(UpgradeType type, int upgradeNumber)
    {
        return UpgradeInfo.First(cond => cond.tier == CurrentTier && cond.type == type).upgradeTimes[upgradeNumber];
    }

    /// <summary>
    /// Record setters save at once, so a new best time is written right away.
    /// </summary>
    public float TimeRecord14Mile
    {
        get
        {
            return userSavedProperties.timeRecord14Mile;
        }

        set
        {
            userSavedProperties.timeRecord14Mile = value;
            saveRequested = true;
            SaveGameStatus();
        }
    }

    public float TimeRecord12Mile
    {
        get
        {
            return userSavedProperties.timeRecord12Mile;
        }

        set
        {
            userSavedProperties.timeRecord12Mile = value;
            saveRequested = true;
            SaveGameStatus();
        }
    }


    //Achievements
    public void IncreaseAchievementProperty(PropetyToCount prop)
    {
        AchievementProperty achievementProperty = userSavedProperties.achievementProperty.FirstOrDefault(cond => cond.propetyToCount == prop);
        if (achievementProperty == null)
        {
            achievementProperty = new AchievementProperty(prop, 1);
            userSavedProperties.achievementProperty.Add(achievementProperty);

        }
        else
        {
            userSavedProperties.achievementProperty.FirstOrDefault(cond => cond.propetyToCount == prop).value += 1;

        }
        saveRequested = true;
    }

    /// <summary>
    /// Returns 0 for a property that has never been counted.
    /// </summary>
    public int GetAchievementPropertyVaue(PropetyToCount prop)
    {
        AchievementProperty achievementProperty= userSavedProperties.achievementProperty.FirstOrDefault(cond=>cond.propetyToCount==prop);
        if (achievementProperty != null)
        {
            return achievementProperty.value;
        }
        return 0;
    }


    //Free Coins

    public void AddFreeCoinsCategory(FreeCoinsCategory category)
    {
        if (!FreeCoinsWasGived(category))
        {
            userSavedProperties.freeCoinsGived.Add(category);
            saveRequested = true;
        }
            
       
    }

    public bool FreeCoinsWasGived(FreeCoinsCategory category)
    {
        for (int i = 0; i < userSavedProperties.freeCoinsGived.Count; i++)
        {
            if (userSavedProperties.freeCoinsGived[i] == category)
            {
                return true;
            }
        }
        return false;
    }

    public int CrossPromo
    {
        get
        {
            return userSavedProperties.crossPromo;
        }

        set
        {
            userSavedProperties.crossPromo = value;
            saveRequested = true;
            Debug.Log("SAVE CROSS PROMO save rezuested" + saveRequested);
        }
    }

    public int MapTierSelected
    {
        get
        {
            return userSavedProperties.mapTierSelected;
        }

        set
        {
            userSavedProperties.mapTierSelected = value;
            saveRequested = true;
        }
    }

    public bool AdsFree
    {
        get
        {
            return userSavedProperties.adsFree;
        }

        set
        {
            userSavedProperties.adsFree = value;
            saveRequested = true;
        }
    }

    /// <summary>
    /// Returns true when carName is already in the saved carWithNotification list.
    /// </summary>
    public bool HasSeenNotificationAtCar(string carName)
    {
        string carWithNotification = userSavedProperties.carWithNotification.FirstOrDefault(cond => cond == carName);
        if (carWithNotification != null)
        {
            return true;
        }
        return false;

    }

    /// <summary>
    /// Appends without checking, so the same car name can be stored more than once.
    /// </summary>
    public void AddNotificationAtCar(string carName)
    {
        userSavedProperties.carWithNotification.Add(carName);
        saveRequested = true;
    }

    /// <summary>
    /// Counts the names declared in UpgradeType, so adding an enum member changes this number.
    /// </summary>
    public int NumberOfUpgradesTypes
    {
        get
        {
            return System.Enum.GetNames(typeof(UpgradeType)).Length;
        }
    }

    public int CurrentLevel
    {
        get
        {
            return userSavedProperties.currentLevel;
        }

        set
        {
            userSavedProperties.currentLevel = value;
            saveRequested = true;
        }
    }

    public SettingsProperties Settings
    {
        get
        {
            return userSavedProperties.settings;
        }

        set
        {
            userSavedProperties.settings = value;
            saveRequested = true;
        }
    }

    public bool RateSeen
    {
        get
        {
            return userSavedProperties.rateSeen;
        }

        set
        {
            userSavedProperties.rateSeen = value;
            saveRequested = true;
        }
    }

    /// <summary>
    /// Raises the money-changed event before flagging the save. Listeners reading TotalCoins then
    /// already see the new value.
    /// </summary>
    public int TotalCoins
    {
        get { return userSavedProperties.totalCoins; }
        set
        {
            userSavedProperties.totalCoins = value;
            TopBar.TriggerMoneyChangedEvent();
            saveRequested = true;
        }
    }

    /// <summary>
    /// Follows the same event-then-flag order as TotalCoins.
    /// </summary>
    public int TotalDollars
    {
        get { return userSavedProperties.totalDollars; }
        set
        {
            userSavedProperties.totalDollars = value;
            TopBar.TriggerMoneyChangedEvent();
            saveRequested = true;
        }
    }

    public int DailyRewardClaimed
    {
        get
        {
            return userSavedProperties.dailyRewardClaimed;
        }

        set
        {
            userSavedProperties.dailyRewardClaimed = value;
            saveRequested = true;
        }
    }

    public int DailyRewardIteration
    {
        get
        {
            return userSavedProperties.dailyRewardIteration;
        }

        set
        {
            userSavedProperties.dailyRewardIteration = value;
            saveRequested = true;
        }
    }

    public SlotState DailyRewardStatus
    {
        get
        {
            return userSavedProperties.dailyRewardState;
        }

        set
        {
            userSavedProperties.dailyRewardState = value;
            saveRequested = true;
        }
    }

    public List<DealerCar> DealerCars
    {
        get { return userSavedProperties.dealerCars; }
        set
        {
            userSavedProperties.dealerCars = value;
            saveRequested = true;
        }
    }

    /// <summary>
    /// Uses string.Compare, which is culture-sensitive. Returns the first match, or null when the
    /// car has no dealer entry.
    /// </summary>
    public DealerCar GetDealerCar(string carName)
    {
        for (int i = 0; i < userSavedProperties.dealerCars.Count; i++)
        {
            if (string.Compare(userSavedProperties.dealerCars[i].carName, carName) == 0)
            {
                return userSavedProperties.dealerCars[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Adds to the live saved list through the DealerCars getter, then flags the save that the
    /// getter alone would not.
    /// </summary>
    public void AddDealerCar(DealerCar car)
    {
        DealerCars.Add(car);
        saveRequested = true;
    }



    /// <summary>
    /// Unlocked when the number of dealer cars of this type with no blueprints left equals the
    /// number of cars of this type.
    /// </summary>
    public bool CarTypeDealerUnlocked(CarTypes carType)
    {
        // For example, a type with three cars is unlocked once three matching dealer entries have
        // 0 blueprints left. A type with no cars in the table gives 0 == 0 and counts as unlocked.
        // Two entries for the same car both count toward the total.
        int count = 0;
        List<CarsXMLColumns> carsOfType = CarInfo.Where(cond => cond.Type == carType).ToList();

        var dealerCars = DealerCars;

        for (int i = 0; i < dealerCars.Count; i++)
        {
            if (dealerCars[i].remainingBlueprints == 0 && carsOfType.Any(car => car.CarName == dealerCars[i].carName))
            {
                count++;
            }
        }
        if (count == carsOfType.Count)
        {
            return true;
        }

        return false;
    }


   
    public SpecialOfferInfo SpecialOfferInfo
    {
        get { return userSavedProperties.specialOfferInfo; }
        set
        {
            userSavedProperties.specialOfferInfo = value;
            saveRequested = true;
        }
    }



    public List<SlotInfo> SlotInfo
    {
        get
        {
            return userSavedProperties.slotInfo;
        }

        set
        {
            userSavedProperties.slotInfo = value;
            saveRequested = true;
        }
    }

    public int ReceivedBox
    {
        get
        {
            return userSavedProperties.receivedBox;
        }

        set
        {
            userSavedProperties.receivedBox = value;
            saveRequested = true;
        }
    }

    /// <summary>
    /// Indexed by tier, so tier 0 pays 0 and tier 3 pays 2500. Valid tiers are 0 to 7.
    /// </summary>
    public int[] multiplayerMoneyPrize =
    {
      0,
      600,
      1500,
      2500,
      3500,
      4000,
      4500,
      5000
    };

    public int GetMoneyPrize(int tier)
    {
        // A tier outside 0..7 throws IndexOutOfRangeException.
        return multiplayerMoneyPrize[tier];

    }

    public string PlayerName
    {
        get { return userSavedProperties.playerName; }
        set
        {
            userSavedProperties.playerName = value;
            saveRequested = true;
        }
    }

    //SAVE GAME STATUS

    public SavedProperties GetUserSavedProperties()
    {
        return userSavedProperties;
    }

    /// <summary>
    /// Replaces all saved state and writes it at once, because the flag is set just before the
    /// save.
    /// </summary>
    public void SetUserSavedProperties(SavedProperties data)
    {
        userSavedProperties = data;
        saveRequested = true;

        SaveGameStatus();
    }

    /// <summary>
    /// Passed to both Load and Save, so both sides read and write the file in the same form.
    /// </summary>
    public static bool encrypted = true;

    public void LoadGameStatus()
    {
        // The result comes back through LoadComplete instead of a return value. Saved-data
        // accessors stay unusable until that callback has assigned userSavedProperties.
        SaveManager.Instance.Load<SavedProperties>(Application.persistentDataPath + "/" + fileName, LoadComplete, encrypted, false);
    }


    /// <summary>
    /// Any result other than SUCCESS starts from a new default SavedProperties. It does not set
    /// saveRequested, so that fresh state is not written until something changes or a forced save
    /// runs.
    /// </summary>
    private void LoadComplete(SavedProperties data, SaveResult result, string message)
    {
        Debug.Log("LOAD COMPLETE");
        if (result == SaveResult.SUCCESS)
        {
            userSavedProperties = data;
        }
        else
        {
            userSavedProperties = new SavedProperties();
        }
    }

    /// <summary>
    /// Set by every mutating accessor and cleared only by a successful SaveComplete.
    /// </summary>
    private bool saveRequested = false;
    /// <summary>
    /// Writes only when something changed since the last successful save, unless forceSave is
    /// set. Calling it with nothing pending and no force does nothing.
    /// </summary>
    public void SaveGameStatus(bool forceSave = false)
    {

        if (saveRequested || forceSave)
        {
            // Completion is reported through SaveComplete. Until then the flag stays set, so a
            // second call in the meantime issues another save.
            SaveManager.Instance.Save<SavedProperties>(userSavedProperties, Application.persistentDataPath + "/" + fileName, SaveComplete,encrypted);
        }

    }

    /// <summary>
    /// On failure the flag stays set, so the next SaveGameStatus call retries the write.
    /// </summary>
    private void SaveComplete(SaveResult result, string message)
    {
        if (result == SaveResult.SUCCESS)
        {
           
            saveRequested = false;
        }
        else
        {
            Debug.LogError(message);
        }
    }
}
