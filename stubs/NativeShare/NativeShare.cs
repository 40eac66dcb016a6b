// Stand-in for the NativeShare plugin (the phone's share sheet is not available here): each share is
// recorded in NativeShare.SharedTexts.
using System.Collections.Generic;

public class NativeShare
{
    public static readonly List<string> SharedTexts = new List<string>();

    public static void Share(string body, string filePath, string url, string subject, string mimeType, bool chooser, string chooserText)
    {
        SharedTexts.Add(body);
    }
}
