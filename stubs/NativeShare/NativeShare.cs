// Stand-in for the NativeShare plugin (the phone's share sheet is not available here): a share is
// accepted and goes nowhere.
public class NativeShare
{
    public static void Share(string body, string filePath, string url, string subject, string mimeType, bool chooser, string chooserText)
    {
    }
}
