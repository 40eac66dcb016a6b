/// <summary>
/// Three kinds of loaded content; Scene is 0, the default value.
/// </summary>
public enum LoadingType
{
	Scene,
	Interface,
	Popup
}
