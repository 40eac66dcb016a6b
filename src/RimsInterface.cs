/*
 * Offers rims for the selected car: one button per prefab under "Rims", named "Wheel<n>_Button"
 * with its sprite from "RimsSprite/Wheel<n>". Tapping a rim previews it on the car and switches
 * between a buy button with price tag and a select button, depending on whether the car's visual
 * upgrade record already owns it. Buying deducts a fixed coin price, adds the rim to that record,
 * installs it and saves; selecting only installs and saves. carVisualUpgrades and selectedRim
 * carry the state between these steps.
 */
using UnityEngine;
using System.Linq;
using UnityEngine.UI;

public class RimsInterface : GenericInterfaceController {

	// Rims
	[SerializeField]
	private GameObject rimObject;
	[SerializeField]
	private Transform rimsHolder;
	[SerializeField]
	private GameObject rimPriceTag;
	[SerializeField]
	private Text rimPriceText;
    [SerializeField]
    private Sprite selectedSprite;
    [SerializeField]
    private Sprite unselectedSprite;

	[SerializeField]
	private GameObject buyButton;
	[SerializeField]
	private GameObject selectButton;
	/// <summary>
	/// Every rim costs the same amount of coins.
	/// </summary>
	private int rimPrice = 10;

	private float rimsHolderWidth;
	private GameObject[] rimsFromResources;

	private UpgradeVisual carVisualUpgrades;
	private string selectedRim;

	private Image lastSelectedButton;
    private CarSettings carSettings;

	public override void Start ()
	{
		base.Start ();

		carSettings = Singleton<GarageManager>.Instance.GetCarSettings ();

		carVisualUpgrades = GameStatus.GetMyCarVisualUpgrade (GameStatus.SelectedCar);
		// The number of prefabs found decides how many buttons are built and which "Wheel<n>"
		// sprites are loaded.
		rimsFromResources = Resources.LoadAll<GameObject> ("Rims");
		selectedRim = carVisualUpgrades.rimsSelected;
		UpdateRimsCollection ();

		CheckButtons (selectedRim);

        if (lastSelectedButton != null)
        {
            lastSelectedButton.sprite = unselectedSprite;
        }
        // Relies on button names "Wheel<n>_Button" from UpdateRimsCollection, so the saved rim must
        // use the "Wheel<n>" naming.
        lastSelectedButton = GameObject.Find (selectedRim + "_Button").GetComponent<Image> ();
        lastSelectedButton.sprite = selectedSprite;
	}

	private void UpdateRimsCollection()
	{
		float rimSize = rimObject.GetComponent<RectTransform> ().rect.width;
		float spacing = rimsHolder.GetComponent<HorizontalLayoutGroup> ().spacing;
		// For example 4 rims of width 150 with spacing 20 give 150*4 + 20*3 = 660.
		rimsHolderWidth = rimSize * rimsFromResources.Length + spacing * (rimsFromResources.Length - 1);
		rimsHolder.GetComponent<RectTransform> ().sizeDelta = new Vector2 (rimsHolderWidth, rimsHolder.GetComponent<RectTransform> ().sizeDelta.y);

		for (int i = 0; i < rimsFromResources.Length; i++) {
            GameObject rimButtonTemp = Instantiate(rimObject);
			rimButtonTemp.transform.SetParent(rimsHolder, false);

			rimButtonTemp.name = "Wheel" + (i+1).ToString() + "_Button";

            rimButtonTemp.transform.GetChild(0).GetComponent<Image>().sprite = Instantiate (Resources.Load<Sprite> ("RimsSprite/Wheel" + (i + 1)));
            
			rimButtonTemp.SetActive (true);
		}
	}

    public override void PerformClickActions(GameObject button)
    {
        base.PerformClickActions(button);

		if (button.name == "BuyButton") {
            SoundLoader.AddFxSound(SoundNames.ButtonInstallRims, false);
            CanBuyRim ();
		}

		if (button.name == "SelectButton") {
            SoundLoader.AddFxSound(SoundNames.ButtonInstallRims, false);
            InstallRims ();
		}

        if (button.name.Contains("Wheel"))
        {
            SoundLoader.AddFxSound(SoundNames.ButtonGenericTap, false);
			// Keeps the part before the underscore, for example "Wheel3_Button" gives "Wheel3",
			// the form stored in the owned and selected lists.
			selectedRim = button.name.Split (new char[]{ '_' })[0];
			// Only previews the rim on the car; nothing is stored until buy or select.
			InstantiateWheels (selectedRim);

			CheckButtons (selectedRim);

			if (lastSelectedButton != null) {
				lastSelectedButton.sprite = unselectedSprite;
			}
			lastSelectedButton = button.GetComponent<Image> ();
			lastSelectedButton.sprite = selectedSprite;
        }
    }

    // Checks the buttons to see if we can buy or select the rim
    private void CheckButtons(string _rim)
	{
		if (CheckIfOwnedRim (_rim)) {
			buyButton.SetActive (false);
			selectButton.SetActive (true);
			rimPriceTag.SetActive (false);

		} else {
			buyButton.SetActive (true);
			selectButton.SetActive (false);
			rimPriceTag.SetActive (true);
			rimPriceText.text = rimPrice.ToString ("N0");
		}
	}

	/// <summary>
	/// Checks if the current rim is already owned
	/// </summary>
	/// <returns><c>true</c>, if owned rim was checked, <c>false</c> otherwise.</returns>
	/// <param name="rimName">Rim name.</param>
	public bool CheckIfOwnedRim(string rimName)
	{
		// Exact string match against each owned rim name in turn.
		for (int i = 0; i < carVisualUpgrades.rimsOwned.Count; i++) {
			if (carVisualUpgrades.rimsOwned [i] == rimName) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Instantiates and/or updates the current rims
	/// </summary>
	/// <param name="_rimName">rim name.</param>
	private void InstantiateWheels (string _rimName)
	{
        carSettings.SetRims (_rimName, false);
	}

	private void CanBuyRim()
	{
		// Coins equal to the price are enough, for example 10 coins buy a rim of price 10 and
		// leave 0; with fewer the coin shop popup opens and nothing changes.
		if (GameStatus.TotalCoins >= rimPrice) {

			GameStatus.TotalCoins -= rimPrice;

			Singleton<GameManager>.Instance.Analytics.NewDesignEvent ("CoinsSpend:Rims");

			BuyRim ();

		} else {
            AssetsLoader.Load(PopupNames.CoinsShopPopup.ToString(), AssetsLoader.currentInterface.GetComponent<GenericInterfaceController>());
		}
	}

	private void BuyRim()
	{
        // Added before InstallRims so the record written back and saved includes the new rim.
        carVisualUpgrades.rimsOwned.Add(selectedRim);
        InstallRims ();

		// Re-read from GameStatus after saving, so later ownership checks use the stored record.
		carVisualUpgrades = GameStatus.GetMyCarVisualUpgrade (GameStatus.SelectedCar);

		CheckButtons (selectedRim);
	}

	private void InstallRims()
	{
		carVisualUpgrades.rimsSelected = selectedRim;
		// Writes the record back before saving, so the save includes the new selection.
		GameStatus.SetMyCarVisualUpgrade (carVisualUpgrades);
		GameStatus.SaveGameStatus (false);
	}

	public override void ListenForInterfaceWasLoadedEvent ()
	{
		
	}

}
