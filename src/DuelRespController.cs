/*
 * Schedules delayed respawns for the player and duel opponents and picks where they reappear. Resp
 * keeps at most one pending DOTween delayed call per tank in a shared dictionary. When a call
 * fires, it reinitialises the tank, places it with SetPlace, runs the optional callback and
 * removes its own entry. Clear, also run from OnDestroy, kills every pending call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;

public class DuelRespController: MonoBehaviour
{
    public RCC_AIWaypointsContainer RespPoints;

    /// <summary>
    /// Holds the pending respawn for each tank. It is created on the first Resp, and entries leave
    /// through their own callback or through Clear.
    /// </summary>
    private Dictionary<DestroybleObject, Tween> _queue;

    public void Resp(DestroybleObject tank, float time, Action onResp = null)
    {
        if (_queue == null)
        {
            _queue = new Dictionary<DestroybleObject, Tween>();
        }

        // A repeated Resp for the same tank replaces the earlier one, so only the newest delay
        // counts.
        if (_queue.ContainsKey(tank))
        {
            _queue[tank].Kill();
            _queue.Remove(tank);
        }

        if (tank.Type == DestroybleObject.ObjectType.CurrentPlayer)
        {
            // SetUpdate(true) times the delay on unscaled time, so it keeps counting while
            // Time.timeScale is 0. If the game has ended by then, nothing respawns and onResp is
            // skipped, but the entry is still removed.
            _queue.Add(tank, DOVirtual.DelayedCall(time, () =>
            {
                if (GameController.isGame)
                {
                    WorldController.FightUi.PlayerReInit();

                    SetPlace(WorldController.PlayerMachine.transform);
                    WorldController.FightUi.CameraControll.Reset();
                    onResp?.Invoke();
                }

                _queue.Remove(tank);
            }).SetUpdate(true));
        }
        else
        {
            // Other tanks are scheduled only when they carry a TankDuelist; otherwise nothing
            // happens and onResp never runs.
            var duelist = tank.GetComponent<TankDuelist>();

            if (duelist != null)
            {
                _queue.Add(tank, DOVirtual.DelayedCall(time, () =>
                {
                    if (GameController.isGame)
                    {
                        duelist.ReInit();
                        SetPlace(duelist.transform);
                        onResp?.Invoke();
                    }

                    _queue.Remove(tank);
                }).SetUpdate(true));
            }
        }
    }

    public void SetPlace(Transform target)
    {
        List<Vector3> tankPos = new List<Vector3>();

        for (int i = 0; i < WorldController.TankDuelistList.Count; i++)
        {
            tankPos.Add(WorldController.TankDuelistList[i].transform.position);
        }
        tankPos.Add(WorldController.PlayerMachine.transform.position);

        // Example: nearest distances of 250, 250.6 and 400 at points 0, 1 and 2. Point 0 becomes
        // best. Point 1 is within 1 of it, so it replaces it only on a coin flip. Point 2 wins
        // with 400 and is the only point beyond 300, so the tank goes there.
        int bestPoint = 0;
        float dist = 0;
        List<int> farPoints = new List<int>();
        for (int i = 0; i < RespPoints.waypoints.Count; i++)
        {
            // The distance from this point to the nearest vehicle, including the player.
            float nearestDistance = (RespPoints.waypoints[i].transform.position - tankPos[0]).magnitude;

            for (int j = 1; j < tankPos.Count; j++)
            {
                float distance = (RespPoints.waypoints[i].transform.position - tankPos[j]).magnitude;
                if (distance < nearestDistance)
                {
                    nearestDistance = distance;
                }
            }

            if (nearestDistance > 300)
            {
                farPoints.Add(i);
            }

     

            if (Mathf.Abs(nearestDistance - dist) <= 1)
            {
                if (UnityEngine.Random.value > 0.5f)
                {
                    bestPoint = i;
                    dist = nearestDistance;
                }
            }
            else if (nearestDistance > dist)
            {
                bestPoint = i;
                dist = nearestDistance;
            }
        }

        // The farthest point is always a candidate, so the list is never empty, even if no point
        // is more than 300 from every vehicle. This holds as long as RespPoints has at least one
        // waypoint.
        if (!farPoints.Contains(bestPoint))
        {
            farPoints.Add(bestPoint);
        }

        bestPoint = UnityEngine.Random.Range(0, farPoints.Count);

        // The tank is placed one unit above the waypoint and takes on its rotation.
        target.transform.position = RespPoints.waypoints[farPoints[bestPoint]].transform.position + Vector3.up;
        target.transform.eulerAngles = RespPoints.waypoints[farPoints[bestPoint]].transform.eulerAngles;
    }

    public void Clear()
    {
        if (_queue == null || _queue.Count == 0)
        {
            return;
        }

        // Killed calls never run their callbacks, so these respawns are dropped. The dictionary is
        // then emptied in one step.
        DestroybleObject[] tanks = _queue.Keys.ToArray();
        for (int i = 0; i < tanks.Length; i++)
        {
            _queue[tanks[i]].Kill();
        }

        _queue.Clear();
    }

    private void OnDestroy()
    {
        Clear();
    }
}
