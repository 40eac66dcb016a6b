/*
 * Holds a player's saved progress as one serializable object: currency, owned and dealer cars,
 * race results, reward and tutorial state, and named time entries kept as TimeHolder strings.
 * Field initializers give a fresh instance its starting values, and each list starts empty rather
 * than null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class SavedProperties
{
    public int currentLevel;


    /// <summary>
    /// A new save starts with 5 coins, while the other counters start at the int default of zero.
    /// </summary>
    public int totalCoins = 5;
    public int totalDollars;
    public bool rateSeen;
    public string selectedCar;
    public SettingsProperties settings;

    public List<CompletedRace> completedRaces = new List<CompletedRace>();
    public List<SlotInfo> slotInfo = new List<SlotInfo>();
    public List<MyCar> myCars = new List<MyCar>();
    public List<DealerCar> dealerCars = new List<DealerCar>();

    public int tierCompleteChampionship;
    public int dailyRewardClaimed;
    public string playerName;

    public int receivedBox = -1;
    public float timeRecord14Mile;
    public float timeRecord12Mile;

    public List<string> carWithNotification = new List<string>();

    public int numberOfEnterInGame;
    public SlotState dailyRewardState = SlotState.ReadyToOpen;
    public int dailyRewardIteration = 1;
    public int mapTierSelected = 1;

    public bool playerRate;

    public List<TutorialTypes> tutorialSeens = new List<TutorialTypes>();

    public bool adsFree;
    public bool userHaveSubscription;

    public List<TimeHolder> timeHolder = new List<TimeHolder>();
    public int crossPromo;

    public List<AchievementProperty> achievementProperty = new List<AchievementProperty>();
    public List<FreeCoinsCategory> freeCoinsGived = new List<FreeCoinsCategory>();
    public SpecialOfferInfo specialOfferInfo = new SpecialOfferInfo();
}


[Serializable]
public class TimeHolder
{
    public string timeName;
    public string time;
    public string expireTime;

    /// <summary>
    /// Stores the three strings as given, with no parsing or checking, so any time format stays
    /// plain text.
    /// </summary>
    public TimeHolder(string timeName, string time, string expireTime)
    {
        this.timeName = timeName;
        this.time = time;
        this.expireTime = expireTime;
    }
}
