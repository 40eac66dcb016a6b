/*
 * A blueprints tutorial popup. When closed, it records its tutorial step and saves. The back
 * button is ignored, so only the close button dismisses it.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialBlueprintsPopup : GenericPopup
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

            GameStatus.AddTutorialSequence(TutorialTypes.TutorialBlueprintsPopup);
            GameStatus.SaveGameStatus();

            ClosePopup();
        }
    }

    /// <summary>
    /// Empty override, so the back button does nothing.
    /// </summary>
    public override void BackButtonPresssed()
    {

    }

    #endregion
}
