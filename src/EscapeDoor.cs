using UnityEngine;

/// <summary>
/// The escape door: opens at the end of a stage's door sequence.
/// </summary>
public class EscapeDoor : MonoBehaviour
{
    public bool IsOpen { get; private set; }

    public void Open(bool isfirst)
    {
        IsOpen = true;
        gameObject.SetActive(true);
    }
}
