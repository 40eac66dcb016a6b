/*
 * Simulates a car's straight-line motion. A piecewise-linear torque curve feeds a traction force
 * through the gear ratios. The tire grip caps that force, and rolling friction and air drag are
 * subtracted. Move integrates the result once per timestep and then derives the engine RPM back
 * from the new velocity. Gear changes take two steps: ShiftGear queues a shift, and ChangeGear
 * applies it, either after a shiftTime countdown inside Move or when the caller invokes it for a
 * manual shift. ApplyUpgrades scales values that the constructor copied, so each further call
 * compounds on the result.
 */
using System.Collections.Generic;
using UnityEngine;

public class CarEngine {
	private float g;			// im m/s^2
	public float coefOfRollingFriction ;
	private float density ;		// rho aer
	private float dragCoef;		// Cd coef aero
	private float area ;		// A drobk m^2
	private float mass;			// m kg
	private float wheelRadius;  // in m
	public float frictionCoefficient;	// frictionCoef cu asfalt
	private float startCoef;
	private int nrOfGears;		// nr de trepte
	private float finalDriveRatio;
	
	//engine characteristics:
	private float maxRPM;
	private float idleTorque;
	private float idleRPM;			 // y=a*x+b;b=y-idleRPM            a=y/x=y'-y/maxTorqueRPMLow-idleRPM  [ y'=maxTorque]
	private float maxTorque;		// y*x
	private float maxTorqueRPMLow;
	private float maxTorqueRPMHigh;	//  y=y'
	private float finalTorque;
	
	//curent status
	private float engineRpm;
	/// <summary>
	/// Index into gearRatio, kept within 1..nrOfGears by ShiftGear.
	/// </summary>
	private int gearNumber;  //1-8
	private float[] gearRatio;
	
	private float rollingFrictionForce;
	private float dragForce;
	private float velocity;
	private float acceleration;
	private float engineTorque;
	private bool skid;
	
	//for the nitro
	private bool useNitro;
	public float nitroPower;
	
	//for the gearbox
	private bool startShift;
	private int shiftDirection;
	private float shiftTime;
	private float timeUntillShift;
	private float accelerationSpeed;

	//optimim gear shift RPM
	int[] optimumGearShift;

	TractionType tractionType;
	bool brake;

	/// <summary>
	/// Throttle factor from 0 to 1. Move ramps it back toward 1 at accelerationSpeed per second.
	/// </summary>
	float accelerationPercent = 1;
	/// <summary>
	/// Used only while brake is set. SlowBrake overwrites it.
	/// </summary>
	float brakeForce = -15000;
	
	private float engineUpgradePercent;
	private float transmissionUpgradePercent;
	private float tireUpgradePercent;
	private float turboUpgradePercent;
	private float nitroUpgradePercent;
	private float bodyUpgradePercent;
	private float exhaustUpgradePercent;

	private float nitroTime;

	bool manualGearbox;
	bool start;
	float startRPM;
	float tuningFactor;


	public delegate void GearChanged();

	/// <summary>
	/// Static, so every CarEngine instance raises the same event.
	/// </summary>
	public static event GearChanged onGearChanged;

	public CarEngine(CarProperties properties) {
		mass = properties.mass;
		wheelRadius = properties.wheelRadius;
		frictionCoefficient = properties.frictionCoef;
		nrOfGears = properties.gearbox.gearRatio.Length;
		idleTorque = properties.idleTorque;
		idleRPM = properties.idleRPM;
		maxTorque = properties.maxTorque;
		maxTorqueRPMLow = properties.maxTorqueRPMLow;
		maxTorqueRPMHigh = properties.maxTorqueRPMHigh;
		finalTorque = properties.finalTorque;
		maxRPM = properties.maxRPM;
		g = properties.g;
		coefOfRollingFriction = properties.coefOfRollingFriction;
		density = properties.density;
		dragCoef = properties.dragCoef;
		area = properties.area;
		finalDriveRatio = properties.gearbox.finalDriveRatio;
		tuningFactor = properties.engineTuningCoef;
		nitroTime = properties.nitroTime;
		// Slot 0 stays unused so a gear number can index its ratio directly: gear 1 reads
		// gearRatio[1].
		gearRatio = new float[nrOfGears + 1];
		for(int i = 0; i < properties.gearbox.gearRatio.Length; i++) {
			SetGearRatio(i + 1, properties.gearbox.gearRatio[i]);
		}
		shiftTime = properties.gearbox.shiftTime;
		optimumGearShift = properties.gears;
		tractionType = properties.tractionType;
		engineUpgradePercent = properties.EngineUpgradePercent;
		transmissionUpgradePercent = properties.TransmissionUpgradepercent;
		tireUpgradePercent = properties.TireUpgradePercent;
		turboUpgradePercent = properties.TurboUpgradePercent;
		nitroUpgradePercent = properties.NitroUpgradePercent;
		bodyUpgradePercent = properties.BodyUpgradePercent;
		exhaustUpgradePercent = properties.ExhaustUpgradePercent;
		gearNumber = 1;
		accelerationSpeed = 0.2f;
	}

