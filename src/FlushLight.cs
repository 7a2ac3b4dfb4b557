using UnityEngine;

/// <summary>
/// The torch's flicker, stopped in the background while a close-up is open. Nothing is lit here.
/// </summary>
public class FlushLight : MonoBehaviour
{
    public void Init()
    {
    }

    public void Init(BaseGameManager m)
    {
    }

    public void Play()
    {
    }

    public void BgFlushStop(bool stop)
    {
    }
}
