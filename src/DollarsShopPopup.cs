/*
 * Runs the dollars shop: it fills each product row with its value and price from the Purchaser,
 * routes taps by button name, and credits dollars after a purchase or a completed rewarded video.
 * After each video, a 20-minute cooldown timer from the TimeManagerWrapper keeps the video button
 * disabled while a countdown refreshes on screen. When that timer fires, the static event
 * re-enables the button on every subscribed instance. Start subscribes to that event and OnDestroy
 * unsubscribes. Every change to the dollar total is followed by GameStatus.SaveGameStatus.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Purchasing;
using UnityEngine.UI;

public class DollarsShopPopup : GenericPopup
{
    [SerializeField]
    private ProductVariable[] products;

    public MyButton rewardButton;

    public Text prizeText;

    public Text timeText;

    [SerializeField]
    private GameObject restorePurchaseButton;

    private TimeManager rewardedVideoTimeManager;

    /// <summary>
    /// Dollars credited per completed rewarded video; Start also shows it with "N0", so 2000 shows
    /// as "2,000" under a culture that groups with commas.
    /// </summary>
    private int reward = 2000;

    /// <summary>
    /// Cooldown between rewarded videos: 0 hours, 20 minutes, 0 seconds.
    /// </summary>
    private TimeSpan timeToWatchRewardedVideo = new TimeSpan(0, 20, 0);

    private float initialSound;

    [System.Serializable]
    public struct ProductVariable
    {
        public ShopProductNames name;

        public Text valueReceived;

        public Text price;
    }

    /// <summary>
    /// Static, so one raise reaches every live shop instance that subscribed in Start.
    /// </summary>
    public static event CanWatchRewardedVideoInDollarsShop onCanWatchRewardedVideoInDollarsShop;

    public static void TriggerCanWatchRewardedVideoInDollarsShopEvent()
    {
        if (onCanWatchRewardedVideoInDollarsShop != null)
        {
            onCanWatchRewardedVideoInDollarsShop();
        }
    }

    public override void Start()
    {
        base.Start();
        onCanWatchRewardedVideoInDollarsShop += DollarsShopPopup_onCanWatchRewardedVideoInDollarsShop;
        prizeText.text = reward.ToString("N0");
        CheckTimeForRewardedVideo();
        GameManager.Instance.Analytics.NewDesignEvent("Shop Dollars:Initiate");
        SetupTheShop();
    }

    private void DollarsShopPopup_onCanWatchRewardedVideoInDollarsShop()
    {
        // Stops the repeating ShowRemainingTime call started in CheckTimeForRewardedVideo, so the
        // countdown does not overwrite the cleared text.
        CancelInvoke();
        rewardButton.interactable = true;
        timeText.text = string.Empty;
    }

    private void SetupTheShop()
    {
        restorePurchaseButton.SetActive(false);
        for (int i = 0; i < products.Length; i++)
        {
            // The product enum is cast to int to index the Purchaser's item tables, so each row's
            // name must match a product the Purchaser knows.
            products[i].valueReceived.text = GameManager.Instance.Purchaser.GetItemValue((int)products[i].name);
            products[i].price.text = GameManager.Instance.Purchaser.GetItemPriceString((int)products[i].name);
        }
    }

    public override void PerformClickActionsPopup(GameObject button)
    {
        base.PerformClickActionsPopup(button);
        // Buy buttons are named "Button_<number>": "Button_3" splits to "3" and buys product 3.
        // Contains("Button_") guarantees index 1 exists after Split. A non-numeric suffix makes
        // TryParse set result to 0, not -1.
        if (button.name.Contains("Button_"))
        {
            SoundLoader.AddFxSound(SoundNames.ButtonBuyShopItem);
            int result = -1;
            int.TryParse(button.name.Split('_')[1], out result);
            BuyItem((ShopProductNames)result);
        }
        if (button.name == "CloseButton")
        {
            SoundLoader.AddFxSound(SoundNames.ButtonGenericTap);
            AssetsLoader.Load(PopupNames.ParentPopup.ToString());
        }
        if (button.name == "VideoRewardButton")
        {
            SoundLoader.AddFxSound(SoundNames.ButtonGenericTap);
            // Disabled before the ad shows so a second tap cannot start another video;
            // VideoWatched runs the cooldown check that sets it again.
            rewardButton.interactable = false;
            GameManager.Instance.Analytics.NewDesignEvent("Shop Dollars:Rewarded Video");
            Advertisements.Instance.ShowRewardedVideo(VideoWatched);
        }
        if (button.name == "RestorePurchaseButton")
        {
            GameManager.Instance.Purchaser.RestorePurchases(CheckForRestore);
        }
        if (button.name == "SpecialButton")
        {
            AssetsLoader.Load(PopupNames.SubscriptionPopup.ToString());
        }
    }

    private void CheckForRestore(PurchaseStatus status, string error, ShopElement shopElement)
    {
        // Only a successful restore of a non-consumable product turns off ads, hiding the banner
        // if one exists.
        if (status == PurchaseStatus.Success && shopElement.productType == ProductType.NonConsumable)
        {
            GameStatus.AdsFree = true;
            if (TopBar.bannerView != null)
            {
                TopBar.bannerView.Hide();
            }
            GameStatus.SaveGameStatus();
        }
    }

    private void VideoWatched(bool complete)
    {
        // The reward needs a completed video, but the cooldown below starts even for an incomplete
        // one.
        if (complete)
        {
            GameStatus.TotalDollars += reward;
            GameStatus.SaveGameStatus();
        }
        // Creates the cooldown with its last argument true, unlike the check below, then re-runs
        // the check so the button and countdown reflect the new timer.
        rewardedVideoTimeManager = GameManager.Instance.TimeManagerWrapper.CreateNewTimeManager("RewardedVideo_Time_DollarsSHop", timeToWatchRewardedVideo, ReadyToWatchRewardedVideo, true);
        CheckTimeForRewardedVideo();
    }

    private void CheckTimeForRewardedVideo()
    {
        timeText.text = string.Empty;
        rewardedVideoTimeManager = GameManager.Instance.TimeManagerWrapper.CreateNewTimeManager("RewardedVideo_Time_DollarsSHop", timeToWatchRewardedVideo, ReadyToWatchRewardedVideo, false);
        // Three outcomes: a saved timer shows the countdown every 0.3 s with the button off;
        // otherwise an available video enables it; otherwise it stays off.
        if (rewardedVideoTimeManager.CheckIfExistInSave())
        {
            InvokeRepeating("ShowRemainingTime", 0f, 0.3f);
            rewardButton.interactable = false;
            rewardedVideoTimeManager.InitWriteInSave();
        }
        else if (Advertisements.Instance.IsRewardVideoAvailable())
        {
            rewardedVideoTimeManager.TimeExipre();
            rewardButton.interactable = true;
        }
        else
        {
            rewardButton.interactable = false;
        }
    }

    /// <summary>
    /// Timer expiry callback; the name argument is ignored.
    /// </summary>
    private void ReadyToWatchRewardedVideo(string _name)
    {
        TriggerCanWatchRewardedVideoInDollarsShopEvent();
    }

    private void ShowRemainingTime()
    {
        timeText.text = rewardedVideoTimeManager.GetRemainingTime();
    }

    private void BuyItem(ShopProductNames buttonName)
    {
        Debug.Log("Buy Item");
        // Blocks the popup and shows a loading indicator; PurchaseComplete undoes both on success
        // or failure.
        BuyProcessStarted();
        GameManager.Instance.Purchaser.BuyProduct(buttonName, PurchaseComplete);
    }

    private void PurchaseComplete(PurchaseStatus status, string error, ShopElement shopElement)
    {
        if (status == PurchaseStatus.Success)
        {
            GameStatus.TotalDollars += shopElement.value;
            GameStatus.SaveGameStatus();
            GameManager.Instance.Analytics.NewDesignEvent("Shop Dollars:" + shopElement.productName.ToString() + ":Success:Tier", GameStatus.TierCompleteChampionship);
        }
        else
        {
            GameManager.Instance.Analytics.NewDesignEvent("Shop Dollars:Failed:Tier", GameStatus.TierCompleteChampionship);
        }
        BuyProcessCompleted();
    }

    private void BuyProcessStarted()
    {
        GeneralFunctions.StartLoadingIndicator();
        DisablePopup();
    }

    private void BuyProcessCompleted()
    {
        GeneralFunctions.StopLoadingIndicator();
        EnablePopup();
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
        onCanWatchRewardedVideoInDollarsShop -= DollarsShopPopup_onCanWatchRewardedVideoInDollarsShop;
        // Saves once more on close so any credited dollars are persisted.
        GameStatus.SaveGameStatus();
    }
}
