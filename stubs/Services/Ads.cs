// Stand-in for the ad services (AdManager, AdInterstitial, AdEscapeBaner, GameAd): no ad is loaded here; each prints what it would show.
using System;
using UnityEngine;

public class AdManager : MonoBehaviour
{
    public static AdManager Instance { get { return FindObjectOfType<AdManager>(); } }

    /// <summary>Whether an ad is loaded: never here.</summary>
    public static bool IsAd { get { return false; } }

    public void BannerShow(string name) { Console.WriteLine("ad: banner " + name + " would show"); }
    public void BannerHide(string name = "") { Console.WriteLine("ad: banner " + name + " hidden"); }
    public void RectangleShow(string name) { Console.WriteLine("ad: rectangle " + name + " would show"); }
    public void RectangleHide(string name = "") { Console.WriteLine("ad: rectangle " + name + " hidden"); }
    public void IconShow() { Console.WriteLine("ad: icon would show"); }
}

public class AdInterstitial : MonoBehaviour
{
    public static AdInterstitial Instance { get { return FindObjectOfType<AdInterstitial>(); } }
    public static bool IsExclusion { get; set; }

    public void AdSettingLoad() { Console.WriteLine("ad: interstitial settings would load"); }
    public void FullScreenAdShow() { Console.WriteLine("ad: full-screen ad would show"); }
    public void StageSelectAdShow() { Console.WriteLine("ad: stage-select ad would show"); }
}

public class AdEscapeBaner : MonoBehaviour
{
    public void Show() { Console.WriteLine("ad: other-escape banner would show"); }
    public void Hide() { Console.WriteLine("ad: other-escape banner hidden"); }
}

public class GameAd : MonoBehaviour
{
    public void MenuAd() { Console.WriteLine("ad: menu ad would show"); }
}
