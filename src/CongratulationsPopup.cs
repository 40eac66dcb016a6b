/*
 * Logs a game-over analytics event on start and closes on the close button.
 */
using UnityEngine;

public class CongratulationsPopup : GenericPopup
{
    public override void Start()
    {
        base.Start();
        Singleton<GameManager>.Instance.Analytics.NewDesignEvent("GameOver:Done");
    }

    public override void PerformClickActionsPopup(GameObject button)
    {
        base.PerformClickActionsPopup(button);

        if (button.name == "CloseButton")
        {
            ClosePopup();
        }
    }
}
