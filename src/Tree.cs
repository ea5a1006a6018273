/*
 * A tree that gets a rigidbody pushed at the hit point when hits drain its health, so it falls. It
 * then plays its explosion, stops its animations and hides itself five seconds later. Leaf effects
 * play on every hit while it is active when ExplosionType is Tree. Init restores full health and
 * the base pose.
 */
using UnityEngine;

public class Tree : DestroybleObject
{
    public Transform LeafPosition;

    public ExplosionController.ExplosionType ExplosionType = ExplosionController.ExplosionType.None;

    public float MaxHealth = 1f;
    float _health;
    public float RigidbodyMass = 400;

    bool _active;
    public override bool isActive { get { return _active; } }

    Rigidbody _rigidbody;

    public override void Init()
    {
        _active = true;
        // A rigidbody left from a previous fall is removed, and its pending Hide cancelled, so the
        // reset tree is static and shown again.
        CancelInvoke("Hide");
        if (_rigidbody != null)
        {
            Destroy(_rigidbody);
        }
        rigidbody = null;

        _health = MaxHealth;

        base.Init();
    }

    public override void Hit(float damage, Vector3 point, Vector3 direction, DestroybleObject sender = null, 
        Weapon.WeaponType weaponType = Weapon.WeaponType.None, bool sniperShot = false)
    {
        if (_active)
        {
            _health -= damage;

            if (ExplosionType == ExplosionController.ExplosionType.Tree && LeafPosition != null)
            {
                ExplosionController.Show(ExplosionController.ExplosionType.TreeLeaf, LeafPosition.position, 0f, faction, 0f, 0f, sender, weaponType);
            }

            if (_health <= 0)
            {
                AddRigidbody();
                // Force scales with mass and damage: mass 400 and 1 damage give 20000 along the
                // normalized hit direction. A zero direction, as Building and BuildingPart pass,
                // gives no push.
                _rigidbody.AddForceAtPosition(direction.normalized * 50f * RigidbodyMass * damage, point);
                _rigidbody.isKinematic = false;
                ExplosionController.Show(ExplosionType, point, 0f, faction, 0f, 0f, sender, weaponType);
                Invoke("Hide", 5f);
                _active = false;
                if (StopAnimations != null)
                {
                    for (int i = 0; i < StopAnimations.Length; i++)
                    {
                        StopAnimations[i].Stop();
                    }
                }
            }
        }
    }

    void AddRigidbody()
    {
        // An existing Rigidbody on the object is reused before a new one is added, and its mass is
        // set to RigidbodyMass either way.
        if (_rigidbody == null)
        {
            _rigidbody = GetComponent<Rigidbody>();
        }
        if (_rigidbody == null)
        {
            _rigidbody = gameObject.AddComponent<Rigidbody>();
        }
        _rigidbody.mass = RigidbodyMass;
        rigidbody = _rigidbody;
    }

    void Hide()
    {
        Destroy(_rigidbody);
        rigidbody = null;
        gameObject.SetActive(false);
    }
}
