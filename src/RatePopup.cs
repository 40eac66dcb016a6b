/*
 * Asks the player to rate the game and logs the answer as an analytics design event. Great also
 * marks the rating as seen, saves and opens the store page.
 */
using UnityEngine;
using UnityEngine.UI;

public class RatePopup : GenericPopup
{

	[SerializeField] private Text dragSimText;
	public override void Start()
	{
		base.Start();
		// Builds the header from two differently colored segments and a trailing question mark.
		dragSimText.text = GeneralFunctions.ColoredText("DRAG SIM",new Color(0.8235294f, 0.8588235f, 0.8901961f, 1f)) + " " + 
		                   GeneralFunctions.ColoredText("2018",new Color(0.9058824f, 0.1803922f, 0.09803922f, 1f))+ '?';
	}

	public override void PerformClickActionsPopup(GameObject button)
	{
		base.PerformClickActionsPopup(button);
		
		if (button.name == "Great")
		{
			SoundLoader.AddFxSound(SoundNames.ButtonGenericTap);
			GameManager.Instance.Analytics.NewDesignEvent("Rate:Great");
			GameStatus.RateSeen = true;
			GameStatus.SaveGameStatus(false);
			Application.OpenURL (
				"market://details?id=" +
				"com.selvonex.dragsim2018"
			);
			ClosePopup();
		}
		
		if (button.name == "SoAndSo")
		{
			SoundLoader.AddFxSound(SoundNames.ButtonGenericTap);

			GameManager.Instance.Analytics.NewDesignEvent("Rate:NeedsWork");
			ClosePopup();
		}

		// Runs after any click, whichever button it was, so the rate popup's tutorial step is
		// recorded and saved once.
		if (!GameStatus.TutorialWasSeen(TutorialTypes.TutorialRatePopup))
		{
			GameStatus.AddTutorialSequence (TutorialTypes.TutorialRatePopup);
			GameStatus.SaveGameStatus(false);
		}
	}

	public override void BackButtonPresssed()
	{
		//BLOCK BACK BUTTON
	}
	
}
