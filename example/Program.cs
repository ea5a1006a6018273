// The host: does Unity's part and nothing more. It knows which root components each scene holds,
// starts the boot scene and runs frames of simulated time until the game quits or the time is up.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    public const string BootScene = "Boot";

    /// <summary>Scene name -> the root components that scene holds, or Resources paths of prefabs holding its objects (scenes are not written).</summary>
    public static readonly Dictionary<string, string[]> Scenes = new Dictionary<string, string[]>
    {
        { BootScene, new[] { "FirstLevelLoad", "NotificationManager" } },
        { "Hungar", new[] { "HungarController", "FuelController", "FPSAnalitics" } },
        { "Map1", new[] { "Prefab/Game/Maps/Arena" } }, { "Map2", new[] { "Prefab/Game/Maps/Arena", "Prefab/Game/MapObjects/Town" } },
        { "Tutorial", new[] { "Prefab/Game/Maps/Polygon" } },
    };

    /// <summary>Makes the engine build scenes from the table; the types are looked up in the game's assembly.</summary>
    public static void Install()
    {
        EngineLoop.SceneBuilder = name =>
        {
            if (!Scenes.TryGetValue(name, out var roots)) return false;
            foreach (var typeName in roots)
            {
                var type = typeof(Constants).Assembly.GetType(typeName);
                var prefab = type == null ? Resources.Load<GameObject>(typeName) : null;
                if (prefab != null) { UnityEngine.Object.Instantiate(prefab).name = prefab.name; continue; }
                if (type == null) { Debug.Log("Host: scene " + name + ": " + typeName + " is not in the build yet"); continue; }
                new GameObject(typeName).AddComponent(type);
            }
            return true;
        };
    }

    public static int Main(string[] args)
    {
        float seconds = 120;
        for (int i = 0; i < args.Length - 1; i++)
            if (args[i] == "--seconds") seconds = float.Parse(args[i + 1], System.Globalization.CultureInfo.InvariantCulture);
        int exceptions = 0, errors = 0;
        Application.logMessageReceived += (text, trace, type) =>
        {
            if (type == LogType.Exception) exceptions++;
            else if (type == LogType.Error) errors++;
        };
        Install();
        Debug.Log("Host: starting scene " + BootScene);
        SceneManager.Load(BootScene);
        EngineLoop.RunSeconds(seconds);
        if (!EngineLoop.QuitRequested) EngineLoop.Quit();
        Debug.Log($"Host: stopped after {Time.realtimeSinceStartup:0.#} s of simulated time in scene '{SceneManager.GetActiveScene().name}', {exceptions} exception(s), {errors} error(s)");
        return exceptions == 0 ? 0 : 1;
    }
}
