/*
 * Holds a list of world positions and a look transform, draws the positions as editor gizmos, and
 * offers an editor context-menu command that drops each position onto the ground below it.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnemyRespPoint : MonoBehaviour
{
    public List<Vector3> Points;
    public Transform LookPoint;

    private void OnDrawGizmos()
    {
        if (Points == null)
            return;
        for (int i = 0; i < Points.Count; i++)
        {
            Gizmos.color = new Color(0, 1, 1, 0.3f);
            Gizmos.DrawSphere(Points[i], 2);
            Gizmos.DrawWireSphere(Points[i], 20f);
        }
    }

    [ContextMenu("Put WayPoints To Ground")]
    public void GroundWayPoints()
    {
        for (int i = 0; i < Points.Count; i++)
        {
            var point = Points[i];
            point.y += 500f;
            // Each point is raised 500 units and cast 2000 units down against layer mask 1 (the
            // Default layer), so ground up to 1500 units below the stored point is found; on a
            // miss the point keeps its value.
            if (Physics.Raycast(point, Vector3.down, out var hit, 2000f, 1))
            {
                Points[i] = hit.point;
            }
        }
    }

    [ContextMenu("Save WayPoints")]
    public void SaveWayPoints()
    {
        
    }
}
