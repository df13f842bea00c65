/*
 * Small working replacement for the PlayerPrefsX helper: bools and arrays kept in PlayerPrefs,
 * each under the very key it is given.
 */
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class PlayerPrefsX
{
    public static void SetBool(string key, bool value) => PlayerPrefs.SetInt(key, value ? 1 : 0);

    public static bool GetBool(string key) => PlayerPrefs.GetInt(key) == 1;

    public static void SetBoolArray(string key, bool[] values) => SetArray(key, values.Select(v => v ? "1" : "0"));

    public static bool[] GetBoolArray(string key) => GetArray(key).Select(s => s == "1").ToArray();

    public static void SetIntArray(string key, int[] values) => SetArray(key, values.Select(v => v.ToString(CultureInfo.InvariantCulture)));

    public static int[] GetIntArray(string key) => GetArray(key).Select(s => int.Parse(s, CultureInfo.InvariantCulture)).ToArray();

    public static void SetFloatArray(string key, float[] values) => SetArray(key, values.Select(v => v.ToString("R", CultureInfo.InvariantCulture)));

    public static float[] GetFloatArray(string key) => GetArray(key).Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToArray();

    /// <summary>
    /// Arrays are saved here as comma-joined text, while the PlayerPrefsX script saves them as
    /// Base64-encoded bytes, so the two cannot read each other's saves.
    /// </summary>
    static void SetArray(string key, System.Collections.Generic.IEnumerable<string> items) => PlayerPrefs.SetString(key, string.Join(",", items));

    static string[] GetArray(string key)
    {
        string stored = PlayerPrefs.GetString(key);
        return stored.Length == 0 ? new string[0] : stored.Split(',');
    }
}
