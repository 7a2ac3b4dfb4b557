using UnityEngine;

/// <summary>
/// Puts one of the ghosts into the picture just before a photo, and takes it away after.
/// </summary>
public class GhostGenerator : MonoBehaviour
{
    [SerializeField]
    private GameObject[] ghosts;

    /// <summary>
    /// The ghost in the picture, -1 when none.
    /// </summary>
    public int GhostIndex { get; private set; }

    public void Init()
    {
        Hide();
    }

    public void Generate(int index)
    {
        Hide();
        GhostIndex = index;
        if (ghosts != null && index >= 0 && index < ghosts.Length && ghosts[index] != null)
        {
            ghosts[index].SetActive(true);
        }
    }

    public void Hide()
    {
        GhostIndex = -1;
        if (ghosts == null)
        {
            return;
        }
        foreach (var ghost in ghosts)
        {
            if (ghost != null)
            {
                ghost.SetActive(false);
            }
        }
    }
}
