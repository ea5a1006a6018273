/*
 * Plays the city mission from the garage and checks the Town's objects: buildings and their parts,
 * trees and bushes, a route vehicle, a tower, a turret, a gunner, a marker and a shield. It also
 * covers the navigation borders, an airstrike and a laser shot, plus sample scripts and data
 * helpers. StartInTown parks every bot west of the town, and Get finds an object under Town by
 * path. Stats reads the battle counters, and Hurt runs frames until a target loses health, then
 * reports whether it did.
 */
using System.Collections.Generic;
using System.Linq;
using Dordevel.Purchasing;
using UnityEngine;
using Xunit;
using Stat = GameStatsCounter.StatType;

public class MapObjectTests : GameTest
{
    // The city mission (Map2: the arena with the Town's objects on it), loaded from the garage, the bots held
    // still west of the town, where its guns don't reach them.
    static TankController StartInTown()
    {
        var player = StartBattle(1);
        for (int i = 0; i < WorldController.TankDuelistList.Count; i++)
            Place(WorldController.TankDuelistList[i], -120, -30 + 10 * i);
        return player;
    }

    static T Get<T>(string path) => GameObject.Find("Town").transform.Find(path).GetComponent<T>();

    static float Stats(Stat type) => GameController.GameStatsCounter.GetStats(type);

    static void Place(Component tank, float x, float z)
    {
        tank.transform.position = new Vector3(x, 0, z);
    }

    /// <summary>
    /// Hurt gives up after seconds * 30 frames. Only a drop below MaxHealth counts, so the tank
    /// must start unhurt.
    /// </summary>
    static bool Hurt(MapActiveObject tank, float seconds) => EngineLoop.RunUntil(() => tank.GetHealth() < tank.MaxHealth, (int)(seconds * 30));

    [Fact]
    public void ABuildingSharesItsHealthAmongItsPartsCappedAtEachAndFallsWithItsLastPartPayingItsReward()
    {
        var player = StartInTown();
        var house = Get<Building>("House");
        var wall = Get<BuildingPart>("House/Wall");
        var roof = Get<BuildingPart>("House/Roof");
        Assert.Equal((25f, 75f, DestroybleObject.Faction.Enemy), (wall.GetHealth(), roof.GetHealth(), roof.faction));
        Assert.Contains(roof, WorldController.PlayerTargets);
        float money = PlayerInfo.Get(PlayerInfo.Param.Money);

        wall.Hit(40, wall.center, Vector3.zero, player, Weapon.WeaponType.Maingun);
        // The wall holds 25 and the roof 75, and the 40 damage is capped at the wall's 25, so the
        // house drops from 100 to 75. The wall swaps to its destroyed model, but no building is
        // counted until the house falls.
        Assert.Equal(75, house.GetHealth());
        Assert.True(house.isActive);
        Assert.False(wall.isActive || wall.NormalObject.activeSelf);
        Assert.True(wall.DestroyedObject.activeSelf);
        Assert.Equal(0, Stats(Stat.BuildingsDestroyed));

        roof.Hit(100, roof.center, Vector3.zero, player, Weapon.WeaponType.Maingun);
        Assert.Equal(0, house.GetHealth());
        Assert.False(house.isActive);
        Assert.False(Get<Tree>("House/Palm").isActive);
        // The roof's fall ends the house: the palm on it falls too, and the reward of 40 coins and
        // 20 experience is counted once and added to the player's money.
        Assert.Equal((1f, 40f, 20f), (Stats(Stat.BuildingsDestroyed), Stats(Stat.MoneyGain), Stats(Stat.ExperienceGain)));
        Assert.Equal(money + 40, PlayerInfo.Get(PlayerInfo.Param.Money));
        Assert.Empty(Errors);
    }

    [Fact]
    public void TreesFallAndBushesVanishWhenHitPayingNothingAndSignsFaceTheCamera()
    {
        var player = StartInTown();
        var pine = Get<Tree>("Pine");
        var bush = Get<CollisionTree>("Bush");
        pine.Hit(1, pine.transform.position, Vector3.right, player);
        // A pine takes two hits of 1, while a bush vanishes on the first. Neither counts as
        // destroyed or pays anything.
        Assert.True(pine.isActive);
        pine.Hit(1, pine.transform.position, Vector3.right, player);
        Assert.False(pine.isActive);
        bush.Hit(1, bush.transform.position, Vector3.right, player);
        Assert.False(bush.gameObject.activeSelf);
        EngineLoop.RunSeconds(1);
        // Hit along +x, the pine falls that way, past x = 60 after a second, and is hidden about
        // five seconds after the hit.
        Assert.True(pine.transform.position.x > 60);
        EngineLoop.RunSeconds(4.1f);
        Assert.False(pine.gameObject.activeSelf);
        Assert.Equal((0f, 0f), (Stats(Stat.TreeDestroyed), Stats(Stat.MoneyGain)));
        Assert.True(Quaternion.Angle(Camera.main.transform.rotation, Get<Billboard>("Sign").transform.rotation) < 0.01f);
        Assert.Empty(Errors);
    }

