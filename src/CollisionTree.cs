/*
 * A destructible object with a small default health. Once hits drain it to zero, it shows its
 * explosion at the hit point, deactivates its GameObject and stops its animations. Init clears the
 * inherited rigidbody reference and restores health before the base reset.
 */
using UnityEngine;

public class CollisionTree : DestroybleObject
{
    public ExplosionController.ExplosionType ExplosionType = ExplosionController.ExplosionType.None;

    public float MaxHealth = 0.1f;
    float _health;

    bool _active;
    public override bool isActive { get { return _active; } }

    public override void Init()
    {
        _active = true;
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

            // With the default MaxHealth of 0.1, any hit of 0.1 or more destroys it at once.
            if (_health <= 0)
            {
                ExplosionController.Show(ExplosionType, point, 0f, faction, 0f, 0f, sender, weaponType);
                Hide();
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

    void Hide()
    {
        gameObject.SetActive(false);
    }
}
