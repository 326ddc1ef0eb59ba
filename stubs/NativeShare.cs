// Stand-in for the native share plugin: prints what it would share.
using System;

public static class NativeShare
{
    public static void ShareScreenshotWithText(UnityEngine.MonoBehaviour caller, string title, string text, string fileName)
    {
        Console.WriteLine("[Share] " + title + ": " + text + " (screenshot " + fileName + ")");
    }
}
