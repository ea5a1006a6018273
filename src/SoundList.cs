using System;
using UnityEngine;

public static class SoundList
{
    public static void Init() { }
}
