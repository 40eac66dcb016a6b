/*
 * A tutorial popup telling the player to select and buy a car. Start writes a fixed English
 * message with a coloured "T1" tag, and the close button plays a tap sound and closes.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialSelectCarPopup : GenericPopup
{
    #region DECLARATIONS

    [SerializeField] private Text message;
    #endregion

    #region START UP

    public override void Start()
    {
        base.Start();

        message.text = "Select and Buy a " + GeneralFunctions.ColoredText("T1", new Color(255f / 255f, 188f / 255f, 38f / 255f)) + " car";
    }
    #endregion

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
