/*
 * Runs a drag car in the scene on top of a CarEngine. InitializeCar builds the engine from
 * CarSettings and upgrades, DriveTo rolls the car to a start point, and StartDriving hands control
 * to the engine. FixedUpdate then advances the engine and distance while Update draws the result:
 * wheel spin, pitch from acceleration, a yaw wobble while skidding, and nitro and dust particles.
 * Nitro has a per-car time budget counted down in Update, and a static event tells listeners when
 * nitro stops.
 */
using UnityEngine;
using System.Collections.Generic;

public class GenericCar : MonoBehaviour {
    public delegate void StopNitro();
    public static event StopNitro onStopNitro;
    /// <summary>
    /// Raises the static nitro-stop event if any listener is subscribed; the event is shared by
    /// every car.
    /// </summary>
    public void TriggerStopNitroEvent()
    {
        if(onStopNitro != null)
        {
            onStopNitro();
        }
    }

	public CarEngine carEngine;
	protected bool driving;
	public float accelerationPercent;
	protected bool accelerating;

	Transform target;
	bool goToStart;
	float distance;

	/// <summary>
	/// Skid yaw amplitude in degrees; InitializeCar replaces it with a random value between 4 and 7
	/// and a random sign.
	/// </summary>
	float maxSkidRotation = 7f;
	float minSkidRotation = 4f;
	float rotationForceInterior = 15f;
	float rotationForceExterior = 15f;
	protected float currentRotation;

	Transform carBody;
	Axis[] axis;

	protected GameObject interior;
	protected GameObject exterior;
	Transform exteriorWithWheels;
	int direction;

	bool useNitro;
	float maxAccelerationZRotation = 0.6f;
	float suspensionSpeed = 10f;
	private float oldZ;
	private float nitroTime;
	Transform nitroParticleHolder;
	Transform nitroLightsParticleHolder;
	Transform dustParticleHolder;
	bool dustParticleActive;
    internal float moveSpeedAtStart = 1f;

    public virtual void InitializeCar(CarSettings settings, List<UpgradeMechanic> carUpgrade, FineTuning fineTuning, UpgradeVisual upgradeVisual) {
		settings.SetCarForGame(upgradeVisual);
		maxSkidRotation = Random.Range (minSkidRotation, maxSkidRotation);
		// Integer Random.Range excludes 2, so this yields -1 or 1.
		direction = Random.Range(0, 2) * 2 - 1;
		maxSkidRotation = maxSkidRotation * direction;
		interior = settings.interior;
		exterior = settings.exterior;
        carEngine = new CarEngine(settings.carProperties);

        carEngine.ApplyUpgrades(carUpgrade, fineTuning);
        nitroTime = carEngine.NitroTime;
		carBody = transform;
		axis = settings.axis;
		// Must follow the randomising above and the axis assignment, since it divides the
		// amplitude and flags axles.
		SetTraction(carEngine.Traction);
		// DoSkid yaws this parent and SetInteriorCamera hides it.
		exteriorWithWheels = exterior.transform.parent;
		nitroParticleHolder = settings.nitroParticleHolder;
		dustParticleHolder = settings.dustParticleHolder;
		nitroLightsParticleHolder = settings.nitroLightsParticleHolder;
        moveSpeedAtStart = Random.Range(0.8f, 1.5f);
    }

	/// <summary>
	/// Front traction divides the skid amplitude by 4 and full traction by 6, so 6 degrees becomes
	/// 1.5 or 1; rear traction keeps it. Axis 0 is front and 1 is rear.
	/// </summary>
	void SetTraction(TractionType traction)
	{
		switch (traction)
		{
		case TractionType.Front:
			axis[0].hasTraction = true;
			if (exterior.activeSelf) {
				maxSkidRotation /= 4;
			}else{
				maxSkidRotation /= 4;
			}
			break;
		case TractionType.Rear:
			axis[1].hasTraction = true;
			break;
		case TractionType.Full:
			if (exterior.activeSelf) {
				maxSkidRotation /= 6;
			}else{
				maxSkidRotation /= 6;
			}
			axis[0].hasTraction = true;
			axis[1].hasTraction = true;
			break;
		}
	}

	public virtual void SetInteriorCamera(bool state)
	{
		interior.SetActive (state);
		exteriorWithWheels.gameObject.SetActive (!state);
	}

