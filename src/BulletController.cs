/*
 * Builds and owns one pool of bullets per BulletsType and hands bullets out for firing. Load fills
 * each pool parent, gathers its BulletBase children into a static dictionary and hides them. Init
 * then gives every bullet this controller and hides them again. The static Launch overloads take a
 * bullet from the matching pool and relaunch it with the caller's parameters. Because the
 * dictionary is static, one Load serves every caller, and a later Load replaces it.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Random = UnityEngine.Random;
using Useful;

public class BulletController : MonoBehaviour
{
	public enum BulletsType
	{
		Bullet,
		BigBullet,
		Rocket,
		RailgunBullet,
		MortarBullet,
		ExplosiveBullet,
		Laser, 
		GraviBullet,
		AirstrikeDrotik,
		GaussBullet
	}

    [HideInInspector]
	public ExplosionController ExplosionController;

	public Transform BulletsParent;

	public Transform BigBulletsParent;

	public Transform RocketsParent;

	public Transform RailgunBulletParent;

	public Transform MortarBulletParent;

	public Transform ExplosiveBulletParent;

	public Transform LaserParent;

	public Transform GraviBulletParent;

	public Transform AirstrikeDrotikParent;

	public Transform GaussBulletParent;

	public Transform ParticleParent;

	/// <summary>
	/// Stays null until Load runs, so Hide and Init must not be called earlier; after Load it holds
	/// all ten types.
	/// </summary>
	private static Dictionary<BulletsType, ListIteratorBehaivor<BulletBase>> _items;

	public void Load()
	{
		// Each parent is given its own count, from 5 for AirstrikeDrotik to 50 for plain bullets,
		// before its BulletBase children are collected below.
		Utils.GenerateObjects(BulletsParent, 50);
		Utils.GenerateObjects(BigBulletsParent, 10);
		Utils.GenerateObjects(RocketsParent, 10);
		Utils.GenerateObjects(RailgunBulletParent, 10);
		Utils.GenerateObjects(MortarBulletParent, 20);
		Utils.GenerateObjects(ExplosiveBulletParent, 20);
		Utils.GenerateObjects(LaserParent, 10);
		Utils.GenerateObjects(GraviBulletParent, 20);
		Utils.GenerateObjects(AirstrikeDrotikParent, 5);
		Utils.GenerateObjects(GaussBulletParent, 10);
		// A new dictionary is built on each Load, so bullets gathered by an earlier Load are no
		// longer reachable through Launch.
		BulletController._items = new Dictionary<BulletsType, ListIteratorBehaivor<BulletBase>>();
		BulletController._items.Add(BulletsType.Bullet, new ListIteratorBehaivor<BulletBase>(this.BulletsParent.GetListOf<BulletBase>(false)));
		BulletController._items.Add(BulletsType.BigBullet, new ListIteratorBehaivor<BulletBase>(this.BigBulletsParent.GetListOf<BulletBase>(false)));
		BulletController._items.Add(BulletsType.Rocket, new ListIteratorBehaivor<BulletBase>(this.RocketsParent.GetListOf<BulletBase>(false)));
		BulletController._items.Add(BulletsType.RailgunBullet, new ListIteratorBehaivor<BulletBase>(this.RailgunBulletParent.GetListOf<BulletBase>(false)));
		BulletController._items.Add(BulletsType.MortarBullet, new ListIteratorBehaivor<BulletBase>(this.MortarBulletParent.GetListOf<BulletBase>(false)));
		BulletController._items.Add(BulletsType.ExplosiveBullet, new ListIteratorBehaivor<BulletBase>(this.ExplosiveBulletParent.GetListOf<BulletBase>(false)));
		BulletController._items.Add(BulletsType.Laser, new ListIteratorBehaivor<BulletBase>(this.LaserParent.GetListOf<BulletBase>(false)));
		BulletController._items.Add(BulletsType.GraviBullet, new ListIteratorBehaivor<BulletBase>(this.GraviBulletParent.GetListOf<BulletBase>(false)));
		BulletController._items.Add(BulletsType.AirstrikeDrotik, new ListIteratorBehaivor<BulletBase>(this.AirstrikeDrotikParent.GetListOf<BulletBase>(false)));
		BulletController._items.Add(BulletsType.GaussBullet, new ListIteratorBehaivor<BulletBase>(this.GaussBulletParent.GetListOf<BulletBase>(false)));
		// This runs before Init has given bullets a controller, which works because
		// BulletBase.Hide uses only the bullet's own object and trail.
		BulletController.Hide();
	}

	/// <summary>
	/// Hides every pooled bullet, including ones in flight; each then switches its trail off after
	/// twice the trail's time.
	/// </summary>
	public static void Hide()
	{
		foreach (ListIteratorBehaivor<BulletBase> list in BulletController._items.Values)
		{
			foreach (BulletBase bulletBase in list.list)
			{
				bulletBase.Hide();
			}
		}
	}

	public void Init(ExplosionController explosionController)
	{
		this.ExplosionController = explosionController;
		// Each bullet gets Init before Hide, so its trail is already under ParticleParent when
		// Hide schedules the trail shutdown.
		foreach (ListIteratorBehaivor<BulletBase> list in BulletController._items.Values)
		{
			foreach (BulletBase bulletBase in list.list)
			{
				bulletBase.Init(this);
				bulletBase.Hide();
			}
		}
	}

	public static BulletBase Launch(BulletsType type, Vector3 startPos, Vector3 targetPos, float damage, DestroybleObject.Faction senderFaction, float explosionRange, float explosionForce, float speed = 300f, DestroybleObject sender = null, Weapon.WeaponType weaponType = Weapon.WeaponType.None, bool sniperShot = false)
	{
		// Returns null instead of throwing when called before Load, so callers must handle a null
		// bullet.
		if (BulletController._items == null || BulletController._items.ContainsKey(type) == false)
		{
			return null;
		}
		// The pool's nextInactive bullet is relaunched in place; LaunchInit resets its state, so
		// values from an earlier flight are overwritten.
		BulletBase nextInactive = BulletController._items[type].nextInactive;
		nextInactive.Launch(startPos, targetPos, damage, senderFaction, explosionRange, explosionForce, speed, sender, weaponType, sniperShot);
		return nextInactive;
	}

	public static BulletBase Launch(BulletsType type, Vector3 startPos, MapActiveObject target, float damage, DestroybleObject.Faction senderFaction, float explosionRange, float explosionForce, float speed = 300f, DestroybleObject sender = null, Weapon.WeaponType weaponType = Weapon.WeaponType.None, bool sniperShot = false)
	{
		if (BulletController._items == null || BulletController._items.ContainsKey(type) == false)
		{
			return null;
		}
		// Same as the point overload, but the bullet homes on target each step, so the target must
		// outlive the flight.
		BulletBase nextInactive = BulletController._items[type].nextInactive;
		nextInactive.Launch(startPos, target, damage, senderFaction, explosionRange, explosionForce, speed, sender, weaponType, sniperShot);
		return nextInactive;
	}
}
