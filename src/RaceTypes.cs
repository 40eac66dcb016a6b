/// <summary>
/// Each name is also the race table's name and a text key.
/// </summary>
public enum RaceTypes
{
	Championship,
	Ladder,
	Multicar,
	PilotChallenge,
	WeeklyChampionship,
	MonthlyChampionship,
	TimeTrial,
	QuickRace,
	MirrorChallenge,
	Multiplayer,
	Drag
}
