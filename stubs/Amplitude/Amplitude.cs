// Stand-in for the Amplitude analytics SDK: logEvent logs the event and its properties and keeps
// them in Events, so the game's reports can be checked.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Amplitude
{
    static Amplitude _instance;

    public static Amplitude Instance => _instance ??= new Amplitude();

    public static readonly List<(string Name, Dictionary<string, object> Properties)> Events =
        new List<(string Name, Dictionary<string, object> Properties)>();

    public void logEvent(string eventName)
    {
        logEvent(eventName, null);
    }

    public void logEvent(string eventName, Dictionary<string, object> properties)
    {
        var copy = properties == null ? new Dictionary<string, object>() : new Dictionary<string, object>(properties);
        Events.Add((eventName, copy));
        Debug.Log("Amplitude: " + eventName + " {" + string.Join(", ", copy.Select(p => p.Key + "=" + p.Value)) + "}");
    }
}
