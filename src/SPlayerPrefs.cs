using System;
using UnityEngine;

public static class SPlayerPrefs
{
    public static void DeleteAll() { }
    public static string GetString(string key) { return ""; }
    public static bool HasKey(string key) { return false; }
    public static void SetString(string key, string value) { }
}
