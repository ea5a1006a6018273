/*
 * Keeps one pool of Explosion effects per ExplosionType and applies explosion force and damage to
 * world objects. Load builds the pools from the children of each parent Transform, registers the
 * instance and hides every effect; the static Show methods then take the next inactive effect of a
 * type and show it. MakeExplosion stores the radius in a static field, then walks trees, building
 * parts, vehicles, duelist tanks and the player machine. MakeExplosionSingle reads that field, so
 * the list helpers rely on MakeExplosion having set it first.
 */
using System.Collections.Generic;
using UnityEngine;

public class ExplosionController : MonoBehaviour
{
	/// <summary>
	/// None has no pool; both Show methods return early for it.
	/// </summary>
	public enum ExplosionType{
		Bullet,BigBullet,Normal,Big,Tree,TreeLeaf,Railgun,None,GraviExplosion,AirstrikeSmoke,RadarImpulse,Building,SmallBuilding,Vechicle
	}

	public Transform BulletExplParent;
	public Transform BigBulletExplParent;

	public Transform NormalExplParent;
	public Transform BigExplParent;

	public Transform TreeExplParent;
	public Transform TreeLeafExplParent;

	public Transform RailgunExplParent;

	public Transform GraviExplParent;
	public Transform AirstrikeSmokeParent;
	public Transform RadarImpulsesParent;
	public Transform BuildingExplParent;
	public Transform SmallBuildingExplParent;
	public Transform VechicleExplParent;

	/// <summary>
	/// Filled only in Load; the static Hide and Show methods index into it, so Load has to run
	/// first.
	/// </summary>
	static Dictionary<ExplosionType,ListIteratorBehaivor<Explosion>> _items;
	private static ExplosionController instance;
	/// <summary>
	/// Radius of the explosion being resolved, written by MakeExplosion and read by
	/// MakeExplosionSingle.
	/// </summary>
	private static float ExplosionRange;

	public void Load(){
		// Runs for every parent before any GetListOf call below reads that parent's children.
		Utils.GenerateObjects(BulletExplParent, 25);
		Utils.GenerateObjects(BigBulletExplParent, 12);
		
		Utils.GenerateObjects(NormalExplParent, 10);
		Utils.GenerateObjects(BigExplParent, 12);
		Utils.GenerateObjects(RailgunExplParent, 7);
		
		Utils.GenerateObjects(TreeExplParent, 15);
		Utils.GenerateObjects(TreeLeafExplParent, 15);
		
		Utils.GenerateObjects(GraviExplParent, 20);
		
		Utils.GenerateObjects(AirstrikeSmokeParent, 5);

		Utils.GenerateObjects(RadarImpulsesParent, 15);
		Utils.GenerateObjects(BuildingExplParent, 15);
		Utils.GenerateObjects(SmallBuildingExplParent, 15);
		Utils.GenerateObjects(VechicleExplParent, 10);

		instance = this;

		_items = new Dictionary<ExplosionType, ListIteratorBehaivor<Explosion>>();
		_items.Add(ExplosionType.Bullet, new ListIteratorBehaivor<Explosion>(Utils.GetListOf<Explosion>(BulletExplParent,false)));
		_items.Add(ExplosionType.BigBullet, new ListIteratorBehaivor<Explosion>(Utils.GetListOf<Explosion>(BigBulletExplParent,false)));
		_items.Add(ExplosionType.Normal, new ListIteratorBehaivor<Explosion>(Utils.GetListOf<Explosion>(NormalExplParent,false)));
		_items.Add(ExplosionType.Big, new ListIteratorBehaivor<Explosion>(Utils.GetListOf<Explosion>(BigExplParent,false)));
		_items.Add(ExplosionType.Tree, new ListIteratorBehaivor<Explosion>(Utils.GetListOf<Explosion>(TreeExplParent,false)));
		_items.Add(ExplosionType.TreeLeaf, new ListIteratorBehaivor<Explosion>(Utils.GetListOf<Explosion>(TreeLeafExplParent,false)));
		_items.Add(ExplosionType.Railgun, new ListIteratorBehaivor<Explosion>(Utils.GetListOf<Explosion>(RailgunExplParent,false)));
		
		_items.Add(ExplosionType.GraviExplosion, new ListIteratorBehaivor<Explosion>(Utils.GetListOf<Explosion>(GraviExplParent, false)));
		
		_items.Add(ExplosionType.AirstrikeSmoke, new ListIteratorBehaivor<Explosion>(Utils.GetListOf<Explosion>(AirstrikeSmokeParent, false)));
		
		_items.Add(ExplosionType.RadarImpulse, new ListIteratorBehaivor<Explosion>(Utils.GetListOf<Explosion>(RadarImpulsesParent, false)));
		_items.Add(ExplosionType.Building, new ListIteratorBehaivor<Explosion>(Utils.GetListOf<Explosion>(BuildingExplParent, false)));
		_items.Add(ExplosionType.SmallBuilding, new ListIteratorBehaivor<Explosion>(Utils.GetListOf<Explosion>(SmallBuildingExplParent, false)));
		_items.Add(ExplosionType.Vechicle, new ListIteratorBehaivor<Explosion>(Utils.GetListOf<Explosion>(VechicleExplParent, false)));

		// Leaves every pooled effect hidden once loading ends.
		Hide();

	}

