/*
 * StartTimer creates the runner object on first use and adds the timer to a shared static list,
 * and the runner's Update processes that list every frame. A timer leaves the list when it ends or
 * when Stop is called; StopAll deactivates and drops every timer. End and tick times are stored as
 * absolute times on the chosen clock.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Calls onEnd after time seconds (scaled game time, or unscaled when realtime), and onTick with the
/// seconds left every tickTime seconds (every frame when 0). Run by a hidden object kept across scenes.
/// </summary>
public class Timer
{
    public bool isActive;

    static readonly List<Timer> _timers = new List<Timer>();
    static TimerRunner _runner;

    float _end, _tickTime, _nextTick;
    bool _realtime;
    Action _onEnd;
    Action<float> _onTick;

    public static Timer StartTimer(float time, Action onEnd = null, bool realtime = false, Action<float> onTick = null, float tickTime = 0)
    {
        if (_runner == null)
        {
            var go = new GameObject("Timers");
            UnityEngine.Object.DontDestroyOnLoad(go);
            _runner = go.AddComponent<TimerRunner>();
        }
        var timer = new Timer { isActive = true, _realtime = realtime, _onEnd = onEnd, _onTick = onTick, _tickTime = tickTime };
        timer._end = timer.Now + time;
        // The first tick is due at once, so with onTick set, the first update reports nearly the
        // full time left.
        timer._nextTick = timer.Now;
        _timers.Add(timer);
        return timer;
    }

    public static void StopAll()
    {
        foreach (var timer in _timers)
            timer.isActive = false;
        _timers.Clear();
    }

    public void Stop()
    {
        isActive = false;
        _timers.Remove(this);
    }

    float Now
    {
        get { return _realtime ? Time.unscaledTime : Time.time; }
    }

    static void UpdateAll()
    {
        // Iterating over a copy lets callbacks start or stop timers. A timer stopped earlier in
        // the same pass is skipped by the isActive check.
        foreach (var timer in _timers.ToArray())
        {
            if (!timer.isActive)
                continue;
            try
            {
                float left = timer._end - timer.Now;
                // There is no tick on the frame the time runs out; onEnd is called instead.
                // Example: with time 3 and tickTime 1, the ticks report about 3, 2 and 1 seconds
                // left, and then onEnd runs.
                if (timer._onTick != null && timer.Now >= timer._nextTick && left > 0)
                {
                    timer._nextTick = timer.Now + timer._tickTime;
                    timer._onTick(left);
                }
                // isActive is checked again because onTick may have stopped this timer.
                if (left <= 0 && timer.isActive)
                {
                    // Stop runs before onEnd, so onEnd can start new timers and this timer is
                    // never ended twice.
                    timer.Stop();
                    if (timer._onEnd != null)
                        timer._onEnd();
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }

    class TimerRunner : MonoBehaviour
    {
        void Update()
        {
            UpdateAll();
        }
    }
}
