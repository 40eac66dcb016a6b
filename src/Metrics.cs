/// <summary>
/// Metric (km/h) is 0, the default; the setting is saved.
/// </summary>
public enum Metrics
{
	Metric,
	Imperial
}
