/*
 * Delays an airstrike, then fires a square grid of mortar missiles at the spot where it was shown.
 * Show runs the base explosion effect, stores the hit parameters and schedules StartStrike after
 * StrikeDelay seconds. StartStrike launches MissileCount squared missiles through
 * BulletController, each carrying the stored damage, faction, range, force, sender and weapon
 * type.
 */
using UnityEngine;

public class AirstrikeMaker : Explosion
{
	private DestroybleObject.Faction _faction;
	private float _damage;
	private DestroybleObject _sender;
	private Weapon.WeaponType _weaponType;
	private float _explosionRange;
	private float _explosionForce;

	public float StrikeDelay = 3;
	/// <summary>
	/// Side length of the grid, so the total is MissileCount squared: the default 4 gives 16
	/// missiles.
	/// </summary>
	public int MissileCount = 4;
	public float StartDistance = 10;
	public float TargetDistance = 5;

	public override void Show(Vector3 position, float damage, DestroybleObject.Faction faction,
		float explosionRange = 0, float explosionForce = 0, DestroybleObject sender = null,
		Weapon.WeaponType weaponType = Weapon.WeaponType.None){
		base.Show(position, damage, faction, explosionRange, explosionForce, sender, weaponType);

		_explosionRange = explosionRange;
		_explosionForce = explosionForce;
		_faction = faction;
		_damage = damage;
		_sender = sender;
		_weaponType = weaponType;
		Invoke("StartStrike", StrikeDelay);
	}

	void StartStrike(){
		Vector3 startCenter = transform.position;

		// Centres the grid on the impact: with 4 per row, middle is 1.5, so column offsets run
		// 1.5, 0.5, -0.5, -1.5 grid steps.
		float middle = (MissileCount - 1) / 2f;

		startCenter.y += 600;

		Vector3 start, target;
		for(int i = 0; i < MissileCount*MissileCount; i++) {
			// For i = 5 with 4 per row, column 1 and row 1 both give offsets of 0.5 steps and the
			// height term is 1 + 2 = 3, so the start is 60 higher with StartDistance 10 and the
			// target 15 higher with TargetDistance 5.
			start = startCenter + new Vector3((middle - i % MissileCount + Random.Range(-0.5f, 0.5f)) * StartDistance,
			                             ((i % 2) + (i / MissileCount % 2) * 2)*StartDistance*2,
			                             (middle - i / MissileCount) * StartDistance);
			target = transform.position + new Vector3((middle - i % MissileCount) * TargetDistance,
			                                          ((i % 2) + (i / MissileCount % 2) * 2)*TargetDistance,
			                                          (middle - i / MissileCount) * TargetDistance);
			start += new Vector3(Random.Range(-0.5f, 0.5f), Random.Range(-0.5f, 0.5f), Random.Range(-0.5f, 0.5f)) * StartDistance;
			target += new Vector3(Random.Range(-0.5f, 0.5f), Random.Range(-0.5f, 0.5f), Random.Range(-0.5f, 0.5f)) * TargetDistance;
			BulletController.Launch(BulletController.BulletsType.MortarBullet, start, target, _damage, _faction, _explosionRange, _explosionForce, 200f,
			                        _sender, _weaponType, false);
		}
	}
}
