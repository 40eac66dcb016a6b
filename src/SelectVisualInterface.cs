using UnityEngine;

/// <summary>
/// Routes the visual upgrade menu to the paint or rims screen through the top bar, depending on
/// which button was tapped.
/// </summary>
public class SelectVisualInterface : GenericInterfaceController {

	private TopBar topBarScript;

	public override void Start ()
	{
		base.Start ();
        // The top bar is taken from the current interface and is needed to switch screens on a
        // click.
        topBarScript = AssetsLoader.currentInterface.GetComponent<TopBar>();

    }

    public override void PerformClickActions(GameObject button)
    {
        base.PerformClickActions(button);

		if (button.name == "PaintButton") {
            SoundLoader.AddFxSound(SoundNames.ButtonGenericTap, false);
            topBarScript.ReverseInterface (MenuInterface.VisualInterface);
		}

		if (button.name == "RimsButton") {
            SoundLoader.AddFxSound(SoundNames.ButtonGenericTap, false);
            topBarScript.ReverseInterface (MenuInterface.RimsInterface);
		}
	}

	public override void ListenForInterfaceWasLoadedEvent ()
	{

	}


}
