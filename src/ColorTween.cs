/// <summary>
/// Two color tween directions, with ColorTo as the zero default value.
/// </summary>
public enum ColorTween
{
	ColorTo,
	ColorFrom
}
