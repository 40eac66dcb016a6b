/*
 * Popup for the currently clicked upgrade stage. Start subscribes to upgrade arrival and fills the
 * popup from the UpgradeManager's current upgrade and clicked stage. An available stage can be
 * bought with dollars, which starts delivery, or with coins to receive it at once. A stage in
 * progress shows a countdown, polled every 0.3 s, that also reprices the coin purchase. Until the
 * upgrade popup tutorial has been seen, only the dollar purchase button is enabled.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class UpgradeClickedPopup : GenericPopup {
	/// <summary>
	/// Maps an upgrade type to its icon. Each type needs an entry, because First throws
	/// InvalidOperationException when none matches.
	/// </summary>
	[Serializable]
	public struct UpgradeIcons {
		public UpgradeType type;
		public Sprite upgradeIcon;
	}
	[SerializeField]
	Text upgradeNameText;

	[SerializeField]
	Image upgradeFrameImage;

	[SerializeField]
	Image upgradeImage;

	[SerializeField]
	Text timeText;

	[SerializeField]
	Image openButtonImage;

	[SerializeField]
	Text buyCostText;

	[SerializeField]
	Text buyNowCostText;

	[SerializeField]
	Text buyAndDeliverText;

	[SerializeField]
	Sprite availableBuyButtonSprite;

	[SerializeField]
	Sprite unavailableBuyButtonSprite;

	[SerializeField]
	MyButton buyNowButton;

	[SerializeField]
	MyButton closeButton;
	
	public UpgradeIcons[] upgradeIcons;
	/// <summary>
	/// Indexed by the clicked stage number, so it needs an entry for every stage.
	/// </summary>
	public Sprite[] frameUpgradeSprite;

	UpgradeInterface upgradeInterface;
	int slotNumber;

	UpgradeManager upgradeManager;
	TimeManager upgradeTimeManager;

	int priceInCoins;
	int priceInDollars;
    // Use this for initialization
    public override void Start () {
        base.Start();
        UpgradeManager.onUpgradeArrived += UpgradeManager_onUpgradeArrived;
        upgradeManager  = Singleton<GameManager>.Instance.UpgradeManager;
        SetupThePopup();
	}
	
	Sprite GetFrameUpgradeSprite(int index) {
		return frameUpgradeSprite[index];
	}

	Sprite GetUpgradeIconSprite(UpgradeType type) {
		return upgradeIcons.First(cond => cond.type == type).upgradeIcon;
	}

	void UpgradeManager_onUpgradeArrived() {
		ClosePopup();
	}


	void SetupThePopup() {
		upgradeNameText.text = TextLoaderManager.GetText(TextIds.Stage.ToString()) + " " + upgradeManager.UpgradeClicked;
        upgradeInterface = parent.GetComponent<TopBar>().currentInterfaceController.GetComponent<UpgradeInterface>();
		upgradeFrameImage.sprite = GetFrameUpgradeSprite(upgradeManager.UpgradeClicked);
		upgradeImage.sprite = GetUpgradeIconSprite(GameStatus.GetOneCarUpgrade(upgradeManager.CurrentUpgrade).upgradeType);
		UpgradeStatus upgradeStatus = GameStatus.GetOneCarUpgrade(upgradeManager.CurrentUpgrade).UpgradeStatus;
		TimeSpan time = GameStatus.GetTimeOfUpgrade(upgradeManager.CurrentUpgrade, upgradeManager.UpgradeClicked);
		if (upgradeStatus == UpgradeStatus.Available) {
			timeText.gameObject.SetActive(false);
			openButtonImage.sprite = availableBuyButtonSprite;
			priceInDollars = GameStatus.GetPriceOfUpgrade(upgradeManager.CurrentUpgrade, upgradeManager.UpgradeClicked);
			buyCostText.text = priceInDollars.ToString("N0");
			// The instant price in coins combines the delivery time converted to coins and the
			// dollar price converted to coins.
			priceInCoins = Converter.ConvertMinutesToCoins((float)time.TotalMinutes) + Converter.ConvertDollarsToCoins(priceInDollars);
			buyNowCostText.text = priceInCoins.ToString("N0");
			if(upgradeManager.UpgradeClicked > 3)
				buyAndDeliverText.text = TextLoaderManager.GetText(TextIds.Buy.ToString()) + " & "+ TextLoaderManager.GetText(TextIds.Deliver.ToString());
			else
				buyAndDeliverText.text = TextLoaderManager.GetText(TextIds.Buy.ToString());
		}
		else if(upgradeStatus == UpgradeStatus.InProgress) {
			openButtonImage.sprite = unavailableBuyButtonSprite;
			buyCostText.text = string.Empty;
			openButtonImage.GetComponent<MyButton>().interactable = false;
			upgradeTimeManager = upgradeManager.GetTimeManagerForUpgrade(upgradeManager.CurrentUpgrade);
			timeText.gameObject.SetActive(true);
			// Invoked by method name, so renaming ShowUpgradeTime breaks the timer silently.
			InvokeRepeating("ShowUpgradeTime", 0, 0.3f);
			buyAndDeliverText.text = TextLoaderManager.GetText(TextIds.Deliver.ToString());
		}
		if(!GameStatus.TutorialWasSeen(TutorialTypes.TutorialUpgradePopup)) {
			buyNowButton.interactable = false;
			closeButton.interactable = false;
		}
	}
	
	public override void PerformClickActionsPopup(GameObject button) {
        base.PerformClickActionsPopup(button);
		// Dispatches on the button's GameObject name, which must match the scene object names.
		if(button.name == "CloseButton") {
			SoundLoader.AddFxSound(SoundNames.ButtonGenericTap);
			ClosePopup();
		}
		if(button.name == "BuyUpgradeButton") {
			SoundLoader.AddFxSound(SoundNames.ButtonBuyUpgrade);
			// The deducted dollars are saved before the upgrade state changes to InProgress.
			if(GameStatus.TotalDollars >= priceInDollars) {
				GameStatus.TotalDollars -= priceInDollars;
				GameStatus.SaveGameStatus();
				upgradeManager.ChangeUpgradeState(GameStatus.SelectedCar,upgradeManager.CurrentUpgrade,UpgradeStatus.InProgress);
				// The interface shows the install only for levels below 3.
				if(GameStatus.GetOneCarUpgrade(upgradeManager.CurrentUpgrade).UpgradeNumber < 3) {
					upgradeInterface.InstallUpgrade();
				}
				// A first purchase during the tutorial marks the four upgrade and nitro tutorial
				// steps as seen and returns to the garage home screen.
				if(!GameStatus.TutorialWasSeen(TutorialTypes.TutorialUpgradePopup)) {
					TutorialManager.TriggerInterfaceTutorialDone();
					GameStatus.AddTutorialSequence(TutorialTypes.TutorialUpgradePopup);
					GameStatus.AddTutorialSequence(TutorialTypes.TutorialUpgradeNitroPopup);
					GameStatus.AddTutorialSequence(TutorialTypes.TutorialBuyNitroFirstUpgradePopup);
					GameStatus.AddTutorialSequence(TutorialTypes.TutorialBuyNitroSecondUpgradePopup);
					GameStatus.SaveGameStatus();
					ClosePopup();
					AssetsLoader.currentInterface.GetComponent<TopBar>().ReverseInterface(MenuInterface.GarageHomeInterface);
				}
				else {
					ClosePopup();
				}
			}
			else {
				AssetsLoader.Load(PopupNames.DollarsShopPopup.ToString());
			}
		}
		if(button.name == "BuyNowButton") {
			SoundLoader.AddFxSound(SoundNames.ButtonBuyUpgrade);
			// priceInCoins may have been updated by ShowUpgradeTime, so the charge matches the
			// countdown price shown.
			if(GameStatus.TotalCoins >= priceInCoins) {
				GameStatus.TotalCoins -= priceInCoins;
				Singleton<GameManager>.Instance.Analytics.NewDesignEvent("CoinsSpend:Upgrade");
				upgradeManager.ChangeUpgradeState(GameStatus.SelectedCar,upgradeManager.CurrentUpgrade,UpgradeStatus.ReadyToInstall);
				upgradeInterface.InstallUpgrade();
				if(upgradeTimeManager != null) {
					upgradeTimeManager.TimeExipre();
				}
				ClosePopup();
				
			}
			else {
				AssetsLoader.Load(PopupNames.CoinsShopPopup.ToString());
			}
		}
	}

	/// <summary>
	/// The coin price never goes below 1: when the remaining minutes convert to 0 coins, 1 coin is
	/// shown and charged.
	/// </summary>
	void ShowUpgradeTime() {
		timeText.text = upgradeTimeManager.GetRemainingTime();
		int coins = Converter.ConvertMinutesToCoins((float)upgradeTimeManager.GetRemainingMinutes());
		if(coins < 1) {
			coins = 1;
			buyNowCostText.text = coins.ToString("N0");
		}
		else {
			buyNowCostText.text = coins.ToString("N0");
		}
		priceInCoins = coins;
	}

	public override void EnablePopup ()
	{
		base.EnablePopup ();
		if(!GameStatus.TutorialWasSeen(TutorialTypes.TutorialBuyNitroSecondUpgradePopup)) {
			Singleton<GameManager>.Instance.TutorialManager.ShowInterfaceTutorial(TutorialTypes.TutorialBuyNitroSecondUpgradePopup, false);
		}
	}
	public override void DestroyPopup()
	{
		base.DestroyPopup ();
		// The event is static, so without this the destroyed popup would stay subscribed and
		// ClosePopup would still run on arrival.
		UpgradeManager.onUpgradeArrived -= UpgradeManager_onUpgradeArrived;
	}

	/// <summary>
	/// Empty and does not call the base method, so the back button does nothing while this popup is
	/// open.
	/// </summary>
	public override void BackButtonPresssed ()
	{
	}
}
