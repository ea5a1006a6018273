using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Texts from Resources/Localization.txt (key, English, Russian; tab-separated, "\n" for a line break).
/// The language is the saved one, else Russian on a Russian system, else English. A missing key shows the key.
/// </summary>
public static class Localizator
{
    const string LanguageKey = "Language";

    static Dictionary<string, string[]> _table;
    static SystemLanguage? _language;

    public static SystemLanguage GetLanguage()
    {
        if (_language == null)
        {
            SystemLanguage saved;
            if (Enum.TryParse(PlayerPrefs.GetString(LanguageKey, string.Empty), out saved))
                _language = saved;
            else
                _language = Application.systemLanguage == SystemLanguage.Russian ? SystemLanguage.Russian : SystemLanguage.English;
        }
        return _language.Value;
    }

    public static string s(string key)
    {
        if (_table == null)
        {
            _table = new Dictionary<string, string[]>();
            var lines = Resources.Load<TextAsset>("Localization").text.Split('\n');
            for (int i = 1; i < lines.Length; i++)
            {
                var cells = lines[i].TrimEnd('\r').Replace("\\n", "\n").Split('\t');
                if (cells.Length >= 3)
                    _table[cells[0]] = cells;
            }
        }
        string[] row;
        if (key == null || !_table.TryGetValue(key, out row))
            return key;
        return row[GetLanguage() == SystemLanguage.Russian ? 2 : 1];
    }

    public static void SwitchLanguage(SystemLanguage language)
    {
        _language = language;
        PlayerPrefs.SetString(LanguageKey, language.ToString());
    }
}
