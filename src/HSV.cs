using System;
using UnityEngine;

/// <summary>
/// A colour as hue, saturation and value (each 0 to 1), with its alpha.
/// </summary>
[Serializable]
public class HSV
{
    public float h;
    public float s;
    public float v;
    public float a;

    public HSV(Color c)
    {
        float max = Math.Max(c.r, Math.Max(c.g, c.b));
        float min = Math.Min(c.r, Math.Min(c.g, c.b));
        float d = max - min;
        v = max;
        s = max > 0f ? d / max : 0f;
        a = c.a;
        if (d <= 0f)
        {
            h = 0f;
        }
        else if (max == c.r)
        {
            h = ((c.g - c.b) / d + 6f) % 6f / 6f;
        }
        else if (max == c.g)
        {
            h = ((c.b - c.r) / d + 2f) / 6f;
        }
        else
        {
            h = ((c.r - c.g) / d + 4f) / 6f;
        }
    }
}
