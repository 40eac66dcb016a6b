/*
 * Exit confirmation popup: Start fills the title and prompt from localized text, and taps close
 * and destroy the popup (No), quit the application (Yes) or open a store developer page
 * (MoreGames).
 */
using UnityEngine;
using UnityEngine.UI;

public class ExitPopup : GenericPopup
{
    [SerializeField]
    private Text titleText;

    [SerializeField]
    private Text takeALookText;

    public override void Start()
    {
        base.Start();
        titleText.text = TextLoaderManager.GetText(TextIds.CoolGames.ToString()) + "!";
        takeALookText.text = TextLoaderManager.GetText(TextIds.TakeALookAtMoreGames.ToString()) + " Selvonex";
    }

    public override void PerformClickActionsPopup(GameObject button)
    {
        base.PerformClickActionsPopup(button);
        if (button.name == "NoButton")
        {
            ClosePopup(autoDestroy : true);
        }
        if (button.name == "YesButton")
        {
            // Unity ignores Application.Quit in the Editor.
            Application.Quit();
        }
        if (button.name == "MoreGamesButton")
        {
            Application.OpenURL("https://play.google.com/store/apps/dev?id=DEVELOPER_ID");
        }
    }
}
