/*
 * Stores bools and nullable DateTimes in PlayerPrefs as ints and strings.
 */
using System;
using UnityEngine;

public static class PlayerPrefsEx
{
    public static bool GetBool(string key, bool defaultValue = false)
    {
        // Any nonzero stored int reads as true. The default goes through the same encoding, so a
        // missing key returns the default.
        return Convert.ToBoolean(PlayerPrefs.GetInt(key, Convert.ToInt32(defaultValue)));
    }

    public static void SetBool(string key, bool value)
    {
        PlayerPrefs.SetInt(key, Convert.ToInt32(value));
    }

    public static DateTime? GetNullableDateTime(string key, DateTime? defaultValue = null)
    {
        var s = PlayerPrefs.GetString(key, ToString(defaultValue));
        // A null value is kept as the text "null". Any other stored text must be a ToBinary
        // number, or long.Parse throws.
        return s == "null" ? null : (DateTime?)DateTime.FromBinary(long.Parse(s));
    }

    public static void SetNullableDateTime(string key, DateTime? value)
    {
        PlayerPrefs.SetString(key, ToString(value));
    }

    static string ToString(DateTime? dateTime)
    {
        // ToBinary keeps the DateTime's Kind, so local and UTC values read back as they were
        // written.
        return dateTime.HasValue ? dateTime.Value.ToBinary().ToString() : "null";
    }
}
