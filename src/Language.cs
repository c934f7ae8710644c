using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Localised texts from Resources/Localization/Language.json ({ "SECTION": { "KEY": "text" } }).
/// </summary>
public static class Language
{
    private static Dictionary<string, Dictionary<string, string>> _texts;
    private static string _loadedPath;

    /// <summary>
    /// The text of the key in the section; the key itself when the table has no such text.
    /// </summary>
    public static string Get(string key, string section = "UI")
    {
        string path = Path.Combine(Resources.root, "Localization", "Language.json");
        if (_texts == null || _loadedPath != path)
        {
            _texts = JsonConvert.DeserializeObject<Dictionary<string, Dictionary<string, string>>>(File.ReadAllText(path));
            _loadedPath = path;
        }

        Dictionary<string, string> sectionTexts;
        string text;
        if (_texts.TryGetValue(section, out sectionTexts) && sectionTexts.TryGetValue(key, out text))
        {
            return text;
        }
        return key;
    }
}
