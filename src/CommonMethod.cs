using UnityEngine;

/// <summary>
/// Holds the stage's manager for helpers placed in the scene.
/// </summary>
public class CommonMethod : MonoBehaviour
{
    public BaseGameManager GetManager { get; private set; }

    public void Init(BaseGameManager m)
    {
        GetManager = m;
    }
}
