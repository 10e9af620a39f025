// Stand-in for the device's share sheet (the phone's, not rebuilt here): prints what it is handed.
using System;
using System.IO;

public static class ShareSheet {
    /// <summary>Prints "[share] text file"; fails when the file does not exist.</summary>
    public static void Share(string text, string filePath) {
        if (!File.Exists(filePath)) {
            throw new FileNotFoundException("Nothing to share", filePath);
        }
        Console.WriteLine("[share] " + text + " " + filePath);
    }
}
