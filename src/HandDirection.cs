/// <summary>
/// No Top direction exists, and Bottom is the zero default.
/// </summary>
public enum HandDirection
{
	Bottom,
	Left,
	Right
}
