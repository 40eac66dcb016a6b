/// <summary>
/// Two fade tween directions, with FadeTo as the zero default value.
/// </summary>
public enum FadeTween
{
	FadeTo,
	FadeFrom
}
