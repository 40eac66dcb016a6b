/// <summary>
/// Three operations; Save is 0, so an unset value reads as Save.
/// </summary>
public enum Operation
{
	Save,
	Load,
	Login
}
