/*
 * Offers cloud save, cloud load and login. Save and load record the chosen operation in GameStatus
 * and close the popup; closePopup is reset to true on every click, and OnDestroy opens the
 * save/load cloud popup only when one of those two buttons cleared it. Login calls the Facebook
 * login helper with callbacks that do nothing.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class CloudPopup : GenericPopup
{

    [SerializeField]
    private Text titleText;
    [SerializeField]
    private Text saveGameText;
    [SerializeField]
    private Text loadGameText;
    [SerializeField]
    private Text loginText;

    private bool closePopup = true;

    public override void Start()
    {
        base.Start();
        // Labels are composed from separate localized words joined by spaces (the login label uses
        // "/"), so each word follows the current language.
        titleText.text = TextLoaderManager.GetText(TextIds.Cloud.ToString()) + " " + TextLoaderManager.GetText(TextIds.Save.ToString()) + " " + TextLoaderManager.GetText(TextIds.Game.ToString());
        saveGameText.text = TextLoaderManager.GetText(TextIds.Save.ToString()) + " " + TextLoaderManager.GetText(TextIds.Game.ToString());
        loadGameText.text = TextLoaderManager.GetText(TextIds.Load.ToString()) + " " + TextLoaderManager.GetText(TextIds.Game.ToString());
        loginText.text = TextLoaderManager.GetText(TextIds.Login.ToString()) + "/" + TextLoaderManager.GetText(TextIds.Register.ToString());
    }

    public override void PerformClickActionsPopup(GameObject button)
    {
        base.PerformClickActionsPopup(button);
        // Reset each click so only the Save or Load branch below can leave it false for OnDestroy.
        closePopup = true;
        if (button.name == "CloseButton")
        {
            AssetsLoader.Load(PopupNames.ParentPopup.ToString());
        }

        if (button.name == "SaveGameButton")
        {
            closePopup = false;
            GameStatus.saveLoadCloudOperation = Operation.Save;
            ClosePopup();
        }

        if (button.name == "LoadGameButton")
        {
            closePopup = false;
            GameStatus.saveLoadCloudOperation = Operation.Load;
            ClosePopup();
        }

        if (button.name == "LoginButton")
        {
            Singleton<GameManager>.Instance.FbFunctions.CallFBLogin(OnLoginComplete, OnLoginFailed);
        }
    }

    void OnLoginComplete()
    {}

    void OnLoginFailed()
    {

    }

    public override void OnDestroy()
    {
        base.OnDestroy();

        // Only after Save or Load: loads the cloud popup under the current interface's controller.
        if(!closePopup)
            Singleton<GameManager>.Instance.AssetsLoader.Load(PopupNames.SaveLoadCloudPopup.ToString(), AssetsLoader.currentInterface.GetComponent<GenericInterfaceController>());
    }

}
