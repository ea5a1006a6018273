using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The root of a battle map. Its static registries hold what can be fought on the map: PlayerTargets are
/// what the player shoots at, EnemyTargets what the bots shoot at (in a deathmatch every tank is in the
/// second list and every bot in both). On start it builds the player's tank, the bots (the server's
/// players, or made up at the player's level and the strength BotDifficulty gives) and the fight UI, and
/// starts the match through GameController; StartLevel (re)starts it.
/// </summary>
public class WorldController : MonoBehaviour
{
    public static FightUI.FightUi FightUi;
    public static MapActiveObject PlayerMachine;
    public static List<MapActiveObject> PlayerTargets = new List<MapActiveObject>();
    public static List<MapActiveObject> EnemyTargets = new List<MapActiveObject>();
    public static List<TankDuelist> TankDuelistList = new List<TankDuelist>();
    public static List<MapActiveObject> TankDuelistMapActiveList = new List<MapActiveObject>();
    public static List<Tree> TreeList = new List<Tree>();
    public static List<MapActiveObject> VehiclesList = new List<MapActiveObject>();
    public static List<MapActiveObject> BuildingsPartsList = new List<MapActiveObject>();
    static List<Collider> _ground = new List<Collider>();

    public TankController TankPrefab;
    public FightUI.FightUi FightUiPrefab;
    public StaticNavigation Navigation;
    public Transform CollectableItems;
    public Collider[] Ground;
    public string[] BotNames;

    DuelRespController _resp;
    DestroybleObject[] _mapObjects;

    public static bool IsGroundCollider(Collider collider)
    {
        return _ground.Contains(collider);
    }

    void Start()
    {
        _resp = GetComponent<DuelRespController>();
        _ground = Ground.ToList();
        PlayerTargets.Clear();
        EnemyTargets.Clear();
        TankDuelistList.Clear();
        TankDuelistMapActiveList.Clear();
        TreeList = FindObjectsOfType<Tree>().ToList();
        VehiclesList = FindObjectsOfType<Vehicle>().Cast<MapActiveObject>().ToList();
        BuildingsPartsList = FindObjectsOfType<BuildingPart>().Cast<MapActiveObject>().ToList();
        // The map's own objects stand before they are sorted by side: a building part takes its building's.
        _mapObjects = FindObjectsOfType<DestroybleObject>().Where(o => o is Tree || o is CollisionTree || o is Building || o is Vehicle).ToArray();
        foreach (var mapObject in _mapObjects)
            mapObject.Init();
        foreach (var target in VehiclesList.Concat(BuildingsPartsList))
            Register(target);

        StaticController.BulletController.Init(StaticController.ExplosionController);
        StaticController.ExplosionController.Init();

        var points = _resp.RespPoints.waypoints;
        var player = Spawn(points[0], Constants.PLAYER_LAYER);
        player.Name = StaticData.PlayerParams.Name;
        PlayerMachine = player;
        EnemyTargets.Add(player);
        FightUi = Instantiate(FightUiPrefab, transform);
        FightUi.Init(player);
        var mission = MissionData.Missions[StaticData.CurrentMission];
        StaticController.PlaceCamera(player.CameraPoint, mission.ColorCorrect);

        // As many bots as the garage asked the server for.
        var bots = BotDifficulty.InitializeBotDifficulty((int)(mission.Value - 1) * 2);
        var taken = DataBaseManager.BotsParams.Select(b => b.PlayerParams.Name).Append(StaticData.PlayerParams.Name);
        var names = BotNames.Except(taken).OrderBy(n => Random.value).ToList();
        for (int i = 0; i < bots.Count; i++)
        {
            var snapshot = i < DataBaseManager.BotsParams.Count ? DataBaseManager.BotsParams[i] : null;
            PlayerParams botParams;
            int[] technologies;
            if (snapshot != null)
            {
                botParams = snapshot.PlayerParams;
                technologies = Technologies(snapshot.Technologies);
            }
            else
                technologies = MakeUp(bots[i].Strenght, names.Count > 0 ? names[i % names.Count] : "Bot " + (i + 1), out botParams);

            var tank = Spawn(points[(i + 1) % points.Count], Constants.ENEMY_LAYER);
            var duelist = tank.gameObject.AddComponent<TankDuelist>();
            duelist.BotBehaviorType = bots[i].BehaviorType;
            duelist.Init(botParams, technologies, bots[i], Navigation, snapshot != null);
            TankDuelistList.Add(duelist);
            TankDuelistMapActiveList.Add(tank);
            Register(tank);
        }

        gameObject.AddComponent<GameController>().Init(this);
    }

