using UnityEngine;

/// <summary>
/// Where the bots may drive: the map's ground within Radius of Center. Points are picked at a random
/// distance from a position, at most acos(spread) off a given direction, and kept inside the map.
/// </summary>
public class StaticNavigation : MonoBehaviour
{
    public Transform Center;
    public float Radius = 140f;

    /// <summary>
    /// A point minDistance..maxDistance away, within acos(spread) of direction (spread 1: straight
    /// along it, 0: anywhere in front, -1: anywhere).
    /// </summary>
    public Vector3 GetFreePoint(Vector3 position, float minDistance, float maxDistance, Vector3 direction, float spread)
    {
        float angle = Mathf.Acos(Mathf.Clamp(spread, -1f, 1f)) * Mathf.Rad2Deg;
        return Point(position, Random.Range(minDistance, maxDistance), direction, Random.Range(-angle, angle));
    }

    /// <summary>
    /// A point a..b away, to one side of direction by acos(spread): a way around what lies there.
    /// </summary>
    public Vector3 GetRound(Vector3 position, int a, int b, Vector3 direction, float spread)
    {
        float angle = Mathf.Acos(Mathf.Clamp(spread, -1f, 1f)) * Mathf.Rad2Deg;
        return Point(position, Random.Range(a, b), direction, Random.value > 0.5f ? angle : -angle);
    }

    Vector3 Point(Vector3 position, float distance, Vector3 direction, float angle)
    {
        direction.y = 0f;
        if (direction.sqrMagnitude < 0.0001f)
            direction = Vector3.forward;
        Vector3 point = position + Quaternion.Euler(0f, angle, 0f) * direction.normalized * distance;
        Vector3 fromCenter = point - Center.position;
        fromCenter.y = 0f;
        if (fromCenter.magnitude > Radius)
            point = Center.position + fromCenter.normalized * Radius;
        point.y = Center.position.y;
        return point;
    }
}
