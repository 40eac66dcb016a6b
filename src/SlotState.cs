/// <summary>
/// Empty is 0, the value of a fresh save.
/// </summary>
public enum SlotState
{
	Empty,
	Available,
	InProgress,
	ReadyToOpen
}
