/*
 * Moves a pooled projectile by hand each physics step, either in a straight line bent by
 * GravityAcceleration or homing on a target, and turns each impact into damage, stats, an
 * explosion and a delayed shutdown. A Launch overload sets the velocity and passes to LaunchInit,
 * which resets state, asks Utils.TCPRaycast about the path ahead for an instant hit, and otherwise
 * activates the bullet. FixedUpdate then advances it, and CheckStepHit raycasts each step so fast
 * bullets do not pass through colliders. Hit is reached from that raycast, from collision and
 * trigger callbacks and from LaunchInit. It ends in Hide, which deactivates the bullet at once but
 * keeps isActive true until the trail has faded.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class BulletBase : MonoBehaviour
{
    /// <summary>
    /// True from LaunchInit until HideTrail runs, twice Trail.time after Hide, so it stays true
    /// while the bullet object is already inactive and its trail is fading; Hit ignores every call
    /// while it is false.
    /// </summary>
    public bool isActive
    {
        get;
        protected set;
    }
    public String SoundName = "shot";
	public ExplosionController.ExplosionType ExplosionType;
	public TrailRenderer Trail;
	public Vector3 GravityAcceleration = Vector3.zero;
	protected Vector3 _velocity;
	protected Vector3 _nextPosition;
	protected DestroybleObject.Faction _senderFaction;
	protected MapActiveObject _target;
	protected bool _targetFollow;
	protected BulletController _bulletController;
	/// <summary>
	/// Set by LaunchInit so the first FixedUpdate after launch only places the trail at the start
	/// point without moving the bullet.
	/// </summary>
	protected bool _firstMove;
	protected float _damage = 1f;
	protected DestroybleObject _sender;
	protected Weapon.WeaponType _weaponType;
	protected float _explosionRange;
	protected float _explosionForce;
    protected bool _sniperShot;
	protected float _speed = 300f;
	private Tween _hideTrailCall;

	public virtual void Init(BulletController bulletController)
	{
		this._bulletController = bulletController;
		this.Trail.gameObject.SetActive(false);
		// The trail is moved under the shared particle parent, so deactivating the bullet's own
		// GameObject in Hide does not hide the trail; it is left to fade and is switched off later
		// by HideTrail.
		this.Trail.transform.parent = this._bulletController.ParticleParent;
	}

	protected virtual void FixedUpdate()
	{
		if (this._firstMove)
		{
			this._firstMove = false;
			this.Trail.transform.position = base.transform.position;
			return;
		}
		if (this._targetFollow)
		{
			// Homing: the velocity is recomputed each step to point at the target's current center
			// at full _speed and gravity is ignored, so _target must stay non-null for the whole
			// flight.
			this._velocity = (this._target.center - base.transform.position).normalized * this._speed;
		}
		else
		{
			// Ballistic: gravity accumulates, e.g. with GravityAcceleration (0,-10,0) and a 0.02 s
			// step the vertical speed drops by 0.2 every step.
			this._velocity += this.GravityAcceleration * Time.fixedDeltaTime;
		}
		// At speed 300 and a 0.02 s step this is 6 units per step, which is why the step is
		// raycast before moving.
		this._nextPosition = base.transform.position + this._velocity * Time.fixedDeltaTime;
		// If the step's ray hits, Hit has already run and hidden the bullet, so the position is
		// not advanced.
		if (!this.CheckStepHit())
		{
			base.transform.position = this._nextPosition;
			this.Trail.transform.position = this._nextPosition;
		}
	}

	public virtual void Hide()
	{
		base.gameObject.SetActive(false);
		// The trail stays visible for twice its fade time before HideTrail switches it off; the
		// true argument makes the delay ignore Time.timeScale.
		this._hideTrailCall = DOVirtual.DelayedCall(this.Trail.time * 2f, this.HideTrail, true);
	}

    private void HideTrail()
    {
        if(this.Trail!=null)
            Trail.gameObject.SetActive(false);
        this.isActive = false;
    }

	public virtual void Launch(Vector3 startPos, Vector3 targetPos, float damage, DestroybleObject.Faction senderFaction, float explosionRange, float explosionForce, float speed = 300f, DestroybleObject sender = null, Weapon.WeaponType weaponType = Weapon.WeaponType.None, bool sniperShot = false)
	{
		this._targetFollow = false;
		base.transform.LookAt(targetPos);
		// Direction is taken from startPos, not the bullet's current position; if targetPos equals
		// startPos the normalized vector is zero and the bullet stays put until the 5 second Hide.
		this._velocity = (targetPos - startPos).normalized * speed;
		this.LaunchInit(startPos, damage, senderFaction, explosionRange, explosionForce, speed, sender, weaponType, sniperShot);
	}

	public virtual void Launch(Vector3 startPos, MapActiveObject target, float damage, DestroybleObject.Faction senderFaction, float explosionRange, float explosionForce, float speed = 300f, DestroybleObject sender = null, Weapon.WeaponType weaponType = Weapon.WeaponType.None, bool sniperShot = false)
	{
		this._targetFollow = true;
		this._target = target;
		base.transform.LookAt(this._target.center);
		// This is only a starting value; from the second FixedUpdate on it is recomputed toward
		// the target's center every step.
		this._velocity = (this._target.center - startPos).normalized * speed;
		this.LaunchInit(startPos, damage, senderFaction, explosionRange, explosionForce, speed, sender, weaponType, sniperShot);
	}

	protected virtual void LaunchInit(Vector3 startPos, float damage, DestroybleObject.Faction senderFaction, float explosionRange, float explosionForce, float speed = 300f, DestroybleObject sender = null, Weapon.WeaponType weaponType = Weapon.WeaponType.None, bool sniperShot = false)
	{
		// Clears a pending Hide and HideTrail left by this bullet's earlier flight so they do not
		// cut the new one short.
		CancelInvoke();
		this._hideTrailCall.Kill();
	    // isActive must be true before the raycast below, because Hit returns at once while it is
	    // false.
	    this.isActive = true;
		this._sender = sender;
		this._weaponType = weaponType;
		this._speed = speed;
		this._damage = damage;
		this._senderFaction = senderFaction;
		this._explosionForce = explosionForce;
		this._explosionRange = explosionRange;
        this._sniperShot = sniperShot;
        // The shot is counted before the instant-hit check, so a shot that resolves in that check
        // still counts.
        if (this._sender != null && this._sender.Type == DestroybleObject.ObjectType.CurrentPlayer)
		{
			GameController.GameStatsCounter.Add(GameStatsCounter.StatType.ShootCount, 1f);
		}
		RaycastHit raycastHit;
		// Uses the same layer mask as CheckStepHit; on a hit the bullet resolves at once and is
		// never shown or moved.
		if (Utils.TCPRaycast(startPos, this._velocity, out raycastHit, 50f, 122625))
		{
			this.Hit(raycastHit.collider.gameObject.GetComponent<DestroybleObject>(), raycastHit.point);
			return;
		}
		// Lifetime cap: a bullet that never hits is hidden after 5 seconds.
		Invoke("Hide", 5f);
		base.transform.position = startPos;
		base.transform.forward = this._velocity;
		// Clearing before repositioning keeps the trail from drawing a streak from where the
		// previous flight ended.
		Trail.Clear();
		Trail.transform.position = startPos;
		this.Trail.gameObject.SetActive(true);
		base.gameObject.SetActive(true);
		this._firstMove = true;
	}

	private void OnCollisionEnter(Collision collision)
	{
		// Objects without a DestroybleObject still reach Hit with a null target, which shows the
		// explosion but deals no damage.
		this.Hit(collision.gameObject.GetComponent<DestroybleObject>(), collision.contacts[0].point);
	}

	private void OnTriggerEnter(Collider collider)
	{
		// Unlike collisions, triggers without a DestroybleObject are ignored entirely, and the hit
		// point is the collider's bounds center rather than a contact point.
		DestroybleObject component = collider.GetComponent<DestroybleObject>();
		if (component == null)
		{
			return;
		}
		this.Hit(component, collider.bounds.center);
	}

	protected virtual void Hit(DestroybleObject target, Vector3 point)
	{
		if (!isActive)
		{
			return;
		}
		if (target != null)
		{
			// Damage is skipped only for Friend hitting Friend and Enemy hitting Enemy; any other
			// pairing of factions takes damage.
			if (target.faction != DestroybleObject.Faction.Friend || this._senderFaction != DestroybleObject.Faction.Friend)
			{
				if (target.faction != DestroybleObject.Faction.Enemy || this._senderFaction != DestroybleObject.Faction.Enemy)
				{
					// AirstrikeSmoke deals a fixed 0.5 and records no player stats.
					if (ExplosionType == ExplosionController.ExplosionType.AirstrikeSmoke)
					{
						target.Hit(0.5f, point, this._velocity, this._sender, this._weaponType, this._sniperShot);
					}
					else
					{
						if (this._sender != null && this._sender.Type == DestroybleObject.ObjectType.CurrentPlayer)
						{
							GameController.GameStatsCounter.Add(GameStatsCounter.StatType.HitCount, 1f);
							if (this._sniperShot)
							{
								GameController.GameStatsCounter.Add(GameStatsCounter.StatType.SniperDamage, this._damage);
							}
							DestroyblePart destroyblePart = target as DestroyblePart;
							MapActiveObject mapActiveObject;
							if (destroyblePart != null)
							{
								mapActiveObject = (destroyblePart.TargetObject as MapActiveObject);
							}
							else
							{
								mapActiveObject = (target as MapActiveObject);
							}
							// The number appears only when the hit object, or the object a
							// DestroyblePart belongs to, is a MapActiveObject with health above
							// zero before this hit; the text is _damage with no decimals, e.g.
							// 12.6 shows 13, at scale 2 for sniper shots.
							if (mapActiveObject != null && mapActiveObject.health > 0f)
							{
								TargetDamage.Show(_damage.ToString("F0"), point, this._sniperShot ? 2f : 1f);
							}
						}
						target.Hit(_damage, point, this._velocity, this._sender, this._weaponType, this._sniperShot);
					}
				}
			}
			// The push applies to any target with a rigidbody, same faction included; e.g. damage
			// 2 gives a force of 30000 along the flight direction.
			if (this.ExplosionType == ExplosionController.ExplosionType.GraviExplosion && target.rigidbody != null)
			{
				target.rigidbody.AddForceAtPosition(this._velocity.normalized * this._damage * 15000f, point);
			}
		}
		ExplosionController.Show(this.ExplosionType, point, this._damage, this._senderFaction, this._explosionRange, this._explosionForce, this._sender, this._weaponType);
		this.Trail.transform.position = point;
		this.Hide();
	}

    protected bool CheckStepHit()
    {
        RaycastHit raycastHit;
        Vector3 stepLenght = _nextPosition - transform.position;
        // The ray runs from the current position along exactly one step, so its length limit
        // equals the distance the bullet is about to move.
        if (Physics.Raycast(transform.position,
            stepLenght,
            out raycastHit,
            stepLenght.magnitude,
            122625))
        {
            Hit(raycastHit.collider.gameObject.GetComponent<DestroybleObject>(), raycastHit.point);
            return true;
        }
        return false;
    }
}
