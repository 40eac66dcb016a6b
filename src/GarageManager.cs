/*
 * Runs the garage scene. It spawns the selected car from Resources, applies its upgrades, and
 * matches glow, reflection and shaders to the quality setting. It also plays the buy intro, in
 * which the door rises and the car rolls in with engine sounds. ChangeCar must run before BuyCar,
 * ReturnToGarage or RefreshCar, because only ChangeCar sets currentCarScript. BuyCar sets flags
 * that Update acts on each frame until the car reaches endPosition and onCarWasBuyed fires;
 * ReturnToGarage undoes the intro setup.
 */
using UnityEngine;
using System.Collections;
using MKGlowSystem;

public class GarageManager : Singleton<GarageManager>
{
    private CarSettings currentCarScript;

    public Transform carsParent;
    public delegate void CarWasChanged();
    public event CarWasChanged onCarWasChanged;
    public delegate void CarWasBuyed();
    /// <summary>
    /// Static, so handlers stay attached across instances until removed; Update fires it when the
    /// intro car arrives.
    /// </summary>
    public static event CarWasBuyed onCarWasBuyed;
    GameStatusTracker gameStatus;
    SoundLoaderManager soundLoader;
    CarEngine engineWithUpgrades;

    public Transform cameraTransform;
    public Transform doorTransform;

    public Transform startPosition;
    public Transform endPosition;

    public AudioClip startEngine;
    public AudioClip loopEngine;
    SpecialSounds engineStartSound;
    SpecialSounds engineLowLoopSound;
    bool goToGarage, doorIsOpening, canEngineLoopSound;
    /// <summary>
    /// Units per second for both the door rise and the car's roll-in, and the base of the wheel
    /// spin rate.
    /// </summary>
    float moveSpeedAtStart = 1f;

    public Material[] changeMaterialShader;
    public Material[] changeGlassMaterialShader;

    /// <summary>
    /// Fetched from GameManager.Instance on first use and cached; SoundLoader follows the same
    /// pattern.
    /// </summary>
    public GameStatusTracker GameStatus
    {
        get
        {
            if (gameStatus == null)
            {
                gameStatus = GameManager.Instance.GameStatus;
            }
            return gameStatus;
        }
    }

    public SoundLoaderManager SoundLoader
    {
        get
        {

            if (soundLoader == null)
            {
                soundLoader = GameManager.Instance.SoundLoader;
            }
            return soundLoader;
        }

    }

    public void TriggerCarWasChanged()
    {
        if (onCarWasChanged != null)
        {
            onCarWasChanged();
        }
    }

    public static void TriggerCarWasBuyed()
    {
        if (onCarWasBuyed != null)
        {
            onCarWasBuyed();
        }
    }

    /// <summary>
    /// Creates the start and loop engine sounds on this object and stops them at once, so BuyCar
    /// and Update find them ready and silent.
    /// </summary>
    void Start()
    {
        ChangeShaders();
        engineLowLoopSound = new SpecialSounds(loopEngine, null);
        SoundLoader.AddSpecialSound(engineLowLoopSound, this.gameObject, true);
        engineLowLoopSound.StopSound();

        engineStartSound = new SpecialSounds(startEngine, null);
        SoundLoader.AddSpecialSound(engineStartSound, this.gameObject, true);
        engineStartSound.StopSound();

        // Glow on the garage camera and the reflection on the object named drag are on only at
        // High quality; if drag is missing, Find returns null and the GetComponent call throws.
        if (GameManager.Instance.SettingsManager.QualityLevel != QualityLevel.High)
        {
            this.cameraTransform.GetComponent<MKGlow>().enabled = false;
            GameObject.Find("drag").GetComponent<PlanarRealtimeReflection>().enabled = false;
        }
        else
        {
            this.cameraTransform.GetComponent<MKGlow>().enabled = true;
            GameObject.Find("drag").GetComponent<PlanarRealtimeReflection>().enabled = true;
        }
    }

    /// <summary>
    /// Assigns shaders on the Material objects themselves, so every renderer sharing them changes:
    /// mobile diffuse below High, bumped specular at High, and glass always transparent diffuse.
    /// </summary>
    void ChangeShaders()
    {
        if (changeMaterialShader.Length > 0)
        {
            for (int i = 0; i < changeMaterialShader.Length; i++)
            {
                if (GameManager.Instance.SettingsManager.QualityLevel != QualityLevel.High)
                {
                    changeMaterialShader[i].shader = Shader.Find("Mobile/Diffuse");
                }
                else
                {
                    changeMaterialShader[i].shader = Shader.Find("Legacy Shaders/Bumped Specular");
                }
            }
        }

        if (changeGlassMaterialShader.Length > 0)
        {
            for (int i = 0; i < changeGlassMaterialShader.Length; i++)
            {
                changeGlassMaterialShader[i].shader = Shader.Find("Legacy Shaders/Transparent/Diffuse");
            }
        }
    }

