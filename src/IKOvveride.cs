/// <summary>
/// This is a parameterless callback, so handlers learn nothing about the driver that raised it.
/// </summary>
public delegate void IKOvveride();
