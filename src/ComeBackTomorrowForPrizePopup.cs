/*
 * Closes on the close button, and on destruction finds the "TopBar" object and reactivates its
 * back navigation after the daily reward.
 */
using UnityEngine;

public class ComeBackTomorrowForPrizePopup : GenericPopup
{
    public override void PerformClickActionsPopup(GameObject button)
    {
        base.PerformClickActionsPopup(button);
        if (button.name == "CloseButton")
        {
            SoundLoader.AddFxSound(SoundNames.ButtonGenericTap);
            ClosePopup();
        }
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
        GameObject.Find("TopBar").GetComponent<TopBar>().ActivateBackAfterDailyReward();
    }
}
