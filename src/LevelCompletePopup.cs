using System.Linq;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// End-of-race results popup. Start fills in the stats, fixes the prize counters and records
/// progress. Continue pays out totalPrizeValue and totalBlueprintsValue and then loads the garage.
/// </summary>
public class LevelCompletePopup : GenericPopup 
{
	// PUBLIC ///////////////////
	public BgColor[] bgColor;			//Set this to give a differend background color to every car type

	[SerializeField] 
	StatisticsProperties statsOneOpponent; // Set the component of scene - its to show stats like Player Time , Opponent Time and etc
	[SerializeField] 
	StatisticsProperties statsMultiOpponent; // Set the component of scene - its to show stats like Player Time , Opponent Times and etc

	[SerializeField]
	Text titleText; //we defice if its a victory or a defeat
	/////////
	[SerializeField]
	Text perfectShiftText; //Static text to show "Perfect Shift"
	[SerializeField]
	Text perfectShiftPrize; //prize (cash) for perfect shifts
	/////////
	[SerializeField]
	Text goodShiftText; //Static text to show "Good Shift"
	[SerializeField]
	Text goodShiftPrize; //prize (cash) for good shifts
	///////
	[SerializeField]
	Text levelPrizeText; //Static text to show "Cash Prize"
	[SerializeField]
	Text levelPrize; //prize (cash) for wining a race

	////////
	[SerializeField]
	Text totalPrizeText; //value (cash) of the total prize
	[SerializeField]
	Text totalPrizeVal; //Static text to show "Total Prize"
    ////
	[SerializeField]
	GameObject perfectShiftHolder; //holder of "Perfect Shift" values of prizes (Static text to show "Perfect Shift", and value (text) show prize (cash) for perfect shifts) we use it to show or destroy, aka turn on/off
	[SerializeField]
	GameObject goodShiftHolder; //holder of "Good Shift" values of prizes (Static text to show "Good Shift", and value (text) prize (cash) for good shifts) we use it to show or destroy, aka turn on/off
	[SerializeField]
	GameObject cashPrizeHolder;//holder of "Cash Prize" values of prizes (Static text to show "Cash Prize", and value (text) cash of prize), we use it if we have a blueprint to turn off/destroy this holder
	[SerializeField]
	GameObject totalPrizeHolder;//holder of "Total Prize" values of prizes (Static text to show "Total Prize", and value (text) cash of prize), we use it if we have a blueprint to turn off/destroy this holder
	///////////////
	[SerializeField]
	GameObject blueprintHolder; //holder of any info about the blueprints, Right now we use it just to turn on/destroy this holder
	[SerializeField]
	Image blueprintImageBG; //the image with bg as background for blueprints, this image we change color depends on car class !! IMPORTANT !! if you add new classes - update this and update in "BgColor" struct all colors
	[SerializeField] 
	Image blueprintImage; //image of blueprint of a car the player is driving on
	[SerializeField]
	Text blueprintPrizeText; //number of blueprints the player gets for the race

	[SerializeField]
	Text opponentText;
	/////////
	//Rewared video 
	[SerializeField]
	Button videoRewardButton; //this is a button (static) located in bottom center of the comleted popup where we give a player a double reward if he see video
	[SerializeField]
	Button continueButton;  //this is a button (static) located in top center of the comleted popup where we give a player a prize and return to Garage
	///////////////////////
	[SerializeField]
	Image videoRewardPrizeSymbol; //Get the prize symbol - dolars or blueprint
	[SerializeField]
	Text videoRewardTextValue; //Get the Text (countering it's not that multiple by 2x prize for finishing a race
	///////
	[SerializeField]
	Sprite videoRewardBlueprintPrizeSprite;
	[SerializeField]
	Sprite videoRewardDollarsPrizeSprite;
	///////
	[SerializeField]
	GameObject googlePlusButton;

	// PRIVATE //////////////////
	
	int totalPrizeValue = 0; //countering variable for dolars
	/// <summary>
	/// Blueprints paid on Continue. It is non-zero only for a QuickRace win with a blueprint prize.
	/// </summary>
	int totalBlueprintsValue = 0; //countering variable for blueprints
	//subscription of private variables
	StatisticsProperties currentStats; // the statistics of current race - Player time , Opponent or Oponents Time's and etc (is p part of statsOneOpponent/statsMultiOpponent)

