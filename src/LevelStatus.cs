/// <summary>
/// Cast to the analytics progression status, so the values must match it.
/// </summary>
public enum LevelStatus
{
	Undefined,
	Start,
	Complete,
	Fail
}