    [Fact]
    public void ATreeStoodUpAgainByARetryStaysStanding()
    {
        var player = StartInTown();
        var pine = Get<Tree>("Pine");
        pine.Hit(2, pine.transform.position, Vector3.right, player);
        EngineLoop.RunSeconds(1);
        WorldController.FightUi.Pause();
        // Retrying from the pause menu while the pine is falling must stand it up again. The
        // hiding that its fall would have brought must not follow.
        Object.FindObjectOfType<PauseWindow>().Retry();
        EngineLoop.RunSeconds(5);
        Assert.True(pine.isActive && pine.gameObject.activeSelf);
        Assert.Empty(Errors);
    }

    [Fact]
    public void AVehicleDrivesItsRouteChasesAndShootsThePlayerAndARamFinishesIt()
    {
        var player = StartInTown();
        var jeep = Get<Vehicle>("Route/Jeep");
        var route = Get<RCC_AIWaypointsContainer>("Route").waypoints;
        // Each waypoint gets 300 frames, ten seconds, and being within 5 units counts as reached.
        // The wheel mesh must sit within a thousandth of a unit of its WheelCollider.
        Assert.True(EngineLoop.RunUntil(() => (jeep.position - route[1].position).magnitude < 5, 300));
        Assert.True(EngineLoop.RunUntil(() => (jeep.position - route[2].position).magnitude < 5, 300));
        Assert.True((Get<WheelCollider>("Route/Jeep/Wheel").transform.position - Get<WheelColliderRotate>("Route/Jeep/WheelMesh").transform.position).magnitude < 1e-3f);

        Place(player, jeep.position.x + 20, jeep.position.z);
        // Placed 20 units from the jeep, the player must be hurt within ten seconds with the jeep
        // within 15 units, so the jeep has left its route to chase.
        Assert.True(Hurt(player, 10));
        Assert.True((jeep.position - player.position).magnitude < 15);

        float money = PlayerInfo.Get(PlayerInfo.Param.Money);
        Get<DestroyblePart>("Route/Jeep/Plate").Hit(20, jeep.center, Vector3.zero, player);
        // A hit on the jeep's DestroyblePart passes its damage to the jeep, leaving it at 10.
        Assert.Equal(10, jeep.GetHealth());
        // The collision the physics would report as the player's tank rams the jeep.
        var ram = new Collision { collider = player.GetComponent<Collider>(), impulse = new Vector3(0, 0, 36000), contacts = new[] { new ContactPoint { point = jeep.center } } };
        // The ram ends the jeep's last 10 health. Its normal model and wheel collider go off and
        // its broken model shows. It pays 25 coins and counts a RamKill medal.
        EngineLoop.SendToEnabled(jeep.gameObject, "OnCollisionEnter", ram);
        Assert.False(jeep.isActive);
        Assert.False(jeep.NormalObject.activeSelf || Get<WheelCollider>("Route/Jeep/Wheel").gameObject.activeSelf);
        Assert.True(jeep.BrokenObject.activeSelf);
        Assert.Equal((1f, 25f), (Stats(Stat.VechiclesDestroyed), Stats(Stat.MoneyGain)));
        Assert.Equal(money + 25, PlayerInfo.Get(PlayerInfo.Param.Money));
        Assert.Equal(1, FightMedals.GetMedalsCounter()[FightMedals.MedalType.RamKill]);
        Assert.Empty(Errors);
    }

    [Fact]
    public void ATowerFiresItsBurstsAtAListedTargetOnlyInRange()
    {
        var player = StartInTown();
        Get<MachineGunTower>("Tower").targets = new MapActiveObject[] { player };
        Place(player, 150, -40);
        // The player is listed as the tower's target. At x = 150 it is out of range and unhurt for
        // four seconds; at x = 110 it is in range.
        Assert.False(Hurt(player, 4));
        Place(player, 110, -40);
        Assert.True(Hurt(player, 10));
        Assert.Empty(Errors);
    }

    [Fact]
    public void ATurretTurnsItsGunOnItsFreeAxisOnlyAndFiresAtItsTarget()
    {
        var player = StartInTown();
        Get<ShootingVechicle>("APC").targets = new MapActiveObject[] { player };
        Place(player, 10, -40);
        Assert.True(Hurt(player, 10));
        EngineLoop.RunSeconds(1);
        var gun = Get<Transform>("APC/Turret").localEulerAngles;
        // Only the turret's y angle turns, to about 270 degrees; its x and z angles stay at zero.
        Assert.Equal(270, gun.y, 1);
        Assert.Equal((0f, 0f), (gun.x, gun.z));
        Assert.Empty(Errors);
    }

