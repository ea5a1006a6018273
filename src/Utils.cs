using System;
using System.Collections.Generic;
using UnityEngine;

public static class Utils
{
    /// <summary>The T components below parent (not on parent itself), inactive ones too unless onlyActive.</summary>
    public static List<T> GetListOf<T>(this Transform parent, bool onlyActive = false)
    {
        var list = new List<T>(parent.GetComponentsInChildren<T>(!onlyActive));
        list.RemoveAll(item => ((Component)(object)item).transform == parent);
        return list;
    }

    /// <summary>20 per tank class, plus up to 20 more as the tank's technologies reach their top levels.</summary>
    public static float CalcTankStrenght(int tankId, int[] technologies)
    {
        int tankClass = TankParamsList.GetTank(tankId).Class;
        float levels = 0, maxLevels = 0;
        for (int i = 0; i < technologies.Length && i < TechnologiesList.Instance.Technologies.Length; i++)
        {
            levels += technologies[i];
            maxLevels += TechnologiesList.Instance.Technologies[i].TankClass[tankClass].Levels.Length;
        }
        return 20f * (tankClass + (maxLevels > 0 ? levels / maxLevels : 0));
    }

    /// <summary>Clones the parent's first child until the parent holds count objects.</summary>
    public static void GenerateObjects(Transform parent, int count)
    {
        if (parent.childCount == 0)
            return;
        GameObject template = parent.GetChild(0).gameObject;
        while (parent.childCount < count)
            UnityEngine.Object.Instantiate(template, parent);
    }

    /// <summary>Euler angles brought from 0..360 into -180..180.</summary>
    public static Vector3 NormolizedAngle(Vector3 angle)
    {
        return new Vector3(Mathf.DeltaAngle(0, angle.x), Mathf.DeltaAngle(0, angle.y), Mathf.DeltaAngle(0, angle.z));
    }

    public static bool TCPRaycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float distance, int layerMask)
    {
        return Physics.Raycast(origin, direction, out hit, distance, layerMask);
    }
}
