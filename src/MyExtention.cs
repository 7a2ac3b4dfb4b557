using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Extension methods shared by every scene.
/// </summary>
public static class MyExtention
{
    /// <summary>
    /// The T components under the object (not on the object itself), depth first in child order.
    /// </summary>
    public static List<T> GetAllChildren<T>(this Transform t, bool includeInactive = false)
    {
        var list = new List<T>();
        for (int i = 0; i < t.childCount; i++)
        {
            var child = t.GetChild(i);
            if (!includeInactive && !child.gameObject.activeSelf)
            {
                continue;
            }
            var c = child.GetComponent<T>();
            if (c != null)
            {
                list.Add(c);
            }
            list.AddRange(child.GetAllChildren<T>(includeInactive));
        }
        return list;
    }

    public static List<T> GetAllChildren<T>(this GameObject g, bool includeInactive = false)
    {
        return g.transform.GetAllChildren<T>(includeInactive);
    }

    /// <summary>
    /// The same keys in the same order.
    /// </summary>
    public static bool ListEqual(this List<int> a, List<int> b)
    {
        if (a == null || b == null || a.Count != b.Count)
        {
            return false;
        }
        for (int i = 0; i < a.Count; i++)
        {
            if (a[i] != b[i])
            {
                return false;
            }
        }
        return true;
    }

    public static bool HasFlag(this int value, int flag)
    {
        return (value & flag) == flag;
    }

    /// <summary>
    /// The text typed, spaces left out, is the answer.
    /// </summary>
    public static bool MultipleConsistent(this string s, string answer)
    {
        return s != null && s.Trim() == answer;
    }

    /// <summary>
    /// A tilt read off the accelerometer (-1 to 1 g on one axis, 1 being 180 degrees round from
    /// upright) is within range degrees of center.
    /// </summary>
    public static bool RotationRange(this float angle, float center, float range)
    {
        return Mathf.Abs(angle * 180f - center) <= range;
    }

    public static void SetActive(this Component c, bool active)
    {
        c.gameObject.SetActive(active);
    }

    /// <summary>
    /// Shows the widget, or hides it: greyed out when iscolor, gone otherwise.
    /// </summary>
    public static void SetActive(this UIWidget w, bool iscolor, bool active)
    {
        if (iscolor)
        {
            w.gameObject.SetActive(true);
            w.SetColor(active ? Color.white : Color.gray);
        }
        else
        {
            w.gameObject.SetActive(active);
        }
    }

    public static Color SetColor(this Color c, float alpha)
    {
        c.a = alpha;
        return c;
    }

    public static void SetColor(this SpriteRenderer r, float alpha)
    {
        r.color = r.color.SetColor(alpha);
    }

    public static void SetColor(this UIWidget w, Color c)
    {
        w.color = c;
    }

    public static void SetColor(this UIWidget w, float alpha)
    {
        w.color = w.color.SetColor(alpha);
    }
}
