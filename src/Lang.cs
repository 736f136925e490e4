using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Texts by key in the current language. Each language's table is a text asset
/// "Lang/&lt;EN|ZH|CN&gt;" in Resources, one "key&lt;TAB&gt;text" a line ("\n" in a text is a line
/// break). A language with no table uses the English one; a key with no text shows the key.
/// </summary>
public static class Lang
{
    public enum Language
    {
        EN,
        ZH,
        CN,
        Manually
    }

    /// <summary>
    /// Manually until an entrance or the saved local data picks a language.
    /// </summary>
    public static Language CurrentLang = Language.Manually;

    /// <summary>
    /// Set by each entrance from its inspector; nothing in the scripts reads it back.
    /// </summary>
    public static TextAsset FontAsset;

    private static Dictionary<string, string> texts;
    private static Language loadedLang;

    public static string Get(string key)
    {
        if (texts == null || loadedLang != CurrentLang)
        {
            ChangeLang();
        }
        string text;
        if (key != null && texts.TryGetValue(key, out text))
        {
            return text;
        }
        return key;
    }

    /// <summary>
    /// Loads the table of CurrentLang.
    /// </summary>
    public static void ChangeLang()
    {
        loadedLang = CurrentLang;
        texts = new Dictionary<string, string>();
        TextAsset asset = null;
        if (CurrentLang != Language.EN && CurrentLang != Language.Manually)
        {
            asset = Resources.Load("Lang/" + CurrentLang) as TextAsset;
        }
        if (asset == null)
        {
            asset = Resources.Load("Lang/" + Language.EN) as TextAsset;
        }
        if (asset == null)
        {
            return;
        }
        foreach (string line in asset.text.Split('\n'))
        {
            int tab = line.IndexOf('\t');
            if (tab > 0)
            {
                texts[line.Substring(0, tab)] = line.Substring(tab + 1).TrimEnd('\r').Replace("\\n", "\n");
            }
        }
    }
}