	List<CarsXMLColumns> allCars;//list of ALL cars contains in XML
	List<DealerCar> localDealerCars = new List<DealerCar>();
	CarsXMLColumns selectedCarForType;

	bool videoRewardWasSeen = false;//parameter store info ig user see the avaible video oo he just click on 'dimm' and not want to see a video

	float initialSound;
	
	public override void Start()
	{	
		base.Start();

		// This runs before the stats and prizes are set, so it reads GameStatus.blueprintPrize
		// before a loss resets it. That is harmless, because the button is hidden when the player
		// loses.
		SetVideoRewardButton();
		
		//check num of opponents, the main condition is rival/rivals count
		if(GameStatus.botName.Count <= 1)//activate statsOneOpponent holder if its one rival else - multy opponents
		{
			currentStats = statsOneOpponent;
			statsMultiOpponent.obj.SetActive(false);
		}
		else //(GameStatus.botName.Count > 1)
		{
			currentStats = statsMultiOpponent;
			statsOneOpponent.obj.SetActive(false);
		}

		

		// A Metric value of 0 uses km/h and the 0-100 label. Any other value uses mph and the 0-60
		// label.
		if(Singleton<GameManager>.Instance.SettingsManager.Metric == Metrics.Metric)//SPEED STATS
		{
			//setting the value of speed stats, if its km/s or mil/s - just text
			currentStats.speedTimeText.text = "0-100 " + TextLoaderManager.GetText(TextIds.Time.ToString());
			currentStats.topSpeed.text = Singleton<LevelManager>.Instance.GetPlayerTopSpeed().ToString()+" "+"km/h";
		}
		else
		{
			//setting the value of speed stats, if its km/s or mil/s - just text
			currentStats.speedTimeText.text = "0-60 " + TextLoaderManager.GetText(TextIds.Time.ToString());
			currentStats.topSpeed.text = Singleton<LevelManager>.Instance.GetPlayerTopSpeed().ToString()+" "+"mph";
		}
		currentStats.speedTime.text = Singleton<LevelManager>.Instance.GetSpeedTime().ToString("F3")+" s";
		currentStats.topSpeedText.text = TextLoaderManager.GetText (TextIds.TopSpeed.ToString ());

		//setting player time
		currentStats.playerTimeText.text = TextLoaderManager.GetText(TextIds.Player.ToString()) + " " + TextLoaderManager.GetText(TextIds.Time.ToString());
		string playerTime = Singleton<LevelManager>.Instance.GetPlayerTime().ToString("F3")+" s";

		if (Singleton<LevelManager>.Instance.PlayerWin()) //player summary if win - set victory stile
		{
			
			
			SoundLoader.AddFxSound(SoundNames.WinSound, false);
			titleText.text = GeneralFunctions.ColoredText(TextLoaderManager.GetText(TextIds.Winner.ToString()), new Color(0f,1f,65f/255f));
			currentStats.playerTime.text = GeneralFunctions.ColoredText(playerTime, new Color(0f,1f,65f/255f));

			// In a time trial, the target time takes the first bot slot in place of bot times. Red
			// marks the rival's time when the player wins and green when the player loses, the
			// reverse of the player's colour.
			if (GameStatus.lastRaceType != RaceTypes.TimeTrial) 
				for (int i = 0; i <GameStatus.botName.Count;i++)
				{
	
					string botTime = Singleton<LevelManager>.Instance.GetBotTime(i).ToString("F3") + " s";
					//setting an opponent (s) nickname - text

					if (GameStatus.botName.Count > 1)
						currentStats.botinfo[i].botName.text = TextLoaderManager.GetText (TextIds.Opponent.ToString ())+" "+(i + 1).ToString() + " " + TextLoaderManager.GetText (TextIds.Time.ToString ());
					else
						currentStats.botinfo [i].botName.text = TextLoaderManager.GetText (TextIds.Opponent.ToString ()) + " " + TextLoaderManager.GetText (TextIds.Time.ToString ());
					
					//setting an opponent (s) time
					if (i == 0)
						currentStats.botinfo[i].botTime.text = GeneralFunctions.ColoredText( botTime , new Color(255f/255f,0f,47f/255f));
					else
						currentStats.botinfo[i].botTime.text = botTime;
					
				}
			else {
				opponentText.text=TextLoaderManager.GetText (TextIds.Target.ToString ()) + " " + TextLoaderManager.GetText (TextIds.Time.ToString ());
				string targetTime=GameStatus.timeTrialTargetTime.ToString("F3")+" s";
				currentStats.botinfo[0].botTime.text =GeneralFunctions.ColoredText( targetTime , new Color(255f/255f,0f,47f/255f));
			}
		}
		else //player summary if loose - set defeat style
		{
			
			
			SoundLoader.AddFxSound(SoundNames.LooseSound, false);
			titleText.text = GeneralFunctions.ColoredText(TextLoaderManager.GetText(TextIds.YouLost.ToString()), new Color(255f/255f,0f,47f/255f));
			currentStats.playerTime.text = GeneralFunctions.ColoredText(playerTime, new Color(255f/255f,0f,47f/255f));

			if (GameStatus.lastRaceType != RaceTypes.TimeTrial)
			for (int i = 0; i < GameStatus.botName.Count; i++) 

			{
				string botTime = Singleton<LevelManager>.Instance.GetBotTime(i).ToString("F3") + " s";
				//setting an opponent (s) nickname - text

				if (GameStatus.botName.Count > 1)
					currentStats.botinfo[i].botName.text = TextLoaderManager.GetText (TextIds.Opponent.ToString ())+" "+(i + 1).ToString() + " " + TextLoaderManager.GetText (TextIds.Time.ToString ());
				else
					currentStats.botinfo [i].botName.text = TextLoaderManager.GetText (TextIds.Opponent.ToString ()) + " " + TextLoaderManager.GetText (TextIds.Time.ToString ());

				//setting an opponent (s) time
				if (i == 0)
					
					currentStats.botinfo[i].botTime.text = GeneralFunctions.ColoredText( botTime , new Color(0f,1f,65f/255f));
				else
					currentStats.botinfo[i].botTime.text = botTime;

			}
			else {
				opponentText.text=TextLoaderManager.GetText (TextIds.Target.ToString ()) + " " + TextLoaderManager.GetText (TextIds.Time.ToString ());
				string targetTime=GameStatus.timeTrialTargetTime.ToString("F3")+" s";
				currentStats.botinfo[0].botTime.text =GeneralFunctions.ColoredText( targetTime , new Color(0f,1f,65f/255f));
			}
				//setting the prize of a level
			levelPrize.text = GameStatus.levelPrize.ToString("N0");

		}

		//set total prize - blueprints if its a Quick Race
		if((GameStatus.lastRaceType == RaceTypes.QuickRace)&&(GameStatus.blueprintPrize > 0))
		{
			localDealerCars = GameStatus.DealerCars;
			//dont wanna see a hardcoded text on screen
			perfectShiftHolder.SetActive(false);
			goodShiftHolder.SetActive(false);
			cashPrizeHolder.SetActive(false);
			totalPrizeHolder.SetActive(false);
			
			//check if player won
			if (Singleton<LevelManager>.Instance.PlayerWin()) 
				//add the blueprints for finishing a race
				totalBlueprintsValue = GameStatus.blueprintPrize;
			else //no blueprints if a player loses
			{
				// The shared GameStatus prize is reset on a loss. Code after this reads the value
				// as 0 and not as the offered prize.
				GameStatus.blueprintPrize = 0;
				totalBlueprintsValue = GameStatus.blueprintPrize; 
			} 
			
			//set specific background color for the prize
			allCars = GameStatus.CarInfo;
			// First throws if no XML car matches carWillReceiveBlueprint, and the lookup on the
			// next line throws if bgColor has no entry for that car's type.
			selectedCarForType = allCars.First (car => car.CarName == GameStatus.carWillReceiveBlueprint);//aka single car title || get the carName from "GameStatus" "carWillReceiveBlueprint"
			blueprintImageBG.color = bgColor.First (entry => entry.type == selectedCarForType.Type).color;
			
			//set the image (blueprint) of a car, the image is loaded by car name
			blueprintImage.sprite = Instantiate(Resources.Load<Sprite>("CarBlueprints/" + GameStatus.carWillReceiveBlueprint));
			
			//set the cash prize (totalBlueprintsValue is a new value, with title 'x + "value"')
			blueprintPrizeText.text = "x" + totalBlueprintsValue;
		}
		else
		{
			blueprintHolder.SetActive(false);
			//we write all prizes values in string (N0 - with thousands separators)
			totalPrizeValue += Singleton<LevelManager>.Instance.GetPerfectShiftPrize() + Singleton<LevelManager>.Instance.GetGoodShiftPrize();
			perfectShiftText.text = TextLoaderManager.GetText(TextIds.PerfectShift.ToString() );
			perfectShiftPrize.text = Singleton<LevelManager>.Instance.GetPerfectShiftPrize().ToString( "N0");// N0 - with thousands separators
			goodShiftText.text = TextLoaderManager.GetText (TextIds.GoodShift.ToString ());
			goodShiftPrize.text = Singleton<LevelManager>.Instance.GetGoodShiftPrize().ToString("N0");
			levelPrizeText.text = TextLoaderManager.GetText (TextIds.CashPrize.ToString ());
			totalPrizeVal.text = TextLoaderManager.GetText (TextIds.TotalPrize.ToString ());

			//check if player won
			if (Singleton<LevelManager>.Instance.PlayerWin())
				levelPrize.text = GameStatus.levelPrize.ToString("N0");
			else {
				
				// The level prize is zeroed in GameStatus so that the sum below adds nothing to the
				// total when the player loses.
				GameStatus.levelPrize = 0;											
				levelPrize.text = GameStatus.levelPrize.ToString("N0");

			}
			totalPrizeValue += GameStatus.levelPrize;
			totalPrizeText.text = totalPrizeValue.ToString("N0");

		}

		// Only when the latest race number has passed the max is the tier treated as finished.
		// Latest == max still counts as in progress.
		if (GameStatus.lastRaceType == RaceTypes.Championship 
		                   && GameStatus.GetLatestRaceNUmber (GameStatus.lastRaceType, GameStatus.lastRaceTier) > GameStatus.GetMaxRaceNumber (GameStatus.lastRaceType, GameStatus.lastRaceTier))
		{

			GameStatus.ReceivedBox = 4;//set the kind of box
			
			//store in game manager the number of complete tiers to know if a tier is completed 100%
			GameStatus.TierCompleteChampionship++;
			
			Singleton<GameManager>.Instance.Analytics.NewDesignEvent("Tier:Tier_"+GameStatus.TierCompleteChampionship.ToString()); 
			Singleton<GameManager>.Instance.Analytics.NewDesignEvent("CompleteCar:"+GameStatus.SelectedCar); 
			
			//switch the special offer to last chance
			if (GameStatus.TierCompleteChampionship > 1 && GameStatus.SpecialOfferInfo.state == SpecialOfferState.InProgress)
				GameStatus.SpecialOfferInfo.state = SpecialOfferState.LastChance;
			
			//if we complete the championship 100% we show cool looking congratulations popUp
			if (GameStatus.TierCompleteChampionship == 7)
				GameStatus.showCongratulationsPopup = true;
			
			//increase the selected tier on map
			if (GameStatus.MapTierSelected < 7)
				GameStatus.MapTierSelected++;
			
			//save this all game stats
			GameStatus.SaveGameStatus(false);
		}
		
		if (GameStatus.lastRaceType == RaceTypes.WeeklyChampionship && GameStatus.GetLatestRaceNUmber(GameStatus.lastRaceType, GameStatus.lastRaceTier) > GameStatus.GetMaxRaceNumber(GameStatus.lastRaceType, GameStatus.lastRaceTier))
		{
			
			GameStatus.ReceivedBox = 11;
			// Weekly and monthly completions clear their race progress and save with true, unlike
			// the other saves. The timer object is looked up by name and may not exist in this
			// scene.
			GameStatus.RemoveCompleteRace(GameStatus.lastRaceType, GameStatus.lastRaceTier);
			GameStatus.SaveGameStatus(true);
			
			// The scene object name must match exactly, or the timer is not expired.
			GameObject timeManagerGO = GameObject.Find("WeeklySubscription_Time");
			
			if (timeManagerGO != null) 
			{
				TimeManager timeManager = timeManagerGO.GetComponent<TimeManager>();
				timeManager.TimeExipre();
			}
		}
		
		if (GameStatus.lastRaceType == RaceTypes.MonthlyChampionship && GameStatus.GetLatestRaceNUmber(GameStatus.lastRaceType, GameStatus.lastRaceTier) > GameStatus.GetMaxRaceNumber(GameStatus.lastRaceType, GameStatus.lastRaceTier))
		{
			
			GameStatus.ReceivedBox = 12;
			GameStatus.RemoveCompleteRace(GameStatus.lastRaceType, GameStatus.lastRaceTier);
			GameStatus.SaveGameStatus(true);
			
			GameObject timeManagerGO = GameObject.Find("MonthlySubscription_Time");
			
			if (timeManagerGO != null) {
				TimeManager timeManager = timeManagerGO.GetComponent<TimeManager>();
				timeManager.TimeExipre();
			}
		}
		
		
		// The win counter is saved before the thresholds are checked, so the count that gets
		// checked is the persisted one.
		if (Singleton<LevelManager>.Instance.PlayerWin())
		{
			GameStatus.IncreaseAchievementProperty(PropetyToCount.WinRaces);
			GameStatus.SaveGameStatus(false);
			CheckForAchievements();
		}
		
		CheckTimeForLeaderboard();
	}
	
