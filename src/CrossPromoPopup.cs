/*
 * Shows the promo image held by GameManager and clears it there. Closing increments the CrossPromo
 * counter; tapping the image sets it to 4 and opens the promo link.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class CrossPromoPopup : GenericPopup
{
    public Image bg;

    public override void Start()
    {
        base.Start();
        bg.sprite = Singleton<GameManager>.Instance.PromoImage;
        Singleton<GameManager>.Instance.PromoImage = null;
    }

    public override void PerformClickActionsPopup(GameObject button)
    {
        base.PerformClickActionsPopup(button);

        if (button.name == "CloseButton")
        {
            GameStatus.CrossPromo++;
            ClosePopup();
        }

        if (button.name == "BG")
        {
            GameStatus.CrossPromo = 4;
            Application.OpenURL(Singleton<GameManager>.Instance.PromoURL);
            ClosePopup();
        }

    }

    /// <summary>
    /// Every close path goes through this override, so the updated CrossPromo value is always
    /// saved.
    /// </summary>
    public override void ClosePopup(bool _enableInterface = true, UnityAction actionWhenPopupCLoses = null)
    {
        GameStatus.SaveGameStatus(false);
        base.ClosePopup(_enableInterface, actionWhenPopupCLoses);
    }

}
