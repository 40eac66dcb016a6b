/*
 * Offers to buy and deliver at once a crate just received while the crate slots are full, under a
 * ten-second timer after which the crate is refused. Start finds the garage interface and box
 * manager, loads the crate's possible contents for the current tier and fills the name, image,
 * price and prize rows. The timer only starts when EnablePopup launches the Countdown coroutine.
 * When time runs out, or Close is pressed, BoxWasRefused sets GameStatus.ReceivedBox to -1 and
 * saves. Buying takes the price from the coins and opens the prize popup; with too few coins the
 * coin shop opens instead.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class SlotsFullPopup : GenericPopup
{
    #region DECLARATIONS   

    [SerializeField] private Transform possiblePrizeHolder;
    [SerializeField] private GameObject possiblePrizePrefab;
    [SerializeField] private Text boxNameText;
    [SerializeField] private Image boxImage;
    [SerializeField] private Text countdownText;
    [SerializeField] private Text priceText;
    [SerializeField] private Animator explosionAnimator;
    [SerializeField] private Text buyButtonText;

    private BoxManager boxManager;
    private GarageHomeInterface garageHomeInterface;
    private BoxContent[] boxContent;
    private int boxPrice;
    /// <summary>
    /// Set on the first refusal. A later call to BoxWasRefused then closes at once without
    /// replaying the explosion, and the buy button is ignored from then on.
    /// </summary>
    private bool boxRefused = false;
    /// <summary>
    /// The whole second at which the next countdown beep plays. It starts one below timeToBuy, so
    /// it is 9 for the 10-second timer.
    /// </summary>
    private int beepNr;

    [SerializeField] private Text slotsFullLeftText;
    [SerializeField] private Text slotsFullRightText;

    #endregion


    #region START UP

    /// <summary>
    /// Seconds left to buy. Countdown lowers it by each frame's time and shows it as mm:ss.
    /// </summary>
    float timeToBuy = 10f;

    public override void Start()
    {
        base.Start();

        //Get the BoxManager
        garageHomeInterface = parent.GetComponent<TopBar>().currentInterfaceController.GetComponent<GarageHomeInterface>();
        boxManager = Singleton<GameManager>.Instance.BoxManager;

        //Get the required info
        boxContent = boxManager.GetBoxContent((BoxType)GameStatus.ReceivedBox, GameStatus.CurrentTier);
        SetupThePopup();

        //Init the final countdown
        beepNr = ((int)timeToBuy) - 1;
    }

    /// <summary>
    /// Beeps once per second. At 10.0 the check fails (10 != 9); a frame later, at 9.98, it
    /// truncates to 9, so the beep plays and beepNr drops to 8. TimeSpan.Seconds truncates, so 9.5
    /// seconds shows as 00:09.
    /// </summary>
    private IEnumerator Countdown()
    {
        while (timeToBuy > 0)
        {
            if ((int)timeToBuy == beepNr)
            {
                beepNr = ((int)timeToBuy) - 1;
                SoundLoader.AddFxSound(SoundNames.CounterSlotsFull);
            }

            timeToBuy -= Time.deltaTime;

            TimeSpan timeSpanFormat = TimeSpan.FromSeconds(timeToBuy);
            countdownText.text = string.Format("{0:D2}:{1:D2}", timeSpanFormat.Minutes, timeSpanFormat.Seconds);

            yield return null;
        }

        // Reached once the time is at or below zero. BoxWasRefused then stops this coroutine with
        // StopAllCoroutines.
        BoxWasRefused();
    }

    /// <summary>
    /// Needs garageHomeInterface, boxManager and boxContent, which Start sets before calling it.
    /// </summary>
    void SetupThePopup() { 
        slotsFullLeftText.text = TextLoaderManager.GetText(TextIds.Slots.ToString()) + " " + TextLoaderManager.GetText(TextIds.Full.ToString()) + "!";
        slotsFullRightText.text = TextLoaderManager.GetText(TextIds.Slots.ToString()) + " " + TextLoaderManager.GetText(TextIds.Full.ToString()) + "!";

        //Set the Images and Text
        BoxTextures boxInfo = garageHomeInterface.GetBoxInfo((BoxType)GameStatus.ReceivedBox);
        boxImage.sprite = boxInfo.closeSprite;

        buyButtonText.text = TextLoaderManager.GetText(TextIds.Buy.ToString()) + " & "+ TextLoaderManager.GetText(TextIds.Deliver.ToString());

        boxNameText.text = TextLoaderManager.GetText(TextIds.Tier.ToString()) + " " + GameStatus.CurrentTier + " " + TextLoaderManager.GetText(boxInfo.boxName.ToString())+ " " +TextLoaderManager.GetText(TextIds.Crate.ToString());

        //Calculate the box's price
        TimeSpan openTime = boxManager.GetOpenTime((BoxType)GameStatus.ReceivedBox);
        // The price comes from the crate's open time in minutes. N0 adds group separators, so 1500
        // shows as 1,500 in cultures that use commas.
        boxPrice = Converter.ConvertMinutesToCoins((float)openTime.TotalMinutes);
        priceText.text = boxPrice.ToString("N0");

        //Setup the possible prizes holder
        for (int i = 0; i < boxContent.Length; i++)
        {
            // Adds one prize row per content entry. Passing false to SetParent makes the row take
            // the holder's layout rather than keep its world position.
            GameObject prefabInstance = Instantiate(possiblePrizePrefab);
            prefabInstance.transform.SetParent(possiblePrizeHolder, false);

            PossibleReward possiblePrize = prefabInstance.GetComponent<PossibleReward>();
            // Shows the range as "min-max", for example "100-500".
            possiblePrize.prizePossibleValues.text = boxContent[i].minValue.ToString("N0") + "-" + boxContent[i].maxValue.ToString("N0");
            possiblePrize.prizeImage.sprite = garageHomeInterface.GetPrizeSprite(boxContent[i].prizeType);
        }
    }

    /// <summary>
    /// The first call plays the explosion sound and animation and closes the popup 1.2 seconds
    /// later; any later call closes it at once. Either way the received box is cleared and the game
    /// is saved.
    /// </summary>
    void BoxWasRefused()
    {     
        if (!boxRefused)
        {
            SoundLoader.AddFxSound(SoundNames.Explosion);
            // Invoke finds the method by its name string, so renaming ClosePopupInvoke breaks this
            // call without a compile error.
            Invoke("ClosePopupInvoke", 1.2f);
            explosionAnimator.enabled = true;
            boxRefused = true;
        }
        else
            ClosePopup();
        
        GameStatus.ReceivedBox = -1;
        GameStatus.SaveGameStatus();
        StopAllCoroutines();
    }

    void ClosePopupInvoke()
    {
        ClosePopup();
    }

    #endregion


    #region INPUTS

    public override void PerformClickActionsPopup(GameObject button)
    {
        base.PerformClickActionsPopup(button);
        // boxRefused is set before BoxWasRefused runs, so a Close press takes the immediate-close
        // branch and skips the explosion.
        if (button.name == "CloseButton")
        {
            SoundLoader.AddFxSound(SoundNames.ButtonGenericTap);
            boxRefused = true;
            BoxWasRefused();
        }

        if (button.name == "BuyBoxButton")
        {
            SoundLoader.AddFxSound(SoundNames.ButtonGenericTap);

            // After a refusal, for example during the 1.2-second explosion, the crate can no
            // longer be bought.
            if (boxRefused)
                return;

            if (GameStatus.TotalCoins >= boxPrice)
            {
                GameStatus.TotalCoins -= boxPrice;

                Singleton<GameManager>.Instance.Analytics.NewDesignEvent("CoinsSpend:SlotsFull");

                GameStatus.SaveGameStatus();
                // Stops the countdown so it cannot refuse the crate that was just bought.
                StopAllCoroutines();

                AssetsLoader.Load(PopupNames.GetBoxPrizePopup.ToString());
            }
            else
            {
                AssetsLoader.Load(PopupNames.CoinsShopPopup.ToString(), (GenericInterfaceController)null);
            }
        }
    }

    #endregion


    #region POPUP STATES

    public override void EnablePopup()
    {
        base.EnablePopup();
        StartCoroutine(Countdown());
    }

    /// <summary>
    /// Empty override, so the back button does nothing while this popup is open.
    /// </summary>
    public override void BackButtonPresssed()
    {

    }

    public override void OnDestroy()
    {
        base.OnDestroy();
    }

    #endregion
}
