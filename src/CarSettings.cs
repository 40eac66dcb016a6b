/*
 * Holds a car prefab's scene references and physical data, and prepares its look for the garage,
 * the race or a screenshot. SetCarForGarage and SetCarForGame both pick the body shader by quality
 * level, load a cubemap named after the active scene, then apply a stored UpgradeVisual. The
 * garage path also hides driving effects and steers the front wheels. Each wheel transform holds
 * its rim as child 0, and carVisual.rimsRenderer is rebuilt from those children, so rim swapping
 * and recoloring depend on that layout. The getters pass CarProperties values to the physics code.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using UnityEngine.SceneManagement;

[ExecuteInEditMode]
public class CarSettings : MonoBehaviour {

	[Range(0,180)]
	public float fov;
	public CarProperties carProperties;
	/// <summary>
	/// Wheel pairs; the garage pose treats index 0 as the front axle, and each side holds its rim
	/// as child 0.
	/// </summary>
	public Axis[] axis;
	/// <summary>
	/// The garage pose reads entries 0 and 1, so at least two are required.
	/// </summary>
	public GameObject[] frontDiskBrakes;

	public GameObject interior;
	public Transform driverPosition;
    public GameObject exterior;
	public Transform interiorCameraHolder;
	public Transform mirrorCameraHolder;
	public Transform ReflectionCameraHolder;
    public CameraPosition cameraPosition;
    public WheelPositionsForDriver wheelPositionsForDriver;
	public Animator steeringWheelController;
	public Transform steeringWheelObject;
	public Transform RPMNeedle;
	public Transform SpeedNeedle;
	public TextMesh digitalSpeedText;
	public TextMesh digitalGearText;

    public GameObject exteriorDriver;

    public Transform nitroParticleHolder;
	public Transform dustParticleHolder;
	public Transform nitroLightsParticleHolder;

	public Visual carVisual;
	public GarageCameraPositions garageCameraPositions;
	public Animator cameraIntroAnimator;
	public GameObject carLights;

    public GameObject projectorLeftLight;
    public GameObject projectorRightLight;

    public GameObject lensFlares;

    public Animator spoiler;

    public void SetCarForPrintScreen()
    {
        cameraIntroAnimator.gameObject.SetActive(false);
        exteriorDriver.SetActive(false);
        carLights.SetActive(false);
        dustParticleHolder.gameObject.SetActive(false);
        nitroParticleHolder.gameObject.SetActive(false);
        nitroLightsParticleHolder.gameObject.SetActive(false);

        interior.SetActive(false);
        GameObject.Find("Others").gameObject.SetActive(false);
        // Shader and cubemap are fixed here whatever the quality level or scene, unlike
        // ChangeShader.
        carVisual.bodyRenderer.material.shader = Shader.Find("Custom/Car Paint Opaque (EVLPPY)");
        carVisual.bodyRenderer.material.SetTexture("_ReflectionMap", Resources.Load<Cubemap>("CubeMaps/Garage"));
        lensFlares.SetActive(false);

        // Reflection falls as paint gets lighter: white (average 1) gives 0.5 - 0.25 = 0.25, black
        // gives 0.5.
        Color c = carVisual.bodyRenderer.material.GetColor("_Color");
        float colorAvg = (c.r + c.g + c.b) / 3;
        float strength = 0.5f - colorAvg * 0.25f;
        carVisual.bodyRenderer.material.SetFloat("_ReflectionStrength", strength);
    }

    public void SetCarForGarage(UpgradeVisual upgradeVisual) {
		cameraIntroAnimator.gameObject.SetActive(false);
		exteriorDriver.SetActive(false);
		dustParticleHolder.gameObject.SetActive(false);
		nitroParticleHolder.gameObject.SetActive(false);
		nitroLightsParticleHolder.gameObject.SetActive(false);
		// Yaws both front wheels to -20 degrees so the car looks steered; the brake discs get the
		// same yaw but keep their current x and z angles.
		axis[0].left.localEulerAngles = new Vector3(0, -20, 0);
		axis[0].right.localEulerAngles = new Vector3(0, -20, 0);
		frontDiskBrakes[0].transform.localEulerAngles = new Vector3(frontDiskBrakes[0].transform.localEulerAngles.x, -20, frontDiskBrakes[0].transform.localEulerAngles.z);
		frontDiskBrakes[1].transform.localEulerAngles = new Vector3(frontDiskBrakes[1].transform.localEulerAngles.x, -20, frontDiskBrakes[1].transform.localEulerAngles.z);
		interior.SetActive(false);
		carLights.SetActive(false);
        ChangeShader();
        SetCarVisual(upgradeVisual);
	}

    public void SetCarForGame(UpgradeVisual upgradeVisual)
    {
        ChangeShader();
        SetCarVisual(upgradeVisual);
    }

    private void ChangeReflectionStrength()
    {
        if (Singleton<GameManager>.Instance.SettingsManager.QualityLevel == QualityLevel.Low)
        {
            Color c = carVisual.bodyRenderer.material.GetColor("_Color");
            float colorAvg = (c.r + c.g + c.b) / 3;
            float strength = 0.5019608f - colorAvg * 0.30588236f;
            carVisual.bodyRenderer.material.SetColor("_ReflectColor", new Color(strength, strength, strength, 1f));
        } else
        {
            Color c = carVisual.bodyRenderer.material.GetColor("_Color");
            float colorAvg = (c.r + c.g + c.b) / 3;
            float strength = 0.5f - colorAvg * 0.25f;
            carVisual.bodyRenderer.material.SetFloat("_ReflectionStrength", strength);
        }
    }

    /// <summary>
    /// Reloads the visual upgrade saved under this GameObject's name and reapplies the whole garage
    /// setup.
    /// </summary>
    public void Refresh() {
		SetCarForGarage(Singleton<GameManager>.Instance.GameStatus.GetMyCarVisualUpgrade(gameObject.name));
	}

    public void SetRims(string rimName, bool newRims)
    {
        // Loaded once and cloned for every wheel; if no prefab has this name under Resources/Rims
        // the load gives null and Instantiate fails.
        GameObject rimsPrefab = Resources.Load("Rims/" + rimName) as GameObject;
        for (int i = 0; i < axis.Length; i++)
        {
			// DestroyImmediate removes the old rim at once, so the new clone is child 0 right
			// away; a deferred Destroy would leave the old rim as child 0 until frame end, and
			// UpdateRimsRenderer would pick it up.
			DestroyImmediate(axis[i].left.GetChild(0).gameObject);
            GameObject rims = Instantiate(rimsPrefab);
			rims.transform.SetParent(axis[i].left, false);
			rims.name = rimName;

			DestroyImmediate(axis[i].right.GetChild(0).gameObject);
            rims = Instantiate(rimsPrefab);
			rims.transform.SetParent(axis[i].right, false);
			rims.name = rimName;
        }

        // newRims decides whether rimsRenderer is rebuilt from the newly parented rims.
        if (newRims)
        {
			UpdateRimsRenderer();
		}
    }

	/// <summary>
	/// Left rim of axle i goes to slot 2i and the right to 2i+1: with two axles counter+i yields
	/// 0,1 then 2,3. The array needs two slots per axle.
	/// </summary>
	public void UpdateRimsRenderer()
	{
		int counter = 0;
		for (int i = 0; i < axis.Length; i++)
		{
			carVisual.rimsRenderer[counter + i] = axis[i].left.GetChild(0).GetComponent<RimsProperties>().rimRenderer;
			counter++;
			carVisual.rimsRenderer[counter + i] = axis[i].right.GetChild(0).GetComponent<RimsProperties>().rimRenderer;
		}
	}

	private void ChangeShader()
    {
        if(Singleton<GameManager>.Instance.SettingsManager.QualityLevel == QualityLevel.Low)
        {
            carVisual.bodyRenderer.material.shader = Shader.Find("Custom/Reflective Specular");
        } else
        {
            carVisual.bodyRenderer.material.shader = Shader.Find("Custom/Car Paint Opaque (EVLPPY)");
        }
        // Each scene needs a cubemap of the same name under Resources/CubeMaps; body and windows
        // share it.
        carVisual.bodyRenderer.material.SetTexture("_ReflectionMap", Resources.Load<Cubemap>("CubeMaps/" + SceneManager.GetActiveScene().name));
        carVisual.windowsRenderer.material.SetTexture("_ReflectionMap", Resources.Load<Cubemap>("CubeMaps/"+SceneManager.GetActiveScene().name));
    }

    /// <summary>
    /// Rim renderers are refreshed first; then, if an upgrade is given, rims are swapped and body,
    /// clip and rim colors copied. A null upgrade keeps the prefab's own look.
    /// </summary>
    private void SetCarVisual(UpgradeVisual upgradeVisual)
    {
		UpdateRimsRenderer();
		if (upgradeVisual != null)
        {
			SetRims(upgradeVisual.rimsSelected, true);

			carVisual.bodyRenderer.material.SetColor("_Color", new Color(upgradeVisual.bodyColor.r, upgradeVisual.bodyColor.g, upgradeVisual.bodyColor.b, upgradeVisual.bodyColor.a));
			// rimsRenderer is read with the same index, so it must be at least as long as
			// clipsRenderer.
			for (int i = 0; i < carVisual.clipsRenderer.Length; i++)
			{
				carVisual.clipsRenderer[i].material.SetColor("_Color", new Color(upgradeVisual.clipsColor.r, upgradeVisual.clipsColor.g, upgradeVisual.clipsColor.b, upgradeVisual.clipsColor.a));
				carVisual.rimsRenderer[i].material.SetColor("_Color", new Color(upgradeVisual.rimsColor.r, upgradeVisual.rimsColor.g, upgradeVisual.rimsColor.b, upgradeVisual.rimsColor.a));
			}
		}
	}

    public void SetColorOnBot()
    {
        Color c = new Color(UnityEngine.Random.Range(0f, 1f), UnityEngine.Random.Range(0f, 1f), UnityEngine.Random.Range(0f, 1f), 1);
        carVisual.bodyRenderer.material.SetColor("_Color", c);
    }

    internal float GetTorque()
    {
        return carProperties.maxTorque;
    }

    internal float GetMass()
    {
        return carProperties.mass;
    }

    public float GetGrip()
    {
        return carProperties.frictionCoef;
    }

    public float GetGearboxShiftTime()
    {
        return carProperties.gearbox.shiftTime;
    }

	/// <summary>
	/// Reports an automatic gearbox for every car.
	/// </summary>
	public string GetGearboxType()
	{
		return "automatic";
	}
}
