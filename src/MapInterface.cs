/*
 * Drives the race map screen. On Start it reads campaign progress from GameStatus, clones one tier
 * button per unlocked tier (at most seven), and shows only the race pins of the selected tier,
 * each with a progress bar and a prize label. The mirror challenge and subscription pins run
 * countdowns through TimeManager objects from the GameManager's wrapper; their expiry callbacks
 * raise static events, which this instance subscribes to in Start and unsubscribes from in
 * OnDestroy. A click on a pin stores the selected tier, race type and difficulty before opening a
 * popup with this instance. A tier click moves the selection and rebuilds the pins. Countdown
 * labels refresh every 0.3 s through InvokeRepeating and stop through CancelInvoke, both by method
 * name.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Linq;
using System.Collections.Generic;
/// <summary>
/// Signature of the event raised through TriggerCanPlayMirrorChallengeEvent when the mirror
/// challenge countdown ends.
/// </summary>
public delegate void CanPlayMirrorChallenge ();

public delegate void WeeklySubsriptionExpire ();

public delegate void MonthlySubsriptionExpire ();

public class MapInterface : GenericInterfaceController
{
		/// <summary>
		/// Tier of the race last chosen for a popup. It starts equal to mapSelectedTier and is
		/// overwritten by tiered pin clicks; it is also part of the mirror challenge save key.
		/// </summary>
		private int selectedTier;
		private RaceTypes selectedRaceType;

		/// <summary>
		/// Each holder's name picks its race type (Championship, Ladder, Multicar, TimeTrial,
		/// PilotChallenge). Championship children map to tiers by index (child j is tier j+1).
		/// Other children must be named "&lt;prefix&gt;_&lt;tier&gt;" because AddRaces parses the
		/// part after the first underscore.
		/// </summary>
		[SerializeField]
		private Transform[] raceHolders;

		/// <summary>
		/// Tier whose pins are visible on the map, from 1 to 7; Start clamps it and Tier_ clicks
		/// change it.
		/// </summary>
		private int mapSelectedTier;
		/// <summary>
		/// Compared against the next tier in Start to decide whether the multiplayer pin is shown;
		/// nothing in this class assigns it.
		/// </summary>
		private int tierToActivateMultiplayerChallenge;
		[SerializeField]
		private GameObject	multiplayerChallenge;

		/// <summary>
		/// The mirror pin appears once the next tier (TierCompleteChampionship + 1) reaches this
		/// value.
		/// </summary>
		private int tierToActivateMirrorChallenge = 3;
		[SerializeField]
		private GameObject	mirrorChallenge;
		private	TimeManager 	mirrorChallengeTimeManager;
		/// <summary>
		/// Cooldown of 30 minutes between mirror challenge plays.
		/// </summary>
		private TimeSpan 		timeToPlayMirrorChallenge = new TimeSpan (0, 30, 0);

  	[SerializeField]
		private TierButtonMyCars tierButton;

		[SerializeField]
		private MyButton backButton;

		private int difficultyLevel;

		[SerializeField]
		private MyButton weeklyChampionship;
		private TimeManager weeklySubscriptionTimeManager;
		/// <summary>
		/// Seven-day countdown; the monthly one below is 30 days.
		/// </summary>
		private TimeSpan timeToPlayWeeklySubscription = new TimeSpan (7, 0, 0, 0);
		private PinProperties weeklySubscriptionPinProps;

		[SerializeField]
		private MyButton monthlyChampionship;
		private TimeManager monthlySubscriptionTimeManager;
		private TimeSpan timeToPlayMonthlySubscription = new TimeSpan (30, 0, 0, 0);
		private PinProperties monthlySubscriptionPinProps;
		private PinProperties mirrorChallengePinProps;

		/// <summary>
		/// The first three entries are zero, but tiers below tierToActivateMirrorChallenge never
		/// show the pin anyway.
		/// </summary>
		internal int[] possibleMoneyPrizeMirrorChallenge = new int[]{ 0, 0, 0, 5600, 6000, 9000, 12000, 16000, 16000};
		//Tier 			  0, 1, 2, 3, 4, 5, 6, 7

		/// <summary>
		/// The mirror challenge's prize: the table is indexed by next tier
		/// (TierCompleteChampionship + 1); past its end the last entry is used.
		/// </summary>
		internal int GetMirrorChallengePrize ()
		{
				// Example: TierCompleteChampionship 2 gives index 3 and a prize of 5600; a value
				// of 10 gives min(11, 8) = 8, so 16000.
				return possibleMoneyPrizeMirrorChallenge [Mathf.Min (GameStatus.TierCompleteChampionship + 1, possibleMoneyPrizeMirrorChallenge.Length - 1)];
		}

		/// <summary>
		/// The events are static and shared by all instances. Each trigger checks for null, so
		/// raising one with no subscriber does nothing.
		/// </summary>
		public static event CanPlayMirrorChallenge onCanPlayMirrorChallenge;
		public static void TriggerCanPlayMirrorChallengeEvent ()
		{
				if (MapInterface.onCanPlayMirrorChallenge != null) {
						MapInterface.onCanPlayMirrorChallenge ();
				}
		}

		public static event WeeklySubsriptionExpire onWeeklySubsriptionExpire;
		public static void TriggerWeeklySubsriptionExpireEvent ()
		{
				if (MapInterface.onWeeklySubsriptionExpire != null) {
						MapInterface.onWeeklySubsriptionExpire ();
				}
		}

		public static event MonthlySubsriptionExpire onMonthlySubsriptionExpire;
		public static void TriggerMonthlySubsriptionExpireEvent ()
		{
				if (MapInterface.onMonthlySubsriptionExpire != null) {
						MapInterface.onMonthlySubsriptionExpire ();
				}
		}

		/// <summary>
		/// The order matters. Handlers subscribe before any timer is created so expiry callbacks
		/// find them; mapSelectedTier is set before AddTiers compares against it; the mirror pin
		/// properties are fetched before CheckTimeForMirrorChallenge uses them.
		/// </summary>
		public override void Start ()
		{
				base.Start ();

				onCanPlayMirrorChallenge += MapInterface_onCanPlayMirrorChallenge;
				onWeeklySubsriptionExpire += MapInterface_onWeeklySubsriptionExpire;
				onMonthlySubsriptionExpire += MapInterface_onMonthlySubsriptionExpire;

				// Example: TierCompleteChampionship 4 selects tier 5; a value of 9 gives 10, which
				// is clamped to 7.
				mapSelectedTier = (GameStatus.TierCompleteChampionship + 1);

				if (mapSelectedTier > 7) {
						mapSelectedTier = 7;
				}

				selectedTier = mapSelectedTier;

				mirrorChallengePinProps = mirrorChallenge.GetComponent<PinProperties> ();

				AddTiers ();

				if (tierToActivateMultiplayerChallenge <= GameStatus.TierCompleteChampionship + 1) {
						// When CurrentTier is above 10, the last prize entry is used. Otherwise
						// CurrentTier indexes multiplayerMoneyPrize directly, so the array must
						// cover every tier up to 10.
						if (GameStatus.CurrentTier > 10) {
								multiplayerChallenge.GetComponent<PinProperties> ().SetPrizeValue (GameStatus.multiplayerMoneyPrize [GameStatus.multiplayerMoneyPrize.Length - 1]);
						} else {
								multiplayerChallenge.GetComponent<PinProperties> ().SetPrizeValue (GameStatus.multiplayerMoneyPrize [GameStatus.CurrentTier]);
						}
						multiplayerChallenge.SetActive (true);
				} else {
						multiplayerChallenge.SetActive (false);
				}
				// The cooldown check runs only when the pin is shown, so no mirror TimeManager
				// exists below tier 3.
				if (tierToActivateMirrorChallenge <= GameStatus.TierCompleteChampionship + 1) {
						mirrorChallenge.SetActive (true);
						CheckTimeForMirrorChallenge ();
				} else {
						mirrorChallenge.SetActive (false);
				}
				CheckForSubscription ();
		}

		/// <summary>
		/// Weekly and monthly championships use tier 99 as their key in GameStatus. Their progress
		/// is completed races over the maximum. Without a subscription the label reads "..." and no
		/// countdown starts. PopupWasClosed re-runs this method after the subscription popup
		/// closes, so a new purchase is picked up.
		/// </summary>
		private void CheckForSubscription ()
		{
				if (GameStatus.showSubscription) {
						weeklyChampionship.gameObject.SetActive (true);
						monthlyChampionship.gameObject.SetActive (true);

						weeklySubscriptionPinProps = weeklyChampionship.GetComponent<PinProperties> ();
						monthlySubscriptionPinProps = monthlyChampionship.GetComponent<PinProperties> ();

						int weeklyCompletedRaces = GameStatus.GetLatestRaceNUmber (RaceTypes.WeeklyChampionship, 99);
						int monthlyCompletedRaces = GameStatus.GetLatestRaceNUmber (RaceTypes.MonthlyChampionship, 99);

						weeklySubscriptionPinProps.SetProgressBar ((float)weeklyCompletedRaces / (float)GameStatus.GetMaxRaceNumber (RaceTypes.WeeklyChampionship, 99));
						monthlySubscriptionPinProps.SetProgressBar ((float)monthlyCompletedRaces / (float)GameStatus.GetMaxRaceNumber (RaceTypes.MonthlyChampionship, 99));

						if (GameStatus.UserHaveSubscription) {
								CheckTimeForWeeklySubscription ();
								CheckTimeForMonthlySubscription ();
						} else {
								weeklySubscriptionPinProps.SetPrizeValue ("...");
								monthlySubscriptionPinProps.SetPrizeValue ("...");
						}
				} else {
						weeklyChampionship.gameObject.SetActive (false);
						monthlyChampionship.gameObject.SetActive (false);
				}

		}

		private TierButtonMyCars lastSelectedTierButton;

		/// <summary>
		/// Clones the hidden tierButton template under its own parent, once for each tier from 1 to
		/// min(TierCompleteChampionship + 1, 7). Example: TierCompleteChampionship 2 builds Tier_1
		/// to Tier_3 and marks Tier_3 selected. The "Tier_&lt;n&gt;" names are what
		/// PerformClickActions parses.
		/// </summary>
		private void AddTiers ()
		{
				for (int i=0; i<GameStatus.TierCompleteChampionship + 1; i++) {
						if (i > 6) {
								break;
						}
						GameObject btn = Instantiate (tierButton.gameObject);
			
						btn.transform.SetParent (tierButton.transform.parent, false);
			
						TierButtonMyCars tierButtonScript = btn.GetComponent<TierButtonMyCars> ();
						tierButtonScript.Initialize (i + 1);
			
						btn.name = "Tier_" + (i + 1);
			
						// The button for the tier chosen in Start becomes lastSelectedTierButton, which
						// the Tier_ click handler later deselects, so that tier must have a button
						// here.
						if (i + 1 == mapSelectedTier) {
								tierButtonScript.SelectedTier (true, mapSelectedTier);
								lastSelectedTierButton = tierButtonScript;
						} else {
								tierButtonScript.SelectedTier (false, i + 1);
						}
			
						btn.SetActive (true);
				}
				// Pins are laid out only after the buttons exist and mapSelectedTier is final.
				AddRaces ();
		}

		/// <summary>
		/// Called at start and on every tier click, so each pin's active state is set explicitly on
		/// every pass. Holders whose names match none of the five race types are left untouched.
		/// </summary>
		private void AddRaces ()
		{
				for (int i=0; i<raceHolders.Length; i++) {

						for (int j=0; j<raceHolders [i].childCount; j++) {
								// A championship pin shows only when it belongs to the selected
								// tier and that tier is the next one to complete, so tiers already
								// finished show none. Example: next tier 3, selected tier 3 shows
								// child 2; selecting tier 2 hides all of them. With a next tier of
								// 8, the clamped selection of 7 never matches, so none show.
								if (raceHolders [i].name.Contains ("Championship")) {
										int latestRaceNumber = GameStatus.GetLatestRaceNUmber (RaceTypes.Championship, j + 1);

										if (mapSelectedTier == (j + 1) && GameStatus.TierCompleteChampionship + 1 == mapSelectedTier) {

												PinProperties pin = raceHolders [i].GetChild (j).GetComponent<PinProperties> ();
												pin.SetProgressBar ((float)latestRaceNumber / (float)GameStatus.GetMaxRaceNumber (RaceTypes.Championship, GameStatus.TierCompleteChampionship + 1));
												pin.SetPrizeValue (GameStatus.GetRacePrize (RaceTypes.Championship, GameStatus.TierCompleteChampionship + 1, latestRaceNumber));
												raceHolders [i].GetChild (j).gameObject.SetActive (true);
										} else {
												raceHolders [i].GetChild (j).gameObject.SetActive (false);
										}
								} else {
										if (raceHolders [i].name.Contains ("Ladder") || raceHolders [i].name.Contains ("Multicar") || raceHolders [i].name.Contains ("TimeTrial") || raceHolders [i].name.Contains ("PilotChallenge")) {
												RaceTypes raceType;

												if (raceHolders [i].name.Contains ("Ladder")) {
														raceType = RaceTypes.Ladder;
												} else if (raceHolders [i].name.Contains ("Multicar")) {
														raceType = RaceTypes.Multicar;
												} else if (raceHolders [i].name.Contains ("TimeTrial")) {
														raceType = RaceTypes.TimeTrial;
												} else {
														raceType = RaceTypes.PilotChallenge;
												}

												// int.Parse throws if the text after the first
												// underscore is not a number.
												int tierOfButton = int.Parse (raceHolders [i].GetChild (j).name.Split ('_') [1]);
												if (mapSelectedTier != tierOfButton) {
														raceHolders [i].GetChild (j).gameObject.SetActive (false);
												} else {
														int latestRaceNumber = GameStatus.GetLatestRaceNUmber (raceType, tierOfButton);
														// A pin is hidden once its latest race number passes
														// the maximum, meaning that type is finished for the
														// tier. An equal value still shows, with a full
														// progress bar.
														if (latestRaceNumber > GameStatus.GetMaxRaceNumber (raceType, tierOfButton)) {
																raceHolders [i].GetChild (j).gameObject.SetActive (false);
														} else {
																PinProperties pin = raceHolders [i].GetChild (j).GetComponent<PinProperties> ();
																pin.SetProgressBar ((float)latestRaceNumber / (float)GameStatus.GetMaxRaceNumber (raceType, tierOfButton));
																pin.SetPrizeValue (GameStatus.GetRacePrize (raceType, tierOfButton, latestRaceNumber));

																raceHolders [i].GetChild (j).gameObject.SetActive (true);
														}
												}
										}
								}

						}
				}
		}

		/// <summary>
		/// The save key holds selectedTier, which equals mapSelectedTier at this point in Start. If
		/// a saved countdown exists, the pin is disabled and its label ticks until
		/// ReadyToPlayMirrorChallenge raises the event. Otherwise the timer is expired at once and
		/// the pin shows the prize.
		/// </summary>
		private void CheckTimeForMirrorChallenge ()
		{
				mirrorChallengeTimeManager = Singleton<GameManager>.Instance.TimeManagerWrapper.CreateNewTimeManager ("MirrorChallenge_Time_" + selectedTier, timeToPlayMirrorChallenge, ReadyToPlayMirrorChallenge, false);
				if (mirrorChallengeTimeManager.CheckIfExistInSave ()) {
						// The method is found by its name string, so renaming ShowRemainingTime
						// stops the label updates without any compile error.
						InvokeRepeating ("ShowRemainingTime", 0, 0.3f);  
						mirrorChallenge.GetComponent<Button> ().interactable = false;
						mirrorChallengeTimeManager.InitWriteInSave ();
				} else {
						mirrorChallengeTimeManager.TimeExipre ();
						mirrorChallenge.GetComponent<Button> ().interactable = true;
						mirrorChallengePinProps.SetPrizeValue (GetMirrorChallengePrize ());
				}
		}

		/// <summary>
		/// The key has no tier, so there is one weekly countdown for the whole game. Each call adds
		/// another repeating label refresh.
		/// </summary>
		private void CheckTimeForWeeklySubscription ()
		{
				weeklySubscriptionTimeManager = Singleton<GameManager>.Instance.TimeManagerWrapper.CreateNewTimeManager ("WeeklySubscription_Time", timeToPlayWeeklySubscription, WeeklySubscriptionExpireTrigger, true);
				InvokeRepeating ("ShowRemainingTimeWeeklySubscription", 0, 0.3f);
		}

		/// <summary>
		/// Mathf.Abs makes every part positive. Example: 3 days 5 hours shows the number 3 followed
		/// by the localized day word; 0 days 4:07:09 shows "04:07:09".
		/// </summary>
		private void ShowRemainingTimeWeeklySubscription ()
		{
				TimeSpan timeSpan = weeklySubscriptionTimeManager.GetRemainingTimeSpan ();

				if (Mathf.Abs (timeSpan.Days) >= 1) {
						weeklySubscriptionPinProps.SetPrizeValue (string.Format ("{0:D2}", Mathf.Abs (timeSpan.Days) + " " + TextLoaderManager.GetText (TextIds.Day.ToString (), true)));
				} else {
						weeklySubscriptionPinProps.SetPrizeValue (string.Format ("{0:D2}:{1:D2}:{2:D2}", Mathf.Abs (timeSpan.Hours), Mathf.Abs (timeSpan.Minutes), Mathf.Abs (timeSpan.Seconds)));
				}

		}

		/// <summary>
		/// The name argument is not used. The callback goes through the static event, so every
		/// subscribed instance handles the expiry.
		/// </summary>
		private void WeeklySubscriptionExpireTrigger (string _name)
		{
				MapInterface.TriggerWeeklySubsriptionExpireEvent ();
		}

		/// <summary>
		/// The weekly timer is expired before it is recreated under the same key. Weekly progress
		/// stored under tier 99 is then removed and the status saved.
		/// </summary>
		void MapInterface_onWeeklySubsriptionExpire ()
		{
				// Both subscription countdowns stop and are restarted below; the mirror countdown
				// keeps running.
				CancelInvoke ("ShowRemainingTimeWeeklySubscription");
				CancelInvoke ("ShowRemainingTimeMonthlySubscription");
				weeklySubscriptionTimeManager.TimeExipre ();

				CheckTimeForWeeklySubscription ();
				CheckTimeForMonthlySubscription ();

				GameStatus.RemoveCompleteRace (RaceTypes.WeeklyChampionship, 99);
				GameStatus.SaveGameStatus (true);
		}

		/// <summary>
		/// Mirrors CheckTimeForWeeklySubscription with its own fixed key and a 30-day span.
		/// </summary>
		private void CheckTimeForMonthlySubscription ()
		{
				monthlySubscriptionTimeManager = Singleton<GameManager>.Instance.TimeManagerWrapper.CreateNewTimeManager ("MonthlySubscription_Time", timeToPlayMonthlySubscription, MonthlySubscriptionExpireTrigger, true);
				InvokeRepeating ("ShowRemainingTimeMonthlySubscription", 0, 0.3f);
		}

		/// <summary>
		/// Formats the label the same way as the weekly one.
		/// </summary>
		private void ShowRemainingTimeMonthlySubscription ()
		{
				TimeSpan timeSpan = monthlySubscriptionTimeManager.GetRemainingTimeSpan ();
				if (Mathf.Abs (timeSpan.Days) >= 1) {
						monthlySubscriptionPinProps.SetPrizeValue (string.Format ("{0:D2}", Mathf.Abs (timeSpan.Days) + " " + TextLoaderManager.GetText (TextIds.Day.ToString (), true)));
				} else {
						monthlySubscriptionPinProps.SetPrizeValue (string.Format ("{0:D2}:{1:D2}:{2:D2}", Mathf.Abs (timeSpan.Hours), Mathf.Abs (timeSpan.Minutes), Mathf.Abs (timeSpan.Seconds)));
				}

		}

		private void MonthlySubscriptionExpireTrigger (string _name)
		{
				MapInterface.TriggerMonthlySubsriptionExpireEvent ();
		}

		void MapInterface_onMonthlySubsriptionExpire ()
		{
				// Same as the weekly handler: both subscription countdowns stop and are rebuilt
				// before the monthly progress is reset.
				CancelInvoke ("ShowRemainingTimeWeeklySubscription");
				CancelInvoke ("ShowRemainingTimeMonthlySubscription");
				monthlySubscriptionTimeManager.TimeExipre ();

				CheckTimeForWeeklySubscription ();
				CheckTimeForMonthlySubscription ();

				GameStatus.RemoveCompleteRace (RaceTypes.MonthlyChampionship, 99);
				GameStatus.SaveGameStatus (true);
		}

		/// <summary>
		/// Uses the same key pattern as CheckTimeForMirrorChallenge, but with true as the last
		/// argument. The key is built from selectedTier at call time, and tiered pin clicks
		/// overwrite that value, while the mirror click does not.
		/// </summary>
		public void MirrorChallengeIsPlaying ()
		{
				mirrorChallengeTimeManager = Singleton<GameManager>.Instance.TimeManagerWrapper.CreateNewTimeManager ("MirrorChallenge_Time_" + selectedTier, timeToPlayMirrorChallenge, ReadyToPlayMirrorChallenge, true);
		}

		/// <summary>
		/// Runs every 0.3 s while the mirror countdown is active, and stops when the ready event is
		/// handled.
		/// </summary>
		private void ShowRemainingTime ()
		{
				mirrorChallengePinProps.SetPrizeValue (mirrorChallengeTimeManager.GetRemainingTime ());
		}

		/// <summary>
		/// Runs when the mirror countdown ends. It stops the label refresh, then re-enables the pin
		/// and shows the prize for the current progress.
		/// </summary>
		void MapInterface_onCanPlayMirrorChallenge ()
		{
				CancelInvoke ("ShowRemainingTime");
				mirrorChallenge.GetComponent<Button> ().interactable = true;
				mirrorChallengePinProps.SetPrizeValue (GetMirrorChallengePrize ());
		}

		private void ReadyToPlayMirrorChallenge (string _name)
		{
				MapInterface.TriggerCanPlayMirrorChallengeEvent ();
		}

		/// <summary>
		/// Dispatches on substrings of the button name. The checks are separate ifs, so a name
		/// containing several keys runs every matching branch. Tier, race type and difficulty are
		/// set before AssetsLoader.Load receives this instance.
		/// </summary>
		public override void PerformClickActions (GameObject button)
		{
				base.PerformClickActions (button);

				if (button.name.Contains ("Championship")) {
						SoundLoader.AddFxSound (SoundNames.ButtonChampionshipIcon, false);

						// While either map tutorial is still unseen, tapping a championship pin
						// reports that tutorial step as done.
						if (!GameStatus.TutorialWasSeen (TutorialTypes.TutorialSelectFirstRaceMap)) {
								TutorialManager.TriggerInterfaceTutorialDone ();
						} else if (!GameStatus.TutorialWasSeen (TutorialTypes.TutorialSelectSecondRaceMap)) {
								TutorialManager.TriggerInterfaceTutorialDone ();
						}

						selectedTier = int.Parse (button.name.Split ('_') [1]);
						selectedRaceType = RaceTypes.Championship;
						// CalculateLevelDifficulty reads selectedTier, so the tier must be parsed
						// first.
						difficultyLevel = CalculateLevelDifficulty (selectedRaceType);

						AssetsLoader.Load (PopupNames.MapPopup.ToString (), this);
				}
				if (button.name.Contains ("Ladder")) {
						SoundLoader.AddFxSound (SoundNames.ButtonRaceIcon, false);

						selectedTier = int.Parse (button.name.Split ('_') [1]);
						selectedRaceType = RaceTypes.Ladder;
						difficultyLevel = CalculateLevelDifficulty (selectedRaceType);

						AssetsLoader.Load (PopupNames.MapPopup.ToString (), this);
				}
				// QuickRace keeps whatever selectedTier was last set.
				if (button.name.Contains ("QuickRace")) {
						SoundLoader.AddFxSound (SoundNames.ButtonRaceIcon, false);

						selectedRaceType = RaceTypes.QuickRace;
						difficultyLevel = 0;
						AssetsLoader.Load (PopupNames.MapPopup.ToString (), this);
				}
				if (button.name.Contains ("Multicar")) {
						SoundLoader.AddFxSound (SoundNames.ButtonRaceIcon, false);

						selectedTier = int.Parse (button.name.Split ('_') [1]);
						selectedRaceType = RaceTypes.Multicar;
						difficultyLevel = CalculateLevelDifficulty (selectedRaceType);

						AssetsLoader.Load (PopupNames.MapPopup.ToString (), this);
				}
				if (button.name.Contains ("TimeTrial")) {
						SoundLoader.AddFxSound (SoundNames.ButtonRaceIcon, false);

						selectedTier = int.Parse (button.name.Split ('_') [1]);
						selectedRaceType = RaceTypes.TimeTrial;
						difficultyLevel = 0;

						AssetsLoader.Load (PopupNames.MapPopup.ToString (), this);
				}
				if (button.name.Contains ("PilotChallenge")) {
						SoundLoader.AddFxSound (SoundNames.ButtonRaceIcon, false);

						selectedTier = int.Parse (button.name.Split ('_') [1]);
						selectedRaceType = RaceTypes.PilotChallenge;
						difficultyLevel = CalculateLevelDifficulty (selectedRaceType);

						AssetsLoader.Load (PopupNames.MapPopup.ToString (), this);
				}
				// The mirror challenge does not update selectedTier, so the tier from the previous
				// click or from Start remains.
				if (button.name.Contains ("MirrorChallenge")) {
						SoundLoader.AddFxSound (SoundNames.ButtonRaceIcon, false);

						selectedRaceType = RaceTypes.MirrorChallenge;
						difficultyLevel = 0;
						AssetsLoader.Load (PopupNames.MapPopup.ToString (), this);
				}
				if (button.name.Contains ("MultiplayerChallenge")) {
						SoundLoader.AddFxSound (SoundNames.ButtonRaceIcon, false);

						selectedRaceType = RaceTypes.Multiplayer;
						difficultyLevel = 0;
						// Multiplayer loads a whole interface instead of a popup with this
						// instance.
						AssetsLoader.Load (GUIInterfaceNames.MultiplayerInterface.ToString (), LoadingType.Interface, false);
				}
				// The old button is deselected with the old tier before mapSelectedTier changes.
				// lastSelectedTierButton is set in AddTiers, when a button matched the starting
				// tier.
				if (button.name.Contains ("Tier_")) {
						SoundLoader.AddFxSound (SoundNames.ButtonGenericTap, false);

						int newSelectedTier = int.Parse (button.name.Split ('_') [1]);

						lastSelectedTierButton.SelectedTier (false, mapSelectedTier);

						mapSelectedTier = newSelectedTier;
						lastSelectedTierButton = button.GetComponent<TierButtonMyCars> ();
						lastSelectedTierButton.SelectedTier (true, mapSelectedTier);

						GameStatus.SaveGameStatus (false);
						AddRaces ();
				}
				// Subscription buttons are matched by exact name, not substring. Without a
				// subscription, the subscription popup opens instead of the race popup.
				if (button.name == "WeeklySubscription") {
						SoundLoader.AddFxSound (SoundNames.ButtonRaceIcon, false);

						if (GameStatus.UserHaveSubscription) {
								selectedRaceType = RaceTypes.WeeklyChampionship;
								difficultyLevel = 0;
								AssetsLoader.Load (PopupNames.MapSubscriptionPopup.ToString (), this);
						} else {
								AssetsLoader.Load (PopupNames.SubscriptionPopup.ToString (), this);
						}
				}
				if (button.name == "MonthlySubscription") {
						SoundLoader.AddFxSound (SoundNames.ButtonRaceIcon, false);

						if (GameStatus.UserHaveSubscription) {
								selectedRaceType = RaceTypes.MonthlyChampionship;
								difficultyLevel = 0;
								AssetsLoader.Load (PopupNames.MapSubscriptionPopup.ToString (), this);
						} else {
								AssetsLoader.Load (PopupNames.SubscriptionPopup.ToString (), this);
						}
				}

				if (button.name == "BackButton") {
						GameStatus.lastScene = SceneNames.Map;

						SoundLoader.AddFxSound (SoundNames.ButtonGenericTap, false);
						Singleton<GameManager>.Instance.AssetsLoader.Load (SceneNames.Garage.ToString (), GUIInterfaceNames.TopBar.ToString (), false);
				}

		}

		/// <summary>
		/// The back action is ignored until the second map tutorial has been seen, matching
		/// EnableButtons, which disables backButton during both tutorials.
		/// </summary>
		public override void BackButtonPresssed ()
		{
				base.BackButtonPresssed ();

				if (!GameStatus.TutorialWasSeen (TutorialTypes.TutorialSelectSecondRaceMap)) {
						return;
				}

				GameStatus.lastScene = SceneNames.Map;

				SoundLoader.AddFxSound (SoundNames.ButtonGenericTap, false);
				Singleton<GameManager>.Instance.AssetsLoader.Load (SceneNames.Garage.ToString (), GUIInterfaceNames.TopBar.ToString (), false);
		}

		/// <summary>
		/// Compares the player's total upgrades with the upgrade count of the race row matching
		/// selectedTier and the latest race number, and returns 1 to 5. A difference above 3 gives
		/// 1; 2 or 3 gives 2; -1 to 1 gives 3; -2 gives 4; -3 or lower gives 5. Example: 10
		/// upgrades against a race needing 12 gives -2, so 4. First throws
		/// InvalidOperationException if no row matches.
		/// </summary>
		private int CalculateLevelDifficulty (RaceTypes type)
		{
				List<RaceXMLColumns> raceData = XMLReader.LoadRaceData (type.ToString ());

				int lastRaceNumber = GameStatus.GetLatestRaceNUmber (type, selectedTier);

				RaceXMLColumns raceDataNeeded = raceData.First (conditions => conditions.Tier == selectedTier && conditions.RaceNumber == lastRaceNumber);
				int myTotalNumberOfUpgrades = GameStatus.GetMyUpgradesNumber ();
				int upgradesDifferenceToRace = myTotalNumberOfUpgrades - raceDataNeeded.NrOfUpgrades;

				if (upgradesDifferenceToRace > 3) {
						return 1;
				} else if (upgradesDifferenceToRace > 1) {
						return 2;
				} else if (upgradesDifferenceToRace >= -1 && upgradesDifferenceToRace <= 1) {
						return 3;
				} else if (upgradesDifferenceToRace < -1 && upgradesDifferenceToRace > -3) {
						return 4;
				} else {
						return 5;
				}
		}

		/// <summary>
		/// These three getters return the state stored by the last handled click.
		/// </summary>
		public int GetSelectedTier ()
		{
				return selectedTier;
		}

		public RaceTypes GetSelectedRaceType ()
		{
				return selectedRaceType;
		}

		public int GetDifficultyLevel ()
		{
				return difficultyLevel;
		}

		/// <summary>
		/// Unsubscribing is needed because static events keep references to this instance after it
		/// is destroyed.
		/// </summary>
		public override void OnDestroy ()
		{
				base.OnDestroy ();
				onCanPlayMirrorChallenge -= MapInterface_onCanPlayMirrorChallenge;
				onWeeklySubsriptionExpire -= MapInterface_onWeeklySubsriptionExpire;
				onMonthlySubsriptionExpire -= MapInterface_onMonthlySubsriptionExpire;
		}

		/// <summary>
		/// Shows the first unseen map tutorial, in order, with the back button disabled while it
		/// runs.
		/// </summary>
		public override void EnableButtons ()
		{

				base.EnableButtons ();

				if (!GameStatus.TutorialWasSeen (TutorialTypes.TutorialSelectFirstRaceMap)) {
						backButton.interactable = false;
						Singleton<GameManager>.Instance.TutorialManager.ShowInterfaceTutorial (TutorialTypes.TutorialSelectFirstRaceMap, true, 1f);
				} else if (!GameStatus.TutorialWasSeen (TutorialTypes.TutorialSelectSecondRaceMap)) {
						backButton.interactable = false;
						Singleton<GameManager>.Instance.TutorialManager.ShowInterfaceTutorial (TutorialTypes.TutorialSelectSecondRaceMap, true, 1f);
				}
		}

		/// <summary>
		/// Only closing the subscription popup triggers a refresh of the subscription pins.
		/// </summary>
		public override void PopupWasClosed (string name)
		{
				base.PopupWasClosed (name);

				if (name == PopupNames.SubscriptionPopup.ToString ()) {
						CheckForSubscription ();
				}
		}

		private Button tier7Button;
}
