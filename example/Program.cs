// The start of the game outside the engine: the host loads scene 0 and plays on as a player would
// (name, the offline reward, the fighting map, enter battle, swipes on the board), advancing frames
// until the wave is won or lost. It prints each step and each popup (boss summary, lose tips, offline
// reward, dialogs). A second run goes on from the saved profile.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public static class HostProgram
{
    /// <summary>
    /// Counts Error and Exception log messages. It is printed in the final line.
    /// </summary>
    static int s_Errors;
    /// <summary>
    /// Set by the PassWave, PassBossWave and EffectComplete handlers. Once either flag is set,
    /// monster spawn and kill lines stop printing.
    /// </summary>
    static bool s_Won, s_Lost;
    /// <summary>
    /// s_Seen holds monster instance ids and s_Shown holds guide and popup ids, so each is
    /// reported, and auto-tapped, only once.
    /// </summary>
    static readonly HashSet<int> s_Seen = new HashSet<int>(), s_Shown = new HashSet<int>();

    static int Main()
    {
        // Hooked before anything is built, so errors from prefab building and scene startup are
        // counted too.
        Application.logMessageReceived += (msg, stack, type) =>
        {
            if (type == LogType.Exception || type == LogType.Error) s_Errors++;
        };
        Console.WriteLine("profile: " + Application.persistentDataPath);
        HostScenes.RegisterPrefabs();
        // Each scene load now calls HostScenes.Build. This comes after RegisterPrefabs because the
        // builders read its prefab fields.
        EngineHost.BuildScene = scene => { Console.WriteLine("[scene] " + scene + " loaded"); HostScenes.Build(scene); };
        SceneManager.LoadScene(0);

        // Logo -> loading (tables and profile) -> map.
        Wait(() => EngineHost.LastLoadedScene == 2, 10, "the map scene");
        Console.WriteLine("[data] tables loaded (" + DataManager.MapDB.GetDataCount() + " maps, " + DataManager.WaveDB.GetDataCount()
            + " waves); profile: last passed wave " + Singleton<PlayerManager>.Instance.LastPassWaveID
            + ", gold " + Singleton<PlayerManager>.Instance.Gold);
        Subscribe();
        Run(1f);

        // First start: the name prompt (guide 4), then the story guide.
        var input = UnityEngine.Object.FindObjectOfType<InputNameController>();
        // When no name prompt is found, as on a run after a saved profile, the name step is
        // skipped.
        if (input != null)
        {
            input.m_Input.text = "Host";
            Console.WriteLine("[input] name \"Host\"");
            Click(input.transform.Find("OkBtn").gameObject);
        }
        Run(1f);
        Wait(() => UnityEngine.Object.FindObjectOfType<GuideStoryController>() == null, 30, "the story to end");

        // The map that MapController marks fighting: through the click guide when it shows, else its own button.
        Wait(() => GameObject.Find("Map1") != null, 5, "map 1 to show");
        Run(0.5f);
        Wait(() =>
        {
            var auto = UnityEngine.Object.FindObjectOfType<AutoFightController>();
            // Taps the panel only while it plays "lingjiang2". The wait ends when both this panel
            // and any dialog are gone; Report clicks the dialogs.
            if (auto != null && auto.m_Anim.AnimationName == "lingjiang2") { Console.WriteLine("[input] tap the offline reward"); Click(auto.gameObject); }
            return auto == null && UnityEngine.Object.FindObjectOfType<MessageBoxController>() == null;
        }, 5, "the offline reward to be collected");
        string fighting = DataManager.GetDocText(137);
        // Picks the map whose wave name ends with the fighting text from document entry 137.
        MapController map = Array.Find(UnityEngine.Object.FindObjectsOfType<MapController>(), m => m.m_WaveName.text.EndsWith(fighting));
        ClickGuideOr(map.name);
        Wait(() => UnityEngine.Object.FindObjectOfType<EnterBattleController>() != null, 2, "the battle panel");
        Console.WriteLine("[map] battle panel: " + UnityEngine.Object.FindObjectOfType<EnterBattleController>().m_BattleName.text);
        Run(0.5f);
        ClickGuideOr("EnterBtn");
        Wait(() => EngineHost.LastLoadedScene == 1, 5, "the battle scene");

        // The battle: swipe as the guides ask (down, left), then a couple more.
        EngineHost.Step();
        Console.WriteLine("[battle] wave " + GameObject.Find("BulletWindow").GetComponent<BattleController>().m_WaveCount.text
            + " begins; gold " + Singleton<PlayerManager>.Instance.Gold);
        Run(0.5f);
        // Swipes down, left, right and up by 200 px each, with 0.6 s of frames after each one.
        foreach (var dir in new[] { new Vector2(0, -200), new Vector2(-200, 0), new Vector2(200, 0), new Vector2(0, 200) })
        {
            Swipe(dir);
            Run(0.6f);
        }
        Wait(() => s_Won || s_Lost, 120, "the wave to end");
        Run(3f);   // the dropped gold flies home
        Console.WriteLine("[end] " + (s_Won ? "won" : "lost") + "; last passed wave " + Singleton<PlayerManager>.Instance.LastPassWaveID
            + ", gold " + Singleton<PlayerManager>.Instance.Gold + ", errors logged " + s_Errors);
        // Saves the profile, so a second run continues from it.
        PlayerPrefs.Save();
        return 0;
    }

    static void Subscribe()
    {
        var d = Singleton<DelegetManager>.Instance;
        d.GridSequenceData += (index, number, merged, lockType, lockNumber, lockTime) =>
        {
            if (merged) Console.WriteLine("[board] merge -> " + number + " at cell " + index);
        };
        d.MonsterDead += mc => { if (!s_Won && !s_Lost) Console.WriteLine("[battle] monster #" + mc.MonsterIndex + " killed at x=" + (int)mc.transform.localPosition.x); };
        d.PassWave += () => { s_Won = true; Console.WriteLine("[battle] wave won; last passed wave " + Singleton<PlayerManager>.Instance.LastPassWaveID); };
        d.PassBossWave += () => { s_Won = true; Console.WriteLine("[battle] boss wave won"); };
        // A loss is recognized only by the completed effect named "bossBegin3".
        d.EffectComplete += name => { if (name == "bossBegin3") { s_Lost = true; Console.WriteLine("[battle] wave lost"); } };
        d.GoldUpdate += () => Console.WriteLine("[gold] " + Singleton<PlayerManager>.Instance.Gold);
    }

    /// <summary>Runs frames until done; reports monsters as they spawn.</summary>
    static void Wait(Func<bool> done, float seconds, string what)
    {
        // Report runs every frame before the condition is checked. A false result from RunUntil
        // means the time ran out.
        bool ok = EngineHost.RunUntil(() => { Report(); return done(); }, seconds);
        if (!ok) { Console.WriteLine("[host] gave up waiting for " + what); Environment.Exit(1); }
    }

    /// <summary>
    /// The condition is never true, so this always runs the full time while still reporting.
    /// </summary>
    static void Run(float seconds) { EngineHost.RunUntil(() => { Report(); return false; }, seconds); }

    /// <summary>Each frame: monsters that appeared, guide screens that opened.</summary>
    static void Report()
    {
        // GameObject.Find sees only active objects, so this finds nothing outside the battle
        // scene.
        var field = GameObject.Find("BulletWindow");
        if (field != null)
            foreach (var mc in field.GetComponent<BattleController>().GetMonsterList())
                if (!s_Won && !s_Lost && s_Seen.Add(mc.GetInstanceID()))
                    Console.WriteLine("[battle] monster #" + mc.MonsterIndex + " spawned on " + mc.PathType + " at x=" + (int)mc.transform.localPosition.x);
        foreach (var t in new[] { typeof(InputNameController), typeof(GuideStoryController), typeof(GuideClickController), typeof(GuideTouchController), typeof(GuideAvatarController), typeof(GuideImageController), typeof(GuideBlankController) })
            foreach (var o in UnityEngine.Object.FindObjectsOfType(t))
                if (s_Shown.Add(o.GetInstanceID()))
                {
                    Console.WriteLine("[guide] " + t.Name + " shows");
                    if (o is GuideImageController image) { Console.WriteLine("[input] tap the guide"); Click(image.m_Block); }
                }
        foreach (var t in new[] { typeof(SummaryUIController), typeof(LoseTipsController), typeof(AutoFightController), typeof(MessageBoxController) })
            foreach (var o in UnityEngine.Object.FindObjectsOfType(t))
                if (s_Shown.Add(o.GetInstanceID()))
                {
                    Console.WriteLine("[popup] " + t.Name + " opens");
                    if (o is MessageBoxController box)
                    {
                        Console.WriteLine("[popup] " + box.m_Content.text);
                        // Chooses the center button when it is active, and otherwise the right
                        // one.
                        Click(box.m_CenterBtn.gameObject.activeSelf ? box.m_CenterBtn.gameObject : box.m_RightBtn.gameObject);
                    }
                }
    }

    static void Click(GameObject target)
    {
        // Sends a pointer click to the target's click handlers, such as ClickBinding, and then
        // advances one frame so the effects apply.
        ExecuteEvents.Execute(target, new PointerEventData(null), ExecuteEvents.pointerClickHandler);
        EngineHost.Step();
    }

    /// <summary>A guide's click area stands over the target while it shows; the player taps it.</summary>
    static void ClickGuideOr(string name)
    {
        var guide = UnityEngine.Object.FindObjectOfType<GuideClickController>();
        Console.WriteLine("[input] tap " + name + (guide != null ? " (through the guide)" : ""));
        Click(guide != null ? guide.m_ClickArea : GameObject.Find(name));
    }

    static void Swipe(Vector2 delta)
    {
        var board = GameObject.Find("Board");
        var from = new Vector2(320, 300);
        // The larger axis decides the label. For example, (0, -200) prints "down".
        Console.WriteLine("[input] swipe " + (Math.Abs(delta.x) > Math.Abs(delta.y) ? (delta.x > 0 ? "right" : "left") : (delta.y > 0 ? "up" : "down")));
        // Pointer down at (320, 300) and up at from + delta, which is (320, 100) for a downward
        // swipe, with one frame after each event.
        ExecuteEvents.Execute(board, new PointerEventData(null) { position = from }, ExecuteEvents.pointerDownHandler);
        EngineHost.Step();
        ExecuteEvents.Execute(board, new PointerEventData(null) { position = from + delta }, ExecuteEvents.pointerUpHandler);
        EngineHost.Step();
    }
}
