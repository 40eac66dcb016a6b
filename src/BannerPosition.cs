/// <summary>
/// Two banner placements, with TOP as the zero default and BOTTOM as the other.
/// </summary>
public enum BannerPosition
{
	TOP,
	BOTTOM
}