	public virtual void StartDriving(float acc)
	{
		driving = true;
		// -1 means use the accelerationPercent field set on this component.
		if (acc == -1) {
			carEngine.AccelerationPercent = accelerationPercent;
		} else {
			carEngine.AccelerationPercent = acc;
		}
		carEngine.SetIdleRPM (carEngine.OptimumGearShift [0]);
	}

	public void StopDriving()
	{
		driving = false;
	}

	public void DriveTo(Transform target)
	{
		this.target = target;
		goToStart = true;
	}

	/// <summary>
	/// Teleports to the target and brakes whether or not the roll-in finished, cancels any roll-in,
	/// then starts the engine.
	/// </summary>
	public void SetStartPosition(Transform target)
	{
		if (goToStart) 
		{
			transform.position = target.position;
			carEngine.Brake ();
			goToStart = false;
		}
		else 
		{
			transform.position = target.position;
			carEngine.Brake ();
		}
		carEngine.StartEngine ();
	}

    private float startMoveSpeed;
	public virtual void Update () {
		if (goToStart) 
		{
            // startMoveSpeed starts at 0 and eases toward moveSpeedAtStart (0.8 to 1.5), so the
            // roll-in speeds up gently.
            startMoveSpeed = Mathf.Lerp(startMoveSpeed, moveSpeedAtStart, Time.deltaTime);
			transform.position = Vector3.MoveTowards (transform.position, target.position, Time.deltaTime * (startMoveSpeed));
			UpdateWheelsForStart ();
			if (Vector3.Distance(target.position, transform.position) < 0.1f) 
			{
				goToStart = false;
				carEngine.Brake ();
			}
		}

		if (driving) 
		{
			if (useNitro) 
			{ 
				nitroTime -= Time.deltaTime;
				if (nitroTime < 0) 
				{
					StopNitroEffect ();
				}
			}

            UpdateBody ();
			DoSkid ();

			// Dust appears only for skids while GearNumber is below 2.
			if(carEngine.IsSkidding && carEngine.GearNumber < 2)
			{
				if (!dustParticleActive) 
				{
					dustParticleActive = true;
					DustParticle (dustParticleActive);
				}
			}
			else
			{
				if (dustParticleActive) 
				{
					dustParticleActive = false;
					// Ending a skid reparents the dust holder to the car root's parent instead of
					// turning it off, so it stays in the world as the car moves on.
					dustParticleHolder.SetParent(transform.root.parent);
				}
			}
		} 
		else
		{
			carEngine.Idle ();
		}

		UpdateVisuals ();
	}

	void FixedUpdate()
	{
		if (driving) 
		{
			carEngine.Move(Time.fixedDeltaTime);
			// Distance grows only while driving, at the physics step; the Distance setter allows
			// resetting it.
			distance += carEngine.Velocity * Time.fixedDeltaTime;
		}
	}

	public float NitroTime {
		get {
			return nitroTime;
		}
	}

	public float Distance {
		get {
			return distance;
		}
		set {
			distance = value;
		}
	}

	public virtual void UseNitro()
	{
		useNitro = true;
		NitroParticle (useNitro);
		carEngine.UseNitro();
	}

	public virtual void StopNitroEffect()
	{
		useNitro = false;
		NitroParticle (useNitro);
		carEngine.StopNitro();
	}

    public float VelocityKMH
    {
        get
        {
            return carEngine.VelocityKmh;
        }
    }

	void UpdateVisuals()
	{
		// Moves the car along its local z by engine velocity; wheel rates are scaled by frame time
		// and turned from radians into degrees.
		carBody.transform.Translate (0, 0, carEngine.Velocity * Time.deltaTime);
		for (int i = 0; i < axis.Length; i++) 
		{
			if (axis [i].hasTraction) 
			{
				axis [i].left.transform.Rotate (carEngine.GetTractionWheelRPM() * Time.deltaTime * Mathf.Rad2Deg, 0, 0, Space.Self);
				axis [i].right.transform.Rotate (carEngine.GetTractionWheelRPM() * Time.deltaTime * Mathf.Rad2Deg, 0, 0, Space.Self);
			} else 
			{
				axis [i].left.transform.Rotate (carEngine.GetNonTractionWheelRPM() * Time.deltaTime * Mathf.Rad2Deg, 0, 0, Space.Self);
				axis [i].right.transform.Rotate (carEngine.GetNonTractionWheelRPM() * Time.deltaTime * Mathf.Rad2Deg, 0, 0, Space.Self);
			}
		}
    }

