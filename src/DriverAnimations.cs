/// <summary>
/// Each name is also the driver Animator's trigger.
/// </summary>
public enum DriverAnimations
{
	Start,
	Win,
	Lost,
	Damnyou
}
