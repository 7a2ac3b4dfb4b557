using UnityEngine;

/// <summary>
/// Puts one of the ghosts into the picture just before a photo, and takes it away after.
/// </summary>
public class GhostGenerator : MonoBehaviour
{
    [SerializeField]
    private GameObject[] ghosts;

    public void Init()
    {
        Hide();
    }

    public void Generate(int index)
    {
        Hide();
        if (ghosts != null && index >= 0 && index < ghosts.Length && ghosts[index] != null)
        {
            ghosts[index].SetActive(true);
        }
    }

    public void Hide()
    {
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
