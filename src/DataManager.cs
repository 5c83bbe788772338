/*
 * Holds each game data table as a GData object in one singleton and hands them out through static
 * accessors. A table is filled in one of three ways: by Init, which reads every table file through
 * BundleResources and parses them on parallel threads; by the matching Init method that takes text
 * the caller already has; or, for the Doc table only, by the parameterless InitDoc. Each fill
 * replaces the field with a new GData rather than changing the old one. Callers read tables
 * through the static properties, which go through DataManager.Instance on each call. GetDocText
 * picks a language column from the Doc table.
 */
using UnityEngine;

/// <summary>
/// The single instance is reached through Instance from the Singleton base, and every static
/// accessor below goes through it, so all tables live on that one object.
/// </summary>
public class DataManager : Singleton<DataManager>
{
    /// <summary>
    /// Each field holds one parsed table and stays null until an Init path assigns it; nothing in
    /// this class sets one back to null.
    /// </summary>
    private GData m_Map;
    private GData m_Monster;
    private GData m_Wave;
    private GData m_DevilDrop;
    private GData m_GunLevel;
    private GData m_GunPipe;
    private GData m_Energy;
    private GData m_Buffer;
    private GData m_Skill;
    private GData m_DropGroup;
    private GData m_Actor;
    private GData m_MonsterSkill;
    private GData m_Building;
    private GData m_Achievement;
    private GData m_Item;
    private GData m_Shop;
    private GData m_ManualSkill;
    private GData m_Market;
    private GData m_TrainStone;
    private GData m_TrainRate;
    private GData m_DailyTask;
    private GData m_Gift;
    private GData m_Guide;
    private GData m_Doc;

    /// <summary>
    /// Does no loading, so a fresh instance has every table null until Init or the per-table
    /// methods run.
    /// </summary>
    public DataManager()
    {

    }

    /// <summary>
    /// Fills only the Doc table, through LoadData, which passes "Datas/Doc" to LoadABText and
    /// parses with AnalyzeJson. The string overload below uses AnalyzeJson2 instead.
    /// </summary>
    public void InitDoc()
    {
        m_Doc = LoadData("Datas/Doc");
    }

    /// <summary>
    /// Each method that takes content parses that text on the calling thread with AnalyzeJson2. It
    /// leaves the other tables untouched, so these methods can be mixed with Init to refresh a
    /// single table.
    /// </summary>
    public void InitMap(string content)
    {
        // A new object is created before parsing, so a reference taken earlier from MapDB still
        // points at the old table after this call.
        m_Map = new GData();
        m_Map.AnalyzeJson2(content);
    }

    public void InitMonster(string content)
    {
        m_Monster = new GData();
        m_Monster.AnalyzeJson2(content);
    }

    public void InitWave(string content)
    {
        m_Wave = new GData();
        m_Wave.AnalyzeJson2(content);
    }

    public void InitDevilDrop(string content)
    {
        m_DevilDrop = new GData();
        m_DevilDrop.AnalyzeJson2(content);
    }

    public void InitGunLevel(string content)
    {
        m_GunLevel = new GData();
        m_GunLevel.AnalyzeJson2(content);
    }

    public void InitGunPipe(string content)
    {
        m_GunPipe = new GData();
        m_GunPipe.AnalyzeJson2(content);
    }

    public void InitEnergy(string content)
    {
        m_Energy = new GData();
        m_Energy.AnalyzeJson2(content);
    }

    public void InitBuffer(string content)
    {
        m_Buffer = new GData();
        m_Buffer.AnalyzeJson2(content);
    }

    public void InitSkill(string content)
    {
        m_Skill = new GData();
        m_Skill.AnalyzeJson2(content);
    }

    public void InitDropGroup(string content)
    {
        m_DropGroup = new GData();
        m_DropGroup.AnalyzeJson2(content);
    }

    public void InitActor(string content)
    {
        m_Actor = new GData();
        m_Actor.AnalyzeJson2(content);
    }

    public void InitMonsterSkill(string content)
    {
        m_MonsterSkill = new GData();
        m_MonsterSkill.AnalyzeJson2(content);
    }

    public void InitBuilding(string content)
    {
        m_Building = new GData();
        m_Building.AnalyzeJson2(content);
    }

    public void InitAchievement(string content)
    {
        m_Achievement = new GData();
        m_Achievement.AnalyzeJson2(content);
    }

    public void InitItem(string content)
    {
        m_Item = new GData();
        m_Item.AnalyzeJson2(content);
    }

    public void InitShop(string content)
    {
        m_Shop = new GData();
        m_Shop.AnalyzeJson2(content);
    }

