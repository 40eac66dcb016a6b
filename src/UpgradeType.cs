/// <summary>
/// A car's upgrades are kept in this order and counted by the number of names, so there are
/// exactly seven; each name is also a category button's name.
/// </summary>
public enum UpgradeType
{
	Engine,
	Transmission,
	Tire,
	Turbo,
	Nitro,
	Body,
	Exhaust
}
