/*
 * Stores the player's settings and applies them to the engine. The serializable classes hold
 * volume, mirror, notification, units, language, native resolution and quality choices inside the
 * GameManager's GameStatus. Init must run first. It loads these settings, or on first launch
 * builds defaults from the device's RAM, VRAM and shader level and saves them. It then scales the
 * screen resolution and loads text for the stored language. Each property setter updates the
 * shared settings object and saves the whole GameStatus; some setters also apply the change to
 * Unity's Screen, QualitySettings, text or sound systems.
 */
using UnityEngine;

[System.Serializable]
public class DeviceResolution
{
    /// <summary>
    /// Holds the native screen size captured on first launch, which is the base that SetResolution
    /// scales.
    /// </summary>
    public float width;
    public float height;

    public DeviceResolution(float _width, float _height)
    {
        width = _width;
        height = _height;
    }
}

[System.Serializable]
public class Quality
{
    public bool antiAliasing;
    public bool shadows;

    /// <summary>
    /// qualityLevel is passed to QualitySettings, while resolutionLevel only selects a scale factor
    /// in SetResolution.
    /// </summary>
    public QualityLevel qualityLevel;
    public QualityLevel resolutionLevel;

    public Quality(bool _antiAliasing, bool _shadows, QualityLevel _qualityLevel, QualityLevel _resolutionLevel)
    {
        antiAliasing = _antiAliasing;
        shadows = _shadows;

        qualityLevel = _qualityLevel;
        resolutionLevel = _resolutionLevel;
    }
}

[System.Serializable]
public class SettingsProperties
{
    public float soundVolume;
    public bool mirror;
    public bool notification;
    public Metrics metric;

    public DeviceResolution defaultDeviceResolution;
    public Quality quality;

    public SuportedLanguages language;

    public SettingsProperties(float _soundVolume, bool _mirror, bool _notification, Metrics _metric, DeviceResolution _defaultDeviceResolution, Quality _quality, SuportedLanguages _language)
    {
        soundVolume = _soundVolume;
        mirror = _mirror;
        notification = _notification;
        metric = _metric;

        defaultDeviceResolution = _defaultDeviceResolution;
        quality = _quality;

        language = _language;
    }
}

public class SettingsManager : MonoBehaviour
{
    private GameStatusTracker gameStatus;
    private SettingsProperties settings;
    /// <summary>
    /// ram and vram are in megabytes as reported by SystemInfo. shaderLevel uses Unity's encoding,
    /// e.g. 50 for shader model 5.0.
    /// </summary>
    public struct DeviceValues
    {
        public int ram;
        public int vram;
        public int shaderLevel;
    }
    /// <summary>
    /// Filled only when first-launch settings are created; on later launches it keeps its default
    /// zeroes.
    /// </summary>
    public DeviceValues deviceValues;

    // CONTAINERS

    public GameStatusTracker GameStatus
    {
        get
        {
            // The GameManager's GameStatus is fetched on first use and cached for later calls.
            if (gameStatus == null)
            {
                gameStatus = Singleton<GameManager>.Instance.GameStatus;
            }

            return gameStatus;
        }
    }

    /// INIT
    public void Init()
    {
        // Must come first, because every property below dereferences settings. The resolution and
        // the language are then applied from the loaded values.
        settings = LoadValues();

        SetResolution(ResolutionLevel);

        // Text data is read before the current language is selected.
        TextLoaderManager.ReadXML("GameTextXML");
        ChangeLanguage(settings.language);
    }

    ///
    /// LOAD
    ///
    private SettingsProperties LoadValues()
    {
        // A null Settings object means first launch. Defaults are derived from the hardware and
        // saved immediately, so later launches load them instead.
        if(GameStatus.Settings == null)
        {   
            deviceValues = GetDeviceValues();
            
            // Defaults are volume 1, notifications off, metric units, anti-aliasing off and
            // shadows off. The current Screen size becomes the stored native resolution.
            SettingsProperties newSettings = new SettingsProperties(1, GetMirrorValueAtStart(), false, Metrics.Metric, new DeviceResolution(Screen.width, Screen.height), new Quality(false, GetShadowValueAtStart(), GraphicQualityLevelAtStart(), ResolutionLevelAtStart()), GetDefaultLanguage());
            GameStatus.Settings = newSettings;
            GameStatus.SaveGameStatus();

            return newSettings;  
        }

        return GameStatus.Settings;
    }

