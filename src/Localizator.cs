using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Texts by key from the table Resources/Localization.txt, one "key<TAB>text" a line.
/// </summary>
public static class Localizator
{
    private static Dictionary<string, string> texts;

    public static string s(string key)
    {
        return s(key, SystemLanguage.Unknown);
    }

    /// <summary>
    /// Unknown stands for the device's language. Only the English table exists, so every language
    /// reads it. A key missing from the table is returned as it is.
    /// </summary>
    public static string s(string key, SystemLanguage language)
    {
        if (texts == null)
        {
            Load();
        }

        string text;
        return texts.TryGetValue(key, out text) ? text : key;
    }

    private static void Load()
    {
        texts = new Dictionary<string, string>();
        var table = Resources.Load<TextAsset>("Localization");
        foreach (var line in table.text.Split('\n'))
        {
            var parts = line.TrimEnd('\r').Split(new[] { '\t' }, 2);
            if (parts.Length == 2)
            {
                texts[parts[0]] = parts[1];
            }
        }
    }
}
