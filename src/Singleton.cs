using UnityEngine;

/// <summary>
/// Scene singleton base: Instance is the live T of the loaded scenes, or null when there is none.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    public static T Instance
    {
        get { return FindObjectOfType<T>(); }
    }
}
