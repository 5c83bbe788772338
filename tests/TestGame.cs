using System;
using System.IO;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.UI;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// What every test shares: a profile folder of its own, a clean engine and profile, and the
/// data tables loaded the way BundleDownLoad2 loads them.
/// </summary>
public static class TestGame
{
    [ModuleInitializer]
    internal static void PointProfileAtTempFolder()
    {
        string dir = Path.Combine(Path.GetTempPath(), "game-tests-" + Environment.ProcessId);
        Directory.CreateDirectory(dir);
        Environment.SetEnvironmentVariable("GAME_DATA_PATH", dir);
    }

    /// <summary>Destroys every object, empties PlayerPrefs and reloads the tables and the profile.</summary>
    public static void Reset()
    {
        EngineHost.Reset();
        PlayerPrefs.DeleteAll();
        LoadTables();
        Singleton<PlayerManager>.Instance.Init();
    }

    public static void LoadTables()
    {
        GameObject go = new GameObject("Tables");
        go.AddComponent<BundleDownLoad2>().StartDownLoad();
        UnityEngine.Object.DestroyImmediate(go);
    }

    public static T Add<T>(string name = null) where T : Component
    {
        return new GameObject(name ?? typeof(T).Name).AddComponent<T>();
    }
}
