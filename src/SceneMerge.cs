using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Joins the shared scenes to a stage: the UI scene is added to the stage scene.
/// </summary>
public static class SceneMerge
{
    private static readonly string[] scenes = { "UI" };

    /// <summary>
    /// Adds each shared scene not loaded yet, and waits until they stand.
    /// </summary>
    public static IEnumerator LoadScenes()
    {
        foreach (var name in scenes)
        {
            if (!GetScene(name).isLoaded)
            {
                SceneManager.LoadScene(name, LoadSceneMode.Additive);
            }
        }
        foreach (var name in scenes)
        {
            while (!GetScene(name).isLoaded)
            {
                yield return null;
            }
        }
    }

    public static Scene GetScene(string name)
    {
        return SceneManager.GetSceneByName(name);
    }

    public static string GetActiveSceneName()
    {
        return SceneManager.GetActiveScene().name;
    }

    /// <summary>
    /// The stage number of the active scene: NN of "StageNN", 1 to 7; 0 outside the stages.
    /// </summary>
    public static int GetActiveSceneID()
    {
        int id;
        string name = GetActiveSceneName() ?? string.Empty;
        return name.StartsWith("Stage") && int.TryParse(name.Substring(5), out id) ? id : 0;
    }

    /// <summary>
    /// The stage after the active one; after the last stage, the title. The last room comes after
    /// Stage06 only once it is open; until then, the stage select.
    /// </summary>
    public static string NextStageSceneName()
    {
        int id = GetActiveSceneID();
        if (id == 6 && !EscapeSystem.SaveDataUtility.GetBool("Stage", "最後の教室_解放", false))
        {
            return "Select";
        }
        return id >= 1 && id < 7 ? PublicMethod.StringBuild("Stage", (id + 1).ToString("D2")) : "Home";
    }
}
