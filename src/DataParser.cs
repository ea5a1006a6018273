/*
 * Converts int, bool, list and dictionary values to and from flat strings in which every element
 * is followed by '|'. Each writer leaves a trailing separator, so the matching reader must drop
 * the empty piece that Split produces after it.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class DataParser
{
    private static char innerSeparator = '|';
    private static char outSeparator = ';';



    /// <summary>
    /// {4, 7} becomes "4|7|"; an empty array gives an empty string.
    /// </summary>
    public static string IntMassToString(int[] mass)
    {
        var stringBuilder = new StringBuilder();
        for (int i = 0; i < mass.Length; i++)
        {
            stringBuilder.Append(mass[i]);
            stringBuilder.Append(innerSeparator);
        }
        return stringBuilder.ToString();
    }

    /// <summary>
    /// Skips every empty piece wherever it appears, so "4||7|" yields {4, 7}; a non-numeric piece
    /// makes Convert.ToInt32 throw.
    /// </summary>
    public static int[] StringToIntMass(string str)
    {
        string[] stringMass = str.Split(innerSeparator);
        List<int> resultList = new List<int>();

        for (int i = 0; i < stringMass.Length; i++)
        {
            if(stringMass[i] != string.Empty)
            {
                resultList.Add(Convert.ToInt32(stringMass[i]));
            }
        }
        return resultList.ToArray();
    }

    /// <summary>
    /// Writes 1 for true and 0 for false, e.g. {true, false} becomes "1|0|".
    /// </summary>
    public static string BoolMassToString(bool[] mass)
    {
        var stringBuilder = new StringBuilder();
        for (int i = 0; i < mass.Length; i++)
        {
            stringBuilder.Append(mass[i] ? 1 : 0);
            stringBuilder.Append(innerSeparator);
        }
        return stringBuilder.ToString();
    }

    /// <summary>
    /// Any non-empty piece other than "1" reads as false.
    /// </summary>
    public static bool[] StringToBoolMass(string str)
    {
        string[] stringMass = str.Split(innerSeparator);
        List<bool> resultList = new List<bool>();

        for (int i = 0; i < stringMass.Length; i++)
        {
            if (stringMass[i] != string.Empty)
            {
                resultList.Add(stringMass[i] == "1");
            }
        }
        return resultList.ToArray();
    }


    /// <summary>
    /// Writes key then value for each pair using their ToString text, e.g. {3:7, 5:2} becomes
    /// "3|7|5|2|".
    /// </summary>
    public static string DictionaryToString<T, M>(Dictionary<T, M> dictionary)
    {
        var stringBuilder = new StringBuilder();        
        foreach (KeyValuePair<T, M> pair in dictionary)
        {
            stringBuilder.Append(pair.Key);
            stringBuilder.Append(innerSeparator);
            stringBuilder.Append(pair.Value);
            stringBuilder.Append(innerSeparator);
        }
        return stringBuilder.ToString();
    }


    /// <summary>
    /// Reads pieces two at a time as key and value and stops at the first empty piece; a repeated
    /// key makes Dictionary.Add throw, and a key with no value after it also throws.
    /// </summary>
    public static Dictionary<int, int> StringToDictionary(string str)
    {
        string[] stringMass = str.Split(innerSeparator);
        Dictionary<int, int> result = new Dictionary<int, int>();

        for (int i = 0; i < stringMass.Length && stringMass[i] != string.Empty; i += 2)
        {
            result.Add(Convert.ToInt32(stringMass[i]), Convert.ToInt32(stringMass[i + 1]));
        }
        return result;
    }

    public static string ListToString<T>(List<T> list)
    {
        var stringBuilder = new StringBuilder();
        foreach (T item in list)
        {
            stringBuilder.Append(item);
            stringBuilder.Append(innerSeparator);
        }
        return stringBuilder.ToString();
    }


    /// <summary>
    /// Unlike StringToIntMass this stops at the first empty piece instead of skipping it, so
    /// "1||2|" yields only [1].
    /// </summary>
    public static List<int> StringToList(string str)
    {
        string[] stringMass = str.Split(innerSeparator);
        List<int> resultList = new List<int>();

        for (int i = 0; i < stringMass.Length && stringMass[i] != string.Empty; i++)
        {
            resultList.Add(Convert.ToInt32(stringMass[i]));
        }
        return resultList;
    }

}