	/// <summary>
	/// Calls Hide on each effect of every pool; a NullReferenceException follows if Load has not
	/// built _items yet.
	/// </summary>
	public static void Hide(){
		foreach (ListIteratorBehaivor<Explosion> iter in _items.Values)
		{
			foreach(Explosion current in iter.list){
				current.Hide();
			}
		}
	}

	/// <summary>
	/// Same loop as the static Hide, run on an instance.
	/// </summary>
	public void Init(){
		foreach (ListIteratorBehaivor<Explosion> iter in _items.Values)
		{
			foreach(Explosion current in iter.list){
				current.Hide();
			}
		}
	}

	public static void Show(ExplosionType type, Vector3 position, float damage = 0,
	                        DestroybleObject.Faction faction = DestroybleObject.Faction.Friend,
	                        float explosionRange = 0, float explosionForce = 0,
	                        DestroybleObject sender = null,
	                        Weapon.WeaponType weaponType = Weapon.WeaponType.None){
		// instance is null before Load and after OnDestroy, so effects requested then are dropped
		// silently.
		if(instance == null || type == ExplosionType.None)
			return;
		// Reuses whichever effect nextInactive returns from the type's pool; that effect's own
		// Show may then apply area damage.
		_items[type].nextInactive.Show(position, damage, faction, explosionRange, explosionForce, sender, weaponType);
	}

	public static void Show(ExplosionType type, Transform target, float damage = 0,
	                        DestroybleObject.Faction faction = DestroybleObject.Faction.Friend,
	                        float explosionRange = 0, float explosionForce = 0, bool follow = false,
	                        DestroybleObject sender = null,
	                        Weapon.WeaponType weaponType = Weapon.WeaponType.None){
		if(instance == null || type == ExplosionType.None)
			return;
		_items[type].nextInactive.Show(target, damage, faction, explosionRange, explosionForce, follow, sender, weaponType);
	}
	