    [Fact]
    public void AGunnerFiresOnlyAtATargetItsGunCanPointAt()
    {
        var player = StartInTown();
        var post = Get<Tree>("Post");
        Place(player, 100, -130);
        EngineLoop.RunSeconds(5);
        Assert.True(post.isActive);
        Place(player, 120, -80);
        // At (100, -130) the post stands for five seconds. At (120, -80) the post falls within
        // five seconds while the player stays at full health.
        Assert.True(EngineLoop.RunUntil(() => !post.isActive, 150));
        Assert.Equal(player.MaxHealth, player.GetHealth());
        Assert.Empty(Errors);
    }

    [Fact]
    public void APartWithNothingDestroyableAboveItLogsItsOwnName()
    {
        var ruins = new GameObject("Ruins");
        var plank = new GameObject("Plank");
        plank.transform.parent = ruins.transform;
        // Left unset, as a scene would leave it (the engine's default would be the part itself).
        plank.AddComponent<DestroyblePart>().TargetObject = null;
        EngineLoop.Run(1);
        // With no destroyable object above it, the part logs its own object name with the message.
        Assert.Equal(new[] { "Plank.DestroyblePart: Miss TargetObject" }, Errors);
    }

    [Fact]
    public void ALaserKeepsItsBlastAndItsSniperShot()
    {
        var player = StartInTown();
        MapActiveObject target = WorldController.TankDuelistMapActiveList[0], beside = WorldController.TankDuelistMapActiveList[1];
        Place(target, 0, -60);
        Place(beside, 3, -60);
        // The laser's damage equals the target's health, so one shot kills it and earns a
        // SniperKill medal, and its blast also hurts the tank 3 units beside it.
        BulletController.Launch(BulletController.BulletsType.Laser, player.center, target, target.GetHealth(), player.faction, 5, 100, 300f, player, Weapon.WeaponType.Maingun, true);
        Assert.False(target.isActive);
        Assert.Equal(1, FightMedals.GetMedalsCounter()[FightMedals.MedalType.SniperKill]);
        Assert.True(beside.GetHealth() < beside.MaxHealth);
        Assert.Empty(Errors);
    }

    [Fact]
    public void AMarkerOnATargetSwitchesOffOnceTheTargetIsDestroyed()
    {
        var player = StartInTown();
        // A marker takes its colour from the mission's targets, which a mission map holds.
        GameController.instance.WorldMissionController = GameController.instance.gameObject.AddComponent<WorldMissionController>();
        var marker = Get<RadarImpulse>("Marker");
        var jeep = Get<Vehicle>("Route/Jeep");
        // The marker follows the jeep to within a unit of its centre. It switches off within 1.5
        // seconds of the jeep being destroyed.
        marker.ShowImpulse(jeep.transform, -1);
        EngineLoop.RunSeconds(2);
        Assert.True((jeep.center - marker.transform.position).magnitude < 1);
        jeep.Hit(jeep.GetHealth(), jeep.center, Vector3.zero, player);
        EngineLoop.RunSeconds(1.5f);
        Assert.False(marker.gameObject.activeSelf || marker.isActive);
        Assert.Empty(Errors);
    }

    [Fact]
    public void AShieldShownAgainStaysForItsNewTime()
    {
        var player = StartInTown();
        var shield = Get<ForceField>("Shield");
        shield.Show(player.transform, 3, Vector3.one * 8);
        EngineLoop.RunSeconds(2);
        Assert.Equal(Vector3.one * 8, shield.transform.localScale);
        // The second Show restarts the three seconds. 2.5 seconds later the shield is still up and
        // has followed the moved player; 4.5 seconds after the second Show it is gone.
        shield.Show(player.transform, 3, Vector3.one * 8);
        Place(player, 10, -90);
        EngineLoop.RunSeconds(2.5f);
        Assert.True(shield.isActive && shield.gameObject.activeSelf);
        Assert.Equal(player.position, shield.transform.position);
        EngineLoop.RunSeconds(2);
        Assert.False(shield.isActive || shield.gameObject.activeSelf);
        Assert.Empty(Errors);
    }

