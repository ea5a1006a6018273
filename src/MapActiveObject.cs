/*
 * Adds health, an active flag, a center point and a timed power-off to DestroybleObject. Hit
 * subtracts damage, calls Die when health reaches zero and credits damage statistics to the
 * sender. Die clears the active flag, reports the destruction to GameController and stops
 * animations. Objects stay inactive until Init restores full health.
 */
using UnityEngine;

public class MapActiveObject : DestroybleObject
{
    public Transform CenterTransform;

    protected delegate Vector3 GetCenter();
    protected GetCenter _center;

    protected float _health;
    public float MaxHealth;

    protected Collider _collider;

    public bool PowerOff { get; protected set; }

    public string Name = "MapActiveObject";

    protected bool _active;
    public override bool isActive
    {
        get
        {
            return _active;
        }
    }

    public ExplosionController.ExplosionType DestroyExplosion = ExplosionController.ExplosionType.Building;

    public PlayerParams PlayerParams;

    /// <summary>
    /// Health as a fraction of MaxHealth: 25 of 100 gives 0.25.
    /// </summary>
    public float health { get { return _health / MaxHealth; } }

    public Vector3 center { get { return _center(); } }
    public Vector3 position { get { return transform.position; } }

    /// <summary>
    /// The center comes from the first available of CenterTransform, the collider's bounds, the
    /// mesh renderer's bounds, then the transform's position. The source is fixed when SetCenter
    /// runs, but it is read live on each access.
    /// </summary>
    protected void SetCenter()
    {
        if (CenterTransform != null)
        {
            _center = () => { return CenterTransform.position; };
        }
        else
        {
            _collider = GetComponent<Collider>();
            if (_collider != null)
            {
                _center = () => { return _collider.bounds.center; };
            }
            else
            {
                MeshRenderer mesh = GetComponent<MeshRenderer>();
                if (mesh != null)
                {
                    _center = () => { return mesh.bounds.center; };
                }
                else
                {
                    _center = () => { return transform.position; };
                }
            }
        }
    }

    protected override void Awake()
    {
        SetCenter();
        base.Awake();
    }

    public override void Init()
    {
        // SetCenter normally runs in Awake; this covers the case where it has not yet run.
        if (_center == null)
        {
            SetCenter();
        }

        _health = MaxHealth;
        _active = true;
        PowerOff = false;

        base.Init();
    }

    public virtual void Hide()
    {
        _active = false;
        gameObject.SetActive(false);
    }

    public override void Hit(float damage, Vector3 point, Vector3 direction, DestroybleObject sender = null,
        Weapon.WeaponType weaponType = Weapon.WeaponType.None, bool sniperShot = false)
    {
        if (!isActive)
        {
            return;
        }

        _health -= damage;

        if (_health <= 0)
        {
            Die(sender, weaponType, sniperShot);
        }
        // Statistics record damage as a percentage of this object's MaxHealth: 20 damage on 200
        // max counts as 10. Self-damage is not counted, and the full damage is used even past the
        // remaining health.
        MapActiveObject mao = sender as MapActiveObject;
        if (mao != null && mao != this)
        {
            DeathmatchStatistics.AddValue(mao, DeathmatchStatistics.StatParamType.Damage, (damage / MaxHealth) * 100f);
        }
    }

    protected virtual void Die(DestroybleObject sender = null, Weapon.WeaponType weaponType = Weapon.WeaponType.None, bool sniperShot = false)
    {
        _active = false;
        GameController.ObjectDestroyed(this, sender, weaponType, sniperShot);

        if (StopAnimations != null)
        {
            for (int i = 0; i < StopAnimations.Length; i++)
            {
                StopAnimations[i].Stop();
            }
        }
    }

    public void SetPowerOff(float duration)
    {
        PowerOff = true;
        // Invoke looks up the method by name, so renaming SetPowerOn silently stops power from
        // being restored.
        Invoke("SetPowerOn", duration);
    }

    void SetPowerOn()
    {
        PowerOff = false;
    }

    public float GetHealth()
    {
        return _health;
    }
}
