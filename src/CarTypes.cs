/// <summary>
/// Car category read into each Cars table row's Type; Regular is 0.
/// </summary>
public enum CarTypes
{
	Regular,
	Rare,
	Legendary,
	Exclusive
}
