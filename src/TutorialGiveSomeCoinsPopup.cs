/*
 * A tutorial popup that, when closed, records its step, adds 150 coins and saves. On destruction
 * it starts the next interface tutorial, aimed at the slot that holds the Ultimate crate.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialGiveSomeCoinsPopup : GenericPopup
{
    #region INPUTS

    public override void PerformClickActionsPopup(GameObject button)
    {
        base.PerformClickActionsPopup(button);

        if (button.name == "CloseButton")
        {
            //Play sound
            SoundLoader.AddFxSound(SoundNames.ButtonGenericTap);

            GameStatus.AddTutorialSequence(TutorialTypes.TutorialGiveSomeCoinsPopup);
            GameStatus.TotalCoins = GameStatus.TotalCoins + 150;
            GameStatus.SaveGameStatus();
            ClosePopup();
        }
    }

    public override void OnDestroy()
    {
        base.OnDestroy();

        // The target name is "Slot_" plus the slot number from BoxManager, so slot 2 gives
        // "Slot_2".
        Singleton<GameManager>.Instance.TutorialManager.LoadInterfaceTutorial(TutorialTypes.TutorialOpenUltimateCratePopup, "Slot_" + Singleton<GameManager>.Instance.BoxManager.GetSlotNumber(BoxType.Ultimate), HandDirection.Left, true, 1f);
    }

    public override void BackButtonPresssed()
    {

    }

    #endregion
}
