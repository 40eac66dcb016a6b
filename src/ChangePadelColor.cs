/// <summary>
/// Handlers get how well the last gear shift was timed.
/// </summary>
public delegate void ChangePadelColor(ShiftPerformance shiftPerformance);
