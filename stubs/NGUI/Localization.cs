// Stand-in for NGUI: Localization, texts by key from the CSV table, in the chosen language.
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class Localization
{
    public delegate void OnLocalizeNotification();

    /// Called after the language changes or new texts are loaded (UILocalize listens).
    public static OnLocalizeNotification onLocalize;

    static readonly Dictionary<string, string[]> mDictionary = new Dictionary<string, string[]>();
    static string[] mLanguages = new string[0];
    static string mLanguage;
    static int mIndex = -1;

    public static string language
    {
        get
        {
            if (!string.IsNullOrEmpty(mLanguage)) return mLanguage;
            return mLanguages.Length > 0 ? mLanguages[0] : null;
        }
        set
        {
            if (mLanguage == value) return;
            mLanguage = value;
            SelectLanguage();
            if (onLocalize != null) onLocalize();
        }
    }

    /// The column of the chosen language; a language the table lacks reads the first column.
    static void SelectLanguage()
    {
        mIndex = mLanguages.Length > 0 ? 0 : -1;
        for (int i = 0; i < mLanguages.Length; i++)
            if (mLanguages[i] == mLanguage) { mIndex = i; break; }
    }

    public static bool LoadCSV(TextAsset asset, bool merge = false)
    {
        return asset != null && LoadCSV(asset.text, merge);
    }

    /// Header row "KEY,Language1,Language2,...", then one row per key with its texts.
    public static bool LoadCSV(string text, bool merge = false)
    {
        if (text == null) return false;
        List<List<string>> rows = ParseCSV(text);
        if (rows.Count == 0 || rows[0].Count < 2) return false;

        List<string> header = rows[0];
        var langs = new string[header.Count - 1];
        for (int i = 1; i < header.Count; i++) langs[i - 1] = header[i].Trim();

        if (!merge) { mDictionary.Clear(); mLanguages = new string[0]; }

        // Map the CSV's language columns onto the known ones (appending new languages).
        var known = new List<string>(mLanguages);
        var column = new int[langs.Length];
        for (int i = 0; i < langs.Length; i++)
        {
            int idx = known.IndexOf(langs[i]);
            if (idx < 0) { known.Add(langs[i]); idx = known.Count - 1; }
            column[i] = idx;
        }
        if (known.Count != mLanguages.Length)
        {
            var keys = new List<string>(mDictionary.Keys);
            foreach (string k in keys)
            {
                string[] old = mDictionary[k];
                var grown = new string[known.Count];
                Array.Copy(old, grown, Math.Min(old.Length, grown.Length));
                mDictionary[k] = grown;
            }
            mLanguages = known.ToArray();
        }

        for (int r = 1; r < rows.Count; r++)
        {
            List<string> row = rows[r];
            if (row.Count == 0) continue;
            string key = row[0];
            if (string.IsNullOrEmpty(key)) continue;
            string[] values;
            if (!mDictionary.TryGetValue(key, out values)) values = new string[mLanguages.Length];
            for (int i = 0; i < langs.Length; i++)
                if (i + 1 < row.Count) values[column[i]] = row[i + 1];
            mDictionary[key] = values;
        }

        SelectLanguage();
        if (onLocalize != null) onLocalize();
        return true;
    }

    /// Fields split by commas; quoted fields may hold commas, newlines and "" for a quote.
    /// A written "\n" in a text stands for a line break.
    static List<List<string>> ParseCSV(string text)
    {
        var rows = new List<List<string>>();
        var row = new List<string>();
        var field = new StringBuilder();
        bool quoted = false, any = false;
        int i = 0;
        if (text.Length > 0 && text[0] == '\uFEFF') i = 1;
        for (; i < text.Length; i++)
        {
            char c = text[i];
            if (quoted)
            {
                if (c == '"')
                {
                    if (i + 1 < text.Length && text[i + 1] == '"') { field.Append('"'); i++; }
                    else quoted = false;
                }
                else field.Append(c);
                continue;
            }
            if (c == '"' && field.Length == 0) { quoted = true; any = true; }
            else if (c == ',') { row.Add(Unescape(field)); field.Clear(); any = true; }
            else if (c == '\r' || c == '\n')
            {
                if (c == '\r' && i + 1 < text.Length && text[i + 1] == '\n') i++;
                if (any || field.Length > 0) row.Add(Unescape(field));
                if (row.Count > 0) rows.Add(row);
                row = new List<string>(); field.Clear(); any = false;
            }
            else { field.Append(c); any = true; }
        }
        if (any || field.Length > 0) row.Add(Unescape(field));
        if (row.Count > 0) rows.Add(row);
        return rows;
    }

    static string Unescape(StringBuilder field)
    {
        return field.ToString().Replace("\\n", "\n");
    }

    /// The text for the key in the current language (the first language's when that one is empty);
    /// an unknown key gives the key itself.
    public static string Get(string key, bool warnIfMissing = true)
    {
        if (string.IsNullOrEmpty(key)) return key;
        string[] values;
        if (mIndex < 0 || !mDictionary.TryGetValue(key, out values)) return key;
        string text = mIndex < values.Length ? values[mIndex] : null;
        if (string.IsNullOrEmpty(text) && values.Length > 0) text = values[0];
        return text ?? key;
    }

    public static string Format(string key, params object[] parameters)
    {
        string text = Get(key);
        if (text == null || parameters == null) return text;
        try { return string.Format(text, parameters); }
        catch (FormatException) { return text; }
    }
}
