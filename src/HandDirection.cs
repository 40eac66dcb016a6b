/// <summary>
/// Bottom is the zero default.
/// </summary>
public enum HandDirection
{
	Bottom,
	Left,
	Right,
	Top
}
