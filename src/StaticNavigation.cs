using System;
using UnityEngine;

public class StaticNavigation : MonoBehaviour
{
    public Transform Center;
    public Vector3 GetFreePoint(Vector3 position, float minDistance, float maxDistance, Vector3 direction, float spread) { return position; }
    public Vector3 GetRound(Vector3 position, int a, int b, Vector3 direction, float spread) { return position; }
}
