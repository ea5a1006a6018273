/*
 * A destructible piece of a Building that swaps its NormalObject for DestroyedObject when it dies.
 * Init is called by the owning building with this part's share of health. It takes faction and
 * type from the building unless ForseFaction is set, and registers its colliders with the building
 * so hits on them trace back to it. Damage taken is passed on to the building, capped at the
 * health the part still had. Dying hides nested child parts, and each of those pushes its
 * remaining health into the building.
 */
using System.Collections.Generic;
using UnityEngine;

public class BuildingPart : MapActiveObject
{
    /// <summary>
    /// Relative weight that Building.Init uses to share out MaxHealth among the parts.
    /// </summary>
    public float HealthKoef = 1f;

    public GameObject NormalObject;
    public GameObject DestroyedObject;

    public bool ForseFaction = false;
    public DestroybleObject.Faction ForsedFaction = Faction.Enemy;

    List<BuildingPart> _childParts;
    [HideInInspector]
    public Building BaseBuilding;

    List<Tree> _childTrees;

    ShootingEnemy _shootingScript;

    public void Init(float health, Building baseBuilding)
    {
        MaxHealth = health;

        BaseBuilding = baseBuilding;

        if (DestroyedObject != null)
        {
            DestroyedObject.gameObject.SetActive(false);
        }

        if (NormalObject == null)
        {
            Debug.LogError(gameObject.name + ".BuildingPart: Missing NormalObject");
        }
        NormalObject.gameObject.SetActive(true);

        _childParts = Utils.GetListOf<BuildingPart>(transform, false);
        _childTrees = Utils.GetListOf<Tree>(transform, false);
        MyFaction = ForseFaction ? ForsedFaction : BaseBuilding.faction;
        Type = BaseBuilding.Type;
        base.Init();

        // Colliders gathered in Awake are also registered with the building, so the building's
        // HasCollider recognises hits on this part.
        for (int i = 0; i < _colliders.Count; i++)
        {
            BaseBuilding.AddCollider(_colliders[i]);
        }

        for (int i = 0; i < _childTrees.Count; i++)
        {
            _childTrees[i].Init();
        }

        _shootingScript = GetComponent<ShootingEnemy>();
        if (_shootingScript != null)
        {
            _shootingScript.Init();
        }
    }

    public override void Hit(float damage, Vector3 point, Vector3 direction, DestroybleObject sender = null, 
        Weapon.WeaponType weaponType = Weapon.WeaponType.None, bool sniperShot = false)
    {
        if (!isActive)
        {
            return;
        }

        // Caps the damage forwarded to the building at what this part had left: with 30 health and
        // a 50 hit, the building loses 30.
        float hitDamage = _health > damage ? damage : _health;

        base.Hit(damage, point, direction, sender, weaponType, sniperShot);

        BaseBuilding.Hit(hitDamage, point, direction, sender, weaponType, sniperShot);
    }

    protected override void Die(DestroybleObject sender = null, Weapon.WeaponType weaponType = Weapon.WeaponType.None, bool sniperShot = false)
    {
        _active = false;

        NormalObject.SetActive(false);
        if (DestroyedObject != null)
        {
            DestroyedObject.SetActive(true);
        }
        // Child parts are hidden rather than hit; each child's Hide pushes its remaining health
        // into the building and then runs its own Die.
        for (int i = 0; i < _childParts.Count; i++)
        {
            _childParts[i].Hide(sender, weaponType);
        }

        for (int i = 0; i < _childTrees.Count; i++)
        {
            _childTrees[i].Hit(MaxHealth, _childTrees[i].transform.position, Vector3.zero, sender, weaponType);
        }

        ExplosionController.Show(DestroyExplosion, center, 0f, faction, 0f, 0f, sender, weaponType);

        if (StopAnimations != null)
        {
            for (int i = 0; i < StopAnimations.Length; i++)
            {
                StopAnimations[i].Stop();
            }
        }
        // Если это часть миссии, то надо проверить, необходимо ли взорвать и это здание
        if (ForseFaction)
        {
            GameController.ObjectDestroyed(this, sender, weaponType, sniperShot);
        }

        Dordevel.SoundManager.Play("explosion_building", center, false);
    }

    /// <summary>
    /// Destroys this part as a side effect of its parent part dying, then also turns off
    /// DestroyedObject, so a hidden child shows neither its normal model nor its destroyed model.
    /// </summary>
    public void Hide(DestroybleObject sender = null ,Weapon.WeaponType weaponType = Weapon.WeaponType.None)
    {
        if (isActive)
        {
            if (_health > 0f)
            {
                BaseBuilding.Hit(_health, transform.position, Vector3.zero, sender, weaponType);
            }
            Die(sender, weaponType);
        }

        if (DestroyedObject != null)
        {
            DestroyedObject.SetActive(false);
        }
    }
}
