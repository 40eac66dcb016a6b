/*
 * Offers a one-time coin reward for opening another game's store page. Start fills the localized
 * texts and turns on either the with-prize or the without-prize layout, depending on whether the
 * InstallGame reward was already given. On its first use, InstallButton grants the coins, records
 * the category and saves, then opens the store page and closes the popup.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class InstallGamesPopup : GenericPopup
{
    [SerializeField]
    private GameObject installWithPrizeHolder;
    [SerializeField]
    private GameObject installWithoutPrizeHolder;
    [SerializeField]
    private Text titleText;
    [SerializeField]
    private Text installTitleText;
    [SerializeField]
    private Text installWithPrizeText;
    [SerializeField]
    private Text installWithoutPrizeText;
    [SerializeField]
    private Text prizeText;

    /// <summary>
    /// Number of coins granted once, also shown on screen as +10.
    /// </summary>
    private int prize = 10;

    //------------------------------------------------------------------------//

    #region DRIVER_METHODS

    public override void Start()
    {
        base.Start();
        titleText.text = TextLoaderManager.GetText(TextIds.Free.ToString(), true) + " " + TextLoaderManager.GetText(TextIds.Coins.ToString(), true);
        installTitleText.text = TextLoaderManager.GetText(TextIds.Install.ToString(), true);
        installWithPrizeText.text = TextLoaderManager.GetText(TextIds.Install.ToString(), true);
        installWithoutPrizeText.text = TextLoaderManager.GetText(TextIds.Install.ToString(), true);
        prizeText.text = "+" + prize.ToString();
        // Exactly one of the two layouts is active, based on the same check that InstallButton
        // uses.
        if (!GameStatus.FreeCoinsWasGived(FreeCoinsCategory.InstallGame))
        {
            installWithPrizeHolder.SetActive(true);
            installWithoutPrizeHolder.SetActive(false);
        }
        else
        {
            installWithPrizeHolder.SetActive(false);
            installWithoutPrizeHolder.SetActive(true);
        }
    }

    //------------------------------------------------------------------------//

    public override void PerformClickActionsPopup(GameObject button)
    {
        base.PerformClickActionsPopup(button);
        if (button.name == "CloseButton")
            ClosePopup(true, null);
        if (button.name == "InstallButton")
        {
            // Coins are granted on the press itself, before the page opens. The recorded category
            // stops a second grant.
            if (!GameStatus.FreeCoinsWasGived(FreeCoinsCategory.InstallGame))
            {
                GameStatus.TotalCoins += prize;
                GameStatus.AddFreeCoinsCategory(FreeCoinsCategory.InstallGame);
                GameStatus.SaveGameStatus(false);
            }
            Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.othergame");
            ClosePopup(true, null);
        }
    }

    #endregion
}
