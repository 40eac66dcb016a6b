/// <summary>
/// A car whose blueprints the player collects: how many are still missing, and whether it was bought.
/// </summary>
[System.Serializable]
public class DealerCar
{
	public string carName;
	public int remainingBlueprints;
	public bool wasBuyied;

	public DealerCar(string carName, int remainingBlueprints, bool wasBuyied = false)
	{
		this.carName = carName;
		this.remainingBlueprints = remainingBlueprints;
		this.wasBuyied = wasBuyied;
	}
}
