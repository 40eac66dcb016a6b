/*
 * Grants a random blueprint reward and shows its prizes one at a time. Start rolls the reward type
 * and builds the prize list. SavePrize then lowers each car's remaining blueprints in the working
 * dealer list and saves it, all before ShowAPrize shows the first prize, so the stats on screen
 * already include the award. Each GetPrizeButton tap shows and removes the next prize until none
 * remain, then the same tap closes the popup. Every prize is handled as a car blueprint.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class GetVideoRewardBoxPrizePopup : GenericPopup
{
    [SerializeField]
    private Image prizeBlueprintBG;
    [SerializeField]
    private Image prizeBlueprintImage;
    [SerializeField]
    private Text prizeValue;
    [SerializeField]
    private Animator prizeAnimator;
    [SerializeField]
    private Text numberOfPrizeRemains;
    [SerializeField]
    private Text blueprintsStatsText;
    [SerializeField]
    private GameObject[] prizeBlueprintObjects;
    [SerializeField]
    private BlueprintsColor[] blueprintsColor;

    private List<CarsXMLColumns> carInfo;
    private List<DealerCar> localCarList;
    /// <summary>
    /// Working list of dealer cars. Start replaces it with GameStatus.DealerCars, and SavePrize
    /// writes it back.
    /// </summary>
    private List<DealerCar> localDealerCars = new List<DealerCar>();
    /// <summary>
    /// Prizes not yet shown, with index 0 the next one.
    /// </summary>
    private List<Prize> prizeReceived = new List<Prize>();
    private PrizeManager prizeManager = new PrizeManager();
    /// <summary>
    /// Prize count taken before any prize is shown, used as the progress denominator.
    /// </summary>
    private int totalPrizes;
    [SerializeField]
    private PrizeSound[] prizeSound;

    //------------------------------------------------------------------------//

    #region DATA_TYPES

    [System.Serializable]
    public struct BlueprintsColor
    {
        public PrizeType type;
        public Color color;
    }

    [System.Serializable]
    public struct PrizeSound
    {
        public PrizeType type;
        public SoundNames soundName;
    }

    #endregion

    //------------------------------------------------------------------------//

    #region DRIVER_METHODS

    public override void Start()
    {
        base.Start();
        // Random.Range with int bounds excludes the maximum, so value runs from 1 to 100. 1-60
        // gives 10 Regular blueprints (60%), 61-85 gives 2 Rare (25%), and 86-100 gives 1
        // Legendary (15%).
        int value = Random.Range(1, 101);
        if (value <= 60)
            prizeReceived = prizeManager.GenerateDailyRewardPrize(PrizeType.Regular, 10);
        else if (value > 60 && value <= 85)
            prizeReceived = prizeManager.GenerateDailyRewardPrize(PrizeType.Rare, 2);
        else
            prizeReceived = prizeManager.GenerateDailyRewardPrize(PrizeType.Legendary, 1);
        // The dealer list must be loaded before SavePrize, which uses it to find cars that are
        // already listed.
        localDealerCars = GameStatus.DealerCars;
        totalPrizes = prizeReceived.Count;
        // The award is saved before any prize is shown, so it is stored however far the player
        // taps through.
        SavePrize();
        ShowAPrize();
    }

    //------------------------------------------------------------------------//

    public override void PerformClickActionsPopup(GameObject button)
    {
        base.PerformClickActionsPopup(button);
        if (button.name == "GetPrizeButton")
        {
            SoundLoader.AddFxSound(SoundNames.ButtonGenericTap, false);
            // False once the last prize has been shown and removed, so the same button then closes
            // the popup.
            if (prizeReceived.Count > 0)
            {
                ShowAPrize();
                prizeAnimator.SetTrigger("ShowPrize");
            }
            else
                ClosePopup(true, null);
        }
    }

    //------------------------------------------------------------------------//

    public override void OnDestroy()
    {
        base.OnDestroy();
    }

    #endregion

    //------------------------------------------------------------------------//

    #region OWN_METHODS

    /// <summary>
    /// Saves all received prizes.
    /// </summary>
    private void SavePrize()
    {
        // Every prize is handled as a blueprint. Listed cars are lowered through
        // SetDealerCarBlueprints, and unlisted cars are added starting from their full count.
        for (int i = 0; i < prizeReceived.Count; i++)
        {
            DealerCar dealerCar = GetDealerCar(prizeReceived[i].name);
            if (dealerCar == null)
            {
                int blueprintsFromXML = GameStatus.GetCarBlueprintsFromXML(prizeReceived[i].name);
                // A new car's remaining count is clamped at 0, and so are decrements of existing
                // cars.
                int remainingBlueprints = blueprintsFromXML - prizeReceived[i].value;
                // Example: a car needing 10 blueprints with a prize of 10 ends at 0 remaining,
                // fully collected.
                if (remainingBlueprints < 0)
                    remainingBlueprints = 0;
                localDealerCars.Add(new DealerCar(prizeReceived[i].name, remainingBlueprints, false));
            }
            else
                SetDealerCarBlueprints(dealerCar.carName, prizeReceived[i].value);
        }
        // Writes the working list back into the game status before saving.
        GameStatus.DealerCars = localDealerCars;
        GameStatus.SaveGameStatus(false);
    }

    /// <summary>
    /// Displays a prize and deletes it from the prize list.
    /// </summary>
    private void ShowAPrize()
    {
        // Needs at least one prize left. First throws if the type has no sound or color entry.
        SoundLoader.AddFxSound(prizeSound.First(cond => cond.type == prizeReceived[0].type).soundName, false);
        // Reads counts that SavePrize has already updated. A new car needing 20 with a prize of 10
        // shows 10/20.
        WriteBlueprintsStats();
        ColorBluprintsLine(prizeReceived[0].type);
        prizeBlueprintBG.color = blueprintsColor.First(cond => cond.type == prizeReceived[0].type).color;
        prizeBlueprintImage.sprite = Instantiate(Resources.Load<Sprite>("CarBlueprints/" + prizeReceived[0].name));
        prizeValue.text = "x" + prizeReceived[0].value.ToString();
        // Removing the prize last keeps index 0 valid above. With a single Legendary prize this
        // leaves 0 and writes 1/1.
        prizeReceived.RemoveAt(0);
        numberOfPrizeRemains.text = (totalPrizes - prizeReceived.Count).ToString() + "/" + totalPrizes;
    }

    /// <summary>
    /// Change color for all objects that have the same color as the text
    /// </summary>
    private void ColorBluprintsLine(PrizeType _type)
    {
        for (int i = 0; i < prizeBlueprintObjects.Length; i++)
        {
            // Each object needs an Image component, or GetComponent returns nothing to color.
            prizeBlueprintObjects[i].GetComponent<Image>().color = blueprintsColor.First(cond => cond.type == _type).color;
        }
    }

    /// <summary>
    /// Unlocked is total minus remaining. The car is found because SavePrize added or updated it
    /// for every prize.
    /// </summary>
    private void WriteBlueprintsStats()
    {
        DealerCar dealerCar = GetDealerCar(prizeReceived[0].name);
        int blueprintsFromXML = GameStatus.GetCarBlueprintsFromXML(prizeReceived[0].name);
        int unlockedBlueprints = blueprintsFromXML - dealerCar.remainingBlueprints;
        blueprintsStatsText.text = unlockedBlueprints.ToString() + "/" + blueprintsFromXML.ToString();
    }

    /// <summary>
    /// Returns the first case-sensitive name match, or null.
    /// </summary>
    private DealerCar GetDealerCar(string carName)
    {
        for (int i = 0; i < localDealerCars.Count; i++)
            if (string.Compare(localDealerCars[i].carName, carName) == 0)
                return localDealerCars[i];
        return null;
    }

    /// <summary>
    /// Updates every matching entry and stops each one at 0.
    /// </summary>
    private void SetDealerCarBlueprints(string carName, int val)
    {
        for (int i = 0; i < localDealerCars.Count; i++)
            if (string.Compare(localDealerCars[i].carName, carName) == 0)
                localDealerCars[i].remainingBlueprints = Mathf.Max(0, localDealerCars[i].remainingBlueprints - val);
    }

    //------------------------------------------------------------------------//

    /// <summary>
    /// Overide method in order to play popup show animation
    /// </summary>
    public override void EnablePopup()
    {
        base.EnablePopup();
        // Plays the show animation for the first prize. Later prizes set it from the button
        // handler.
        prizeAnimator.SetTrigger("ShowPrize");
    }

    //------------------------------------------------------------------------//

    public override void BackButtonPresssed()
    {
    }

    #endregion
}
