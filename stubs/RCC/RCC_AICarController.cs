// Stand-in for Realistic Car Controller's RCC_AICarController: drives its car toward the current
// waypoint (or the chase target) at maximumSpeed, turning toward it; through the Rigidbody's velocity
// when the car has one, else by moving its transform. OnLapComplete runs when a lap ends or the chase
// target is reached.
using System;
using UnityEngine;

public class RCC_AICarController : MonoBehaviour
{
    public enum AIType { CircleWaypoints, OnWayWaypoints, ReturnWaypoints, ChasePlayer }

    public AIType _AIType = AIType.CircleWaypoints;
    public RCC_AIWaypointsContainer waypointsContainer;
    public Transform targetChase;
    public float maximumSpeed = 10f;
    public float turnSpeed = 180f;
    public float reachDistance = 4f;
    public Action OnLapComplete;

    int _index;
    int _step = 1;
    bool _finished;
    Rigidbody _rigidbody;

    public void Init()
    {
        _index = 0;
        _step = 1;
        _finished = false;
    }

    void FixedUpdate()
    {
        var target = Target();
        if (target != null && Flat(target.position).magnitude <= reachDistance)
        {
            Reached();
            target = Target();
        }
        var to = target == null ? Vector3.zero : Flat(target.position);
        Drive(to.magnitude > reachDistance ? to.normalized : Vector3.zero);
    }

    void OnDisable()
    {
        Drive(Vector3.zero);
    }

    Vector3 Flat(Vector3 point)
    {
        var to = point - transform.position;
        to.y = 0f;
        return to;
    }

    Transform Target()
    {
        if (_AIType == AIType.ChasePlayer)
            return targetChase;
        if (waypointsContainer == null || _finished || waypointsContainer.waypoints.Count == 0)
            return null;
        return waypointsContainer.waypoints[Mathf.Clamp(_index, 0, waypointsContainer.waypoints.Count - 1)];
    }

    void Reached()
    {
        var lap = _AIType == AIType.ChasePlayer;
        if (!lap)
        {
            var count = waypointsContainer.waypoints.Count;
            var next = _index + _step;
            if (next < 0 || next >= count)
            {
                if (_AIType == AIType.OnWayWaypoints)
                    _finished = true;
                else if (_AIType == AIType.CircleWaypoints)
                    next = 0;
                else
                {
                    _step = -_step;
                    next = Mathf.Clamp(_index + _step, 0, count - 1);
                }
                lap = _AIType != AIType.ReturnWaypoints || _step > 0;
            }
            _index = _finished ? _index : next;
        }
        if (lap && OnLapComplete != null)
            OnLapComplete();
    }

    /// <summary>
    /// The car is moved by setting its horizontal velocity, or moving its transform, straight at
    /// maximumSpeed each fixed step. Realistic Car Controller's AI instead steers by giving
    /// throttle, brake and steering input to the car controller on the same object.
    /// </summary>
    void Drive(Vector3 direction)
    {
        var dt = Time.fixedDeltaTime;
        if (direction != Vector3.zero)
            transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(direction), turnSpeed * dt);
        var velocity = direction * maximumSpeed;
        if (_rigidbody == null)
            _rigidbody = GetComponent<Rigidbody>();
        if (_rigidbody != null)
            _rigidbody.velocity = new Vector3(velocity.x, _rigidbody.velocity.y, velocity.z);
        else
            transform.position += velocity * dt;
    }
}
