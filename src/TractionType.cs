/// <summary>
/// Three drive layouts; Front is 0, the value of an unset field.
/// </summary>
public enum TractionType
{
	Front,
	Rear,
	Full
}