    internal void UpdateWheelsForStart()
    {
        for (int i = 0; i < axis.Length; i++)
        {
            axis[i].left.transform.Rotate(startMoveSpeed * 3 * Time.deltaTime * Mathf.Rad2Deg, 0, 0, Space.Self);
            axis[i].right.transform.Rotate(startMoveSpeed * 3 * Time.deltaTime * Mathf.Rad2Deg, 0, 0, Space.Self);
        }
    }

    void UpdateBody ()
	{
		// Skipped when frame time is zero, since the next line divides by it.
		if (Time.deltaTime == 0)
        {
            return;
        }
		// Pitch is acceleration per second divided by 5, clamped to ±0.6 and smoothed by 10·dt;
		// for example, 0.02 over a 0.02 s frame gives 0.2. The interior pitches five times as
		// much.
		float z = (carEngine.Acceleration / Time.deltaTime) / 5;
		if (z > maxAccelerationZRotation) {
			z = maxAccelerationZRotation;
		}
		if (z < -maxAccelerationZRotation) {
			z = -maxAccelerationZRotation;
		}
		z = Mathf.Lerp (oldZ, z, suspensionSpeed * Time.deltaTime);
		exterior.transform.localEulerAngles = new Vector3 (-z, exterior.transform.localEulerAngles.y, exterior.transform.localEulerAngles.z);
		interior.transform.localEulerAngles = new Vector3 (-z * 5, exterior.transform.localEulerAngles.y, exterior.transform.localEulerAngles.z);
		oldZ = z;
	}

	void DoSkid ()
	{
		float rotationForce;
		if (exterior.activeSelf) {
			rotationForce = rotationForceExterior;
		} else {
			// From inside, a third of the force (5) makes the wobble gentler.
			rotationForce = rotationForceInterior / 3;
		}

		if (carEngine.IsSkidding) 
		{
			currentRotation = Mathf.Lerp (currentRotation, maxSkidRotation, rotationForce * Time.deltaTime);
			// At the peak the target flips sign and shrinks to 50–70% outside or 60–70% inside, so
			// the sway dies down; for example, 6 becomes about -3.6.
			if (Mathf.Abs (currentRotation - maxSkidRotation) < 0.1) 
			{
				if (exterior.activeSelf) {
					maxSkidRotation *= -Random.Range (0.7f, 0.5f);
				} else {
					maxSkidRotation *= -Random.Range (0.7f, 0.6f);
				}
			}
		}else
		{
			currentRotation = Mathf.Lerp (currentRotation, 0f, rotationForce * Time.deltaTime);
		}

		exteriorWithWheels.localEulerAngles = new Vector3 (exteriorWithWheels.localEulerAngles.x, currentRotation, exteriorWithWheels.localEulerAngles.z);
	}

	/// <summary>
	/// Toggles every child of both nitro holders; a missing or empty holder is skipped.
	/// </summary>
	public virtual void NitroParticle(bool val)
	{
		if (nitroParticleHolder != null && nitroParticleHolder.childCount > 0) 
		{
			for (int i = 0; i < nitroParticleHolder.childCount; i++) 
			{
				nitroParticleHolder.GetChild (i).gameObject.SetActive (val);
			}
		}

		if (nitroLightsParticleHolder != null && nitroLightsParticleHolder.childCount > 0) 
		{
			for (int i = 0; i < nitroLightsParticleHolder.childCount; i++) 
			{
				nitroLightsParticleHolder.GetChild (i).gameObject.SetActive (val);
			}
		}
	}

	public virtual void DustParticle(bool val)
	{
		if (dustParticleHolder != null && dustParticleHolder.childCount > 0) 
		{
			for (int i = 0; i < dustParticleHolder.childCount; i++) 
			{
				dustParticleHolder.GetChild (i).gameObject.SetActive (val);
			}
		}
	}

	/// <summary>
	/// Like NitroParticle, but leaves the nitro lights alone.
	/// </summary>
	public virtual void ExhaustNitroAtStart(bool val)
	{
        if (nitroParticleHolder != null && nitroParticleHolder.childCount > 0)
        {
            for (int i = 0; i < nitroParticleHolder.childCount; i++)
            {
                nitroParticleHolder.GetChild(i).gameObject.SetActive(val);
            }
        }
    }

    public virtual void DoLevelEndAnimation()
    {
        carEngine.SlowBrake(-18000f);
    }
}