    public void InitManualSkill(string content)
    {
        m_ManualSkill = new GData();
        m_ManualSkill.AnalyzeJson2(content);
    }

    public void InitMarket(string content)
    {
        m_Market = new GData();
        m_Market.AnalyzeJson2(content);
    }

    public void InitTrainStone(string content)
    {
        m_TrainStone = new GData();
        m_TrainStone.AnalyzeJson2(content);
    }
    public void InitTrainRate(string content)
    {
        m_TrainRate = new GData();
        m_TrainRate.AnalyzeJson2(content);
    }
    public void InitDailyTask(string content)
    {
        m_DailyTask = new GData();
        m_DailyTask.AnalyzeJson2(content);
    }
    public void InitGift(string content)
    {
        m_Gift = new GData();
        m_Gift.AnalyzeJson2(content);
    }
    public void InitGuide(string content)
    {
        m_Guide = new GData();
        m_Guide.AnalyzeJson2(content);
    }
    /// <summary>
    /// Overload of the parameterless InitDoc that fills the same field, but takes its text from the
    /// caller and parses it with AnalyzeJson2.
    /// </summary>
    public void InitDoc(string content)
    {
        m_Doc = new GData();
        m_Doc.AnalyzeJson2(content);
    }


    /// <summary>
    /// Replaces every table with a fresh GData and parses each on its own thread, returning once
    /// every table is filled. Calling it again swaps in new objects, so a caller holding an old
    /// table keeps the old one.
    /// </summary>
    public void Init()
    {
        // The field is assigned before its thread starts, so MapDB already returns this object
        // while its parse may still be running, and this holds until Init returns. Other threads
        // should not read tables before Init has returned.
        m_Map = new GData();
        // Each table is parsed on its own thread; the threads are joined at the end, so Init
        // returns only when every table is ready.
        System.Threading.Thread mapThread = new System.Threading.Thread(m_Map.AnalyzeJson);
        // LoadABText runs here on the calling thread before Start, so the files are read one after
        // another and only the AnalyzeJson parsing runs in parallel. The text reaches AnalyzeJson
        // as Start's object argument.
        mapThread.Start(BundleResources.Instance.LoadABText("Assets/Resources/Datas/Map.txt"));

        m_Monster = new GData();
        System.Threading.Thread monsterThread = new System.Threading.Thread(m_Monster.AnalyzeJson);
        monsterThread.Start(BundleResources.Instance.LoadABText("Assets/Resources/Datas/Monster.txt"));

        m_Wave = new GData();
        System.Threading.Thread waveThread = new System.Threading.Thread(m_Wave.AnalyzeJson);
        waveThread.Start(BundleResources.Instance.LoadABText("Assets/Resources/Datas/Wave.txt"));

        m_DevilDrop = new GData();
        System.Threading.Thread devilDropThread = new System.Threading.Thread(m_DevilDrop.AnalyzeJson);
        devilDropThread.Start(BundleResources.Instance.LoadABText("Assets/Resources/Datas/DevilDrop.txt"));

        m_GunLevel = new GData();
        System.Threading.Thread gunLevelThread = new System.Threading.Thread(m_GunLevel.AnalyzeJson);
        gunLevelThread.Start(BundleResources.Instance.LoadABText("Assets/Resources/Datas/GunLevel.txt"));

        m_GunPipe = new GData();
        System.Threading.Thread gunPipeThread = new System.Threading.Thread(m_GunPipe.AnalyzeJson);
        gunPipeThread.Start(BundleResources.Instance.LoadABText("Assets/Resources/Datas/GunPipe.txt"));

        m_Energy = new GData();
        System.Threading.Thread energyThread = new System.Threading.Thread(m_Energy.AnalyzeJson);
        energyThread.Start(BundleResources.Instance.LoadABText("Assets/Resources/Datas/Energy.txt"));

        m_Buffer = new GData();
        System.Threading.Thread bufferThread = new System.Threading.Thread(m_Buffer.AnalyzeJson);
        // The buffer table is read from Buff.txt, so here the file name and the field name differ.
        bufferThread.Start(BundleResources.Instance.LoadABText("Assets/Resources/Datas/Buff.txt"));

        m_Skill = new GData();
        System.Threading.Thread skillThread = new System.Threading.Thread(m_Skill.AnalyzeJson);
        skillThread.Start(BundleResources.Instance.LoadABText("Assets/Resources/Datas/Skill.txt"));

        m_DropGroup = new GData();
        System.Threading.Thread dropGroupThread = new System.Threading.Thread(m_DropGroup.AnalyzeJson);
        dropGroupThread.Start(BundleResources.Instance.LoadABText("Assets/Resources/Datas/DropGroup.txt"));

        m_Actor = new GData();
        System.Threading.Thread actorThread = new System.Threading.Thread(m_Actor.AnalyzeJson);
        actorThread.Start(BundleResources.Instance.LoadABText("Assets/Resources/Datas/Actor.txt"));

        m_MonsterSkill = new GData();
        System.Threading.Thread monsterSkillThread = new System.Threading.Thread(m_MonsterSkill.AnalyzeJson);
        monsterSkillThread.Start(BundleResources.Instance.LoadABText("Assets/Resources/Datas/MonsterSkill.txt"));

        m_Building = new GData();
        System.Threading.Thread buildingThread = new System.Threading.Thread(m_Building.AnalyzeJson);
        buildingThread.Start(BundleResources.Instance.LoadABText("Assets/Resources/Datas/Building.txt"));

        m_Achievement = new GData();
        System.Threading.Thread achievementThread = new System.Threading.Thread(m_Achievement.AnalyzeJson);
        achievementThread.Start(BundleResources.Instance.LoadABText("Assets/Resources/Datas/Achievement.txt"));

        m_Item = new GData();
        System.Threading.Thread itemThread = new System.Threading.Thread(m_Item.AnalyzeJson);
        itemThread.Start(BundleResources.Instance.LoadABText("Assets/Resources/Datas/Item.txt"));

        m_Shop = new GData();
        System.Threading.Thread shopThread = new System.Threading.Thread(m_Shop.AnalyzeJson);
        shopThread.Start(BundleResources.Instance.LoadABText("Assets/Resources/Datas/Shop.txt"));

        m_ManualSkill = new GData();
        System.Threading.Thread manualSkillThread = new System.Threading.Thread(m_ManualSkill.AnalyzeJson);
        manualSkillThread.Start(BundleResources.Instance.LoadABText("Assets/Resources/Datas/ManualSkill.txt"));

        m_Market = new GData();
        System.Threading.Thread marketThread = new System.Threading.Thread(m_Market.AnalyzeJson);
        marketThread.Start(BundleResources.Instance.LoadABText("Assets/Resources/Datas/Market.txt"));

        m_TrainStone = new GData();
        System.Threading.Thread trainStoneThread = new System.Threading.Thread(m_TrainStone.AnalyzeJson);
        trainStoneThread.Start(BundleResources.Instance.LoadABText("Assets/Resources/Datas/TrainStone.txt"));

        m_TrainRate = new GData();
        System.Threading.Thread trainRateThread = new System.Threading.Thread(m_TrainRate.AnalyzeJson);
        trainRateThread.Start(BundleResources.Instance.LoadABText("Assets/Resources/Datas/TrainRate.txt"));

        m_DailyTask = new GData();
        System.Threading.Thread dailyTaskThread = new System.Threading.Thread(m_DailyTask.AnalyzeJson);
        dailyTaskThread.Start(BundleResources.Instance.LoadABText("Assets/Resources/Datas/DailyTask.txt"));

        m_Gift = new GData();
        System.Threading.Thread giftThread = new System.Threading.Thread(m_Gift.AnalyzeJson);
        giftThread.Start(BundleResources.Instance.LoadABText("Assets/Resources/Datas/Gift.txt"));

        m_Guide = new GData();
        System.Threading.Thread guideThread = new System.Threading.Thread(m_Guide.AnalyzeJson);
        guideThread.Start(BundleResources.Instance.LoadABText("Assets/Resources/Datas/Guide.txt"));

        m_Doc = new GData();
        System.Threading.Thread docThread = new System.Threading.Thread(m_Doc.AnalyzeJson);
        // Doc is loaded here as well, so after Init the Doc table is filled without calling either
        // InitDoc.
        docThread.Start(BundleResources.Instance.LoadABText("Assets/Resources/Datas/Doc.txt"));

        // All 24 threads are started before this loop runs, so joining them in order takes about
        // as long as the slowest parse, not the sum of all parses. Each thread started above must
        // be in this array, or Init could return while that table is still parsing.
        foreach (System.Threading.Thread t in new System.Threading.Thread[] { mapThread, monsterThread, waveThread, devilDropThread,
            gunLevelThread, gunPipeThread, energyThread, bufferThread, skillThread, dropGroupThread, actorThread, monsterSkillThread,
            buildingThread, achievementThread, itemThread, shopThread, manualSkillThread, marketThread, trainStoneThread, trainRateThread,
            dailyTaskThread, giftThread, guideThread, docThread })
        {
            // Join blocks the calling thread. If Init runs on Unity's main thread, that thread
            // does nothing else until every parse has finished.
            t.Join();
        }
    }

