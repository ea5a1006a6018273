using System;
using UnityEngine;

/// <summary>
/// The body of the player's tank and of every bot: stats from its tank and technologies, driven by an
/// input (x steers, y is gas), its tower turned toward TargettingTransform, damaged and destroyed as a
/// MapActiveObject, picking up the collectable items it drives into.
/// </summary>
public class TankController : MapActiveObject
{
    public Transform FrontRaycast;
    public Transform TargettingTransform;
    public Transform Tower;
    public Transform CameraPoint;
    public float TowerSpeed = 120f;

    public float DamageKoef { get; private set; }
    public float Speed { get; private set; }
    public float Mobility { get; private set; }

    Func<Vector2> _input;

    /// <summary>
    /// (Re)builds the tank where it started and brings it back to life; the player's tank is the CurrentPlayer.
    /// </summary>
    public void Init(PlayerParams playerParams, int[] technologies, Func<Vector2> input, bool isBot, float healthKoef, float damageKoef)
    {
        PlayerParams = playerParams;
        _input = input;
        DamageKoef = damageKoef;
        var stats = new TankParamsManager(playerParams.TankID, technologies);
        MaxHealth = stats.GetValue(TankStat.StatType.Health) * healthKoef;
        Speed = stats.GetValue(TankStat.StatType.Speed);
        Mobility = stats.GetValue(TankStat.StatType.Mobility);
        if (!isBot)
            Type = ObjectType.CurrentPlayer;
        GetComponent<WeaponController>().Init(this, stats);
        CancelInvoke();
        base.Init();
        rigidbody.velocity = Vector3.zero;
        Tower.localRotation = Quaternion.identity;
        TargettingTransform.localRotation = Quaternion.identity;
    }

    void FixedUpdate()
    {
        if (!_active)
            return;
        Vector2 input = PowerOff || _input == null ? Vector2.zero : _input();
        float gas = Mathf.Clamp(input.y, -1f, 1f);
        transform.Rotate(0f, Mathf.Clamp(input.x, -1f, 1f) * Mobility * Time.deltaTime, 0f);
        rigidbody.velocity = transform.forward * gas * Speed;
        Tower.rotation = Quaternion.RotateTowards(Tower.rotation, Quaternion.LookRotation(TargettingTransform.forward), TowerSpeed * Time.deltaTime);
    }

    protected override void Die(DestroybleObject sender = null, Weapon.WeaponType weaponType = Weapon.WeaponType.None, bool sniperShot = false)
    {
        rigidbody.velocity = Vector3.zero;
        base.Die(sender, weaponType, sniperShot);
        ExplosionController.Show(DestroyExplosion, center);
        // A bot's wreck stays a moment, then is hidden until its respawn; the player's stays, as it holds the camera.
        if (Type != ObjectType.CurrentPlayer)
            Invoke("Hide", 1.5f);
    }

    protected override void OnTriggerEnter(Collider collider)
    {
        if (collider.gameObject.layer != Constants.COLLECTABLE_ITEMS)
        {
            base.OnTriggerEnter(collider);
            return;
        }
        var item = collider.GetComponentInParent<CollectableItem>();
        if (item == null || !_active || !GameController.isGame)
            return;
        bool player = Type == ObjectType.CurrentPlayer;
        switch (item.Type)
        {
            // A health item restores Value percent of the maximum.
            case CollectableItem.CollectableType.Health:
                _health = Mathf.Min(MaxHealth, _health + MaxHealth * item.Value / 100f);
                break;
            case CollectableItem.CollectableType.Money:
                if (player) GameController.GameStatsCounter.Add(GameStatsCounter.StatType.MoneyGain, item.Value);
                break;
            case CollectableItem.CollectableType.Diamond:
                if (player) GameController.GameStatsCounter.Add(GameStatsCounter.StatType.PremiunMoneyGain, item.Value);
                break;
            case CollectableItem.CollectableType.Fuel:
                if (player) GameController.GameStatsCounter.Add(GameStatsCounter.StatType.FuelGain, item.Value);
                break;
        }
        if (player)
            FightMedals.Show(item.Type, "+" + item.Value.ToString("F0"));
        item.Hide();
    }
}
