using System;
using System.Collections.Generic;

/// <summary>
/// A car the player owns: its paint and rims, one upgrade per UpgradeType in the enum's order, and
/// its tuning. Two MyCar are equal when they name the same car, so a list holds each car once.
/// </summary>
[Serializable]
public class MyCar
{
    public string carName;
    public int tier;
    public UpgradeVisual upgradeVisual;
    public bool manualGearbox;
    public List<UpgradeMechanic> upgradeMechanic;
    public FineTuning fineTuning;

    public MyCar(string carName, int tier, UpgradeVisual upgradeVisual, bool manualGearbox)
    {
        this.carName = carName;
        this.tier = tier;
        this.upgradeVisual = upgradeVisual;
        this.manualGearbox = manualGearbox;

        // CarEngine reads the upgrades by index, so they go in the enum's order.
        upgradeMechanic = new List<UpgradeMechanic>();
        foreach (UpgradeType type in Enum.GetValues(typeof(UpgradeType)))
        {
            upgradeMechanic.Add(new UpgradeMechanic(type));
        }
        fineTuning = new FineTuning();
    }

    /// <summary>
    /// The sum of the levels of all parts.
    /// </summary>
    public int GetNrOfUpgrades()
    {
        int total = 0;
        for (int i = 0; i < upgradeMechanic.Count; i++)
        {
            total += upgradeMechanic[i].UpgradeNumber;
        }
        return total;
    }

    public override bool Equals(object obj)
    {
        MyCar other = obj as MyCar;
        return other != null && other.carName == carName;
    }

    public override int GetHashCode()
    {
        return carName == null ? 0 : carName.GetHashCode();
    }
}
