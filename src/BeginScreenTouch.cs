/// <summary>
/// A callback type that takes no arguments and returns nothing, for the start of a screen touch.
/// </summary>
public delegate void BeginScreenTouch();
