/*
 * Static helpers used across the card game. They check flags in Response values, convert between
 * world and pixel units, pack effect ids and format integers with thousands separators. Other
 * helpers mask NumericType values, find the most injured card, walk the casters in turn order
 * starting from a given caster, and map the Unity platform to PlatformInfo. Two builders set up
 * fixed test battles and register their stage data in DB_Level. A test campaign builder and a pair
 * of calls that load and unload all the DB_ tables complete the set.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public static class Macro
{
    public const float CONST_OPERATE_UNIT = 100f;     // one unit of life/mana/action in the card texts
    public const int FUNCTION_EXECUTE_OK = 0;         // OnCastCalculate/OnCycleCalculate: no priority change

    /// <summary>
    /// A response counts as OK when the R_FAILED bit is clear, whatever other bits are set.
    /// </summary>
    public static bool IsResponseOK(Response response)
    {
        return (response & Response.R_FAILED) == 0;
    }

    public static bool IsEnough(Response response)
    {
        return (response & Response.R_NOT_ENOUGH) == 0;
    }

    public static bool IsProcessContinue(Response response)
    {
        // The process goes on only when both R_FAILED and R_INTERRUPTTED are clear; R_NOT_ENOUGH
        // alone does not stop it.
        return (response & (Response.R_FAILED | Response.R_INTERRUPTTED)) == 0;
    }

    /// <summary>
    /// The scale is 64 pixels per world unit, so 1.5 world units gives 96 pixels and
    /// PixelToWorldPos(96) gives back 1.5.
    /// </summary>
    public static float WorldToPixelPos(float worldPos)
    { return worldPos * 64.0f; }

    public static float PixelToWorldPos(float pixelPos)
    { return pixelPos / 64.0f; }

    /// <summary>
    /// The index is shifted 20 bits above the card id, so id 5 with index 2 gives 5 | 2097152 =
    /// 2097157; the two parts stay separate only while m_id fits in the low 20 bits.
    /// </summary>
    public static int CreateEffectID(Card refCard, int index)
    { return refCard.GetProperty().m_id | (index << 20); }

    public static GameData GetTestGameData_1Pv1M()
    {
        // A fixed seed of 0 makes every call feed the same seed sequence to GetCardIDBySeed.
        System.Random r = new System.Random(0);

        // session
        StageData session = new StageData();

        session.m_battleType = BattleType.BT_1Pv1M;

        session.m_fixSetup = false;

        session.m_actionCost = 100;

        session.m_slotDescriptors.Add(CasterSlotType.CST_PLAYER | CasterSlotType.CST_FIX | CasterSlotType.CST_Group1 | CasterSlotType.CST_MainPlayer);
        session.m_slotDescriptors.Add(CasterSlotType.CST_FIX_ENEMY);

        // One FixData is added for each of the two slot descriptors, so both lists have the same
        // length.
        for (int i = 0; i < 2; ++i)
        {
            FixData fd = new FixData();

            fd.m_initLife = 5000;
            fd.m_initMana = 1000;
            fd.m_initAction = 0;
            fd.m_actionGainPerTurn = 300;

            DeckData deck = new DeckData();
            // Each side gets an 80-card deck, one card per seed drawn from r.
            for (int j = 0; j < 80; ++j)
            {
                int cardID = DB_Card.GetCardIDBySeed(r.Next());
                deck.AddID(cardID);
            }
            fd.m_deck = deck;

            session.m_fixDataList.Add(fd);
        }

        int stageID = 242305832;
        // The stage is registered only on the first call; later calls leave the first session in
        // the map, while the returned GameData still carries the newly built session.
        if (!DB_Level.s_stageDataMap.ContainsKey(stageID))
        {
            DB_Level.s_stageDataMap.Add(stageID, session);
        }

        GameData data = new GameData(31, stageID, session);


        return data;
    }

    public static GameData GetTestGameData_5v5()
    {
        System.Random r = new System.Random(0);

        // session
        StageData session = new StageData();

        session.m_battleType = BattleType.BT_5v5;

        session.m_fixSetup = false;

        session.m_actionCost = 100;

        // The main player comes first, then nine fixed casters that alternate between enemy and
        // ally, which gives five of each.
        session.m_slotDescriptors.Add(CasterSlotType.CST_PLAYER | CasterSlotType.CST_FIX | CasterSlotType.CST_Group1 | CasterSlotType.CST_MainPlayer);
        session.m_slotDescriptors.Add(CasterSlotType.CST_FIX_ENEMY);
        session.m_slotDescriptors.Add(CasterSlotType.CST_FIX_ALLY);
        session.m_slotDescriptors.Add(CasterSlotType.CST_FIX_ENEMY);
        session.m_slotDescriptors.Add(CasterSlotType.CST_FIX_ALLY);
        session.m_slotDescriptors.Add(CasterSlotType.CST_FIX_ENEMY);
        session.m_slotDescriptors.Add(CasterSlotType.CST_FIX_ALLY);
        session.m_slotDescriptors.Add(CasterSlotType.CST_FIX_ENEMY);
        session.m_slotDescriptors.Add(CasterSlotType.CST_FIX_ALLY);
        session.m_slotDescriptors.Add(CasterSlotType.CST_FIX_ENEMY);

        // Ten FixData entries, one for each of the ten slot descriptors.
        for (int i = 0; i < 10; ++i)
        {
            FixData fd = new FixData();

            fd.m_initLife = 5000;
            // Starting mana here is 100, while the 1Pv1M builder uses 1000.
            fd.m_initMana = 100;
            fd.m_initAction = 0;
            fd.m_actionGainPerTurn = 300;

            DeckData deck = new DeckData();
            for (int j = 0; j < 80; ++j)
            {
                int cardID = DB_Card.GetCardIDBySeed(r.Next());
                deck.AddID(cardID);
            }
            fd.m_deck = deck;

            session.m_fixDataList.Add(fd);
        }

        int stageID = 99721311;
        if (!DB_Level.s_stageDataMap.ContainsKey(stageID))
        {
            DB_Level.s_stageDataMap.Add(stageID, session);
        }

        GameData data = new GameData(31, stageID, session);

        return data;
    }

    public static LevelData GetTestLevelData()
    {
        LevelData data = new LevelData();

        CampaignData campaignData = new CampaignData();
        campaignData.m_description = "#1 Campaign";
        campaignData.m_chapterList = new List<ChapterData>();
        // Builds 8 chapters of 7 stages each, 56 stages in total; chapter names count from 1 while
        // stage labels use zero-based indexes such as (0 - 0).
        for (int i = 0; i < 8; ++i)
        {
            ChapterData chapterData = new ChapterData();
            chapterData.m_name = "Chapter " + (i + 1).ToString();
            chapterData.m_stageList = new List<StageData>();
            for (int j = 0; j < 7; ++j)
            {
                StageData stageData = new StageData();
                stageData.m_description = "----->>( " + i.ToString() + " - " + j.ToString() + " )<<-----";
                stageData.m_name = "(" + i + " - " + j + ")";
                chapterData.m_stageList.Add(stageData);
            }
            campaignData.m_chapterList.Add(chapterData);
        }
        data.m_campaignData = campaignData;

        return data;
    }

    /// <summary>
    /// The pattern groups digits in thousands and always shows at least one digit: 1234567 gives
    /// 1,234,567, 0 gives 0 and -1234 gives -1,234.
    /// </summary>
    public static string FormatInt(int val)
    { return string.Format("{0:#,###0}", val); }

    public static string FormatInt(long val)
    { return string.Format("{0:#,###0}", val); }

    /// <summary>
    /// Strips every bit outside NT_MaskType so two values can be compared by type alone.
    /// </summary>
    public static NumericType GetCompareNumericType(NumericType type)
    {return type & NumericType.NT_MaskType;}

    public static bool IsNumericType(NumericType value, NumericType isType)
    {
        return (value & NumericType.NT_MaskType) == isType;
    }

    public static bool IsAttackType(NumericType type)
    {
        return (type & NumericType.NT_Attack) != 0;
    }

    /// <summary>
    /// Returns null for a null or empty place; otherwise it returns the card with the largest gap
    /// between CalcMaxLife and current life.
    /// </summary>
    public static Card FindTheMostLoseLife(Place place)
    {
        if (place == null || place.m_cards.Count == 0)
            return null;

        // The loop runs over a copy of the card list, not over place.m_cards itself.
        List<Card> cards = new List<Card>(place.m_cards);

        Card target = null;
        float loseLife = 0;
        // Starting at float.MinValue means the first card is always taken, even at full life;
        // because the check is a strict greater-than, a tie keeps the earlier card. For example, a
        // card at 3000 of 5000 life has lost 2000 and beats a card that has lost 1500.
        float maxLoseLife = float.MinValue;
        for (int i = 0; i < cards.Count; ++i)
        {
            loseLife = cards[i].CalcMaxLife() - cards[i].GetCurrentLife();

            if (loseLife > maxLoseLife)
            {
                maxLoseLife = loseLife;
                target = cards[i];
            }
        }

        return target;
    }


    /// <summary>
    /// Yields every caster once, starting with the speller and wrapping past the end. With 4
    /// casters and the speller at index 2, the order is 2, 3, 0, 1. As an iterator, it reads the
    /// index and count only when enumeration starts.
    /// </summary>
    public static IEnumerable<Caster> TraverseCaster(BattleHandler handler, Caster speller)
    {
        BattleController controller = handler.m_battleController;
        int mainPlayerIndex = controller.GetCasterIndex(speller);
        int amount = controller.GetCasterCount();

        // Starts one step behind the speller because the loop increments before each yield.
        int index = mainPlayerIndex - 1;
        for (int i = 0; i < amount; ++i)
        {
            index = (index < amount - 1) ? (index + 1) : 0;
            yield return controller.GetCaster(index);
        }
        yield break;
    }

    /// <summary>
    /// Any platform not listed, including the editor, maps to Default.
    /// </summary>
    public static PlatformInfo.Platform GetPlatformType()
    {
        switch (Application.platform)
        {
            case RuntimePlatform.Android:           return PlatformInfo.Platform.Android;
            case RuntimePlatform.IPhonePlayer:      return PlatformInfo.Platform.iPhone;
            case RuntimePlatform.WP8Player:         return PlatformInfo.Platform.WindowsPhone;
            case RuntimePlatform.WindowsPlayer:     return PlatformInfo.Platform.Windows;
            default:                                return PlatformInfo.Platform.Default;
        }
    }

    /// <summary>
    /// Loads every DB_ table; the character table is set up for the Taiwan game destination.
    /// </summary>
    public static void InitializeAllDB()
    {
        DB_Bag.InitializeDB();
        DB_Card.InitializeDB();
        DB_Character.InitializeDB(Settings.GameDests.Taiwan);
        DB_Curve.InitializeDB();
        DB_Effect.InitializeDB();
        DB_EffectData.InitializeDB();
        DB_Explanation.InitializeDB();
        DB_Goods.InitializeDB();
        DB_Jewelry.InitializeDB();
        DB_Level.InitializeDB();
        DB_Passive.InitializeDB();
        DB_Activity.InitializeDB();
        DB_Tips.InitializeDB();
    }

    /// <summary>
    /// Unloads the same tables in the same order that InitializeAllDB loads them.
    /// </summary>
    public static void UninitializeAllDB()
    {
        DB_Bag.UninitializeDB();
        DB_Card.UninitializeDB();
        DB_Character.UninitializeDB();
        DB_Curve.UninitializeDB();
        DB_Effect.UninitializeDB();
        DB_EffectData.UninitializeDB();
        DB_Explanation.UninitializeDB();
        DB_Goods.UninitializeDB();
        DB_Jewelry.UninitializeDB();
        DB_Level.UninitializeDB();
        DB_Passive.UninitializeDB();
        DB_Activity.UninitializeDB();
        DB_Tips.UninitializeDB();
    }
}
