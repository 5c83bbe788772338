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

    /// <summary>Registers "Prefabs/MessageBox" with what MessageBoxController dereferences.</summary>
    public static void RegisterMessageBox()
    {
        GameObject go = new GameObject("MessageBox");
        EngineHost.RegisterPrefab("Prefabs/MessageBox", go);
        MessageBoxController box = go.AddComponent<MessageBoxController>();
        box.m_MessageBorder = Child(go, "Border").transform;
        box.m_Title = Child(go, "Title").AddComponent<Text>();
        box.m_Content = Child(go, "Content").AddComponent<Text>();
        box.m_LeftBtn = Child(go, "LeftBtn").AddComponent<Button>();
        box.m_RightBtn = Child(go, "RightBtn").AddComponent<Button>();
        box.m_CenterBtn = Child(go, "CenterBtn").AddComponent<Button>();
        box.m_CloseBtn = Child(go, "CloseBtn").AddComponent<Button>();
        box.m_LeftText = Child(box.m_LeftBtn.gameObject, "Text").AddComponent<Text>();
        box.m_RightText = Child(box.m_RightBtn.gameObject, "Text").AddComponent<Text>();
        box.m_CenterText = Child(box.m_CenterBtn.gameObject, "Text").AddComponent<Text>();
        box.m_LeftIcon = Child(box.m_LeftBtn.gameObject, "Icon");
        box.m_RightIcon = Child(box.m_RightBtn.gameObject, "Icon");
        box.m_CenterIcon = Child(box.m_CenterBtn.gameObject, "Icon");
    }

    static GameObject Child(GameObject parent, string name)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        return go;
    }
}
