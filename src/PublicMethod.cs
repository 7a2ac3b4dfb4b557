using System;
using System.Text;
using UnityEngine;

/// <summary>
/// Small helpers shared by every scene.
/// </summary>
public static class PublicMethod
{
    /// <summary>
    /// Joins the arguments' texts into one string.
    /// </summary>
    public static string StringBuild(params object[] args)
    {
        var builder = new StringBuilder();
        foreach (var arg in args)
        {
            builder.Append(arg);
        }
        return builder.ToString();
    }

    /// <summary>
    /// Escapes text for a URL (a mailto subject): UTF-8 percent-encoding, spaces as %20.
    /// </summary>
    public static string MyEscapeURL(string s)
    {
        return Uri.EscapeDataString(s);
    }

    /// <summary>
    /// The device's tilt, as the accelerometer gives it.
    /// </summary>
    public static Vector3 Acceleration()
    {
        return Input.acceleration;
    }
}
