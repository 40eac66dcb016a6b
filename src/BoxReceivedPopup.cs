/*
 * Announces a crate the player has just received, named by GameStatus.ReceivedBox, and lists its
 * possible prizes for the current tier. Start finds the box manager and the garage interface.
 * SetupThePopup then plays a sound, logs an analytics event and builds one prize entry for each
 * item of box content. Claiming either opens the prize popup at once or stores the crate in a
 * slot. A stored crate starts the open-on-time tutorial when the popup is destroyed.
 */
using UnityEngine;
using UnityEngine.UI;

public class BoxReceivedPopup : GenericPopup 
{
	[SerializeField]
	private Transform possiblePrizeHolder;

	[SerializeField]
	private GameObject possiblePrizePrefab;

	[SerializeField]
	private Image boxImage;
	
	[SerializeField]
	private Text boxName;

	[SerializeField]
	private Text boxTierText;

	private GarageHomeInterface garageHomeInterface;

	private BoxContent[] boxContent;

	private BoxManager boxManager;

	[SerializeField]
	private SoundNames[] soundsForCrates;

	private bool boxStored;

	public override void Start ()
	{
		base.Start ();

		garageHomeInterface = parent.GetComponent<TopBar>().currentInterfaceController.GetComponent<GarageHomeInterface>();

		boxManager = Singleton<GameManager>.Instance.BoxManager;
		boxContent = boxManager.GetBoxContent((BoxType)GameStatus.ReceivedBox, GameStatus.CurrentTier);

		SetupThePopup();
	}

	private void SetupThePopup()
	{
		// The sound is picked by box type: types up to 4 index the array directly, and higher
		// types use its last entry, so it needs at least five entries.
		if(GameStatus.ReceivedBox > 4)
		{
			SoundLoader.AddFxSound(soundsForCrates[soundsForCrates.Length - 1]);
		}
		else
		{
			SoundLoader.AddFxSound(soundsForCrates[GameStatus.ReceivedBox]);
		}

		Singleton<GameManager>.Instance.Analytics.NewDesignEvent("Box Received:" + GameStatus.ReceivedBox);

		BoxTextures boxInfo = garageHomeInterface.GetBoxInfo ((BoxType)GameStatus.ReceivedBox);

		boxImage.sprite = boxInfo.closeSprite;

		// Subscription crates show no name or tier text.
		if (GameStatus.ReceivedBox == (int)BoxType.WeeklySubscription || GameStatus.ReceivedBox == (int)BoxType.MonthlySubscription) 
		{
			boxName.text = string.Empty;
			boxTierText.text = string.Empty;
		}
		else 
		{
			boxName.text = TextLoaderManager.GetText (boxInfo.boxName.ToString (), true) + " " + TextLoaderManager.GetText (TextIds.Crate.ToString (), true);
			boxTierText.text = "T" + GameStatus.CurrentTier.ToString ();
		}

		for(int i=0; i<boxContent.Length; i++)
		{
			GameObject pref = Instantiate(possiblePrizePrefab);
			pref.transform.SetParent(possiblePrizeHolder, false);

			PossibleReward possibleRewardActualPrize = pref.GetComponent<PossibleReward>();

			// A range is shown when min and max differ, e.g. 100 and 250 give "100-250". N0 adds
			// group separators, so 1500 shows as "1,500" under an English culture.
			if(boxContent[i].minValue != boxContent[i].maxValue)
			{
				possibleRewardActualPrize.prizePossibleValues.text = boxContent[i].minValue.ToString("N0") + "-" + boxContent[i].maxValue.ToString("N0");
			}
			else
			{
				possibleRewardActualPrize.prizePossibleValues.text = boxContent[i].minValue.ToString("N0");
			}

			possibleRewardActualPrize.prizeImage.sprite = garageHomeInterface.GetPrizeSprite(boxContent[i].prizeType);
		}
	}

	public override void PerformClickActionsPopup (GameObject button)
	{
		base.PerformClickActionsPopup (button);

		if (button.name == "ClaimButton") 
		{
			SoundLoader.AddFxSound(SoundNames.ButtonGenericTap);

			// Type 0 and the weekly and monthly crates open immediately and are not stored.
			// ReceivedBox is not reset on this path.
			if (GameStatus.ReceivedBox == (int)BoxType.Instant || GameStatus.ReceivedBox == (int)BoxType.WeeklySubscription || GameStatus.ReceivedBox == (int)BoxType.MonthlySubscription) 
			{
				AssetsLoader.Load (PopupNames.GetBoxPrizePopup.ToString(), (GenericInterfaceController)null);
			}
			else
			{
				// The crate goes into a slot, ReceivedBox becomes -1 so nothing is pending, and
				// saving keeps both changes.
				boxManager.AddBox((BoxType)GameStatus.ReceivedBox);
				GameStatus.ReceivedBox = -1;
				GameStatus.SaveGameStatus ();
				// Lets OnDestroy know a crate was stored, so it can start the tutorial.
				boxStored = true;
				ClosePopup (true);

			}
		}
	}

	public override void OnDestroy ()
	{
		base.OnDestroy ();
		
		if (boxStored) 
		{
			if(!GameStatus.TutorialWasSeen(TutorialTypes.TutorialOpenCrateOnTime))
			{
				Singleton<GameManager>.Instance.TutorialManager.ShowInterfaceTutorial(TutorialTypes.TutorialOpenCrateOnTime, true, 1);
			}
		}
	}

	/// <summary>
	/// Empty override, so the back button does nothing here.
	/// </summary>
	public override void BackButtonPresssed()
	{
	}
}
