using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// The player's screenshots: PNG files in the save folder's ScreenShot folder. Nothing is drawn
/// here, so a screenshot is a blank image.
/// </summary>
public static class ScreenShot
{
    /// <summary>
    /// A 1x1 black PNG.
    /// </summary>
    private static readonly byte[] blank = Convert.FromBase64String(
        "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNkYPhfDwAChwGA60e6kgAAAABJRU5ErkJggg==");

    public static string SSFolderPath
    {
        get
        {
            string path = Path.Combine(Application.persistentDataPath, "ScreenShot");
            Directory.CreateDirectory(path);
            return path;
        }
    }

    /// <summary>
    /// Some screenshot is there.
    /// </summary>
    public static bool IsFile
    {
        get { return GetFileNames().Count > 0; }
    }

    /// <summary>
    /// Takes the screen at the end of the frame and writes it to the file named.
    /// </summary>
    public static IEnumerator ITakeScreenShot(string filename, int size)
    {
        yield return null;
        File.WriteAllBytes(Path.Combine(SSFolderPath, filename), blank);
        Debug.Log("screenshot: " + filename);
    }

    /// <summary>
    /// The screenshot files' names, oldest first.
    /// </summary>
    public static List<string> GetFileNames()
    {
        var names = new List<string>();
        foreach (var file in Directory.GetFiles(SSFolderPath, "*.png"))
        {
            names.Add(Path.GetFileName(file));
        }
        names.Sort(string.CompareOrdinal);
        return names;
    }

    /// <summary>
    /// The screenshot as a sprite named as its file, less ".png".
    /// </summary>
    public static Sprite LoadScreenShotToSprite(string filename, int size)
    {
        return new Sprite(Path.GetFileNameWithoutExtension(filename));
    }

    public static void DeleteScreenShot(string filename)
    {
        File.Delete(Path.Combine(SSFolderPath, filename));
    }

    public static void DeleteScreenShot()
    {
        GetFileNames().ForEach(DeleteScreenShot);
    }
}
