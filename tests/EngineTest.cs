// Base of the tests: a fresh engine state and a temporary persistent data folder for each test.
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class EngineTest : IDisposable
{
    protected readonly string DataPath;

    protected EngineTest()
    {
        DataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(DataPath);
        Environment.SetEnvironmentVariable("GAME_PERSISTENT_DATA_PATH", DataPath);
        Engine.Reset();
    }

    public virtual void Dispose()
    {
        Engine.Reset();
        Directory.Delete(DataPath, true);
    }
}
