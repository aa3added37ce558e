using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// The game's texts by key, read from the "Localization" text asset of a Resources folder.
/// </summary>
public static class TextLocalization
{
    static private Dictionary<string, string> m_texts;

    /// <summary>
    /// The text of a key; a key without a text is given back as it is.
    /// </summary>
    static public string Get(string p_key)
    {
        if (m_texts == null)
            Init();
        string text;
        return m_texts.TryGetValue(p_key, out text) ? text : p_key;
    }

    /// <summary>
    /// The key of a text, or null when no key has it.
    /// </summary>
    static public string GetKey(string p_text)
    {
        if (m_texts == null)
            Init();
        foreach (KeyValuePair<string, string> entry in m_texts)
        {
            if (entry.Value == p_text)
                return entry.Key;
        }
        return null;
    }

    static public void Init()
    {
        m_texts = JsonConvert.DeserializeObject<Dictionary<string, string>>(Resources.Load<TextAsset>("Localization").text);
    }
}
