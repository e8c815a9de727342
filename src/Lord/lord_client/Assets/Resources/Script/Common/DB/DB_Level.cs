/*
 * Loads the level hierarchy from JSON and indexes it for fast access. After deserializing
 * LevelData and calling its BuildRelation, it walks the campaign, activity, PvP and tutorial data
 * and flattens every chapter and every stage into dictionaries keyed by id. The maps are null
 * until the first build and are rebuilt on each initialization. GetUnusedStageID and
 * GetUnusedChapterID draw random ids that are absent from those maps, so they need a prior
 * InitializeDB.
 */
using System.Collections.Generic;
using UnityEngine;

public static class DB_Level
{
    public static LevelData s_levelData { get; private set; }
    //關卡ID *StageData 關卡字典
    public static Dictionary<int, StageData> s_stageDataMap { get; private set; }
    //章節ID *ChapperData 章節字典
    public static Dictionary<int, ChapterData> s_chapterDataMap { get; private set; }

    /// <summary>
    /// Created on first use by the id generators and dropped by UninitializeDB, so each load starts
    /// with a new generator.
    /// </summary>
    static System.Random s_rng = null;

    /// <summary>
    /// 讀取LevelData.json檔案內容進行記憶體反序列化，並回傳檔案內文
    /// </summary>
    public static string InitializeDB(string path, bool decode = false)
    {
        UninitializeDB();

        string jsonText = string.Empty;

        if (System.IO.File.Exists(path) == true)
        {
            // 開啟檔案
            System.IO.FileStream fs = new System.IO.FileStream(path, System.IO.FileMode.Open);

            if (fs != null)
            {
                System.IO.StreamReader sr = new System.IO.StreamReader(fs);
                jsonText = sr.ReadToEnd();

                if (decode)
                {
                    jsonText = DataPackage.DeCryptData(jsonText);
                }

                // 反序列化物件
                s_levelData = Newtonsoft.Json.JsonConvert.DeserializeObject<LevelData>(jsonText);
                sr.Close();
                fs.Close();
            }
        }

        // Falls back to an empty LevelData when the file is missing or its content deserializes to
        // null, so the relation and map builders always get an object.
        if (s_levelData == null)
        {
            s_levelData = new LevelData();
        }

        // 建立關卡的關聯性
        s_levelData.BuildRelation();
        // 建立關卡列表
        BuildStageDataMap();
        // 建立章節列表
        BuildChapterDataMap();

        return jsonText;
    }

    /// <summary>
    /// 使用游戏內建方法初始化DB_Level
    /// </summary>
    public static void InitializeDB()
    {
        UninitializeDB();

        TextAsset jsonFile = Resources.Load("Data/LevelData") as TextAsset;
        string jsonText = jsonFile ? jsonFile.text : string.Empty;

        // 反序列化物件
        s_levelData = Newtonsoft.Json.JsonConvert.DeserializeObject<LevelData>(jsonText);

        // 建立關卡的關聯性
        s_levelData.BuildRelation();
        // 建立關卡列表
        BuildStageDataMap();
        // 建立章節列表
        BuildChapterDataMap();
    }

    /// <summary>
    /// 還原DB_Level為空的初始值
    /// </summary>
    public static void UninitializeDB()
    {
        // The maps are null before the first build, hence these checks.
        if (s_chapterDataMap != null)
        {
            s_chapterDataMap.Clear();
        }
        if (s_stageDataMap != null)
        {
            s_stageDataMap.Clear();
        }
        s_levelData = null;

        s_rng = null;
    }

    /// <summary>
    /// 建立關卡列表
    /// </summary>
    public static void BuildStageDataMap()
    {
        if (s_levelData != null)
        {
            // A fresh dictionary is made each time. Add throws if any two stages across the four
            // data sets share an id.
            s_stageDataMap = new Dictionary<int, StageData>();
            BuildStageDataMap(s_levelData.m_campaignData);
            BuildStageDataMap(s_levelData.m_activityData);
            BuildStageDataMap(s_levelData.m_pvpData);
            BuildStageDataMap(s_levelData.m_tutorial);
        }
    }

    /// <summary>
    /// 建立關卡
    /// </summary>
    private static void BuildStageDataMap(CampaignData campaignData)
    {
        foreach (ChapterData chapterData in campaignData.m_chapterList)
        {
            foreach (StageData stageData in chapterData.m_stageList)
            {
                // Stages are collected through their chapters, so a stage is indexed only if its
                // chapter is in m_chapterList.
                s_stageDataMap.Add(stageData.m_id, stageData);
            }
        }
    }

    /// <summary>
    /// 建立章節列表
    /// </summary>
    public static void BuildChapterDataMap()
    {
        if (s_levelData != null)
        {
            s_chapterDataMap = new Dictionary<int, ChapterData>();
            BuildChapterDataMap(s_levelData.m_campaignData);
            BuildChapterDataMap(s_levelData.m_activityData);
            BuildChapterDataMap(s_levelData.m_pvpData);
            BuildChapterDataMap(s_levelData.m_tutorial);
        }
    }

    /// <summary>
    /// 建立章節
    /// </summary>
    private static void BuildChapterDataMap(CampaignData campaignData)
    {
        foreach (ChapterData chapterData in campaignData.m_chapterList)
        {
            // Chapter ids must likewise be unique across all four data sets, or Add throws.
            s_chapterDataMap.Add(chapterData.m_id, chapterData);
        }
    }

    /// <summary>
    /// 拿取未使用的Stage編號
    /// </summary>
    public static int GetUnusedStageID()
    {
        if (s_rng == null)
        {
            s_rng = new System.Random();
        }
        // Redraws until the value is not a stage id. The id is not recorded, so the caller must
        // add the stage before asking again.
        int seed = s_rng.Next();
        while (s_stageDataMap.ContainsKey(seed) == true)
        {
            seed = s_rng.Next();
        }

        return seed;
    }

    /// <summary>
    /// 拿取未使用的Chapter編號
    /// </summary>
    public static int GetUnusedChapterID()
    {
        if (s_rng == null)
        {
            s_rng = new System.Random();
        }
        // Same scheme as GetUnusedStageID, checked against chapter ids instead, and it draws from
        // the same shared generator.
        int seed = s_rng.Next();
        while (s_chapterDataMap.ContainsKey(seed) == true)
        {
            seed = s_rng.Next();
        }

        return seed;
    }
}
