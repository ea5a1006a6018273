/*
 * Base pooled visual effect. Show moves it to a point, can trigger area force and damage through
 * ExplosionController, plays its sounds, activates it and hides it after HideDelay seconds. The
 * Transform overload can also make it track a target on each physics step until the next Show.
 */
using UnityEngine;
using Dordevel;

public class Explosion : MonoBehaviour {
	public SoundName[] SoundName;
	private Transform _followTarget;
	public float HideDelay = 2;

	public virtual void Show(Vector3 position, float damage, DestroybleObject.Faction faction,
	                         float explosionRange = 0, float explosionForce = 0, DestroybleObject sender = null,
	                         Weapon.WeaponType weaponType = Weapon.WeaponType.None){
		transform.position = position;
		_followTarget = null;
		// Area damage only happens when force is positive, and MakeExplosion also returns on a
		// zero range, so both must be set even when only damage is wanted.
		if (explosionForce > 0) {
			ExplosionController.MakeExplosion(position, explosionRange, explosionForce, damage, faction, sender,
			                                  weaponType);
		}
		
		SoundManager.Play(SoundName, position, false);
		gameObject.SetActive(true);
		Invoke("Hide", HideDelay);
	}
	
	public virtual void Show(Transform target, float damage, DestroybleObject.Faction faction,
	                         float explosionRange = 0, float explosionForce = 0, bool follow = false, DestroybleObject sender = null,
	                         Weapon.WeaponType weaponType = Weapon.WeaponType.None){
		Show(target.position, damage, faction, explosionRange, explosionForce, sender, weaponType);
		if (follow) {
			_followTarget = target;
		}
	}
	
	public virtual void Hide (){
		if (gameObject != null) {
			gameObject.SetActive(false);
		}
	}
	
	void FixedUpdate(){
		if (_followTarget != null) {
			transform.position = _followTarget.position;
		}
	}
}
