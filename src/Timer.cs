using System;
using UnityEngine;

public class Timer
{
    public bool isActive;
    public static Timer StartTimer(float time, Action onEnd = null, bool realtime = false, Action<float> onTick = null, float tickTime = 0) { return new Timer(); }
    public static void StopAll() { }
    public void Stop() { }
}
