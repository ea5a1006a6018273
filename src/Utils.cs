using System;
using System.Collections.Generic;
using UnityEngine;

public static class Utils
{
    public static List<T> GetListOf<T>(this Transform parent, bool includeInactive = false) { return new List<T>(); }
    public static float CalcTankStrenght(int tankId, int[] technologies) { return 0; }
    public static void GenerateObjects(Transform parent, int count) { }
    public static Vector3 NormolizedAngle(Vector3 angle) { return angle; }
    public static bool TCPRaycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float distance, int layerMask) { return Physics.Raycast(origin, direction, out hit, distance, layerMask); }
}
