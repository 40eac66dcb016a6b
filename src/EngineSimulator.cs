/*
 * Estimates a car's acceleration figures by stepping a fresh CarEngine at a fixed 0.01 s for at
 * most 5000 steps, or 50 simulated seconds. The engine shifts up whenever it asks to, and nitro
 * fires on reaching gear 3 for the engine's nitro time. The loop records when 100 and 160 km/h and
 * 402 and 804 m are first passed, and stops once all four are found. TuneBot runs it with no
 * upgrades and default tuning.
 */
using System;
using System.Collections.Generic;

[System.Serializable]
public class Stats
{
    /// <summary>
    /// A speed not reached within the step limit keeps 0 here.
    /// </summary>
    public float[] times = new float[2]; //0-100km/h, 0-160km/h
    /// <summary>
    /// A distance not reached keeps 1000.
    /// </summary>
    public float[] distanceTimes = new float[] { 1000, 1000 }; //402m, 804m
}

public class EngineSimulator
{
    public static Stats SimulateEngine(CarProperties properties, List<UpgradeMechanic> upgrades, FineTuning fineTuning)
    {
        Stats stats = new Stats();
        float[] speeds = new float[] { 100, 160 }; // km/h
        float[] distances = new float[] { 402, 804 }; //0.25miles, 0.5miles,
        CarEngine simEngine = new CarEngine(properties);
        simEngine.ApplyUpgrades(upgrades, fineTuning);
        // gears[0] serves as both the launch RPM and the idle RPM.
        float startRPM = properties.gears[0];
        simEngine.AccelerationPercent = startRPM / simEngine.MaxRPM;
        simEngine.SetIdleRPM(properties.gears[0]);

        float time = 0f;
        int followTime = 0;
        int followDistance = 0;
        float distance = 0f;
        bool foundAll = false;
        float dt = 0.01f;

        int prevGear = 0;
        bool useNitro = false;
        int maxCount = 5000;
        int count = 0;
        float nitroTime = simEngine.NitroTime;
        while (!foundAll && count < maxCount) {
            count++;
            simEngine.Move(dt);
            distance += simEngine.Velocity * dt;

            // Derived from the step count, so time does not drift through repeated float addition.
            time = count * dt;

            if(simEngine.RequireChange())
            {
                // Writes the RPM at this shift into properties.gears at the current gear index,
                // changing the caller's data, then shifts up one gear.
                properties.gears[simEngine.GearNumber] = (int)simEngine.EngineRPM;
                simEngine.ShiftGear(1, false);
            }

            if (prevGear != simEngine.GearNumber)
            {
                prevGear = simEngine.GearNumber;
                if(simEngine.GearNumber == 3)
                {
                    simEngine.UseNitro();
                    useNitro = true;
                }
            }

            if (useNitro)
            {
                nitroTime -= dt;
                if(nitroTime < 0)
                {
                    useNitro = false;
                    simEngine.StopNitro();
                }
            }

            //Stats
            if (followTime < speeds.Length && simEngine.VelocityKmh > speeds[followTime])
            {
                // Each step records at most one speed mark and one distance mark, so thresholds
                // are taken in order.
                stats.times[followTime] = time;
                followTime++;
            }

            if (followDistance < distances.Length && distance > distances[followDistance])
            {
                stats.distanceTimes[followDistance] = time;
                followDistance++;
            }
            if (followTime == speeds.Length && followDistance == distances.Length)
            {
                foundAll = true;
            }
        }
        return stats;
    }

    public static float TuneBot(CarProperties properties, float targetTime)
    {
        return SimulateEngine(properties, new List<UpgradeMechanic>(), new FineTuning()).distanceTimes[0];
    }
}

[System.Serializable]
public class FineTuning
{
    public float gearboxTuning;
    public float tireTuning;
    public float nitroTuning;

    /// <summary>
    /// All three factors default to 1, so new FineTuning() sets each to 1.
    /// </summary>
    public FineTuning(float gearboxTuning = 1f, float tireTuning = 1f, float nitroTuning = 1f)
    {
        this.gearboxTuning = gearboxTuning;
        this.tireTuning = tireTuning;
        this.nitroTuning = nitroTuning;
    }
}
