using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's texts in one language, read from the text asset Resources/Lang/&lt;language&gt;.
/// File format: one text a line, "key&lt;TAB&gt;text"; lines without a tab are ignored. A language
/// without a file falls back to English, and an unknown key returns the key itself.
/// </summary>
public class MultiLang
{
    private const string fallbackLanguage = "English";

    private Dictionary<string, string> texts = new Dictionary<string, string>();

    public void SetLanguage(string language)
    {
        TextAsset asset = Resources.Load<TextAsset>("Lang/" + language);
        if (asset == null)
        {
            asset = Resources.Load<TextAsset>("Lang/" + fallbackLanguage);
        }

        texts.Clear();
        if (asset == null)
        {
            Debug.LogWarning("No language file for " + language);
            return;
        }

        foreach (string line in asset.text.Split('\n'))
        {
            int tab = line.IndexOf('\t');
            if (tab > 0)
            {
                texts[line.Substring(0, tab)] = line.Substring(tab + 1).TrimEnd('\r');
            }
        }
    }

    public string GetStringEx(string key)
    {
        string text;
        if (texts.TryGetValue(key, out text))
        {
            return text;
        }

        return key;
    }

    /// <summary>
    /// Writes the text into output[0].
    /// </summary>
    public void GetString(string key, string[] output)
    {
        output[0] = GetStringEx(key);
    }
}
