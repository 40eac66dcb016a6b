/// <summary>
/// Five connection states; Disconnected is zero, so it is the default value.
/// </summary>
public enum ConnectionState
{
	Disconnected,
	Connecting,
	Connected,
	Disconnecting,
	InitializingApplication
}
