/// <summary>
/// Each name is also the prefab under Resources/Interfaces; GarageHomeInterface is 0, the default
/// screen.
/// </summary>
public enum MenuInterface
{
	GarageHomeInterface,
	MyCarsInterface,
	BuyCarsInterface,
	UpgradeInterface,
	TuneInterface,
	SelectVisualInterface,
	VisualInterface,
	RimsInterface
}
