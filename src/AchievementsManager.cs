/*
 * Wraps Google Play Games achievements and events behind a login flag. Initialize activates the
 * platform and starts authentication, and the authentication callback sets login. Until login is
 * set, SumbitAchievement and SubmitEvent do nothing, and ShowAchievements retries authentication
 * instead of opening the UI. Each call finds entries in achievementsList by enum name and sends
 * that entry's idGoogle string to the service.
 */
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One tracked entry: the enum key used for lookups, the service identifier string, and a local
/// flag that keeps the achievement from being reported twice.
/// </summary>
[System.Serializable]
public class Achievement {
    public AchievementName name;
    public string idGoogle;
    public bool achivementComplete;
    public Achievement(AchievementName _name, string _idGoogle, bool _achivementComplete = false) {
        name = _name;
        idGoogle = _idGoogle;
        achivementComplete = _achivementComplete;
    }
}

public class AchievementsManager : MonoBehaviour {
    /// <summary>
    /// Only the authentication callback sets this, and that callback may run after the call that
    /// started it returns; nothing here sets it back to false.
    /// </summary>
    internal bool login;
    /// <summary>
    /// Lookups scan the whole list without stopping at the first match, so a duplicated name is
    /// handled once for each entry.
    /// </summary>
    public List<Achievement> achievementsList = new List<Achievement>()
    {
     new Achievement(AchievementName.achievement_car_collector , "ACHIEVEMENT_ID_CAR_COLLECTOR"  , false) ,
     new Achievement(AchievementName.achievement_car_enthusiast , "ACHIEVEMENT_ID_CAR_ENTHUSIAST"  , false) ,
     new Achievement(AchievementName.achievement_car_fanatic , "ACHIEVEMENT_ID_CAR_FANATIC"  , false) ,
     new Achievement(AchievementName.achievement_first_of_many , "ACHIEVEMENT_ID_FIRST_OF_MANY"  , false) ,
     new Achievement(AchievementName.achievement_good_racer , "ACHIEVEMENT_ID_GOOD_RACER"  , false) ,
     new Achievement(AchievementName.achievement_master_racer , "ACHIEVEMENT_ID_MASTER_RACER"  , false) ,
     new Achievement(AchievementName.achievement_master_shifter , "ACHIEVEMENT_ID_MASTER_SHIFTER"  , false) ,
     new Achievement(AchievementName.achievement_performance_junkie , "ACHIEVEMENT_ID_PERFORMANCE_JUNKIE"  , false) ,
     new Achievement(AchievementName.achievement_pro_racer , "ACHIEVEMENT_ID_PRO_RACER"  , false) ,
     new Achievement(AchievementName.achievement_pro_shifter , "ACHIEVEMENT_ID_PRO_SHIFTER"  , false) ,
     new Achievement(AchievementName.achievement_purist , "ACHIEVEMENT_ID_PURIST"  , false ) ,
     new Achievement(AchievementName.achievement_rookie_racer , "ACHIEVEMENT_ID_ROOKIE_RACER"  , false) ,
     new Achievement(AchievementName.achievement_start_master , "ACHIEVEMENT_ID_START_MASTER"  , false) ,
     new Achievement(AchievementName.achievement_start_pro , "ACHIEVEMENT_ID_START_PRO"  , false) ,
     new Achievement(AchievementName.achievement_start_rookie , "ACHIEVEMENT_ID_START_ROOKIE"  , false) ,
     new Achievement(AchievementName.achievement_ultimate_collector  , "ACHIEVEMENT_ID_ULTIMATE_COLLECTOR"  , false) ,
     new Achievement(AchievementName.achievement_ultimate_racer , "ACHIEVEMENT_ID_ULTIMATE_RACER"  , false) ,
     new Achievement(AchievementName.achievement_ultimate_shifter , "ACHIEVEMENT_ID_ULTIMATE_SHIFTER"  , false)
    };

    public void Initialize() {

        // Activate makes Play Games the active Social platform, so it must come before the Social
        // calls below.
        PlayGamesPlatform.Activate();
        LogiInServices();

    }
    public void SumbitAchievement(AchievementName name) {
        if(login) {
            for (int i = 0; i < achievementsList.Count; i++) {
                if(achievementsList[i].name == name) {
                    if (!achievementsList[i].achivementComplete)
                    {
                        // The flag is set before reporting and stays set whatever the callback
                        // reports, so a later call with this name is skipped.
                        achievementsList[i].achivementComplete = true;
                        try
                        {
                            // Reporting 100 percent progress unlocks the achievement in one step.
                            Social.ReportProgress(achievementsList[i].idGoogle, 100.0f, (bool success) => {
                                if (success) { }
                            });

                        }
                        catch { }
                    }

                }
            }
        }
    }

    public void SubmitEvent(AchievementName name, uint value) {
        if (login) {
            for (int i = 0; i < achievementsList.Count; i++) {
                if (achievementsList[i].name == name) {
                    // The matching entry's idGoogle is used as the event id, and value is added to
                    // that event's count.
                    PlayGamesPlatform.Instance.Events.IncrementEvent(achievementsList[i].idGoogle, value);
                }
            }
        }
    }

    public void ShowAchievements() {
        Debug.Log("SHOW ACHIEVEMENT");
        if (login) {
            Social.ShowAchievementsUI();
        }
        else
        {
            LogiInServices();
        }
    }

    public void LogiInServices()
    {
        Debug.Log("LOGIN CALLED");
        // A failed attempt leaves login unchanged, so a later ShowAchievements call authenticates
        // again.
        Social.localUser.Authenticate((bool success) =>
        {
            Debug.Log("AUTHENTICATE");
            if (success)
            {
                Debug.Log("SUCCESS");
                login = true;
            }
        });
    }
}
