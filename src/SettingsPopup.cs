/*
 * Settings screen that cycles or toggles each option and writes it straight to SettingsManager,
 * with no confirm step. Start fills every label through RefreshTexts, then calls each
 * Update...Value with 0 or the stored value, so the current choice is shown without being changed.
 * Arrow buttons pass -1 or +1 to the cycling methods, which wrap at both ends, while on and off
 * buttons pass a bool. A language change calls RefreshTexts again, which re-runs the graphics and
 * resolution updates, so the garage car is refreshed too.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class SettingsPopup : GenericPopup
{
	
	#region public structs
	/// <summary>
	/// Serialized groups of UI references, one group per settings row, set in the Inspector.
	/// </summary>
	[Serializable]
	public struct UnitsStructure
	{
		public Text title;
		public Text value;
	}
	
	[Serializable]
	public struct LanguageStructure
	{
		public Text title;
		public Image valueImage;
		public LanguageFlags[] languageFlags;
	}
	
	/// <summary>
	/// Links each language to the flag shown for it. UpdateLanguageValue throws if the current
	/// language has no entry.
	/// </summary>
	[Serializable]
	public struct LanguageFlags
	{
		public SuportedLanguages language;
		public Sprite flagSprite;
	}
	
	[Serializable]
	public struct VolumeStructure
	{
		public Text title;
		public Slider slider;
	}
	
	[Serializable]
	public struct GraphicsStructure
	{
		public Text title;
		public Text value;
	}
	
	[Serializable]
	public struct ResolutionStructure
	{
		public Text title;
		public Text value;
	}
	
	[Serializable]
	public struct AntialiasingStructure
	{
		public Text title;
		public Image onButtonImage;
		public Text onText;
		public Image offButtonImage;
		public Text offText;
	}
	
	[Serializable]
	public struct MirrorStructure
	{
		public Text title;
		public Image onButtonImage;
		public Text onText;
		public Image offButtonImage;
		public Text offText;
	}
	
	[Serializable]
	public struct NotificationStructure
	{
		public Text title;
		public Image onButtonImage;
		public Text onText;
		public Image offButtonImage;
		public Text offText;
	}
	#endregion

	#region private grid settings
	[SerializeField]
	private Text titleText;
	
	[SerializeField]
	private LanguageStructure languageStructure;
	
	[SerializeField]
	private UnitsStructure unitsStructure;
	
	[SerializeField]
	private VolumeStructure volumeStructure;

	[SerializeField]
	private GraphicsStructure graphicsStructure;

	[SerializeField]
	private ResolutionStructure resolutionStructure;

	[SerializeField]
	private AntialiasingStructure antialiasingStructure;
	
	[SerializeField]
	private MirrorStructure mirrorStructure;
	
	[SerializeField]
	private NotificationStructure notificationStructure;

	/// <summary>
	/// Sprite for the unselected button of an on/off pair; onSprite and offSprite mark the selected
	/// one.
	/// </summary>
	[SerializeField]
	private Sprite normalOnOffSprite;
	
	[SerializeField]
	private Sprite onSprite;
	
	[SerializeField]
	private Sprite offSprite;
	
	[SerializeField]
	private Text cloudSaveText;
	#endregion
	
	public override void Start()
	{
		base.Start();

		RefreshTexts();


		UpdateUnitsValue(0);
		UpdateLanguageValue(0);

		UpdateVolumeValue(SettingsManager.SoundVolume);
		// The slider is set before the listener is added, so this assignment doesn't call
		// UpdateVolumeValue. The call above only writes the stored volume back.
		volumeStructure.slider.value = SettingsManager.SoundVolume;
		volumeStructure.slider.onValueChanged.AddListener(UpdateVolumeValue);
		
		UpdateGraphicsValue(0);
		UpdateResolutionValue(0);
		
		UpdateAntialiasingValue(SettingsManager.AntiAliasing);
		UpdateMirrorValue(SettingsManager.Mirror);
		UpdateNotificationsValue(SettingsManager.Notification);
		
	}

	/// <summary>
	/// Reloads every label in the current language. Through UpdateGraphicsTexts and
	/// UpdateResolutionTexts it also reapplies both of those values, which refreshes the garage car
	/// each time.
	/// </summary>
	private void RefreshTexts()
	{
		titleText.text = TextLoaderManager.GetText(TextIds.Settings.ToString());
		UpdateUnitsTexts();
		UpdateLanguageTexts();
		UpdateVolumeTexts();
		UpdateGraphicsTexts();
		UpdateResolutionTexts();
		UpdateAntialiasingTexts();
		UpdateMirrorTexts();
		UpdateNotificationsTexts();
		cloudSaveText.text = TextLoaderManager.GetText(TextIds.Cloud.ToString()) + " " + TextLoaderManager.GetText(TextIds.Save.ToString());
	}


	#region  Units

	private void UpdateUnitsTexts()
	{
		unitsStructure.title.text = TextLoaderManager.GetText(TextIds.Units.ToString());
	}
	
	/// <summary>
	/// Moves the unit by val places and wraps. With three units, index 2 plus 1 becomes 0 and index
	/// 0 minus 1 becomes 2, while 0 only redisplays the stored value. The cast back assumes the
	/// enum values run from 0 to count minus 1.
	/// </summary>
	private void UpdateUnitsValue(int val)
	{
		int maxMetricValues = Enum.GetValues(typeof(Metrics)).Length;

		Metrics currentValue = SettingsManager.Metric;

		int index = (int) currentValue;
		
		index += val;
		
		if (index >= maxMetricValues)
		{
			index = 0;
		} 
		else if(index < 0)
		{
			index = maxMetricValues - 1;
		}

		currentValue = (Metrics) index;
		
		// Any unit other than Metric is labelled MPH.
		if (currentValue == Metrics.Metric)
		{
			unitsStructure.value.text = "KMH";
		}
		else
		{
			unitsStructure.value.text = "MPH";
		}

		SettingsManager.Metric = currentValue;
		
	}

	#endregion


	#region language

	private void UpdateLanguageTexts()
	{
		languageStructure.title.text = TextLoaderManager.GetText(TextIds.Language.ToString());
	}
	
	/// <summary>
	/// Uses the same wrap-around step as units, then shows the flag, stores the language and
	/// relabels the whole popup.
	/// </summary>
	private void UpdateLanguageValue(int val)
	{
		int maxLanguageValues = Enum.GetValues(typeof(SuportedLanguages)).Length;

		SuportedLanguages currentValue = SettingsManager.Language;
		
		int index = (int) currentValue;
		
		index += val;
		
		if (index >= maxLanguageValues)
		{
			index = 0;
		} 
		else if(index < 0)
		{
			index = maxLanguageValues - 1;
		}

		currentValue = (SuportedLanguages) index;
		
		languageStructure.valueImage.sprite = languageStructure.languageFlags.First(cond => cond.language == currentValue).flagSprite;

		SettingsManager.Language = currentValue;

		// Needed so the labels switch to the newly chosen language right away.
		RefreshTexts();
		
	}

	#endregion
	

	#region volume

	private void UpdateVolumeTexts()
	{
		volumeStructure.title.text = TextLoaderManager.GetText(TextIds.Volume.ToString());
	}
	
	/// <summary>
	/// Slider listener that writes the slider value to SettingsManager with no clamping of its own.
	/// </summary>
	private void UpdateVolumeValue(float val)
	{
		SettingsManager.SoundVolume = val;
	}

	#endregion


	#region graphics

	private void UpdateGraphicsTexts()
	{
		graphicsStructure.title.text = TextLoaderManager.GetText(TextIds.Graphics.ToString());
		// Also re-shows the value, so it is relabelled in the current language and the car is
		// refreshed again.
		UpdateGraphicsValue(0);
	}
	
	/// <summary>
	/// Same wrap-around step over QualityLevel. The label is looked up with the level's name as its
	/// text id, and GarageManager refreshes the car after the level is stored.
	/// </summary>
	private void UpdateGraphicsValue(int val)
	{
		int maxGraphicsValues = Enum.GetValues(typeof(QualityLevel)).Length;

		QualityLevel currentValue = SettingsManager.QualityLevel;

		int index = (int) currentValue;
		
		index += val;
		
		if (index >= maxGraphicsValues)
		{
			index = 0;
		} 
		else if(index < 0)
		{
			index = maxGraphicsValues - 1;
		}

		currentValue = (QualityLevel) index;
		
		graphicsStructure.value.text = TextLoaderManager.GetText(currentValue.ToString());

		SettingsManager.QualityLevel = currentValue;
		GarageManager.Instance.RefreshCar();

	}


	#endregion


	#region resolution

	private void UpdateResolutionTexts()
	{
		resolutionStructure.title.text = TextLoaderManager.GetText(TextIds.Resolution.ToString());
		UpdateResolutionValue(0);
	}
	
	private void UpdateResolutionValue(int val)
	{
		// Resolution cycles over the same QualityLevel values as graphics and stores them in
		// ResolutionLevel; unlike graphics, it doesn't refresh the car.
		int maxResolutionValues = Enum.GetValues(typeof(QualityLevel)).Length;

		QualityLevel currentValue = SettingsManager.ResolutionLevel;

		int index = (int) currentValue;
		
		index += val;
		
		if (index >= maxResolutionValues)
		{
			index = 0;
		} 
		else if(index < 0)
		{
			index = maxResolutionValues - 1;
		}

		currentValue = (QualityLevel) index;
		
		resolutionStructure.value.text = TextLoaderManager.GetText(currentValue.ToString());

		SettingsManager.ResolutionLevel = currentValue;

	}


	#endregion

	#region antialiasing

	private void UpdateAntialiasingTexts()
	{
		antialiasingStructure.title.text = TextLoaderManager.GetText(TextIds.Antialiasing.ToString());
		antialiasingStructure.onText.text = TextLoaderManager.GetText(TextIds.On.ToString());
		antialiasingStructure.offText.text = TextLoaderManager.GetText(TextIds.Off.ToString());
	}
	
	/// <summary>
	/// The chosen side gets onSprite or offSprite, the other side gets the neutral sprite, and then
	/// the flag is stored. The mirror and notification rows follow the same pattern.
	/// </summary>
	private void UpdateAntialiasingValue(bool val)
	{
		if (val)
		{
			antialiasingStructure.onButtonImage.sprite = onSprite;
			antialiasingStructure.offButtonImage.sprite = normalOnOffSprite;
		}
		else
		{
			antialiasingStructure.onButtonImage.sprite = normalOnOffSprite;
			antialiasingStructure.offButtonImage.sprite = offSprite;
		}
		SettingsManager.AntiAliasing = val;

	}

	#endregion

	#region Mirror

	private void UpdateMirrorTexts()
	{
		mirrorStructure.title.text = TextLoaderManager.GetText(TextIds.Mirror.ToString());
		mirrorStructure.onText.text = TextLoaderManager.GetText(TextIds.On.ToString());
		mirrorStructure.offText.text = TextLoaderManager.GetText(TextIds.Off.ToString());
	}
	
	private void UpdateMirrorValue(bool val)
	{
		if (val)
		{
			mirrorStructure.onButtonImage.sprite = onSprite;
			mirrorStructure.offButtonImage.sprite = normalOnOffSprite;
		}
		else
		{
			mirrorStructure.onButtonImage.sprite = normalOnOffSprite;
			mirrorStructure.offButtonImage.sprite = offSprite;
		}

		SettingsManager.Mirror = val;

	}

	#endregion

	#region Notifications

	private void UpdateNotificationsTexts()
	{
		notificationStructure.title.text = TextLoaderManager.GetText(TextIds.Notifications.ToString());
		notificationStructure.onText.text = TextLoaderManager.GetText(TextIds.On.ToString());
		notificationStructure.offText.text = TextLoaderManager.GetText(TextIds.Off.ToString());
	}
	
	private void UpdateNotificationsValue(bool val)
	{
		if (val)
		{
			notificationStructure.onButtonImage.sprite = onSprite;
			notificationStructure.offButtonImage.sprite = normalOnOffSprite;
		}
		else
		{
			notificationStructure.onButtonImage.sprite = normalOnOffSprite;
			notificationStructure.offButtonImage.sprite = offSprite;
		}
		SettingsManager.Notification = val;
	}

	#endregion

	/// <summary>
	/// Each name is checked in its own if, so a click runs only the branch for its exact name.
	/// Names that match nothing reach only the base handler.
	/// </summary>
	public override void PerformClickActionsPopup(GameObject button)
	{
		base.PerformClickActionsPopup(button);
		
		if (button.name == "CloseButton")
		{
			ClosePopup();

		}
		
		if (button.name == "LeftArrowUnitsButton")
		{
			UpdateUnitsValue(-1);

		}
		
		if (button.name == "RightArrowUnitsButton")
		{
			UpdateUnitsValue(1);
		}
		
		if (button.name == "LeftArrowLanguageButton")
		{
			UpdateLanguageValue(-1);

		}
		
		if (button.name == "RightArrowLanguageButton")
		{
			UpdateLanguageValue(1);

		}
		
		if (button.name == "LeftArrowGraphicsButton")
		{
			UpdateGraphicsValue(-1);

		}
		
		if (button.name == "RightArrowGraphicsButton")
		{
			UpdateGraphicsValue(1);

		}
		
		if (button.name == "LeftArrowResolutionButton")
		{
			UpdateResolutionValue(-1);

		}
		
		if (button.name == "RightArrowResolutionButton")
		{
			UpdateResolutionValue(1);

		}
		
		if (button.name == "OnAntialiasingButton")
		{
			UpdateAntialiasingValue(true);

		}
		
		if (button.name == "OffAntialiasingButton")
		{
			UpdateAntialiasingValue(false);

		}
		
		if (button.name == "OnMirrorButton")
		{
			UpdateMirrorValue(true);

		}
		
		if (button.name == "OffMirrorButton")
		{
			UpdateMirrorValue(false);

		}
		
		if (button.name == "OnNotificationButton")
		{
			UpdateNotificationsValue(true);

		}
		
		if (button.name == "OffNotificationButton")
		{
			UpdateNotificationsValue(false);

		}

		if (button.name == "CloudButton")
		{
			// Loads the cloud popup by name.
			AssetsLoader.Load(PopupNames.CloudPopup.ToString());
		}
		
	}
	
	public override void DestroyPopup()
	{
		base.DestroyPopup();
		// Removes the volume listener added in Start, so the slider stops writing to
		// SettingsManager once the popup is torn down.
		volumeStructure.slider.onValueChanged.RemoveAllListeners();	
	}

	
}
