using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>Gives each test a fresh engine, a fresh PlayerPrefs file and the host's scene table.</summary>
public abstract class GameTest : IDisposable
{
    protected GameTest()
    {
        EngineLoop.Reset();
        Application.LogToConsole = false;
        PlayerPrefs.FilePath = Path.Combine(Path.GetTempPath(), "tank-tests-" + Guid.NewGuid().ToString("N") + ".json");
        Program.Install();
    }

    public virtual void Dispose()
    {
        EngineLoop.Reset();
        if (File.Exists(PlayerPrefs.FilePath)) File.Delete(PlayerPrefs.FilePath);
    }
}

[CollectionDefinition("engine", DisableParallelization = true)]
public class EngineCollection { }
