/// <summary>
/// One row of the "TimeTrial" table: the target time in seconds for race raceNumber of a tier.
/// </summary>
public class TimeTrialXML
{
    public int tier;
    public int raceNumber;
    public float time;
    public int winPrize;
    public int distance;
}
