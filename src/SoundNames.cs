/// <summary>
/// The ordinal indexes AllSounds' clip names, so the order must match that list.
/// </summary>
public enum SoundNames
{
	ButtonBuyShopItem,
	ButtonBuyUpgrade,
	ButtonChampionshipIcon,
	ButtonDyno,
	ButtonGenericTap,
	ButtonInstallRims,
	ButtonOpenShopsAndDailyReward,
	ButtonPaint,
	ButtonPlay,
	ButtonRace,
	ButtonRaceIcon,
	CarUnlocked,
	Coins,
	CountdownBeep,
	CountdownGo,
	CounterSlotsFull,
	EndLevel_Music,
	Explosion,
	LooseSound,
	Music_Garage,
	PilotStretching,
	PilotTapWheel,
	SliderTune,
	UpgradeInstalled,
	WinSound
}
