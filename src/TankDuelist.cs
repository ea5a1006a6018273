/*
 * Drives a bot tank in a duel by implementing IVehicleControl: gas, steer and brake are written
 * into one input vector that TankController reads through a delegate set in ReInit. Init caches
 * components once, and ReInit resets every timer and starts movement one second later. Each
 * LateUpdate ticks the timers, searches for the nearest visible target, aims with a drifting
 * scatter, re-chooses a behavior from a health-based score, picks a move target for that behavior,
 * steers toward it over the NavMesh, and fires the main gun and machine gun on separate delays.
 * LockMind pins the behavior, and can stop target search, until UnLockMind.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class TankDuelist : MonoBehaviour,  IVehicleControl
{
    public BotDifficultyParams Difficulty;
    public BotStrenght.BotBehaviorType BotBehaviorType;
    TankController _tankController;
    WeaponController _weaponController;
    int[] technologies;
    Transform _moveTarget;
    Vector2 _inputVector;
    float _brakeInput;
    float _nearSpeedKoef;
    /// <summary>
    /// Speed cap chosen per behavior in CheckMoveTarget; Move uses the smaller of this and the
    /// slowdown near the target.
    /// </summary>
    float _normalSpeedKoef;
    bool _stopped;
    float _checkAttackTargetTimer;
    float _checkBehaviorTimer;
    float _checkMoveTimer;
    /// <summary>
    /// BehaviorCalculate subtracts (1 - _hitTime) / 8 from the score while this is below 1; it is
    /// reset to 1 in ReInit and grows by frame time.
    /// </summary>
    float _hitTime;
    /// <summary>
    /// Seconds since a target was last held, 0 while one is held. Thresholds of 1, 3 and 5 s gate
    /// shooting, sniping and aiming at the last known position.
    /// </summary>
    float _lastTargetTime;

    bool _initialized;
    MapActiveObject _currentAttackTarget;
    Vector3 _lastTargetPosition;

    DuelistBehavior _behaviorState;

    StaticNavigation _staticNavigation;

    /// <summary>
    /// Previous-frame health values. A change above 0.005 takes 20 times the change off
    /// _checkBehaviorTimer.
    /// </summary>
    float _lastTargetHealth;
    float _lastMyHealth;

    /// <summary>
    /// Countdowns for the main gun and the machine gun; each may fire once its value is at or below
    /// zero.
    /// </summary>
    float _mainShootDelay;
    float _machinegunLock;

    /// <summary>
    /// _shootScatter eases toward _shootScatterNew, which is redrawn every second;
    /// _shootScatterTimer is both the redraw clock and the Lerp factor.
    /// </summary>
    Vector2 _shootScatter;
    Vector2 _shootScatterNew;
    float _shootScatterTimer;

    float _frameTime;

    /// <summary>
    /// _lockedState stops behavior re-checks and _lockedShoot stops target search; both are set by
    /// LockMind and cleared by UnLockMind.
    /// </summary>
    private bool _lockedState;
    private bool _lockedShoot;

    public float SeekDistance = 500f;
    public float AttackDistance = 250f;

    public void ReInit()
    {
        _inputVector = Vector2.zero;
        // Init must have run, since _tankController and technologies are set there. The lambda
        // returns the current _inputVector on each call, so later writes through gasInput,
        // steerInput and brakeInput reach the tank.
        _tankController.Init(_tankController.PlayerParams, technologies, () => _inputVector, true, BotDifficulty.GetHealth(Difficulty.Difficulty), BotDifficulty.GetDamage(Difficulty.Difficulty));
        // The move-target object is created once and reused by later ReInit calls.
        if(_moveTarget == null)
        {
            _moveTarget = new GameObject(name + "_moveTarget").transform;
        }
        _nearSpeedKoef = 1f;
        _normalSpeedKoef = 0.7f;
        // Target search waits one second, the behavior check is due at once, and _lastTargetTime
        // starts at 5, so aiming starts straight ahead.
        _checkAttackTargetTimer = 1f;
        _checkBehaviorTimer = 0f;
        _lastTargetHealth = 1f;
        _currentAttackTarget = null;
        _mainShootDelay = 3f;
        _machinegunLock = 3f;
        _behaviorState = DuelistBehavior.Stay;
        direction = 1;
        _lastMyHealth = 1f;
        _shootScatterTimer = 1f;
        _shootScatter = Vector3.zero;
        _shootScatterNew = Vector3.zero;
        _stopped = true;
        _hitTime = 1f;
        _lastTargetTime = 5;
        _checkMoveTimer = 1;
        // StartAction clears _stopped after one second; until then Move is skipped, but aiming and
        // shooting already run.
        DOVirtual.DelayedCall(1f, StartAction);
    }

    /// <summary>
    /// Forces a behavior that LateUpdate will not re-choose. With lockedShoot the target is cleared
    /// and search stops, so _lastTargetTime keeps growing and shooting ends once it passes 1 s.
    /// </summary>
    public void LockMind(DuelistBehavior state, bool lockedShoot)
    {
        _behaviorState = state;
        _lockedShoot = lockedShoot;
        _lockedState = true;
        if(lockedShoot)
        {
            _currentAttackTarget = null;
        }
    }

    public void UnLockMind()
    {
        _lockedState = false;
        _lockedShoot = false;
    }

    public void Init(PlayerParams playerParams, int[] technologies, BotDifficultyParams difficulty, StaticNavigation navigation, bool isPlayerFromDatabase)
    {
        // Setup runs only on the first call; later calls, even with other arguments, change
        // nothing.
        if (!_initialized)
        {
            _tankController = GetComponent<TankController>();

            if(!isPlayerFromDatabase)
            {
                GetSkinCard(playerParams);
            }

            this.technologies = technologies;
            _tankController.PlayerParams = playerParams;
            _tankController.Name = _tankController.PlayerParams.Name;
            _tankController.Type = DestroybleObject.ObjectType.Vechicle;
            _weaponController = GetComponent<WeaponController>();
            _staticNavigation = navigation;
            Difficulty = difficulty;
            _initialized = true;
        }
    }

    void GetSkinCard(PlayerParams player)
    {
    }

    private void LateUpdate()
    {
        // An inactive tank freezes every timer and input, because nothing below runs.
        if (!_tankController.isActive)
        {
            return;
        }
        _frameTime = Time.deltaTime;
        _hitTime += _frameTime;
        _checkBehaviorTimer -= _frameTime;
        _checkMoveTimer -= _frameTime;
        _machinegunLock -= _frameTime;
        _mainShootDelay -= _frameTime;
        speed = _tankController.rigidbody.velocity.magnitude;


        var dist = (transform.position - _moveTarget.position).magnitude;
        // Within 20 units of the move target a new one is picked every frame, except while
        // standing still.
        if(dist < 20f && _behaviorState != DuelistBehavior.Stay)
        {
            CheckMoveTarget();
        }

        _checkAttackTargetTimer -= _frameTime;
        // A search runs once a second while a target is found; when none is found the timer stays
        // negative, so the search repeats every frame.
        if (!_lockedShoot && _checkAttackTargetTimer < 0)
        {
            var wasTarget = _currentAttackTarget != null;
            _currentAttackTarget = GetAttackTarget();
            if(_currentAttackTarget != null)
            {
                _checkAttackTargetTimer = 1f;
                if (!wasTarget)
                {
                    // A newly acquired target holds the machine gun for 0.3 + 5v seconds, where v
                    // is the duelist difficulty value; for example, v = 0.5 gives 2.8 s.
                    _machinegunLock = 0.3f + 5f * BotDifficulty.GetDuelistDufficultyValue(Difficulty.Difficulty);
                }
            }
        }

        if (_currentAttackTarget != null)
        {
            _lastTargetPosition = _currentAttackTarget.center;
            // Damage to the target brings the next behavior check forward: a health drop of 0.1
            // takes 2 s off the timer.
            if(Mathf.Abs(_lastTargetHealth - _currentAttackTarget.health) > 0.005f)
            {
                _checkBehaviorTimer -= Mathf.Abs(_lastTargetHealth - _currentAttackTarget.health) * 20f;
            }
            _lastTargetHealth = _currentAttackTarget.health;
            _lastTargetTime = 0;
        }
        else
        {
            _lastTargetTime += _frameTime;
        }

        if (Mathf.Abs(_lastMyHealth - _tankController.health) > 0.005f)
        {
            _checkBehaviorTimer -= Mathf.Abs(_lastMyHealth - _tankController.health) * 20f;
        }
        _lastMyHealth = _tankController.health;
        //Прицеливание со смещением
        _shootScatterTimer += _frameTime;
        if (_shootScatterTimer > 1f)
        {
            // The offset is scaled by the difficulty value. Assigning to a Vector2 drops the third
            // component, and only x is used for aim.
            _shootScatterNew = new Vector3(Random.Range(-0.45f, 0.45f), Random.Range(-0.02f, 0.02f), Random.Range(-0.3f, 0.3f)) * BotDifficulty.GetDuelistDufficultyValue(Difficulty.Difficulty);
            _shootScatterTimer = 0;
        }
        // Lerp uses the growing timer as its factor, so the scatter reaches the new offset by the
        // end of each second.
        _shootScatter = Vector3.Lerp(_shootScatter, _shootScatterNew, _shootScatterTimer);
        // For 5 s after losing a target the turret keeps aiming at its last known center, swung
        // sideways by the scatter (70% of it while sniping); after that it looks 200 units
        // straight ahead of the hull.
        if(_lastTargetTime < 5f)
        {
            _tankController.TargettingTransform.forward = (_lastTargetPosition - _tankController.TargettingTransform.position).normalized;
            _tankController.TargettingTransform.forward += _tankController.TargettingTransform.right * _shootScatter.x * (_behaviorState == DuelistBehavior.SnipeShooting ? 0.7f : 1f);
        }
        else
        {
            _tankController.TargettingTransform.rotation = Quaternion.LookRotation(transform.position + transform.forward * 200f - _tankController.TargettingTransform.position, transform.up);
        }

        //CheckBehavior
        if(!_lockedState && _checkBehaviorTimer < 0)
        {
            var last = _behaviorState;
            _behaviorState = CheckBehavior();
            if (last != _behaviorState)
            {
                _checkMoveTimer = 0f;
            }
            if(_behaviorState != DuelistBehavior.Stay)
            {
                _checkBehaviorTimer = 12f;
            }
            else
            {
                _checkBehaviorTimer = 2f;
            }
            if(_behaviorState == DuelistBehavior.SnipeShooting)
            {
                // Entering or keeping SnipeShooting pushes the next main shot to the weapon's own
                // delay plus 0.05 + 2v.
                _mainShootDelay = _weaponController.ShotDelay(Weapon.WeaponPlace.SpecialGun) + 0.05f + 2f * BotDifficulty.GetDuelistDufficultyValue(Difficulty.Difficulty);
            }
            if(BotDifficulty.GetDuelistDufficultyValue(Difficulty.Difficulty) > 0.1f)
            {
                _weaponController.SniperState = _behaviorState == DuelistBehavior.SnipeShooting;
            }
            else
            {
                _weaponController.SniperState = false;
            }
        }

        //Move
        if(_checkMoveTimer <= 0)
        {
            CheckMoveTarget();
        }
        if (!_stopped)
        {
            Move();
        }

        //Shooting
        if (_lastTargetTime <= 1f)
        {
            if (_mainShootDelay <= 0)
            {
                Shoot();
            }

            // The machine gun stops once the main gun's delay drops to 0.1 + 2v; for example, with
            // v = 0.5 it stays silent for the last 1.1 s before a main shot.
            if (_mainShootDelay > (0.1f + 2f * BotDifficulty.GetDuelistDufficultyValue(Difficulty.Difficulty)) && _machinegunLock <= 0)
            {
                ShootMachinegun();
            }
        }



    }

    void Move()
    {
        var target = _moveTarget.position;
        // Sniping holds full brake with no gas and only turns toward the target; the sideways dot
        // product is tripled so that small angles reach full steer.
        if(_behaviorState == DuelistBehavior.SnipeShooting)
        {
            gasInput = 0f;
            brakeInput = 1f;
            steerInput = Vector3.Dot(transform.right, (target - transform.position).normalized);
            steerInput *= 3f;
            if(steerInput > 1)
            {
                steerInput = 1;
            }
            return;
        }
        //NavMesh Position
        UnityEngine.AI.NavMeshHit hit;
        // The target must lie within 2 units of the NavMesh (area mask 1); otherwise the tank
        // stops with full brake.
        if (UnityEngine.AI.NavMesh.SamplePosition(target, out hit, 2, 1))
        {
            target = hit.position;
        }
        else
        {
            gasInput = 0f;
            steerInput = 0f;
            brakeInput = 1f;
            return;
        }

        //Check way
        UnityEngine.AI.NavMeshPath navMeshPath = new UnityEngine.AI.NavMeshPath();
        // corners[1] is the next waypoint after the start, so a path needs at least two corners to
        // be followed.
        if (!UnityEngine.AI.NavMesh.CalculatePath(transform.position, target, 1, navMeshPath) || navMeshPath.corners.Length < 2)
        {
            gasInput = 0f;
            steerInput = 0f;
            brakeInput = 1f;
            return;
        }

        var dist = (transform.position - target).magnitude;
        if (dist < 20f)
        {
            // Slowdown near the target is (dist - 3) / 12: 1 at 15 units, 0.5 at 9, and 0 at 3 or
            // closer. Values above 1 are capped by the Min with _normalSpeedKoef.
            _nearSpeedKoef = (dist - 3f) / 12;
            if(_nearSpeedKoef < 0)
            {
                _nearSpeedKoef = 0;
            }
        }
        else
        {
            _nearSpeedKoef = 1f;
        }

        gasInput = Vector3.Dot(transform.forward, (navMeshPath.corners[1] - transform.position).normalized) * Mathf.Min(_nearSpeedKoef, _normalSpeedKoef);

        steerInput = Vector3.Dot(transform.right, (navMeshPath.corners[1] - transform.position).normalized);
        steerInput *= 2f;
        if (steerInput > 1)
        {
            steerInput = 1;
        }

        // The brakeInput setter also scales _inputVector.y by (1 - brake), so it must come after
        // gasInput. For example, gas 0.7 gives brake 0.3 and a final y of 0.49 times direction.
        brakeInput = 1f - gasInput;
    }

    void Shoot()
    {
        var distance = (transform.position - _lastTargetPosition).magnitude;
        // Range is measured to the last known target position, not to the target itself.
        if (distance > AttackDistance)
            return;
        //Shoot
        var angle = Vector3.Dot(_tankController.TargettingTransform.forward, _weaponController.CurrentWeapons[Weapon.WeaponPlace.SpecialGun].WeaponObject.FirePoint.forward);
        // Fires when the aim and the main gun's fire point agree within about 11.5° (dot above
        // 0.98), or at any angle inside 15 units.
        if (angle > 0.98f || distance < 15)
        {
            var behaviorCalculate = BotDifficulty.GetBaseDifficulty();
            // A base difficulty below -0.05 can cancel the shot and impose a 2.6 s main-gun and a
            // 5 s machine-gun pause; at -0.2, Range(0, 0.2) exceeds 0.04 80% of the time.
            if (behaviorCalculate < -0.05f && Random.Range(0f, -behaviorCalculate) > 0.04f)
            {
                _mainShootDelay = 2.6f;
                _machinegunLock = 5f;
                return;
            }

            // Delays are reset only when ShotSpecial reports success, so a refused shot is tried
            // again on the next frame.
            if (_weaponController.ShotSpecial(BotDifficulty.GetDamage(Difficulty.Difficulty)))
            {
                if(_behaviorState == DuelistBehavior.SnipeShooting)
                {
                    _mainShootDelay = _weaponController.ShotDelay(Weapon.WeaponPlace.SpecialGun) + 0.1f + 2.5f * BotDifficulty.GetDuelistDufficultyValue(Difficulty.Difficulty);
                }
                else
                {
                    _mainShootDelay = _weaponController.ShotDelay(Weapon.WeaponPlace.SpecialGun) + 0.1f + 2f * BotDifficulty.GetDuelistDufficultyValue(Difficulty.Difficulty);
                }

                _machinegunLock = 5f * BotDifficulty.GetDuelistDufficultyValue(Difficulty.Difficulty);
            }
        }
    }

    void ShootMachinegun()
    {
        var distance = (transform.position - _lastTargetPosition).magnitude;
        // Uses the same range and aim gates as Shoot, but has no random skip, and any base
        // difficulty below -0.03 turns it off. It sets no timer of its own.
        if (distance > AttackDistance || BotDifficulty.GetBaseDifficulty() < -0.03f)
            return;
        //Shoot
        var angle = Vector3.Dot(_tankController.TargettingTransform.forward, _weaponController.CurrentWeapons[Weapon.WeaponPlace.Machinegun].WeaponObject.FirePoint.forward);
        if (angle > 0.98f || distance < 15)
        {
            _weaponController.ShotMachinegun(BotDifficulty.GetDamage(Difficulty.Difficulty));
        }
    }

    void StartAction()
    {
        _stopped = false;
    }
    
    public MapActiveObject GetAttackTarget()
    {
        // Keeps the current target only on a 10% roll, and only if it is still active and visible;
        // otherwise a fresh nearest search runs, which may pick the same target.
        if (_currentAttackTarget != null && _currentAttackTarget.isActive && Random.value > 0.9f && CheckAvailableTarget(_currentAttackTarget))
        {
            return _currentAttackTarget;
        }

        List<MapActiveObject> list;
        // Friend searches WorldController.PlayerTargets; Enemy and every other faction search
        // EnemyTargets.
        switch (_tankController.faction)
        {
            case DestroybleObject.Faction.Enemy:
                list = WorldController.EnemyTargets;
                break;
            case DestroybleObject.Faction.Friend:
                list = WorldController.PlayerTargets;
                break;
            default:
                list = WorldController.EnemyTargets;
                break;
        }

        MapActiveObject target = null;
        // Starting the best distance at SeekDistance rules out anything at or beyond it; null is
        // returned when nothing qualifies.
        var distance = SeekDistance;
        for (int i = 0; i < list.Count; i++)
        {
            if (!list[i].isActive || list[i] == _tankController)
            {
                continue;
            }
            if (!CheckAvailableTarget(list[i]))
            {
                continue;
            }

            Vector3 difference = list[i].center - _tankController.center;
            float curDistance = difference.magnitude;
            if (curDistance < distance)
            {
                target = list[i];
                distance = difference.magnitude;
            }
        }
        return target;
    }

    bool CheckAvailableTarget(MapActiveObject target)
    {
        var diff = target.center - _tankController.center;
        RaycastHit raycastHit;
        float mag = diff.magnitude;
        // Targets closer than 10 units count as visible without any raycast.
        if (mag < 10f)
            return true;
        // Up to three rays are tried in turn: from the tank center, from 10 units along the line
        // to the target, and from the targeting transform. The target is visible if any first hit
        // is one of its colliders.
        if (diff.magnitude < SeekDistance)
        {
            //front
            if (Physics.Raycast(_tankController.center, diff, out raycastHit, SeekDistance, Constants.TARGET_LAYER_MASK))
            {
                if (target.HasCollider(raycastHit.collider))
                    return true;
            }
            if (Physics.Raycast(_tankController.center + diff.normalized * 10f, diff, out raycastHit, SeekDistance, Constants.TARGET_LAYER_MASK))
            {
                if (target.HasCollider(raycastHit.collider))
                    return true;
            }
            if (Physics.Raycast(_tankController.TargettingTransform.position, target.center - _tankController.TargettingTransform.position, out raycastHit, SeekDistance, Constants.TARGET_LAYER_MASK))
            {
                if (target.HasCollider(raycastHit.collider))
                    return true;
            }
        }
        return false;
    }

    #region MapVechicleControl
    public Vector3 RaycastFrontPositionWorld => _tankController.FrontRaycast.position;

    public Vector3 RaycastFrontPositionLocal => _tankController.FrontRaycast.localPosition;

    public Rigidbody rigidbody => _tankController.rigidbody;

    /// <summary>
    /// Sign applied to gas by the gasInput setter; ReInit sets it to 1. A local variable with the
    /// same name in CheckMoveTarget hides this property there.
    /// </summary>
    public int direction { get; set; }

    public bool CanMove => _tankController.isActive;

    public Vector3 forward => transform.forward;

    public float speed { get; private set; }

    public float gasInput
    {
        // The getter returns the absolute value, so gas reads as positive while reversing.
        get => Mathf.Abs(_inputVector.y);
        set => _inputVector.y = value * direction;
    }

    public float steerInput
    {
        get => _inputVector.x;
        set => _inputVector.x = value;
    }

    public float brakeInput
    {
        get => _brakeInput;
        set
        {
            _brakeInput = value;
            // Setting the brake also scales the current forward input, which is why Move sets it
            // last.
            _inputVector.y *= (1 - value);
        }
    }
    public MapActiveObject MapActiveObject
    {
        get
        {
            // Fetches TankController on demand, so this works before Init has cached it.
            if(_tankController == null)
            {
                _tankController = GetComponent<TankController>();
            }
            return _tankController;
        }
    }
    #endregion
    public Vector2 MoveDirection => _inputVector;

    //Behavior
    public enum DuelistBehavior 
    {
        /// <summary>
        /// Of these values, CheckBehavior never returns MoveAndAttack or SemiAttack; within this
        /// class only LockMind can set them.
        /// </summary>
        AggresiveAttack,
        SnipeShooting,
        SemiAttack,
        MoveAndAttack,
        MoveAround,
        Stay,
        MoveFree,
        RandomyRun,
        FastRun,
        HealthRun
    }


    float BehaviorCalculate()
    {
        float behavior = 0;
        // More than 5 s without a target and under half health returns -0.6, which CheckBehavior
        // maps to HealthRun.
        if(_lastTargetTime > 5f && _tankController.health < 0.5f)
        {
            return -0.6f;
        }
        // Aggressive bots score 0.4, or 0.4 to 0.6 with a target. With a target, about half the
        // draws reach 0.5 and attack; the rest snipe or roam.
        if (BotBehaviorType == BotStrenght.BotBehaviorType.Agressive)
        {
            if (_currentAttackTarget != null)
            {
                return 0.4f + Random.Range(0f, 0.2f);
            }
            return 0.4f;
        }
        // The score is own health minus the target's last known health, less the recent-hit
        // penalty, plus 0.4 for a target held in the last 5 s unless the bot is fearful. For
        // example, 0.8 − 0.5 + 0.4 = 0.7 leads to AggresiveAttack.
        behavior += _tankController.health;
        behavior -= _lastTargetHealth;
        if (_hitTime < 1f)
        {
            behavior -= (1 - _hitTime) / 8f;
        }
        if(_currentAttackTarget != null)
        {
            if (BotBehaviorType != BotStrenght.BotBehaviorType.Fearful && _lastTargetTime < 5f)
            {
                behavior += 0.4f;
            }
        }

        return behavior;
    }

    DuelistBehavior  CheckBehavior()
    {
        var behaviorValue = BehaviorCalculate();
        //Fear
        if (behaviorValue < -0.55f)
        {
            return DuelistBehavior.HealthRun;
        }
        else if(behaviorValue < -0.2f)
        {
            if (Random.value > 0.5f)
            {
                return DuelistBehavior.FastRun;
            }
            else
            {
                return DuelistBehavior.RandomyRun;
            }
        }
        else if (behaviorValue < 0.2f && Mathf.Abs(_tankController.health - _lastTargetHealth) > 0.15f && Random.value > 0.75f)
        {
            if (behaviorValue <= 0 || Random.Range(behaviorValue, 0.3f) < Random.Range(0f, 0.3f))
            {
                var r = Random.value;
                if (r < 0.38f)
                {
                    return DuelistBehavior.MoveFree;
                }
                else if (r < 0.45f)
                {
                    return DuelistBehavior.Stay;
                }
                else
                {
                    return DuelistBehavior.MoveAround;
                }
            }
        }
        // Under 0.5 the bot snipes if a target was seen in the last 3 s and otherwise roams
        // freely; at 0.5 or more it attacks, unless the base difficulty is below -0.1.
        if (behaviorValue < 0.5f)
        {
            if (_currentAttackTarget != null && _lastTargetTime < 3f)
            {
                return DuelistBehavior.SnipeShooting;
            }
            return DuelistBehavior.MoveFree;
        }
        if (BotDifficulty.GetBaseDifficulty() < -0.1f)
        {
            return DuelistBehavior.MoveFree;
        }
        return DuelistBehavior.AggresiveAttack;
    }

    //MoveTarget
    void CheckMoveTarget()
    {
        // Sets the move target and the time until the next refresh for each behavior. Stay,
        // AggresiveAttack and SnipeShooting refresh every second, the others after 10 s or once
        // LateUpdate finds the tank within 20 units.
        switch (_behaviorState)
        {
            case DuelistBehavior.Stay:
                _moveTarget.position = transform.position;
                _checkMoveTimer = 1;
                break;
            case DuelistBehavior.AggresiveAttack:
                _normalSpeedKoef = 1f;
                _moveTarget.position = _lastTargetPosition;
                _checkMoveTimer = 1f;
                break;
            case DuelistBehavior.SnipeShooting:
                // While sniping, Move only steers toward this point and never drives to it.
                _moveTarget.position = _lastTargetTime < 3f ? _lastTargetPosition : transform.position;
                _checkMoveTimer = 1f;
                break;
            case DuelistBehavior.HealthRun:
                _normalSpeedKoef = 1f;
                if (CollectableItemsController.ActiveItems.Count > 0)
                {
                    List<Vector3> list = new List<Vector3>();
                    for (int i = 0; i < CollectableItemsController.ActiveItems.Count; i++)
                    {
                        if (CollectableItemsController.ActiveItems[i].Type == CollectableItem.CollectableType.Health)
                        {
                            list.Add(CollectableItemsController.ActiveItems[i].transform.position);
                        }
                    }
                    if (list.Count > 0)
                    {
                        var targetIndex = 0;
                        var minDistance = (transform.position - list[0]).magnitude;
                        for (int i = 0; i < list.Count; i++)
                        {
                            var newDistance = (transform.position - list[i]).magnitude;
                            // While a target was seen in the last 5 s, each pickup's distance from
                            // that target is subtracted, which favors pickups far from the enemy.
                            // For example, a pickup 30 away and 50 from the enemy scores -20 and
                            // beats one 20 away and 10 from the enemy, which scores 10.
                            if (_lastTargetTime < 5)
                            {
                                newDistance -= (_lastTargetPosition - list[i]).magnitude;
                            }
                            if (newDistance < minDistance)
                            {
                                targetIndex = i;
                                minDistance = newDistance;
                            }
                        }
                        _moveTarget.position = list[targetIndex];
                        _checkMoveTimer = 10f;
                    }
                    else
                    {
                        // With no health pickup the bot switches to FastRun and re-runs the
                        // selection at once; FastRun itself never recurses.
                        _behaviorState = DuelistBehavior.FastRun;
                        CheckMoveTarget();
                    }
                }
                else
                {
                    _behaviorState = DuelistBehavior.FastRun;
                    CheckMoveTarget();
                }
                break;
            case DuelistBehavior.FastRun:
                _normalSpeedKoef = 1f;
                // Runs away from the last target position, or from the navigation center once the
                // target is 5 s stale. FastRun and RandomyRun differ only in the last argument to
                // GetFreePoint, 0.7 versus 0.55.
                var direction = Vector3.zero;
                if (_lastTargetTime < 5)
                {
                    direction = transform.position - _lastTargetPosition;
                }
                else
                {
                    direction = transform.position - _staticNavigation.Center.position;
                }
                direction = _staticNavigation.GetFreePoint(transform.position, 20f, 80f, direction, 0.7f);
                _moveTarget.position = direction;
                _checkMoveTimer = 10f;
                break;
            case DuelistBehavior.RandomyRun:
                _normalSpeedKoef = 1f;
                if (_lastTargetTime < 5)
                {
                    direction = transform.position - _lastTargetPosition;
                }
                else
                {
                    direction = transform.position - _staticNavigation.Center.position;
                }
                direction = _staticNavigation.GetFreePoint(transform.position, 20f, 80f, direction, 0.55f);
                _moveTarget.position = direction;
                _checkMoveTimer = 10f;
                break;
            case DuelistBehavior.MoveFree:
                _normalSpeedKoef = 0.75f;
                // Free roaming starts from the hull's forward with a random last argument between
                // 0.4 and 0.9.
                direction = _staticNavigation.GetFreePoint(transform.position, 20f, 80f, transform.forward, Random.Range(0.4f, 0.9f));
                _moveTarget.position = direction;
                _checkMoveTimer = 10f;
                break;
            case DuelistBehavior.MoveAround:
                _normalSpeedKoef = 0.75f;
                direction = _staticNavigation.GetRound(transform.position, 20, 200, transform.forward, 0.75f);
                _moveTarget.position = direction;
                _checkMoveTimer = 10f;
                break;
            case DuelistBehavior.MoveAndAttack:
                // Speed cap is 0.6 + 0.4 × difficulty, for example 0.8 at 0.5; unlike the run
                // cases, the direction points toward the target.
                _normalSpeedKoef = 0.6f + 0.4f * Difficulty.Difficulty;
                if (_lastTargetTime < 5)
                {
                    direction = _lastTargetPosition - transform.position;
                }
                else
                {
                    direction = _staticNavigation.Center.position - transform.position;
                }
                direction = _staticNavigation.GetRound(transform.position, 20, 200, direction, 0.65f);
                _moveTarget.position = direction;
                _checkMoveTimer = 10f;
                break;
            case DuelistBehavior.SemiAttack:
                _normalSpeedKoef = 0.6f + 0.4f * Difficulty.Difficulty;
                if (_lastTargetTime < 5)
                {
                    direction = _lastTargetPosition - transform.position;
                }
                else
                {
                    direction = _staticNavigation.Center.position - transform.position;
                }
                direction = _staticNavigation.GetFreePoint(transform.position, 20f, 80f, direction, 0.4f);
                _moveTarget.position = direction;
                _checkMoveTimer = 10f;
                break;

        }
    }
}
