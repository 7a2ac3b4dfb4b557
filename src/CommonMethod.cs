using UnityEngine;

/// <summary>
/// Helpers placed in the scene, handed the stage's manager.
/// </summary>
public class CommonMethod : MonoBehaviour
{
    public void Init(BaseGameManager m)
    {
    }
}