    private SuportedLanguages GetDefaultLanguage()
    {
        return LanguageDetection.GetDeviceLanguage();
    }

    ///
    /// LANGUAGE
    ///
    public SuportedLanguages Language
    {
        get { return settings.language; }
        set
        {
            settings.language = value;
            Save();
            ChangeLanguage(value);
        }
    }

    private void ChangeLanguage(SuportedLanguages lang)
    {
        TextLoaderManager.SetCurrentLanguage(lang);
    }

    ///
    /// GET DEVICE VALUES
    ///
    private DeviceValues GetDeviceValues()
    {
        DeviceValues values;
        values.ram = SystemInfo.systemMemorySize;
        values.vram = SystemInfo.graphicsMemorySize;
        values.shaderLevel = SystemInfo.graphicsShaderLevel;

        return values;
    }

    private QualityLevel ResolutionLevelAtStart()
    {
        // RAM tiers are: 2800 MB or more is High, 1300–2799 MB is Medium, anything lower is Low;
        // e.g. 2048 MB gives Medium.
        if( deviceValues.ram >= 2800 )
        {
            return QualityLevel.High;
        }
        else if(deviceValues.ram >= 1300 && deviceValues.ram < 2800)
        {
            return QualityLevel.Medium;
        }
        else
        {
            return QualityLevel.Low;
        }
    }

    private QualityLevel GraphicQualityLevelAtStart()
    {
        if( deviceValues.ram >= 2800 )
        {
            // The top RAM tier drops to Medium when the shader level is below 50 or VRAM is under
            // 900 MB; e.g. 4096 MB RAM with 512 MB VRAM gives Medium.
            if(deviceValues.shaderLevel < 50 || deviceValues.vram < 900)
            {
                return QualityLevel.Medium;
            }
            else
            {
                return QualityLevel.High;
            }
        }
        else if(deviceValues.ram >= 1300 && deviceValues.ram < 2800)
        {
            // In the middle RAM tier, a shader level below 40 gives Low.
            if(deviceValues.shaderLevel < 40)
            {
                return QualityLevel.Low;
            }
            else
            {
                return QualityLevel.Medium;
            }
        }
        else
        {
            return QualityLevel.Low;
        }
    }

    private bool GetShadowValueAtStart()
    {
        return false;
    }

    private bool GetMirrorValueAtStart()
    {
        // Uses the same tiers as the graphics level but ignores VRAM. Mirror is on from 2800 MB,
        // and in the middle tier only when the shader level is at least 40.
        if(deviceValues.ram >= 2800 )
        {
            return true;
        }
        else if(deviceValues.ram >= 1300 && deviceValues.ram < 2800)
        {
            if(deviceValues.shaderLevel < 40)
            {
                return false;
            }
            else
            {
                return true;
            }
        }
        else
        {
            return false;
        }
    }

    ///
    /// SAVE
    ///
    private void Save()
    {
        // Every setter routes through here, so each single change saves the whole GameStatus.
        GameStatus.Settings = settings;
        GameStatus.SaveGameStatus();
    }

