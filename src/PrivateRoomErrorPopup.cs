/*
 * Popup shown when a private room can't be joined. Start fills the localized title and body and
 * copies the room name from the MultiplayerInterface text on the parent, so that component must be
 * there.
 */
using UnityEngine;
using UnityEngine.UI;

public class PrivateRoomErrorPopup: GenericPopup
{
	#region public variables

	public Text title;
	public Text body;
	public Text roomName;
	#endregion
	
	public override void Start()
	{
		base.Start();
		
		title.text = TextLoaderManager.GetText(TextIds.NotConnectingPrivateRoom.ToString());
		body.text = TextLoaderManager.GetText(TextIds.PrivateRoomErrorText.ToString());
		roomName.text = parent.GetComponent<MultiplayerInterface>().roomNameText.text;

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
