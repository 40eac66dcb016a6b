/// <summary>
/// Five prize kinds, each given an icon through PrizeIcons; Regular is 0.
/// </summary>
public enum PrizeType
{
	Regular,
	Rare,
	Legendary,
	Coins,
	Dollars
}
