/*
 * Tests the GData table reader on inline JSON, the language-dependent doc text and the
 * LocalizationContent component, the loading flow from LoadingController into scene 2, and that
 * IDs the code names are in the loaded tables. The JSON form is an array whose first element lists
 * the field names and whose later objects are one row each. The last test reads the game's source
 * files next to the tests and looks up each literal doc ID they pass to GetDocText.
 */
using System.IO;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class DataTests
{
    /// <summary>
    /// The header row names three fields and is followed by the rows with IDs 7 and 9.
    /// </summary>
    const string Table = "[[\"ID\",\"Name\",\"Count\"],"
        + "{\"ID\":7,\"Name\":\"seven\",\"Count\":70},"
        + "{\"ID\":9,\"Name\":\"nine\",\"Count\":90}]";

    /// <summary>
    /// One content column per language, picked by PlayerManager.Language.
    /// </summary>
    const string Doc = "[[\"ID\",\"Content_zh\",\"Content_en\"],"
        + "{\"ID\":1,\"Content_zh\":\"zh-one\",\"Content_en\":\"en-one\"}]";

    [Fact]
    public void TableLookupsByIdRowAndField()
    {
        GData data = new GData();
        data.AnalyzeJson2(Table);

        // The header row is not counted, so the two data rows give 2.
        Assert.Equal(2, data.GetDataCount());
        Assert.Equal("nine", data.GetDataByNameByID<string>(9, "Name"));
        Assert.Equal(70, data.GetDataByNameByRow<int>(0, "Count"));
        Assert.Equal(90, data.GetDataByFieldByID<int>(9, data.GetFieldByName("Count")));
        Assert.True(data.HasIndexID(7));
        // An unknown id falls back to the first row.
        Assert.False(data.HasIndexID(8));
        // ID 8 has no row, so the lookup returns the first row's "seven" rather than failing; a
        // row index past the end gives null instead.
        Assert.Equal("seven", data.GetDataByNameByID<string>(8, "Name"));
        Assert.Null(data.GetDataLineByRow(5));
    }

    [Fact]
    public void DocTextFollowsLanguage()
    {
        TestGame.Reset();
        Singleton<DataManager>.Instance.InitDoc(Doc);

        Singleton<PlayerManager>.Instance.Language = 1;
        Assert.Equal("zh-one", DataManager.GetDocText(1));
        Singleton<PlayerManager>.Instance.Language = 2;
        Assert.Equal("en-one", DataManager.GetDocText(1));
    }

    [Fact]
    public void LocalizationContentShowsItsDocAndFollowsAChange()
    {
        TestGame.Reset();
        Singleton<PlayerManager>.Instance.Language = 2;
        UnityEngine.UI.Text text = TestGame.Add<UnityEngine.UI.Text>();
        LocalizationContent content = text.gameObject.AddComponent<LocalizationContent>();
        content.DocID = 1;
        // Each Step lets the component write the text for its current DocID, so the change to 4
        // shows only after the next Step.
        UnityEngine.EngineHost.Step();
        Assert.Equal(DataManager.GetDocText(1), text.text);

        content.DocID = 4;
        UnityEngine.EngineHost.Step();
        Assert.Equal(DataManager.GetDocText(4), text.text);
        Assert.NotEqual(DataManager.GetDocText(1), text.text);
    }

    [Fact]
    public void LoadingReadsEveryTableThenTheProfileAndEntersTheMap()
    {
        EngineHost.Reset();
        // Deleting every PlayerPrefs key makes the loading flow build a fresh profile, whose
        // defaults are checked below.
        PlayerPrefs.DeleteAll();
        Singleton<GlobalVariableManager>.Instance.m_ResetGame = false;
        int tables = 0;
        // LoadingDataComplete fires once per table read, so the count of 24 checks that every
        // table was read.
        Singleton<DelegetManager>.Instance.LoadingDataComplete += () => tables++;

        LoadingController loading = TestGame.Add<LoadingController>();
        // The component is added on its own here, so it is given the progress slider it writes to.
        loading.m_LoadingPrograss = loading.gameObject.AddComponent<UnityEngine.UI.Slider>();
        EngineHost.RunUntil(() => EngineHost.LastLoadedScene == 2, 5);

        Assert.Equal(24, tables);
        Assert.Equal(2, EngineHost.LastLoadedScene);
        Assert.Equal(10006, Singleton<PlayerManager>.Instance.GetGunBySlotIndex(1).ID);
        Assert.Equal((int)Languages.LT_CN, Singleton<PlayerManager>.Instance.Language);
        Assert.NotEqual(string.Empty, DataManager.GetDocText(1));
    }

    static string SourceFolder([CallerFilePath] string path = "")
    {
        // CallerFilePath fills in this file's path at compile time, so the src folder is found
        // beside the tests folder wherever the tests run.
        return Path.Combine(Path.GetDirectoryName(path), "..", "src");
    }

    [Fact]
    public void EveryIdTheCodeNamesIsInItsTable()
    {
        TestGame.Reset();
        foreach (string file in Directory.GetFiles(SourceFolder(), "*.cs"))
        {
            // Only literal integers passed straight to GetDocText are matched; an ID passed
            // through a variable or constant is not checked.
            foreach (Match m in Regex.Matches(File.ReadAllText(file), @"GetDocText\s*\(\s*(\d+)\s*\)"))
            {
                Assert.True(DataManager.DocDB.HasIndexID(int.Parse(m.Groups[1].Value)), Path.GetFileName(file) + ": doc " + m.Groups[1].Value);
            }
        }
        for (int id = 200001; id <= 200012; id++) Assert.True(DataManager.DocDB.HasIndexID(id), "doc " + id);

        Assert.True(DataManager.ItemDB.HasIndexID(40001));
        foreach (int gun in new[] { 10006, 11006 })
        {
            Assert.True(DataManager.ItemDB.HasIndexID(gun));
            Assert.True(DataManager.GunPipeDB.HasIndexID(gun));
        }
        Assert.True(DataManager.ShopDB.HasIndexID(18));
        Assert.True(DataManager.BufferDB.HasIndexID(10011));
        Assert.True(DataManager.MonsterDB.HasIndexID(100121));
        Assert.True(DataManager.MarketDB.HasIndexID(1));
        for (int gift = 1; gift <= 3; gift++) Assert.True(DataManager.GiftDB.HasIndexID(gift));
        foreach (int wave in new[] { 100101, 100105, 100110, 100201, 100210, 100310 })
        {
            Assert.True(DataManager.WaveDB.HasIndexID(wave), "wave " + wave);
        }
        Assert.Equal((int)GuideTypes.GT_MapCameraMove, DataManager.GuideDB.GetDataByNameByID<int>(4, "GuideType"));
        for (int map = 1; map <= 3; map++)
        {
            int wave = DataManager.MapDB.GetDataByNameByID<int>(map, "StartWaveID");
            // Each map's chain of waves is followed through NextWaveID for ten steps, and every
            // wave along it must exist.
            for (int i = 0; i < 10; i++)
            {
                Assert.True(DataManager.WaveDB.HasIndexID(wave), "wave " + wave);
                wave = DataManager.WaveDB.GetDataByNameByID<int>(wave, "NextWaveID");
            }
        }
    }
}
