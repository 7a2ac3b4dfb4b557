using System.Collections.Generic;

/// <summary>
/// Values kept for one visit of a scene only (the selected item, each room's slider); AllDelete
/// forgets them when the scene is left.
/// </summary>
public static class Session
{
    private static readonly Dictionary<string, object> values = new Dictionary<string, object>();

    public static bool HasKey(string key)
    {
        return values.ContainsKey(key);
    }

    public static bool GetBoolean(string key, bool def = false)
    {
        object value;
        return values.TryGetValue(key, out value) && value is bool ? (bool)value : def;
    }

    public static void SetBoolean(string key, bool value)
    {
        values[key] = value;
    }

    public static float GetFloat(string key, float def)
    {
        object value;
        return values.TryGetValue(key, out value) && value is float ? (float)value : def;
    }

    public static void SetFloat(string key, float value)
    {
        values[key] = value;
    }

    public static void AllDelete()
    {
        values.Clear();
    }
}
