/*
 * Tracks timed car upgrades. Init copies the timing table and runs CheckUpgrades, which starts one
 * named timer for each InProgress upgrade and records it in upgradesInProgress. When a timer
 * fires, UpgradeReadyToInstall recovers the car and type from the timer name, marks the upgrade
 * ReadyToInstall, saves and raises onUpgradeArrived. CanBuyUpgrade, GetTimeManagerForUpgrade and
 * UpgradeWasInstalled work against GameStatus.SelectedCar and the tracked list. Init must run
 * before CheckUpgrades, or the timing lookup finds no entries and throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine;
using UnityEngine.UI;

public class UpgradeManager : MonoBehaviour
{
    GameStatusTracker gameStatus;
    public GameStatusTracker GameStatus
    {
        get
        {
            if (gameStatus == null)
            {
                gameStatus = GameManager.Instance.GameStatus;
            }
            return gameStatus;
        }
    }

    

    List<MyCar> myCars = new List<MyCar>();

    UpgradeType currentUpgrade;

    public static event UpgradeArrived onUpgradeArrived;
    public static void TriggerUpgradeArrivedEvent()
    {
        if (onUpgradeArrived != null)
            onUpgradeArrived();
    }

    List<UpgradesInProgress> upgradesInProgress = new List<UpgradesInProgress>();
    List<CarsUpgradesXML> upgradeInfo = new List<CarsUpgradesXML>();

    public void Init()
    {
        upgradeInfo = GameStatus.UpgradeInfo;
        CheckUpgrades();
    }

    TimeSpan GetTimeForUpgrades(int tier, UpgradeType type, int upgradeNumber)
    {
        // Throws if no entry exists for the car's tier and this type, or if upgradeNumber is
        // past the end of upgradeTimes.
        return upgradeInfo.First(cond => cond.tier == tier && cond.type == type).upgradeTimes[upgradeNumber];
    }

    public void CheckUpgrades()
    {
        myCars = GameStatus.MyCars;

        for (int i = 0; i < myCars.Count; i++)
        {
            for (int j = 0; j < myCars[i].upgradeMechanic.Count; j++)
            {
                if (myCars[i].upgradeMechanic[j].upgradeStatus == UpgradeStatus.InProgress)
                {
                    // Uses the next level's time: UpgradeNumber 2 reads upgradeTimes[3].
                    TimeSpan timeForNextUpgrade = GetTimeForUpgrades(myCars[i].tier, myCars[i].upgradeMechanic[j].upgradeType, myCars[i].upgradeMechanic[j].UpgradeNumber + 1); 
                    // Skips car and type pairs that already have a timer, so repeated
                    // CheckUpgrades calls do not start a second one.
                    var trackedUpgrade = upgradesInProgress.FirstOrDefault(cond => cond.carName == myCars[i].carName && cond.upgradeType == myCars[i].upgradeMechanic[j].upgradeType);
                    if (trackedUpgrade == null)
                    {
                        // The timer name is carName_type, which UpgradeReadyToInstall splits on
                        // '_', so car names must contain no underscore.
                        TimeManager timeManager = GameManager.Instance.TimeManagerWrapper.CreateNewTimeManager(myCars[i].carName + "_" + myCars[i].upgradeMechanic[j].upgradeType, timeForNextUpgrade, UpgradeReadyToInstall);
                        upgradesInProgress.Add(new UpgradesInProgress(myCars[i].carName, myCars[i].upgradeMechanic[j].upgradeType, timeManager));
                    }
                }
            }
        }
    }

    public void UpgradeWasInstalled()
    {
        // Only the tracking entry is removed; the saved upgrade status is left as it is.
        var upgradeInProgress = upgradesInProgress.FirstOrDefault(cond=> cond.carName == GameStatus.SelectedCar && cond.upgradeType == CurrentUpgrade);

        if(upgradeInProgress != null)
        {
            upgradesInProgress.Remove(upgradeInProgress);
        }
    }

    public int UpgradeClicked
    {
        get
        {
            // The level a purchase would reach: UpgradeNumber 0 gives 1.
            return GameStatus.GetOneCarUpgrade(CurrentUpgrade).UpgradeNumber + 1;
        }
    }

    public UpgradeType CurrentUpgrade { get { return currentUpgrade; } set { currentUpgrade = value; } }

    void UpgradeReadyToInstall(string timerName)
    {
        // Index 1 of the split is the type name. Enum.Parse throws if it is not an UpgradeType
        // name.
        UpgradeType readyUpgradeType = (UpgradeType)Enum.Parse(typeof(UpgradeType), timerName.Split('_')[1]);
        string carUpgraded = timerName.Split('_')[0];

        ChangeUpgradeState(carUpgraded, readyUpgradeType, UpgradeStatus.ReadyToInstall);

        TriggerUpgradeArrivedEvent();
    }

    

    public TimeManager GetTimeManagerForUpgrade(UpgradeType type)
    {
        // First throws if nothing is tracked for this pair. CanBuyUpgrade returning false means an
        // entry exists.
        return upgradesInProgress.First(cond => cond.carName == GameStatus.SelectedCar && cond.upgradeType == type).timeManager;
    }

    public bool CanBuyUpgrade(UpgradeType type)
    {
        bool canBuy = true;

        var upgradeInprogress = upgradesInProgress.FirstOrDefault(cond => cond.carName == GameStatus.SelectedCar && cond.upgradeType == type);

        if (upgradeInprogress != null)
        {
            canBuy = false;
        }

        return canBuy;
    }
    
    public void ChangeUpgradeState(string carName, UpgradeType type, UpgradeStatus status)
    {
        // Edits the car object in myCars, which CheckUpgrades filled, then writes the list back
        // and saves. First throws if the car or the upgrade type is missing.
        myCars.First(cond => cond.carName == carName).upgradeMechanic.First(cond => cond.upgradeType == type).UpgradeStatus = status;
        GameStatus.MyCars = myCars;
        GameStatus.SaveGameStatus();
    }
}
