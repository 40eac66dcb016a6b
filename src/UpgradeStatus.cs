/// <summary>
/// Five upgrade states; Available is 0, the value of an unset field.
/// </summary>
public enum UpgradeStatus
{
	Available,
	InProgress,
	ReadyToInstall,
	Installed,
	Locked
}