    void Update()
    {
        if (doorIsOpening)
        {
            // Raises the door's local y toward 4.1 and stops within 0.1; from the 0 set by BuyCar
            // that is 4.0 units, about 4 seconds at speed 1.
            doorTransform.localPosition = Vector3.MoveTowards(doorTransform.transform.localPosition, new Vector3(doorTransform.transform.localPosition.x, 4.1f, doorTransform.transform.localPosition.z), Time.deltaTime * moveSpeedAtStart);
            if (Vector3.Distance(new Vector3(doorTransform.transform.localPosition.x, 4.1f, doorTransform.transform.localPosition.z), doorTransform.transform.localPosition) < 0.1f)
            {
                doorIsOpening = false;
            }
        }

        if (goToGarage)
        {
            // Until AllowLoopSound sets the flag after one second, the loop is kept stopped. After
            // that, each frame moves the start volume toward 0 and the loop volume toward 0.7 by
            // the fraction deltaTime*2.5. At 60 fps that fraction is about 0.042, so a start
            // volume of 1 becomes about 0.958.
            if (canEngineLoopSound)
            {
                if (engineStartSound.GetVolume() > 0)
                {
                    engineStartSound.SetVolume(Mathf.Lerp(engineStartSound.GetVolume(), 0f, Time.deltaTime * 2.5f));
                }

                if (!engineLowLoopSound.IsPlaying())
                {
                    // Started at volume 0 so the loop fades in instead of cutting in at full
                    // level.
                    engineLowLoopSound.PlaySound();
                    engineLowLoopSound.SetVolume(0);
                }

                engineLowLoopSound.SetVolume(Mathf.Lerp(engineLowLoopSound.GetVolume(), 0.7f, Time.deltaTime * 2.5f));
            }
            else
            {
                engineLowLoopSound.StopSound();
            }

            // Moves the car in world space toward endPosition; within 0.1 the intro ends and
            // onCarWasBuyed fires, once per BuyCar.
            currentCarScript.transform.position = Vector3.MoveTowards(currentCarScript.transform.position, endPosition.position, Time.deltaTime * moveSpeedAtStart);
            UpdateWheelsForGarageEnter();
            if (Vector3.Distance(endPosition.position, currentCarScript.transform.position) < 0.1f)
            {
                goToGarage = false;
                TriggerCarWasBuyed();
            }
        }
    }

    /// <summary>
    /// Spins every axis's wheels about local x at moveSpeedAtStart*3 radians per second, converted
    /// to degrees: about 171.9 degrees per second at speed 1.
    /// </summary>
    void UpdateWheelsForGarageEnter()
    {
        for (int i = 0; i < currentCarScript.axis.Length; i++)
        {
            currentCarScript.axis[i].left.transform.Rotate(moveSpeedAtStart * 3 * Time.deltaTime * Mathf.Rad2Deg, 0, 0, Space.Self);
            currentCarScript.axis[i].right.transform.Rotate(moveSpeedAtStart * 3 * Time.deltaTime * Mathf.Rad2Deg, 0, 0, Space.Self);
        }
    }

    /// <summary>
    /// Rebuilds the car only when carName differs from MenuSelectedCar; otherwise the earlier car
    /// is reused. Upgrades are reapplied and onCarWasChanged fires on every call.
    /// </summary>
    public CarSettings ChangeCar(int tier, string carName)
    {
        if (GameStatus.MenuSelectedCar != carName)
        {
            GameStatus.MenuSelectedCar = carName;
            ClearCars();
            // The path is built from tier and name, e.g. tier 2 and car X give Cars/Tier2/X;
            // SetParent with false keeps the prefab's local transform under carsParent.
            GameObject carObj = Instantiate(Resources.Load("Cars/Tier" + tier + "/" + carName)) as GameObject;
            carObj.transform.SetParent(carsParent, false);
            currentCarScript = carObj.GetComponent<CarSettings>();
            currentCarScript.lensFlares.SetActive(false);
        }
        currentCarScript.SetCarForGarage(GameStatus.GetMyCarVisualUpgrade(carName));
        // A fresh CarEngine from the base properties each call, so upgrades are not stacked on an
        // earlier call's values.
        engineWithUpgrades = new CarEngine(currentCarScript.carProperties);
        engineWithUpgrades.ApplyUpgrades(GameStatus.GetMyCarUpgrades(carName, false), GameStatus.GetTuningValues);
        TriggerCarWasChanged();
        return currentCarScript;
    }

