/// <summary>
/// The name is shown as is; 0 means no difficulty, and the map gives 1 to 5.
/// </summary>
public enum DiffiultyLevel
{
	None,
	VeryEasy,
	Easy,
	Medium,
	Hard,
	VeryHard
}