    [Fact]
    public void TheNavigationBordersHoldPointsBetweenTheirFourCorners()
    {
        StartInTown();
        // Height is ignored. x = 154 and z = 145 lie inside, while z = 155, z = -155, x = -146 and
        // x = 156 lie outside.
        Assert.True(RandomNavigation.CheckBorder(new Vector3(0, 30, 0)));
        Assert.True(RandomNavigation.CheckBorder(new Vector3(0, 0, 145)));
        Assert.True(RandomNavigation.CheckBorder(new Vector3(154, 0, 0)));
        Assert.False(RandomNavigation.CheckBorder(new Vector3(0, 0, 155)));
        Assert.False(RandomNavigation.CheckBorder(new Vector3(0, 0, -155)));
        Assert.False(RandomNavigation.CheckBorder(new Vector3(-146, 0, 0)));
        Assert.False(RandomNavigation.CheckBorder(new Vector3(156, 0, 0)));
        Assert.Empty(Errors);
    }

    [Fact]
    public void AnAirstrikeRainsItsShellsOnItsPointAfterItsDelay()
    {
        var player = StartInTown();
        // The shells' pool was hidden as the map started: their trails' fade (BulletBase.HideTrail) has to end first.
        EngineLoop.RunSeconds(10);
        var house = Get<Building>("House");
        Get<AirstrikeMaker>("Airstrike").Show(house.transform.position, 60, player.faction, 12, 100, player, Weapon.WeaponType.Special);
        float health = house.GetHealth();
        // Right after Show the house has already lost health. For the next 2.5 seconds nothing
        // more lands, then within five seconds the house falls and pays its 40 coins.
        Assert.True(house.isActive && health < house.MaxHealth);
        EngineLoop.RunSeconds(2.5f);
        Assert.Equal(health, house.GetHealth());
        EngineLoop.RunSeconds(5);
        Assert.False(house.isActive);
        Assert.Equal(40, Stats(Stat.MoneyGain));
        Assert.Empty(Errors);
    }

    [Fact]
    public void SamplesAndToolsDoWhatTheySay()
    {
        // DataParser writes arrays with a | after every value, the last one included, and each To
        // and From pair round-trips.
        Assert.Equal("1|2|3|", DataParser.IntMassToString(new[] { 1, 2, 3 }));
        Assert.Equal(new[] { 1, 2, 3 }, DataParser.StringToIntMass("1|2|3|"));
        Assert.Equal(new[] { true, false }, DataParser.StringToBoolMass(DataParser.BoolMassToString(new[] { true, false })));
        var map = new Dictionary<int, int> { { 4, 5 }, { 6, 7 } };
        Assert.Equal(map, DataParser.StringToDictionary(DataParser.DictionaryToString(map)));
        Assert.Equal(new[] { 8, 9 }, DataParser.StringToList(DataParser.ListToString(new List<int> { 8, 9 })));

        Assert.Equal("camo_forest", CamouflageList.Camouflages[1].Name);
        Assert.NotNull(CamouflageList.TutorialCamouflage);
        Assert.Equal(Decal.DecalPlace.Side, DecalsList.Decals[2].Place);

        var tools = new GameObject("Tools");
        var hidden = new GameObject("Hud");
        tools.AddComponent<BackTracker>();
        tools.AddComponent<ScreenShotDiller>().OffOnScreenshot = new[] { hidden };
        new GameObject("Fps").AddComponent<FPSDebug>();
        EngineLoop.Run(1);
        Assert.Null(GameObject.Find("Fps"));
        // After an Escape release, the listed objects are hidden for one frame while ScreenShotNum
        // becomes 1, then shown again on the next frame.
        Input.SimulateKeyUp(KeyCode.Escape);
        EngineLoop.Run(1);
        Assert.False(hidden.activeSelf);
        Assert.Equal(1, tools.GetComponent<ScreenShotDiller>().ScreenShotNum);
        EngineLoop.Run(1);
        Assert.True(hidden.activeSelf);

        tools.AddComponent<RootCheckerExample>();
        EngineLoop.Run(1);
        // The root check shows Unknown until its button is clicked, then NotRooted.
        Assert.Equal(new[] { "Unknown" }, GUI.Labels);
        GUI.SimulateClick("Check is device rooted");
        EngineLoop.Run(1);
        Assert.Equal(new[] { "NotRooted" }, GUI.Labels);

        var shop = new GameObject("Shop").AddComponent<ShopWindowController>();
        new CurrencyExample().OnAddValue(5);
        Assert.EndsWith("Add 5 to currency: CurrencyExample", shop.Logger.text);

        var notificator = tools.AddComponent<NotificatorExample>();
        notificator.NotifyIn1Minute();
        notificator.CancelNotification();
        // The last two Android calls are the notification, whose arguments start with id 0, and
        // its cancel for that same id.
        Assert.Equal(new object[] { 0, 30000L }, AndroidJavaClass.Calls[^2].Args.Take(2));
        Assert.Equal(("CancelNotification", 0), (AndroidJavaClass.Calls[^1].Method, AndroidJavaClass.Calls[^1].Args[0]));
        Assert.Empty(Errors);
    }
}
