using UnityEngine;

/// <summary>
/// Booleans kept in PlayerPrefs as the ints 1 and 0.
/// </summary>
public static class PlayerPrefsX
{
    /// <summary>
    /// False when the key was never set.
    /// </summary>
    public static bool GetBool(string key)
    {
        return PlayerPrefs.GetInt(key, 0) == 1;
    }

    public static void SetBool(string key, bool value)
    {
        PlayerPrefs.SetInt(key, value ? 1 : 0);
    }
}
