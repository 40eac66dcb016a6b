/// <summary>
/// Each name is also the achievement's id.
/// </summary>
public enum AchievementName
{
	/// <summary>
	/// Members are in alphabetical order, not by rank, so a new one goes where it sorts; renaming a
	/// member also changes its id, since the two are the same text.
	/// </summary>
	achievement_car_collector,
	achievement_car_enthusiast,
	achievement_car_fanatic,
	achievement_first_of_many,
	achievement_good_racer,
	achievement_master_racer,
	achievement_master_shifter,
	achievement_performance_junkie,
	achievement_pro_racer,
	achievement_pro_shifter,
	achievement_purist,
	achievement_rookie_racer,
	achievement_start_master,
	achievement_start_pro,
	achievement_start_rookie,
	achievement_ultimate_collector,
	achievement_ultimate_racer,
	achievement_ultimate_shifter
}
