/*
 * A plain popup that plays a tap sound and closes when the close button is pressed.
 */
using UnityEngine;

public class ThankyouFeedbackPopup : GenericPopup
{
    #region INPUTS

    public override void PerformClickActionsPopup(GameObject button)
    {
        base.PerformClickActionsPopup(button);
        if (button.name == "CloseButton")
        {
            //Play sound
            SoundLoader.AddFxSound(SoundNames.ButtonGenericTap);

            ClosePopup();
        }
    }

    #endregion
}
