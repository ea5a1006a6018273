using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using Dordevel;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Gives each test a fresh engine, fresh game statics, a fresh PlayerPrefs file, the host's scene table, and the game
/// server stand-in (started once per run; GAME_HOSTS sends the game's hosts to it) with a new player and device.
/// </summary>
public abstract class GameTest : IDisposable
{
    static readonly Lazy<GameServer.Server> server = new Lazy<GameServer.Server>(() => GameServer.Server.Start(0));
    /// <summary>Every error and exception logged during the test.</summary>
    protected readonly List<string> Errors = new List<string>();

    protected GameTest()
    {
        EngineLoop.Reset();
        ResetGameStatics();
        Application.LogToConsole = Environment.GetEnvironmentVariable("TEST_LOG") == "1";
        Application.logMessageReceived += OnLog;
        PlayerPrefs.FilePath = Path.Combine(Path.GetTempPath(), "tank-tests-" + Guid.NewGuid().ToString("N") + ".json");
        SetServer(server.Value.Port);
        Environment.SetEnvironmentVariable("GAME_PLAYER_ID", "player-" + Guid.NewGuid().ToString("N"));
        Environment.SetEnvironmentVariable("GAME_DEVICE_ID", "device-" + Guid.NewGuid().ToString("N"));
        Environment.SetEnvironmentVariable("GAME_ROOTED", null);
        Program.Install();
    }

    public virtual void Dispose()
    {
        EngineLoop.Reset();
        Application.logMessageReceived -= OnLog;
        if (File.Exists(PlayerPrefs.FilePath)) File.Delete(PlayerPrefs.FilePath);
    }

    void OnLog(string text, string trace, LogType type)
    {
        if (type == LogType.Error || type == LogType.Exception) Errors.Add(text);
    }

    /// <summary>Sends the game's server, time server and tuning sheet hosts to a port (a closed one: the server is down).</summary>
    protected static void SetServer(int port)
    {
        Environment.SetEnvironmentVariable("GAME_HOSTS", string.Join(",",
            new[] { "game-server.example", "time.example", "docs.google.com" }.Select(h => h + "=127.0.0.1:" + port)));
    }

    /// <summary>Starts the boot scene as the host does and runs frames until the game asks for its first scene; that name, or null.</summary>
    protected static string Boot(int maxFrames = 600)
    {
        SceneManager.Load(Program.BootScene);
        return RunUntilSceneAsked(maxFrames);
    }

    /// <summary>Boots a player at a tutorial step (past the tutorial by default), with saved params if given, into the garage.</summary>
    protected static HungarController BootToGarage(int step = 13, PlayerParams player = null)
    {
        SavePrefs.SetInt("HungarTutorial", step);
        if (player != null) SavePrefs.SetString("PlayerParams_str", player.ToString());
        Assert.Equal("Hungar", Boot());
        EngineLoop.RunSeconds(2);
        return UnityEngine.Object.FindObjectOfType<HungarController>();
    }

    /// <summary>Enters the garage again as the game loads it, as after a battle, and lets it start.</summary>
    protected static void EnterGarageAgain()
    {
        StaticData.CurrentScene = "Hungar";
        StaticController.LoadLevel.LoadScene();
        EngineLoop.RunSeconds(2);
    }

    /// <summary>A mission's map loaded from the garage as the game loads it, its match started, the bots held still and silent.</summary>
    protected static TankController StartBattle(int mission = 0)
    {
        BootToGarage().StartMission(mission);
        RunUntilFighting();
        foreach (var bot in WorldController.TankDuelistList)
            bot.LockMind(TankDuelist.DuelistBehavior.Stay, true);
        return (TankController)WorldController.PlayerMachine;
    }

    protected static void RunUntilFighting()
        => Assert.True(EngineLoop.RunUntil(() => GameController.isGame && Time.timeScale == 1, 300));

    /// <summary>Runs frames until the game asks for a scene (it loads at the next frame); its name, or null.</summary>
    protected static string RunUntilSceneAsked(int maxFrames = 600)
        => EngineLoop.RunUntil(() => SceneManager.PendingScene != null, maxFrames) ? SceneManager.PendingScene : null;

    /// <summary>Puts every static field of the game back to its initial value, as a fresh start of the app would.</summary>
    protected static void ResetGameStatics()
    {
        foreach (var type in typeof(Constants).Assembly.GetTypes())
        {
            if (type.IsGenericTypeDefinition) continue;
            foreach (var f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                if (!f.IsLiteral && !f.IsInitOnly) f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
            if (type.TypeInitializer != null) RunAgain(type.TypeInitializer);
        }
    }

    // The runtime runs a static constructor only once (TypeInitializer.Invoke does nothing the second time): call it directly.
    static void RunAgain(ConstructorInfo typeInitializer)
    {
        var method = new DynamicMethod("cctor", null, Type.EmptyTypes, typeInitializer.Module, true);
        var il = method.GetILGenerator();
        il.Emit(OpCodes.Call, typeInitializer);
        il.Emit(OpCodes.Ret);
        method.Invoke(null, null);
    }
}
