/*
 * Init reads the real-time clock first and then picks a start time. Time adds the real seconds
 * elapsed since that reading to the start, so it keeps advancing when the device clock is changed.
 * Save stores the current Time as ticks in SavePrefs, which gives the lower bound Init uses next
 * time when there is no server. Before Init, Time is simply DateTime.UtcNow.
 */
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.Networking;
using Dordevel;

/// <summary>
/// UTC time from the time server, kept running with the real-time clock. Without the server the device
/// clock is used, but never earlier than the time last saved.
/// </summary>
public static class SynchronizedTime
{
    const string SaveKey = "SynchronizedTime";

    /// <summary>
    /// True only when the server answered. On the device fallback it stays false, although Time
    /// still runs from the fallback start.
    /// </summary>
    public static bool Initialized;

    static DateTime _start;
    static float _startRealtime;
    static bool _started;

    public static DateTime Time
    {
        get { return _started ? _start.AddSeconds(UnityEngine.Time.realtimeSinceStartup - _startRealtime) : DateTime.UtcNow; }
    }

    public static void Init()
    {
        _startRealtime = UnityEngine.Time.realtimeSinceStartup;
        using (var request = UnityWebRequest.Get(Constants.TIME_SERVER_ADRESS))
        {
            request.timeout = 5;
            request.SendWebRequest();
            long seconds;
            // The body must be whole Unix seconds, with at most surrounding whitespace; anything
            // else takes the device path.
            if (request.result == UnityWebRequest.Result.Success &&
                long.TryParse(request.downloadHandler.text.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out seconds))
            {
                _start = DateTimeOffset.FromUnixTimeSeconds(seconds).UtcDateTime;
                Initialized = true;
                Debug.Log("SynchronizedTime: server time " + _start.ToString("u"));
            }
            else
            {
                // Uses the ticks written by Save. If the device clock was set back an hour after
                // the last Save, the saved time is used instead.
                var saved = new DateTime(SavePrefs.Get<long>(SaveKey, 0), DateTimeKind.Utc);
                _start = DateTime.UtcNow > saved ? DateTime.UtcNow : saved;
                Debug.Log("SynchronizedTime: no time server (" + request.error + "), device time " + _start.ToString("u"));
            }
        }
        _started = true;
    }

    public static void Save()
    {
        SavePrefs.Set(SaveKey, Time.Ticks);
    }
}
