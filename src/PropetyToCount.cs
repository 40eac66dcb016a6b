/// <summary>
/// Three countable properties; WinRaces is 0 and so the default value.
/// </summary>
public enum PropetyToCount
{
	WinRaces,
	PerfectStarts,
	PerfectShifts
}
