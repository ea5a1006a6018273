// Stand-in for the maker's ads-and-events plugin (ad networks, analytics): logs what it is asked and
// answers as a device with no ad network would: a rewarded video completes, an interstitial is skipped.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Dordevel
{
    public class DordevelPlugin : MonoBehaviour
    {
        /// <summary>Every event sent, name and values, so reports can be checked.</summary>
        public static readonly List<string[]> Events = new List<string[]>();

        public void Init() => Debug.Log("DordevelPlugin: Init");
        public void HideBanner() => Debug.Log("DordevelPlugin: HideBanner");
        public void ShowInterstitial() => Debug.Log("DordevelPlugin: ShowInterstitial (no ad network)");
        public void ShowRewardedVideoAd(Action onComplete, Action onFail)
        {
            Debug.Log("DordevelPlugin: ShowRewardedVideoAd -> completed");
            onComplete?.Invoke();
        }
        public void SendEvent(string name, params object[] values)
        {
            var entry = new string[values.Length + 1];
            entry[0] = name;
            for (int i = 0; i < values.Length; i++) entry[i + 1] = values[i]?.ToString();
            Events.Add(entry);
            Debug.Log("DordevelPlugin: SendEvent " + string.Join(" ", entry));
        }
    }
}
