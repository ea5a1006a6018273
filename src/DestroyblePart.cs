/*
 * A collider-carrying child that forwards every hit to its owning destructible object. Start walks
 * up the parents to the nearest DestroybleObject that is not itself a DestroyblePart. It then
 * copies that owner's faction and registers this object's colliders with it, so the owner claims
 * those hits too.
 */
using UnityEngine;

public class DestroyblePart : DestroybleObject
{
    public DestroybleObject TargetObject;

    void Start()
    {
        Transform parent = transform.parent;

        while (TargetObject == null)
        {
            DestroybleObject destroyble = parent.GetComponent<DestroybleObject>();
            if (destroyble != null && parent.GetComponent<DestroyblePart>() == null)
            {
                TargetObject = destroyble;
            }
            else
            {
                // Reaching the root without a match logs an error and leaves TargetObject null and
                // the colliders unregistered.
                if (parent.parent == null)
                {
                    Debug.LogError(gameObject.name + ".DestroyblePart: Miss TargetObject");
                    return;
                }
                else {
                    parent = parent.parent;
                }
            }
        }
        MyFaction = TargetObject.faction;
        Collider[] colliders = GetComponents<Collider>();
        if (colliders != null && colliders.Length > 0)
        {
            for (int i = 0; i < colliders.Length; i++)
            {
                TargetObject.AddCollider(colliders[i]);
            }
        }
    }

    public override void Hit(float damage, Vector3 point, Vector3 direction, DestroybleObject sender = null, 
        Weapon.WeaponType weaponType = Weapon.WeaponType.None, bool sniperShot = false)
    {
        TargetObject.Hit(damage, point, direction, sender, weaponType, sniperShot);
    }

    /// <summary>
    /// Lowercase gameobject returns the owner's GameObject, not this part's.
    /// </summary>
    public GameObject gameobject { get { return TargetObject.gameObject; } }
}
