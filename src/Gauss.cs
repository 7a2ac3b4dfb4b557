using UnityEngine;

/// <summary>
/// The Gaussian blur on the close-up camera; nothing is drawn here, it is on or off.
/// </summary>
public class Gauss : MonoBehaviour
{
}