	/// <summary>
	/// Adds to the current maxTorque rather than replacing it, so repeated calls accumulate.
	/// </summary>
	public void SetMaxTorque(float value) {
		maxTorque += value;
	}

	void TriggerGearChangedEvent() {
		if(onGearChanged != null) {
			onGearChanged();
		}
	}

	public void ApplyUpgrades(List<UpgradeMechanic> upgrade, FineTuning fineTuning) {
		// Nitro power comes from maxTorque before the engine upgrades below. Level 2 at 10% gives
		// 40% of base torque. Moving this after the torque line would change it.
		if(upgrade[(int)UpgradeType.Nitro].UpgradeNumber != 0) {
			nitroPower = maxTorque * (20 + upgrade[(int)UpgradeType.Nitro].UpgradeNumber * nitroUpgradePercent) / 100;
		}
		// The percentages add up against the same original torque: 400 Nm with engine level 2 at
		// 5% adds 40 Nm.
		maxTorque = maxTorque
			+ maxTorque * upgrade[(int)UpgradeType.Engine].UpgradeNumber * engineUpgradePercent / 100
			+ maxTorque * upgrade[(int)UpgradeType.Turbo].UpgradeNumber * turboUpgradePercent / 100
			+ maxTorque * upgrade[(int)UpgradeType.Exhaust].UpgradeNumber * exhaustUpgradePercent / 100;
		mass = mass
			- mass * upgrade[(int)UpgradeType.Body].UpgradeNumber * bodyUpgradePercent / 100
			- mass * upgrade[(int)UpgradeType.Transmission].UpgradeNumber * transmissionUpgradePercent / 100;
		// Divides by 10, not 100: transmission level 1 at 2% shortens the shift time by 20%.
		shiftTime = shiftTime - shiftTime * upgrade[(int)UpgradeType.Transmission].UpgradeNumber * transmissionUpgradePercent / 10;
		frictionCoefficient = frictionCoefficient + frictionCoefficient * upgrade[(int)UpgradeType.Tire].UpgradeNumber * tireUpgradePercent / 100;

		finalDriveRatio = finalDriveRatio * fineTuning.gearboxTuning;
		nitroTime = 0.5f + fineTuning.nitroTuning;
		float nitroRange = nitroPower * 1;
		// Works out to nitroPower * (2 - nitroTuning), paired with nitroTime = 0.5 + nitroTuning.
		// Tuning 0.5 gives 1.5x power for 1.0 time units.
		nitroPower = nitroRange + nitroPower - fineTuning.nitroTuning * nitroRange;
		float gripRange = frictionCoefficient * 0.05f;
		// Equals grip * (1.05 - 0.05 * tireTuning): a tuning of 0 adds 5%, and a tuning of 1
		// leaves grip unchanged.
		frictionCoefficient = gripRange + frictionCoefficient - fineTuning.tireTuning * gripRange;
		float rollingRange = 0.03f;
		// With a coefficient of 0.015 and tireTuning 1, the result is 0.031 - 0.015 = 0.016.
		coefOfRollingFriction = 0.001f + rollingRange - coefOfRollingFriction * fineTuning.tireTuning;
	}

	public float GetMaxTorque() {
		return maxTorque;
	}

	public float GetWeight() {
		return mass;
	}

	public float GetGrip() {
		return frictionCoefficient;
	}

	public float GetShiftTime() {
		return shiftTime;
	}

	public float NitroTime {
		get { return nitroTime; }
	}

	public int[] OptimumGearShift {
		get { return optimumGearShift; }
	}

	public float MaxRPM {
		get { return maxRPM; }
	}

	public float EngineRPM {
		get { return engineRpm; }
	}

	public float FinalDriveRatio {
		get { return finalDriveRatio; }
	}

	public float WheelRadius {
		get { return wheelRadius; }
	}

	public int GearNumber {
		get { return gearNumber; }
	}

	public int NrOfGears {
		get { return nrOfGears; }
	}

	public int VelocityKmh {
		get { return (int)(velocity * 3.6f); }
	}

	public float Velocity {
		get { return velocity; }
		set { velocity = value; }
	}

	public float Acceleration {
		get { return acceleration; }
		set { acceleration = value; }
	}

