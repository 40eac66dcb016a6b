/*
 * Sells the subscription product. Start fills the localized feature texts, reads the store price
 * string and logs an initiate event. A button named "Button_<n>" starts buying product n. The
 * popup stays disabled behind a loading indicator until the purchase callback runs. On success the
 * callback sets UserHaveSubscription, saves and closes; on failure it only logs an event.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class SubscriptionPopup : GenericPopup
{
	#region DECLARATIONS    

	public Text exclusiveClubText;
			public Text exclusiveCarsText;
			public Text exclusiveRacesText;
			public Text newCarsAddedText;
			public Text getAccessText;
			public Text weeklyChampionshipText;
			public Text monthlyChampionshipText;
			public Text rollingRaceText;
			public Text price;

	#endregion

	#region START UP
	public override void Start()
	{
		base.Start();

        exclusiveClubText.text = TextLoaderManager.GetText(TextIds.ExclusiveClub.ToString());
		exclusiveCarsText.text = TextLoaderManager.GetText(TextIds.ExclusiveCars.ToString());
		exclusiveRacesText.text = TextLoaderManager.GetText(TextIds.ExclusiveRaces.ToString());
        newCarsAddedText.text = TextLoaderManager.GetText(TextIds.NewCarsAdded.ToString());
		getAccessText.text = TextLoaderManager.GetText(TextIds.GetAccess.ToString());
		weeklyChampionshipText.text = TextLoaderManager.GetText(TextIds.WeeklyChampionship.ToString());
		monthlyChampionshipText.text = TextLoaderManager.GetText(TextIds.MonthlyChampionship.ToString());
		rollingRaceText.text = TextLoaderManager.GetText(TextIds.RollingRace.ToString());

		price.text = Singleton<GameManager>.Instance.Purchaser.GetItemPriceString((int)ShopProductNames.Subscription);

        Singleton<GameManager>.Instance.Analytics.NewDesignEvent("Shop Subscription:Initiate");
    }

    #endregion


    #region INPUTS

    public override void PerformClickActionsPopup(GameObject button)
	{
		base.PerformClickActionsPopup(button);

        if (button.name == "CloseButton")
			ClosePopup();

        // For "Button_2" the part after the underscore parses to 2, which is cast to
        // ShopProductNames.
        if (button.name.Contains("Button_"))
        {
            SoundLoader.AddFxSound(SoundNames.ButtonBuyShopItem);

            int itemIndex = -1;
            int.TryParse(button.name.Split('_')[1], out itemIndex);
            BuyItem((ShopProductNames)itemIndex);
        }
    }

    /// <summary>
    /// The popup is disabled before BuyProduct is called, and PurchaseComplete enables it again.
    /// </summary>
    void BuyItem(ShopProductNames buttonName)
    {
        BuyProcessStarted();
        Singleton<GameManager>.Instance.Purchaser.BuyProduct(buttonName, PurchaseComplete);
    }

    //CallBack of the Buy Product
    void PurchaseComplete(PurchaseStatus status, string error, ShopElement shopElement)
    {
        if (status == PurchaseStatus.Success)
        {
            GameStatus.UserHaveSubscription = true;
            GameStatus.SaveGameStatus();

            //Success analytics
            Singleton<GameManager>.Instance.Analytics.NewDesignEvent("Shop Subscription:" + shopElement.productName.ToString() + ":Success:Tier", GameStatus.TierCompleteChampionship);

            ClosePopup();
        }
        else
        {
            //Instant failed analytics
            Singleton<GameManager>.Instance.Analytics.NewDesignEvent("Shop Subscription:Failed:Tier", GameStatus.TierCompleteChampionship);
        }

        // Runs on success and on failure. On success it runs after ClosePopup.
        BuyProcessCompleted();
    }

    void BuyProcessStarted()
    {
        GeneralFunctions.StartLoadingIndicator();
        DisablePopup();
    }

    void BuyProcessCompleted()
    {
        GeneralFunctions.StopLoadingIndicator();
        EnablePopup();
    }

    #endregion

    #region POPUP STATES

    /// <summary>
    /// Saves the game state whenever the popup is destroyed.
    /// </summary>
    public override void OnDestroy()
    {
        base.OnDestroy();

        //Save the game
        GameStatus.SaveGameStatus();
	}
	#endregion
}