	/*just set the rewared video button depends if we have a available video for showing, and what reward we should show 
	 	for a player - if its a championship mode - 50% - only dolars reward
	 				 - if its QRace/MrorChalange mode - 100% - if we have a blueprints - show them, if we don't - show dolars
	 				 */
	 
	private void SetVideoRewardButton()
	{
		if(Singleton<LevelManager>.Instance.PlayerWin()) 
		{
			videoRewardButton.gameObject.SetActive(true);
			//check if a video is avaible
			if (Advertisements.Instance.IsRewardVideoAvailable())
			{
				// Quick, Multiplayer and MirrorChallenge races show blueprints whenever a
				// blueprint prize is set. Every other race type shows dollars.
				if (GameStatus.lastRaceType == RaceTypes.QuickRace || GameStatus.lastRaceType == RaceTypes.Multiplayer ||GameStatus.lastRaceType == RaceTypes.MirrorChallenge) 
				{
					//Quick race 100% means - blueprints
					if(GameStatus.blueprintPrize > 0) 
					 videoRewardPrizeSymbol.sprite = videoRewardBlueprintPrizeSprite;//show blueprint
					else 
					 videoRewardPrizeSymbol.sprite = videoRewardDollarsPrizeSprite;//show dolars

				}
				else 
				{
					//championship - 50% - dolars
					videoRewardPrizeSymbol.sprite = videoRewardDollarsPrizeSprite;
					// In championship types the video is locked once the latest race number
					// reaches half of the max. For example, with a max of 10, race 5 and every
					// race after it are locked.
					if (GameStatus.GetLatestRaceNUmber(GameStatus.lastRaceType, GameStatus.lastRaceTier) >= GameStatus.GetMaxRaceNumber(GameStatus.lastRaceType, GameStatus.lastRaceTier) / 2f)//check if not 50% or smthng ;)
					{
						//block the button and for the text and icon - make it dark, and not interactable - its will look or "blocked"
						videoRewardButton.interactable = false;
						videoRewardTextValue.color = new Color(0.7f, 0.7f, 0.7f, 1f);
						videoRewardPrizeSymbol.color = new Color(0.7f, 0.7f, 0.7f, 1f);
					}
				}
			} 
			else 
			 {
				//block the button and for the text and icon - make it dark, and not interactable - its will look or "blocked"
				videoRewardButton.interactable = false;
				videoRewardTextValue.color = new Color(0.7f, 0.7f, 0.7f, 1f);
				videoRewardPrizeSymbol.color = new Color(0.7f, 0.7f, 0.7f, 1f);
			}
		} 
		else 
		{
			//destroy the holder of reward button if player loose
			videoRewardButton.gameObject.SetActive (false);
		}
	}

