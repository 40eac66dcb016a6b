/*
 * A crate-timer tutorial popup. Closing it records two tutorial steps at once, saves and closes.
 * The back button is ignored.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialOpenCrateTimePopup : GenericPopup
{
	#region DECLARATIONS

	#endregion

	#region START UP
	#endregion

	#region INPUTS

	public override void PerformClickActionsPopup(GameObject button)
	{
		base.PerformClickActionsPopup(button);

		if (button.name == "CloseButton")
		{
			//Play sound
			SoundLoader.AddFxSound(SoundNames.ButtonGenericTap);

			GameStatus.AddTutorialSequence(TutorialTypes.TutorialOpenCrateOnTime);
			GameStatus.AddTutorialSequence(TutorialTypes.TutorialOpenCrateOnTimePopup);

			GameStatus.SaveGameStatus();

			ClosePopup();
		}
	}

	public override void BackButtonPresssed()
	{
	}

	#endregion
}
