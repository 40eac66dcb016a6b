/*
 * An in-game nitro tutorial popup. When closed, it records the tutorial only if not yet seen, then
 * closes. On destruction it enables the parent's buttons and sets Time.timeScale back to 1.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialNitroInGamePopup : GenericPopup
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

            if (!GameStatus.TutorialWasSeen(TutorialTypes.TutorialNitroInGamePopup))
            {
                GameStatus.AddTutorialSequence(TutorialTypes.TutorialNitroInGamePopup);
                GameStatus.SaveGameStatus();
            }

            ClosePopup();
        }
    }

    public override void OnDestroy()
    {

        // The parent's buttons are enabled before base.OnDestroy runs.
        parent.EnableButtons();

        base.OnDestroy();
        Time.timeScale = 1f;
    }

    public override void BackButtonPresssed()
    {

    }

    #endregion
}
