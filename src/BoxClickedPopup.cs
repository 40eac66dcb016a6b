/*
 * Shows details of the crate in the slot the player tapped, and lets them start its timed opening,
 * pay coins to open it at once, or close the popup. Start reads the slot index from the box
 * manager's BoxClicked and fetches the crate art through the garage interface. SetupThePopup then
 * picks a skin by slot state and fills the labels and buttons. For a slot already in progress, a
 * repeating invoke refreshes the remaining time and coin price every 0.3 seconds. Tutorial flags
 * decide which buttons can be pressed, and the box-opened handler added in Start is removed in
 * DestroyPopup.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class BoxClickedPopup : GenericPopup 
{
	/// <summary>
	/// One sprite set per slot state; the inspector array is searched by state to skin the popup.
	/// </summary>
	[Serializable]
	public struct PopupTextures
	{
		public SlotState state;
		public Sprite boxBgSprite;
		public Sprite timeBgSprite;
		public Sprite openButtonBgSprite;
		public Sprite openNowButtonBgSprite;
	}

	[SerializeField]
	private PopupTextures[] popupTextures;

	[SerializeField]
	private Text boxNameText;

	[SerializeField]
	private Text boxTierText;
	
	[SerializeField]
	private Image boxBgImage;

	[SerializeField]
	private Image boxImage;

	[SerializeField]
	private Image timeBgImage;

	[SerializeField]
	private Text timeText;
	
	[SerializeField]
	private Image openButtonImage;

	[SerializeField]
	private Image openNowButtonImage;

	[SerializeField]
	private Text openCostText;

	[SerializeField]
	private Sprite unavailableOpenButton;

	[SerializeField]
	private Text unavailableToOpenBoxText;

	[SerializeField]
	private MyButton closeButton;

	private BoxManager boxManager;

	private GarageHomeInterface garageHomeInterface;

	private BoxTextures boxInfo;

	/// <summary>
	/// Slot index read once in Start and used for every later slot query and state change.
	/// </summary>
	private int slotNumber;

	private PopupTextures currentPopupSkin;

	private TimeManager boxTimeManager;

	/// <summary>
	/// Coin cost of opening now: set by SetupThePopup for available slots, refreshed by ShowBoxTime
	/// for slots in progress, and charged by the OpenNowButton click.
	/// </summary>
	private int priceInCoins;

	public override void Start ()
	{
		base.Start ();

		boxManager = Singleton<GameManager>.Instance.BoxManager;
		// Static event: the popup closes itself whenever a box is opened, and DestroyPopup removes
		// this handler again.
		BoxManager.onBoxOpened += BoxManager_onBoxOpened;
		
		// The crate art comes from the garage home interface that the parent top bar is currently
		// showing.
		garageHomeInterface = parent.GetComponent<TopBar>().currentInterfaceController.GetComponent<GarageHomeInterface>();

		slotNumber = boxManager.BoxClicked;

		boxInfo = garageHomeInterface.GetBoxInfo(boxManager.GetBoxType(slotNumber));

		SetupThePopup();
	}

	/// <summary>
	/// Returns the first entry whose state matches, else entry 0, so the array needs at least one
	/// entry.
	/// </summary>
	private PopupTextures GetCurrentPopupSkin(SlotState state)
	{
		for(int i=0; i<popupTextures.Length; i++)
		{
			if(popupTextures[i].state == state)
			{
				return popupTextures[i];
			}
		}

		return popupTextures[0];
	}

	private void SetupThePopup()
	{
		currentPopupSkin = GetCurrentPopupSkin(boxManager.GetSlotState(slotNumber));

		boxNameText.text = TextLoaderManager.GetText (boxInfo.boxName.ToString(), true) + " " + TextLoaderManager.GetText (TextIds.Crate.ToString (), true);
		// The tier label is "T" plus the number, e.g. tier 3 shows "T3".
		boxTierText.text = "T" + boxManager.GetBoxTire (slotNumber).ToString ();
		
		boxBgImage.sprite = currentPopupSkin.boxBgSprite;
		boxImage.sprite = boxInfo.closeSprite;
		timeBgImage.sprite = currentPopupSkin.timeBgSprite;
		openButtonImage.sprite = currentPopupSkin.openButtonBgSprite;
		openNowButtonImage.sprite = currentPopupSkin.openNowButtonBgSprite;
		// Hidden by default; only the Available branch shows it, when CanOpenABox is false.
		unavailableToOpenBoxText.gameObject.SetActive (false);
		
		if(currentPopupSkin.state == SlotState.Available)
		{
			// The timer has not started for an available slot, so the full open time for its box
			// type is shown.
			TimeSpan openTime = boxManager.GetOpenTime(boxManager.GetBoxType(slotNumber));
			
			// Each field shows two digits as hh:mm:ss. TimeSpan.Hours leaves out whole days, so a
			// 25-hour span shows 01:00:00.
			timeText.text = string.Format("{0:D2}:{1:D2}:{2:D2}", Mathf.Abs(openTime.Hours), Mathf.Abs(openTime.Minutes), Mathf.Abs(openTime.Seconds));

			// Only the timed start button is locked here. The pay-now button keeps the state set
			// by the tutorial checks below.
			if (!boxManager.CanOpenABox()) 
			{
				openButtonImage.sprite = unavailableOpenButton;
				openButtonImage.GetComponent<MyButton>().interactable = false;
				unavailableToOpenBoxText.gameObject.SetActive (true);
			}
		
			// The label and priceInCoins both come from the full open time converted to coins.
			openCostText.text = (Converter.ConvertMinutesToCoins((float)openTime.TotalMinutes).ToString ("N0"));
			priceInCoins = Converter.ConvertMinutesToCoins((float)openTime.TotalMinutes);
		}
		else if(currentPopupSkin.state == SlotState.InProgress)
		{
			// A slot that is already opening cannot be started again, so only pay-now stays
			// usable, at the price ShowBoxTime keeps updating.
			openButtonImage.sprite = unavailableOpenButton;
			openButtonImage.GetComponent<MyButton>().interactable = false;

            boxTimeManager = boxManager.GetTimeForBox(slotNumber);
            // Calls ShowBoxTime by name at once and then every 0.3 seconds.
            InvokeRepeating("ShowBoxTime", 0, 0.3f);
		}

		// While a tutorial step is pending, the close button and the button that step does not
		// teach are locked, so only the taught button works. Only the first matching branch
		// applies.
		if (!GameStatus.TutorialWasSeen(TutorialTypes.TutorialOpenCrateOnTimePopup)) 
		{
			openNowButtonImage.GetComponent<MyButton>().interactable = false;
			closeButton.interactable = false;
		}
		else if ((boxManager.GetBoxType (slotNumber) == BoxType.Ultimate) && !GameStatus.TutorialWasSeen (TutorialTypes.TutorialOpenUltimateCrateOnCoins)) 
		{
			openButtonImage.GetComponent<MyButton>().interactable = false;
			closeButton.interactable = false;
		} 
		else if(!GameStatus.TutorialWasSeen(TutorialTypes.TutorialRememberToOpenBoxFirstPopup) && Singleton<GameManager>.Instance.TutorialManager.TutorialIsActive(TutorialTypes.TutorialRememberToOpenBoxOnTimeFirstPopup))
		{
			openNowButtonImage.GetComponent<MyButton>().interactable = false;
			closeButton.interactable = false;
		}
		else if(!GameStatus.TutorialWasSeen(TutorialTypes.TutorialRememberToOpenBoxSecondPopup) && Singleton<GameManager>.Instance.TutorialManager.TutorialIsActive(TutorialTypes.TutorialRememberToOpenBoxOnTimeSecondPopup))
		{
			openNowButtonImage.GetComponent<MyButton>().interactable = false;
			closeButton.interactable = false;
		}

	}
    
    //Show time box remaining
	private void ShowBoxTime()
	{
		timeText.text = boxTimeManager.GetRemainingTime();

		// The price follows the remaining minutes, so it drops as the timer runs down.
		int priceInCoinsCalculated = (Converter.ConvertMinutesToCoins((float)boxTimeManager.GetRemainingMinutes()));

		// Prices below 1 are raised to 1; e.g. a conversion result of 0 shows and charges 1 coin.
		if (priceInCoinsCalculated < 1) 
		{
			priceInCoinsCalculated = 1;			
			openCostText.text = priceInCoinsCalculated.ToString ("N0");
		} 
		else 
		{
			openCostText.text = priceInCoinsCalculated.ToString ("N0");
		}

		priceInCoins = priceInCoinsCalculated;
	}

	private void BoxManager_onBoxOpened (int slotNr)
	{
		// Closes on any box-opened event, whatever the slot, including the one this popup raises
		// in the OpenNowButton path.
		ClosePopup (true);
	}

	public override void PerformClickActionsPopup (GameObject button)
	{
		base.PerformClickActionsPopup (button);

		if (button.name == "CloseButton") 
		{
			SoundLoader.AddFxSound(SoundNames.ButtonGenericTap);

			// -1 clears the clicked-slot marker before the popup closes.
			boxManager.BoxClicked = -1;
			ClosePopup (true);
		}

		if (button.name == "OpenButton") 
		{
			SoundLoader.AddFxSound(SoundNames.ButtonGenericTap);

			boxManager.BoxClicked = -1;
			// Starts the timed opening. The tutorial branches below mark the matching steps as
			// seen and save them.
			boxManager.ChangeSlotState(slotNumber, SlotState.InProgress);

			if (!GameStatus.TutorialWasSeen(TutorialTypes.TutorialOpenCrateOnTimePopup))
			{
				TutorialManager.TriggerInterfaceTutorialDone();
			}
			else if(!GameStatus.TutorialWasSeen(TutorialTypes.TutorialRememberToOpenBoxFirstPopup) && Singleton<GameManager>.Instance.TutorialManager.TutorialIsActive(TutorialTypes.TutorialRememberToOpenBoxOnTimeFirstPopup))
			{
				TutorialManager.TriggerInterfaceTutorialDone();
				GameStatus.AddTutorialSequence(TutorialTypes.TutorialRememberToOpenBoxFirstPopup);
				GameStatus.AddTutorialSequence(TutorialTypes.TutorialRememberToOpenBoxOnTimeFirstPopup);
				GameStatus.SaveGameStatus();
			}
			else if(!GameStatus.TutorialWasSeen(TutorialTypes.TutorialRememberToOpenBoxSecondPopup) && Singleton<GameManager>.Instance.TutorialManager.TutorialIsActive(TutorialTypes.TutorialRememberToOpenBoxOnTimeSecondPopup))
			{
				TutorialManager.TriggerInterfaceTutorialDone();
				GameStatus.AddTutorialSequence(TutorialTypes.TutorialRememberToOpenBoxSecondPopup);
				GameStatus.AddTutorialSequence(TutorialTypes.TutorialRememberToOpenBoxOnTimeSecondPopup);
				GameStatus.SaveGameStatus();
			}

			ClosePopup (true);
		}

		if (button.name == "OpenNowButton") 
		{
			SoundLoader.AddFxSound(SoundNames.ButtonGenericTap);

			// Coins are taken only when the balance covers the price; otherwise the coin shop
			// opens and the slot is left unchanged.
			if(GameStatus.TotalCoins >= priceInCoins)
			{
				GameStatus.TotalCoins -= priceInCoins;

				Singleton<GameManager>.Instance.Analytics.NewDesignEvent("CoinsSpend:Box");
				
				boxManager.ChangeSlotState(slotNumber, SlotState.ReadyToOpen);

				// Raising this event also runs BoxManager_onBoxOpened, which closes this popup.
				BoxManager.TriggerBoxOpenedEvent(slotNumber);

				// Only the InProgress branch of SetupThePopup sets boxTimeManager, so it is null
				// for an available slot.
				if(boxTimeManager != null)
				{
					boxTimeManager.TimeExipre();
				}

				if(!GameStatus.TutorialWasSeen(TutorialTypes.TutorialOpenUltimateCrateOnCoins))
				{
					// If at least one championship tier is complete, the ultimate-crate tutorials
					// are marked done without being shown.
					if(GameStatus.TierCompleteChampionship >= 1)
					{	//not seen the tutorial, but has passed it
						TutorialManager.TriggerInterfaceTutorialDone();
						GameStatus.AddTutorialSequence(TutorialTypes.TutorialOpenUltimateCrateOnCoins);
						GameStatus.AddTutorialSequence(TutorialTypes.TutorialOpenUltimateCratePopup);
						GameStatus.SaveGameStatus();
					}
				}
				
				AssetsLoader.Load(PopupNames.GetBoxPrizePopup.ToString(), (GenericInterfaceController)null);
			}
			else
			{
				AssetsLoader.Load(PopupNames.CoinsShopPopup.ToString(), (GenericInterfaceController)null);
			}
		}
	}

	public override void EnablePopup ()
	{
		base.EnablePopup ();

		// Checks the same tutorial order as SetupThePopup and shows the first step not yet seen.
		// The last two branches do not check TutorialIsActive.
		if (!GameStatus.TutorialWasSeen(TutorialTypes.TutorialOpenCrateOnTimePopup)) 
		{
			Singleton<GameManager>.Instance.TutorialManager.ShowInterfaceTutorial(TutorialTypes.TutorialOpenCrateOnTimePopup, false, 1);
		}
		else if ((boxManager.GetBoxType(slotNumber) == BoxType.Ultimate) && !GameStatus.TutorialWasSeen(TutorialTypes.TutorialOpenUltimateCrateOnCoins))
		{
			Singleton<GameManager>.Instance.TutorialManager.ShowInterfaceTutorial(TutorialTypes.TutorialOpenUltimateCrateOnCoins, false, 1);
		}
		else if(!GameStatus.TutorialWasSeen(TutorialTypes.TutorialRememberToOpenBoxFirstPopup))
		{
			Singleton<GameManager>.Instance.TutorialManager.ShowInterfaceTutorial(TutorialTypes.TutorialRememberToOpenBoxOnTimeFirstPopup, false, 1);
		}
		else if(!GameStatus.TutorialWasSeen(TutorialTypes.TutorialRememberToOpenBoxSecondPopup))
		{
			Singleton<GameManager>.Instance.TutorialManager.ShowInterfaceTutorial(TutorialTypes.TutorialRememberToOpenBoxOnTimeSecondPopup, false, 1);
		}
	}

	public override void DestroyPopup ()
	{
		base.DestroyPopup ();

		BoxManager.onBoxOpened -= BoxManager_onBoxOpened;
		
		// If the open-on-time tutorial is still unseen, its tutorial popup is loaded as this popup
		// is destroyed.
		if (!GameStatus.TutorialWasSeen(TutorialTypes.TutorialOpenCrateOnTimePopup))
		{
			AssetsLoader.Load(PopupNames.TutorialOpenCrateTimePopup.ToString(), (GenericInterfaceController)null);
		}
	}

	/// <summary>
	/// Empty override, so the back button has no effect on this popup.
	/// </summary>
	public override void BackButtonPresssed()
	{
	}
}
