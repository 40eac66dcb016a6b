/*
 * Shows the next race of the race type picked on the map and lets the player start it or go get
 * the car it needs. Start reads the race type from the MapInterface on the parent and runs
 * LoadData before filling the texts. That order matters because LoadData writes the prize,
 * distance and final-prize values those texts read. LoadData also stores the race setup in
 * GameStatus, and the RaceButton handler relies on that setup when it loads a random level.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Object = System.Object;

public class MapSubscriptionPopup : GenericPopup
{

	#region structs
	/// <summary>
	/// Pairs a race type with its title and box sprites. GetTitleSprite and GetBoxSprite take the
	/// first entry whose type matches, and First throws if no entry has that type.
	/// </summary>
	[Serializable]
	public struct RaceImage
	{
		public RaceTypes type;
		public Sprite image;
		public Sprite boxImage;

	}
	#endregion

	#region private Inspector variables
	[SerializeField] private Image titleImage;
	[SerializeField] private Text titleText;
	[SerializeField] private GameObject raceButton;
	[SerializeField] private GameObject getCarButton;
	[SerializeField] private Text getCarButtonText;
	[SerializeField] private Text moneyPrizeText;
	[SerializeField] private Text tierText;
	[SerializeField] private Text raceTypeText;
	[SerializeField] private Text raceNumberText;
	
	[SerializeField] private RaceImage[] raceImage;

	[SerializeField] private GameObject finalRaceBanner;
	[SerializeField] private Text finalRaceText;
	[SerializeField] private Text finalRaceValueText;
	[SerializeField] private GameObject finalPrizeHolder;
	[SerializeField] private Text finalPrizeValue;
	[SerializeField] private Image boxImage;
	
	#endregion

	#region private variables
	private int finalPrizeDollarsValue;
	private MapInterface mapInterface;
	private RaceTypes raceType;
	/// <summary>
	/// Tier whose races are shown. Nothing in this class changes it from 99. Start compares it with
	/// GameStatus.CurrentTier to choose between the race button and the get-car button.
	/// </summary>
	private int selectedTier = 99;

	/// <summary>
	/// Levels the race button picks from at random.
	/// </summary>
	private LevelNames[] randomLevel = new[]
	{
		LevelNames.Level_1_Forest, LevelNames.Level_3_Nevada, LevelNames.Level_6_City_Night, LevelNames.Level_2_City
	};
	#endregion
	
	public override void Start()
	{
		base.Start();
		
		mapInterface = parent.GetComponent<MapInterface>();
		raceType = mapInterface.GetSelectedRaceType();
		
		titleText.text = TextLoaderManager.GetText(raceType.ToString());
		// Hidden first so the banner shows only when the check below finds the tier's last race.
		finalRaceBanner.SetActive(false);
		titleImage.sprite = GetTitleSprite(raceType);
		boxImage.sprite = GetBoxSprite(raceType);
		tierText.text = TextLoaderManager.GetText(TextIds.Exclusive.ToString());
		
		
		int raceNumber = GameStatus.GetLatestRaceNUmber(raceType,selectedTier);

		LoadData(raceType,selectedTier,raceNumber);
		
		raceNumberText.text = raceNumber + "/" + GameStatus.GetMaxRaceNumber(raceType,selectedTier);
		finalPrizeValue.text = finalPrizeDollarsValue.ToString("N0");
		finalRaceValueText.text = TextLoaderManager.GetText(TextIds.FinalPrize.ToString()) + ":";
		
		if (raceNumber == GameStatus.GetMaxRaceNumber(raceType, selectedTier))
		{
			finalRaceBanner.SetActive(true);
			finalRaceText.text = TextLoaderManager.GetText(TextIds.Final.ToString()) + " " + TextLoaderManager.GetText(TextIds.Race.ToString());
			finalPrizeHolder.SetActive(false);
		}
		// GameStatus.levelPrize and RaceDistance were just set by LoadData for this race.
		moneyPrizeText.text = GameStatus.levelPrize.ToString("N0");

		// For example, a distance of 804 shows the half-mile label, while 402 or less shows the
		// quarter-mile one.
		if (GameStatus.RaceDistance > 402)
		{
			raceTypeText.text = "1/2 " + TextLoaderManager.GetText(TextIds.Mile.ToString());
		}
		else
		{
			raceTypeText.text = "1/4 " + TextLoaderManager.GetText(TextIds.Mile.ToString());
		}

		if (GameStatus.CurrentTier == selectedTier)
		{
			raceButton.SetActive(true);
			getCarButton.SetActive(false);
		}
		else
		{
			raceButton.SetActive(false);
			getCarButton.SetActive(true);
			getCarButtonText.text = TextLoaderManager.GetText(TextIds.Exclusive.ToString()) + " " +
			                        TextLoaderManager.GetText(TextIds.CarRequired.ToString());
		}

	}

	#region methods
	
	private Sprite GetTitleSprite(RaceTypes _type)
	{
		return raceImage.First(cond => cond.type == _type).image;
	}

	private Sprite GetBoxSprite(RaceTypes _type)
	{
		return raceImage.First(cond => cond.type == _type).boxImage;
	}
	
	public override void PerformClickActionsPopup(GameObject button)
	{
		base.PerformClickActionsPopup(button);

		if (button.name == "CloseButton")
		{	
			SoundLoader.AddFxSound(SoundNames.ButtonGenericTap);

			ClosePopup();
			

		}

		if (button.name == "RaceButton")
		{
			SoundLoader.AddFxSound(SoundNames.ButtonRace);
			// With four levels, Next(4) returns 0 to 3, so any of them can be chosen.
			System.Random basicRandom = new System.Random();
			LevelNames randomPickLevel = randomLevel[basicRandom.Next(randomLevel.Length)];
			if (TopBar.bannerView != null)
			{
				TopBar.bannerView.Hide();
			}

			// Any exception from fading the sound loop is swallowed, so the level load below still
			// runs.
			try
			{
				GameManager.Instance.SoundLoader.FadeOutLoop();
			}
			catch
			{			
				
			}
			GameStatus.currentLevel = randomPickLevel;
			GameManager.Instance.AssetsLoader.Load(randomPickLevel.ToString(), GUIInterfaceNames.InGameInterface.ToString(),false);

		}

		if (button.name == "GetCarButton")
		{
			// If the player already owns a car of the tier, they go to their own cars. Otherwise
			// the buy screen opens, told it came from the map and which tier is needed.
			MyCar ownedCarOfTier = GameStatus.MyCars.FirstOrDefault(cond => cond.tier == selectedTier);
			if(ownedCarOfTier != null)
			{
				GameStatus.currentMenuInterface = MenuInterface.MyCarsInterface;
			}
			else
			{
				GameStatus.currentMenuInterface = MenuInterface.BuyCarsInterface;
				BuyCarsInterface.openFromMap = true;
				BuyCarsInterface.tierNeeded = selectedTier;
			}
			GameStatus.lastScene = SceneNames.Map;
			GameManager.Instance.AssetsLoader.Load(SceneNames.Garage.ToString(),GUIInterfaceNames.TopBar.ToString());
			
		}
		
	}

	private void LoadData(RaceTypes type, int tier,int raceNumber)
	{
		List<RaceXMLColumns> listRace = XMLReader.LoadRaceData(type.ToString());

		// First throws if the data has no row for this tier and race number.
		RaceXMLColumns racePlayersData = listRace.First(conditions => conditions.Tier == tier && conditions.RaceNumber == raceNumber);

		GameStatus.playerCarName = GameStatus.SelectedCar;
		GameStatus.botName = racePlayersData.BotType;
		// Unity's integer Random.Range excludes its upper bound, so the bot gets 3 or 4 fewer
		// upgrades than the player; for example, 10 gives 7 or 6.
		GameStatus.botUpgrades = GameStatus.GetMyUpgradesNumber() - UnityEngine.Random.Range(3,5);
		GameStatus.levelPrize = racePlayersData.WinPrize;
		GameStatus.playerTierNumber = tier;
		GameStatus.lastRaceTier = tier;
		GameStatus.lastRaceType = type;
		GameStatus.RaceDistance = racePlayersData.Distance;
		
		// The final prize is the win prize of the row for the tier's last race number.
		finalPrizeDollarsValue = listRace
			.First(conditions => conditions.Tier == tier && conditions.RaceNumber == GameStatus.GetMaxRaceNumber(type,tier))
			.WinPrize;

	}
	
	#endregion
}
