/*
 * Runs a repeating 24-hour daily reward cycle whose progress lives in the saved game status. A
 * named timer counts down; its callback marks the reward ReadyToOpen, saves, and raises
 * onDailyRewardReady. Claiming the prize advances the day count and starts the next timer, and
 * after the last day the count wraps to 0 and an iteration counter rises, up to 2.
 */
using UnityEngine;
using System;

public class DailyRewardManager : MonoBehaviour
{
    TimeManager dailyRewardTimeManager;
    int maxNumberOfDailyReward = 14;
    TimeSpan timeForDailyReward = new TimeSpan(24, 0, 0);

    public event DailyRewardReady onDailyRewardReady;
    public void TriggerDailyRewardReadyEvent(string _name)
    {
        if (onDailyRewardReady != null)
        {
            onDailyRewardReady(_name);
        }
    }

    GameStatusTracker gameStatus;
    public GameStatusTracker GameStatus
    {
        get
        {
            if (gameStatus == null)
            {
                gameStatus = Singleton<GameManager>.Instance.GameStatus;
            }
            return gameStatus;
        }
    }

	public void Init()
    {
        // A timer starts only when the stored status is InProgress or the enum's default value, so
        // a reward that is already ReadyToOpen is left waiting to be claimed. The timer name
        // carries the next day number: with 0 claimed it is "DailyRewardTime_1".
        if(GameStatus.DailyRewardStatus == SlotState.InProgress || GameStatus.DailyRewardStatus == default(SlotState))
        {
            if (GameStatus.DailyRewardClaimed <= maxNumberOfDailyReward)
            {
                GameStatus.DailyRewardStatus = SlotState.InProgress;
                dailyRewardTimeManager = Singleton<GameManager>.Instance.TimeManagerWrapper.CreateNewTimeManager("DailyRewardTime_" + (GameStatus.DailyRewardClaimed + 1), timeForDailyReward, ReadyToClaimDailyReward, true);
                GameStatus.SaveGameStatus();
            }
        }
    }

    void ReadyToClaimDailyReward(string _name)
    {
        GameStatus.DailyRewardStatus = SlotState.ReadyToOpen;
        GameStatus.SaveGameStatus();
        TriggerDailyRewardReadyEvent(_name);
    }

    /// <summary>
    /// Below 14, the count rises and the next timer starts; for example, 13 becomes 14 with timer
    /// "DailyRewardTime_15". At 14, the count resets to 0, the timer is named "DailyRewardTime_1",
    /// and DailyRewardIteration goes up unless it is already 2.
    /// </summary>
    public void PrizeWasClaimed()
    {
        if (GameStatus.DailyRewardClaimed < maxNumberOfDailyReward)
        {
            GameStatus.DailyRewardClaimed++;
            GameStatus.DailyRewardStatus = SlotState.InProgress;
            dailyRewardTimeManager = Singleton<GameManager>.Instance.TimeManagerWrapper.CreateNewTimeManager("DailyRewardTime_" + (GameStatus.DailyRewardClaimed + 1), timeForDailyReward, ReadyToClaimDailyReward, true);
        }
        else
        {
            GameStatus.DailyRewardClaimed = 0;
            GameStatus.DailyRewardStatus = SlotState.InProgress;
            dailyRewardTimeManager = Singleton<GameManager>.Instance.TimeManagerWrapper.CreateNewTimeManager("DailyRewardTime_" + (GameStatus.DailyRewardClaimed + 1), timeForDailyReward, ReadyToClaimDailyReward, true);
            if(GameStatus.DailyRewardIteration < 2)
            {
                GameStatus.DailyRewardIteration++;
            }
        }
        GameStatus.SaveGameStatus();
    }

    public TimeManager GetTimeManager()
    {
        return dailyRewardTimeManager;
    }
}
