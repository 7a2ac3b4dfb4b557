using UnityEngine;

/// <summary>
/// The escape door: opens at the end of a stage's door sequence.
/// </summary>
public class EscapeDoor : MonoBehaviour
{
    public void Open(bool isfirst)
    {
        gameObject.SetActive(true);
    }
}
