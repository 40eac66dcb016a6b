/// <summary>
/// Handlers get the number of the slot whose box was opened.
/// </summary>
public delegate void BoxOpened(int slotNr);
