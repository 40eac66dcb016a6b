/// <summary>
/// CameraManager indexes its cameras by these ordinals.
/// </summary>
public enum LevelCameras
{
	Interior,
	Exterior,
	Finish
}