    /// <summary>
    /// Lowers the door, turns off the garage camera, moves the car to startPosition and starts the
    /// intro animator; the flags set at the end hand the rest to Update.
    /// </summary>
    public void BuyCar()
    {
        doorTransform.localPosition = new Vector3(doorTransform.localPosition.x, 0, doorTransform.localPosition.z);
        cameraTransform.GetComponent<Camera>().enabled = false;
        // Zeroes the -20 degree yaw that ReturnToGarage gives the front wheels and their brakes.
        currentCarScript.axis[0].left.localEulerAngles = new Vector3(0, 0, 0);
        currentCarScript.axis[0].right.localEulerAngles = new Vector3(0, 0, 0);

        currentCarScript.frontDiskBrakes[0].transform.localEulerAngles = new Vector3(currentCarScript.frontDiskBrakes[0].transform.localEulerAngles.x, 0, currentCarScript.frontDiskBrakes[0].transform.localEulerAngles.z);
        currentCarScript.frontDiskBrakes[1].transform.localEulerAngles = new Vector3(currentCarScript.frontDiskBrakes[1].transform.localEulerAngles.x, 0, currentCarScript.frontDiskBrakes[1].transform.localEulerAngles.z);

        currentCarScript.transform.SetParent(startPosition, false);
        currentCarScript.transform.localPosition = Vector3.zero;
        currentCarScript.transform.localEulerAngles = Vector3.zero;

        currentCarScript.cameraIntroAnimator.gameObject.SetActive(true);
        currentCarScript.cameraIntroAnimator.SetTrigger("BuyCar");

        if (GameManager.Instance.SettingsManager.QualityLevel != QualityLevel.High)
        {
            // The animator's first child must carry an MKGlow component; it follows the same
            // High-only rule as the garage camera.
            currentCarScript.cameraIntroAnimator.transform.GetChild(0).GetComponent<MKGlow>().enabled = false;
        }
        else
        {
            currentCarScript.cameraIntroAnimator.transform.GetChild(0).GetComponent<MKGlow>().enabled = true;
        }

        currentCarScript.exteriorDriver.SetActive(true);
        doorIsOpening = true;
        goToGarage = true;
        // Plays only if not already playing, so a repeated BuyCar does not restart the sound.
        if (!engineStartSound.IsPlaying())
        {
            engineStartSound.PlaySound();
            engineStartSound.SetVolume(1f);
        }
        StartCoroutine(AllowLoopSound());
    }

    IEnumerator AllowLoopSound()
    {
        yield return new WaitForSeconds(1f);
        canEngineLoopSound = true;
    }

    public void ReturnToGarage()
    {
        // Reverses BuyCar: restores the -20 degree yaw, hides the driver, and puts the car back at
        // the origin under carsParent with the garage camera on.
        this.currentCarScript.cameraIntroAnimator.gameObject.SetActive(false);
        this.currentCarScript.axis[0].left.localEulerAngles = new Vector3(0, -20, 0);
        this.currentCarScript.axis[0].right.localEulerAngles = new Vector3(0, -20, 0);

        this.currentCarScript.frontDiskBrakes[0].transform.localEulerAngles = new Vector3(currentCarScript.frontDiskBrakes[0].transform.localEulerAngles.x, -20, currentCarScript.frontDiskBrakes[0].transform.localEulerAngles.z);
        this.currentCarScript.frontDiskBrakes[1].transform.localEulerAngles = new Vector3(currentCarScript.frontDiskBrakes[1].transform.localEulerAngles.x, -20, currentCarScript.frontDiskBrakes[1].transform.localEulerAngles.z);

        this.currentCarScript.exteriorDriver.SetActive(false);
        this.currentCarScript.transform.SetParent(carsParent, false);
        this.currentCarScript.transform.localPosition = Vector3.zero;
        this.currentCarScript.transform.localEulerAngles = Vector3.zero;
        this.cameraTransform.GetComponent<Camera>().enabled = true;
        engineLowLoopSound.StopSound();
        engineStartSound.StopSound();
        // Clears every intro flag so Update stops moving the car and the door, and stops a
        // pending AllowLoopSound from setting the loop flag again after this.
        StopAllCoroutines();
        goToGarage = doorIsOpening = canEngineLoopSound = false;
    }

    /// <summary>
    /// Reapplies glow, reflection and shaders so that a quality change made after Start takes
    /// effect.
    /// </summary>
    public void RefreshCar()
    {
        currentCarScript.Refresh();
        if (GameManager.Instance.SettingsManager.QualityLevel != QualityLevel.High)
        {
            this.cameraTransform.GetComponent<MKGlow>().enabled = false;
            GameObject.Find("drag").GetComponent<PlanarRealtimeReflection>().enabled = false;
        }
        else
        {
            this.cameraTransform.GetComponent<MKGlow>().enabled = true;
            GameObject.Find("drag").GetComponent<PlanarRealtimeReflection>().enabled = true;
        }
        ChangeShaders();
    }

    public CarSettings GetCarSettings()
    {
        return currentCarScript;
    }

    /// <summary>
    /// The engine built by the latest ChangeCar; null before the first call.
    /// </summary>
    public CarEngine GetCarEngine()
    {
        return this.engineWithUpgrades;
    }

    /// <summary>
    /// Destroy is deferred to the end of the frame, so childCount stays fixed during the loop and
    /// every child is destroyed; ChangeCar's new car is added only afterwards.
    /// </summary>
    public void ClearCars()
    {
        for (int i = 0; i < carsParent.childCount; i++)
        {
            Destroy(carsParent.GetChild(i).gameObject);
        }
    }
}
