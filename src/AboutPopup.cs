/*
 * Fills an about popup with localized title and privacy-policy labels plus a two-part colored
 * label, and maps button clicks, by GameObject name, to closing the popup or opening external web
 * pages. Start and the click handler both let the base class act first, then run their own steps.
 */
using UnityEngine;
using UnityEngine.UI;

public class AboutPopup : GenericPopup 
{
	[SerializeField]
	private Text titleText;

	[SerializeField]
	private Text privacyPolicyText;

	[SerializeField]
	private Text selvonexTextText;

	public override void Start ()
	{
		base.Start ();

		titleText.text= TextLoaderManager.GetText(TextIds.About.ToString(), true);
		privacyPolicyText.text = TextLoaderManager.GetText(TextIds.PrivacyPolicy.ToString(), true);
		// The label is two colored fragments joined together; each RGB component is divided by 255
		// to map a byte value into Unity's 0 to 1 color range.
		selvonexTextText.text = GeneralFunctions.ColoredText("SAM", new Color(231.0f/255.0f,46.0f/255.0f,25.0f/255.0f))
			+ GeneralFunctions.ColoredText("PLE", new Color(210.0f/255.0f,219.0f/255.0f,227.0f/255.0f));
	}

	public override void PerformClickActionsPopup (GameObject button)
	{
		base.PerformClickActionsPopup (button);

		if (button.name == "CloseButton") 
		{
			ClosePopup(true);
		}
		if (button.name == "SelvonexButton")
		{
			Application.OpenURL("http://www.studio.example/");
		}
		if (button.name == "FacebookButton")
		{
			Application.OpenURL("https://fb.com/examplestudio");
		}
		if (button.name == "InstagramButton")
		{
			Application.OpenURL("https://www.instagram.com/examplestudio/");
		}
		if (button.name == "YoutubeButton")
		{
			Application.OpenURL("https://www.youtube.com/user/examplestudio");
		}
		if (button.name == "GooglePlusButton")
		{
			Application.OpenURL("https://plus.google.com/+ExampleStudio/posts");
		}
		if (button.name == "PrivacyPolicyButton")
		{
			Application.OpenURL("http://www.studio.example/privacy-policy/");
		}
	}
}
