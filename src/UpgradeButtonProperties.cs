/*
 * Configures one upgrade panel in the UI. InitUpgrade compares the panel's position
 * (currentNumber) with upgradeNumber and picks one of three looks: installed, next in line, or
 * locked. Sprites come from the serialized UpgradeTextures tables, looked up by UpgradeType, by
 * UpgradeStatus, or by frame index. For the next-in-line panel, the UpgradeStatus chooses between
 * the buy, countdown and install states. The countdown state polls a TimeManager obtained from the
 * GameManager's UpgradeManager. Each public setter writes a single UI element.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class UpgradeButtonProperties : MonoBehaviour
{
    [SerializeField]
    private Text upgradeTitleText;
    [SerializeField]
    private Image bgImage;
    [SerializeField]
    private Image frameImage;
    [SerializeField]
    private Image upgradeImage;
    [SerializeField]
    private Text timeText;
    [SerializeField]
    private Text priceText;
    [SerializeField]
    private Button buyButton;
    [SerializeField]
    private Text buttonText;
    [SerializeField]
    private UpgradeTextures upgradeTextures;
    [SerializeField]
    private GameObject selectedImage;
    [SerializeField]
    private Image notificationImage;
    [SerializeField]
    private Sprite installedSprite;
    [SerializeField]
    private Sprite deliveredSprite;

    /// <summary>
    /// Fetched again on every InitUpgrade call; it is used only to obtain the TimeManager for an
    /// in-progress upgrade.
    /// </summary>
    private UpgradeManager upgradeManager;
    /// <summary>
    /// Set only in the InProgress case and read by ShowDeliveryTime, so it holds whichever upgrade
    /// last entered that state.
    /// </summary>
    private TimeManager remainingTimeManager;

    #region UpgradeTexturesStructure
    /// <summary>
    /// One entry per status, giving the panel background sprite and the buy button sprite for that
    /// status.
    /// </summary>
    [System.Serializable]
    public struct UpgradeBgIcons
    {
        public UpgradeStatus type;
        public Sprite upgradeIcon;
        public Sprite buttonSprite;
    }

    [System.Serializable]
    public struct UpgradeIcons
    {
        public UpgradeType type;
        public Sprite upgradeIconAvailable;
    }

    /// <summary>
    /// The two frame arrays are indexed directly by currentNumber, so each needs at least
    /// currentNumber + 1 entries.
    /// </summary>
    [System.Serializable]
    public struct UpgradeTextures
    {
        public UpgradeIcons[] upgradeIcons;
        public UpgradeBgIcons[] upgradeBgIconsSprite;

        public Sprite[] frameUpgradeSprite;
        public Sprite[] frameUpgradeInstalledSprite;
    }
    #endregion

    /// <summary>
    /// First throws InvalidOperationException when no entry has the requested type; when several
    /// entries match, the earliest one is used.
    /// </summary>
    private Sprite GetUpgradeIconSprite(UpgradeType type)
    {
        return upgradeTextures.upgradeIcons.First(cond => cond.type == type).upgradeIconAvailable;
    }

    private Sprite GetUpgradeBgIconSprite(UpgradeStatus type)
    {
        return upgradeTextures.upgradeBgIconsSprite.First(cond => cond.type == type).upgradeIcon;
    }

    /// <summary>
    /// There is no bounds check, so an index past the end of either array throws
    /// IndexOutOfRangeException.
    /// </summary>
    private Sprite GetFrameUpgradeSprite(int index, bool installed = false)
    {
        if(installed)
            return upgradeTextures.frameUpgradeInstalledSprite[index];
        else
            return upgradeTextures.frameUpgradeSprite[index];
    }

    private Sprite GetBuyButtonIconSprite(UpgradeStatus type)
    {
        return upgradeTextures.upgradeBgIconsSprite.First(cond => cond.type == type).buttonSprite;
    }

    /// <summary>
    /// With upgradeNumber 2, panels 1 and 2 show as installed, panel 3 is the next in line and
    /// follows _status, and panels 4 and above are locked.
    /// </summary>
    public void InitUpgrade(UpgradeType _type, UpgradeStatus _status, int upgradeNumber, int currentNumber, int price)
    {
        var buyButtonImage = buyButton.GetComponent<Image>();
        upgradeManager = Singleton<GameManager>.Instance.UpgradeManager;

        SetUpgradeTitle(TextLoaderManager.GetText(TextIds.Stage.ToString(), true) + " " + currentNumber.ToString());
        // This sets the default frame; the installed branch below replaces it with the installed
        // variant.
        SetUpgradeFrameImage(GetFrameUpgradeSprite(currentNumber, false));
        SetUpgradeImage(GetUpgradeIconSprite(_type));
        // Defaults are reset first so a reused panel drops the selection, notification, price,
        // time, countdown and locked background left by its previous state.
        SelectedImageShow(false);
        notificationImage.gameObject.SetActive(false);
        EnableDisablePrice(false);
        CancelInvoke("ShowDeliveryTime");
        SetTimeText(string.Empty);
        bgImage.GetComponent<MyButton>().interactable = true;

        if (currentNumber <= upgradeNumber)
        {
            SetBgImage(GetUpgradeBgIconSprite(UpgradeStatus.Installed));
            buyButtonImage.sprite = GetBuyButtonIconSprite(UpgradeStatus.Installed);                 
            EnableDisableBuyButton(false);
            SetTimeText(string.Empty);
            SetUpgradeFrameImage(GetFrameUpgradeSprite(currentNumber, true));
            SetButtonText(TextLoaderManager.GetText(TextIds.Installed.ToString(), true));
            // Makes the background button non-interactable, so an installed panel ignores clicks,
            // and shows installedSprite as its notification.
            bgImage.GetComponent<MyButton>().interactable = false;
            notificationImage.gameObject.SetActive(true);
            notificationImage.sprite = installedSprite;
        }
        else if (currentNumber == upgradeNumber + 1)
        {
            SetUpgradeFrameImage(GetFrameUpgradeSprite(currentNumber, false));
            switch (_status)
            {
                case UpgradeStatus.Available:
                    SetBgImage(GetUpgradeBgIconSprite(UpgradeStatus.Available));
                    buyButtonImage.sprite = GetBuyButtonIconSprite(UpgradeStatus.Available);
                    EnableDisableBuyButton(true);
                    SetButtonText(TextLoaderManager.GetText(TextIds.Buy.ToString(), true));
                    // "N0" formats the price with group separators and no decimals; for example,
                    // 12500 becomes "12,500" under an English culture.
                    SetPriceText(price.ToString("N0"));
                    EnableDisablePrice(true);                   
                    break;
                case UpgradeStatus.InProgress:
                    SetBgImage(GetUpgradeBgIconSprite(UpgradeStatus.InProgress));
                    buyButtonImage.sprite = GetBuyButtonIconSprite(UpgradeStatus.InProgress);
                    EnableDisableBuyButton(true);
                    SetButtonText(TextLoaderManager.GetText(TextIds.Deliver.ToString(), true));
                    // This must be assigned before InvokeRepeating, because the first
                    // ShowDeliveryTime call runs immediately (delay 0) and reads this field.
                    remainingTimeManager = upgradeManager.GetTimeManagerForUpgrade(_type);
                    // Refreshes the countdown every 0.3 seconds from the upgrade's TimeManager,
                    // starting at once, until InitUpgrade is called again.
                    InvokeRepeating("ShowDeliveryTime", 0, 0.3f);
                    break;
                case UpgradeStatus.ReadyToInstall:
                    SetBgImage(GetUpgradeBgIconSprite(UpgradeStatus.ReadyToInstall));
                    buyButtonImage.sprite = GetBuyButtonIconSprite(UpgradeStatus.ReadyToInstall);
                    EnableDisableBuyButton(true);
                    SetTimeText(string.Empty);
                    SetButtonText(TextLoaderManager.GetText(TextIds.Install.ToString(), true));
                    notificationImage.gameObject.SetActive(true);
                    notificationImage.sprite = deliveredSprite;
                    break;
            }
        }
        else
        {
            // In the locked state the price stays visible and the label still reads Buy, but the
            // buy button is non-interactable.
            SetUpgradeFrameImage(GetFrameUpgradeSprite(currentNumber, false));
            SetBgImage(GetUpgradeBgIconSprite(UpgradeStatus.Locked));          
            buyButtonImage.sprite = GetBuyButtonIconSprite(UpgradeStatus.Locked);
            EnableDisableBuyButton(false);
            SetPriceText(price.ToString("N0"));
            EnableDisablePrice(true);
            SetButtonText(TextLoaderManager.GetText(TextIds.Buy.ToString(), true));

        }
    }

    /// <summary>
    /// Called only through InvokeRepeating and CancelInvoke by its string name, so renaming the
    /// method silently stops the countdown.
    /// </summary>
    private void ShowDeliveryTime()
    {
        SetTimeText(remainingTimeManager.GetRemainingTime());
    }

    public void SetUpgradeTitle(string text)
    {
        upgradeTitleText.text = text;
    }

    public void SetTimeText(string text)
    {
        timeText.text = text;
    }

    public void SetPriceText(string text)
    {
        priceText.text = text;
    }

    public void SetButtonText(string text)
    {
        buttonText.text = text;
    }

    public void SetUpgradeFrameImage(Sprite sprite)
    {
        frameImage.sprite = sprite;
    }

    public void SetUpgradeImage(Sprite sprite)
    {
        upgradeImage.sprite = sprite;
    }

    public void SetBgImage(Sprite sprite)
    {
        bgImage.sprite = sprite;
    }
    
    public void EnableDisableBuyButton(bool val)
    {
        buyButton.interactable = val;
    }

    public void SelectedImageShow(bool val)
    {
        selectedImage.SetActive(val);
    }

    public void EnableDisablePrice(bool val)
    {
        // This toggles the price text's parent object rather than the text itself, so anything
        // else under that parent appears and hides along with it.
        priceText.transform.parent.gameObject.SetActive(val);
    }
}
