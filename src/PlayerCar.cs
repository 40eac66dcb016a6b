/*
 * Controls the local player's car on top of GenericCar. InitializeCar spawns the driver rig, the
 * interior camera, an optional mirror camera and a CarQuality component, then loads sounds and
 * gauges. When Photon is connected, it also starts broadcasting distance every updateInterval
 * seconds. Each frame, Update drives the gauges, steering wheel, automatic shifting, skid audio
 * and pre-race throttle, and mixes the engine loops by RPM. ShiftGear notifies peers, asks
 * carEngine to shift and triggers the IKDriver hand move; the static CarEngine.onGearChanged event
 * re-arms automatic shifting. Shift timing is graded against OptimumGearShift minus a tier- and
 * gear-dependent window from shiftWindow.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PlayerCar : GenericCar {
	SoundLoaderManager soundLoader;
	/// <summary>
	/// Fetched from the GameManager singleton on first access, then cached.
	/// </summary>
	public SoundLoaderManager SoundLoader {
		get {
			if (soundLoader == null) {
				soundLoader = Singleton < GameManager>.Instance.SoundLoader;
			}
			return soundLoader;
		}
	}

	GameStatusTracker gameStatus;
	public GameStatusTracker GameStatus {
		get {
			if (gameStatus == null) {
				gameStatus = Singleton < GameManager>.Instance.GameStatus;
			}
			return gameStatus;
		}
	}

	bool automatic, launchControl, goToStart;

	Transform target;

	/// <summary>
	/// Pre-race throttle changes per second. It rises from 0 to 1 in 1.25 s and falls at 0.8/1.4 ≈
	/// 0.57 per second, about 1.75 s.
	/// </summary>
	float accelerationSpeed = 0.8f, maxAcceleration;

	ShiftPerformance lastShiftPerformance;
	IKDriver ikDriverScript;
	CarSettings settingsCar;
	bool shakeSteeringWheel, dramaticStart;

	/// <summary>
	/// Rows are picked by tier, clamped to the last of the 8 rows; columns are picked by gear
	/// index, 11 of them. Each value is the RPM span below the optimum shift point that still
	/// counts as a timely shift. Gear indexes must stay below 11.
	/// </summary>
	internal int[,] shiftWindow = {
		{2000,1500,1300,1300, 1200,1000,800,600, 500,500,500},
		{1500,1400,1200,1000, 800,650,500,500, 350,50,50},
		{1300,1200,1000,800, 650,650,500,500, 350,50,50},
		{500,1000,800,800, 650,500,500,350, 350,50,50},
		{500,1000,800,800, 650,500,500,350, 350,50,50},
		{500,1000,800,800, 650,500,500,350, 350,50,50},
		{500,1000,800,800, 650,500,500,350, 350,50,50},
		{500,1000,800,800, 650,500,500,350, 350,50,50},
	};

	AudioClip gearShiftSound;
	AudioClip gearShiftPerfect;
	AudioClip gearShiftLate;
	private AudioClip blowOffValveSound;

	private SpecialSounds nitroSound;
	private SpecialSounds skidSound;
	private SpecialSounds engineStartSound;
	private SpecialSounds engineHighLoopSound, engineLowLoopSound,turboLoopSound;
	/// <summary>
	/// canEngineLoopSound turns true one second after EngineStartSound. soundsHasStops is set by
	/// StopSounds and cleared by PlayEngineSounds.
	/// </summary>
	bool canEngineLoopSound, soundsHasStops;

	/// <summary>
	/// These defaults are replaced in InitializeSound by the car's sound settings.
	/// </summary>
	float minPitchHigh = 0.7f, maxPitchHigh = 1.2f;
	float minPitchLow = 1f, maxPitchLow = 1.4f;


	float minVolumeHigh = 0.7f;
	float minVolumeLow = 0.6f;
	float pitchSpeed = 5;
	float volumeSpeed = 5;

	/// <summary>
	/// Starts true so the first automatic shift can happen before any gear-change event arrives.
	/// </summary>
	bool gearWasChanged = true;

	Transform rpmNeedle, speedNeedle;
	TextMesh digitalSpeedText,digitalGearText;

	GameObject interiorCamera;

	/// <summary>
	/// Brake dip target in degrees on the exterior's local x axis and its rate in degrees per
	/// second.
	/// </summary>
	private float maxZRotation = -0.4f;
	private float brakeSpeed = 1.5f;

	CarQuality carQuality;

	PhotonView view;

	#region Car setup
	public override void InitializeCar (CarSettings settings,List<UpgradeMechanic> carUpgrade, FineTuning fineTuning, UpgradeVisual upgradeVisual){

		// Mirror challenges force the nitro upgrade to level 3 before the base setup reads it.
		if (GameStatus.lastRaceType == RaceTypes.MirrorChallenge) {
			// Only the element at the Nitro enum index is changed, so carUpgrade must be ordered
			// by UpgradeType value.
			for (int i = 0; i < GameStatus.NumberOfUpgradesTypes; i++) {
				if(i == (int)UpgradeType.Nitro){
					carUpgrade[i].UpgradeNumber = 3;
				}
			}
		}

		base.InitializeCar (settings,carUpgrade,fineTuning,upgradeVisual);
		GameObject driverPlayer = Instantiate (Resources.Load<GameObject> ("CarParts/Driver"));
		driverPlayer.transform.SetParent (settings.driverPosition,false);
		driverPlayer.transform.localPosition = Vector3.zero;
		// The IKDriver lives on the first child of the spawned driver prefab.
		ikDriverScript = driverPlayer.transform.GetChild(0).GetComponent<IKDriver> ();
		ikDriverScript.SetupPoints (settings.wheelPositionsForDriver);

		// The camera is child 0 of the spawned holder. The holder is parented with
		// worldPositionStays false, so it adopts the interior holder's local offsets.
		interiorCamera = Instantiate (Resources.Load<GameObject> ("Cameras/CameraHolderInterior")).transform.GetChild(0).gameObject;
		interiorCamera.transform.parent.SetParent (settings.interiorCameraHolder,false);
		interiorCamera.GetComponent<Camera> ().fieldOfView = settings.fov;

		if (Singleton<GameManager> .Instance.SettingsManager.Mirror) {
			GameObject rearCam = Instantiate (Resources.Load<GameObject> ("Cameras/MirrorCamera"));
			rearCam.transform.SetParent (settings.mirrorCameraHolder, false);
		}

		carQuality = gameObject.AddComponent<CarQuality> ();
		carQuality.Initialize (settings.carVisual.bodyRenderer.material, settings.carVisual.windowsRenderer.material, settings.ReflectionCameraHolder);

		settingsCar = settings;
		InitializeSound ();
		// Static event: OnDestroy removes this handler so a destroyed car is no longer called.
		CarEngine.onGearChanged += GearChanged;
		// Any Turbo entry at level 1 or higher sets turboInstalled, which the blow-off sound and
		// turbo loop depend on.
		for (int i = 0; i < carUpgrade.Count; i++) {
			if (carUpgrade [i].upgradeType == UpgradeType.Turbo && carUpgrade [i].UpgradeNumber >= 1) {
				turboInstalled = true;
			}
		}
		rpmNeedle = settings.RPMNeedle;
		speedNeedle = settings.SpeedNeedle;
		digitalSpeedText = settings.digitalSpeedText;
		digitalGearText = settings.digitalGearText;
		EngineStartSound ();
		NitroParticle (false);
		DustParticle (false);
		// view is assigned only here, and UseNitro and ShiftGear send RPCs through it when
		// connected.
		if (PhotonNetwork.connected) {
			view = Singleton<LevelManager> .Instance.view;
			InvokeRepeating ("UpdatePosition", updateInterval, updateInterval);
		}
	}

	#endregion
	/// <summary>
	/// A field initializer, so the value is already set when InitializeCar passes it to
	/// InvokeRepeating.
	/// </summary>
	float updateInterval = 0.1f;
	public override void UseNitro (){
		if (PhotonNetwork.connected) {
			// Peers are told before the local nitro is applied.
			view.RPC ("UseNitro",PhotonTargets.Others);
		}
		base.UseNitro ();

	}

	void UpdatePosition(){
		// Skipped when alone in the room. Distance is sent with PhotonNetwork.time so receivers
		// can place the sample in time.
		if (PhotonNetwork.connected && PhotonNetwork.room.PlayerCount>1) {
			view.RPC ("UpdatePosition", PhotonTargets.Others,Distance,PhotonNetwork.time);
		}
	}

	#region Sound
	void InitializeSound () {
		gearShiftSound = settingsCar.carProperties.carSounds.gearShift;
		gearShiftPerfect = settingsCar.carProperties.carSounds.shiftPerfect;
		gearShiftLate = settingsCar.carProperties.carSounds.shiftLate;
		blowOffValveSound = settingsCar.carProperties.carSounds.blowOffValveSound;


		// Each loop is registered on the LevelManager object and stopped at once, so nothing plays
		// until EngineStartSound or EngineLoopSound starts it.
		engineHighLoopSound = new SpecialSounds (settingsCar.carProperties.carSounds.loopEngineHigh);
		SoundLoader.AddSpecialSound (engineHighLoopSound, Singleton<LevelManager> .Instance.gameObject, true);
		engineHighLoopSound.StopSound();

		turboLoopSound = new SpecialSounds (settingsCar.carProperties.carSounds.turboSound);
		SoundLoader.AddSpecialSound (turboLoopSound, Singleton<LevelManager> .Instance.gameObject, true);
		turboLoopSound.StopSound();

		engineLowLoopSound = new SpecialSounds (settingsCar.carProperties.carSounds.loopEngineLow);
		SoundLoader.AddSpecialSound (engineLowLoopSound, Singleton<LevelManager> .Instance.gameObject, true);
		engineLowLoopSound.StopSound();

		engineStartSound = new SpecialSounds (settingsCar.carProperties.carSounds.startEngine);
		SoundLoader.AddSpecialSound (engineStartSound, Singleton<LevelManager> .Instance.gameObject, true);
		engineStartSound.StopSound();

		skidSound = new SpecialSounds (settingsCar.carProperties.carSounds.skid);
		SoundLoader.AddSpecialSound (skidSound, Singleton<LevelManager> .Instance.gameObject, true);
		skidSound.StopSound();

		nitroSound = new SpecialSounds (settingsCar.carProperties.carSounds.nitro);
		SoundLoader.AddSpecialSound (nitroSound, Singleton<LevelManager> .Instance.gameObject, true);
		nitroSound.StopSound();

		minPitchHigh = settingsCar.carProperties.carSounds.minPitchLoopEngineHigh;
		maxPitchHigh = settingsCar.carProperties.carSounds.maxPitchLoopEngineHigh;
		minPitchLow = settingsCar.carProperties.carSounds.minPitchLoopEngineLow;
		maxPitchLow = settingsCar.carProperties.carSounds.maxPitchLoopEngineLow;


		minVolumeHigh = settingsCar.carProperties.carSounds.minVolumeLoopEngineHigh;
		minVolumeLow = settingsCar.carProperties.carSounds.minVolumeLoopEngineLow;

	}
	#endregion
	public GameObject GetInteriorCamera(){
		return interiorCamera;
	}

	void LateUpdate () {
		// The reflection cubemap is refreshed only while the exterior is visible and the car is
		// driving.
		if (exterior.activeSelf && driving) {
			carQuality.UpdateCubeMap ();
		}
	}

	public override void StopNitroEffect (){
		base.StopNitroEffect ();
		TriggerStopNitroEvent ();

	}
	public override void SetInteriorCamera(bool state){
		base.SetInteriorCamera (state);
		// Grip points are reapplied on every camera switch. Shift time is floored at 0.15 s: a
		// gearbox value of 0.1 gives 0.15, and 0.3 stays 0.3.
		ikDriverScript.SetupPoints (settingsCar.wheelPositionsForDriver);
		if (settingsCar.carProperties.gearbox.shiftTime < 0.15f) {
			ikDriverScript.timeForShift = 0.15f;
		} else {
			ikDriverScript.timeForShift = settingsCar.carProperties.gearbox.shiftTime;
		}
	}

	#region Start dramatic

	public void DramaticStartLaunch(){
		if (settingsCar.steeringWheelController.gameObject.activeInHierarchy) {
			settingsCar.steeringWheelController.SetTrigger("shake");
		}
	}

	void StopDramaticStartLaunch(){
		// Nothing in this class clears the flag, so the launch phase ends once per car and Update
		// then starts the shake loop.
		dramaticStart = true;
	}

	#endregion

	public override void DoLevelEndAnimation(){
		// Stops the network broadcast and the shake loop scheduled by Invoke.
		CancelInvoke ("UpdatePosition");
		CancelInvoke ("ShakeSteeringWheel");
	}

	public override void NitroParticle(bool val){
		base.NitroParticle (val);
		if (val) {
			nitroSound.PlaySound ();
		} else {
			nitroSound.StopSound ();
		}
	}

	public override void Update () {
		// Gauges are refreshed before base.Update runs this frame.
		UpdateNeedle ();
		base.Update ();


		if (driving) {
			// The else branch runs every frame except the one in which the launch ends, so the
			// wheel's local x angle tracks currentRotation × 5.
			if(!dramaticStart && (carEngine.GearNumber>1 || carEngine.IsSkidding)){
				StopDramaticStartLaunch ();
			} else {
				settingsCar.steeringWheelObject.localEulerAngles = new Vector3 (currentRotation*5,settingsCar.steeringWheelObject.localEulerAngles.y,settingsCar.steeringWheelObject.localEulerAngles.z);
			}
			// Scheduled once; ShakeSteeringWheel then reschedules itself every 2–5 s.
			if (!shakeSteeringWheel && dramaticStart) {
				shakeSteeringWheel = true;
				Invoke ("ShakeSteeringWheel", Random.Range (2f, 5f));
			}
			// gearWasChanged is cleared by ShiftGear and set by GearChanged, so automatic mode
			// shifts at most once per completed gear change.
			if (automatic && carEngine.RequireChange () && gearWasChanged) {


				ShiftGear (1);
			}
			// The skid loop starts at volume 0 and eases toward 0.5 at 1.5 × deltaTime per frame
			// while skidding, and toward 0 otherwise. The ESP sensor receives the skid state every
			// frame in both branches.
			if (carEngine.IsSkidding) {
				if (!skidSound.IsPlaying ()) {
					skidSound.PlaySound ();
					skidSound.SetVolume(0);
				}
				float skidVolume = Mathf.Lerp (skidSound.GetVolume(), 0.5f, Time.deltaTime * 1.5f);
				skidSound.SetVolume(skidVolume);
				Singleton<LevelManager> .Instance.ESPSensor(carEngine.IsSkidding);
			}
			else {
				float skidVolume = Mathf.Lerp (skidSound.GetVolume(), 0f, Time.deltaTime * 1.5f);
				skidSound.SetVolume(skidVolume);
				Singleton<LevelManager> .Instance.ESPSensor(carEngine.IsSkidding);
			}
		} else {
			// Without launch control, throttle ramps up or down and is clamped to [0,1].
			if (!launchControl) {
				if (accelerating) {
					accelerationPercent += accelerationSpeed * Time.deltaTime;
					if (accelerationPercent > 1) {
						accelerationPercent = 1;
					}
				} else {
					accelerationPercent -= accelerationSpeed / 1.4f * Time.deltaTime;
					if (accelerationPercent < 0) {
						accelerationPercent = 0;
					}
				}

			} else {
				// Launch control pins the throttle near the first optimum shift point. For
				// example, optimum 5000 and max 8000 give 0.625 plus up to 0.05, which is
				// 5000–5400 RPM.
				accelerationPercent = (carEngine.OptimumGearShift [0] / carEngine.MaxRPM) + Random.Range (0f, 0.05f);
			}

			// Before the race, idle RPM follows throttle directly: 0.5 × 8000 max gives 4000.
			carEngine.SetIdleRPM (AccelerationPercent * MaxRPM);
		}


		// Loops are mixed every frame until StopSounds sets the flag.
		if (!soundsHasStops) {
			EngineLoopSound ();
		}
	}

	void UpdateNeedle(){
		if (rpmNeedle) {
			// The RPM needle eases at 5 × deltaTime toward 210° at max RPM; 4000 of 8000 aims at
			// 105°.
			float angle = Mathf.Lerp (rpmNeedle.localEulerAngles.z, carEngine.EngineRPM * 210 / carEngine.MaxRPM, 5 * Time.deltaTime);
			rpmNeedle.localEulerAngles = new Vector3 (0, 0, angle);
		}
		if (speedNeedle) {
			// The speed needle is set directly, with 180° at 240 km/h: 120 km/h gives 90°. There
			// is no clamp, so higher speeds pass 180°.
			float angle = 180*carEngine.VelocityKmh/240;
			speedNeedle.localEulerAngles = new Vector3 (0, 0, angle);
		}
		if (digitalSpeedText != null) {
			digitalSpeedText.text = VelocityKMH.ToString();
		}
		if (digitalGearText != null) {
			digitalGearText.text = GearNumber.ToString();
		}
	}

	#region EngineLoopSound
	void EngineLoopSound () {
		// Gated until one second after the start sound begins.
		if (!canEngineLoopSound) {
			return;
		}

		// Any loop that is not playing restarts at volume 0, and its real volume is set further
		// down in the same call.
		if (!engineLowLoopSound.IsPlaying ()) {
			engineLowLoopSound.SetVolume(0);
			engineLowLoopSound.PlaySound();
		}
		if (!engineHighLoopSound.IsPlaying ()) {
			engineHighLoopSound.SetVolume(0);
			engineHighLoopSound.PlaySound();

		}
		if (turboInstalled && !turboLoopSound.IsPlaying ()) {
			turboLoopSound.SetVolume(0);
			turboLoopSound.PlaySound();

		}
		float rpmPercent = carEngine.EngineRPM / carEngine.MaxRPM;
		// Volume falls linearly with RPM and reaches 0 at 3500 RPM: with minVolumeLow 0.6, 1750
		// RPM gives 0.3. The clamp holds it at 0 above 3500.
		engineLowLoopSound.SetVolume(Mathf.Clamp01(minVolumeLow * (1-(carEngine.EngineRPM/3500f)) ));
		// Pitch is 0.5 + maxPitchLow × RPM fraction: 1.4 at half RPM gives 1.2.
		engineLowLoopSound.SetPitch((0.5f + maxPitchLow * rpmPercent));
		// Volume is rpmPercent × minVolumeHigh × (throttle + 0.2): 0.7 at full throttle and max
		// RPM gives 0.84, and at zero throttle 0.14.
		engineHighLoopSound.SetVolume(Mathf.Clamp01(accelerationPercent * minVolumeHigh * rpmPercent + minVolumeHigh*0.2f*rpmPercent));
		engineHighLoopSound.SetPitch((0.5f + maxPitchHigh * rpmPercent));

		if (turboInstalled) {
			turboLoopSound.SetVolume(Mathf.Clamp01(accelerationPercent * minVolumeHigh * rpmPercent + minVolumeHigh*0.2f*rpmPercent));
			turboLoopSound.SetPitch((0.5f + maxPitchHigh * rpmPercent));
		}

		// The start sound fades by a deltaTime fraction of its remaining volume each frame while
		// the loops run.
		if (engineStartSound.GetVolume() > 0) {
			float engineStartVolume = Mathf.Lerp (engineStartSound.GetVolume(), 0, Time.deltaTime );
			engineStartSound.SetVolume(engineStartVolume);
		}

	}

	#endregion

	public void ActivateLaunchControl () {
		launchControl = true;
	}
	void EngineStartSound(){
		if (!engineStartSound.IsPlaying ()) {
			engineStartSound.PlaySound ();
			engineStartSound.SetVolume(1); 
		}
	
		StartCoroutine (AllowLoopSound ());
	}

	bool turboInstalled;

	public void StopSounds () {
		// The flag is set first so Update stops restarting the loops.
		soundsHasStops = true;
		engineHighLoopSound.StopSound ();
		engineLowLoopSound.StopSound ();
		engineStartSound.StopSound ();
		skidSound.StopSound ();
		nitroSound.StopSound ();
		turboLoopSound.StopSound ();
	}

	public void PlayEngineSounds () {
		soundsHasStops = false;
	}

	IEnumerator AllowLoopSound () {
		yield return new WaitForSeconds(1);
		canEngineLoopSound = true;
	}

	void ShakeSteeringWheel(){
		if (!settingsCar.steeringWheelController.gameObject.activeInHierarchy) {
			return;
		}
		settingsCar.steeringWheelController.SetTrigger ("shake");
		Invoke("ShakeSteeringWheel", Random.Range (2f, 5f));
	}

	IEnumerator DoBrakeAnimation () {
		bool done = false;
		float currentZ = 0;
		while (!done) {
			// The exterior pitches to 0.4° over about 0.27 s (0.4 / 1.5), then back. MoveTowards
			// lands exactly on its target, so the equality checks end both loops.
			currentZ = Mathf.MoveTowards (currentZ, maxZRotation, brakeSpeed * Time.deltaTime);
			exterior.transform.localEulerAngles = new Vector3 (-currentZ, exterior.transform.localEulerAngles.y, exterior.transform.localEulerAngles.z);
			yield return null;
			if (currentZ == maxZRotation) {
				done = true;
			}
		}
		done = false;
		while (!done) {
			currentZ = Mathf.MoveTowards (currentZ, 0, brakeSpeed * Time.deltaTime);
			exterior.transform.localEulerAngles = new Vector3 (-currentZ, exterior.transform.localEulerAngles.y, exterior.transform.localEulerAngles.z);
			yield return null;
			if (currentZ == 0) {
				done = true;
			}
		}
	}

	#region Getters/Setters

	public void Accelerate (bool acc) {
		accelerating = acc;
	}

    public void ShiftGear(int shiftDirection, bool manual = false)
    {
		if (PhotonNetwork.connected)
		{
			// The log entry and the RPC are sent before, and regardless of, whether the engine
			// accepts the shift.
			Sync.myMultiplayerLog += "MINE Shift Gear " + carEngine.GearNumber + " RPM " + carEngine.EngineRPM + " time " + PhotonNetwork.time + "\n";
			view.RPC("ChangeGear", PhotonTargets.Others);
		}

		if (carEngine.ShiftGear(shiftDirection, manual))
        {
			// Only an accepted shift moves the driver's hand and plays sounds; the blow-off sound
			// plays only with a turbo.
			ikDriverScript.shift = true;
			if (turboInstalled) {
				SoundLoader.AddFxSound (blowOffValveSound, false);
			}
			SoundLoader.AddFxSound(gearShiftSound, false);
		}
        // Cleared even when the shift fails, so automatic mode waits for the next GearChanged.
        gearWasChanged = false;
    }

    public void ShiftGearManual (bool shifting) {
		carEngine.ChangeGear (shifting);
	}

	void GearChanged () {
		gearWasChanged = true;
	}

	public void AnimationDriver(DriverAnimations anim){
		// Driver animations play only while the interior is visible.
		if (interior.activeSelf) {
			ikDriverScript.DriverAnimation (anim);
		}

	}

	public ShiftPerformance CheckShiftPerformance () {
		int line = 0;
		// The tier row is used only after this tutorial has been seen; before that, row 0 applies.
		if (	 GameStatus.TutorialWasSeen(TutorialTypes.TutorialAccPedalPopup)) {
			line = GameStatus.CurrentTier;
			if (line >= shiftWindow.GetLength (0)) {
				line = shiftWindow.GetLength (0) - 1;
			}
		}

		// With optimum 6000 and window 1000, above 6000 is Late, below 5000 is Early, 5000–5499 is
		// Good and 5500–6000 is Perfect. Early and Late both play the late clip.
		if (carEngine.EngineRPM > carEngine.OptimumGearShift [carEngine.GearNumber]) {
			SoundLoader.AddFxSound(gearShiftLate);
			return ShiftPerformance.Late;
		} else if (carEngine.EngineRPM < carEngine.OptimumGearShift [carEngine.GearNumber] - shiftWindow [line, carEngine.GearNumber]) {
			SoundLoader.AddFxSound(gearShiftLate);
			return ShiftPerformance.Early;
		} else if (carEngine.EngineRPM >= carEngine.OptimumGearShift [carEngine.GearNumber] - shiftWindow [line, carEngine.GearNumber] && carEngine.EngineRPM < carEngine.OptimumGearShift [carEngine.GearNumber] - shiftWindow [line, carEngine.GearNumber] / 2) {
			SoundLoader.AddFxSound(gearShiftPerfect);
			return ShiftPerformance.Good;
		} else {
			SoundLoader.AddFxSound(gearShiftPerfect);
			return ShiftPerformance.Perfect;
		}
	}

	public ShiftPerformance CheckStartPerformance () {
		int line = 0;
		if (GameStatus.TutorialWasSeen(TutorialTypes.TutorialAccPedalPopup)) {
			line = GameStatus.CurrentTier;
			if (line >= shiftWindow.GetLength (0)) {
				line = shiftWindow.GetLength (0) - 1;
			}
		}

		// Same grading for the launch, using index 0 for both the optimum and the window column,
		// and playing no sounds.
		if (carEngine.EngineRPM > carEngine.OptimumGearShift [0]) {
			return ShiftPerformance.Late;
		} else if (carEngine.EngineRPM < carEngine.OptimumGearShift [0] - shiftWindow [line,0]) {
			return ShiftPerformance.Early;
		} else if (carEngine.EngineRPM >= carEngine.OptimumGearShift [0] - shiftWindow [line,0] && carEngine.EngineRPM < carEngine.OptimumGearShift [0] - shiftWindow [line,0] / 2) {
			return ShiftPerformance.Good;
		} else {
			return ShiftPerformance.Perfect;
		}
	}

	public ShiftPerformance CheckShiftPerformanceForTutorial () {
		int line = 0;
		if (GameStatus.TutorialWasSeen(TutorialTypes.TutorialAccPedalPopup)) {
			line = GameStatus.CurrentTier;
			if (line >= shiftWindow.GetLength (0)) {
				line = shiftWindow.GetLength (0) - 1;
			}
		}

		// The tutorial variant moves Late to 100 below optimum and makes only the last fifth
		// Perfect. With optimum 6000 and window 1000: Early below 5000, Good 5000–5799, Perfect
		// 5800–5900, Late above 5900.
		if (carEngine.EngineRPM > carEngine.OptimumGearShift [carEngine.GearNumber]-100) {
			return ShiftPerformance.Late;
		} else if (carEngine.EngineRPM < carEngine.OptimumGearShift [carEngine.GearNumber] - shiftWindow [line, carEngine.GearNumber]) {
			return ShiftPerformance.Early;
		} else if (carEngine.EngineRPM >= carEngine.OptimumGearShift [carEngine.GearNumber] - shiftWindow [line, carEngine.GearNumber] && carEngine.EngineRPM < carEngine.OptimumGearShift [carEngine.GearNumber] - shiftWindow [line, carEngine.GearNumber] / 5f) {
			return ShiftPerformance.Good;
		} else {
			return ShiftPerformance.Perfect;
		}
	}

	#endregion

	#region Car information
	public float MaxRPM {
		get {
			return carEngine.MaxRPM;
		}
	}

	public int VelocityKmh {
		get {
			return carEngine.VelocityKmh;
		}
	}
	public int VelocityMph {
		get {
			// Multiplies by the m/s-to-mph factor; the cast truncates the result.
			return (int)(carEngine.Velocity*2.23694f);
		}
	}
	public float EngineRPM {
		get {
			return carEngine.EngineRPM;
		}
	}
	public int GearNumber {
		get {
			return carEngine.GearNumber;
		}
	}
	public int[] OptimumGearShift {
		get {
			return carEngine.OptimumGearShift;
		}
	}
	public float AccelerationPercent {
		get {
			return accelerationPercent;
		}
	}
	public bool IsSkidding {
		get {
			return carEngine.IsSkidding;
		}
	}
	public float Acceleration {
		get {
			return carEngine.Acceleration;
		}
	}

	public int NrOfGears {
        get {
            return carEngine.NrOfGears;
        }
    }

	#endregion
	void OnDestroy () {
		// Cancels every pending Invoke, including the position broadcast and the shake loop, and
		// removes the static handler.
		CancelInvoke ();
		CarEngine.onGearChanged -= GearChanged;
	}
}