	private void CheckForAchievements()
	{
		// Only the highest tier reached is submitted on each win. Lower tiers are not submitted
		// again once a higher one applies.
		if (GameStatus.GetAchievementPropertyVaue (PropetyToCount.WinRaces) >= 1000) 
		{
			//submit last achievement
			Singleton<GameManager>.Instance.AchievementsManager.SumbitAchievement (AchievementName.achievement_ultimate_racer);
		} 
		else if (GameStatus.GetAchievementPropertyVaue (PropetyToCount.WinRaces) >= 500) 
		{
			Singleton<GameManager>.Instance.AchievementsManager.SumbitAchievement (AchievementName.achievement_master_racer);
		} 
		else if (GameStatus.GetAchievementPropertyVaue (PropetyToCount.WinRaces) >= 200) 
		{
			Singleton<GameManager>.Instance.AchievementsManager.SumbitAchievement(AchievementName.achievement_pro_racer);
		} 
		else if (GameStatus.GetAchievementPropertyVaue (PropetyToCount.WinRaces) >= 50) 
		{
			Singleton<GameManager>.Instance.AchievementsManager.SumbitAchievement(AchievementName.achievement_good_racer);
		} 
		else if(GameStatus.GetAchievementPropertyVaue(PropetyToCount.WinRaces) >= 10)
		{
			Singleton<GameManager>.Instance.AchievementsManager.SumbitAchievement(AchievementName.achievement_rookie_racer);
		}
	}

