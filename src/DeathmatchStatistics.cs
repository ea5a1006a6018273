using System;
using UnityEngine;

public class DeathmatchStatistics : MonoBehaviour
{
    public enum StatParamType { Score, Kill, Death, Damage }
    public static void AddValue(MapActiveObject target, StatParamType type, float value) { }
    public static float GetValue(MapActiveObject target, StatParamType type) { return 0; }
    public static float GetScoreToSecond() { return 0; }
    public static void HideStatic() { }
    public static void SetTimerText(float time) { }
    public static void ShowConnect() { }
    public static void ShowRestore() { }
    public static void ShowResult() { }
}
