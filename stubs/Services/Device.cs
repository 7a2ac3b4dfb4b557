// Stand-in for the native plug-ins (DeviceInfo, ActPackage package page, NGUIWebview, SocialConnector): each prints what it would do.
using System;
using UnityEngine;

public static class DeviceInfo
{
    public static string GetAndroidType { get { return "stand-in"; } }
    public static string GetAndroidAPILevel { get { return "0"; } }
}

public class NGUIWebview : MonoBehaviour
{
    public bool ViewStat { get; private set; }
    public void Hide() { ViewStat = false; Console.WriteLine("web view: hidden"); }
}

public static class SocialConnector
{
    public static void Share(string text, string url, string textureUrl)
    {
        Console.WriteLine("share: " + text + " " + url + " " + textureUrl);
    }
}

namespace ActTransmission
{
    /// <summary>The studio's package page: off here, so the title shows.</summary>
    public class ActPackage : MonoBehaviour
    {
        public bool EnableDisplay() { return false; }
        public void LoadUniWebView() { Console.WriteLine("package page: would load"); }
        public void Close() { Console.WriteLine("package page: closed"); }
    }
}
