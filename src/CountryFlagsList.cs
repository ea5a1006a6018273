/*
 * Lazy registry of country flag sprites loaded from Resources/CountryFlags and keyed by sprite
 * name. It adds English and Russian names from a tab-separated table and maps device languages to
 * countries. Every public method runs Init first. Init loads the sprites, then the translations
 * (which fill only flags already loaded), then the language table.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;



public static class CountryFlagsList
{

    public class CountryFlagInfo
    {
        public string Name;
        public Sprite Icon;
        public string EnName;
        public string RuName;        
    }

    private static bool _initialized;

    private static Dictionary<string, CountryFlagInfo> _flags;

    private static Dictionary<string, string> _countryByLang;

    public static void Init()
    {
        if (_initialized) return;
        var sprites = Resources.LoadAll<Sprite>("CountryFlags/");
        _flags = new Dictionary<string, CountryFlagInfo>();
        for (int i = 0; i < sprites.Length; i++)
        {
            // Sprite names become the ids, so two sprites with the same name would make Add throw.
            _flags.Add(sprites[i].name, new CountryFlagInfo() { Name = sprites[i].name, Icon = sprites[i] });
        }
        ParseTranslations();
        LoadCountryByLang();
        aiControlFlag = Resources.Load<Sprite>("aiControlFlag");
        _initialized = true;
    }

    /// <summary>
    /// Returned by GetFlag for the name "aicontrol" instead of a country flag.
    /// </summary>
    private static Sprite aiControlFlag;

    public static Sprite GetFlag(string name)
    {
        if (!_initialized) Init();
        if (string.Equals(name, "aicontrol")) return aiControlFlag;
        if (!_flags.ContainsKey(name)) return null;
        return _flags[name].Icon;
    }

    public static CountryFlagInfo GetFlagInfo(string name)
    {
        if (!_initialized) Init();
        if (!_flags.ContainsKey(name)) return null;
        return _flags[name];
    }

    public static CountryFlagInfo[] GetAllFlags()
    {
        if (!_initialized) Init();
        return _flags.Values.ToArray();
    }

    /// <summary>
    /// возвращает страну(флаг сответствует системному языку устройства)
    /// </summary>
    /// <param name="lang"></param>
    /// <returns></returns>
    public static string GetCountryByLang(SystemLanguage lang)
    {
        if (!_initialized) Init();
        // Keys of the language table are SystemLanguage enum names; any language without a row
        // falls back to "us".
        var id = lang.ToString();
        if (_countryByLang.ContainsKey(id))
        {
            return _countryByLang[id];
        }
        else
        {
            return "us";
        }
    }

    /// <summary>
    /// Each row holds an id, an English name and an optional Russian name, separated by tabs; rows
    /// for ids without a sprite are ignored.
    /// </summary>
    private static void ParseTranslations()
    {
        var table = Resources.Load<TextAsset>("CountryFlags/countries_loc");
        if (table != null)
        {
            var rows = table.text.Split('\n');
            for (int i = 0; i < rows.Length; i++)
            {
                var param = rows[i].Split('\t');
                if (param.Length > 1)
                {
                    // Ids are lower-cased to match sprite names; a row without a third column
                    // takes the English name as the Russian one.
                    var id = param[0].ToLower();
                    if (_flags.ContainsKey(id))
                    {
                        var flag = _flags[id];
                        flag.EnName = param[1];
                        flag.RuName = param.Length > 2 ? param[2] : param[1];
                    }
                }
            }
        }
    }

    /// <summary>
    /// Each row maps a language name in column 0 to a country id in column 1. Rows with fewer than
    /// two columns are skipped, and a repeated language makes Add throw.
    /// </summary>
    private static void LoadCountryByLang()
    {
        _countryByLang = new Dictionary<string, string>();
        var table = Resources.Load<TextAsset>("CountryFlags/country_language");
        if (table != null)
        {
            var rows = table.text.Split('\n');
            for (int i = 0; i < rows.Length; i++)
            {
                var param = rows[i].Split('\t');
                if (param.Length > 1)
                {
                    _countryByLang.Add(param[0], param[1]);
                }
            }
        }
    }

}
