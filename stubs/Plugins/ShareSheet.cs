// Stand-in for the device's share sheet (the app's native share plug-in): prints the file it is given and keeps it.
using System;
using System.Collections.Generic;

public static class ShareSheet
{
    public static readonly List<string> Shared = new List<string>();
    public static void Show(string imagePath) { Shared.Add(imagePath); Console.WriteLine("[Share] " + imagePath); }
}
