using System;
using UnityEngine;

public static class SynchronizedTime
{
    public static bool Initialized;
    public static DateTime Time { get { return DateTime.Now; } }
    public static void Init() { }
    public static void Save() { }
}
