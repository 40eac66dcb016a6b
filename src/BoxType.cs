/// <summary>
/// The ordinals are saved and appear in button names, so the order must not change; 4 is Ultimate
/// and 11/12 are the weekly and monthly subscription crates.
/// </summary>
public enum BoxType
{
	Instant,
	Valuable,
	Racing,
	Champion,
	Ultimate,
	Special,
	Free,
	Pack1,
	Pack2,
	Pack3,
	Pack4,
	WeeklySubscription,
	MonthlySubscription
}
