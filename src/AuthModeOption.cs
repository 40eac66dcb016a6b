/// <summary>
/// Three authentication mode choices, with Auth as the zero default value.
/// </summary>
public enum AuthModeOption
{
	Auth,
	AuthOnce,
	AuthOnceWss
}
