/// <summary>
/// Four shift ratings, with ordinals Early 0, Good 1, Perfect 2, Late 3.
/// </summary>
public enum ShiftPerformance
{
	Early,
	Good,
	Perfect,
	Late
}
