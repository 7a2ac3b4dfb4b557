using UnityEngine;

/// <summary>
/// The torch's flicker. Nothing is lit here: it keeps whether it plays, and whether the background
/// flicker is stopped while a close-up is open.
/// </summary>
public class FlushLight : MonoBehaviour
{
    public bool IsPlaying { get; private set; }

    public bool IsBgStop { get; private set; }

    public void Init()
    {
        IsPlaying = false;
        IsBgStop = false;
    }

    public void Init(BaseGameManager m)
    {
        Init();
    }

    public void Play()
    {
        IsPlaying = true;
    }

    public void BgFlushStop(bool stop)
    {
        IsBgStop = stop;
    }
}
