/*
 * Builds the details popup for one map race pin. Start reads the chosen race type, tier and
 * difficulty from the parent MapInterface, runs the loader for that type to fill GameStatus with
 * bot, prize, tier and distance values, and then fills the labels and buttons from those values.
 * Quick races offer a choice between a dollar prize and a blueprint prize, and each choice reruns
 * LoadRegulationData. The blueprint choice stays locked while a timer named QuickRace_Time runs;
 * the static onCanPlayForBlueprint event unlocks it, and every live popup subscribes to that event
 * in Start and leaves it in OnDestroy. Button clicks are routed by GameObject name: they start the
 * race scene, open the garage, or switch the prize.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;
using System;


/// <summary>
/// Signature of onCanPlayForBlueprint. It passes no data, so each handler reads the timer and car
/// state it needs on its own.
/// </summary>
public delegate void CanPlayForBlueprint();

/// <summary>
/// Holds content for the popup that appear when clicking on the race icon 
/// </summary>
public class MapPopup : GenericPopup
{
	/// <summary>
	/// Static, so one raise reaches every MapPopup currently subscribed. The event holds a
	/// reference to each handler until OnDestroy removes it.
	/// </summary>
	public static event CanPlayForBlueprint onCanPlayForBlueprint;

	[SerializeField]
	private Image	titleImage			= null;
	[SerializeField]
	private Text	titleText			= null;

	[SerializeField]
	private GameObject raceButton		= null;
	[SerializeField]
	private GameObject getCarButton		= null;
	[SerializeField]
	private Text getCarButtonText		= null;

	[SerializeField]
	private GameObject moneyPrizeButton = null;
	[SerializeField]
	private Text moneyPrizeButtonText	= null;
	[SerializeField]
	private GameObject moneyPrizeButtonSelected = null;

	[SerializeField]
	private GameObject blueprintPrizeButton = null;
	[SerializeField]
	private Text blueprintPrizeButtonText	= null;
	[SerializeField]
	private GameObject blueprintPrizeButtonSelected = null;

	[SerializeField]
	private Text chooseYourPrizeText		= null;

	[SerializeField]
	private GameObject moneyPrize		= null;
	[SerializeField]
	private Text moneyPrizeText			= null;
	[SerializeField]
	private Text tierText				= null;
	[SerializeField]
	private Text raceTypeText			= null;

	[SerializeField]
	private GameObject raceNumberObject = null;
	[SerializeField]
	private Text raceNumberText			= null;

	/// <summary>
	/// Looked up by race type in GetTitleSprite, which uses First, so every race type the popup can
	/// show needs an entry here or Start throws.
	/// </summary>
	[SerializeField]
	private RaceImage[] raceImage		= null;
	/// <summary>
	/// Indexed directly by tier number in every tier label, so it needs an entry for each tier
	/// index that can be reached.
	/// </summary>
	[SerializeField]
	private Color[] tierColor			= null;

	[SerializeField]
	private GameObject targetTimeObj	= null;
	[SerializeField]
	private Text targetTimeText			= null;
	[SerializeField]
	private Text targetTimeValueText	= null;

	//final race holder
	[SerializeField]
	private GameObject finalRaceBanner	= null;
	[SerializeField]
	private Text finalRaceText			= null;
	[SerializeField]
	private Text finalRaceValueText		= null;

	//final prize holder
	[SerializeField]
	private GameObject finalPrizeHolder = null;
	[SerializeField]
	private Text finalPrizeValue		= null;

	//difficulty holder in champ
	[SerializeField]
	private DifficultyLevelProperties[] difficultyLevelProperties = null;
	/// <summary>
	/// Pairs a difficulty value with the colour of its label. CalculateDifficultyLevel indexes the
	/// array with the level number itself.
	/// </summary>
	[System.Serializable]
	public struct DifficultyLevelProperties
	{
		public DiffiultyLevel difficultyLevel;
		public Color		  color;
	}

	[SerializeField]
	private GameObject difficultyHolder	= null;
	[SerializeField]
	private Text       difficultyText	= null;

	[SerializeField]
	private Transform difficultySlotHolder = null;

	[SerializeField]
	private MyButton   backButton = null;

	/// <summary>
	/// Win prize of the last race in the selected tier. LoadData or LoadTimeTrialData sets it, and
	/// Start shows it as the final prize.
	/// </summary>
	private int finalPrizeDollarsValue	= 0;

	private TimeManager		blueprintTimeManager	= null;
	/// <summary>
	/// One-second duration passed to each QuickRace_Time timer that the popup creates.
	/// </summary>
	private TimeSpan		timeToPlayForBlueprint	= new TimeSpan(0, 0, 1);


	/// <summary>
	/// Dollar prize for a quick race, indexed by TierCompleteChampionship + 1 and capped at index
	/// 7. For example, a value of 2 gives index 3, which pays 2500.
	/// </summary>
	private int[]				possibleMoneyPrize         = {0, 600, 1500, 2500, 3500, 4000, 4500, 5000};
	private MapInterface		 mapInterface              = null;
	/// <summary>
	/// Uses the same index as possibleMoneyPrize and is multiplied by possibleBlueprintsPrize. For
	/// example, index 1 gives 1 × 2, shown on the button as "x2".
	/// </summary>
	private int[]				possibleBlueprintsMultiplicator = {0, 2, 3, 4, 5, 6, 6, 6};
	private int possibleBlueprintsPrize       = 1;

	/// <summary>
	/// Pool of levels for the race button. Mirror challenges draw only from the first two entries.
	/// </summary>
	private LevelNames[] randomLevel		  = {
		LevelNames.Level_1_Forest,
		LevelNames.Level_3_Nevada,
		LevelNames.Level_6_City_Night,
		LevelNames.Level_2_City};

	private RaceTypes	raceType			= RaceTypes.Drag;
	private int			selectedTier		= 0;
	private PrizeType	selectedPrize		= PrizeType.Dollars;

	/// <summary>
	/// Filled by CanGiveBlueprintsPrize: first every car in the eligible tiers, then narrowed to
	/// those tiers only.
	/// </summary>
	private List<CarsXMLColumns>	carInfo;
	/// <summary>
	/// Regular cars that can still take a blueprint prize. LoadRegulationData picks the prize
	/// recipient from this list at random.
	/// </summary>
	private List<DealerCar>         localCarList;

	private int difficultyLevel = 0;

	/// <summary>
	/// An event with no subscribers is null in C#, so the check stops a raise with no open popup
	/// from throwing.
	/// </summary>
	public static void TriggerCanPlayForBlueprintEvent()
	{
		if (onCanPlayForBlueprint != null)
		{
			onCanPlayForBlueprint();
		}
	}

	/// <summary>
	/// The order of work matters here. Each branch's loader writes GameStatus.RaceDistance and
	/// levelPrize before the distance label and the prize texts read them further down.
	/// </summary>
	public override void Start()
	{
		base.Start();

		onCanPlayForBlueprint +=  MapPopup_onCanPlayForBlueprint;

		// The MapInterface must sit on the parent object. Race type, tier and difficulty are read
		// only once, here.
		mapInterface = parent.GetComponent<MapInterface>();
		raceType = mapInterface.GetSelectedRaceType();
		selectedTier = mapInterface.GetSelectedTier();
		difficultyLevel = mapInterface.GetDifficultyLevel();

		titleText.text = TextLoaderManager.GetText(raceType.ToString());
		finalRaceBanner.SetActive(false);
		finalPrizeHolder.SetActive(false);
		
		titleImage.sprite = this.GetTitleSprite(raceType);

		tierText.text = TextLoaderManager.GetText(TextIds.Tier.ToString()) + " " + GeneralFunctions.ColoredText(selectedTier, this.tierColor[selectedTier]);

		targetTimeObj.SetActive(false);
		difficultyHolder.SetActive(false);

		// Quick race: the race number and fixed prize are hidden, and the player picks the dollar
		// or the blueprint reward instead.
		if (raceType == RaceTypes.QuickRace)
		{
			// Called before SelectPrizeType so that localCarList is already built when
			// LoadRegulationData may read it.
			this.CanGiveBlueprintsPrize();

			raceNumberObject.SetActive(false);
			moneyPrize.SetActive(false);
			chooseYourPrizeText.text = TextLoaderManager.GetText(TextIds.ChooseYourPrize.ToString()) + ":";

			SelectPrizeType(PrizeType.Dollars);

			// The index is capped at 7, the last slot of the prize arrays.
			if (GameStatus.TierCompleteChampionship >= 7)
			{
				moneyPrizeButtonText.text = possibleMoneyPrize[7].ToString("N0");
			}
			else
			{
				moneyPrizeButtonText.text = possibleMoneyPrize[GameStatus.TierCompleteChampionship + 1].ToString("N0");
			}

			// A timer saved by an earlier blueprint race means the cooldown is still running. The
			// button then shows the remaining time, refreshed every 0.3 s, and stays locked until
			// the timer's callback raises the event.
			blueprintTimeManager = GameManager.Instance.TimeManagerWrapper.CreateNewTimeManager("QuickRace_Time",
				timeToPlayForBlueprint, ReadyToPlayForBluePrint, false);
			if(blueprintTimeManager.CheckIfExistInSave())
			{
				InvokeRepeating("ShowRemainingTime", 0.0f, 0.3f);
				blueprintPrizeButton.GetComponent<Button>().interactable = false;
				blueprintTimeManager.InitWriteInSave();
			}
			else
			{
				// No saved timer, so the cooldown is over. The button unlocks only if at least one
				// car can still take the blueprints, but the multiplier label is written in both
				// cases.
				blueprintTimeManager.TimeExipre();

				if (!CanGiveBlueprintsPrize())
				{
					blueprintPrizeButton.GetComponent<Button>().interactable = false;

					if (GameStatus.TierCompleteChampionship >= 7)
					{
						blueprintPrizeButtonText.text = "x" + (possibleBlueprintsPrize * possibleBlueprintsMultiplicator[7]).ToString("N0");
					}
					else
					{
						blueprintPrizeButtonText.text = "x" + (possibleBlueprintsPrize * possibleBlueprintsMultiplicator[GameStatus.TierCompleteChampionship + 1]).ToString("N0");
					}
				}
				else
				{
					blueprintPrizeButton.GetComponent<Button>().interactable = true;

					if (GameStatus.TierCompleteChampionship >= 7)
					{
						blueprintPrizeButtonText.text = "x" + (possibleBlueprintsPrize * possibleBlueprintsMultiplicator[7]).ToString("N0");
					}
					else
					{
						blueprintPrizeButtonText.text = "x" + (possibleBlueprintsPrize * possibleBlueprintsMultiplicator[GameStatus.TierCompleteChampionship + 1]).ToString("N0");
					}
				}
			}
		}
		else
		{			
			// Other race types have a fixed prize, so the prize choice widgets are hidden.
			moneyPrizeButton.SetActive(false);
			blueprintPrizeButton.SetActive(false);
			chooseYourPrizeText.gameObject.SetActive(false);

			if (raceType == RaceTypes.MirrorChallenge)
			{
				raceNumberObject.SetActive(false);

				// Below 7 the label shows the next championship tier and its colour; from 7 on it
				// shows TierCompleteChampionship itself.
				if (GameStatus.TierCompleteChampionship < 7)
				{
					tierText.text = TextLoaderManager.GetText(TextIds.Tier.ToString()) + " " + GeneralFunctions.ColoredText(GameStatus.TierCompleteChampionship + 1, this.tierColor[GameStatus.TierCompleteChampionship + 1]);
				}
				else
				{
					tierText.text = TextLoaderManager.GetText(TextIds.Tier.ToString()) + " " + GeneralFunctions.ColoredText(GameStatus.TierCompleteChampionship, this.tierColor[GameStatus.TierCompleteChampionship]);
				}
				
				this.LoadMirrorChallengeData(GameStatus.TierCompleteChampionship + 2); //+2 because it stars from 0 and tier complete champ go from -1,0,1 so last tier complete will be tier 1 +2=3 -----> (x + 2) IRL
			}
			else if (raceType == RaceTypes.TimeTrial)
			{
				targetTimeObj.SetActive(true);
				// Time trials and the other types take the player's latest race number in this
				// tier. This number selects the data row and feeds the "n/max" label.
				int newRaceNumber = GameStatus.GetLatestRaceNUmber(raceType, selectedTier);

				LoadTimeTrialData(raceType, selectedTier, newRaceNumber);

				targetTimeText.text = TextLoaderManager.GetText(TextIds.Target.ToString()) + " " + TextLoaderManager.GetText(TextIds.Time.ToString()) + ":";
				targetTimeValueText.text = GameStatus.timeTrialTargetTime.ToString("F3") + " s";
				raceNumberText.text = newRaceNumber + "/" + GameStatus.GetMaxRaceNumber(raceType, selectedTier);
			}
			else if (raceType == RaceTypes.PilotChallenge)
			{
				int newRaceNumber = GameStatus.GetLatestRaceNUmber(raceType, selectedTier);

				LoadData(raceType, selectedTier, newRaceNumber);
				raceNumberText.text = newRaceNumber + "/" + GameStatus.GetMaxRaceNumber(raceType, selectedTier);
			}
			else 
			{
				int newRaceNumber = GameStatus.GetLatestRaceNUmber(raceType, selectedTier);

				LoadData(raceType, selectedTier, newRaceNumber);
				raceNumberText.text = newRaceNumber + "/" + GameStatus.GetMaxRaceNumber(raceType, selectedTier);

				// On the last drag race of the tier the final race banner takes the place of the
				// final prize holder.
				if (raceType == RaceTypes.Drag && newRaceNumber == GameStatus.GetMaxRaceNumber(raceType, selectedTier))//last drag race
				{
					finalRaceBanner.SetActive(true);
					finalRaceText.text = TextLoaderManager.GetText(TextIds.Tier.ToString()) + " " + selectedTier + " " + TextLoaderManager.GetText(TextIds.Final.ToString()) + " " + TextLoaderManager.GetText(TextIds.Race.ToString());
					finalPrizeHolder.SetActive(false);
				}
			}

			moneyPrizeText.text = GameStatus.levelPrize.ToString("N0");

			// Mirror challenges and multiplayer show no final prize. The holder appears only when
			// the final race banner is not active.
			if (raceType != RaceTypes.MirrorChallenge && raceType != RaceTypes.Multiplayer)
			{
				finalPrizeValue.text = this.finalPrizeDollarsValue.ToString("N0");
				finalRaceValueText.text = TextLoaderManager.GetText(TextIds.FinalPrize.ToString()) + ":";

				if (!finalRaceBanner.activeInHierarchy)
				{
					finalPrizeHolder.SetActive(true);
				}
			}

		}

		// Distances above 402 get the half-mile label. For example, a mirror challenge sets 804
		// and gets "1/2"; a quick race sets 402 and gets "1/4".
		if (GameStatus.RaceDistance > 402)
		{
			raceTypeText.text = "1/2 " + TextLoaderManager.GetText(TextIds.Mile.ToString());
		}
		else
		{
			raceTypeText.text = "1/4 " + TextLoaderManager.GetText(TextIds.Mile.ToString());
		}

		// The race button shows when the player's current tier matches the selected one, or for
		// mirror challenges and quick races in any tier. Pilot challenges also need a car with a
		// manual gearbox. In every other case the get car button is shown and the difficulty level
		// is reset to 0.
		if ((GameStatus.CurrentTier == selectedTier || raceType == RaceTypes.MirrorChallenge || raceType == RaceTypes.QuickRace) && raceType != RaceTypes.PilotChallenge)
		{
			raceButton.SetActive(true);
			getCarButton.SetActive(false);
		}
		else if (raceType == RaceTypes.PilotChallenge)
		{
			if (GameStatus.CurrentTier == selectedTier)
			{
				if (GameStatus.CarHaveManualGearbox())
				{
					raceButton.SetActive(true);
					getCarButton.SetActive(false);
				}
				else
				{
					raceButton.SetActive(false);
					getCarButton.SetActive(true);
					getCarButtonText.text = TextLoaderManager.GetText(TextIds.Tier.ToString()) + " " + GeneralFunctions.ColoredText(selectedTier, this.tierColor[selectedTier]) + " " + TextLoaderManager.GetText(TextIds.ManualCarRequired.ToString());
					difficultyLevel = 0;
				}
			}
			else
			{
				raceButton.SetActive(false);
				getCarButton.SetActive(true);
				getCarButtonText.text = TextLoaderManager.GetText(TextIds.Tier.ToString()) + " " + GeneralFunctions.ColoredText(selectedTier, this.tierColor[selectedTier]) + " " + TextLoaderManager.GetText(TextIds.CarRequired.ToString());
				difficultyLevel = 0;
			}
		}
		else
		{
			raceButton.SetActive(false);
			getCarButton.SetActive(true);
			getCarButtonText.text = TextLoaderManager.GetText(TextIds.Tier.ToString()) + " " + GeneralFunctions.ColoredText(selectedTier, this.tierColor[selectedTier]) + " " + TextLoaderManager.GetText(TextIds.CarRequired.ToString());
			difficultyLevel = 0;
		}

		CalculateDifficultyLevel(difficultyLevel);

		// The back button stays locked until both map tutorials have been seen; BackButtonPresssed
		// applies the same rule.
		if (!GameStatus.TutorialWasSeen(TutorialTypes.TutorialSelectFirstRaceMap) || !GameStatus.TutorialWasSeen(TutorialTypes.TutorialSelectSecondRaceMap))
		{
			backButton.interactable = false;
		}
	}

	private void CalculateDifficultyLevel(int diffLevel)
	{
		//deactivate it 
		diffLevel = 0;


		if (diffLevel < 1)
		{
			return;
		}

		difficultyHolder.SetActive(true);

		difficultyText.text = difficultyLevelProperties[diffLevel].difficultyLevel.ToString();
		difficultyText.color = difficultyLevelProperties[diffLevel].color;

		//deactivate slots in case the difficulty level is lower
		for (int index = 0; index < difficultySlotHolder.childCount; index++)
		{
			if (index > diffLevel - 1)
			{
				difficultySlotHolder.GetChild(index).gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Stops the ShowRemainingTime repeat started in Start, restores the multiplier label that
	/// the countdown had replaced, and unlocks the button only if some car can take the prize.
	/// </summary>
	private void MapPopup_onCanPlayForBlueprint()
	{
		// CancelInvoke with no arguments stops every Invoke on this component, which here means
		// the ShowRemainingTime repeat.
		CancelInvoke();
		this.blueprintPrizeButton.GetComponent<Button>().interactable = CanGiveBlueprintsPrize();

		if (GameStatus.TierCompleteChampionship >= 7)
		{
			blueprintPrizeButtonText.text = "x" + (possibleBlueprintsPrize * possibleBlueprintsMultiplicator[7]).ToString("N0");
		}
		else
		{
			blueprintPrizeButtonText.text = "x" + (possibleBlueprintsPrize * possibleBlueprintsMultiplicator[GameStatus.TierCompleteChampionship + 1]).ToString("N0");
		}
	}

	/// <summary>
	/// Returns true when at least one Regular car in the eligible tiers can receive the prize.
	/// Eligible tiers are tiers 1 to 7 once CurrentTier is 7 or more, and otherwise only
	/// CurrentTier + 1. A car the dealer list does not know is always eligible. A known car is
	/// eligible only if its remaining blueprints exceed the prize: with the prize at 3, a car with
	/// 3 left is skipped and one with 4 is kept.
	/// </summary>
	private bool CanGiveBlueprintsPrize()
	{
		int index = 0;

		if (GameStatus.CurrentTier >= 7)
		{
			carInfo = GameStatus.CarInfo;
			carInfo = carInfo.Where(cond => cond.Tier >= 1 && cond.Tier <= 7).ToList();
		}
		else
		{
			carInfo = GameStatus.CarInfo;
			carInfo = carInfo.Where(cond => cond.Tier == GameStatus.CurrentTier + 1).ToList();
		}

		// Rebuilt on every call, so the list always reflects the latest car and dealer state.
		localCarList = new List<DealerCar>();

		for (int i = 0; i < carInfo.Count; i++)
		{
			if (carInfo[i].Type == CarTypes.Regular)
			{
				if (GameStatus.TierCompleteChampionship >= 7)
				{
					index = 7;
				}
				else
				{
					index = GameStatus.TierCompleteChampionship + 1;
				}

				DealerCar dealerCar = GameStatus.GetDealerCar(carInfo[i].CarName);
				if (dealerCar == null)
				{
					// Unknown cars are added with their full part count as the remaining
					// blueprints.
					this.localCarList.Add(new DealerCar(carInfo[i].CarName, carInfo[i].NrOfParts, false));
				}
				else if (dealerCar.remainingBlueprints > possibleBlueprintsPrize * possibleBlueprintsMultiplicator[index])
				{
					this.localCarList.Add(new DealerCar(dealerCar.carName, dealerCar.remainingBlueprints, false));
				}
			}
		}

		if (localCarList.Count > 0)
		{
			return true;
		}
		else
		{
			return false;
		}
	}

	private void ShowRemainingTime()
	{
		// Runs every 0.3 s while the cooldown lasts and swaps the multiplier label for the
		// remaining time.
		blueprintPrizeButtonText.text = blueprintTimeManager.GetRemainingTime();
	}

	private Sprite GetTitleSprite(RaceTypes _type)
	{
		// First throws if raceImage has no entry for the type.
		return raceImage.First(cond => cond.type == _type).image;
	}

	/// <summary>
	/// Timer callback. It raises the static event so that any open popup unlocks its blueprint
	/// button.
	/// </summary>
	private void ReadyToPlayForBluePrint(string _name)
	{
		TriggerCanPlayForBlueprintEvent();
	}

	/// <summary>
	/// Each if checks the clicked GameObject's name, so these strings must match the object names
	/// in the scene.
	/// </summary>
	public override void PerformClickActionsPopup(GameObject button)
	{
		base.PerformClickActionsPopup(button);

		if (button.name == "CloseButton")
		{
			SoundLoader.AddFxSound(SoundNames.ButtonGenericTap, false);
			ClosePopup();
		}

		if (button.name == "RaceButton")
		{
			SoundLoader.AddFxSound(SoundNames.ButtonRace, false);
			// The level comes from the random pool unless one of the race types below overrides
			// it.
			System.Random rng = new System.Random();

			LevelNames levelToLoad = randomLevel[rng.Next(randomLevel.Length)];


			if (raceType == RaceTypes.Drag)
			{
				// The integer form of Range leaves out the maximum, so value is 0 or 1 and each
				// airport level has an even chance.
				int value = UnityEngine.Random.Range(0, 2);

				if (value == 0)
				    {
					levelToLoad = LevelNames.Level_5_Airport;
				}
				else
				{
					levelToLoad = LevelNames.Level_4_Airport;
				}
			}
			else if (raceType == RaceTypes.TimeTrial)
			{
				levelToLoad = LevelNames.Level_4_Airport;
			}
			else if (raceType == RaceTypes.QuickRace)
			{
				// Choosing the blueprint prize recreates the QuickRace_Time timer. Start checks
				// that same name in the save to decide whether to lock the blueprint button.
				if (selectedPrize == PrizeType.Regular)
				{
					blueprintTimeManager = GameManager.Instance.TimeManagerWrapper.CreateNewTimeManager("QuickRace_Time",
						timeToPlayForBlueprint, ReadyToPlayForBluePrint, true);
				}
			}
			else if (raceType == RaceTypes.MirrorChallenge)
			{
				// The pool has four entries, so Next(2) returns 0 or 1 and picks Forest or Nevada.
				levelToLoad = randomLevel[rng.Next(randomLevel.Length - 2)];
									
				mapInterface.MirrorChallengeIsPlaying();
			}
			else if (raceType == RaceTypes.Multicar)
			{
				levelToLoad = LevelNames.Level_4_Airport;
			}

			//try to check for first tutorial level
			if (!GameStatus.TutorialWasSeen(TutorialTypes.TutorialSelectFirstRaceMap))
			{
				GameStatus.AddTutorialSequence(TutorialTypes.TutorialRaceFirstTime);
				GameStatus.AddTutorialSequence(TutorialTypes.TutorialSelectFirstRaceMap);
				GameStatus.SaveGameStatus(false);
			}
			else if (!GameStatus.TutorialWasSeen(TutorialTypes.TutorialSelectSecondRaceMap))
			{
				GameStatus.AddTutorialSequence(TutorialTypes.TutorialRaceSecondTime);
				GameStatus.AddTutorialSequence(TutorialTypes.TutorialSelectSecondRaceMap);
				GameStatus.SaveGameStatus(false);
			}

			if (TopBar.bannerView != null)
			{
				TopBar.bannerView.Hide();
			}

			// The caught exception is dropped, so a failed fade never stops the level from
			// loading.
			try
			{
				GameManager.Instance.SoundLoader.FadeOutLoop();
			}
			catch
			{

			}

			// The current level is set before Load starts the scene.
			GameStatus.currentLevel = levelToLoad;
			GameManager.Instance.AssetsLoader.Load(levelToLoad.ToString(),
											   GUIInterfaceNames.InGameInterface.ToString());
		}

		if (button.name == "MoneyButton")
		{
			SelectPrizeType(PrizeType.Dollars);
		}

		if (button.name == "BlueprintButton")
		{
			SelectPrizeType(PrizeType.Regular);		
		}

		if (button.name == "GetCarButton")
		{
			//find if player already have a car in that tier
			MyCar ownedCarInTier = GameStatus.MyCars.FirstOrDefault(cond => cond.tier == this.selectedTier);

			if (ownedCarInTier != null)
			{
				GameStatus.currentMenuInterface = MenuInterface.MyCarsInterface;
			}
			else
			{
				GameStatus.currentMenuInterface = MenuInterface.BuyCarsInterface;

				//make some data available for the buying a car step
				BuyCarsInterface.openFromMap = true;
				BuyCarsInterface.tierNeeded = this.selectedTier;
			}
			// Records the map as the scene the player came from before the garage loads.
			GameStatus.lastScene = SceneNames.Map;
			GameManager.Instance.AssetsLoader.Load(SceneNames.Garage.ToString(),
							   GUIInterfaceNames.TopBar.ToString());
		}
	}

	/// <summary>
	/// Moves the highlight to the chosen prize and reloads the quick race data, which writes the
	/// matching prize into GameStatus.
	/// </summary>
	private void SelectPrizeType(PrizeType _type)
	{
		this.selectedPrize = _type;

		if(this.selectedPrize == PrizeType.Dollars)
		{
			this.moneyPrizeButtonSelected.SetActive(true);
			this.blueprintPrizeButtonSelected.SetActive(false);
		}
		else
		{
			this.moneyPrizeButtonSelected.SetActive(false);
			this.blueprintPrizeButtonSelected.SetActive(true);
		}

		// selectedTier is passed here, but LoadRegulationData replaces it with
		// GameStatus.CurrentTier.
		LoadRegulationData(selectedTier);
	}

	/// <summary>
	/// Finds the row that matches tier and race number in the race-type table and copies its bot,
	/// upgrades, prize and distance into GameStatus. First throws if either the row or the tier's
	/// last race is missing.
	/// </summary>
	private void LoadData(RaceTypes type, int tier, int raceNumber)
	{
		List<RaceXMLColumns>	raceData = XMLReader.LoadRaceData(type.ToString());
		RaceXMLColumns raceInfo = raceData.First(conditions => conditions.Tier == tier && conditions.RaceNumber == raceNumber);

		GameStatus.playerCarName = GameStatus.SelectedCar;

		GameStatus.botName = raceInfo.BotType;

		//if first time open map we limit upgrades to 6
		if (!GameStatus.TutorialWasSeen(TutorialTypes.TutorialUpgradeNitroPopup))
		{
			GameStatus.botUpgrades = 6;
		}
		else
		{
			GameStatus.botUpgrades = raceInfo.NrOfUpgrades;
		}

		GameStatus.levelPrize = raceInfo.WinPrize;

		GameStatus.playerTierNumber = tier;
		GameStatus.lastRaceTier = tier;
		GameStatus.lastRaceType = type;
		
		GameStatus.RaceDistance = raceInfo.Distance;

		// The final prize is the WinPrize of the tier's last race, the row whose race number
		// equals GetMaxRaceNumber.
		finalPrizeDollarsValue = raceData.First(conditions => conditions.Tier == tier && conditions.RaceNumber == GameStatus.GetMaxRaceNumber(type, tier)).WinPrize;

	}

	/// <summary>
	/// Quick race setup. The bot is a random car from the player's current tier, and its upgrades
	/// are the player's count minus 6 to 9. Either the dollar prize or a blueprint prize is
	/// written, with the other one cleared. The distance is fixed at a quarter mile.
	/// </summary>
	private void LoadRegulationData(int tier)
	{
		tier = GameStatus.CurrentTier;
		
        List<CarsXMLColumns> allCars = GameStatus.CarInfo;		
		allCars = allCars.Where(cond => cond.Tier == tier).ToList();

        CarsXMLColumns botCar = allCars[UnityEngine.Random.Range(0, allCars.Count())];
		GameStatus.botName = new List<string>();
		GameStatus.botName.Add(botCar.CarName);

		// The integer Range leaves out 10, so 6 to 9 upgrades are taken off the player's count.
		int nrOfUpgradesToRemove = UnityEngine.Random.Range(6, 10);
		GameStatus.botUpgrades = GameStatus.GetMyUpgradesNumber() - nrOfUpgradesToRemove;

		GameStatus.playerCarName = GameStatus.SelectedCar;

		GameStatus.playerTierNumber = tier;

		if (this.selectedPrize == PrizeType.Dollars)
		{
			if (GameStatus.TierCompleteChampionship >= 7)
			{
				GameStatus.levelPrize = possibleMoneyPrize[7];
			}
			else
			{
				GameStatus.levelPrize = possibleMoneyPrize[GameStatus.TierCompleteChampionship + 1];
			}

			GameStatus.blueprintPrize = 0;
			GameStatus.carWillReceiveBlueprint = string.Empty;
		}
		else
		{
			GameStatus.levelPrize = 0;

			if (GameStatus.TierCompleteChampionship >= 7)
			{
				GameStatus.blueprintPrize = this.possibleBlueprintsPrize * this.possibleBlueprintsMultiplicator[7];
			}
			else
			{
				GameStatus.blueprintPrize = this.possibleBlueprintsPrize * this.possibleBlueprintsMultiplicator[GameStatus.TierCompleteChampionship + 1];
			}

			// The blueprint button is interactable only after CanGiveBlueprintsPrize has returned
			// true, which leaves localCarList non-empty here.
			int randomCarIndex = UnityEngine.Random.Range(0, localCarList.Count);
			GameStatus.carWillReceiveBlueprint = localCarList[randomCarIndex].carName;
		}
		
		GameStatus.lastRaceTier = tier;
        GameStatus.lastRaceType = RaceTypes.QuickRace;
        GameStatus.RaceDistance = 402;
	}

	/// <summary>
	/// Mirror challenge setup. The tier is capped at 7, and the player and the bot both get the
	/// same random car from that tier. The blueprint prize is cleared, and the race runs at
	/// half-mile distance.
	/// </summary>
	private void LoadMirrorChallengeData(int tier)
	{
		List<CarsXMLColumns> allCars = GameStatus.CarInfo;
		
		if (tier >= 7)
		{
			tier = 7;
		}

		allCars = allCars.Where(cond => cond.Tier == tier).ToList();

        CarsXMLColumns botCar = allCars[UnityEngine.Random.Range(0, allCars.Count())];
		
		GameStatus.botName = new List<string>();
		GameStatus.botName.Add(botCar.CarName);

		GameStatus.playerCarName = botCar.CarName;

		GameStatus.botUpgrades =  -2;

		GameStatus.playerTierNumber = tier;

		// The same prize as on the map's pin.
		GameStatus.levelPrize = mapInterface.GetMirrorChallengePrize();

		GameStatus.blueprintPrize = 0;
		GameStatus.carWillReceiveBlueprint = string.Empty;

		GameStatus.lastRaceTier = tier;
        GameStatus.lastRaceType = RaceTypes.MirrorChallenge;
        GameStatus.RaceDistance = 804;
	}

	/// <summary>
	/// Time trial setup from the "TimeTrial" table. The bot list is left empty and the target time
	/// is stored for the label in Start. The final prize comes from the tier's last race, as in
	/// LoadData.
	/// </summary>
	private void LoadTimeTrialData(RaceTypes type, int tier, int raceNumber)
	{
		List<TimeTrialXML>		timeTrialData = XMLReader.LoadTimeTrialData("TimeTrial");
		TimeTrialXML raceInfo = timeTrialData.First(conditions => conditions.tier == tier && conditions.raceNumber == raceNumber);

		GameStatus.playerCarName = GameStatus.SelectedCar;

		GameStatus.botName = new List<string>();
		GameStatus.botUpgrades = 0;

		GameStatus.timeTrialTargetTime = raceInfo.time;

		GameStatus.levelPrize = raceInfo.winPrize;

		GameStatus.playerTierNumber = tier;
		GameStatus.lastRaceTier = tier;
		GameStatus.lastRaceType = type;

		GameStatus.RaceDistance = raceInfo.distance;


		finalPrizeDollarsValue = timeTrialData.First(conditions => conditions.tier == tier && conditions.raceNumber == GameStatus.GetMaxRaceNumber(type, tier)).winPrize;

	}

	public override void OnDestroy()
	{
		base.OnDestroy();
		// The event is static and would keep calling this destroyed popup, so the handler is
		// removed here.
		onCanPlayForBlueprint -= MapPopup_onCanPlayForBlueprint;
	}

	[System.Serializable]
	public struct RaceImage
	{
		public RaceTypes	type;
		public Sprite		image;
	}

	/// <summary>
	/// Until the second map tutorial has been seen, the back press is ignored and the popup stays
	/// open.
	/// </summary>
	public override void BackButtonPresssed()
	{
		if (!GameStatus.TutorialWasSeen(TutorialTypes.TutorialSelectSecondRaceMap))
		{
			return;
		}
		base.BackButtonPresssed();
	}
}
