/// <summary>
/// Handlers get the name of the timer that ran out.
/// </summary>
public delegate void DailyRewardReady(string timerName);
