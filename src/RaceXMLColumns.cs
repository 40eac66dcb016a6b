using System.Collections.Generic;

/// <summary>
/// One row of a race table (Championship, Ladder, ...): race RaceNumber of a tier, numbered from 1.
/// BotType names the opponents' cars, one per opponent; Distance is in metres (402 or 804).
/// </summary>
public class RaceXMLColumns
{
    public int Tier;
    public int RaceNumber;
    public int WinPrize;
    public int NrOfUpgrades;
    public List<string> BotType;
    public int Distance;
}
