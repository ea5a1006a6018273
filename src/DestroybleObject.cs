/*
 * Base for everything that can be damaged. It holds faction, targeting type and rewards, and
 * declares the abstract Hit that every subclass implements. It collects colliders so a hit
 * collider can be traced back to its owner through HasCollider. Awake records the local start pose
 * and Rigidbody; Init restores that pose, reactivates the object and replays StopAnimations.
 * Triggers route world-border damage and mission waypoint entry and exit.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class DestroybleObject : MonoBehaviour
{
    public Faction MyFaction = Faction.None;
    public enum Faction
    {
        Enemy,
        Friend,
        None,
    }
    public Faction faction
    {
        get
        {
            return MyFaction;
        }
    }

    public ObjectType Type;
    public enum ObjectType
    { // Для прицела при наведении на определенный тип объекта
        None,
        Tree,
        Building,
        Vechicle,
        Player,
        CurrentPlayer,
    }

    public PlayerStatsCounter.EnemyType EnemyType;
    public Price[] Reward;

    public abstract void Hit(float damage, Vector3 point, Vector3 direction, DestroybleObject sender = null,
        Weapon.WeaponType weaponType = Weapon.WeaponType.None, bool sniperShot = false);

    public Animation[] StopAnimations;

    protected Vector3 _startPosition;
    protected Vector3 _startEulerAngles;

    public Rigidbody rigidbody { get; protected set; }
    protected List<Collider> _colliders = new List<Collider>();

    [HideInInspector]
    public bool isTarget;

    /// <summary>
    /// Duplicates are ignored, so parts can register the same collider more than once without
    /// effect.
    /// </summary>
    public void AddCollider(Collider collider)
    {
        if (!_colliders.Contains(collider))
        {
            _colliders.Add(collider);
        }
    }

    public bool HasCollider(Collider collider)
    {
        return _colliders.Contains(collider);
    }

    protected virtual void Awake()
    {
        Collider[] colliders = GetComponents<Collider>();
        if (colliders != null && colliders.Length > 0)
        {
            for (int i = 0; i < colliders.Length; i++)
            {
                AddCollider(colliders[i]);
            }
        }
        // The start pose is captured in local space once, before any Init, so every later Init
        // returns the object to where the scene placed it.
        _startPosition = transform.localPosition;
        _startEulerAngles = transform.localEulerAngles;
        rigidbody = GetComponent<Rigidbody>();
    }

    /// <summary>
    /// By default, activity follows Unity's isActiveAndEnabled; subclasses override this with their
    /// own flag.
    /// </summary>
    public virtual bool isActive { get { return isActiveAndEnabled; } }

    public virtual void Init()
    {
        transform.localPosition = _startPosition;
        transform.localEulerAngles = _startEulerAngles;
        gameObject.SetActive(true);
        if (StopAnimations != null)
        {
            for (int i = 0; i < StopAnimations.Length; i++)
            {
                StopAnimations[i].Play();
            }
        }
    }

    protected virtual void OnTriggerEnter(Collider collider)
    {
        if (collider.gameObject.layer == Constants.WORLD_BORDER)
        {
            WorldBorder border = collider.GetComponent<WorldBorder>();
            if (border != null && border.Type == WorldBorder.BorderType.Damage)
            {
                // A damage border deals a 1000000 hit at the object's own position; other border
                // types do nothing further.
                Hit(1000000f, transform.position, Vector3.zero);
            }
            return;
        }
        if (collider.gameObject.layer == Constants.MISSION_LAYER)
        {
            GameController.ObjectInWaypoint(this, collider, true);
            return;
        }
    }

    protected virtual void OnTriggerExit(Collider collider)
    {
        if (collider.gameObject.layer == Constants.MISSION_LAYER)
        {
            GameController.ObjectInWaypoint(this, collider, false);
            return;
        }
    }
}
