using System;
using UnityEngine;

public class LeaderboardLeagueTop : MonoBehaviour
{
    public void Show(int league, DateTime resetTime, string text) { }
}
