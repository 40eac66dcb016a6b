/*
 * Runs the garage menu's top bar. It loads the current menu panel from Resources as a child, shows
 * the dollar and coin totals, and routes the back, settings, shop, daily-reward and free-camera
 * buttons. Moving between panels goes through ReverseInterface. ReverseInterface stores the next
 * panel in GameStatus.currentMenuInterface and plays the old panel's Hide animation. On the
 * animation-done event the old panel is destroyed, the new one is loaded and the garage camera
 * tweens to that panel's position. After a panel's Show animation ends, EnableButtons opens at
 * most one popup, and closing a popup makes PopupWasClosed choose the next tutorial or offer
 * popup; a free-rotation mode hides the panel and lets Update spin the camera by dragging.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using GoogleMobileAds.Api;

/// <summary>
/// Takes no arguments, so handlers such as UpdateTopBar read the totals again from GameStatus.
/// </summary>
public delegate void MoneyChanged();

public class TopBar : GenericInterfaceController 
{
	/// <summary>
	/// Static, so any code can raise it through TriggerMoneyChangedEvent without a TopBar
	/// reference. Each TopBar adds UpdateTopBar in Start and removes it in OnDestroy.
	/// </summary>
	public static event MoneyChanged onMoneyChanged;

	public static void TriggerMoneyChangedEvent () 
	{
		// The null check skips raising the event when no handler is subscribed.
		if (onMoneyChanged != null) onMoneyChanged ();
	}

	/// <summary>
	/// Pixel divisor for the drag threshold in Update: a press only counts as a drag once it moves
	/// more than 0.2 × 100 = 20 pixels on one axis.
	/// </summary>
	private float speed = 100.0f;
	/// <summary>
	/// Degrees of yaw produced by a drag across the full screen width; angleMaxY plays the same
	/// role for screen height in pitchStep.
	/// </summary>
	private float angleMaxX = 360.0f;
	private float angleMaxY = 10.0f;

	/// <summary>
	/// Controller of the panel that LoadInterface loaded. It is replaced on every reload, and most
	/// enabling and disabling of buttons is forwarded to it.
	/// </summary>
	internal GenericInterfaceController currentInterfaceController;
	internal GarageManager garageManager;
	internal GarageHomeInterface garageHomeInterfaceController;

	private BoxManager boxManager;
	private PrizeManager prizeManager;

	[SerializeField]
	private GameObject settingsButton;

	[SerializeField]
	internal GameObject backButton;

	[SerializeField]
	private GameObject freeCameraRotationButton;

	[SerializeField]
	private Text dollarsText;
	[SerializeField]
	private Text coinsText;

	[SerializeField]
	private GameObject dailyRewardNotification;

	[SerializeField]
	private GameObject tutorialDailyRewardBG;

	private DailyRewardManager dailyRewardManager;

	private GameObject cameraObject;
	private GarageCameraPositions currentGarageCameraPositions;

	/// <summary>
	/// Set only by ReadyToFreeRotationCamera and cleared by ReverseInterface; Update moves the
	/// camera only while it is true.
	/// </summary>
	private bool freeRotationActive = false;

	/// <summary>
	/// Drag state for Update: startTouch is set on press, isMoving once the threshold is passed,
	/// and touchPosition holds the last sampled pointer position for per-frame deltas.
	/// </summary>
	private bool startTouch;
	private bool isMoving;
	private Vector2 touchPosition;
	private float yawStep;
	private float pitchStep;
	private Vector2 posMouse;

	public static BannerView bannerView;

	[SerializeField]
	private Text crateShopText;

	[SerializeField]
	private Text dailyRewardsText;

	/// <summary>
	/// Read once in Start; PopupWasClosed compares it with BoxType.Ultimate to decide on the
	/// give-some-coins popup.
	/// </summary>
	private BoxType receivedBox;
	/// <summary>
	/// ReverseInterface checks this flag to take the after-purchase path and clears it there.
	/// </summary>
	public bool carWasBuyied;

	/// <summary>
	/// Limits the give-some-coins popup to one showing for each TopBar instance.
	/// </summary>
	private bool giveSomeCoins;

	public override void Start () 
	{
		base.Start ();

		Time.timeScale = 1;

		prizeManager = new PrizeManager ();
		dailyRewardManager = GameManager.Instance.DailyRewardManager;

		// Subscribed before LoadInterface starts, so the first panel's Show completion fires the
		// tutorials; the handler then removes itself.
		AnimatorManager.onDoneAnimation += AnimatorManager_onDoneAnimationForTutorial;

		StartCoroutine (LoadInterface (GameStatus.currentMenuInterface.ToString ()));

		boxManager = GameManager.Instance.BoxManager;

		// GarageManager is found by GameObject name, so the scene must contain an object named
		// GarageScriptsHolder.
		garageManager = GameObject.Find ("GarageScriptsHolder").GetComponent<GarageManager> ();
		cameraObject = garageManager.cameraTransform.gameObject;

		receivedBox = (BoxType)GameStatus.ReceivedBox;
		onMoneyChanged += UpdateTopBar;
		// The ready handler is added before Init runs, so a ready event raised during Init still
		// refreshes the notification.
		dailyRewardManager.onDailyRewardReady += DailyRewardManager_onDailyRewardReady;

		garageManager.onCarWasChanged += GarageManager_onCarWasChanged;
		SpecialOfferManager.onSpecialOfferExpire += SpecialOfferManager_onSpecialOfferExpire;

		dailyRewardManager.Init ();

		UpdateTopBarInit ();

		// Until the daily-reward tutorial has been seen, the notification stays hidden and its
		// parent button is disabled. ActivateDailyReward later turns both on.
		if(GameStatus.TutorialWasSeen(TutorialTypes.TutorialDailyRewardPopup))
		{
			RefreshDailyRewardNotification();
		}
		else
		{
			dailyRewardNotification.SetActive(false);
			dailyRewardNotification.transform.parent.GetComponent<MyButton>().interactable = false;
		}

		// Music and the banner start only when the previous scene was not the map.
		if(GameStatus.lastScene != SceneNames.Map)
		{
			SoundLoader.AddLoopSound(SoundNames.Music_Garage, true, true);

			if(GameStatus.AdsFree == false)
			{
				// The banner is stored in a static field, so other classes can still reach it
				// after this object is destroyed.
				bannerView  = new BannerView("ca-app-pub-0000000000000000/0000000000", AdSize.SmartBanner, AdPosition.Bottom);
				bannerView.LoadAd(new AdRequest.Builder().Build());
				bannerView.Show();
			}
		}

		RefreshTexts();
	}

	private void SpecialOfferManager_onSpecialOfferExpire()
	{
		// popUpIsActive is inherited; an expiring offer opens its popup only when no other popup
		// is showing.
		if(popUpIsActive == false)
		{
			AssetsLoader.Load(PopupNames.SpecialOfferPopup.ToString (), this);
		}

	}

	private void RefreshTexts()
	{
		crateShopText.text = TextLoaderManager.GetText(TextIds.CrateShop.ToString(), true);
		dailyRewardsText.text = TextLoaderManager.GetText(TextIds.DailyRewards.ToString(), true);
	}

	private void AnimatorManager_onDoneAnimationForTutorial(AnimatorStateInfo stateinfo)
	{
		if(stateinfo.IsName("ShowInterfaceAnimation"))
		{
			// Runs once: the handler unsubscribes on the first Show completion, so later panel
			// loads do not call ActivateTutorials through this path.
			AnimatorManager.onDoneAnimation -= AnimatorManager_onDoneAnimationForTutorial;

			ActivateTutorials ();
		}
	}
	/// <summary>
	/// Forces the daily-reward button on during its tutorial and blocks the panel's buttons behind
	/// the tutorial background; ActivateBackAfterDailyReward undoes this.
	/// </summary>
	private void ActivateDailyReward()
	{
		dailyRewardNotification.SetActive(true);
		dailyRewardNotification.transform.parent.GetComponent<MyButton>().interactable = true;
		tutorialDailyRewardBG.SetActive(true);

		currentInterfaceController.DisableButtons();
	}

	public void ActivateBackAfterDailyReward()
	{
		tutorialDailyRewardBG.SetActive(false);
		currentInterfaceController.EnableButtons();

		// Checks the reward status again, so the notification stays visible only if a reward is
		// ready to open.
		RefreshDailyRewardNotification();
	}

	private void GarageManager_onCarWasChanged()
	{
		// When the car changes, the camera retargets to the new car's camera positions for the
		// current panel.
		MoveCameraToMenuPosition(GameStatus.currentMenuInterface);
	}

	private void DailyRewardManager_onDailyRewardReady (string _name)
	{
		RefreshDailyRewardNotification ();
	}

	private void RefreshDailyRewardNotification()
	{
		if(GameStatus.DailyRewardStatus == SlotState.ReadyToOpen)
		{
			dailyRewardNotification.SetActive (true);
		}
		else
		{
			dailyRewardNotification.SetActive (false);
		}

	}

	/// <summary>
	/// Instantiates Interfaces/&lt;name&gt;, attaches it under this bar with its animator off, then
	/// waits 0.1 s before triggering Show. The done handlers react when a state named
	/// ShowInterfaceAnimation completes.
	/// </summary>
	private IEnumerator LoadInterface (string name) 
	{
		GameObject currentInterface = Instantiate (Resources.Load ("Interfaces/" + name)) as GameObject;

		Animator currentInterfaceAnimator = currentInterface.GetComponent<Animator>();
		// The animator stays off while the panel is parented and positioned, so Show cannot start
		// before placement is finished.
		currentInterfaceAnimator.enabled = false;

		currentInterfaceController = currentInterface.GetComponent<GenericInterfaceController>();

		// Passing false keeps the prefab's local values relative to the new parent. The panel then
		// sits 1000 units above the parent's origin until the animator starts.
		currentInterface.transform.SetParent (this.transform, false);
		currentInterface.transform.localPosition = new Vector3 (0.0f, 1000.0f, 0.0f);
		currentInterface.transform.localRotation = Quaternion.identity;
		currentInterface.name = name;
		// Sibling index 1 makes the panel the second child of the bar, which sets its UI draw
		// order against the bar's own elements.
		currentInterface.transform.SetSiblingIndex(1);

		currentInterface.GetComponent<CanvasGroup>().interactable = false;

		if (name == MenuInterface.GarageHomeInterface.ToString()) {
			settingsButton.SetActive(true);
			freeCameraRotationButton.SetActive(true);
			backButton.SetActive(false);

			backButtonPressed = false;

			// The home panel's controller is stored only on the first home load; later home loads
			// keep the earlier reference.
			if(garageHomeInterfaceController == null)
			{
				garageHomeInterfaceController = currentInterface.GetComponent<GarageHomeInterface>();
			}
		}
		else
		{
			settingsButton.SetActive(false);
			backButton.SetActive(true);
		}
		
		yield return new WaitForSeconds (0.1f);

		currentInterfaceAnimator.enabled = true;
		currentInterfaceAnimator.SetTrigger ("Show");
	}

	private void UpdateTopBar()
	{
		// The coin sound plays only for event-driven changes. UpdateTopBarInit writes the same
		// texts silently, for Start and after popups close.
		SoundLoader.AddFxSound (SoundNames.Coins);

		// N0 groups digits and drops decimals, for example 1234567 shows as 1,234,567 under an
		// English culture.
		dollarsText.text = GameStatus.TotalDollars.ToString("N0");
		coinsText.text = GameStatus.TotalCoins.ToString("N0");
	}

	private void UpdateTopBarInit()
	{
		dollarsText.text = GameStatus.TotalDollars.ToString("N0");
		coinsText.text = GameStatus.TotalCoins.ToString("N0");
	}

	/// <summary>
	/// Three paths. In free rotation it returns to the normal view. After a purchase it rebuilds
	/// the home panel at once. Otherwise it hides the panel and lets
	/// AnimatorManager_onDoneAnimation swap it.
	/// </summary>
	public void ReverseInterface(MenuInterface next)
	{
		// Before the buy-cars tutorial is seen, the back button is made non-interactable for the
		// transition.
		if(GameStatus.TutorialWasSeen(TutorialTypes.TutorialBuyCarsPopup) == false)
		{
			backButton.GetComponent<MyButton>().interactable = false;	
		}

		DisableButtons();

		// Stored first because the animation-done handler and ReturnToNormalView load whatever
		// panel this value names.
		GameStatus.currentMenuInterface = next;

		// Subscribed on each transition; the handler removes itself once the new panel's Show
		// finishes.
		AnimatorManager.onDoneAnimation += AnimatorManager_onDoneAnimation;

		// In free rotation the panel was already hidden by PrepareForFreeCameraRotation, so no
		// Hide trigger is sent.
		if (freeRotationActive == true) {
			freeRotationActive = false;
			ReturnToNormalView();
		} else {
			// Si el auto fue comprado lo refrescamos
			if (!carWasBuyied) {
				currentInterfaceController.GetComponent<Animator>().SetTrigger ("Hide");
			}
			else {
				carWasBuyied = false;
				ReturnGarageHomeAfterCarBuy();
			}
		}
	}

	/// <summary>
	/// Only the base handling and the tap sound run until the nitro in-game tutorial is seen. After
	/// that: from a non-home panel it goes home, on the home panel it opens the exit popup, and in
	/// free rotation it leaves rotation but keeps the current panel.
	/// </summary>
	public override void BackButtonPresssed()
	{
		base.BackButtonPresssed ();

		SoundLoader.AddFxSound(SoundNames.ButtonGenericTap);

		if (GameStatus.TutorialWasSeen(TutorialTypes.TutorialNitroInGamePopup) == false)
		{
			return;
		}

		if (freeRotationActive == false && GameStatus.currentMenuInterface != MenuInterface.GarageHomeInterface)
		{
			ReverseInterface(MenuInterface.GarageHomeInterface);
		}
		else if (freeRotationActive == false && GameStatus.currentMenuInterface == MenuInterface.GarageHomeInterface)
		{
			AssetsLoader.Load(PopupNames.ExitPopup.ToString (), this);

		}
		else
		{
			ReverseInterface(GameStatus.currentMenuInterface);
		}
	}

	private void ReturnToNormalView()
	{
		// Si estamos en myCars o BuyCars no lo destruimos (esto es para mantener la lista seteada en la posición en que estaba)
		if (GameStatus.currentMenuInterface != MenuInterface.MyCarsInterface && GameStatus.currentMenuInterface != MenuInterface.BuyCarsInterface) {
			Destroy (currentInterfaceController.gameObject);
			// Cargo la interface de nuevo
			StartCoroutine (LoadInterface (GameStatus.currentMenuInterface.ToString ()));
		} else {
			currentInterfaceController.GetComponent<Animator>().SetTrigger ("Show");
		}

		// The camera first tweens home, then ContinueToNormalPosition moves it on to the current
		// panel's position.
		MoveCameraToHomePosition("ContinueToNormalPosition");

		freeCameraRotationButton.SetActive(true);

		backButtonPressed = false;
	}

	private void ContinueToNormalPosition()
	{
		MoveCameraToMenuPosition(GameStatus.currentMenuInterface);
	}

	/// <summary>
	/// A 0.3 s tween to the car's home camera transform. The method name in animationDoneFunction
	/// goes with this object to the move tween only; the rotate tween gets none.
	/// </summary>
	public void MoveCameraToHomePosition(string animationDoneFunction = "")
	{
		currentGarageCameraPositions = GetGarageCameraPositions ();

		// No camera data for the current car means the camera stays where it is.
		if (currentGarageCameraPositions == null || currentGarageCameraPositions.homePosition == null) {
			return;
		}

		Vector3 pos = currentGarageCameraPositions.homePosition.position;
		Vector3 rot = currentGarageCameraPositions.homePosition.eulerAngles;

		TweenManager tweenManager = new TweenManager ();
		tweenManager.MakeTween (MoveTween.MoveTo, cameraObject, pos.x, pos.y, pos.z, 0.3f, iTween.EaseType.easeOutSine, false, animationDoneFunction, this.gameObject);
		tweenManager.MakeTween (MoveTween.RotateTo, cameraObject, rot.x, rot.y, rot.z, 0.3f, iTween.EaseType.linear);
	}
		
	/// <summary>
	/// Handles two states of one transition. On Hide completion it swaps the panel and moves the
	/// camera. On the new panel's Show completion it unsubscribes, runs the tutorials and
	/// re-enables the buttons, which lets EnableButtons open a pending popup.
	/// </summary>
	private void AnimatorManager_onDoneAnimation(AnimatorStateInfo stateinfo)
	{
		if(stateinfo.IsName("HideInterfaceAnimation"))
		{
			Destroy (currentInterfaceController.gameObject);
			// Cargo la interface de nuevo
			StartCoroutine (LoadInterface (GameStatus.currentMenuInterface.ToString ()));

			// Muevo la camara a la posición del menú correspondiente
			MoveCameraToMenuPosition(GameStatus.currentMenuInterface);
		}

		if(stateinfo.IsName("ShowInterfaceAnimation"))
		{
			AnimatorManager.onDoneAnimation -= AnimatorManager_onDoneAnimation;

			ActivateTutorials ();

			EnableButtons();
		}
	}

	/// <summary>
	/// Hooks ReturnToGarage to GarageManager's static purchase event; ReturnGarageHomeAfterCarBuy
	/// and OnDestroy remove it.
	/// </summary>
	public void CarWasBuyed()
	{
		GarageManager.onCarWasBuyed += ReturnToGarage;
	}

	private void ReturnToGarage()
	{
		ReverseInterface (MenuInterface.GarageHomeInterface);
	}

	/// <summary>
	/// No Hide animation runs on this path. The panel is destroyed at once and the camera goes
	/// home, then on to the panel position through ContinueToNormalPosition.
	/// </summary>
	private void ReturnGarageHomeAfterCarBuy()
	{
		GarageManager.onCarWasBuyed -= ReturnToGarage;

		Destroy (currentInterfaceController.gameObject);
		// Cargo la interface de nuevo
		StartCoroutine (LoadInterface (GameStatus.currentMenuInterface.ToString ()));

		GarageManager.Instance.ReturnToGarage();

		// Muevo la camara a la posición de inicio
		MoveCameraToHomePosition("ContinueToNormalPosition");

		freeCameraRotationButton.SetActive(true);
	}

	#region GenericInterfaceController

	/// <summary>
	/// Buttons are matched by GameObject name, so renaming one in the scene disconnects it. The
	/// back button here skips the tutorial gate and exit popup that BackButtonPresssed applies.
	/// </summary>
	public override void PerformClickActions (GameObject button)
	{
		base.PerformClickActions (button);

		if (button.name == "BackButton") 
		{
			SoundLoader.AddFxSound(SoundNames.ButtonGenericTap);

			if (freeRotationActive == false)
			{
				ReverseInterface (MenuInterface.GarageHomeInterface);
			}
			else
			{
				ReverseInterface (GameStatus.currentMenuInterface);
			}
		}

		if (button.name == "SettingsButton")
		{
			SoundLoader.AddFxSound(SoundNames.ButtonGenericTap);

			AssetsLoader.Load(PopupNames.SettingsPopup.ToString(), this);
		}

		if(button.name == "DollarsShopButton")
		{
			SoundLoader.AddFxSound(SoundNames.ButtonOpenShopsAndDailyReward);

			AssetsLoader.Load(PopupNames.DollarsShopPopup.ToString(), this);

		}

		if(button.name == "CoinsShopButton")
		{
			SoundLoader.AddFxSound(SoundNames.ButtonOpenShopsAndDailyReward);

			AssetsLoader.Load(PopupNames.CoinsShopPopup.ToString(), this);
		}

		if(button.name == "BoxShopButton")
		{
			SoundLoader.AddFxSound(SoundNames.ButtonOpenShopsAndDailyReward);

			AssetsLoader.Load(PopupNames.BoxShopPopup.ToString(), this);
		}

		if(button.name == "DailyRewardButton")
		{
			SoundLoader.AddFxSound(SoundNames.ButtonOpenShopsAndDailyReward);

			// On the first tap during the daily-reward tutorial, the interface tutorial is
			// reported done before the popup loads.
			if(GameStatus.TutorialWasSeen(TutorialTypes.TutorialDailyRewardPopup) == false)
			{
				TutorialManager.TriggerInterfaceTutorialDone();
			}
			AssetsLoader.Load(PopupNames.DailyRewardPopup.ToString(), this);
		}

		if(button.name == "FreeCameraButton")
		{
			SoundLoader.AddFxSound(SoundNames.ButtonGenericTap);

			PrepareForFreeCameraRotation();
			backButtonPressed = false;
		}
	}

	/// <summary>
	/// Removes every handler this class subscribes, including one-shot handlers that may already be
	/// gone; in C#, removing a handler that is not subscribed does nothing.
	/// </summary>
	public override void OnDestroy ()
	{
		AnimatorManager.onDoneAnimation -= AnimatorManager_onDoneAnimation;
		dailyRewardManager.onDailyRewardReady -= DailyRewardManager_onDailyRewardReady;
		onMoneyChanged -= UpdateTopBar;
		garageManager.onCarWasChanged -= GarageManager_onCarWasChanged;
		AnimatorManager.onDoneAnimation -= AnimatorManager_onDoneAnimationForFreeCamera;
		AnimatorManager.onDoneAnimation -= AnimatorManager_onDoneAnimationForTutorial;
		GarageManager.onCarWasBuyed -= ReturnToGarage;

		SpecialOfferManager.onSpecialOfferExpire -= SpecialOfferManager_onSpecialOfferExpire;

		currentInterfaceController.DisableButtons();

		base.OnDestroy ();
	}

	/// <summary>
	/// Before re-enabling the bar and the panel, opens at most one popup, in this priority order:
	/// received box, congratulations, rate prompt, cross-promo.
	/// </summary>
	public override void EnableButtons()
	{	
		// A ReceivedBox value of -1 skips both box popups.
		if (GameStatus.ReceivedBox != -1) 
		{
			// Si los slots están disponibles
			if(boxManager.CanAddBox())
			{
				// Muestro el popup de caja recibida
				AssetsLoader.Load(PopupNames.BoxReceivedPopup.ToString(), this);
				
			}
			// SI los slots están llenos
			else
			{
				// Even with the slots full, a box value of 0 gets BoxReceivedPopup rather than
				// SlotsFullPopup.
				if(GameStatus.ReceivedBox != 0)
				{
					AssetsLoader.Load(PopupNames.SlotsFullPopup.ToString(), this);
				}
				else
				{
					AssetsLoader.Load(PopupNames.BoxReceivedPopup.ToString(), this);
				}
			}
		}
		else if(GameStatus.showCongratulationsPopup == true)
		{
			GameStatus.showCongratulationsPopup = false;

			AssetsLoader.Load(PopupNames.CongratulationsPopup.ToString(), this);
		}
		else
		{
			// Si no se ha visto el popup de rate, y se vió su tutorial o se completó algún tier del campeonato
			if (GameStatus.RateSeen == false 
				&& (GameStatus.TutorialWasSeen(TutorialTypes.TutorialRatePopup) == true || GameStatus.TierCompleteChampionship > 0))
			{
				// The rate prompt needs the entry count to reach the frequency. For example, with
				// a frequency of 5, a count of 5 gives 5 / 5 = 1 and qualifies. The count then
				// resets to 0 and the session flag blocks a second prompt.
				if (GameStatus.rateWasSeenThisSession == false && (GameStatus.NumberOfEnterInGame / GameStatus.frequencyToShowRatePopup >= 1))
				{
					GameStatus.rateWasSeenThisSession = true;
					GameStatus.NumberOfEnterInGame = 0;

					GameStatus.SaveGameStatus (false);

					AssetsLoader.Load(PopupNames.RatePopup.ToString(), this);
				}
				else
				{
					// Chequeamos si hay promo popup
					CheckPopup();
				}
			}
			else
			{
				// Chequeamos si hay promo popup
				CheckPopup();
			}
		}

		base.EnableButtons();
		currentInterfaceController.EnableButtons();
	}

	private void CheckPopup()
	{
		// Cross-promo opens only when GameManager holds a promo image.
		if (GameManager.Instance.PromoImage != null)
		{
			AssetsLoader.Load(PopupNames.CrossPromoPopup.ToString(), this);
		}
	}

	/// <summary>
	/// Shows at most one tutorial, the first unseen one in a fixed order. On the home panel the
	/// order is buy cars, first race, upgrade, second race; on the upgrade panel only upgrade nitro
	/// is checked.
	/// </summary>
	private void ActivateTutorials()
	{
		if(GameStatus.currentMenuInterface == MenuInterface.GarageHomeInterface)
		{
			if (GameStatus.TutorialWasSeen(TutorialTypes.TutorialBuyCarsPopup) == false)
				GameManager.Instance.TutorialManager.ShowInterfaceTutorial(TutorialTypes.TutorialBuyCarsPopup, true);
			else if(GameStatus.TutorialWasSeen(TutorialTypes.TutorialRaceFirstTime) == false)
				GameManager.Instance.TutorialManager.ShowInterfaceTutorial(TutorialTypes.TutorialRaceFirstTime, true);
			else if(GameStatus.TutorialWasSeen(TutorialTypes.TutorialUpgradePopup) == false)
			{
				GameManager.Instance.TutorialManager.ShowInterfaceTutorial(TutorialTypes.TutorialUpgradePopup, true);
				// The back button stays disabled while the upgrade tutorial runs.
				backButton.GetComponent<MyButton>().interactable = false;
			}
			else if(GameStatus.TutorialWasSeen(TutorialTypes.TutorialRaceSecondTime) == false)
				GameManager.Instance.TutorialManager.ShowInterfaceTutorial(TutorialTypes.TutorialRaceSecondTime, true);
		}
		else if(GameStatus.currentMenuInterface == MenuInterface.UpgradeInterface)
		{
			if(GameStatus.TutorialWasSeen(TutorialTypes.TutorialUpgradeNitroPopup) == false)
				GameManager.Instance.TutorialManager.ShowInterfaceTutorial(TutorialTypes.TutorialUpgradeNitroPopup, true);
		}
	}


	/// <summary>
	/// Runs after any popup closes. It refreshes texts and totals, passes the close on to the panel
	/// and may mark the special offer available. It then opens at most one follow-up popup from the
	/// chain below, where the first matching case wins.
	/// </summary>
	public override void PopupWasClosed(string name)
	{
		base.PopupWasClosed (name);

		RefreshTexts ();

		currentInterfaceController.PopupWasClosed (name);

		UpdateTopBarInit ();

		backButtonPressed = false;

		if(GameStatus.TierCompleteChampionship >= 1)
		{
			// The latest race number minus one counts the races done in tier
			// TierCompleteChampionship+1; for example, a latest race of 9 gives 8 completed.
			int completedRaces = GameStatus.GetLatestRaceNUmber(RaceTypes.Championship, GameStatus.TierCompleteChampionship+1) - 1;
			int totalRaces = GameStatus.GetMaxRaceNumber(RaceTypes.Championship, GameStatus.TierCompleteChampionship+1);

			// The special offer becomes available once at least 80% of the races in the next
			// championship tier are done. Example: with 10 races in the tier, completedRaces must be at
			// least 8. The tier check stops it from reopening for a tier it was already used for.
			if( completedRaces >= totalRaces * 80/100f && GameStatus.SpecialOfferInfo.state == SpecialOfferState.Unavailable && GameStatus.SpecialOfferInfo.tier != GameStatus.TierCompleteChampionship+2)
			{
				print(GameStatus.TierCompleteChampionship);
				GameStatus.SpecialOfferInfo.state = SpecialOfferState.Available;
			}
		}

		if(GameStatus.TutorialWasSeen(TutorialTypes.TutorialDailyRewardPopup) == true)
		{
			RefreshDailyRewardNotification();
		}

		if(GameStatus.TutorialWasSeen(TutorialTypes.TutorialDailyRewardPopup) == false)
		{
			// Wins are counted from tier-1 progress in ladder and championship. For example,
			// latest race numbers 4 and 4 give 3 + 3 = 6, enough to start the daily-reward
			// tutorial.
			int ladderVictories = GameStatus.GetLatestRaceNUmber(RaceTypes.Ladder, 1) - 1;
			int champVictories = GameStatus.GetLatestRaceNUmber(RaceTypes.Championship, 1) - 1;

			int totalWins = ladderVictories + champVictories;

			if(totalWins >= 6)
			{
				ActivateDailyReward();

				GameManager.Instance.TutorialManager.ShowInterfaceTutorial(TutorialTypes.TutorialDailyRewardPopup, false);
			}
		}
		else if(receivedBox == BoxType.Ultimate && GameStatus.TutorialWasSeen(TutorialTypes.TutorialOpenUltimateCratePopup) == false && giveSomeCoins == false)
		{
			giveSomeCoins = true;
			AssetsLoader.Load(PopupNames.TutorialGiveSomeCoinsPopup.ToString(), this);
		}
		else if(GameStatus.TutorialWasSeen(TutorialTypes.TutorialRatePopup) == false)
		{
			int ladderVictories = GameStatus.GetLatestRaceNUmber(RaceTypes.Ladder, 1) - 1;
			int champVictories = GameStatus.GetLatestRaceNUmber(RaceTypes.Championship, 1) - 1;

			int totalWins = ladderVictories + champVictories;

			// Before the rate tutorial is seen, the rate popup needs one more win than the daily
			// reward: 7.
			if(totalWins >= 7)
			{
				AssetsLoader.Load(PopupNames.RatePopup.ToString(), this);
			}
		}
		else if(GameStatus.SpecialOfferInfo.state == SpecialOfferState.LastChance)
		{
			AssetsLoader.Load(PopupNames.SpecialOfferPopup.ToString(), this);
		}
		else if(GameStatus.TierCompleteChampionship >= 1 && GameStatus.TierCompleteChampionship < 6 && GameStatus.SpecialOfferInfo.state == SpecialOfferState.Available)
		{
			// Only TierCompleteChampionship values 1 through 5 can activate the offer here.
			TryToActivateSpecialOffer();
		}	
	}

	private void TryToActivateSpecialOffer()
	{
		GameManager.Instance.SpecialOfferManager.ActivateSpecialOffer();
		AssetsLoader.Load(PopupNames.SpecialOfferPopup.ToString(), this);
	}

	/// <summary>
	/// Disables the bar and the current panel together and sets the inherited backButtonPressed
	/// flag. Popup closes, home panel loads and the free-camera button clear the flag again.
	/// </summary>
	public override void DisableButtons()
	{
		base.DisableButtons ();
		currentInterfaceController.DisableButtons ();
		backButtonPressed = true;
	}

	#endregion

	#region Free camera rotation
	/// <summary>
	/// Returns null when the current car has no settings, which makes both camera methods return
	/// without tweening.
	/// </summary>
	private GarageCameraPositions GetGarageCameraPositions()
	{
		if (garageManager.GetCarSettings () != null) {
			return garageManager.GetCarSettings ().garageCameraPositions;	
		}

		return null;
	}

	/// <summary>
	/// A 0.7 s tween. Home, tune, select visual and upgrade use homePosition; my cars, buy cars and
	/// visual use menuPosition; rims uses rimsPosition. Any other panel keeps the homePosition
	/// default.
	/// </summary>
	public void MoveCameraToMenuPosition(MenuInterface menuInterface, string animationDoneFunction="")
	{
		currentGarageCameraPositions = GetGarageCameraPositions ();

		if (currentGarageCameraPositions == null || currentGarageCameraPositions.homePosition == null) {
			return;
		}

		Vector3 pos = currentGarageCameraPositions.homePosition.position;
		Vector3 rot = currentGarageCameraPositions.homePosition.eulerAngles;

		if (menuInterface == MenuInterface.GarageHomeInterface 
			|| menuInterface == MenuInterface.TuneInterface 
			|| menuInterface == MenuInterface.SelectVisualInterface
			|| menuInterface == MenuInterface.UpgradeInterface) 
		{
			pos = currentGarageCameraPositions.homePosition.position;
			rot = currentGarageCameraPositions.homePosition.eulerAngles;
		}
		else if (menuInterface == MenuInterface.MyCarsInterface
			|| menuInterface == MenuInterface.BuyCarsInterface
			|| menuInterface == MenuInterface.VisualInterface) 
		{
			pos = currentGarageCameraPositions.menuPosition.position;
			rot = currentGarageCameraPositions.menuPosition.eulerAngles;
		}
		else if(menuInterface == MenuInterface.RimsInterface)
		{
			pos = currentGarageCameraPositions.rimsPosition.position;
			rot = currentGarageCameraPositions.rimsPosition.eulerAngles;
		}

		TweenManager tweenManager = new TweenManager ();
		tweenManager.MakeTween (MoveTween.MoveTo, cameraObject, pos.x, pos.y, pos.z, 0.7f, iTween.EaseType.easeOutSine, false, animationDoneFunction, this.gameObject);
		tweenManager.MakeTween (MoveTween.RotateTo, cameraObject, rot.x, rot.y, rot.z, 0.7f, iTween.EaseType.linear);
	}

	/// <summary>
	/// Hides the panel, swaps settings for back and tweens the camera home. Rotation begins only
	/// when ReadyToFreeRotationCamera runs.
	/// </summary>
	private void PrepareForFreeCameraRotation()
	{
		HideShowInterface (false);

		settingsButton.SetActive(false);
		backButton.SetActive(true);

		backButton.GetComponent<MyButton>().interactable = true;

		MoveCameraToMenuPosition (MenuInterface.GarageHomeInterface, "ReadyToFreeRotationCamera");
	}

	/// <summary>
	/// Passed by name as animationDoneFunction in PrepareForFreeCameraRotation; nothing else in
	/// this class calls it.
	/// </summary>
	private void ReadyToFreeRotationCamera()
	{
		freeRotationActive = true;

		// Zeroing yaw stops leftover inertia from an earlier rotation session from spinning the
		// camera on entry.
		yawStep = 0;
	}

	/// <summary>
	/// With show false, the panel's buttons are disabled and Hide is triggered at once. With show
	/// true, its buttons come back only after ShowInterfaceAnimation completes.
	/// </summary>
	public void HideShowInterface(bool show)
	{
		if (show == false) {
			freeCameraRotationButton.SetActive (false);
			currentInterfaceController.DisableButtons ();

			currentInterfaceController.GetComponent<Animator>().SetTrigger ("Hide");
		} else {
			AnimatorManager.onDoneAnimation += AnimatorManager_onDoneAnimationForFreeCamera;

			currentInterfaceController.GetComponent<Animator>().SetTrigger ("Show");
		}
	}

	private void AnimatorManager_onDoneAnimationForFreeCamera(AnimatorStateInfo stateinfo)
	{
		if(stateinfo.IsName("ShowInterfaceAnimation"))
		{
			AnimatorManager.onDoneAnimation -= AnimatorManager_onDoneAnimationForFreeCamera;

			currentInterfaceController.EnableButtons ();
		}
	}

	private void Update()
	{
		if(freeRotationActive == true)
		{
			// A press resets both steps and records the start point used by the drag threshold.
			if(Input.GetButtonDown("Fire1")){
				startTouch = true;
				touchPosition = Input.mousePosition;
				yawStep = 0;
				pitchStep = 0;
				posMouse = Input.mousePosition;
			}

			if(Input.GetButtonUp("Fire1")){
				startTouch = false;
				isMoving = false;
			}

			// Drag threshold: for example, a 25-pixel move gives 25 / 100 = 0.25, which is over
			// 0.2, so dragging starts; smaller moves do not rotate the camera.
			if(startTouch && isMoving == false){

				if(Mathf.Abs((touchPosition.x-Input.mousePosition.x)/speed) > 0.2f){
					isMoving = true;
					touchPosition.x = Input.mousePosition.x;
				}
				if(Mathf.Abs((touchPosition.y-Input.mousePosition.y)/speed) > 0.2f){
					isMoving = true;
					touchPosition.y = Input.mousePosition.y;
				}
			}

			if(isMoving){

				// Yaw follows the per-frame pointer delta. On a 1080-pixel-wide screen, a 54-pixel
				// move left in one frame gives 54 × 360 / 1080 = 18.
				yawStep = (touchPosition.x - Input.mousePosition.x) * angleMaxX / Screen.width;
				touchPosition.x = Input.mousePosition.x;

				pitchStep = (touchPosition.y - Input.mousePosition.y) * angleMaxY / Screen.height;
				touchPosition.y = Input.mousePosition.y;

			}else{
				// After release, yaw shrinks by 1% per frame and snaps to 0 at 0.05 or less; from
				// 18 this takes about 590 frames.
				if(Mathf.Abs(yawStep) > 0.05f){
					yawStep *=0.99f;
				}else{
					yawStep = 0;
				}
				pitchStep = 0;

			}

			// Drag only rotates around the vertical axis; pitchStep is computed but never feeds the
			// rotation. Dividing by 7 scales the drag, so a full screen-width drag (yawStep 360)
			// turns the camera about 51 degrees.
			cameraObject.transform.RotateAround(currentGarageCameraPositions.freeCameraPosition.position, Vector3.up, -yawStep / 7);
		}
	}
	#endregion
}
