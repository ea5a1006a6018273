/*
 * Chooses what the player's vehicle aims at. SetTargettingTransform stores a targeting transform
 * and range, and it must run before CurrentRaycastTarget is read or CheckPlayerTarget is called
 * without its own transform. CheckPlayerTarget rebuilds NearTargets and VisibleTargets through
 * GetPlayerTargets. That method scores each active entry of WorldController.PlayerTargets by its
 * horizontal angle off the forward axis, and CheckPlayerTarget then either adopts the best
 * candidate or keeps the held one. The static helpers serve other callers: one picks the best
 * target from any list with the same angle scoring, and the collider-based ones map a raycast hit
 * back to its MapActiveObject in the world's player or enemy lists.
 */
using UnityEngine;
using System.Collections.Generic;

public class AutoTargetController : MonoBehaviour
{ 
    [HideInInspector]
    public MapActiveObject PlayerCurrentTarget;
    [HideInInspector]
    public Vector3 PlayerCurrentTargetOffset;

    [HideInInspector]
    public List<MapActiveObject> NearTargets;
    [HideInInspector]
    public List<MapActiveObject> VisibleTargets;

    private Transform _playerTargetting;
    private float _playerAutotargetDistance;
    
    private MapActiveObject _currentOutlineObject;

    /// <summary>
    /// Получение цели прямо перед машиной
    /// </summary>
    public MapActiveObject CurrentRaycastTarget
    {
        get
        {
            // The result is null when the ray hits nothing on CAMERA_HIT_LAYER_MASK within
            // RAYCAST_MAX_DISTANCE, or when the hit collider belongs to no listed target. The
            // default faction searches both lists.
            var mapObj = default(MapActiveObject);
            var hit = default(RaycastHit);
            if (Physics.Raycast(_playerTargetting.position, _playerTargetting.forward, out hit, Constants.RAYCAST_MAX_DISTANCE, Constants.CAMERA_HIT_LAYER_MASK))
            {
                mapObj = GetTarget(hit.collider);
            }

            return mapObj;
        }
    }

    private void Awake()
    {
        NearTargets = new List<MapActiveObject>();
        VisibleTargets = new List<MapActiveObject>();
    }

    /// <summary>
    /// Uses the same scoring as GetPlayerTargets over any list, skipping inactive entries and the
    /// sender. There is no one-degree cap, so any target whose raw angle lies inside its cone can
    /// win. Returns null when none qualifies.
    /// </summary>
    public static MapActiveObject GetTarget(Transform targetting, List<MapActiveObject> targets, float distance, MapActiveObject sender = null)
    {
        MapActiveObject tempTarget = null;
        Vector3 playerVector = new Vector3(targetting.forward.x, 0, targetting.forward.z);
        playerVector.Normalize();

        float minAngle = 90f;

        for (int i = 0; i < targets.Count; i++)
        {
            if (!targets[i].isActive || (sender != null && sender == targets[i]))
                continue;

            var target = (targets[i].center - targetting.position);
            // The dot product uses the full 3D forward vector, so a target behind the transform is
            // dropped even if its flattened angle is small.
            if (target.magnitude < distance && Vector3.Dot(target, targetting.forward) > 0)
            {
                // At distance 0 the factor is 1, and at 1000 units it is 0. For example, 200 units
                // gives 0.8, so the cone is MIN + (MAX - MIN) * 0.64 and realAngle is 0.76 times
                // the raw angle, which favours nearer targets.
                var normalizeResult = (1000 - target.magnitude) / 1000;
                float angleLimit = Constants.AUTOTARGET_MIN_ANGLE + (Constants.AUTOTARGET_MAX_ANGLE - Constants.AUTOTARGET_MIN_ANGLE) * normalizeResult * normalizeResult;
                if (angleLimit < 1.0f)
                    angleLimit = 1.0f;
                var normal = new Vector3(target.x, 0, target.z).normalized;
                float angle = Vector3.Angle(normal, playerVector);
                float realAngle = (1 - 0.3f * normalizeResult) * angle;

                // The raw angle decides whether a target is inside the cone, and the
                // distance-weighted realAngle ranks the targets that are.
                if (angle < angleLimit)
                {
                    if (realAngle < minAngle)
                    {
                        minAngle = realAngle;
                        tempTarget = targets[i];
                    }
                }
            }
        }

        return tempTarget;
    }

    /// <summary>
    /// Faction.None searches both lists, player list first. Enemy skips the player list and Friend
    /// skips the enemy list. The first object that owns the collider is returned.
    /// </summary>
    public static MapActiveObject GetTarget(Collider collider, DestroybleObject.Faction faction = DestroybleObject.Faction.None)
    {
        if (faction != DestroybleObject.Faction.Enemy)
        {
            for (int i = 0; i < WorldController.PlayerTargets.Count; i++)
            {
                if (WorldController.PlayerTargets[i].HasCollider(collider))
                {
                    return WorldController.PlayerTargets[i];
                }
            }
        }

        if (faction != DestroybleObject.Faction.Friend)
        {
            for (int i = 0; i < WorldController.EnemyTargets.Count; i++)
            {
                if (WorldController.EnemyTargets[i].HasCollider(collider))
                {
                    return WorldController.EnemyTargets[i];
                }
            }
        }

        return null;
    }

