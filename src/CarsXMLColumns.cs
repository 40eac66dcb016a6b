/// <summary>
/// One row of the "Cars" table. Tier 99 holds the subscription cars; NrOfParts is the number of
/// blueprints needed to unlock the car and CarPrice its price in dollars. CarName has no '_',
/// since timer and button names are split there.
/// </summary>
public class CarsXMLColumns
{
    public string CarName;
    public CarTypes Type;
    public int Tier;
    public int NrOfParts;
    public int CarPrice;
    public bool manual;
}
