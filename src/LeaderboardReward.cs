using System;
using UnityEngine;

public class LeaderboardReward : MonoBehaviour
{
    public void Show(Sprite icon, int from, int to) { }
}