	public static void MakeExplosion(Vector3 position, float explosionRange = 0, float explosionForce = 0, float damage = 0,
		DestroybleObject.Faction faction = DestroybleObject.Faction.Friend, DestroybleObject sender = null,
		Weapon.WeaponType weaponType = Weapon.WeaponType.None){
		// A zero radius skips everything, so no force or damage is applied.
		if(explosionRange == 0)
			return;

		// Stored for MakeExplosionSingle, which takes the radius from here rather than as a
		// parameter.
		ExplosionRange = explosionRange;
		
		// Trees are measured from their transform position; the map-active lists and the player
		// machine use their center.
		MakeExplosionOnListDestroyble(WorldController.TreeList, position, explosionForce, damage, faction, sender, weaponType);
		MakeExplosionOnListMapActive(WorldController.BuildingsPartsList, position, explosionForce, damage, faction, sender, weaponType);
		MakeExplosionOnListMapActive(WorldController.VehiclesList, position, explosionForce, damage, faction, sender, weaponType);
		MakeExplosionOnListMapActive(WorldController.TankDuelistMapActiveList, position, explosionForce, damage, faction, sender, weaponType);
		// The player machine is read on every call with a nonzero radius, so it has to be set
		// whenever such an explosion happens.
		MakeExplosionSingle(WorldController.PlayerMachine, WorldController.PlayerMachine.center, position, explosionForce, damage, faction, sender, weaponType);
	}

	public static void MakeExplosionOnListMapActive<T>(List<T> destroybleObjects, Vector3 position,
		float force, float damage = 0, DestroybleObject.Faction faction = DestroybleObject.Faction.Friend,
		DestroybleObject sender = null, Weapon.WeaponType weaponType = Weapon.WeaponType.None) where T: MapActiveObject {
		for (var i = 0; i < destroybleObjects.Count; i++)
		{
			MakeExplosionSingle(destroybleObjects[i], destroybleObjects[i].center, position, force, damage, faction, sender, weaponType);
		}
	}

	public static void MakeExplosionOnListDestroyble<T>(List<T> destroybleObjects, Vector3 position,
		float force, float damage = 0, DestroybleObject.Faction faction = DestroybleObject.Faction.Friend,
		DestroybleObject sender = null, Weapon.WeaponType weaponType = Weapon.WeaponType.None) where T: DestroybleObject {
		for (var i = 0; i < destroybleObjects.Count; i++)
		{
			MakeExplosionSingle(destroybleObjects[i], destroybleObjects[i].transform.position, position, force, damage, faction, sender, weaponType);
		}
	}

	/// <summary>
	/// Tests one object against the stored radius, pushes its rigidbody and deals damage that falls
	/// off linearly: with radius 10, an object 4 away and damage 50, the hit is 50 × (1 − 4/10) =
	/// 30.
	/// </summary>
	public static void MakeExplosionSingle<T>(T target, Vector3 targetPosition, Vector3 position, float force,
		float damage = 0, DestroybleObject.Faction faction = DestroybleObject.Faction.Friend,
		DestroybleObject sender = null, Weapon.WeaponType weaponType = Weapon.WeaponType.None) where T : DestroybleObject {
		//пробегаемся по всем объектам на карте
		Vector3 relative = targetPosition - position;
		float distance = relative.magnitude;
		// Strict comparison: an object exactly at the radius is left alone, which keeps the damage
		// factor above zero.
		if (distance < ExplosionRange) {
			if (target.rigidbody != null) {
				//применяем силу
				target.rigidbody.AddExplosionForce (force, position, ExplosionRange);
			}
			//если damage>0, то наносим урон по живым объектам
			if (damage > 0) {
				// Force is already applied, so same-side objects are still pushed; only
				// Friend-on-Friend and Enemy-on-Enemy damage is skipped, and any other pair is
				// hit.
				if((target.faction == DestroybleObject.Faction.Friend && faction == DestroybleObject.Faction.Friend)
					|| (target.faction == DestroybleObject.Faction.Enemy && faction == DestroybleObject.Faction.Enemy))
					return;		//friendly fire off
				//applyDamage
				target.Hit (damage * (1 - distance / ExplosionRange
				), target.transform.position, relative, sender, weaponType, false);
			}
		}
	}

	/// <summary>
	/// Clearing the static reference makes later Show calls no-ops instead of using pools of a
	/// destroyed controller.
	/// </summary>
	void OnDestroy(){
		instance = null;
	}
}