    ///
    /// RESOLUTION
    ///
    private void SetResolution(QualityLevel level)
    {
        // Scaling always starts from the stored first-launch size, so calling this again with
        // another level does not shrink an already reduced resolution.
        DeviceResolution deviceRes = GetDefaultResolution();
        Singleton<GameManager>.Instance.Analytics.NewDesignEvent("Default Resolution:" + deviceRes.width.ToString() + " " + deviceRes.height.ToString());

        // Width bands are above 1920, 1281–1920, and 1280 or less; every call requests fullscreen.
        // E.g. 2560x1440 at Medium uses 0.62, and the int casts truncate 1587.2 and 892.8 to
        // 1587x892.
        if( deviceRes.width > 1920)
        {
            if(level == QualityLevel.Low) Screen.SetResolution((int)(deviceRes.width * 0.5f), (int)(deviceRes.height * 0.5f), true);
            else if(level == QualityLevel.Medium) Screen.SetResolution((int)(deviceRes.width * 0.62f), (int)(deviceRes.height * 0.62f), true);
            else Screen.SetResolution((int)(deviceRes.width * 0.75f), (int)(deviceRes.height * 0.75f), true);
        }
        else if(deviceRes.width <= 1920 && deviceRes.width > 1280)
        {
            if(level == QualityLevel.Low) Screen.SetResolution((int)(deviceRes.width * 0.65f), (int)(deviceRes.height * 0.65f), true);
            else if(level == QualityLevel.Medium) Screen.SetResolution((int)(deviceRes.width * 0.75f), (int)(deviceRes.height * 0.75f), true);
            else Screen.SetResolution((int)(deviceRes.width * 0.9f), (int)(deviceRes.height * 0.9f), true);
        }
        else
        {
            if(level == QualityLevel.Low)
            {
                Screen.SetResolution((int)(deviceRes.width * 0.8f), (int)(deviceRes.height * 0.8f), true);
            }
            else if(level == QualityLevel.Medium) Screen.SetResolution((int)(deviceRes.width * 0.9f), (int)(deviceRes.height * 0.9f), true);
            else
            {
                // High on screens 1280 wide or less keeps the native size.
                Screen.SetResolution((int)(deviceRes.width), (int)(deviceRes.height), true);
            }
        }
    }

    ///
    /// SHADOWS
    ///
    public bool Shadows
    {
        get { return settings.quality.shadows; }
        // Only stores the value; no engine shadow setting is changed here.
        set { settings.quality.shadows = value; Save(); }
    }

    public bool AntiAliasing
    {
        get { return settings.quality.antiAliasing; }
        set 
        { 
            settings.quality.antiAliasing = value;
            Save();
            if(value)
            {
                // 2 requests 2x MSAA and 0 disables it. The value is saved before it is applied.
                QualitySettings.antiAliasing = 2;
            }
            else
            {
                QualitySettings.antiAliasing = 0;
            }
        }
    }

    public QualityLevel ResolutionLevel
    {
        get { return settings.quality.resolutionLevel; }
        set
        {
            settings.quality.resolutionLevel = value;
            Save();
            // Saves the level and rescales the screen immediately.
            SetResolution(settings.quality.resolutionLevel);
        }
    }

    private DeviceResolution GetDefaultResolution()
    {
        return settings.defaultDeviceResolution;
    }

    public QualityLevel QualityLevel
    {
        get { return settings.quality.qualityLevel; }
        set
        {
            settings.quality.qualityLevel = value;
            Save();
            // The enum's integer value is used as the index into the project's quality levels, so
            // the enum's order must match that list.
            QualitySettings.SetQualityLevel((int)value);
        }
    }

    ///
    /// SOUND
    ///
    public float SoundVolume
    {
        get { return settings.soundVolume; }
        set
        {
            settings.soundVolume = value;
            // Volume is pushed to the sound loader before the settings are saved.
            Singleton<GameManager>.Instance.SoundLoader.SetSoundVolume(settings.soundVolume);
            Save();
        }
    }

    ///
    /// MIRROR
    ///
    public bool Mirror
    {
        get { return settings.mirror; }
        // Mirror, Notification and Metric only store their values; anything that uses them reads
        // them elsewhere.
        set { settings.mirror = value; Save(); }
    }

    ///
    /// NOTIFICATION
    ///
    public bool Notification
    {
        get { return settings.notification; }
        set { settings.notification = value; Save(); }
    }

    ///
    /// METRIC
    ///
    public Metrics Metric
    {
        get { return settings.metric; }
        set { settings.metric = value; Save(); }
    }
}
