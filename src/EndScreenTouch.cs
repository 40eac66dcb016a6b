/// <summary>
/// A callback type that takes no arguments and returns nothing, for the end of a screen touch.
/// </summary>
public delegate void EndScreenTouch();