	private void CheckTimeForLeaderboard()
	{
		float newTime = Singleton<LevelManager>.Instance.GetPlayerTime();
		// Always three decimals in the invariant culture, so the leaderboard score below is
		// seconds times 1000 no matter what locale the device uses.
		string timeString = string.Format(CultureInfo.InvariantCulture, "{0:0.000}",newTime);
		
		//check what distance was the race we need to find is it new time record
		if (GameStatus.RaceDistance == 402) 
		{
			// A stored record of 0 means no record yet; without that check, no time could ever
			// beat the first 0.
			if(GameStatus.TimeRecord14Mile == 0 || GameStatus.TimeRecord14Mile > newTime)
			{
				GameStatus.TimeRecord14Mile = newTime;
				
				// Removing the dot from the invariant "0.000" string turns seconds into whole
				// milliseconds, e.g. 11.237 s becomes "11237" and then 11237. The invariant
				// culture keeps a comma from reaching long.Parse.
				Singleton<GameManager>.Instance.LeaderboardManager.SubmitScore((long.Parse(timeString.Replace(".",string.Empty))), "LEADERBOARD_ID_QUARTER_MILE");
			}
		}
		else
		{
			if(GameStatus.TimeRecord12Mile == 0 || GameStatus.TimeRecord12Mile > newTime)
			{
				GameStatus.TimeRecord12Mile = newTime;
				
				Singleton<GameManager>.Instance.LeaderboardManager.SubmitScore((long.Parse(timeString.Replace(".",string.Empty))), "LEADERBOARD_ID_HALF_MILE");
			}
			
		}
		
		GameStatus.SaveGameStatus(false);
	}

