using System.Collections.Generic;
using SimpleJSON;


/// <summary>
/// Manager-styled class that holds the constants sent by the last login
/// </summary>
public static class AppConstants
{
    // The constants by key
    private static Dictionary<string, JSONNode> constants = new Dictionary<string, JSONNode>();

    #region public

    /// <summary>
    /// Replaces the constants with the keys of a login's constants object
    /// </summary>
    /// <param name='json'>The constants object; anything else leaves none</param>
    public static void Load(JSONNode json)
    {
        constants.Clear();
        JSONClass obj = json as JSONClass;
        if (obj == null)
        {
            return;
        }

        foreach (string key in obj.Keys)
        {
            constants[key] = obj[key];
        }
    }

    /// <summary>
    /// Gets a constant, or null when absent
    /// </summary>
    public static JSONNode Get(string key)
    {
        JSONNode value;
        return constants.TryGetValue(key, out value) ? value : null;
    }

    /// <summary>
    /// Sets value to the constant when it exists
    /// </summary>
    public static void SetIfExists(string key, ref float value)
    {
        JSONNode node = Get(key);
        if (node != null)
        {
            value = node.AsFloat;
        }
    }

    /// <summary>
    /// Sets value to the constant when it exists
    /// </summary>
    public static void SetIfExists(string key, ref int value)
    {
        JSONNode node = Get(key);
        if (node != null)
        {
            value = node.AsInt;
        }
    }

    #endregion
}
