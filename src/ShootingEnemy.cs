/*
 * Aims and fires a unit's weapon, splitting the work between a slow periodic target search and a
 * firing loop that runs every physics step. Init must run first: it caches the fire-angle cosine,
 * stops all coroutines and restarts the search, which writes _target. FixedUpdate turns the gun
 * joints toward _target. Once the timers allow it and the barrel is within the fire angle, it
 * starts ShotCoroutine, which blocks further shots through _shooting while it runs.
 * OnlyTargetCheck units keep searching but never aim or shoot.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Dordevel;

public class ShootingEnemy : MonoBehaviour 
{
	[Tooltip("Тип пуль")]
	public Weapon.WeaponType WeaponType;
	[Tooltip("Точка вращения оружия")]
	public Transform[] GunRotate;
	[Tooltip("Ограничение вращения оружия")]
	public Vector3[] GunRotateMax = new Vector3[] { new Vector3(360, 360, 0) };
	public Vector3[] GunRotateMin = new Vector3[] { new Vector3(-360, -360, 0) };
	[Tooltip("Позиция оружия")]
	public Transform GunPosition;
	public float GunFireAngle = 90; //угол выстрела
	public float GunRotateSpeed = 60.000004f;
	[Tooltip("Радиус, в котором юнит начинает стрелять")]
	public float AttackRadius = 100f;
	[Tooltip("Время перезарядки")]
	public float ReloadTime = 0.2f;
	[Tooltip("Задержка слежения цели")]
	public float FireDelay = 0.1f;
	[Tooltip("Длинна очереди")]
	public int QueueCount = 3;
	[Tooltip("Перезарядка очереди")]
	public float QueueDelay = 2f;
	[Tooltip("Минимальный урон")]
	public float MinDamage = 1f;
	[Tooltip("Максимальный урон")]
	public float MaxDamage = 2f;
	[Tooltip("Таймер поиска цели")]
	public float TargetCheckDelay = 1f;
	public float Scatter = 0.03f;
	[Tooltip("Для нестреляющих юнитов, которые гоняются или убегают от игрока")]
	public bool OnlyTargetCheck;
	public SoundName[] ShootSounds;

	MapActiveObject _myMapActiveObject;
	private MapActiveObject _target;
	List<MapActiveObject> _targetsList;
	float _minCos;
	float _reloadTime;
	float _queueDelay;
	int _queueCount;
	WaitForSeconds _shotDelay;
	bool _shooting;
	Coroutine _targetCheckCoroutine = null;
	bool _initialized;

	/// <summary>
	/// Candidates come from a WorldController list chosen by this unit's faction; any other faction
	/// gets an empty list and no target. The winner is the active candidate whose own collider is
	/// hit nearest, and never farther than AttackRadius.
	/// </summary>
	public MapActiveObject GetTarget()
	{
		switch (_myMapActiveObject.faction)
		{
			case DestroybleObject.Faction.Enemy:
				_targetsList = WorldController.EnemyTargets;
				break;
			case DestroybleObject.Faction.Friend:
				_targetsList = WorldController.PlayerTargets;
				break;
			default:
				_targetsList = new List<MapActiveObject>();
				break;
		}
		MapActiveObject target = null;
		float dist = AttackRadius;

		for (int i = 0; i < _targetsList.Count; i++)
		{
			if (!_targetsList[i].isActive)
				continue;
			Vector3 direction = _targetsList[i].center - _myMapActiveObject.center;
			if (direction.magnitude < AttackRadius)
			{
				RaycastHit hit;
				// The second ray starts 5 units further along and is cast only when the first ray
				// hits nothing at all. If the first ray hits some other collider, the candidate is
				// rejected.
				if (Physics.Raycast(_myMapActiveObject.center, direction, out hit, AttackRadius, Constants.TARGET_LAYER_MASK)
					|| Physics.Raycast(_myMapActiveObject.center + direction.normalized * 5f, direction, out hit, AttackRadius, Constants.TARGET_LAYER_MASK) /*Перестраховка*/)
				{
					if (_targetsList[i].HasCollider(hit.collider) && dist > hit.distance) //nearestTarget
					{
						target = _targetsList[i];
						dist = hit.distance;
					}
				}
			}
		}
		return target;
	}

	public void Init()
	{
		_myMapActiveObject = GetComponent<MapActiveObject>();
		// For example, GunFireAngle 90 gives 0, which lets any target in front of the barrel pass;
		// an angle of 30 gives about 0.866.
		_minCos = Mathf.Cos(GunFireAngle * Mathf.Deg2Rad);

		_shotDelay = new WaitForSeconds(FireDelay);
		_shooting = false;
		// This also stops a ShotCoroutine that is still waiting, which is why _shooting is reset.
		// Reload time, burst delay and burst count keep their values across Init.
		StopAllCoroutines();
		_targetCheckCoroutine = StartCoroutine("CheckTargetCoroutine");
		_initialized = true;
	}

	IEnumerator CheckTargetCoroutine()
	{
		// The random stretch of up to 5% is drawn once per start, so units do not all search on
		// the same frame. The first search comes after one full delay. While the unit is inactive,
		// _target keeps its last value.
		WaitForSeconds checkDelay = new WaitForSeconds(TargetCheckDelay * Random.Range(1f, 1.05f));
		yield return checkDelay;
		while (true)
		{
			if (_myMapActiveObject.isActive)
			{
				_target = GetTarget();
			}
			yield return checkDelay;
		}
	}

	void FixedUpdate ()
	{
		if (!_initialized)
			return;
		if (OnlyTargetCheck || !_myMapActiveObject.isActive || _myMapActiveObject.PowerOff)
			return;
		// These timers run down even without a target. The burst counter starts at 0, so the first
		// time a shot is allowed, the branch below only arms a QueueDelay pause and refills the
		// burst.
		_reloadTime -= Time.fixedDeltaTime;
		_queueDelay -= Time.fixedDeltaTime;
		if (!_shooting && _target != null)
        {
            RotateTo(_target.center, GunRotateSpeed * Time.fixedDeltaTime);
            if (_reloadTime <= 0 && _queueDelay <= 0)
			{
				if (_queueCount < 1)
				{
					_queueDelay = QueueDelay;
					_queueCount = QueueCount;
				}
				else
				{
					Vector3 direction = _target.center - GunPosition.position;
					Vector3 toRotation = Vector3.Project(direction, GunPosition.forward);
					// Projecting onto the unit-length forward vector and dividing by the distance
					// gives the cosine of the angle between the barrel and the target. A target 45
					// degrees off gives about 0.707, which passes the 0 threshold of a 90-degree
					// fire angle.
					float cos = Vector3.Dot(toRotation, GunPosition.forward) / direction.magnitude;
					if (cos > _minCos)
					{
						StartCoroutine("ShotCoroutine");
					}
				}
			}
		}
	}

	void RotateTo(Vector3 position, float speed = 0)
	{
		Vector3 localAngles;
		for (int i = 0; i < GunRotate.Length; i++)
		{
			Vector3 lookDirection = position - GunRotate[i].position;
			if (speed > 0)
			{
				// speed is the largest turn, in degrees, per call; 60 per second at a 0.02 s step
				// allows 1.2 degrees. Each joint needs a parent, plus entries in GunRotateMax and
				// GunRotateMin at the same index.
				GunRotate[i].rotation = Quaternion.RotateTowards(GunRotate[i].rotation, Quaternion.LookRotation(lookDirection, GunRotate[i].parent.up), speed);
			}
			else
			{
				GunRotate[i].rotation = Quaternion.LookRotation(lookDirection, GunRotate[i].parent.up);
			}

			// Clamping works per axis on normalised local angles. With the default limits, z is
			// pinned to 0 while x and y can turn fully.
			localAngles = Utils.NormolizedAngle(GunRotate[i].localEulerAngles);
			if (localAngles.x > GunRotateMax[i].x)
			{
				localAngles.x = GunRotateMax[i].x;
			}
			else if (localAngles.x < GunRotateMin[i].x)
			{
				localAngles.x = GunRotateMin[i].x;
			}

			if (localAngles.y > GunRotateMax[i].y)
			{
				localAngles.y = GunRotateMax[i].y;
			}
			else if (localAngles.y < GunRotateMin[i].y)
			{
				localAngles.y = GunRotateMin[i].y;
			}

			if (localAngles.z > GunRotateMax[i].z)
			{
				localAngles.z = GunRotateMax[i].z;
			}
			else if (localAngles.z < GunRotateMin[i].z)
			{
				localAngles.z = GunRotateMin[i].z;
			}

			GunRotate[i].localEulerAngles = localAngles;
		}
	}

	private IEnumerator ShotCoroutine()
	{
		_shooting = true;
		yield return _shotDelay;
		if (_myMapActiveObject.isActive)
		{
			// The bullet follows the barrel's current forward direction, not a line straight to
			// the target. Each axis is jittered by up to Scatter before scaling by AttackRadius,
			// so 0.03 × 100 allows 3 units per axis at full range.
			BulletController.Launch(WeaponList.Items[WeaponType].BulletsType, GunPosition.position, GunPosition.position + (GunPosition.forward + new Vector3(Random.Range(-Scatter, Scatter), Random.Range(-Scatter, Scatter), Random.Range(-Scatter, Scatter))) * AttackRadius, Random.Range(MinDamage, MaxDamage), _myMapActiveObject.faction,
						WeaponList.Items[WeaponType].ExplosionRange,
						WeaponList.Items[WeaponType].ExplosionForce, 300f,
						_myMapActiveObject);
			SoundManager.Play(ShootSounds, _myMapActiveObject.center);
		}
		// The shot counts toward reload and burst even if the unit went inactive during the delay
		// and nothing was launched.
		_reloadTime = ReloadTime;
		_queueCount--;
		_shooting = false;
	}

	public MapActiveObject Target
	{
		get
		{
			return _target;
		}
	}

	public bool HasTarget()
	{
		return _target != null;
	}
}