    /// <summary>
    /// Loads and parses one table synchronously on the calling thread and returns a new GData
    /// without storing it. Only the parameterless InitDoc uses it.
    /// </summary>
    GData LoadData(string fileName)
    {
        // The value is the text returned by LoadABText, passed on as the parse input.
        string text = BundleResources.Instance.LoadABText(fileName);
        GData data = new GData();
        // Uses the same parser as Init's threads, but calls it directly with the string instead of
        // through Thread.Start.
        data.AnalyzeJson(text);
        return data;
    }

    /// <summary>
    /// Only asks BundleResources to clear its data. The tables held here are not reset, so the
    /// accessors keep returning the last parsed objects after this call.
    /// </summary>
    public void Clear()
    {
        BundleResources.Instance.ClearData();
    }

    /// <summary>
    /// Each static accessor returns whatever the singleton holds now. It is null before any Init
    /// runs for that table.
    /// </summary>
    public static GData MapDB
    {
        get
        {
            return DataManager.Instance.m_Map;
        }
    }

    public static GData MonsterDB
    {
        get
        {
            return DataManager.Instance.m_Monster;
        }
    }

    public static GData WaveDB
    {
        get
        {
            return DataManager.Instance.m_Wave;
        }
    }

    /// <summary>
    /// Unlike the other accessors, this name has no DB suffix, and callers must use DevilDrop as it
    /// stands.
    /// </summary>
    public static GData DevilDrop
    {
        get
        {
            return DataManager.Instance.m_DevilDrop;
        }
    }

