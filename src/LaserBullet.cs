/*
 * A hitscan laser bullet. Launch sets direction and velocity, and LaunchInit stores the shot's
 * parameters. MakeLine then casts a ray up to 2000 units, applies hits and draws a line to the end
 * point, and HideLine fades that line out and hides the bullet when the fade finishes. FixedUpdate
 * is emptied so the bullet never moves on its own. The hold effects are reparented under the
 * controller's particle parent so deactivating the bullet does not deactivate them.
 */
using UnityEngine;
using DG.Tweening;

public class LaserBullet : BulletBase
{
    public LineRenderer LineRenderer;

    public ParticleSystem HoldShootEffect;

    public ParticleSystem HoldHitEffect;

    public float FadeTime = 0.2f;

    public bool Penetrate = false;

    Color2 _startColor;
    Color2 _endColor;
    Tween _fadeTween;

    public override void Init(BulletController bulletController)
    {
        _bulletController = bulletController;

        if (LineRenderer == null)
        {
            LineRenderer = GetComponent<LineRenderer>();
        }
        // The renderer's colors are captured only on the first Init, while _startColor is still
        // the default, so later Inits don't pick up the transparent colors left by a fade.
        if (_startColor.Equals(new Color2()))
        {
            _startColor.ca = LineRenderer.startColor;
            _startColor.cb = LineRenderer.endColor;
        }
        // The fade target is fully transparent white at both ends.
        _endColor.ca = new Color(1f, 1 ,1f, 0);
        _endColor.cb = new Color(1f, 1 ,1f, 0);

        if (HoldShootEffect != null)
        {
            HoldShootEffect.transform.parent = _bulletController.ParticleParent;
        }
        if (HoldHitEffect != null)
        {
            HoldHitEffect.transform.parent = _bulletController.ParticleParent;
        }
    }

    protected override void FixedUpdate() { }

    public override void Hide()
    {
        isActive = false;
        gameObject.SetActive(false);
    }

    void HideLine()
    {
        // A fade still running from a previous shot is killed without completing, so its
        // OnComplete Hide cannot deactivate the new shot.
        if (_fadeTween != null)
        {
            _fadeTween.Kill(false);
        }
        _fadeTween = LineRenderer.DOColor(_startColor, _endColor, FadeTime).SetEase(Ease.InSine).OnComplete(Hide);
    }

    public override void Launch(Vector3 startPos, Vector3 targetPos, float damage, DestroybleObject.Faction senderFaction, float explosionRange, float explosionForce,
        float speed = 300f, DestroybleObject sender = null, Weapon.WeaponType weaponType = Weapon.WeaponType.None, bool sniperShot = false)
    {
        _targetFollow = false;
        transform.LookAt(targetPos);
        _velocity = (targetPos - startPos).normalized * speed;

        LaunchInit(startPos, damage, senderFaction, explosionRange, explosionForce, speed, sender, weaponType, sniperShot);
    }

    public override void Launch(Vector3 startPos, MapActiveObject target, float damage, DestroybleObject.Faction senderFaction, float explosionRange, float explosionForce,
        float speed = 300f, DestroybleObject sender = null, Weapon.WeaponType weaponType = Weapon.WeaponType.None, bool sniperShot = false)
    {
        // The direction is fixed from the target's center at launch time.
        _targetFollow = true;
        _target = target;
        transform.LookAt(_target.center);
        _velocity = (_target.center - startPos).normalized * speed;

        LaunchInit(startPos, damage, senderFaction, explosionRange, explosionForce, speed, sender, weaponType, sniperShot);
    }

    protected override void LaunchInit(Vector3 startPos, float damage, DestroybleObject.Faction senderFaction, float explosionRange, float explosionForce,
        float speed = 300f, DestroybleObject sender = null, Weapon.WeaponType weaponType = Weapon.WeaponType.None, bool sniperShot = false)
    {
        // Pending Invoke calls from the bullet's previous use are cancelled before it is reused.
        base.CancelInvoke();
        isActive = true;
        _sender = sender;
        _weaponType = weaponType;
        _speed = speed;
        _damage = damage;
        _senderFaction = senderFaction;
        _explosionRange = explosionRange;
        _explosionForce = explosionForce;
        _sniperShot = sniperShot;

        RaycastHit hit;
        // Нет ли препятствия перед стартом
        if (Utils.TCPRaycast(startPos, _velocity, out hit, 50f, 122625))
        {
            // A non-penetrating laser that finds an obstacle within 50 units of the start hits it
            // directly and returns, so no line is drawn and the GameObject is not shown. A
            // penetrating laser ignores this check.
            if (!Penetrate)
            {
                Hit(hit.collider.gameObject.GetComponent<DestroybleObject>(), hit.point);
                return;
            }
        }

        transform.position = startPos;
        transform.forward = _velocity;
        gameObject.SetActive(true);
        _firstMove = true;

        // MakeLine applies the hits before HideLine starts the fade, so damage lands in the same
        // call as the shot.
        MakeLine();
        HideLine();

        if (HoldShootEffect != null)
        {
            HoldShootEffect.transform.position = LineRenderer.GetPosition(0);
            HoldShootEffect.Emit(1);
        }
    }

    protected virtual void Hit(DestroybleObject target, Vector3 point)
    {
        if (!isActive)
        {
            return;
        }

        if (target != null)
        {
            // Damage is skipped only when target and shooter are both Friend or both Enemy;
            // opposite factions or any pair involving None are damaged. The hit effect and
            // explosion still play either way.
            if (target.faction != DestroybleObject.Faction.Friend || _senderFaction != DestroybleObject.Faction.Friend)
            {
                if (target.faction != DestroybleObject.Faction.Enemy || _senderFaction != DestroybleObject.Faction.Enemy)
                {
                    target.Hit(_damage, point, _velocity, _sender, _weaponType, _sniperShot);
                }
            }
        }

        if (HoldHitEffect != null)
        {
            HoldHitEffect.transform.position = point;
            HoldHitEffect.Emit(1);
        }

        if (ExplosionType != ExplosionController.ExplosionType.None)
        {
            ExplosionController.Show(ExplosionType, point, _damage, _senderFaction, _explosionRange, _explosionForce, _sender, _weaponType);
        }
    }

    protected virtual void MakeLine()
    {
        Vector3 maxPoint;
        if (Penetrate)
        {
            // A penetrating ray always draws the full 2000 units and hits every collider along it.
            maxPoint = transform.position + _velocity.normalized * 2000f;
            RaycastHit[] hits = Physics.RaycastAll(transform.position, _velocity, 2000f, 122625);
            for (int i = 0; i < hits.Length; i++)
            {
                Hit(hits[i].collider.gameObject.GetComponent<DestroybleObject>(), hits[i].point);
            }
        }
        else
        {
            RaycastHit hit;
            if (Physics.Raycast(transform.position, _velocity, out hit, 2000f, 122625))
            {
                maxPoint = hit.point;
                Hit(hit.collider.gameObject.GetComponent<DestroybleObject>(), hit.point);
            }
            else maxPoint = transform.position + 2000f * _velocity.normalized;
        }

        // The line is split into segments of about 10 units: a 2000-unit ray gives n = 200 and 201
        // positions, with the last set exactly to maxPoint.
        int n = (int)((maxPoint - transform.position).magnitude / 10f);
        Vector3 step = (maxPoint - transform.position) / n;
        LineRenderer.positionCount = n + 1;
        for (int i = 0; i < n; i++)
        {
            LineRenderer.SetPosition(i, transform.position + step * i);
        }
        LineRenderer.SetPosition(n, maxPoint);
    }
}
