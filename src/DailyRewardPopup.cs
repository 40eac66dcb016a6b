/*
 * Builds one slot per daily reward from index 1 upward, scaling values by 1.5 from the second
 * reward cycle on. The slot right after the last claimed day gets a live countdown when in
 * progress, or is just tracked when ready. The manager's ready event switches that slot to ready.
 * Tapping a day stores its prize in GameStatus and opens the prize popup once this popup has
 * closed.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

[System.Serializable]
public class DailyRewardProprty
{
    public PrizeType type;
    public int value;
}

public class DailyRewardPopup : GenericPopup
{
    [SerializeField]
    private DailyRewardProprty[] dailyRewardProprty;
    [SerializeField]
    private DailyRewardProperties dailyPrefab;
    [SerializeField]
    private Transform dailyHolder;
    [SerializeField]
    private MyButton closeButton;

    private TimeManager dailyRewardTimeManager;
    private DailyRewardManager dailyRewardManager;
    private DailyRewardProperties currentDailyRewardProperties;

    public override void Start()
    {
        base.Start();
        dailyRewardManager = Singleton<GameManager>.Instance.DailyRewardManager;
        dailyRewardManager.onDailyRewardReady += DailyRewardPopup_onDailyRewardReady;
        // Starts at 1, so entry 0 is never shown and slot names and indexes match the array.
        for (int i = 1; i < dailyRewardProprty.Length; i++)
        {
            if (GameStatus.DailyRewardIteration >= 2)
                dailyRewardProprty[i].value = (int)(dailyRewardProprty[i].value * 1.5f);
            GameObject day = Instantiate(dailyPrefab.gameObject);
            day.transform.SetParent(dailyHolder, false);
            day.GetComponent<DailyRewardProperties>().Initialize(dailyRewardProprty[i], i);
            day.name = "Day_" + i.ToString();
            day.SetActive(true);

            // With DailyRewardClaimed at 2, slot 3 is the current one; only it gets the 0.3-second
            // countdown.
            if (i == GameStatus.DailyRewardClaimed + 1 && GameStatus.DailyRewardStatus == SlotState.InProgress)
            {
                currentDailyRewardProperties = day.GetComponent<DailyRewardProperties>();
                dailyRewardTimeManager = dailyRewardManager.GetTimeManager();
                InvokeRepeating("ShowRemainingTime", 0f, 0.3f);
            }
            else if (i == GameStatus.DailyRewardClaimed + 1 && GameStatus.DailyRewardStatus == SlotState.ReadyToOpen)
            {
                currentDailyRewardProperties = day.GetComponent<DailyRewardProperties>();
            }
        }
    }


    void ShowRemainingTime()
    {
        currentDailyRewardProperties.SetTimeText(dailyRewardTimeManager.GetRemainingTime());
    }

    private void DailyRewardPopup_onDailyRewardReady(string _name)
    {
        // The number after the first underscore in the timer name selects the reward; a
        // non-numeric part makes int.Parse throw.
        int nr = int.Parse(_name.Split('_')[1]);
        CancelInvoke();
        currentDailyRewardProperties.SetTimeText(string.Empty);
        currentDailyRewardProperties.SetState(SlotState.ReadyToOpen);
        // Re-initializes the slot with its reward so it shows in the ready state.
        currentDailyRewardProperties.Initialize(dailyRewardProprty[nr], nr);
    }

    public override void PerformClickActionsPopup(GameObject button)
    {
        base.PerformClickActionsPopup(button);

        if (button.name == "CloseButton")
        {
            SoundLoader.AddFxSound(SoundNames.ButtonGenericTap);
            ClosePopup();
        }

        if (button.name.Contains("Day"))
        {
            SoundLoader.AddFxSound(SoundNames.ButtonGenericTap);
            CancelInvoke();
            // Slot names were set as "Day_" plus the index, so "Day_3" selects
            // dailyRewardProprty[3].
            int nr = int.Parse(button.name.Split('_')[1]);
            GameStatus.dailyRewardPrize = dailyRewardProprty[nr];

            if (!GameStatus.TutorialWasSeen(TutorialTypes.TutorialClaimDailyRewardPopup))
            {
                TutorialManager.TriggerInterfaceTutorialDone();
            }

            // Closes without re-enabling the interface and loads the prize popup under the same
            // parent afterwards.
            ClosePopup(false, () =>
            {
                AssetsLoader.Load(PopupNames.GetDailyRewardPrizePopup.ToString(), parent);
            });
        }
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
        CancelInvoke();
        dailyRewardManager.onDailyRewardReady -= DailyRewardPopup_onDailyRewardReady;
    }

    public override void EnablePopup()
    {
        base.EnablePopup();
        // Until the claim tutorial has been seen, the close button is disabled and the tutorial is
        // shown each time the popup is enabled.
        if (!GameStatus.TutorialWasSeen(TutorialTypes.TutorialClaimDailyRewardPopup))
        {
            closeButton.interactable = false;
            Singleton<GameManager>.Instance.TutorialManager.ShowInterfaceTutorial(TutorialTypes.TutorialClaimDailyRewardPopup);
        }
    }

    /// <summary>
    /// Empty override: the back button does nothing here.
    /// </summary>
    public override void BackButtonPresssed()
    {
    }
}
