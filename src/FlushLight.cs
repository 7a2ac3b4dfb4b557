using UnityEngine;

/// <summary>
/// The torch's flicker. Nothing is lit here: it keeps whether it plays.
/// </summary>
public class FlushLight : MonoBehaviour
{
    public bool IsPlaying { get; private set; }

    public void Init()
    {
        IsPlaying = false;
    }

    public void Play()
    {
        IsPlaying = true;
    }
}
