/*
 * Holds per-car data only, with no methods: Unity serializes the public fields of CarProperties
 * and of its two nested classes, so every value is set in the editor. Gearbox groups the
 * transmission settings, and CarSounds groups the audio clips and their pitch and volume limits.
 */
using UnityEngine;

/// <summary>
/// A car's physics, gearbox, upgrade percentages and sounds, set on the car's prefab.
/// gears[0] is the start RPM and gears[n] the shift RPM of gear n.
/// </summary>
[System.Serializable]
public class CarProperties
{
    public float mass;
    public float wheelRadius;
    public float frictionCoef;
    public float idleTorque;
    public float idleRPM;
    public float maxTorque;
    public float maxTorqueRPMLow;
    public float maxTorqueRPMHigh;
    public float finalTorque;
    public float maxRPM;
    public float g;
    public float coefOfRollingFriction;
    public float density;
    public float dragCoef;
    public float area;
    public float engineTuningCoef;
    public float nitroTime;
    /// <summary>
    /// These are whole-number RPMs, unlike the float ratios in gearbox.gearRatio, and index 0 is
    /// not a gear.
    /// </summary>
    public int[] gears;
    public TractionType tractionType;

    public float EngineUpgradePercent;
    public float TransmissionUpgradepercent;
    public float TireUpgradePercent;
    public float TurboUpgradePercent;
    public float NitroUpgradePercent;
    public float BodyUpgradePercent;
    public float ExhaustUpgradePercent;

    public Gearbox gearbox;
    public CarSounds carSounds;

    /// <summary>
    /// [Serializable] lets Unity save and show this nested class inside CarProperties; without it
    /// the gearbox field would not be serialized.
    /// </summary>
    [System.Serializable]
    public class Gearbox
    {
        public float[] gearRatio;
        public float finalDriveRatio;
        public float shiftTime;
    }

    /// <summary>
    /// It has the same attribute as Gearbox, so the clips and limits are saved with the prefab.
    /// </summary>
    [System.Serializable]
    public class CarSounds
    {
        public AudioClip gearShift;
        public AudioClip shiftPerfect;
        public AudioClip shiftLate;
        public AudioClip blowOffValveSound;
        public AudioClip loopEngineHigh;
        public AudioClip loopEngineLow;
        public AudioClip turboSound;
        public AudioClip startEngine;
        public AudioClip skid;
        public AudioClip nitro;
        public AudioClip revSound;
        public AudioClip finishSound;

        /// <summary>
        /// Pitch comes in min/max pairs for each engine loop, while volume has only minimums.
        /// </summary>
        public float minPitchLoopEngineHigh;
        public float maxPitchLoopEngineHigh;
        public float minPitchLoopEngineLow;
        public float maxPitchLoopEngineLow;
        public float minVolumeLoopEngineHigh;
        public float minVolumeLoopEngineLow;
        public float secondToStartFlames;
        public float secondToHighPartRevSound;
    }
}
