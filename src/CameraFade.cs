using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The screen fade and scene transition. One fade object lives across scenes; a fade covers the
/// screen (out), does its work while covered, and uncovers it (in) unless the fade lock holds it.
/// </summary>
public class CameraFade : MonoBehaviour
{
    public enum Mode
    {
        In,
        Out
    }

    private static CameraFade instance;

    private bool isfadelock;
    private bool isactive;
    private bool isloadingtextshow = true;
    private float alpha;

    private static CameraFade GetInstance
    {
        get
        {
            if (instance == null)
            {
                var obj = new GameObject("CameraFade");
                DontDestroyOnLoad(obj);
                instance = obj.AddComponent<CameraFade>();
            }
            return instance;
        }
    }

    /// <summary>
    /// A fade is running: buttons ignore taps meanwhile.
    /// </summary>
    public static bool IsActive
    {
        get { return GetInstance.isactive; }
    }

    /// <summary>
    /// Keeps the screen covered: a fade waits for the lock to open before it uncovers.
    /// </summary>
    public static bool IsFadeLock
    {
        get { return GetInstance.isfadelock; }
        set { GetInstance.isfadelock = value; }
    }

    public static bool IsLoadingTextShow
    {
        get { return GetInstance.isloadingtextshow; }
        set { GetInstance.isloadingtextshow = value; }
    }

    /// <summary>
    /// How much of the screen is covered, 0 (clear) to 1 (covered).
    /// </summary>
    public static float GetAlpha
    {
        get { return GetInstance.alpha; }
    }

    // The fade's camera and its texture (which one, its colour, its turn) are drawn by the
    // engine; nothing is drawn here.
    public static void SetCameraActive(bool active)
    {
    }

    public static void SetFadeTexture(int index)
    {
    }

    public static void SetFadeTextureColor(Color c)
    {
    }

    public static void SetFadeTextureRote(Vector3 euler)
    {
    }

    public static void SetFadeTextureRote(Quaternion q)
    {
    }

    public static void AddFadeTextureRote(Vector3 euler)
    {
    }

    /// <summary>
    /// A plain fade: Out uncovers the screen, In covers it. A fade already running is waited for.
    /// </summary>
    public static Coroutine Start(Mode mode, float time)
    {
        var fade = GetInstance;
        return fade.StartCoroutine(fade.IStart(mode, time));
    }

    public static Coroutine Trans(float interval, Action onCovered)
    {
        return Trans(interval, 0f, onCovered);
    }

    public static Coroutine Trans(float interval, float wait, Action onCovered)
    {
        var fade = GetInstance;
        return fade.StartCoroutine(fade.ITrans(interval, wait, onCovered, null, null));
    }

    /// <summary>
    /// A flash in the colour given (the camera's white flash).
    /// </summary>
    public static Coroutine Trans(float interval, float wait, Color color, Action onCovered)
    {
        SetFadeTextureColor(color);
        return Trans(interval, wait, onCovered);
    }

    public static Coroutine Trans(float interval, string scenename)
    {
        return Trans(interval, scenename, 0f);
    }

    public static Coroutine Trans(float interval, string scenename, float wait)
    {
        var fade = GetInstance;
        return fade.StartCoroutine(fade.ITrans(interval, wait, null, null, scenename));
    }

    /// <summary>
    /// Runs the coroutine while covered, then loads the scene.
    /// </summary>
    public static Coroutine Trans(float interval, string scenename, IEnumerator onCovered)
    {
        var fade = GetInstance;
        return fade.StartCoroutine(fade.ITrans(interval, 0f, null, onCovered, scenename));
    }

    public static IEnumerator ILoadingTextFadeOut(float time)
    {
        yield return new WaitForSeconds(time);
        IsLoadingTextShow = false;
    }

    private IEnumerator IStart(Mode mode, float time)
    {
        yield return new WaitWhile(() => isactive);
        isactive = true;
        yield return IFade(mode == Mode.Out ? 0f : 1f, time);
        isactive = false;
    }

    private IEnumerator ITrans(float interval, float wait, Action onCovered, IEnumerator coveredevent, string scenename)
    {
        yield return new WaitWhile(() => isactive);
        isactive = true;
        yield return IFade(1f, interval);
        if (onCovered != null)
        {
            onCovered();
        }
        if (coveredevent != null)
        {
            yield return coveredevent;
        }
        if (!string.IsNullOrEmpty(scenename))
        {
            SceneManager.LoadScene(scenename);
            yield return null;
        }
        yield return new WaitForSeconds(wait);
        yield return new WaitWhile(() => isfadelock);
        yield return IFade(0f, interval);
        isactive = false;
    }

    private IEnumerator IFade(float to, float time)
    {
        float from = alpha;
        for (float t = 0f; t < time; t += Time.deltaTime)
        {
            alpha = Mathf.Lerp(from, to, t / time);
            yield return null;
        }
        alpha = to;
    }
}
