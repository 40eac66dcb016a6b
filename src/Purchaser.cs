/*
 * Handles in-app purchases through Unity Purchasing for a fixed table of consumable packs, an
 * ad-removal unlock and a subscription. StartIntitializePurchaser registers every table entry with
 * a ConfigurationBuilder and starts asynchronous initialization. OnInitialized then stores the
 * static controller, updates the ad-free and subscription flags in the GameManager's GameStatus
 * from receipts, and copies localized prices into the table. BuyProduct and RestorePurchases store
 * a caller callback in CompleteMethod, and the store callbacks ProcessPurchase and
 * OnPurchaseFailed later invoke it with a status, a message and the matched table entry. A
 * purchase can start only after initialization has succeeded.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Events;
using UnityEngine.Purchasing.MiniJSON;

public class Purchaser : MonoBehaviour, IStoreListener
{
    /// <summary>
    /// Static, so every Purchaser instance shares one controller. It is set only in OnInitialized
    /// and stays null until store initialization succeeds, which is what StartIntitializePurchaser
    /// and IsInitialized test.
    /// </summary>
    private static IStoreController m_StoreController;          // The Unity Purchasing system.
    private static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.

    /// <summary>
    /// Holds the callback from the most recent BuyProduct or RestorePurchases call. The
    /// asynchronous store callbacks report to whatever is stored here, so a new request replaces
    /// the listener of any request still pending.
    /// </summary>
    private UnityAction<PurchaseStatus, string, ShopElement> CompleteMethod;

    private ConfigurationBuilder builder;
    private IAppleConfiguration appleConfig;

    /// <summary>
    /// BuyProduct matches entries by productName, and the store callbacks match them by storeID.
    /// OnInitialized overwrites price, priceString and isoCurrencyCode with store metadata for each
    /// product the store reports as purchasable.
    /// </summary>
    private ShopElement[] shopElements = new ShopElement[]
    {
        new ShopElement(ShopProductNames.RookiePack, "com.selvonex.dragsim2018.rookiepack", ProductType.Consumable, 100000, string.Empty, string.Empty),
        new ShopElement(ShopProductNames.AdvancedPack, "com.selvonex.dragsim2018.advancedpack", ProductType.Consumable, 300000, string.Empty, string.Empty),
        new ShopElement(ShopProductNames.ProfessionalPack, "com.selvonex.dragsim2018.professionalpack", ProductType.Consumable, 800000, string.Empty, string.Empty),
        new ShopElement(ShopProductNames.RacerPack, "com.selvonex.dragsim2018.racerpack", ProductType.Consumable, 2000000, string.Empty, string.Empty),
        new ShopElement(ShopProductNames.DominatorPack, "com.selvonex.dragsim2018.dominatorpack", ProductType.Consumable, 8000000, string.Empty, string.Empty),
        new ShopElement(ShopProductNames.ChampionPack, "com.selvonex.dragsim2018.championpack", ProductType.Consumable, 50000000, string.Empty, string.Empty),

        new ShopElement(ShopProductNames.RookiePackCoins, "com.selvonex.dragsim2018.rookiepachcoins", ProductType.Consumable, 600, string.Empty, string.Empty),
        new ShopElement(ShopProductNames.AdvancedPackCoins, "com.selvonex.dragsim2018.advancedpackcoins", ProductType.Consumable, 1500, string.Empty, string.Empty),
        new ShopElement(ShopProductNames.ProfessionalPackCoins, "com.selvonex.dragsim2018.professionalpackcoins", ProductType.Consumable, 5000, string.Empty, string.Empty),
        new ShopElement(ShopProductNames.RacerPackCoins, "com.selvonex.dragsim2018.racerpackcoins", ProductType.Consumable, 15000, string.Empty, string.Empty),
        new ShopElement(ShopProductNames.DominatorPackCoins, "com.selvonex.dragsim2018.dominatorpackcoins", ProductType.Consumable, 60000, string.Empty, string.Empty),
        new ShopElement(ShopProductNames.ChampionPackCoins, "com.selvonex.dragsim2018.championpackcoins", ProductType.Consumable, 500000, string.Empty, string.Empty),

        new ShopElement(ShopProductNames.AdsFree, "com.selvonex.dragsim2018.removeads", ProductType.NonConsumable, 0, string.Empty, string.Empty),
        new ShopElement(ShopProductNames.Subscription, "com.selvonex.dragsim2018.subscription", ProductType.Subscription, 0, string.Empty, string.Empty),
    };

    static Action<bool> abm;

    /// INITIALIZE
    public void StartIntitializePurchaser()
    {
        // Only the static controller is checked, so once any instance has initialized, later calls
        // do nothing. InitializePurchasing repeats the check through IsInitialized.
        if (m_StoreController == null)
        {
            InitializePurchasing();
        }
    }

    /// BUY
    public void BuyProduct(ShopProductNames productName, UnityAction<PurchaseStatus, string, ShopElement> OnCompleteMethod)
    {
        // The callback is stored before the lookup so that synchronous failures in BuyProductID
        // reach it. If no element has this productName, the loop ends without invoking the
        // callback at all.
        CompleteMethod = OnCompleteMethod;

        for (int i = 0; i < shopElements.Length; i++)
        {
            if (shopElements[i].productName == productName)
            {
                // The purchase completes asynchronously; its result arrives later in
                // ProcessPurchase or OnPurchaseFailed.
                BuyProductID(shopElements[i].storeID);
                return;
            }
        }
    }

    /// INIT
    private void InitializePurchasing()
    {
        if (IsInitialized())
        {
            return;
        }

        builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        for (int i = 0; i < shopElements.Length; i++)
        {
            // If either override is non-empty, the product is registered with store-specific IDs
            // for both the Apple App Store and Google Play, and both override strings are passed
            // even when only one is set. Otherwise the storeID is used on every store.
            if (shopElements[i].overrideGooglePlay != string.Empty || shopElements[i].overrideIOS != string.Empty)
            {
                builder.AddProduct(shopElements[i].storeID,
                    shopElements[i].productType, new IDs {

                        { shopElements[i].overrideIOS, AppleAppStore.Name },
                        { shopElements[i].overrideGooglePlay, GooglePlay.Name }

                    });
            }
            else
            {
                builder.AddProduct(shopElements[i].storeID, shopElements[i].productType);
            }
        }

        // Returns at once. The outcome is delivered to OnInitialized or OnInitializeFailed on this
        // object.
        UnityPurchasing.Initialize(this, builder);
    }

    public int GetItemPrice(int index)
    {
        // The lookup uses the order field, not the array position; the first match wins and -1
        // means no match. After OnInitialized, the value is the store's localized price truncated
        // to an int.
        for (int i = 0; i < shopElements.Length; i++)
        {
            if (shopElements[i].order == index)
            {
                return shopElements[i].price;
            }
        }

        return -1;
    }

    public string GetItemPriceString(int index)
    {
        // Returns "-" when no element has this order. Otherwise it returns the store's formatted
        // price once OnInitialized has filled it in.
        for (int i = 0; i < shopElements.Length; i++)
        {
            if (shopElements[i].order == index)
            {
                return shopElements[i].priceString;
            }
        }

        return "-";
    }

    public string GetItemValue(int index)
    {
        for (int i = 0; i < shopElements.Length; i++)
        {
            if (shopElements[i].order == index)
            {
                // "N0" formats with the current culture's group separators and no decimals, e.g.
                // 300000 becomes "300,000" under an English culture.
                return shopElements[i].value.ToString("N0");
            }
        }

        return "-";
    }

    public string GetISOCurrencyCode(int index)
    {
        for (int i = 0; i < shopElements.Length; i++)
        {
            if (shopElements[i].order == index)
            {
                return shopElements[i].isoCurrencyCode;
            }
        }

        return "-";
    }

    public string GetItemName(int index)
    {
        for (int i = 0; i < shopElements.Length; i++)
        {
            if (shopElements[i].order == index)
            {
                return shopElements[i].productName.ToString();
            }
        }

        return "-";
    }

    public string GetItemID(int index)
    {
        for (int i = 0; i < shopElements.Length; i++)
        {
            if (shopElements[i].order == index)
            {
                return shopElements[i].storeID.ToString();
            }
        }

        return "-";
    }

    private bool IsInitialized()
    {
        // Both fields are assigned together in OnInitialized, so either one being null means
        // initialization has not succeeded.
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    void BuyProductID(string productId)
    {
        if (IsInitialized())
        {
            // The lookup uses the cross-store storeID, not a store-specific override ID.
            Product product = m_StoreController.products.WithID(productId);

            // A missing product, a product that cannot be purchased and an uninitialized store all
            // invoke the callback synchronously with Fail and a null ShopElement. Callbacks must
            // therefore accept a null element.
            if (product != null && product.availableToPurchase)
            {
                m_StoreController.InitiatePurchase(product);
            }
            else
            {
                CompleteMethod(PurchaseStatus.Fail, "Not purchasing product, either is not found or is not available for purchase", null);
                Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
            }
        }
        else
        {
            CompleteMethod(PurchaseStatus.Fail, "Not initialized.", null);
            Debug.Log("BuyProductID FAIL. Not initialized.");
        }
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        Debug.Log("AM CUMPARAT " + args.purchasedProduct.definition.id);

        for (int i = 0; i < shopElements.Length; i++)
        {
            // Ordinal comparison requires an exact, case-sensitive match of the product ID.
            if (string.Equals(args.purchasedProduct.definition.id, shopElements[i].storeID, System.StringComparison.Ordinal))
            {
                Debug.Log("111111111111111111111111111111111111 ");

                // Restored or redelivered transactions can arrive while no callback is registered;
                // the null check lets them complete without invoking anything.
                if (CompleteMethod != null)
                    CompleteMethod(PurchaseStatus.Success, "Purchase Successful", shopElements[i]);

                Debug.Log("22222222222222222222222222222222222 ");

                break;
            }
        }

        Debug.Log("33333333333333333333333333333333333333 ");

        // Complete tells Unity Purchasing the transaction is finished, so it is not delivered
        // again on a later launch. Any reward must therefore be granted inside the callback.
        // Complete is returned even when no table entry matched.
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        for (int i = 0; i < shopElements.Length; i++)
        {
            if (string.Equals(product.definition.id, shopElements[i].storeID, System.StringComparison.Ordinal))
            {
                // The message carries the store-specific ID and the failure reason, and the
                // matching table entry is passed along with it.
                CompleteMethod(PurchaseStatus.Fail, string.Format("Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason), shopElements[i]);
                Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
                return;
            }
        }

        // When no table entry matches, the failure is still reported, with the first table entry
        // passed as the element.
        CompleteMethod(PurchaseStatus.Fail, string.Format("Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason), shopElements[0]);
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;

        for (int i = 0; i < shopElements.Length; i++)
        {
            // Every table element is visited. Its receipt drives the entitlement flags, and its
            // metadata updates the cached prices.
            Product product = m_StoreController.products.WithID(shopElements[i].storeID);

            if (shopElements[i].productName == ShopProductNames.Subscription)
            {
                if (product.hasReceipt)
                {
                    // The receipt is parsed as Google Play purchase data. Expiry is estimated as
                    // the purchase time plus one calendar month, not taken from the store.
                    GooglePurchaseData _googlePurchaseData = new GooglePurchaseData(product.receipt);

                    Debug.Log("RECEIPT: " + product.receipt);
                    Debug.Log("PAYMENTS STATE: " + _googlePurchaseData.json.purchaseState);

                    // purchaseTime is milliseconds since the Unix epoch; for example, 86,400,000
                    // becomes a one-day TimeSpan added to the epoch.
                    double receiptMili = double.Parse(_googlePurchaseData.json.purchaseTime);
                    TimeSpan t = TimeSpan.FromMilliseconds(receiptMili);
                    DateTime exp = new DateTime(1970, 1, 1) + t;
                    Debug.Log("BUY DATE: " + exp);
                    exp = exp.AddMonths(1); //  Add one month after buy day
                    Debug.Log("EXPIRE DATE: " + exp);
                    // Compare returns a positive value only when the expiry is later than now. An
                    // equal or earlier expiry counts as expired. The epoch-based date is compared
                    // tick for tick with UtcNow, so both are treated as UTC.
                    int result = DateTime.Compare(exp, DateTime.UtcNow);
                    Debug.Log("RESULT: " + result);

                    if (result > 0)
                    {
                        Debug.Log("SUBSCRIPTION VALID");

                        // The flag is written and the whole GameStatus is saved on every
                        // initialization, whichever way the check goes.
                        Singleton<GameManager>.Instance.GameStatus.UserHaveSubscription = true;
                        Singleton<GameManager>.Instance.GameStatus.SaveGameStatus();
                    }
                    else
                    {
                        Debug.Log("SUBSCRIPTION EXPIRE");

                        Singleton<GameManager>.Instance.GameStatus.UserHaveSubscription = false;
                        Singleton<GameManager>.Instance.GameStatus.SaveGameStatus();
                    }
                }
                else
                {
                    Debug.Log("USER DOESN'T HAVE SUBSCRIPTION");

                    Singleton<GameManager>.Instance.GameStatus.UserHaveSubscription = false;
                    Singleton<GameManager>.Instance.GameStatus.SaveGameStatus();
                }
            }
            else if (shopElements[i].productName == ShopProductNames.AdsFree)
            {
                // Any receipt at all is treated as owning the ad-free unlock.
                if (product.hasReceipt)
                {
                    Debug.Log("USER HAVE ADS FREE");

                    Singleton<GameManager>.Instance.GameStatus.AdsFree = true;
                    Singleton<GameManager>.Instance.GameStatus.SaveGameStatus();
                }
                else
                {
                    Debug.Log("USER DOESN'T HAVE ADS FREE");

                    Singleton<GameManager>.Instance.GameStatus.AdsFree = false;
                    Singleton<GameManager>.Instance.GameStatus.SaveGameStatus();
                }
            }

            if (product != null && product.availableToPurchase)
            {
                shopElements[i].priceString = product.metadata.localizedPriceString;
                // decimal.ToInt32 truncates toward zero, so 4.99 becomes 4. priceString keeps the
                // exact formatted price.
                shopElements[i].price = decimal.ToInt32(product.metadata.localizedPrice);
                shopElements[i].isoCurrencyCode = product.metadata.isoCurrencyCode;
            }
        }
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        // The failure is only logged. The controller stays null, so BuyProduct reports "Not
        // initialized." and StartIntitializePurchaser may try again.
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }

    public void RestorePurchases(UnityAction<PurchaseStatus, string, ShopElement> OnCompleteMethod)
    {
        // Returns without invoking the callback when the store is not initialized.
        if (!IsInitialized())
        {
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            return;
        }

        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            Debug.Log("RestorePurchases started ...");
            // The callback is stored so that restored products, which Unity Purchasing delivers
            // again through ProcessPurchase, are reported to it as Success.
            CompleteMethod = OnCompleteMethod;
            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
            apple.RestoreTransactions((result) =>
            {
                // The restore result is only logged; the callback is not invoked from here.
                Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
            });
        }
        else
        {
            // On other platforms the callback is neither stored nor invoked.
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }
}
