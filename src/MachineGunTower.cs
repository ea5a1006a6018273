/*
 * Runs a fixed gun that fires short bursts at the nearest listed target within range. FixedUpdate
 * counts down a per-shot reload and a pause between bursts. It fires only when a raycast from the
 * gun reaches the chosen target's own GameObject. Each shot is a coroutine that picks damage and a
 * scattered aim point, waits fireDelay, then launches a bullet.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Dordevel;

public class MachineGunTower : MonoBehaviour {
    [Tooltip("Радиус, в котором юнит начинает стрелять")]
    public float attackRadius = 100f;
    [Tooltip("Время перезарядки")]
    public float reloadTime = 0.2f;
    [Tooltip("Задержка слежения цели")]
    public float fireDelay = 0.1f;
    [Tooltip("Длинна очереди")]
    public int queueCount = 3;
    [Tooltip("Перезарядка очереди")]
    public float queueDelay = 2f;
    [Tooltip("Минимальный урон")]
    public float minDamage = 0.2f;
    [Tooltip("Максимальный урон")]
    public float maxDamage = 0.2f;
    [Tooltip("Позиция пулемета")]
    public Transform gunPosition;
    [Tooltip("Цели (если не указано - только дрон)")]
    public MapActiveObject[] targets;

    private float attackRadiusSqr = 0f;
    protected float nextShot = 0f;
    protected float nextQueue = 0f;
    protected MapActiveObject _mapActiveObject; //для оптимизации
    protected const float _SCATTER = 3f;
    protected int _currentQueue;

    /// <summary>
    /// The squared radius lets the search compare sqrMagnitude without square roots; a radius of
    /// 100 gives 10000.
    /// </summary>
    protected virtual void Init()
    {
        attackRadiusSqr = attackRadius * attackRadius;
        _mapActiveObject = GetComponent<MapActiveObject>();
        nextShot = 0f;
        nextQueue = 0f;
        _currentQueue = queueCount;
    }

    private void Start()
    {
        Init();
    }

    private void FixedUpdate()
    {
        if (Time.timeScale == 0)
            return;
        if (!_mapActiveObject.isActive)
            return;
        nextShot -= Time.fixedDeltaTime;
        // After a burst's last shot, this step only refills the counter and starts the pause, so
        // nothing fires on it. With the defaults this gives three shots 0.2 s apart, then about 2
        // s of silence.
        if (_currentQueue <= 0)
        {
            _currentQueue = queueCount;
            nextQueue = queueDelay;
        }
        else
        {
            nextQueue -= Time.fixedDeltaTime;
            if (nextQueue <= 0 && nextShot <= 0)
            {
                var target = GetActiveNearestTarget();
                GameObject tempTarget = target.Key;
                Vector3 tempPosition = target.Value;
                RaycastHit hit;
                // A null target is skipped. The hit collider must sit on the target's own
                // GameObject, so a collider on a child object, or anything in the way, blocks the
                // shot.
                if (tempTarget != null && Physics.Raycast(gunPosition.position, tempPosition - gunPosition.position, out hit, attackRadius) && hit.collider.gameObject == tempTarget)
                {
                    StartCoroutine(Shot(tempPosition, fireDelay));
                    nextShot = reloadTime;
                    _currentQueue--;
                }
            }
        }
    }

    protected KeyValuePair<GameObject, Vector3> GetActiveNearestTarget()
    {
        // Starting from the squared radius means only targets inside attackRadius qualify. Because
        // of <=, a later target at an equal distance wins. Null entries are skipped, and the key
        // stays null if none qualifies.
        float minDist = attackRadiusSqr;
        GameObject tempTarget = null;
        Vector3 tempPosition = Vector3.zero;
        foreach (MapActiveObject item in targets)
        {
            if (item != null)
            {
                float tempDistance = (item.transform.position - transform.position).sqrMagnitude;
				if (tempDistance <= minDist)
                {
                    minDist = tempDistance;
                    tempTarget = item.gameObject;
                    tempPosition = item.position;
                }
            }
        }
        return new KeyValuePair<GameObject, Vector3>(tempTarget, tempPosition);
    }

    protected IEnumerator Shot(Vector3 target, float delay)
    {
        float damage = minDamage != maxDamage ? Random.Range(minDamage, maxDamage) : minDamage;
        // Damage and the aim point are fixed before the wait, so the bullet goes where the target
        // was when the shot began.
        Vector3 targetPosition = target + GetScatterVector();
        yield return new WaitForSeconds(delay);
        BulletController.Launch(BulletController.BulletsType.Bullet, gunPosition.position, targetPosition, damage, _mapActiveObject.faction, 0f, 0f, 300f, _mapActiveObject, Weapon.WeaponType.Machinegun);
    }

    protected Vector3 GetScatterVector()
    {
        // Each axis is offset independently by up to 3 units either way, so the offset reaches
        // about 5.2 units on a diagonal.
        return new Vector3(Random.Range(-_SCATTER, _SCATTER), Random.Range(-_SCATTER, _SCATTER), Random.Range(-_SCATTER, _SCATTER));
	}
}
