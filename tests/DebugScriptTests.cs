/*
 * Drives the game's debug and platform scripts through the stepped engine host by clicking their
 * on-screen buttons, then checks the shown log lines, analytics calls, tween values, quit handling
 * and the files written under sdcard/GameData. The first test attaches all the scripts together
 * and records every error or exception logged while it runs; it asserts that none were logged only
 * after it removes the log hook. The second test checks that saving collected log lines twice
 * appends only the lines that are new. Both write into a per-process temp working directory set up
 * by InTempDir, which puts the old directory back even if the body throws.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The debug and platform scripts run when attached and do what they say.</summary>
public class DebugScriptTests
{
    [Fact]
    public void DebugAndPlatformScriptsRunWhenAttached()
    {
        // The host is reset first so objects, GUI and input left by other tests are gone, and the
        // call list is cleared so the last-call check below sees only this run.
        EngineHost.Reset();
        Umeng.Analytics.Calls.Clear();
        // A saved key is set before attaching so the check after attaching shows that attaching
        // the scripts removes saved prefs.
        PlayerPrefs.SetInt("kept", 1);
        var errors = new List<string>();
        // Only Error and Exception entries are collected, with their message text; plain logs and
        // warnings are allowed.
        Application.LogCallback onLog = (c, s, t) => { if (t == LogType.Error || t == LogType.Exception) errors.Add(c); };
        // The hook is added before any script is attached so errors raised while they start are
        // caught too.
        Application.logMessageReceived += onLog;
        try
        {
            GameObject scripts = new GameObject("Scripts");
            scripts.AddComponent<GuiTextDebug>();
            scripts.AddComponent<TestA>();
            scripts.AddComponent<TestG>();
            scripts.AddComponent<QuitScript>();
            scripts.AddComponent<UmengManager>();
            scripts.AddComponent<Example>();
            scripts.AddComponent<DetectLeaks>();
            Text text = TestGame.Add<Text>();
            text.gameObject.AddComponent<TestDoTween>();
            GLTest gl = TestGame.Add<Camera>().gameObject.AddComponent<GLTest>();
            gl.mat = new Material("");
            Assert.False(PlayerPrefs.HasKey("kept"));

            GUI.Click("Debug");
            EngineHost.Step();
            EngineHost.Step();
            // Both rounding results must appear on one shown line: ceiling of 0.9 gives 1 and
            // floor gives 0.
            Assert.Contains(GUI.Shown, s => s.Contains("[Log]:ceiltoint 0.9=1") && s.Contains("[Log]:floortoint 0.9=0"));
            // The three objects above and the tween runner's.
            Assert.Contains("GameObjects 4", GUI.Shown);
            Assert.True(Umeng.Analytics.Started && Umeng.Analytics.LogEnabled);

            // StartLevel adds one open level and FinishLevel empties the list again, so a finish
            // removes the level its start added.
            GUI.Click("StartLevel");
            EngineHost.Step();
            Assert.Equal(new[] { "your level name" }, Umeng.GA.OpenLevels);
            GUI.Click("FinishLevel");
            EngineHost.Step();
            Assert.Empty(Umeng.GA.OpenLevels);

            // At 0.55 s the text is scaled to 1.5 with alpha still 1, and by 0.95 s alpha has
            // reached 0, so the tween scales first and fades afterwards.
            EngineHost.Run(0.55f);
            Assert.Equal(1.5f, text.transform.localScale.x, 2);
            Assert.Equal(1f, text.color.a);
            EngineHost.Run(0.4f);
            Assert.Equal(0f, text.color.a, 2);

            EngineHost.SetApplicationPause(true);
            Assert.True(Umeng.Analytics.Paused);
            EngineHost.SetApplicationPause(false);
            Assert.False(Umeng.Analytics.Paused);
            // Holding Escape for one frame must both request quit and leave onKillProcess as the
            // last analytics call.
            Input.SetKey(KeyCode.Escape, true);
            EngineHost.Step();
            Assert.True(Application.quitRequested);
            Assert.Equal("onKillProcess", Umeng.Analytics.Calls[Umeng.Analytics.Calls.Count - 1]);

            // The texture is loaded first so the texture dump has an entry named leak to write.
            Resources.Load<Texture2D>("Textures/leak");
            InTempDir(() =>
            {
                GUI.Click("Dump Texture");
                GUI.Click("Dump Bundle");
                GUI.Click("Dump Object");
                EngineHost.Step();
                Assert.Contains("Texture info:leak|", File.ReadAllText("sdcard/GameData/txtout.txt"));
                Assert.True(File.Exists("sdcard/GameData/bundle.txt"));
                Assert.Contains("UnityEngine.Texture2D:", File.ReadAllText("sdcard/GameData/profile.txt"));
            });
        }
        finally { Application.logMessageReceived -= onLog; }
        // Checked after the finally block has removed the handler, so the hook is gone whatever
        // happened inside the try.
        Assert.Empty(errors);
    }

    // Runs body in a working directory of its own that holds sdcard/GameData/, where the debug scripts write.
    static void InTempDir(System.Action body)
    {
        string old = Directory.GetCurrentDirectory();
        // The process id keeps parallel test processes apart, but both tests in one process share
        // this directory, which is why the save test deletes its file first.
        string dir = Path.Combine(Path.GetTempPath(), "game-debug-" + System.Environment.ProcessId);
        // CreateDirectory makes every missing folder on the path and does nothing if they already
        // exist.
        Directory.CreateDirectory(Path.Combine(dir, "sdcard/GameData"));
        // The current directory is process-wide, so every relative path the scripts use resolves
        // under the temp directory until it is restored.
        Directory.SetCurrentDirectory(dir);
        try { body(); }
        finally { Directory.SetCurrentDirectory(old); }
    }

    [Fact]
    public void GuiTextDebugSaveAppendsTheCollectedLinesOnce()
    {
        EngineHost.Reset();
        InTempDir(() =>
        {
            string file = "sdcard/GameData/outLog.txt";
            if (File.Exists(file)) File.Delete(file);
            TestGame.Add<GuiTextDebug>();
            Debug.Log("first line");
            Debug.LogWarning("second line");
            GUI.Click("Save");
            EngineHost.Step();
            string saved = File.ReadAllText(file);
            Assert.Contains("[Log]:first line", saved);
            Assert.Contains("[Warning]:second line", saved);

            // A second save must keep the first save's text as its prefix and append only the new
            // error line, not the earlier lines again.
            Debug.LogError("third line");
            GUI.Click("Save");
            EngineHost.Step();
            string again = File.ReadAllText(file);
            Assert.StartsWith(saved, again);
            Assert.Contains("[Error]:third line", again.Substring(saved.Length));
            Assert.DoesNotContain("first line", again.Substring(saved.Length));
        });
    }
}
