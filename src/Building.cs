/*
 * Builds a building out of its BuildingPart children. Init splits MaxHealth among the parts in
 * proportion to each part's HealthKoef, then initialises child trees and any ShootingEnemy. Parts
 * forward their damage to the building through Hit, and the building dies only once no part is
 * still active, felling its child trees first.
 */
using System.Collections.Generic;
using UnityEngine;

public class Building : MapActiveObject
{
    List<BuildingPart> _buildingParts;
    List<Tree> _childTrees;

    ShootingEnemy _shootingScript;

    public override void Init()
    {
        _buildingParts = Utils.GetListOf<BuildingPart>(transform);
        _childTrees = Utils.GetListOf<Tree>(transform, false);
        _shootingScript = GetComponent<ShootingEnemy>();
        
        if(_shootingScript != null)
        {
            _shootingScript.Init();
        }

        // The shares always add up to MaxHealth: with koefs 1, 1 and 2 and a MaxHealth of 400, the
        // parts get 100, 100 and 200.
        float totalHealthKoef = 0f;
        for (int i = 0; i < _buildingParts.Count; i++)
        {
            totalHealthKoef += _buildingParts[i].HealthKoef;
        }

        for (int i = 0; i < _buildingParts.Count; i++)
        {
            _buildingParts[i].Init(_buildingParts[i].HealthKoef / totalHealthKoef * MaxHealth, this);
        }

        for (int i = 0; i < _childTrees.Count; i++)
        {
            _childTrees[i].Init();
        }

        base.Init();
    }

    public override void Hide()
    {
        base.Hide();
        for (int i = 0; i < _buildingParts.Count; i++)
        {
            _buildingParts[i].Hide();
        }
    }

    public override void Hit(float damage, Vector3 point, Vector3 direction, DestroybleObject sender = null, 
        Weapon.WeaponType weaponType = Weapon.WeaponType.None, bool sniperShot = false)
    {
        if (!isActive)
        {
            return;
        }

        _health -= damage;

        // The building's own health drops here but does not decide destruction; that depends only
        // on whether any part is still active.
        bool destroy = true;

        for (int i = 0; i < _buildingParts.Count; i++)
        {
            if (_buildingParts[i].isActive)
            {
                destroy = false;
                break;
            }
        }

        if (destroy)
        {
            for (int i = 0; i < _childTrees.Count; i++)
            {
                _childTrees[i].Hit(MaxHealth, _childTrees[i].transform.position, Vector3.zero, sender, weaponType);
            }
            Die(sender, weaponType, sniperShot);
        }
    }
}
