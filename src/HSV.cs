using System;
using UnityEngine;

/// <summary>
/// A colour as hue, saturation and value; nothing here reads its parts.
/// </summary>
[Serializable]
public class HSV
{
    public HSV(Color c)
    {
    }
}
