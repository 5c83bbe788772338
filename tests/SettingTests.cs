/*
 * Tests for the settings screen and name entry. The constructor resets the game, makes host errors
 * rethrow, registers dialogs and clears m_ResetGame. Its build hook builds only scene 3, the
 * loading scene, whose run then records a load of scene 2 that the tests wait for. LastLoadedScene
 * stays −1 while nothing has loaded. OpenSettings and OpenNameEntry build their screens from bare
 * UI objects.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Settings and name entry.</summary>
public class SettingTests : IDisposable
{
    public SettingTests()
    {
        TestGame.Reset();
        EngineHost.s_Rethrow = true;
        HostScenes.RegisterDialogs();
        // Cleared so only the language switch or a confirmed restart sets up a reset.
        Singleton<GlobalVariableManager>.Instance.m_ResetGame = false;
        // Scene 3 is the loading scene, as the start builds it.
        EngineHost.BuildScene = index => { if (index == 3) HostScenes.Build(3); };
    }

    public void Dispose() { EngineHost.s_Rethrow = false; EngineHost.BuildScene = null; }

    static MessageBoxController Box() { return UnityEngine.Object.FindObjectOfType<MessageBoxController>(); }

    /// <summary>
    /// Stepping once after activation runs Start, which shows the saved volumes.
    /// </summary>
    static SettingOptionController OpenSettings()
    {
        GameObject go = MetaUi.Root("SettingUI");
        SettingOptionController ui = go.AddComponent<SettingOptionController>();
        ui.m_MusicBar = MetaUi.Add<RectTransform>(go);
        ui.m_SoundBar = MetaUi.Add<RectTransform>(go);
        ui.m_MusicText = MetaUi.Add<Text>(go);
        ui.m_SoundText = MetaUi.Add<Text>(go);
        go.SetActive(true);
        EngineHost.Step();
        return ui;
    }

    [Fact]
    public void MusicAndSoundTogglesSetTheVolumesAndAreSaved()
    {
        PlayerManager player = Singleton<PlayerManager>.Instance;
        // Music plays on the AudioManager's first AudioSource and the click sound on its second,
        // which is why index 1 is taken below.
        AudioSource music = AudioManager.Instance.PlayMusic(Resources.Load<AudioClip>("Music/MapMusic"));
        AudioManager.Instance.PlaySound(Resources.Load<AudioClip>("Music/SoundEffect/Click"));
        AudioSource sound = AudioManager.Instance.GetComponents<AudioSource>()[1];
        SettingOptionController ui = OpenSettings();
        Assert.Equal(DataManager.GetDocText(125), ui.m_MusicText.text);

        // Each toggle flips its channel, here from on to off, and moves its bar to −25.
        ui.OnMusicValueChange();
        ui.OnSoundValueChange();
        Assert.Equal(0f, music.volume);
        Assert.Equal(0f, sound.volume);
        Assert.Equal(new Vector2(-25, 0), ui.m_MusicBar.anchoredPosition);
        Assert.Equal(DataManager.GetDocText(30), ui.m_SoundText.text);

        // Init rereads the saved volumes, proving the toggles were stored.
        player.Init();
        Assert.Equal(0f, player.MusicVolume);
        Assert.Equal(0f, player.SoundVolume);
        // A screen opened later shows the saved state, and a second click turns music back on.
        ui = OpenSettings();
        Assert.Equal(DataManager.GetDocText(30), ui.m_MusicText.text);
        ui.OnMusicValueChange();
        Assert.Equal(1f, music.volume);
        // The default of −1 shows whether a value was saved at all.
        Assert.Equal(1f, PlayerPrefs.GetFloat("MusicVolume", -1f));
    }

    [Fact]
    public void LanguageSwitchReloadsThroughTheLoadingSceneWithTheReset()
    {
        PlayerManager player = Singleton<PlayerManager>.Instance;
        player.Language = 1;
        player.PassMaxWaveID = 100203;
        SettingOptionController ui = OpenSettings();

        // With Language 1, ChangeChinese only shows doc 172 and loads nothing.
        ui.ChangeChinese();
        Assert.Equal(DataManager.GetDocText(172), Box().m_Content.text);
        Assert.Equal(-1, EngineHost.LastLoadedScene);

        ui.ChangeEnglish();
        // ChangeEnglish starts the loading scene at once. The loading scene then reaches scene 2
        // with Language 2, reloaded texts and progress reset.
        Assert.Equal(3, EngineHost.LastLoadedScene);
        Assert.True(EngineHost.RunUntil(() => EngineHost.LastLoadedScene == 2, 5f));
        Assert.Equal(2, player.Language);
        Assert.Equal("Tips", DataManager.GetDocText(1));
        // The reset path restarts progress.
        Assert.Equal(0, player.PassMaxWaveID);
    }

    [Fact]
    public void RestartIsOfferedAfterWave100201AndRunsOnlyWhenConfirmed()
    {
        PlayerManager player = Singleton<PlayerManager>.Instance;
        player.PassMaxWaveID = 100110;
        SettingOptionController ui = OpenSettings();

        // Below wave 100201 only the doc-170 tip is shown, and its centre button just closes it.
        ui.RestartPlayerData();
        Assert.Equal(DataManager.GetDocText(170), Box().m_Content.text);
        Box().m_CenterBtn.onClick.Invoke();
        EngineHost.Step();

        player.PassMaxWaveID = 100201;
        ui.RestartPlayerData();
        Assert.Equal(DataManager.GetDocText(171), Box().m_Content.text);
        // The left button cancels: the box closes and no scene loads.
        Box().m_LeftBtn.onClick.Invoke();
        EngineHost.Step();
        Assert.Null(Box());
        Assert.Equal(-1, EngineHost.LastLoadedScene);

        ui.RestartPlayerData();
        // The right button confirms, reloading through scene 3 to scene 2 with progress cleared
        // and the guide finished.
        Box().m_RightBtn.onClick.Invoke();
        Assert.Equal(3, EngineHost.LastLoadedScene);
        Assert.True(EngineHost.RunUntil(() => EngineHost.LastLoadedScene == 2, 5f));
        Assert.Equal(0, player.PassMaxWaveID);
        Assert.True(player.IsFinishGuide());
    }

    [Fact]
    public void ClearDataEmptiesTheSavedProfile()
    {
        PlayerManager player = Singleton<PlayerManager>.Instance;
        player.UserName = "Hero";
        player.PassMaxWaveID = 100203;

        // ClearPlayerData's effect is read back through Init: empty name and zero progress.
        OpenSettings().ClearPlayerData();
        player.Init();

        Assert.Equal(string.Empty, player.UserName);
        Assert.Equal(0, player.PassMaxWaveID);
    }

    static InputNameController OpenNameEntry(string name)
    {
        GameObject go = MetaUi.Root("InputNameUI");
        InputNameController ui = go.AddComponent<InputNameController>();
        ui.m_Tips = MetaUi.Add<Text>(go);
        ui.m_Holder = MetaUi.Add<Text>(go);
        ui.m_Input = MetaUi.Add<InputField>(go);
        go.SetActive(true);
        // Text is set after activation, so the controller's Start has already shown its
        // placeholder.
        ui.m_Input.text = name;
        return ui;
    }

    [Fact]
    public void NameOfEightCharactersIsSavedAndPassesGuide4()
    {
        bool mapShown = false;
        // Removed after the press, so the singleton's event does not keep this test's handler.
        DelegetManager.OnShowMapTopDown shown = () => mapShown = true;
        Singleton<DelegetManager>.Instance.ShowMapTopDown += shown;
        InputNameController ui = OpenNameEntry("ABCDEFGH");

        ui.PressBtn();
        EngineHost.Step();
        Singleton<DelegetManager>.Instance.ShowMapTopDown -= shown;

        PlayerManager player = Singleton<PlayerManager>.Instance;
        player.Init();
        Assert.Equal("ABCDEFGH", player.UserName);
        Assert.True(player.IsPassGuideID(4));
        Assert.True(mapShown);
        // The entry screen was destroyed, and Unity's == reports it as null.
        Assert.True(ui == null);
    }

    [Fact]
    public void EmptyOrLongerNameShowsDoc54Or53AndSavesNothing()
    {
        InputNameController ui = OpenNameEntry(string.Empty);
        // An empty name shows doc 54 in the placeholder and in the tip.
        Assert.Equal(DataManager.GetDocText(54), ui.m_Holder.text);
        ui.PressBtn();
        Assert.Equal(DataManager.GetDocText(54), ui.m_Tips.text);

        // Nine characters is one over the limit, so the name gets the doc-53 tip.
        ui.m_Input.text = "ABCDEFGHI";
        ui.PressBtn();
        EngineHost.Step();

        Assert.Equal(DataManager.GetDocText(53), ui.m_Tips.text);
        // The screen stays open, and neither the name nor guide step 4 is saved.
        Assert.True(ui != null);
        Assert.Equal(string.Empty, Singleton<PlayerManager>.Instance.UserName);
        Assert.False(Singleton<PlayerManager>.Instance.IsPassGuideID(4));
    }
}
