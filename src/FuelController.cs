using System;
using UnityEngine;
using Dordevel;

/// <summary>
/// Lives in the garage: one fuel comes back every Constants.FUEL_TIME seconds up to Constants.MAX_FUEL.
/// The clock is the game's time and is saved, so time away from the garage counts too.
/// </summary>
public class FuelController : MonoBehaviour
{
    const string RestoreTimeKey = "FuelRestoreTime";

    float _timer;

    void Start()
    {
        Restore();
    }

    void Update()
    {
        _timer += Time.unscaledDeltaTime;
        if (_timer >= 1)
        {
            _timer = 0;
            Restore();
        }
    }

    void OnDestroy()
    {
        Restore();
    }

    public static void AddFuel(int fuel)
    {
        PlayerInfo.Add(PlayerInfo.Param.Fuel, fuel);
        Restore();
    }

    /// <summary>Seconds until the next fuel comes back; 0 with a full tank.</summary>
    public static float SecondsToNext()
    {
        Restore();
        if (!SavePrefs.HasKey(RestoreTimeKey))
            return 0;
        return Mathf.Max(0, Constants.FUEL_TIME - (float)(SynchronizedTime.Time - new DateTime(SavePrefs.Get<long>(RestoreTimeKey))).TotalSeconds);
    }

    /// <summary>Adds the fuel of the whole periods passed since the clock started; the clock runs only below a full tank.</summary>
    public static void Restore()
    {
        float fuel = PlayerInfo.Get(PlayerInfo.Param.Fuel);
        if (fuel >= Constants.MAX_FUEL)
        {
            SavePrefs.DeleteKey(RestoreTimeKey);
            return;
        }
        DateTime now = SynchronizedTime.Time;
        if (!SavePrefs.HasKey(RestoreTimeKey))
        {
            SavePrefs.Set(RestoreTimeKey, now.Ticks);
            return;
        }
        DateTime from = new DateTime(SavePrefs.Get<long>(RestoreTimeKey));
        int periods = (int)((now - from).TotalSeconds / Constants.FUEL_TIME);
        if (periods <= 0)
            return;
        float add = Mathf.Min(periods, Constants.MAX_FUEL - fuel);
        PlayerInfo.Add(PlayerInfo.Param.Fuel, add);
        if (fuel + add >= Constants.MAX_FUEL)
            SavePrefs.DeleteKey(RestoreTimeKey);
        else
            SavePrefs.Set(RestoreTimeKey, from.AddSeconds(periods * Constants.FUEL_TIME).Ticks);
    }
}
