/// <summary>
/// Each name is also the prefab under Resources/Interfaces.
/// </summary>
public enum GUIInterfaceNames
{
	TopBar,
	InGameInterface,
	MapInterface,
	MultiplayerInterface,
	MultiplayerWaitingInterface
}
