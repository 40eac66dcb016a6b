/// <summary>
/// Four free-coin categories, numbered 0 to 3 in the order they are declared.
/// </summary>
public enum FreeCoinsCategory
{
	InstallGame,
	SubscribeYoutube,
	SubscribeInstagram,
	LikeFacebook
}
