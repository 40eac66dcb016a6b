/*
 * Keeps up to four reward-box slots, numbered 1 to 4, in the saved game status. A box is added to
 * the lowest free slot as Available, and callers move slots between states through
 * ChangeSlotState. CheckBoxes starts a named timer for each in-progress slot; when that timer
 * fires, the slot number is parsed back from the timer name, the slot becomes ReadyToOpen and
 * onBoxOpened is raised. Every change to the slot list is written back to GameStatus and saved at
 * once. GenerateBox separately picks which box value to award: scripted early on, random
 * afterwards.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;

[Serializable]
public class SlotInfo
{
    public SlotState state;
    public BoxInfo boxInfo;
    public int slotNumber;
}

public class BoxManager : MonoBehaviour
{
    PrizeManager prizeManager;
    /// <summary>
    /// Indexed by slot number, so it has maxNumberOfBoxes + 1 entries and index 0 stays unused.
    /// </summary>
    TimeManager[] timeManagerArray;

    List<SlotInfo> slotInfo = new List<SlotInfo>();
    int maxNumberOfBoxes = 4;
    int maxNumberOfBoxInProgress = 1;

    int boxClicked = -1;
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

    /// <summary>
    /// Countdown length for each box type, for example 2 hours for Racing; the indexer throws
    /// KeyNotFoundException for a type that has no entry.
    /// </summary>
    Dictionary<BoxType, TimeSpan> openTimeForBoxes = new Dictionary<BoxType, TimeSpan>()
    {
        {BoxType.Instant , new TimeSpan(0, 0, 15)},
        {BoxType.Valuable, new TimeSpan(0, 30, 0)},
        {BoxType.Racing, new TimeSpan(2, 0, 0)},
        {BoxType.Champion, new TimeSpan(6, 0, 0)},
        {BoxType.Ultimate, new TimeSpan(12, 0, 0)},
        {BoxType.Special, new TimeSpan(0, 8, 0)}
    };

    /* **************************************************************
	 * Events, methods & delegates
	 * **************************************************************/
    public static event BoxOpened onBoxOpened;
    public static void TriggerBoxOpenedEvent(int slotNr)
    {
        if (onBoxOpened != null)
        {
            onBoxOpened(slotNr);
        }
    }



    /// <summary>
    /// Must run before CheckBoxes or OpenBox, because both index the timer array it allocates.
    /// </summary>
    public void Init()
    {
        prizeManager = new PrizeManager();
        timeManagerArray = new TimeManager[maxNumberOfBoxes + 1];
        CheckBoxes();
    }

    /// <summary>
    /// Gets the box content.
    /// </summary>
    /// <returns>The box content.</returns>
    public BoxContent[] GetBoxContent(BoxType boxType, int tier)
    {
        return prizeManager.GetBoxContent(boxType, tier);
    }

    /// <summary>
    /// Reloads the slot list from GameStatus and starts a timer for each in-progress slot that has
    /// none yet, so calling it again does not start a second timer for the same slot.
    /// </summary>
    public void CheckBoxes()
    {
        slotInfo = GameStatus.SlotInfo;

        for (int i = 0; i < slotInfo.Count; i++)
        {
            if(slotInfo[i].state == SlotState.InProgress)
            {
                if(timeManagerArray[slotInfo[i].slotNumber] == null)
                {
                    // Slots whose stored type number lies outside 0..10 are discarded instead of
                    // getting a timer.
                    if((int)slotInfo[i].boxInfo.type < 0 || (int)slotInfo[i].boxInfo.type > 10)
                    {

                        // The number is saved first because RemoveBox removes the entry being
                        // read; the index steps back so the slot moved into its place is read.
                        int nr = slotInfo[i].slotNumber;
                        Debug.Log(slotInfo[i].slotNumber);
                        RemoveBox(slotInfo[i].slotNumber);
                        ChangeSlotState(nr, SlotState.Empty);
                        i--;

                    }else
                    {
                        Singleton<GameManager>.Instance.Analytics.NewDesignEvent("Box Type:" + (int)slotInfo[i].boxInfo.type);
                        // The timer name is the box type and the slot number joined by an
                        // underscore, for example "Racing_3"; BoxReadyToOpen depends on this
                        // format.
                        timeManagerArray[slotInfo[i].slotNumber] = Singleton<GameManager>.Instance.TimeManagerWrapper.CreateNewTimeManager(slotInfo[i].boxInfo.type + "_" + slotInfo[i].slotNumber, openTimeForBoxes[slotInfo[i].boxInfo.type], BoxReadyToOpen, true);
                    }

                }
            }
        }

    }

    void BoxReadyToOpen(string boxName)
    {
        // Takes the part after the first underscore, so "Racing_3" gives slot 3; the type part of
        // the name must not contain an underscore.
        int boxNr = int.Parse(boxName.Split('_')[1]);
        ChangeSlotState(boxNr, SlotState.ReadyToOpen);
        TriggerBoxOpenedEvent(boxNr);
    }


    public int BoxClicked
    {
        get
        {
            return boxClicked;
        }
        set
        {
            boxClicked = value;
        }
    }

	/// <summary>
	/// Reads the type before RemoveBox drops the slot, then clears the slot's timer entry so
	/// CheckBoxes can start a new timer for that slot later.
	/// </summary>
	public BoxType OpenBox(int slotNr)
	{
        BoxType receivedBoxType = GetBoxType(slotNr);
        RemoveBox(slotNr);
        ChangeSlotState(slotNr, SlotState.Empty);
        timeManagerArray[slotNr] = null;

        return receivedBoxType;
    }

	public TimeManager GetTimeForBox(int boxNr)
	{
        return timeManagerArray[boxNr];
    }

    /// <summary>
    /// Counts the in-progress slots and returns false once the count equals the limit of one.
    /// </summary>
    public bool CanOpenABox()
    {
        bool canOpen = true;
        int inProgressCount = 0;
        for (int i = 0; i < slotInfo.Count; i++)
        {
            if(slotInfo[i].state == SlotState.InProgress)
            {
                inProgressCount++;
            }
        }

        if(inProgressCount == maxNumberOfBoxInProgress)
        {
            canOpen = false;
        }
     
        return canOpen;
    }

    /// <summary>
    /// True while fewer than four slots are in use.
    /// </summary>
    public bool CanAddBox()
    {
        if (slotInfo.Count < maxNumberOfBoxes)
            return true;
        else
            return false;
    }

    /// <summary>
    /// New boxes start as Available with the current tier. The slot numbers in use are marked in
    /// slotArray, then the lowest free number from 1 is taken: with slots 1 and 3 used, the box
    /// goes to slot 2. With all four in use, nothing is added or saved.
    /// </summary>
    public void AddBox(BoxType box)
    {
        int[] slotArray = new int[maxNumberOfBoxes+1];
        SlotInfo info = new SlotInfo();
        BoxInfo boxInfo = new BoxInfo();
        boxInfo.type = box;
        boxInfo.tier = GameStatus.CurrentTier;
        info.boxInfo = boxInfo;
        info.state = SlotState.Available;

        
        for (int i=0;i<slotInfo.Count;i++)
        {
            slotArray[slotInfo[i].slotNumber] = 1;
        }
        for (int i = 1; i < slotArray.Length; i++)
        {
            if (slotArray[i] == 0)
            {
                info.slotNumber = i;
                slotInfo.Add(info);
                GameStatus.SlotInfo = slotInfo;
                GameStatus.SaveGameStatus();
                return;
            }
        }

    }

    /// <summary>
    /// Removes only the first slot with this number and saves; an unknown number changes nothing.
    /// </summary>
    public void RemoveBox(int slotNr)
    {
        for (int i = 0; i < slotInfo.Count; i++)
        {
            if (slotInfo[i].slotNumber == slotNr)
            {
                slotInfo.RemoveAt(i);
                GameStatus.SlotInfo = slotInfo;
                GameStatus.SaveGameStatus();
                return;
            }
        }
    }

    /// <summary>
    /// Updates the matching slot and saves; for an unknown number nothing changes and nothing is
    /// saved.
    /// </summary>
    public void ChangeSlotState(int slotNr, SlotState state)
    {
        for (int i = 0; i < slotInfo.Count; i++)
        {
            if (slotInfo[i].slotNumber == slotNr)
            {
               
                slotInfo[i].state = state;
              
                GameStatus.SlotInfo = slotInfo;
                GameStatus.SaveGameStatus();
  
                return;
            }
        }

    }

    /// <summary>
    /// A slot number with no entry reads as Empty.
    /// </summary>
    public SlotState GetSlotState(int nr)
    {
        for (int i=0;i<slotInfo.Count;i++)
        {
            if(slotInfo[i].slotNumber == nr)
            {
                return slotInfo[i].state;
            }
        }
        return SlotState.Empty;
    }

    public BoxType GetBoxType(int nr)
    {
        for (int i = 0; i < slotInfo.Count; i++)
        {
            if (slotInfo[i].slotNumber == nr)
            {
                return slotInfo[i].boxInfo.type;
            }
        }
        //Default returned box just to avoid an error, not used as it was. added this to avoid an error
        return BoxType.Instant;
    }

    /// <summary>
    /// Returns the number of the first slot that holds a box of that type.
    /// </summary>
    public int GetSlotNumber(BoxType type)
    {
        for (int i = 0; i < slotInfo.Count; i++)
        {
            if (slotInfo[i].boxInfo.type == type)
            {
                return slotInfo[i].slotNumber;
            }
        }
        //Default returned box just to avoid an error, not used as it was. added this to avoid an error
        return 0;
    }

    public int GetBoxTire(int nr)
    {
        for (int i = 0; i < slotInfo.Count; i++)
        {
            if (slotInfo[i].slotNumber == nr)
            {
                return slotInfo[i].boxInfo.tier;
            }
        }
        //Default returned box just to avoid an error, not used as it was. added this to avoid an error
        return 1;
    }

    public TimeSpan GetOpenTime(BoxType type)
    {
        return openTimeForBoxes[type];
    }

    /// <summary>
    /// The scripted choice wins until a championship tier is completed; after that, ReceivedBox
    /// comes from a weighted roll. Random.Range with ints excludes the upper bound, so rnd runs
    /// from 0 to 99 and the thresholds are cumulative. By default 0..59 gives 0 (60%), 60..79 gives
    /// 1 (20%), 80..89 gives 2 (10%), 90..94 gives 3 and 95..99 gives 4 (5% each).
    /// </summary>
    public void GenerateBox()
    {
        if(GenerateBoxAsWeWant())
        {
            return;
        }
        int rnd = 0;

        int rnd1 = 60;
        int rnd2 = 80;
        int rnd3 = 90;
        int rnd4 = 95;
        int rnd5 = 100;

        // With every slot full, rnd2 is 0, so value 1 is never picked: 0..59 gives 0, 60..69 gives
        // 2, 70..79 gives 3 and 80..99 gives 4.
        if(!CanAddBox())
        {
            rnd1 = 60;
            rnd2 = 0;
            rnd3 = 70;
            rnd4 = 80;
            rnd5 = 100;
        }
        else if(GameStatus.TierCompleteChampionship >= 3)
        {
            // After three or more completed championship tiers, values 0 to 4 have odds of 50%,
            // 10%, 10%, 15% and 15%.
            rnd1 = 50;
            rnd2 = 60;
            rnd3 = 70;
            rnd4 = 85;
            rnd5 = 100;
        }

        rnd = UnityEngine.Random.Range(0, rnd5);

        if (rnd < rnd1)
        {
            GameStatus.ReceivedBox = 0;
        }
        else if (rnd < rnd2)
        {
            GameStatus.ReceivedBox = 1;
        }
        else if (rnd < rnd3)
        {
            GameStatus.ReceivedBox = 2;
        }
        else if (rnd < rnd4)
        {
            GameStatus.ReceivedBox = 3;
        }
        else
        {
            GameStatus.ReceivedBox = 4;
        }

        GameStatus.SaveGameStatus();
    }

    /// <summary>
    /// Returns false, leaving the choice to the random roll, once any championship tier is
    /// complete. Otherwise one is subtracted from each race type's latest race number and the three
    /// results are summed. Totals of 4, 9 and 11 give values 1, 2 and 3, and every other total
    /// gives 0. Example: latest numbers 4, 3 and 2 give 3 + 2 + 1 = 6, so the value is 0.
    /// </summary>
    bool GenerateBoxAsWeWant()
    {
        if(GameStatus.TierCompleteChampionship >= 1)
        {
            return false;
        }

        int ladder = GameStatus.GetLatestRaceNUmber(RaceTypes.Ladder, 1) -1;
        int championship = GameStatus.GetLatestRaceNUmber(RaceTypes.Championship, 1) - 1;
        int pilotChallenge = GameStatus.GetLatestRaceNUmber(RaceTypes.PilotChallenge, 1) - 1;

        int totalNrOfRaces = ladder + championship + pilotChallenge;

        if(totalNrOfRaces <= 3)
        {
            GameStatus.ReceivedBox = 0;
        }
        else if(totalNrOfRaces == 4)
        {
            GameStatus.ReceivedBox = 1;
        }
        else if (totalNrOfRaces > 4 && totalNrOfRaces <= 8)
        {
            GameStatus.ReceivedBox = 0;
        }
        else if (totalNrOfRaces == 9)
        {
            GameStatus.ReceivedBox = 2;
        }
        else if (totalNrOfRaces > 9 && totalNrOfRaces <= 10)
        {
            GameStatus.ReceivedBox = 0;
        }
        else if (totalNrOfRaces == 11)
        {
            GameStatus.ReceivedBox = 3;
        }
        else
        {
            GameStatus.ReceivedBox = 0;
        }

        GameStatus.SaveGameStatus();
        return true;
    }
}
