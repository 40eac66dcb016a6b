/*
 * Shows the price and current-tier contents of each coin crate, buys a crate with coins, and gates
 * a rewarded video behind a cooldown. Start creates the prize manager, subscribes to a static
 * event, checks the video timer and fills the shop; OnDestroy removes that subscription and saves.
 * A bought crate's type is written to GameStatus and saved before the prize popup loads, and too
 * few coins opens the coin shop instead. When the cooldown timer reports ready, the static event
 * is raised and re-enables the reward button on every subscribed instance.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;


public class BoxShopPopup : GenericPopup
{
    [Serializable]
    public struct BoxPrize
    {
        public BoxType type;
        public int boxPrice;
        public Text boxPriceText;
        public Text[] prizeText;
    }

    public MyButton rewardButton;

    [SerializeField]
    private BoxPrize[] boxPrize;
    [SerializeField]
    private Button[] buttons;
    private PrizeManager prizeManager;

    List<CarsXMLColumns> carInfo;
    List<DealerCar> localCarList;

    private TimeManager rewardedVideoTimeManager;
    /// <summary>
    /// Cooldown between rewarded videos: 0 hours, 20 minutes, 0 seconds.
    /// </summary>
    TimeSpan timeToWatchRewardedVideo = new TimeSpan(0, 20, 0);
    public Text timeText;
    private float initialSound;

    [SerializeField]
    private GameObject restorePurchaseButton;
    
    /// <summary>
    /// Static, so one raise reaches every subscribed popup; OnDestroy must unsubscribe or a
    /// destroyed popup stays in the invocation list.
    /// </summary>
    public static event CanWatchRewardedVideoInBoxShop onCanWatchRewardedVideoInBoxShop;
    public static void TriggerCanWatchRewardedVideoInBoxShopEvent()
    {
        if (onCanWatchRewardedVideoInBoxShop != null)
            onCanWatchRewardedVideoInBoxShop();
    }

    public override void Start()
    {
        base.Start();
        prizeManager = new PrizeManager();
        onCanWatchRewardedVideoInBoxShop += BoxShopPopup_onCanWatchRewardedVideoInBoxShop;
        CheckTimeForRewardedVideo();
        SetupTheShop();
    }

    private void BoxShopPopup_onCanWatchRewardedVideoInBoxShop()
    {
        // Stops the ShowRemainingTime repeat started in CheckTimeForRewardedVideo so it no longer
        // writes over the cleared countdown text.
        CancelInvoke();
        rewardButton.interactable = true;
        timeText.text = string.Empty;
    }

    void SetupTheShop()
    {
        restorePurchaseButton.SetActive(false);
        for (int i = 0; i < boxPrize.Length; i++)
        {
            // Prices are formatted with group separators and no decimals, e.g. 12500 shows as
            // "12,500" under an English culture.
            boxPrize[i].boxPriceText.text = boxPrize[i].boxPrice.ToString("N0");
            // The content at the current tier, the one a bought crate opens at; each prizeText slot
            // j must exist for every content entry j or indexing throws.
            BoxContent[] boxContent = prizeManager.GetBoxContent(boxPrize[i].type, GameStatus.CurrentTier);
            for (int j = 0; j < boxContent.Length; j++)
            {
                boxPrize[i].prizeText[j].text = "x" + boxContent[j].minValue.ToString("N0");
                // A crate whose content includes a blueprint kind with nothing left to give is
                // disabled; buttons[i] must line up with boxPrize[i], and once disabled it stays
                // off for this setup pass.
                if (!CanBuyBlueprintsBox(boxContent[j].prizeType))
                    buttons[i].interactable = false;
            }
        }
    }

    /// <summary>
    /// Returns true when at least one car of the matching rarity in tiers 1 to 7 still has
    /// blueprints: a car with no dealer entry counts if NrOfParts is above 0, otherwise its
    /// remainingBlueprints must be above 0. Any PrizeType other than Regular or Rare is checked
    /// against Legendary cars.
    /// </summary>
    bool CanBuyBlueprintsBox(PrizeType prizeType)
    {
        CarTypes type;
        if (prizeType == PrizeType.Regular)
            type = CarTypes.Regular;
        else if (prizeType == PrizeType.Rare)
            type = CarTypes.Rare;
        else
            type = CarTypes.Legendary;

        // carInfo and localCarList are rebuilt on every call, so they only hold the result of the
        // latest check.
        carInfo = GameStatus.CarInfo.Where(cond => cond.Tier >= 1 && cond.Tier <= 7).ToList();
        localCarList = new List<DealerCar>();

        for (int i = 0; i < carInfo.Count; i++)
        {
            if (carInfo[i].Type == type)
            {
                    var dealerCar = GameStatus.GetDealerCar(carInfo[i].CarName);
                    if (dealerCar == null)
                    {
                        if (carInfo[i].NrOfParts > 0)
                            localCarList.Add(new DealerCar(carInfo[i].CarName, carInfo[i].NrOfParts, false));
                    }
                    else
                    {
                        if (dealerCar.remainingBlueprints > 0)
                            localCarList.Add(new DealerCar(dealerCar.carName, dealerCar.remainingBlueprints, false));
                    }
            }
        }

        if (localCarList.Count > 0)
            return true;
        return false;
    }

    public override void PerformClickActionsPopup(GameObject button)
    {
        base.PerformClickActionsPopup(button);
        if (button.name.Contains("Button_"))
        {
            SoundLoader.AddFxSound(SoundNames.ButtonBuyShopItem);
            int nr = -1;
            // A name such as "Button_2" yields 2, cast to a BoxType; if the text after the
            // underscore is not a number, TryParse leaves nr at 0.
            int.TryParse(button.name.Split('_')[1], out nr);

            BuyItem((BoxType)nr);
        }
        if (button.name == "CloseButton")
        {
            SoundLoader.AddFxSound(SoundNames.ButtonGenericTap);
            AssetsLoader.Load(PopupNames.ParentPopup.ToString(), (GenericInterfaceController)null);
        }
        if (button.name == "VideoRewardButton")
        {
            SoundLoader.AddFxSound(SoundNames.ButtonGenericTap);
            // The button stays off until the cooldown check or the ready event turns it back on.
            rewardButton.interactable = false;
            Singleton<GameManager>.Instance.Analytics.NewDesignEvent("Shop Crate:Rewarded Video");
            Advertisements.Instance.ShowRewardedVideo(VideoWatched);
        }

        if (button.name == "RestorePurchaseButton")
        {
            Singleton<GameManager>.Instance.Purchaser.RestorePurchases(CheckForRestore);
        }
    }

    private void CheckForRestore(PurchaseStatus status, string error, ShopElement shopElement)
    {
        // Only a successful restore of a non-consumable product removes ads, hides the banner and
        // saves.
        if (status == PurchaseStatus.Success && shopElement.productType == UnityEngine.Purchasing.ProductType.NonConsumable)
        {
            GameStatus.AdsFree = true;
            if (TopBar.bannerView != null)
                TopBar.bannerView.Hide();
            GameStatus.SaveGameStatus(false);
        }
    }

    void BuyItem(BoxType boxType)
    {
        // First throws when no boxPrize entry has this type, so every BoxType reachable from a
        // button name needs an entry.
        int price = boxPrize.First(cond => cond.type == boxType).boxPrice;

        // With price 500 and 700 coins, coins drop to 200 and the crate is granted; with 300 coins
        // nothing is charged and the coin shop opens.
        if (price <= GameStatus.TotalCoins)
        {
            GameStatus.TotalCoins -= price;
            Singleton<GameManager>.Instance.Analytics.NewDesignEvent("CoinsSpend:BoxShop");
            GameStatus.ReceivedBox = (int)boxType;
            print("MA-TA   " + GameStatus.ReceivedBox);
            // Saving before loading the prize popup keeps the spent coins and the received crate
            // type together in the saved state.
            GameStatus.SaveGameStatus(false);
            AssetsLoader.Load(PopupNames.GetBoxPrizePopup.ToString(), (GenericInterfaceController)null);
            Singleton<GameManager>.Instance.Analytics.NewDesignEvent("Shop Crate:" + boxType.ToString());
        }
        else
        {
            AssetsLoader.Load(PopupNames.CoinsShopPopup.ToString(), (GenericInterfaceController)null);
        }
    }

    void VideoWatched(bool complete)
    {
        if (complete)
        {
            AssetsLoader.Load(PopupNames.GetVideoRewardBoxPrizePopup.ToString(), (GenericInterfaceController)null);
        }

        // The timer is created with true as its last argument whether or not the video finished;
        // the check below then recreates it with false and reads the saved state to start the
        // countdown.
        rewardedVideoTimeManager = Singleton<GameManager>.Instance.TimeManagerWrapper.CreateNewTimeManager("RewardedVideo_Time_BoxShop", timeToWatchRewardedVideo, ReadyToWatchRewardedVideo, true);
        CheckTimeForRewardedVideo();
    }

    void CheckTimeForRewardedVideo()
    {
        rewardedVideoTimeManager = Singleton<GameManager>.Instance.TimeManagerWrapper.CreateNewTimeManager("RewardedVideo_Time_BoxShop", timeToWatchRewardedVideo, ReadyToWatchRewardedVideo, false);
        timeText.text = string.Empty;

        // A saved timer means the cooldown is running: show the remaining time every 0.3 seconds
        // and keep the button off. Without one, the button follows ad availability.
        if (rewardedVideoTimeManager.CheckIfExistInSave())
        {
            InvokeRepeating("ShowRemainingTime", 0f, 0.3f);
            rewardButton.interactable = false;
            rewardedVideoTimeManager.InitWriteInSave();
        }
        else
        {
            if (Advertisements.Instance.IsRewardVideoAvailable())
            {
                rewardedVideoTimeManager.TimeExipre();
                rewardButton.interactable = true;
            }
            else rewardButton.interactable = false;
        }
    }

    void ReadyToWatchRewardedVideo(string _name)
    {
        // The timer name is ignored; readiness is broadcast through the static event.
        TriggerCanWatchRewardedVideoInBoxShopEvent();
    }

    void ShowRemainingTime()
    {
        timeText.text = rewardedVideoTimeManager.GetRemainingTime();
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
        onCanWatchRewardedVideoInBoxShop -= BoxShopPopup_onCanWatchRewardedVideoInBoxShop;

        GameStatus.SaveGameStatus(false);
    }
}
