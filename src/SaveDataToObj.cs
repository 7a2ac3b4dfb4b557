using System.Globalization;
using EscapeSystem;
using UnityEngine;

/// <summary>
/// An object's saved state: shown, its renderer, its collider and its colour. Save() keeps it in
/// the active stage's section under the object's path; Load() puts it back at the stage's start.
/// </summary>
public class SaveDataToObj : MonoBehaviour
{
    private bool isrenderer = true;
    private bool iscoll2d = true;

    public bool IsActive
    {
        get { return gameObject.activeSelf; }
        set { gameObject.SetActive(value); }
    }

    /// <summary>
    /// The object is seen: shown, with its renderer on. False once an item is taken.
    /// </summary>
    public bool IsRenderer
    {
        get { var r = GetComponent<SpriteRenderer>(); return IsActive && (r != null ? r.enabled : isrenderer); }
        set { var r = GetComponent<SpriteRenderer>(); if (r != null) r.enabled = value; isrenderer = value; }
    }

    public bool IsColl2D
    {
        get { var c = GetComponent<Collider2D>(); return c != null ? c.enabled : iscoll2d; }
        set { var c = GetComponent<Collider2D>(); if (c != null) c.enabled = value; iscoll2d = value; }
    }

    public Color SpriteColor
    {
        get { var r = GetComponent<SpriteRenderer>(); return r != null ? r.color : Color.white; }
        set { var r = GetComponent<SpriteRenderer>(); if (r != null) r.color = value; }
    }

    /// <summary>
    /// The save key: the names from the scene root down to this object.
    /// </summary>
    private string SaveKey
    {
        get
        {
            string path = name;
            for (var t = transform.parent; t != null; t = t.parent)
            {
                path = t.name + "/" + path;
            }
            return "obj:" + path;
        }
    }

    public void Save()
    {
        var c = SpriteColor;
        SaveDataUtility.SetString(SceneMerge.GetActiveSceneName(), SaveKey, string.Format(CultureInfo.InvariantCulture, "{0},{1},{2},{3},{4},{5},{6}", IsActive, IsRenderer, IsColl2D, c.r, c.g, c.b, c.a));
    }

    /// <summary>
    /// Puts back the state saved before, if there is one.
    /// </summary>
    public void Load()
    {
        string saved = SaveDataUtility.GetString(SceneMerge.GetActiveSceneName(), SaveKey, string.Empty);
        if (saved == string.Empty)
        {
            return;
        }
        var v = saved.Split(',');
        IsRenderer = bool.Parse(v[1]);
        IsColl2D = bool.Parse(v[2]);
        SpriteColor = new Color(float.Parse(v[3], CultureInfo.InvariantCulture), float.Parse(v[4], CultureInfo.InvariantCulture), float.Parse(v[5], CultureInfo.InvariantCulture), float.Parse(v[6], CultureInfo.InvariantCulture));
        IsActive = bool.Parse(v[0]);
    }
}