	//The function override the strats function in 'genericPopUp'
	public override void PerformClickActionsPopup(GameObject button)
	{
		base.PerformClickActionsPopup(button);
		
		if (button.name == "ContinueButton") 
		{
			// A failed music fade is swallowed, so the prize is still paid and the scene still
			// loads.
			try
			{
				Singleton<GameManager>.Instance.SoundLoader.FadeOutLoop();
			}catch 
			{
				//We got an error but all is ok 
			}
			
			SoundLoader.AddFxSound (SoundNames.ButtonGenericTap, false);
			
			// totalPrizeValue already holds the doubled value if the video was watched. It stays 0
			// in the blueprint branch, so no cash is added there.
			GameStatus.TotalDollars += totalPrizeValue;
			
			if(totalBlueprintsValue > 0)
			{
				DealerCar dealerCar = localDealerCars.FirstOrDefault(car => car.carName == GameStatus.carWillReceiveBlueprint); // Get the dealer car if any
				
				if (dealerCar == null) // If dealer car == null, this means we never got blueprints from this car, so we need to remove xml blueprints
				{
					// The first blueprints for a car start from the full count in XML, then this
					// race's prize is taken off. For example, 30 in XML and 5 won leaves 25
					// remaining, clamped at 0.
					int blueprintsToAdd = GameStatus.GetCarBlueprintsFromXML(GameStatus.carWillReceiveBlueprint) - totalBlueprintsValue;
					
					if(blueprintsToAdd < 0)
						blueprintsToAdd = 0;
					
					localDealerCars.Add(new DealerCar(GameStatus.carWillReceiveBlueprint, blueprintsToAdd, false)); // Create a new dealer car, but never unlocked
				}
				else
				{
					// A dealer car that already exists keeps counting down its remaining
					// blueprints, clamped at 0 as above.
					SetDealerCarBlueprints(dealerCar.carName, totalBlueprintsValue); // Update dealear car blueprints
				}
				
				// localDealerCars holds GameStatus.DealerCars only when the blueprint branch ran
				// in Start. When it did not, totalBlueprintsValue is 0 and this block is skipped.
				GameStatus.DealerCars = localDealerCars; // Store local dealer car list in gameStatus dealer car list
			}
			
			GameStatus.SaveGameStatus (false);

			// Both buttons are locked before the delayed scene load, so a second tap cannot pay
			// the prize twice.
			videoRewardButton.interactable = false;
			continueButton.interactable = false;
			// The half second delay leaves time for the tap sound and the music fade before the
			// garage loads.
			this.Invoke ("LoadGarageScene", 0.5f);//load Garage scene
		} 
		else if (button.name == "RewardVideoButton")//if press on watch video button
		{
			SoundLoader.AddFxSound (SoundNames.ButtonGenericTap, false);
			
			// Invoke UI Event
			if(totalBlueprintsValue > 0)
			{
				Singleton<GameManager>.Instance.Analytics.NewDesignEvent("End Level:Blueprints:Rewarded Video");
			}
			else
			{
				Singleton<GameManager>.Instance.Analytics.NewDesignEvent("End Level:Money:Rewarded Video");
			}
			
			Advertisements.Instance.ShowRewardedVideo(VideoRewardWasSeen);
		}
		else if (button.name == "FacebookButton")
		{
			Singleton<GameManager>.Instance.FbFunctions.ShareOnFacebook(FacebookShareSuccess);
		}
		else if (button.name == "GooglePlusButton")
		{
			Application.OpenURL("https://plus.google.com/share?url=https%3A//play.google.com/store/apps/details?id=com.selvonex.dragsim2018");
		}
	}

