/// <summary>
/// Each name is also a scene.
/// </summary>
public enum SceneNames
{
	Garage,
	Map,
	Tutorial,
	MainScene,
	MultiplayerWaiting
}