    TankController Spawn(Transform point, int layer)
    {
        var tank = Instantiate(TankPrefab, point.position, point.rotation, transform);
        tank.gameObject.layer = layer;
        return tank;
    }

    // Enemies are the player's targets, friends the bots' targets, and a tank of no side is everybody's.
    static void Register(MapActiveObject target)
    {
        if (target.faction != DestroybleObject.Faction.Friend)
            PlayerTargets.Add(target);
        if (target.faction != DestroybleObject.Faction.Enemy)
            EnemyTargets.Add(target);
    }

    // A level for every technology, 0 where the server gave none.
    static int[] Technologies(int[] levels)
    {
        var technologies = new int[TechnologiesList.Instance.Technologies.Length];
        for (int i = 0; i < technologies.Length && levels != null && i < levels.Length; i++)
            technologies[i] = levels[i];
        return technologies;
    }

    /// <summary>
    /// A bot at the player's level whose tank and technologies give about the strength asked:
    /// Utils.CalcTankStrenght counts 20 a tank class and up to 20 more for the technologies' levels.
    /// </summary>
    static int[] MakeUp(float strenght, string name, out PlayerParams botParams)
    {
        var tanks = TankParamsList.Instant.TankParams.Where(t => t.Requirements.Value >= 0).ToList();
        int tankClass = Mathf.Clamp((int)(strenght / 20f), 0, tanks.Max(t => t.Class));
        var tank = tanks.Where(t => t.Class <= tankClass).OrderByDescending(t => t.Class).ThenBy(t => Random.value).First();
        float part = Mathf.Clamp01(strenght / 20f - tank.Class);
        var technologies = Technologies(null);
        for (int i = 0; i < technologies.Length; i++)
            technologies[i] = Mathf.RoundToInt(part * TechnologiesList.Instance.Technologies[i].TankClass[tank.Class].Levels.Length);
        botParams = new PlayerParams { Name = name, Level = StaticData.PlayerParams.Level, TankID = tank.ID, Region = StaticData.PlayerParams.Region };
        return technologies;
    }

    /// <summary>
    /// Puts every tank and map object back at its start alive and full, clears the scores and pickups, and starts the
    /// match clock (which runs once time does).
    /// </summary>
    public void StartLevel()
    {
        _resp.Clear();
        FightMedals.Clear();
        // Every map object that can kill or be killed is counted as the tanks are.
        FightMedalsCounter.Init(TankDuelistMapActiveList.Prepend(PlayerMachine).Concat(_mapObjects.OfType<MapActiveObject>()).Concat(BuildingsPartsList).ToArray());
        foreach (var mapObject in _mapObjects)
            mapObject.Init();
        FightUi.PlayerReInit();
        foreach (var duelist in TankDuelistList)
            duelist.ReInit();
        StaticController.CollectableItemsController.Init(CollectableItems);
        DeathmatchStatistics.StartMatch();
    }

    void OnDestroy()
    {
        // Bullets, effects and pickups live on across scenes: none may act on this map once it is gone.
        if (StaticController.BulletController != null)
            StaticController.Hide();
        PlayerMachine = null;
        FightUi = null;
    }
}
