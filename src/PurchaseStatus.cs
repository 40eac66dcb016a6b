/// <summary>
/// Two outcomes; Success is 0, so an unset value reads as Success.
/// </summary>
public enum PurchaseStatus
{
	Success,
	Fail
}
