/// <summary>
/// Ordered from 0 as the engine's quality levels, so the cast to int selects the matching one.
/// </summary>
public enum QualityLevel
{
	Low,
	Medium,
	High
}
