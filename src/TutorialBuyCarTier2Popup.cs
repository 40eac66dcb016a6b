/*
 * A tutorial popup asking the player to buy a tier 2 car. Start builds the texts with a coloured
 * "T2" tag. When the popup is destroyed, it sets the static BuyCarsInterface fields for tier 2 and
 * switches the TopBar to the buy-cars interface.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialBuyCarTier2Popup : GenericPopup
{
    #region DECLARATIONS

	[SerializeField] private Text messText;
	[SerializeField] private Text buyText;

    #endregion

    public override void Start()
    {
        base.Start();

		messText.text = TextLoaderManager.GetText(TextIds.TutorialBuyCarTier2Part1.ToString()) + " " + GeneralFunctions.ColoredText("T2", new Color(254f / 255f, 1f, 39f / 255f)) + " " + TextLoaderManager.GetText(TextIds.TutorialBuyCarTier2Part2.ToString())+ " " + GeneralFunctions.ColoredText("T2",new Color(254f / 255f, 1f, 39f / 255f)) + " " + TextLoaderManager.GetText(TextIds.Car.ToString())+"!";
        buyText.text = TextLoaderManager.GetText(TextIds.Buy.ToString())+" " + GeneralFunctions.ColoredText("T2", new Color(254f / 255f, 1f, 39f / 255f)) + " " + TextLoaderManager.GetText(TextIds.Car.ToString());
    }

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

    public override void OnDestroy()
    {  
        base.OnDestroy();

        // Both static fields are set before ReverseInterface is called.
        BuyCarsInterface.openFromMap = true;
        BuyCarsInterface.tierNeeded = 2;
        // Needs an active object named exactly "TopBar". Find returns null otherwise, and
        // GetComponent then throws.
        GameObject.Find("TopBar").GetComponent<TopBar>().ReverseInterface(MenuInterface.BuyCarsInterface);        
    }

    public override void BackButtonPresssed()
    {

    }
}
