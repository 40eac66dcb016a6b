/*
 * Popup telling the player their challenge was denied. Start fills its title and body from
 * localized text ids, and CloseButton is the one button it handles itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class MultiplayerDeniedPopup: GenericPopup
{

	#region public variables

	public Text title;
	public Text body;
	#endregion
	
	public override void Start()
	{
		base.Start();

		title.text = TextLoaderManager.GetText(TextIds.ChallengeDenied.ToString());
		body.text = TextLoaderManager.GetText(TextIds.TryAnotherRoom.ToString());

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