	public bool IsSkidding {
		get { return skid; }
	}

	public bool IsBraking {
		get { return brake; }
	}

	public TractionType Traction {
		get { return tractionType; }
	}

	public float AccelerationPercent {
		get { return accelerationPercent; }
		set { accelerationPercent = value; }
	}

	void SetGearRatio(int index, float value) {
		gearRatio[index] = value;
	}

	/// <summary>
	/// Rejects a request while another shift is pending or when the target gear falls outside
	/// 1..nrOfGears. A manual shift starts no countdown, so the caller must call ChangeGear itself.
	/// </summary>
	public bool ShiftGear(int shiftDirection, bool manual = false) {
		if(startShift) {
			return false;
		}
		if(gearNumber + shiftDirection > nrOfGears || gearNumber + shiftDirection < 1) {
			return false;
		}
		manualGearbox = manual;
		this.shiftDirection = shiftDirection;
		startShift = true;
		if(!manual) {
			timeUntillShift = shiftTime;
		}
		return true;
	}

	/// <summary>
	/// Passing false cancels the pending shift without changing gear. A real shift rescales the RPM
	/// by the ratio change: 6000 rpm going from ratio 3.0 to 2.0 becomes 4000.
	/// </summary>
	public void ChangeGear(bool shifting = true) {
		startShift = false;
		if(shifting) {
			float oldRatio = gearRatio[gearNumber];
			gearNumber += shiftDirection;
			float newRatio = gearRatio[gearNumber];
			engineRpm = engineRpm * newRatio / oldRatio;
			TriggerGearChangedEvent();
		}
	}

	/// <summary>
	/// Torque is flat idleTorque up to idleRPM and rises linearly to maxTorque at maxTorqueRPMLow.
	/// It stays at maxTorque up to maxTorqueRPMHigh, then follows a line through (maxTorqueRPMLow,
	/// maxTorque) that reaches finalTorque at maxRPM. Example: idle 1000 rpm at 100 Nm and a peak
	/// of 400 Nm from 4000 rpm give 250 Nm at 2500 rpm.
	/// </summary>
	float ComputeEngineTorque(float engineRpm) {
		float slope = 0;
		float offset = 0;
		if(engineRpm >= maxRPM) {
			// At or above maxRPM the engine gives no torque, and nitro is not added either.
			return 0;
		}
		if(engineRpm <= idleRPM) {
			slope = 0;
			offset = idleTorque;
		}
		else if(engineRpm <= maxTorqueRPMLow) {
			slope = (maxTorque - idleTorque) / (maxTorqueRPMLow - idleRPM);
			offset = idleTorque - idleRPM * slope;
		}
		else if(engineRpm > maxTorqueRPMHigh) {
			slope = (finalTorque - maxTorque) / (maxRPM - maxTorqueRPMLow);
			offset = maxTorque - maxTorqueRPMLow * slope;
		}
		else {
			slope = 0;
			offset = maxTorque;
		}
		// Nitro is added after tuningFactor, so tuning does not scale it.
		float torque = (slope * engineRpm + offset) * tuningFactor;
		if(useNitro) {
			return torque + nitroPower;
		}
		return torque;
	}

	float ComputeDragForce() {
		return 0.5f * density * area * dragCoef * velocity * velocity;
	}

	float ComputeRollingFrictionForce() {
		return coefOfRollingFriction * mass * g;
	}

	public float ComputeTireFrictionForce() {
		return frictionCoefficient * startCoef * mass * g;
	}

	float ComputeSlippingTireForce() {
		// When the tires slip, the drive force drops to 70% of the available grip.
		return frictionCoefficient * startCoef * 0.7f * mass * g;
	}

	public float ComputeTractionForce() {
		return engineTorque * gearRatio[gearNumber] * finalDriveRatio * accelerationPercent / wheelRadius;
	}

	float GetCorrectForce() {
		// Braking overrides drive and leaves skid at its last value. During a shift the drive
		// force is zero, while drag and rolling friction still apply.
		if(brake) {
			return brakeForce;
		}
		if(startShift) {
			return 0;
		}
		float tireForce = ComputeTireFrictionForce();
		float tractionForce = ComputeTractionForce();
		if(tractionForce > tireForce) {
			skid = true;
			return ComputeSlippingTireForce();
		}
		skid = false;
		return tractionForce;
	}

	/// <summary>
	/// Grip stays at full strength for a launch below maxTorqueRPMHigh. Above it, grip falls
	/// linearly to half at maxRPM: high 5000 rpm, max 7000 rpm and a launch at 6000 rpm give 0.75.
	/// </summary>
	void ComputeInitialFriction() {
		if(engineRpm < maxTorqueRPMHigh) {
			startCoef = 1;
		}
		else {
			startCoef = 1 - 0.5f / (maxRPM - maxTorqueRPMHigh) * (engineRpm - maxTorqueRPMHigh);
		}
	}

