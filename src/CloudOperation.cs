/// <summary>
/// A callback type that hands each handler an Operation together with its ResultOperation.
/// </summary>
public delegate void CloudOperation(Operation operation, ResultOperation result);
