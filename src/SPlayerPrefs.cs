/*
 * Reads and writes single secure strings directly in PlayerPrefs. It uses SavePrefs' key hashing
 * and the same hex-encoded AES encryption as SavePrefs' secure values, but these entries live
 * outside the SavePrefs store.
 */
using System;
using System.Text;
using UnityEngine;
using Dordevel;

/// <summary>PlayerPrefs strings kept under the SHA1 of their key and encrypted.</summary>
public static class SPlayerPrefs
{
    public static void DeleteAll()
    {
        // Clears all of PlayerPrefs, including SavePrefs' store and version, not only the entries
        // written here.
        PlayerPrefs.DeleteAll();
    }

    public static string GetString(string key)
    {
        string value = PlayerPrefs.GetString(SavePrefs.SHA1(key), string.Empty);
        // A missing key gives an empty string. A stored value is never empty, because encryption
        // always yields at least one 16-byte block.
        return value.Length == 0 ? string.Empty : Encoding.UTF8.GetString(SavePrefs.DecryptByRijndael(SavePrefs.ConvertFromHex(value)));
    }

    public static bool HasKey(string key)
    {
        return PlayerPrefs.HasKey(SavePrefs.SHA1(key));
    }

    public static void SetString(string key, string value)
    {
        PlayerPrefs.SetString(SavePrefs.SHA1(key), SavePrefs.ConvertToHex(SavePrefs.EncryptByRijndael(Encoding.UTF8.GetBytes(value ?? string.Empty))));
    }
}
