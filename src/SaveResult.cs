/// <summary>
/// Outcome of a SaveManager load or save; FAIL comes with the reason in the message.
/// </summary>
public enum SaveResult
{
    SUCCESS,
    FAIL
}