    public void CheckPlayerTarget(bool resetTarget, Transform targetingTransform = null)
    {
        // A held target that is no longer active is dropped, and a fresh pick is forced.
        if (PlayerCurrentTarget != null && !PlayerCurrentTarget.isActive)
        {
            ResetTarget();
            resetTarget = true;
        }

        NearTargets.Clear();
        VisibleTargets.Clear();
        // An explicit transform overrides the stored one for this call only.
        var newTarget = GetPlayerTargets(_playerAutotargetDistance, targetingTransform ?? _playerTargetting);

        // if ir player doesn`t hold a target , try to catch a new one 
        if (resetTarget)
        {
            // A null pick leaves PlayerCurrentTarget unchanged, which after the reset above means
            // no target.
            if (newTarget != null)
            {
                PlayerCurrentTarget = newTarget;
                PlayerCurrentTargetOffset = Vector3.zero;
            }
        }

        // if player hold a target , add it to near targets list
        else
        {
            // The held target stays in NearTargets even after it has left the cone. The Contains
            // check keeps it from being listed twice.
            if (PlayerCurrentTarget != null && !NearTargets.Contains(PlayerCurrentTarget))
            {
                NearTargets.Add(PlayerCurrentTarget);
            }
        }
    }

    public MapActiveObject GetPlayerTargets(float distance, Transform targetingTransform)
    {
        var playerTargets = WorldController.PlayerTargets;
        MapActiveObject newTarget = null;
        NearTargets.Clear();
        VisibleTargets.Clear();

        Vector3 normalizedTargetingVector =
            new Vector3(targetingTransform.forward.x, 0, targetingTransform.forward.z);
        
        normalizedTargetingVector.Normalize();

        float minAngle = 90f;
        for (var i = 0; i < playerTargets.Count; i++)
        {
            if (!playerTargets[i].isActive ) continue;

            Vector3 targetVector = playerTargets[i].center - targetingTransform.position;
            if (targetVector.magnitude < distance && Vector3.Dot(targetVector, targetingTransform.forward) > 0)
            {
                RaycastHit hInfo;
                // The ray points at the target centre. The target counts as visible only if the
                // first collider hit belongs to it, so anything nearer on the mask hides it.
                if (Physics.Raycast(targetingTransform.position,
                    playerTargets[i].center - targetingTransform.position, out hInfo, Constants.RAYCAST_MAX_DISTANCE, Constants.CAMERA_HIT_LAYER_MASK))
                {
                    if (playerTargets[i].HasCollider(hInfo.collider))
                    {
                        VisibleTargets.Add(playerTargets[i]);
                    }
                }

                var normalizeResult = (1000 - targetVector.magnitude) / 1000;
                float angleLimit = Constants.AUTOTARGET_MIN_ANGLE + (Constants.AUTOTARGET_MAX_ANGLE - Constants.AUTOTARGET_MIN_ANGLE) * normalizeResult * normalizeResult;
                if (angleLimit < 1.0f)
                    angleLimit = 1.0f;

                var normal = new Vector3(targetVector.x, 0, targetVector.z).normalized;
                float angle = Vector3.Angle(normal, normalizedTargetingVector);
                float realAngle = (1 - 0.3f * normalizeResult) * angle;

                if (angle < angleLimit)
                {
                    NearTargets.Add(playerTargets[i]);
                    // Unlike the static GetTarget, a new target is chosen only when its weighted
                    // angle is under one degree. NearTargets can therefore fill while the return
                    // value stays null.
                    if (realAngle < 1f && realAngle < minAngle)
                    {
                        minAngle = realAngle;
                        newTarget = playerTargets[i];
                    }
                }
            }
        }

        return newTarget;
    }

    public void ResetTarget()
    {
        PlayerCurrentTarget = null;
        PlayerCurrentTargetOffset = Vector3.zero;
    }

    public void SetTargettingTransform(Transform targetting, float distance)
    {
        _playerTargetting = targetting;
        // CheckPlayerTarget passes this range to GetPlayerTargets.
        _playerAutotargetDistance = distance;
    }

    /// <summary>
    /// Raycasts along the given transform's forward axis and resolves the hit with the faction
    /// filter of GetTarget(Collider, Faction).
    /// </summary>
    public static MapActiveObject CheckTargetByTransform(Transform transform, DestroybleObject.Faction faction)
    {
        var mapObj = default(MapActiveObject);
        var hit = default(RaycastHit);
        if (Physics.Raycast(transform.position, transform.forward, out hit, Constants.RAYCAST_MAX_DISTANCE, Constants.CAMERA_HIT_LAYER_MASK))
        {
            mapObj = GetTarget(hit.collider, faction);
        }

        return mapObj;
    }
}
