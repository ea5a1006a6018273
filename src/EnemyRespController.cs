/*
 * Holds serializable wave data: each wave has a time and entries, each giving a min/max count, a
 * vehicle object and respawn points.
 */
using System;
using UnityEngine;

public class EnemyRespController : MonoBehaviour
{
    [Serializable]
    public class SurvivalWave
    {
        public EnemyRespCount[] EnemyResp;
        public float Time;
    }

    [Serializable]
    public class EnemyRespCount
    {
        public int MinCount;
        public int MaxCount;

        public GameObject Vehicles;

        public EnemyRespPoint[] RespPoints;
    }
}
