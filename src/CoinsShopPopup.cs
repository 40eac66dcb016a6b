/*
 * Fills each coin product's amount and price from the Purchaser and shows the remove-ads offer
 * only while ads are still on. A purchase starts the loading indicator and disables the popup, and
 * PurchaseComplete undoes both whatever the result; restore reuses the same callback. A finished
 * rewarded video adds a fixed coin reward with no cooldown.
 */
using UnityEngine;
using UnityEngine.Events;
using System;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using System.Linq;

public class CoinsShopPopup : GenericPopup
{
    [System.Serializable]
    public struct ProductVariable
    {
        public ShopProductNames name;
        public Text valueReceived;
        public Text price;
    }

    [SerializeField]
    private ProductVariable[] products;

    public MyButton rewardButton;
    public Text prizeText;

    public MyButton removeAdsButton;
    public Text removeAdsPriceText;
    public Text removeAdsText;
    
    /// <summary>
    /// Coins granted per completed rewarded video; also shown in prizeText.
    /// </summary>
    private int reward = 5;

    [SerializeField]
    private GameObject restorePurchaseButton;

    public override void Start()
    {
        base.Start();
        prizeText.text = reward.ToString("N0");
        if (!Advertisements.Instance.IsRewardVideoAvailable())
        {
            rewardButton.interactable = false;
        }

        Singleton<GameManager>.Instance.Analytics.NewDesignEvent("Shop Coins:Initiate");

        SetupTheShop();
    }

    private void SetupTheShop()
    {
        restorePurchaseButton.SetActive(false);
        for (int i = 0; i < products.Length; i++)
        {
            // Each product's enum value is passed as an integer index to the Purchaser for its
            // value and price text.
            products[i].valueReceived.text = Singleton<GameManager>.Instance.Purchaser.GetItemValue((int)products[i].name);
            products[i].price.text = Singleton<GameManager>.Instance.Purchaser.GetItemPriceString((int)products[i].name);
        }

        if (GameStatus.AdsFree)
            removeAdsButton.gameObject.SetActive(false);
        else
        {
            removeAdsButton.gameObject.SetActive(true);
            removeAdsPriceText.text = Singleton<GameManager>.Instance.Purchaser.GetItemPriceString((int)ShopProductNames.AdsFree);
            removeAdsText.text = TextLoaderManager.GetText(TextIds.RemoveAds.ToString());
        }
    }


    public override void PerformClickActionsPopup(GameObject button)
    {
        base.PerformClickActionsPopup(button);
        if (button.name.Contains("Button_"))
        {
            SoundLoader.AddFxSound(SoundNames.ButtonBuyShopItem);
            int nr = -1;
            // "Button_3" yields 3, cast to ShopProductNames; a non-numeric suffix leaves nr at 0.
            int.TryParse(button.name.Split('_')[1], out nr);

            BuyItem((ShopProductNames)nr);
        }

        if (button.name == "CloseButton")
        {
            SoundLoader.AddFxSound(SoundNames.ButtonGenericTap);

            AssetsLoader.Load(PopupNames.ParentPopup.ToString());
        }

        if (button.name == "VideoRewardButton")
        {
            SoundLoader.AddFxSound(SoundNames.ButtonGenericTap);

            rewardButton.interactable = false;
            Singleton<GameManager>.Instance.Analytics.NewDesignEvent("Shop Coins:Rewarded Video");
            Advertisements.Instance.ShowRewardedVideo(VideoWatched);
        }

        if (button.name == "RestorePurchaseButton")
        {
            Singleton<GameManager>.Instance.Purchaser.RestorePurchases(PurchaseComplete);
        }

        if (button.name == "SpecialButton")
        {
            AssetsLoader.Load(PopupNames.SubscriptionPopup.ToString());
        }
    }

    void VideoWatched(bool complete)
    {
        if (complete)
        {
            GameStatus.TotalCoins += reward;
            GameStatus.SaveGameStatus(false);
        }
        // Re-enabled whether or not the video finished, so another video can be requested at once.
        rewardButton.interactable = true;
    }

    void BuyItem(ShopProductNames buttonName)
    {
        Debug.Log("Buy Item");
        BuyProcessStarted();
        Singleton<GameManager>.Instance.Purchaser.BuyProduct(buttonName, PurchaseComplete);
    }

    void PurchaseComplete(PurchaseStatus status, string error, ShopElement shopElement)
    {
        if (status == PurchaseStatus.Success)
        {
            // A non-consumable purchase is the ad removal; any other successful product adds its
            // value in coins.
            if (shopElement.productType == ProductType.NonConsumable)
            {
                GameStatus.AdsFree = true;
                removeAdsButton.gameObject.SetActive(false);
                if (TopBar.bannerView != null)
                    TopBar.bannerView.Hide();
            }
            else
                GameStatus.TotalCoins += shopElement.value;

            GameStatus.SaveGameStatus(false);
            Singleton<GameManager>.Instance.Analytics.NewDesignEvent("Shop Coins:" + shopElement.productName.ToString() + ":Success:Tier", GameStatus.TierCompleteChampionship);
            // Only success closes the shop; a failure leaves it open for another try.
            ClosePopup();
        }
        else
        {
            Singleton<GameManager>.Instance.Analytics.NewDesignEvent("Shop Coins:Failed:Tier", GameStatus.TierCompleteChampionship);
        }

        // Runs on success and failure, so the loading indicator never stays up after the callback.
        BuyProcessCompleted();
    }

    void BuyProcessStarted()
    {
        GeneralFunctions.StartLoadingIndicator();
        DisablePopup();
    }

    void BuyProcessCompleted()
    {
        Debug.Log("Buy process completed => enable shop");
        GeneralFunctions.StopLoadingIndicator();
        print("2222222222222222222222");
        EnablePopup();
    }

    public override void OnDestroy()
    {
        base.OnDestroy();

        GameStatus.SaveGameStatus(false);
    }
}