	void FacebookShareSuccess()
	{
		
	}

	void LoadGarageScene () //load garage scene
	{
		// This is set before the load so the garage can read which scene it came from.
		GameStatus.lastScene = SceneNames.MainScene;
		AssetsLoader.Load(SceneNames.Garage.ToString(),GUIInterfaceNames.TopBar.ToString(), false);
	}
	
	
	/*this function get a bool value from 'Advertisements.cs'>>ShowRewardedVideo(VideoRewardWasSeen);
	 play a sign that the player watching a video, and also he donr not try to see it(when he close an icon from the left corner)*/
	
	private void VideoRewardWasSeen(bool complete) 
	{
		// The button is greyed out and locked even when the video was skipped, so the player
		// cannot try again.
		videoRewardButton.interactable = false;
		videoRewardTextValue.color = new Color(0.7f, 0.7f, 0.7f, 1f);
		videoRewardPrizeSymbol.color = new Color(0.7f, 0.7f, 0.7f, 1f);
		// The callback can fire more than once. The flag makes sure the reward is doubled only
		// once, and only when the video completed.
		if (complete && !videoRewardWasSeen) 
		{
			videoRewardWasSeen = true;
			if(totalBlueprintsValue > 0)
			{
				// Doubling works on the same counter that Continue pays out. Watching the video
				// after Continue has no effect, because Continue disables the button.
				totalBlueprintsValue *= 2; //give a player x2 reward if he see a video
				blueprintPrizeText.text = "x" + totalBlueprintsValue;
			}
			else
			{
				totalPrizeValue *= 2; //give a player x2 reward if he see a video
				totalPrizeText.text = totalPrizeValue.ToString("N0");
			}
		}
	}

	private void SetDealerCarBlueprints(string carName, int blueprints)
	{
		for (int i = 0; i < localDealerCars.Count; i++) 
		{
			if (string.Compare (localDealerCars [i].carName, carName) == 0) {
				// Every entry with a matching name is reduced, not only the first one.
				localDealerCars [i].remainingBlueprints = Mathf.Max(0, localDealerCars [i].remainingBlueprints - blueprints);
			}
		}
	}

	//here we are not open back btn on this page, its architect purposes
	public override void BackButtonPresssed()
	{
	}

	// Set the structure
	[System.Serializable]
	public struct BgColor {
		public CarTypes type;
		public Color color;
	}
	// Set the structure
	[System.Serializable]
	public struct BotInfo {
		public Text botName; //set the oponnet nickname
		public Text botTime; //set the oponnet time
	}

	[System.Serializable]
	public struct StatisticsProperties {
		public GameObject obj;
		public Text playerTimeText;
		public Text playerTime;
		public BotInfo[] botinfo;

		public Text speedTimeText;
		public Text speedTime;
		public Text topSpeedText;
		public Text topSpeed;
	}
}
