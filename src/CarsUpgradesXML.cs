using System;

/// <summary>
/// One row of the "Upgrades" table: the stage prices and delivery times of one part in one tier.
/// Both arrays are indexed by stage number, so index 0 (no stage) holds 0 and the count of
/// nonzero prices is the number of stages.
/// </summary>
public class CarsUpgradesXML
{
    public int tier;
    public UpgradeType type;
    public int[] upgradePrices;
    public TimeSpan[] upgradeTimes;
}