	public void Move(float timestep) {
		// Runs on the first step after construction or StartEngine. It records the launch RPM and
		// fixes startCoef for the whole run.
		if(!start) {
			startRPM = engineRpm;
			ComputeInitialFriction();
			start = true;
		}
		if(engineRpm < idleRPM) {
			// Replaces an RPM below idle with a random value between idleRPM - 100 and idleRPM.
			engineRpm = Random.Range(idleRPM, idleRPM - 100);
		}
		if(!manualGearbox && startShift) {
			timeUntillShift -= timestep;
			if(timeUntillShift < 0) {
				ChangeGear(true);
			}
		}
		dragForce = ComputeDragForce();
		engineTorque = ComputeEngineTorque(engineRpm);
		if(accelerationPercent < 1) {
			accelerationPercent += accelerationSpeed * timestep;
			if(accelerationPercent > 1) {
				accelerationPercent = 1;
			}
		}
		// Net acceleration is (drive or brake force - rolling friction - drag) / mass.
		acceleration = GetCorrectForce() / mass - ComputeRollingFrictionForce() / mass - dragForce / mass;
		if(brake && velocity <= 0) {
			Brake();
		}
		// From here on, the acceleration field holds this step's velocity change, not m/s².
		acceleration *= timestep;
		velocity += acceleration;
		// Converts wheel speed back to engine RPM: 20 m/s with gear ratio 2.0, final drive 3.5 and
		// radius 0.33 m gives about 4051 rpm.
		engineRpm = velocity * 60 * gearRatio[gearNumber] * finalDriveRatio / (2 * Mathf.PI * wheelRadius);
		// While the wheel-derived RPM is below the launch RPM, the engine is held at the launch
		// RPM, which decays by 9% per second. Once the wheels catch up, startRPM is zeroed and the
		// hold does not return until StartEngine.
		if(engineRpm < startRPM) {
			startRPM -= timestep * startRPM * 0.09f;
			engineRpm = startRPM;
		}
		else {
			startRPM = 0;
		}
	}

	internal void Idle() {
		if(engineRpm < idleRPM) {
			engineRpm = Random.Range(idleRPM, idleRPM - 100);
		}
	}

	public void SetIdleRPM(float rpm) {
		engineRpm = rpm;
		if(engineRpm < idleRPM) {
			engineRpm = Random.Range(idleRPM, idleRPM - 200);
		}
	}

	/// <summary>
	/// Returns angular speed in radians per second. When skidding, it is scaled by traction /
	/// slipping force, which exceeds 1, so the driven wheels turn faster than the road speed
	/// implies.
	/// </summary>
	public float GetTractionWheelRPM() {
		if(!skid) {
			return velocity / wheelRadius;
		}
		return velocity / wheelRadius * (ComputeTractionForce() / ComputeSlippingTireForce());
	}

	public float GetNonTractionWheelRPM() {
		return velocity / wheelRadius;
	}

	/// <summary>
	/// Compares net acceleration at the current speed in this gear and in the next one. It uses the
	/// torque and drag cached by the last Move and ignores the throttle and the grip cap.
	/// </summary>
	public bool RequireChange() {
		if(gearNumber >= nrOfGears) {
			return false;
		}
		float currentAcceleration = engineTorque * gearRatio[gearNumber] * finalDriveRatio / (wheelRadius * mass) - coefOfRollingFriction * g - dragForce / mass;
		float nextGearRpm = velocity * 60 * gearRatio[gearNumber + 1] * finalDriveRatio / (2 * Mathf.PI * wheelRadius);
		float nextGearTorque = ComputeEngineTorque(nextGearRpm);
		float nextAcceleration = nextGearTorque * gearRatio[gearNumber + 1] * finalDriveRatio / (wheelRadius * mass) - coefOfRollingFriction * g - dragForce / mass;
		return nextAcceleration > currentAcceleration;
	}

	public void UseNitro() {
		useNitro = true;
	}

	public void StopNitro() {
		useNitro = false;
	}

	/// <summary>
	/// Zeros RPM, acceleration and throttle but leaves the brake flag set; StartEngine clears it.
	/// </summary>
	public void Brake() {
		engineRpm = 0;
		acceleration = 0;
		accelerationPercent = 0;
	}

	public void SlowBrake(float brakeForce = -18000) {
		brake = true;
		this.brakeForce = brakeForce;
	}

	public void StartEngine() {
		brake = false;
		start = false;
	}
}
