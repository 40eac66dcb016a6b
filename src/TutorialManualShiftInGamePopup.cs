/*
 * An in-game manual-shift tutorial popup. When closed, it records the tutorial only if not yet
 * seen, saves and closes. Destruction sets Time.timeScale back to 1, normal game speed.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialManualShiftInGamePopup : GenericPopup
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

            // Skips recording and saving if this tutorial is already marked seen.
            if (!GameStatus.TutorialWasSeen(TutorialTypes.TutorialManualShiftInGamePopup))
            {
                GameStatus.AddTutorialSequence(TutorialTypes.TutorialManualShiftInGamePopup);
                GameStatus.SaveGameStatus();
            }

            ClosePopup();
        }
    }

    public override void OnDestroy()
    {
        base.OnDestroy();

        Time.timeScale = 1f;
    }

    public override void BackButtonPresssed()
    {

    }

    #endregion
}
