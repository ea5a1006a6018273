using System;
using UnityEngine;

public class LeaderboardPlayer : MonoBehaviour
{
    public void Show(int place, int index, DataBaseManager.PlayerSnapshotWithPlace player, Color color, Transform parent = null) { }
    public void Show(int place, int delta, DataBaseManager.PlayerSnapshotWithPlaceAndDelta player, Color color, Transform parent = null) { }
}
