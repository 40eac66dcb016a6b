/// <summary>
/// Only imported with using static; it declares nothing.
/// </summary>
public static class CarGarageMenu
{
}
