using System;
using UnityEngine;

public static class Localizator
{
    public static SystemLanguage GetLanguage() { return SystemLanguage.English; }
    public static string s(string key) { return key; }
    public static void SwitchLanguage(SystemLanguage language) { }
}
