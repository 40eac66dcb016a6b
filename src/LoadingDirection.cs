/// <summary>
/// Two loading directions; TopToBottom is 0 and so the default value.
/// </summary>
public enum LoadingDirection
{
	TopToBottom,
	None_UseInterfaceAnimation
}
