/*
 * Runs a cloud save or load, chosen by GameStatus.saveLoadCloudOperation, and shows its progress
 * and result. Start subscribes to the static onCloudOperation event before starting the operation,
 * so an event raised during the call reaches the handler. OnDestroy unsubscribes so the event
 * stops calling a destroyed popup.
 */
using Facebook.Unity;
using UnityEngine;
using UnityEngine.UI;

public class SaveLoadCloudPopup : GenericPopup
{
	#region public variables

	public Text titlePopup;
	public Text stateText;
	public Button closeButton;

	#endregion
	
	public override void Start()
	{
		base.Start();
		PlayFabManager.onCloudOperation += PlayFabManager_onCloudOperation;
		
		if (GameStatus.saveLoadCloudOperation == Operation.Save)
		{
			GameManager.Instance.PlayFabManager.SaveDataOnCloud();
			
		}
		else
		{
			GameManager.Instance.PlayFabManager.LoadDataFromCloud();
		}
		
	}

	/// <summary>
	/// The title follows the reported operation, and any operation other than Save or Load is shown
	/// as login. A result other than Success or Fail counts as still waiting and disables the close
	/// button.
	/// </summary>
	private void PlayFabManager_onCloudOperation(Operation operation, ResultOperation result)
	{
		closeButton.interactable = true;
		
		if (operation == Operation.Save)
		{
			titlePopup.text = TextLoaderManager.GetText(TextIds.Save.ToString()) + " " + TextLoaderManager.GetText(TextIds.Game.ToString());
		}
		else if (operation == Operation.Load)
		{
			titlePopup.text = TextLoaderManager.GetText(TextIds.Load.ToString()) + " " + TextLoaderManager.GetText(TextIds.Game.ToString());
		}
		else
		{
			titlePopup.text = TextLoaderManager.GetText(TextIds.Login.ToString());
		}

		if (result == ResultOperation.Success)
		{
			stateText.text = TextLoaderManager.GetText(TextIds.Successful.ToString());
		}
		else if (result == ResultOperation.Fail)
		{
			stateText.text = TextLoaderManager.GetText(TextIds.Failed.ToString());
		}
		else
		{
			closeButton.interactable = false;
			stateText.text = TextLoaderManager.GetText(TextIds.Waiting.ToString()) + "...";
		}
	}
	

	#region methods
	
	public override void PerformClickActionsPopup(GameObject button)
	{

		base.PerformClickActionsPopup(button);
			
		if (button.name == "CloseButton")
		{
			// Closing loads the parent popup instead of calling ClosePopup.
			AssetsLoader.Load(PopupNames.ParentPopup.ToString());

		}
			
	}
	
	#endregion
	
	public override void OnDestroy()
	{
		base.OnDestroy();
		PlayFabManager.onCloudOperation -= PlayFabManager_onCloudOperation;
	}
}
