using UnityEngine;

/// <summary>
/// The phone's light inside a close-up: on while the phone light is switched on.
/// </summary>
public class SPLight : MonoBehaviour
{
    public bool IsEnable
    {
        get { return gameObject.activeSelf; }
        set { gameObject.SetActive(value); }
    }
}
