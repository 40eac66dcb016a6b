/// <summary>
/// The ordinal is the shop order and the suffix of the buy button's name.
/// </summary>
public enum ShopProductNames
{
	RookiePack,
	AdvancedPack,
	ProfessionalPack,
	RacerPack,
	DominatorPack,
	ChampionPack,
	RookiePackCoins,
	AdvancedPackCoins,
	ProfessionalPackCoins,
	RacerPackCoins,
	DominatorPackCoins,
	ChampionPackCoins,
	AdsFree,
	Subscription
}
