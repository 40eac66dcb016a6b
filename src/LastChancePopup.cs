/// <summary>
/// Confirms leaving a special offer. YesButton and the back button both close the offer through
/// SpecialOfferManager and then close the popup. NoButton loads SpecialOfferPopup, and this handler
/// does not close the current popup.
/// </summary>
public class LastChancePopup : GenericPopup
{
    //------------------------------------------------------------------------//

    #region DRIVER_METHODS

    public override void PerformClickActionsPopup(UnityEngine.GameObject button)
    {
        base.PerformClickActionsPopup(button);
        if (button.name == "YesButton")
        {
            GameManager.Instance.SpecialOfferManager.CloseSpecialOffer();
            ClosePopup(true, null);
        }
        if (button.name == "NoButton")
            AssetsLoader.Load(PopupNames.SpecialOfferPopup.ToString(), (GenericInterfaceController)null);
    }

    #endregion

    //------------------------------------------------------------------------//

    #region ABSTRACT_METHODS

    public override void BackButtonPresssed()
    {
        GameManager.Instance.SpecialOfferManager.CloseSpecialOffer();
        ClosePopup(true, null);
    }

    #endregion
}
