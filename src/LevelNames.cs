/// <summary>
/// Each name is also a scene; the values run from 0 without gaps, so a random index can be cast.
/// </summary>
public enum LevelNames
{
	Level_1_Forest,
	Level_2_City,
	Level_3_Nevada,
	Level_4_Airport,
	Level_5_Airport,
	Level_6_City_Night
}