    /// <summary>
    /// Returns the GunLevel table under the name CannonLevelDB.
    /// </summary>
    public static GData CannonLevelDB
    {
        get
        {
            return DataManager.Instance.m_GunLevel;
        }
    }

    public static GData GunPipeDB
    {
        get
        {
            return DataManager.Instance.m_GunPipe;
        }
    }

    public static GData EnergyDB
    {
        get
        {
            return DataManager.Instance.m_Energy;
        }
    }

    public static GData BufferDB
    {
        get
        {
            return DataManager.Instance.m_Buffer;
        }
    }

    public static GData SkillDB
    {
        get
        {
            return DataManager.Instance.m_Skill;
        }
    }

    public static GData DropGroupDB
    {
        get
        {
            return DataManager.Instance.m_DropGroup;
        }
    }

    public static GData ActorDB
    {
        get
        {
            return DataManager.Instance.m_Actor;
        }
    }

    public static GData MonsterSkillDB
    {
        get
        {
            return DataManager.Instance.m_MonsterSkill;
        }
    }

    public static GData BuildingDB
    {
        get
        {
            return DataManager.Instance.m_Building;
        }
    }

    public static GData AchievementDB
    {
        get
        {
            return DataManager.Instance.m_Achievement;
        }
    }

    public static GData ItemDB
    {
        get
        {
            return DataManager.Instance.m_Item;
        }
    }

    public static GData ShopDB
    {
        get
        {
            return DataManager.Instance.m_Shop;
        }
    }

    public static GData ManualSkillDB
    {
        get
        {
            return DataManager.Instance.m_ManualSkill;
        }
    }

    public static GData MarketDB
    {
        get
        {
            return DataManager.Instance.m_Market;
        }
    }

    public static GData TrainStoneDB
    {
        get
        {
            return DataManager.Instance.m_TrainStone;
        }
    }
    public static GData TrainRateDB
    {
        get
        {
            return DataManager.Instance.m_TrainRate;
        }
    }
    public static GData DailyTaskDB
    {
        get
        {
            return DataManager.Instance.m_DailyTask;
        }
    }
    public static GData GiftDB
    {
        get
        {
            return DataManager.Instance.m_Gift;
        }
    }
    public static GData GuideDB
    {
        get
        {
            return DataManager.Instance.m_Guide;
        }
    }
    public static GData DocDB
    {
        get
        {
            return DataManager.Instance.m_Doc;
        }
    }

    /// <summary>
    /// Passes the id and a column name chosen by the player's language to GetDataByNameByID on the
    /// Doc table and returns the string it gives back. The Doc table must first have been filled by
    /// Init or by either InitDoc.
    /// </summary>
    public static string GetDocText(int id)
    {
        // Only LT_CN selects Content_zh, and every other language value falls through to
        // Content_en. For example, with the language set to LT_CN and id 5, the call becomes
        // GetDataByNameByID<string>(5, "Content_zh").
        if (PlayerManager.Instance.Language == (int)Languages.LT_CN)
        {
            return DocDB.GetDataByNameByID<string>(id, "Content_zh");
        }
        else
        {
            // A language that is neither Chinese nor English also lands here, so such players get
            // the Content_en text.
            return DocDB.GetDataByNameByID<string>(id, "Content_en");
        }
    }
    
}
