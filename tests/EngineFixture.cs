using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Gives each test a fresh engine, fresh game statics, a fresh PlayerPrefs file and the host's scene table.</summary>
public abstract class GameTest : IDisposable
{
    protected GameTest()
    {
        EngineLoop.Reset();
        ResetGameStatics();
        Application.LogToConsole = Environment.GetEnvironmentVariable("TEST_LOG") == "1";
        PlayerPrefs.FilePath = Path.Combine(Path.GetTempPath(), "tank-tests-" + Guid.NewGuid().ToString("N") + ".json");
        Program.Install();
    }

    public virtual void Dispose()
    {
        EngineLoop.Reset();
        if (File.Exists(PlayerPrefs.FilePath)) File.Delete(PlayerPrefs.FilePath);
    }

    /// <summary>Puts every static field of the game back to its initial value, as a fresh start of the app would.</summary>
    static void ResetGameStatics()
    {
        foreach (var type in typeof(Constants).Assembly.GetTypes())
        {
            if (type.IsGenericTypeDefinition) continue;
            foreach (var f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                if (!f.IsLiteral && !f.IsInitOnly) f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
            type.TypeInitializer?.Invoke(null, null);
        }
    }
}
