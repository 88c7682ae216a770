// Base of the tests: each test is a new launch of the game, as the start does it (the game's
// [RuntimeInitializeOnLoadMethod]s run, Steam is signed in), on a fresh engine state and an empty persistent data
// folder; it quits as Unity does at the end. The folder is the same for the whole run, as the game's save writer
// keeps the path it got first, like a process of the real game.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class EngineTest : IDisposable
{
    /// <summary>
    /// Static, so one folder serves every test of the run; each constructor only empties it.
    /// </summary>
    private static readonly string s_DataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

    protected readonly string DataPath = s_DataPath;
    private readonly bool _launched;

    protected EngineTest(bool launch = true)
    {
        Directory.CreateDirectory(DataPath);
        foreach (string file in Directory.GetFiles(DataPath, "*", SearchOption.AllDirectories))
        {
            File.Delete(file); // the folders stay, as the save writer made its own once
        }
        // Set before the launch, so the game takes this folder as its persistent data path.
        Environment.SetEnvironmentVariable("GAME_PERSISTENT_DATA_PATH", DataPath);
        Engine.Reset();
        UnityEngine.Random.InitState(0); // the same draws for each test, whatever ran before
        _launched = launch;
        if (launch)
        {
            Program.Launch();
            ForgetEarlierObjects();
            SavedInfo.Instance = SavedInfo.Load();
            // Cleared last, so errors logged by the launch itself don't fail the test.
            Engine.Errors.Clear();
        }
    }

    public virtual void Dispose()
    {
        if (_launched)
        {
            Engine.Quit();
        }
        Engine.Reset();
    }

    // A new launch: the game's statics no longer hold the objects of earlier tests, nor call them from their events,
    // and the save is read again (SavedInfo.Instance, above) as SavedInfo's static initializer does.
    private static void ForgetEarlierObjects()
    {
        // Open generic types are skipped because their static fields can't be read without type
        // arguments.
        foreach (Type type in typeof(GameInitializer).Assembly.GetTypes().Where(t => !t.IsGenericTypeDefinition))
        {
            foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            {
                // Consts have no storage to set, and readonly statics are left as their type made
                // them.
                if (field.IsInitOnly || field.IsLiteral)
                {
                    continue;
                }
                object value = field.GetValue(null);
                // Unity's bool conversion is false for a destroyed object even though the
                // reference isn't null.
                if (value is UnityEngine.Object o && !o)
                {
                    field.SetValue(null, null);
                }
                else if (value is Delegate listeners)
                {
                    // Static handlers and handlers on non-Unity targets stay; only those on
                    // destroyed Unity objects go. An empty list combines to null.
                    Delegate[] kept = listeners.GetInvocationList().Where(d => !(d.Target is UnityEngine.Object target) || target).ToArray();
                    field.SetValue(null, Delegate.Combine(kept));
                }
            }
        }
    }
}
