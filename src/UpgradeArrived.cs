/// <summary>
/// A parameterless callback; handlers learn nothing about which upgrade arrived.
/// </summary>
public delegate void UpgradeArrived();
