/// <summary>
/// Unavailable is 0, the value of a fresh save, and the only state from which an offer is armed.
/// </summary>
public enum SpecialOfferState
{
	Unavailable,
	Available,
	InProgress,
	LastChance,
	Empty
}
