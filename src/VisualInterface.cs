/*
 * Lets the player recolor a car's body, rims or clips with a color picker, showing each change
 * live on the car materials and charging dollars to keep it. Start collects the body material and
 * one rims and one clips material per rim renderer, then loads the saved colors. Selecting a part
 * drops unsaved edits, binds the picker to that part and sets its price. Apply buys and saves the
 * working colors, and Revert reloads the saved ones. Refreshing the picker and disabling Buy and
 * Discard wait until LateUpdate through two flags.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using uCPf;

public class VisualInterface : GenericInterfaceController 
{
	[SerializeField]
	private ColorPicker colorPicker;

	[SerializeField]
	private Text colorPriceText;

	[SerializeField]
	private Button buyButton;

	[SerializeField]
	private Button discardButton;

	[SerializeField]
	private Sprite selectedSprite;

	[SerializeField]
	private Sprite unselectedSprite;

	/// <summary>
	/// Dollar prices per part: body 2000, rims 1000, clips 500. currentPrice holds the price of the
	/// selected part.
	/// </summary>
	private int bodyColorPrice = 2000;

	private int rimsColorPrice = 1000;

	private int clipsColorPrice = 500;

	/// <summary>
	/// Set by SetColorPickerListener and cleared in the next LateUpdate.
	/// </summary>
	private bool updateRequired;

	private bool disableButtons;

	private UpgradeVisual carVisualUpgrades;

	/// <summary>
	/// Working colors: loaded from the save, overwritten by picker changes, and written back by
	/// ApplyChanges.
	/// </summary>
	private CustomColor defaultBodyColor;

	private CustomColor defaultRimsColor;

	private CustomColor defaultClipsColor;

	private Material bodyMaterial;

	private List<Material> rimsMaterial;

	private List<Material> clipsMaterial;

	private CarSettings carSettings;

	/// <summary>
	/// Part the picker edits: 0 body, 1 rims, any other value clips. It starts at 0, so body is
	/// selected first.
	/// </summary>
	private int currentColorChange;

	private int currentPrice;

	private Image lastSelectedButton;

	private TopBar topBar;

	public override void Start() 
	{
		base.Start ();

		topBar = AssetsLoader.currentInterface.GetComponent<TopBar>();

		carSettings = Singleton<GarageManager>.Instance.GetCarSettings();

		// Renderer.material returns a material instance for that renderer, so the tints change
		// only this car.
		bodyMaterial = carSettings.carVisual.bodyRenderer.material;

		rimsMaterial = new List<Material>();
		clipsMaterial = new List<Material>();

		// The rims array length sets the count for both lists, so clipsRenderer needs at least as
		// many entries.
		for(int i=0; i<carSettings.carVisual.rimsRenderer.Length; i++)
		{
			rimsMaterial.Add(carSettings.carVisual.rimsRenderer[i].material);
			clipsMaterial.Add(carSettings.carVisual.clipsRenderer[i].material);
		}

		UpdateDefaultColors();

		currentPrice = bodyColorPrice;
		UpdatePrice();
		
		if(lastSelectedButton != null)
		{
			lastSelectedButton.sprite = unselectedSprite;
		}
		
		// Found by name; body is highlighted first to match currentColorChange starting at 0.
		lastSelectedButton = GameObject.Find("BodyColorButton").GetComponent<Image>();
		lastSelectedButton.sprite = selectedSprite;
	}

	private void UpdatePrice()
	{
		colorPriceText.text = currentPrice.ToString("N0");
	}

	private void UpdateDefaultColors()
	{
		carVisualUpgrades = GameStatus.GetMyCarVisualUpgrade(GameStatus.SelectedCar);
		
		defaultBodyColor = carVisualUpgrades.bodyColor;
		defaultRimsColor = carVisualUpgrades.rimsColor;
		defaultClipsColor = carVisualUpgrades.clipsColor;

		// Tints the materials through their "_Color" property with the saved colors.
		bodyMaterial.SetColor("_Color", new Color(defaultBodyColor.r,defaultBodyColor.g,defaultBodyColor.b,defaultBodyColor.a));
		for(int i=0; i<rimsMaterial.Count; i++)
		{
			rimsMaterial[i].SetColor("_Color", new Color(defaultRimsColor.r,defaultRimsColor.g,defaultRimsColor.b,defaultRimsColor.a));
			clipsMaterial[i].SetColor("_Color", new Color(defaultClipsColor.r,defaultClipsColor.g,defaultClipsColor.b,defaultClipsColor.a));
		}
	}

	private void BodyColorChange(Color color)
	{
		// Any picker change enables Buy and Discard and updates the working color and material
		// together.
		SetBuyAndDiscardInteractable(true);

		defaultBodyColor = new CustomColor(color.r,color.g,color.b,color.a);

		bodyMaterial.SetColor("_Color", color);
	}

	private void RimsColorChange(Color color)
	{
		SetBuyAndDiscardInteractable(true);

		defaultRimsColor = new CustomColor(color.r,color.g,color.b,color.a);

		for(int i=0; i<rimsMaterial.Count; i++)
		{
			rimsMaterial[i].SetColor("_Color", color);
		}
	}

	private void ClipsColorChange(Color color)
	{
		SetBuyAndDiscardInteractable(true);

		defaultClipsColor = new CustomColor(color.r,color.g,color.b,color.a);
		
		for(int i=0; i<clipsMaterial.Count; i++)
		{
			clipsMaterial[i].SetColor("_Color", color);
		}
	}

	private void SetColorPickerListener(UnityAction<Color> onColorChange, CustomColor defaultColor)
	{
		// Removing old listeners first means picker changes reach only the part just bound.
		colorPicker.OnChange.RemoveAllListeners();
		
		colorPicker.hsv = new HSV(defaultColor.r,defaultColor.g,defaultColor.b);
		colorPicker.color = new Color(defaultColor.r,defaultColor.g,defaultColor.b,defaultColor.a);
		colorPicker.OnChange.AddListener(onColorChange);
		
		updateRequired = true;
		// Makes LateUpdate refresh the picker and turn Buy and Discard off after this frame, since
		// a freshly bound part has no edit yet.
		disableButtons = true;
	}

	private void LateUpdate()
	{
		if (updateRequired)
		{
			updateRequired = false;
			colorPicker.UpdateUI();
		}
		if (disableButtons)
		{
			disableButtons = false;
			SetBuyAndDiscardInteractable(false);
		}
	}

	private void SetBuyAndDiscardInteractable(bool val)
	{
		buyButton.interactable = val;
		discardButton.interactable = val;
	}

	public override void EnableButtons()
	{
		// When the screen becomes active, the picker is bound again to the selected part, using
		// the saved colors.
		base.EnableButtons();

		// When the screen becomes active, the picker is bound again to the selected part, from the
		// saved colors.
		RevertChanges();
	}

	public override void PerformClickActions(GameObject button)
	{
		base.PerformClickActions (button);

		if(button.name == "BodyColorButton")
		{
			SoundLoader.AddFxSound(SoundNames.ButtonGenericTap);
			topBar.MoveCameraToMenuPosition(MenuInterface.VisualInterface);

			// Switching parts drops unsaved edits before binding the picker to the new part.
			RevertChanges();
			currentPrice = bodyColorPrice;
			currentColorChange = 0;
			SetColorPickerListener(BodyColorChange, defaultBodyColor);
			
			if(lastSelectedButton != null)
			{
				lastSelectedButton.sprite = unselectedSprite;
			}
			
			lastSelectedButton = button.GetComponent<Image>();
			lastSelectedButton.sprite = selectedSprite;
		}

		if(button.name == "RimsColorButton")
		{
			SoundLoader.AddFxSound(SoundNames.ButtonGenericTap);
			topBar.MoveCameraToMenuPosition(MenuInterface.RimsInterface);

			RevertChanges();
			currentPrice = rimsColorPrice;
			currentColorChange = 1;
			SetColorPickerListener(RimsColorChange, defaultRimsColor);
			
			if(lastSelectedButton != null)
			{
				lastSelectedButton.sprite = unselectedSprite;
			}
			
			lastSelectedButton = button.GetComponent<Image>();
			lastSelectedButton.sprite = selectedSprite;
		}

		if(button.name == "ClipsColorButton")
		{
			SoundLoader.AddFxSound(SoundNames.ButtonGenericTap);
			topBar.MoveCameraToMenuPosition(MenuInterface.RimsInterface);

			RevertChanges();
			currentPrice = clipsColorPrice;
			currentColorChange = 2;
			SetColorPickerListener(ClipsColorChange, defaultClipsColor);
			
			if(lastSelectedButton != null)
			{
				lastSelectedButton.sprite = unselectedSprite;
			}
			
			lastSelectedButton = button.GetComponent<Image>();
			lastSelectedButton.sprite = selectedSprite;
		}

		if(button.name == "ApplyButton")
		{
			SoundLoader.AddFxSound(SoundNames.ButtonPaint);
			CanBuyPaint();
		}

		if(button.name == "RevertButton")
		{
			SoundLoader.AddFxSound(SoundNames.ButtonGenericTap);
			RevertChanges();
		}

		// After any click, Buy and Discard are turned off in LateUpdate and the price label shows
		// the selected part's price.
		disableButtons = true;
		UpdatePrice();
	}

	private void CanBuyPaint()
	{
		// With 1500 dollars, rims (1000) are bought, leaving 500, while body (2000) opens the
		// dollar shop.
		if(GameStatus.TotalDollars >= currentPrice)
		{
			GameStatus.TotalDollars -= currentPrice;
			ApplyChanges ();
		}
		else
		{
			AssetsLoader.Load(PopupNames.DollarsShopPopup.ToString(), AssetsLoader.currentInterface.GetComponent<GenericInterfaceController>());
		}
	}

	private void ApplyChanges()
	{
		// All three working colors are saved. Because switching parts calls RevertChanges, only
		// the current part can differ from the save.
		carVisualUpgrades.bodyColor = defaultBodyColor;
		carVisualUpgrades.rimsColor = defaultRimsColor;
		carVisualUpgrades.clipsColor = defaultClipsColor;

		GameStatus.SetMyCarVisualUpgrade(carVisualUpgrades);
		GameStatus.SaveGameStatus();
	}

	private void RevertChanges()
	{
		// Reloads the saved colors onto the materials, then binds the picker again to the current
		// part.
		UpdateDefaultColors ();

		if(currentColorChange == 0)
		{
			SetColorPickerListener(BodyColorChange, defaultBodyColor);
		}
		else if(currentColorChange == 1)
		{
			SetColorPickerListener(RimsColorChange, defaultRimsColor);
		}
		else
		{
			SetColorPickerListener(ClipsColorChange, defaultClipsColor);
		}
	}

	/// <summary>
	/// Empty override, so the interface-loaded event needs no action here.
	/// </summary>
	public override void ListenForInterfaceWasLoadedEvent ()
	{
	}
}
