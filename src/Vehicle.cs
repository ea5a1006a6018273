/*
 * Drives a vehicle by writing motor, brake and steer torques to its wheel colliders. The inputs
 * come either from an RCC AI controller through the IVehicleControl properties or from the
 * vehicle's own reaction to a ShootingEnemy target. Awake fixes a ground-level start pose once.
 * Init restores the intact model, wheels and pose, holds the brakes and enables driving one second
 * later through StartMove, which sets the AI mode from Direction. While a target is known,
 * FixedUpdate either holds the vehicle still or sends the AI after a marker placed at the target;
 * OnTargetPosition restores the previous mode once the target is gone.
 */
using UnityEngine;
using Dordevel;
#pragma warning disable 0618

public class Vehicle : MapActiveObject, IVehicleControl
{
    public GameObject NormalObject;
    public GameObject BrokenObject;
    public RunDirection Direction = RunDirection.Stay;
    public RCC_AIWaypointsContainer Waypoints;

    public WheelCollider[] FrontWheels;
    public WheelCollider[] RearWheels;
    public AdditionSteerWheels[] AdditionWheels; //колеса с поворотом, которые не являются передними

    public float Acceleration = 500; // For game, not physics
    public AnimationCurve AccelerationCurve = new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(1f, 0f));
    public float MaxSpeed = 100;
    public float MaxWheelAngle = 45f;
    public float BrakeForce = 500;

    public AgroBehavior Behavior;
    public float BehaviorKoef = 1f;
    [HideInInspector]
    public int direction { get; set; }
    bool _readyToGo;
    ShootingEnemy _shootingScript;
    RCC_AICarController _aiCarController;
    float _gasInput;
    float _brakeInput;
    float _steerInput;
    Transform _targetObject;
    Vector3 _vehicleStartPosition;
    Vector3 _vehicleStartForward;
    bool _followTarget;
    float _velocityDot;

    /// <summary>
    /// _readyToGo is cleared by each Init and set by StartMove, so FixedUpdate does nothing during
    /// the first second after each Init.
    /// </summary>
    public bool CanMove => isActive && !PowerOff && _readyToGo;

    public Vector3 forward => transform.forward;

    /// <summary>
	/// Gets the front raycast position in world space.
	/// </summary>
	public Vector3 RaycastFrontPositionWorld { get { return transform.TransformPoint(RaycastFrontPositionLocal); } }

    /// <summary>
    /// Gets the front raycast position in local space.
    /// </summary>
    public Vector3 RaycastFrontPositionLocal { get; private set; }

    public float speed { get; private set; }

    /// <summary>
    /// Init reverses each of these steps. Every wheel collider is disabled so the wreck no longer
    /// drives.
    /// </summary>
    protected override void Die(DestroybleObject sender = null, Weapon.WeaponType weaponType = Weapon.WeaponType.None, bool sniperShot = false)
	{
        if (_aiCarController != null)
            _aiCarController.enabled = false;
        NormalObject.SetActive(false);
        if (BrokenObject != null)
            BrokenObject.SetActive(true);
        Brake(1);

        for (int i = 0; i < RearWheels.Length; i++)
            RearWheels[i].gameObject.SetActive(false);
        for (int i = 0; i < FrontWheels.Length; i++)
            FrontWheels[i].gameObject.SetActive(false);
        for (int i = 0; i < AdditionWheels.Length; i++)
            for (int j = 0; j < AdditionWheels[i].Wheels.Length; j++)
                AdditionWheels[i].Wheels[j].gameObject.SetActive(false);

        ExplosionController.Show(DestroyExplosion, CenterTransform, 0f, faction, 0f, 0f, true, sender, weaponType);

        base.Die(sender, weaponType, sniperShot);
    }

	private void OnCollisionEnter(Collision collision)
	{
		DestroybleObject target = collision.gameObject.GetComponent<DestroybleObject>();
		// Damage is cut off below a threshold. If impulse / RAM_DAMAGE_KOEF is 2.5, the result is
		// 0.5, which becomes 0; if it is 5, the result is 3.
		float damadge = collision.impulse.magnitude / Constants.RAM_DAMAGE_KOEF - 2f;
		if (damadge < 1f)
			damadge = 0f;
		// This vehicle takes the reversed impulse. The other object is damaged here only when it
		// has no rigidbody.
		Hit(damadge, collision.contacts[0].point, collision.impulse*-1, target, Weapon.WeaponType.Ram);
		if (target != null && target.rigidbody == null)
			target.Hit(damadge, collision.contacts[0].point, collision.impulse, this, Weapon.WeaponType.Ram);
	}

	public enum AgroBehavior
	{
		Passive = 0,
		Agressive = 1,
		Run = 2
	}

    public enum RunDirection
    {
        Stay,
        Circle,
        Return,
        OneWay
    }

    [System.Serializable]
    public class AdditionSteerWheels
    {
        public float SteerKoef;
        public WheelCollider[] Wheels;
    }

    protected override void Awake()
    {
        // With fewer than two waypoints, the vehicle starts where it was placed, facing the same
        // way; otherwise it starts at the first waypoint, facing the second.
        if (Waypoints == null || Waypoints.waypoints.Count < 2)
        {
            _vehicleStartPosition = transform.position;
            _vehicleStartForward = transform.forward;
        }
        else
        {
            _vehicleStartPosition = Waypoints.waypoints[0].position;
            _vehicleStartForward = (Waypoints.waypoints[1].position - Waypoints.waypoints[0].position).normalized;
        }
        // The point is lifted 500 units and a ray is cast down onto layer mask 1, the Default
        // layer, to find the ground. If nothing is hit within 2000 units, it stays 500 units up.
        _vehicleStartPosition.y += 500;

        RaycastHit hit;
        if (Physics.Raycast(_vehicleStartPosition, Vector3.down, out hit, 2000f, 1))
        {
            _vehicleStartPosition = hit.point;
        }

        _shootingScript = GetComponent<ShootingEnemy>();
        _aiCarController = GetComponent<RCC_AICarController>();
        if(_aiCarController == null)
            Direction = RunDirection.Stay;

        RaycastFrontPositionLocal = Vector3.zero;
        if (FrontWheels.Length > 0)
        {
            for (int i = 0; i < FrontWheels.Length; i++)
                RaycastFrontPositionLocal += FrontWheels[i].transform.localPosition;
            RaycastFrontPositionLocal /= FrontWheels.Length;
        }

        base.Awake();
    }

    public override void Init()
    {
        rigidbody.centerOfMass = new Vector3(0, -1, 0);
        rigidbody.velocity = Vector3.zero;
        _followTarget = false;
        base.Init();
        NormalObject.SetActive(true);
        if (BrokenObject != null)
            BrokenObject.SetActive(false);

        for (int i = 0; i < RearWheels.Length; i++)
            RearWheels[i].gameObject.SetActive(true);
        for (int i = 0; i < FrontWheels.Length; i++)
            FrontWheels[i].gameObject.SetActive(true);
        for (int i = 0; i < AdditionWheels.Length; i++)
            for (int j = 0; j < AdditionWheels[i].Wheels.Length; j++)
                AdditionWheels[i].Wheels[j].gameObject.SetActive(true);

        transform.position = _vehicleStartPosition;
        transform.forward = _vehicleStartForward;
        if (_aiCarController != null)
        {
            _aiCarController.enabled = false;
        }
		if (_shootingScript != null)
		{
			_shootingScript.Init();
		}

        direction = 1;
        _readyToGo = false;
        _velocityDot = 1f;
        // CancelInvoke drops a StartMove still pending from an earlier Init, so every Init
        // restarts the full one-second hold. Until then the engine is off, the wheels are straight
        // and the brakes are fully on.
        CancelInvoke();
        Engine(0f);
        Steer(0f);
        Brake(1);
        Invoke("StartMove", 1f); //едут не сразу
    }

    void StartMove()
	{
        _readyToGo = true;
        if (_aiCarController != null)
		{
            SetAIType();
            _aiCarController.Init();
		}
    }

    void SetAIType()
	{
		switch (Direction)
		{
		   case RunDirection.Circle:
			   _aiCarController._AIType = RCC_AICarController.AIType.CircleWaypoints;
			   break;
		   case RunDirection.Return:
			   _aiCarController._AIType = RCC_AICarController.AIType.ReturnWaypoints;
			   break;
		   case RunDirection.OneWay:
			   _aiCarController._AIType = RCC_AICarController.AIType.OnWayWaypoints;
			   break;
		   case RunDirection.Stay:
			   // In this class, targetChase is set only when an aggressive vehicle finds a target.
			   _aiCarController._AIType = RCC_AICarController.AIType.ChasePlayer; //стоим до тех пор пока не нападут
			   break;
		}
		_aiCarController.enabled = true;
		_aiCarController.waypointsContainer = Waypoints;
		// Clearing the callback stops OnTargetPosition from running once waypoint driving resumes.
		_aiCarController.OnLapComplete = null;
	}

    void FixedUpdate()
    {
        if (!CanMove)
            return;
        // Velocity magnitude is multiplied by 3.6, so 10 units/s becomes 36, and Engine later
        // divides that by MaxSpeed. _velocityDot is 1 when moving forward and -1 when reversing.
        // It is 0 when standing still, because a zero vector normalises to zero.
        speed = rigidbody.velocity.magnitude * 3.6f;
        _velocityDot = Vector3.Dot(transform.forward, rigidbody.velocity.normalized);

		if (_shootingScript != null && _shootingScript.HasTarget())
		{
			switch (Behavior)
			{
				case AgroBehavior.Passive:
					{
						if (!_followTarget)
						{
							// These go through the properties before _followTarget is set, because
							// afterwards Engine and Brake return early. The full brake therefore
							// stays in place, and later calls are ignored until the target is
							// lost.
							gasInput = 0;
							brakeInput = 1;
							_followTarget = true;
						}
					}
					break;
				case AgroBehavior.Agressive:
					{
						if (!_followTarget)
						{
							// This case needs an AI controller. A single marker follows the target
							// each step, the AI chases that marker, and OnTargetPosition is then
							// called through OnLapComplete.
							CheckTargetObject();
							_targetObject.transform.position = _shootingScript.Target.position;
							_aiCarController._AIType = RCC_AICarController.AIType.ChasePlayer;
							_aiCarController.targetChase = _targetObject;
							_aiCarController.OnLapComplete = OnTargetPosition;
							_aiCarController.enabled = true;
							_followTarget = true;
						}
						else
						{
							_targetObject.transform.position = _shootingScript.Target.position;
						}
					}
					break;
				// Run has no case of its own and does nothing here.
				default:
					{
						//for inspector
					}
					break;
			}
		}
		else
		{
			// Losing the target only clears the flag. The AI keeps its chase settings until
			// OnTargetPosition resets them.
			_followTarget = false;
		}
	}

	void OnTargetPosition()
	{
        // Nothing changes while a target is still known. A Stay vehicle is sent home by moving the
        // marker to its start point; other vehicles return to their waypoint mode.
        if (_shootingScript == null || !_shootingScript.HasTarget())
		{
			if (Direction == RunDirection.Stay)
			{
				_targetObject.transform.position = _vehicleStartPosition;
				_aiCarController.OnLapComplete = null;
			}
			else
			{
                SetAIType();
			}
		}
	}

	void CheckTargetObject()
	{
		if (_targetObject != null)
			return;
		// The marker is created once and then reused. Because it is parented to the vehicle's
		// parent, it does not move with the vehicle.
		_targetObject = new GameObject("Target_" + gameObject.name).transform;
		_targetObject.transform.parent = transform.parent;
	}

    public void SetInput(float gasInput, float brakeInput, float steerInput)
    {
        Engine(gasInput);
        Brake(brakeInput);
        Steer(steerInput);
    }

    /// <summary>
    /// The setters apply the value to the wheels before storing it, so the getters return the last
    /// requested input rather than the torque actually used.
    /// </summary>
    public float steerInput
    {
        get { return _steerInput; }
        set
        {
            Steer(value);
            _steerInput = value;
        }
    }
    public void Steer(float val)
    {
        // An input of 0.5 with MaxWheelAngle 45 turns the front wheels 22.5 degrees. An extra set
        // with SteerKoef -0.5 turns -11.25 degrees, the opposite way. Rear wheels are never
        // steered.
        float tempAngle = val * MaxWheelAngle;
        for (int i = 0; i < FrontWheels.Length; i++)
            FrontWheels[i].steerAngle = tempAngle;
        for (int j = 0; j < AdditionWheels.Length; j++)
            for (int i = 0; i < AdditionWheels[j].Wheels.Length; i++)
                AdditionWheels[j].Wheels[i].steerAngle = tempAngle * AdditionWheels[j].SteerKoef;
    }

    public float gasInput
    {
        get { return _gasInput; }
        set
        {
            Engine(value);
            _gasInput = value;
        }
    }
    public void Engine(float val)
    {
        if (_followTarget && Behavior == AgroBehavior.Passive)
            return;
        float tempGas = 0f;
        // Torque is applied only when the wanted direction matches the motion within a 0.1 margin;
        // otherwise it is 0 and Brake stops the vehicle first. With the defaults, input 1 at speed
        // 50 evaluates the curve at 0.5, giving 0.5 × 500 = 250, with the sign set by direction.
        if ((direction > 0 && _velocityDot > -0.1f) || (direction < 0 && _velocityDot < 0.1f))
        {
            tempGas = val * Acceleration * AccelerationCurve.Evaluate(speed / MaxSpeed) * direction;
            if (_followTarget)
                tempGas *= BehaviorKoef;
        }
        // All wheels, front, rear and extra, get the same torque.
        for (int i = 0; i < RearWheels.Length; i++)
            RearWheels[i].motorTorque = tempGas;
        for (int i = 0; i < FrontWheels.Length; i++)
            FrontWheels[i].motorTorque = tempGas;
        for (int j = 0; j < AdditionWheels.Length; j++)
            for (int i = 0; i < AdditionWheels[j].Wheels.Length; i++)
                AdditionWheels[j].Wheels[i].motorTorque = tempGas;
    }

    public float brakeInput
    {
        get { return _brakeInput; }
        set
        {
            Brake(value);
            _brakeInput = value;
        }
    }
    public void Brake(float val)
    {
        if (_followTarget && Behavior == AgroBehavior.Passive)
            return;
        float tempBrake = val * BrakeForce;
        // Moving against the wanted direction beyond the margin forces full BrakeForce whatever
        // the input. For example, direction 1 with _velocityDot at -0.5 brakes fully even at input
        // 0.
        if ((direction > 0 && _velocityDot < -0.1f) || (direction < 0 && _velocityDot > 0.1f))
            tempBrake = BrakeForce;
        for (int i = 0; i < RearWheels.Length; i++)
            RearWheels[i].brakeTorque = tempBrake;
        for (int i = 0; i < FrontWheels.Length; i++)
            FrontWheels[i].brakeTorque = tempBrake;
        for (int j = 0; j < AdditionWheels.Length; j++)
            for (int i = 0; i < AdditionWheels[j].Wheels.Length; i++)
                AdditionWheels[j].Wheels[i].brakeTorque = tempBrake;
    }
}
