/*
 * Loads the MissionData asset from Resources on the first Init and publishes its items sorted by
 * ID as Missions; Missions and Count cannot be used until Init has run, and later calls return
 * early.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[CreateAssetMenu(fileName = "Assets/Resources/MissionData", menuName = "GameConfigs/Base/MissionData", order = 1)]
public class MissionData : ScriptableObject
{
    public static List<Mission> Missions { get; private set; }
    public static int Count { get { return Missions.Count; } }

    private static MissionData _current;

    public List<Mission> items;

    public static void Init()
    {
        if (_current != null)
        {
            return;
        }
        _current = Resources.Load<MissionData>("MissionData");
        Missions = _current.items.OrderBy(x => x.ID).ToList();
    }

  



}
