using UnityEngine;

/// <summary>
/// The scene's ambient light, set from the brightness slider (0 to 1).
/// </summary>
public class Seven_AmbienteLight : MonoBehaviour
{
    public float Intensity { get; set; }
}
