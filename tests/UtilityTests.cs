/*
 * Tests for the game's utilities: file and texture loading, object pooling, the key-value config,
 * colour hex strings, MiniJson and bundle text loading. Tests that read files write them first
 * with TempFile. Tests that change process-wide state, such as the log callback or the current
 * culture, restore it in finally.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The game's utilities on the engine stand-in.</summary>
public class UtilityTests
{
    static string TempFile(string name, byte[] bytes)
    {
        // The process id in the name keeps test runs in parallel processes from writing the same
        // file; a later call with the same name overwrites it.
        string path = Path.Combine(Path.GetTempPath(), "game-util-" + Environment.ProcessId + "-" + name);
        File.WriteAllBytes(path, bytes);
        return path;
    }

    [Fact]
    public void DataLoaderHandsOnAFilesTextAndOnlyLogsAFailure()
    {
        EngineHost.Reset();
        string path = TempFile("data.txt", System.Text.Encoding.UTF8.GetBytes("line one\nline two"));
        DataLoader loader = TestGame.Add<DataLoader>();
        string got = null;
        loader.LoadFile(new Uri(path).AbsoluteUri, text => got = text);
        // RunUntil returns whether the condition became true within 2 units of time, so a load
        // that never calls back fails the assert instead of hanging.
        Assert.True(EngineHost.RunUntil(() => got != null, 2f));
        Assert.Equal("line one\nline two", got);

        string error = null;
        Application.LogCallback log = (c, s, t) => { if (t == LogType.Error) error = c; };
        Application.logMessageReceived += log;
        try
        {
            got = null;
            loader.LoadFile(new Uri(path + ".missing").AbsoluteUri, text => got = text);
            EngineHost.Run(0.2f);
        }
        finally { Application.logMessageReceived -= log; }
        Assert.Null(got);
        Assert.StartsWith("www.error=", error);
    }

    [Fact]
    public void UITexLoaderShowsAPngFileAsItsImageSprite()
    {
        EngineHost.Reset();
        // A 3 x 2 red PNG.
        string path = TempFile("tex.png", Convert.FromBase64String(
            "iVBORw0KGgoAAAANSUhEUgAAAAMAAAACCAIAAAASFvFNAAAAEElEQVR4nGP4z8AAQQxwFgBB0gX7h/C5SAAAAABJRU5ErkJggg=="));
        UITexLoader loader = TestGame.Add<Image>().gameObject.AddComponent<UITexLoader>();
        loader.texname = path;
        // Setting texname and stepping once is enough to load the file and assign the sprite.
        EngineHost.Step();
        Sprite sprite = loader.GetComponent<Image>().sprite;
        Assert.Equal(3, sprite.texture.width);
        Assert.Equal(2, sprite.texture.height);
        // The sprite covers the whole texture and has its pivot at the corner, not the centre.
        Assert.Equal(new Rect(0, 0, 3, 2), sprite.rect);
        Assert.Equal(Vector2.zero, sprite.pivot);
    }

    [Fact]
    public void ObjectPoolReusesInstancesAndDropsOverflowPastItsCapacity()
    {
        EngineHost.Reset();
        GameObject prefab = new GameObject("Bullet");
        prefab.transform.localScale = new Vector3(3, 3, 3);
        GameObject holder = new GameObject("Pool");
        holder.SetActive(false);
        ObjectPool pool = holder.AddComponent<ObjectPool>();
        pool.m_ObjectPrefab = prefab;
        pool.m_MinCapacity = 2;
        // The minimum of 2 is above the maximum of 1. Two objects are created when the pool
        // activates, and recycling later keeps only what the pool allows.
        pool.m_MaxCapacity = 1;
        holder.SetActive(true);
        Assert.Equal(2, holder.transform.childCount);
        // Pooled instances get scale one, even though the prefab's scale is 3.
        Assert.Equal(Vector3.one, holder.transform.GetChild(0).localScale);

        GameObject a = pool.GetObjectFromPool(), b = pool.GetObjectFromPool(), c = pool.GetObjectFromPool();
        Assert.False(a.activeSelf || b.activeSelf || c.activeSelf);
        Assert.Equal(3, holder.transform.childCount);
        // The third get goes past the prewarmed two, so it creates an extra instance that is not
        // marked as pooled.
        Assert.False(c.GetComponent<ObjectPoolObj>().m_IsPooled);

        a.SetActive(true);
        pool.RecycleObjectToPool(a);
        pool.RecycleObjectToPool(b);
        Assert.False(a.activeSelf);
        pool.RecycleObjectToPool(c);
        // Recycling the unpooled extra destroys it. Unity's overloaded == treats a destroyed
        // object as null.
        Assert.True(c == null);
        // The next get returns b, the most recently recycled object.
        Assert.Same(b, pool.GetObjectFromPool());

        GameObject stranger = new GameObject("Stranger");
        pool.RecycleObjectToPool(stranger);
        EngineHost.Step();
        // The Step is needed because the destroy only takes effect after a frame.
        Assert.True(stranger == null);
    }

    [Fact]
    public void WELDAROConfigReadsKeysValuesListsAndDefaults()
    {
        WELDAROConfig config = Singleton<WELDAROConfig>.Instance;
        // The input mixes comments, blank lines, CRLF and LF endings, spaces around '=', a value
        // that itself contains '=', a line with no '=' and a commented-out key.
        config.Init("# comment\r\n\r\nlives = 3\nspeed=2.5\nwaves = 1,2,3\nurl = http://h/a=b\nlonely\n#off = 1");
        Assert.Equal(3, config.GetInt("lives", 0));
        Assert.Equal(2.5f, config.GetFloat("speed", 0f));
        Assert.Equal(new[] { 1, 2, 3 }, config.GetInts("waves"));
        Assert.Equal(new[] { 1f, 2f, 3f }, config.GetFloats("waves"));
        // Only the first '=' splits the key from the value, so the rest of the URL is kept.
        Assert.Equal("http://h/a=b", config.GetString("url", ""));
        Assert.False(config.HasName("lonely") || config.HasName("#off") || config.HasName("off"));
        Assert.Equal(9, config.GetInt("missing", 9));
        // A missing key gives the default for single values and null for lists.
        Assert.Null(config.GetInts("missing"));
    }

    [Fact]
    public void WELDAROConfigReadsDottedDecimalsUnderACommaCulture()
    {
        System.Globalization.CultureInfo old = System.Globalization.CultureInfo.CurrentCulture;
        // Under de-DE the decimal separator is a comma, so this checks that "2.5" is not parsed
        // with the current culture.
        System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
        try
        {
            WELDAROConfig config = Singleton<WELDAROConfig>.Instance;
            config.Init("speed = 2.5\nrates = 0.5,1.25");
            Assert.Equal(2.5f, config.GetFloat("speed", 0f));
            Assert.Equal(new[] { 0.5f, 1.25f }, config.GetFloats("rates"));
        }
        finally { System.Globalization.CultureInfo.CurrentCulture = old; }
    }

    [Fact]
    public void ToHexColorGivesTwoDigitsPerChannel()
    {
        // 0.5 x 255 = 127.5 comes out as 80 hex (128), and the hex digits are lower case.
        Assert.Equal("#ff8000", Utils.ToHexColor(new Color(1f, 0.5f, 0f)));
        // The round trip keeps the leading zero in 0a.
        Assert.Equal("#0a80ff", Utils.ToHexColor(Utils.ToRGBColor("0a80ff")));
    }

    [Fact]
    public void MiniJsonRoundTripsTablesListsAndDictionaries()
    {
        // The name includes a non-ASCII letter and escaped quotes, so the round trip checks string
        // escaping.
        Hashtable data = new Hashtable { { "userId", 12 }, { "name", "Zoë \"Z\"" }, { "ranks", new ArrayList { 1, 2 } } };
        string json = new Hashtable { { "err", 0 }, { "data", data } }.toJson();
        Hashtable back = json.hashtableFromJson();
        // Numbers are compared through ToString, so the test does not depend on the numeric type
        // the parser returns.
        Assert.Equal(0, int.Parse(back["err"].ToString()));
        Hashtable d = (Hashtable)back["data"];
        Assert.Equal(12, int.Parse(d["userId"].ToString()));
        Assert.Equal("Zoë \"Z\"", d["name"]);
        Assert.Equal(2, int.Parse(((ArrayList)d["ranks"])[1].ToString()));

        string pairs = new Dictionary<string, string> { { "op", "5" } }.toJson();
        Assert.Equal("5", pairs.hashtableFromJson()["op"]);
        Assert.Equal(3, "[1,\"a\",{}]".arrayListFromJson().Count);
        // Text that is not JSON gives null, not an exception.
        Assert.Null("not json".hashtableFromJson());
    }

    [Fact]
    public void BundleResourcesReadsResourcesOrTheDownload()
    {
        EngineHost.Reset();
        BundleResources bundle = Singleton<BundleResources>.Instance;
        // ClearData first, so that a download left by another test does not feed the read.
        bundle.ClearData();
        string table = bundle.LoadText("Datas/Item");
        Assert.StartsWith("[", table.TrimStart());
        Assert.Equal(table, bundle.LoadABText("Datas/Item"));

        string path = TempFile("bundle.txt", System.Text.Encoding.UTF8.GetBytes("downloaded"));
        // Once m_www is set, LoadText returns the downloaded text, whatever path is requested.
        bundle.m_www = new WWW(new Uri(path).AbsoluteUri);
        Assert.Equal("downloaded", bundle.LoadText("Datas/Item"));
        bundle.ClearData();
        // ClearData drops the download, so reads go back to the resource table.
        Assert.Null(bundle.m_www);
        Assert.Equal(table, bundle.LoadText("Datas/Item"));
    }
}
