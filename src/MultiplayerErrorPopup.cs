/*
 * Popup for a multiplayer connection error. Start sets the title and body from localized text, and
 * a click on CloseButton closes it, while other buttons reach only the base handler.
 */
using UnityEngine;
using UnityEngine.UI;

public class MultiplayerErrorPopup : GenericPopup
{
	#region public variables

	public Text title;
	public Text body;
	#endregion
	
	public override void Start()
	{
		base.Start();

		title.text = TextLoaderManager.GetText(TextIds.ConnectionErrorTitle.ToString());
		body.text = TextLoaderManager.GetText(TextIds.ConnectionErrorBody.ToString());

	}

	#region methods
	
	public override void PerformClickActionsPopup(GameObject button)
	{

		base.PerformClickActionsPopup(button);
			
		if (button.name == "CloseButton")
		{
			ClosePopup();
		}
			
	}
	
	#endregion
	
}
