/*
 * Turret on a vehicle that turns a gun part toward the nearest active target every physics step
 * and fires in bursts. FixedUpdate counts down the shot timer, asks the base class for the nearest
 * target and its position, turns the gun, and then runs the burst cycle. When the burst counter is
 * spent it is refilled and the burst delay restarts. Otherwise a shot needs both timers elapsed
 * and a muzzle raycast whose first hit is the target itself. Init seeds the aim direction and
 * starting angles from the gun's current pose.
 */
using UnityEngine;
public class ShootingVechicle : MachineGunTower
{
    [Tooltip("Вращающееся орудие")]
    public Transform gunRotatePoint;

    [Tooltip("Ось вращающееся орудия X")]
    public bool gunRotateX;
    [Tooltip("Ось вращающееся орудия Y")]
    public bool gunRotateY;

    private Vector3 _rotateAngle;
	private Vector3 _startRotateAngle;
	private bool _onTarget;
	private const float _ROTATESPEEDHORIZONTAL = 30.000002f;
	private const float _ROTATESPEEDVERTICAL = 12.857143f;

    protected override void Init()
    {
        base.Init();
        _rotateAngle = gunRotatePoint.forward;
        _startRotateAngle = gunRotatePoint.localEulerAngles;

		_onTarget = false;
    }

    private void FixedUpdate()
	{
        // Paused or inactive turrets return before any timer changes, so countdowns resume where
        // they stopped.
        if (Time.timeScale == 0)
            return;
        if (!_mapActiveObject.isActive)
            return;
        //shooting
		nextShot -= Time.fixedDeltaTime;
		var targetInfo = GetActiveNearestTarget();
		//Find Target
		var targetActive = targetInfo.Key;
		var npcPos = targetInfo.Value;

		RotateToTarget(npcPos);

        // A spent burst only refills the counter from queueCount and restarts nextQueue at
        // queueDelay; no shot fires on that step.
        if (_currentQueue <= 0)
        {
            _currentQueue = queueCount;
            nextQueue = queueDelay;
        }
        else
        {
            nextQueue -= Time.fixedDeltaTime;
            if (nextQueue <= 0 && nextShot <= 0 && targetActive != null)
            {
                RaycastHit hit;
                // The shot counts only if the first collider hit along the ray is the target's own
                // GameObject, so anything in between blocks it; each shot costs reloadTime and one
                // burst round.
                if (Physics.Raycast(gunPosition.position, npcPos - gunPosition.position, out hit, attackRadius)
                && hit.collider.gameObject == targetActive)
                {
                    StartCoroutine(Shot(npcPos, fireDelay));
                    nextShot = reloadTime;
                    _currentQueue --;
                }
            }  
        }
    }

    private void RotateToTarget(Vector3 targetPosition)
	{
        _onTarget = false;
		
		var desiredDir = (targetPosition - gunRotatePoint.transform.position).normalized;
        // Measures the gap between desired and current forward in the gun's local space; a
        // disabled X axis ignores the vertical (y) part and a disabled Y axis the horizontal (x)
        // part.
        var localTarget = gunRotatePoint.transform.InverseTransformDirection(desiredDir - gunRotatePoint.transform.forward);
        if (!gunRotateX)
        {
            localTarget.y = 0;
        }
        if (!gunRotateY)
        {
            localTarget.x = 0;
        }

        localTarget.z = 0;

        // With z dropped, a remaining gap under 0.1 counts as on target.
        _onTarget = localTarget.magnitude < 0.1f;
        // Turns at most π/2 radians per second, about 0.031 rad per step at a 0.02 s fixed step;
        // _rotateAngle keeps the unclamped direction, so it goes on converging even when an axis
        // is locked.
        _rotateAngle = Vector3.RotateTowards(_rotateAngle, desiredDir, Mathf.PI / 2f * Time.fixedDeltaTime, 1);
        gunRotatePoint.transform.forward = _rotateAngle;

        // After the free turn, every disabled axis and the z roll are reset to the starting local
        // angles, so only the enabled axes actually rotate.
        var localeuler = gunRotatePoint.transform.localEulerAngles;
        if (!gunRotateX)
        {
            localeuler.x = _startRotateAngle.x;
        }
        if (!gunRotateY)
        {
            localeuler.y = _startRotateAngle.y;
        }
        localeuler.z = _startRotateAngle.z;
        gunRotatePoint.transform.localEulerAngles = localeuler;
    }
}
