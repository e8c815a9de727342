/*
 * Holds game-balance formulas and numbers behind a static CurveField, s_field, that one of the two
 * InitializeDB overloads fills from JSON. The JSON comes either from a file on disk, optionally
 * passed through DataPackage.DeCryptData, or from the Data/CurveData resource. Most getters read
 * coefficients from s_field, so their results depend on which load ran last. Others, such as
 * GetLevelUpExp, GetUnlockLevel, GetCapacity and the bag prices, use numbers fixed in code.
 * GetGoldPerRun builds on GetEnergyCost, the arena getters on GetInitialScore and
 * GetStandardScore, and the jewelry level getters on GetBaseJewelryExp.
 */
using UnityEngine;
using System.IO;
using Newtonsoft.Json;

public static class DB_Curve
{
    /// <summary>
    /// Starts as a default CurveField so the getters work before any load; a load replaces it only
    /// when deserialization yields an object, otherwise the previous values stay.
    /// </summary>
    public static CurveField s_field = new CurveField();

    public static string InitializeDB(string path, bool decode = false)
    {
        UninitializeDB();

        if (File.Exists(path))
        {
            FileStream fs = new FileStream(path, FileMode.Open);
            if (null != fs)
            {
                StreamReader sr = new StreamReader(fs);
                string temp = sr.ReadToEnd();

                // The decoded text, not the raw file, is both parsed and returned to the caller.
                if (decode == true)
                    temp = DataPackage.DeCryptData(temp);

                CurveField cf = JsonConvert.DeserializeObject<CurveField>(temp);
                if (null != cf)
                {
                    s_field = cf;
                }
                sr.Close();
                fs.Close();
                return temp;
            }
        }
        // A missing file returns an empty string and leaves s_field as it was.
        return string.Empty;
    }

    public static void InitializeDB()
    {
        UninitializeDB();

        TextAsset t = Resources.Load("Data/CurveData") as TextAsset;
        // A missing resource gives empty text; if deserialization then yields null, s_field keeps
        // its earlier values.
        string dbJson = t != null ? t.text : string.Empty;

        CurveField cf = JsonConvert.DeserializeObject<CurveField>(dbJson);
        if (null != cf)
        {
            s_field = cf;
        }
    }

    public static void UninitializeDB()
    {
    }

    /// <summary>
    /// Computes baseNumber * baseRate^((level + preLevelFac)^powerOfLevelFac) + additionalNumber *
    /// level², truncated to int. The constants are chosen by level band: below 10, below 30, below
    /// 100, below 200, and the defaults for 200 and up, the only band where additionalNumber is 1.
    /// Example: level 1 gives 13 * 1.45^(1^0.7) = 18.85, returned as 18.
    /// </summary>
    public static int GetLevelUpExp(int level)
    {
        float levelFac = level;
        float baseNumber = 59f, baseRate = 1.04f;
        float preLevelFac = -30f, powerOfLevelFac = 1f;
        float additionalNumber = 1f;
        if (level < 10)
        {
            baseNumber = 13f;
            baseRate = 1.45f;
            preLevelFac = 0f;
            powerOfLevelFac = 0.7f;
            additionalNumber = 0f;
        }
        else if (level < 30)
        {
            baseNumber = 50f;
            baseRate = 1.06f;
            preLevelFac = 0f;
            powerOfLevelFac = 0.9f;
            additionalNumber = 0f;
        }
        else if (level < 100)
        {
            baseNumber = 174f;
            baseRate = 1.04f;
            preLevelFac = -30f;
            powerOfLevelFac = 1.084f;
            additionalNumber = 0f;
        }
        else if (level < 200)
        {
            baseNumber = 8300f;
            baseRate = 1.06f;
            preLevelFac = -99f;
            powerOfLevelFac = 0.8f;
            additionalNumber = 0f;
        }
        return (int)(baseNumber * System.Math.Pow(baseRate, System.Math.Pow(levelFac + preLevelFac, powerOfLevelFac)) + additionalNumber * levelFac * levelFac);
    }

    public static int GetLevelUpEnergyGain(int level)
    {
        // Integer division, so the gain steps up by one every m_lueg_PerLevel levels;
        // m_lueg_PerLevel must not be zero.
        return s_field.m_lueg_Base + level / s_field.m_lueg_PerLevel;
    }

    public static int GetExpPerRun(int level)
    {
        // Level 0 yields no experience before the power formula runs; other levels give m_epr_A *
        // (level + m_epr_C)^m_epr_B, truncated.
        if (0 == level)
        {
            return 0;
        }

        float levelFac = level;
        return (int)(s_field.m_epr_A * System.Math.Pow(levelFac + s_field.m_epr_C, s_field.m_epr_B));
    }

    public static int GetGoldPerRun(int level)
    {
        float levelFac = level;
        // Gold is m_gpr_A * m_gpr_B^(level^m_gpr_C), truncated, plus m_gpr_D gold for each point
        // of GetEnergyCost at the same level.
        return (int)(s_field.m_gpr_A * System.Math.Pow(s_field.m_gpr_B, System.Math.Pow(levelFac, s_field.m_gpr_C))) + GetEnergyCost(level) * s_field.m_gpr_D;
    }

    public static short GetUnlockLevel(short slot)
    {
        // Slots 2 to 5 need levels 10, 25, 50 and 100; any other slot, including 0 and 1, needs
        // level 0.
        switch (slot)
        {
            case 2:
                return 10;
            case 3:
                return 25;
            case 4:
                return 50;
            case 5:
                return 100;
        }
        return 0;
    }

    public static int GetMaxEnergy(int level)
    {
        return s_field.m_me_A + Utils.FloorToInt(level * s_field.m_me_B);
    }

    public static int GetEnergyCost(int level)
    {
        return Utils.RoundToInt(s_field.m_ec_A + s_field.m_ec_B * level);
    }

    public static int GetPointGainPerLevel()
    {
        return 1;
    }

    // 排除 CR_Undefined
    public static short GetCapacity(CardRarity rarity)
    {
        // Capacity rises with rarity, from 1 for common to 4 for legendary; an unlisted rarity
        // gives 0.
        switch (rarity)
        {
            case CardRarity.CR_Legendary: return 4;
            case CardRarity.CR_Miracle: return 3;
            case CardRarity.CR_Rare: return 2;
            case CardRarity.CR_Common: return 1;
        }
        return 0;
    }

    // 排除 CR_Undefined
    public static int GetLimit(CardRarity rarity)
    {
        // Limit runs opposite to capacity, from 6 for common down to 3 for legendary; an unlisted
        // rarity gives 0.
        switch (rarity)
        {
            case CardRarity.CR_Legendary: return 3;
            case CardRarity.CR_Miracle: return 4;
            case CardRarity.CR_Rare: return 5;
            case CardRarity.CR_Common: return 6;
        }
        return 0;
    }

    public static int GetSellPrice(CardRarity rarity)
    {
        switch (rarity)
        {
            case CardRarity.CR_Legendary: return s_field.m_sp_Legendary;
            case CardRarity.CR_Miracle: return s_field.m_sp_Miracle;
            case CardRarity.CR_Rare: return s_field.m_sp_Rare;
            case CardRarity.CR_Common: return s_field.m_sp_Common;
        }
        return 0;
    }

    public static float GetPassiveMultiplierByLevel(int level, float multiplier, float power)
    {
        // The product level * multiplier is a float, so the division by 1000 keeps fractions.
        // Example: level 50, multiplier 20, power 2 gives (1000 / 1000)^2 = 1.
        return (float)System.Math.Pow(level * multiplier / 1000, power);
    }

    public static int GetResetCost(int charLv)
    {
        // Characters below m_rc_Level reset for free; from that level on the flat m_rc_Cost
        // applies.
        if (charLv < s_field.m_rc_Level)
            return 0;
        else
            return s_field.m_rc_Cost;
    }

    public static int GetInitCardLimit(){
        return s_field.m_icl_Number;
    }

    public static int GetJewelryLimitBylevel(int level)
    {
        return s_field.m_jlbl_Base + level * s_field.m_jlbl_Grow;
    }

    public static int GetPassiveLevelFromJewelry(short jewelryLevel, short jewelryStar)
    {
        // Stars other than 2 or 3 use base 0 and one point per level. Example: star 2, level 5
        // gives 20 + 3 * 5 = 35.
        int star2BaseLevel = 0;
        int addPointPerLevel = 1;
        if (jewelryStar == 2)
        {
            star2BaseLevel = 20;
            addPointPerLevel = 3;
        }
        else if (jewelryStar == 3)
        {
            star2BaseLevel = 60;
            addPointPerLevel = 4;
        }
        return star2BaseLevel + addPointPerLevel * jewelryLevel;
    }

    public static float GetBaseJewelryExp(short level, short star)
    {
        // The threshold is (level^m_bje_C * m_bje_B + m_bje_A) * m_bje_D^(star - 1), so each extra
        // star multiplies every level's threshold by m_bje_D.
        return (float)((System.Math.Pow((double)level, (double)s_field.m_bje_C) * s_field.m_bje_B + s_field.m_bje_A) * System.Math.Pow((double)s_field.m_bje_D, (double)(star - 1)));
    }

    public static short GetLevelFromExp(short star, float exp, float randomNumber)
    {
        float prevThreshold = 0;
        float threshold = 0;
        // Walks levels 1 to 10 for the first threshold above exp. Progress is exp's fraction of
        // the gap from the previous threshold, which is 0 before level 1. The result is i when
        // progress beats randomNumber, else i - 1. Example: thresholds 100 and 200 with exp 150
        // give progress 0.5, so randomNumber 0.3 returns i and 0.7 returns i - 1. Exp at or beyond
        // the level-10 threshold returns 10.
        for (short i = 1; i <= 10; ++i)
        {
            prevThreshold = threshold;
            threshold = GetBaseJewelryExp(i, star);
            if (threshold > exp)
            {
                float progress = (exp - prevThreshold) / (threshold - prevThreshold);
                if (progress > randomNumber)
                {
                    return i;
                }
                else
                {
                    return (short)(i - 1);
                }
            }
        }
        return 10;
    }

    public static float GetLevelUpProbability(short star, float exp)
    {
        float prevThreshold = 0;
        float threshold = 0;
        for (short i = 1; i <= 10; ++i)
        {
            prevThreshold = threshold;
            threshold = GetBaseJewelryExp(i, star);
            if (threshold > exp)
            {
                float progress = (exp - prevThreshold) / (threshold - prevThreshold);
                // Returns a fractional level rather than a chance: progress 0.5 at i = 3 gives
                // 2.5, and exp past the level-10 threshold gives 10.
                return (i - 1) + progress;
            }
        }
        return 10;
    }

    public static void GetBag1Price(out int diamondSpend, out int spaceGain)
    {
        diamondSpend = 1;
        spaceGain = 5;
    }

    public static void GetBag10Price(out int diamondSpend, out int spaceGain)
    {
        // The ten-slot bag costs 7 diamonds for 50 spaces, against 10 diamonds for the same space
        // bought five at a time through GetBag1Price.
        diamondSpend = 7;
        spaceGain = 50;
    }

    public static int GetFriendLimitSpacePerDiamond()
    {
        return 5;
    }

    public static int GetFriendBonus()
    {
        return s_field.m_fb_Amount;
    }

    public static float GetReinforceExpBonus()
    {
        return s_field.m_reb_Mul;
    }

    public static int GetCollectedReward(CardRarity rarity)
    {
        switch (rarity)
        {
            case CardRarity.CR_Common: return s_field.m_cr_Common;
            case CardRarity.CR_Rare: return s_field.m_cr_Rare;
            case CardRarity.CR_Miracle: return s_field.m_cr_Miracle;
            case CardRarity.CR_Legendary: return s_field.m_cr_Legendary;
        }
        return 0;
    }

    public static int GetInitialScore()
    {
        return s_field.m_arena_InitialScore;
    }

    public static int GetStandardScore()
    {
        return s_field.m_arena_StandardScore;
    }

    public static int GetScoreOfNextSeason(int previousScore)
    {
        int initScore = GetInitialScore();
        // Blends the initial score and the previous score by m_arena_KeepRate through Utils.Lerp,
        // then rounds the result.
        return Utils.RoundToInt(Utils.Lerp(initScore, previousScore, s_field.m_arena_KeepRate));
    }

    public static void GetRankScore(int winnerScore, int loserScore, out int winnerGain, out int loserLose)
    {
        float diff = winnerScore - loserScore;
        // Reshapes the score gap as FixBase * (|diff| / FixBase)^FixPow with the sign kept, so
        // equal scores give 0.
        float fixedDiff = (float)System.Math.Pow(System.Math.Abs(diff) / s_field.m_rs_FixBase, s_field.m_rs_FixPow) * s_field.m_rs_FixBase * (diff < 0 ? -1 : 1);
        // Maps the reshaped gap to a rate around 0.5, and a winner who was already ahead pushes it
        // above 0.5, which lowers baseValue. With equal scores the rate is 0.5 and baseValue is
        // 50.
        float rate = Utils.Saturate(fixedDiff / (Mathf.Abs(fixedDiff) * s_field.m_rs_RatePow + s_field.m_rs_RateBase) * 0.5f + 0.5f);
        float baseValue = Utils.RoundToInt(100f * (1f - rate));
        // GetStandardScore() / 2 is integer division before the conversion to float, so a standard
        // score of 1001 gives 500.
        float standardRate = GetStandardScore() / 2;
        // The multiplier falls from m_rs_MaxAdj to 1 as the saturated smooth step goes from 0 to
        // 1, so winners with low scores gain more.
        winnerGain = Utils.RoundToInt(baseValue * (s_field.m_rs_MaxAdj - Utils.Saturate(Utils.SmoothStep(winnerScore / standardRate)) * (s_field.m_rs_MaxAdj - 1f)));
        // Losers lose a share of baseValue equal to their score over standardRate, capped by
        // Utils.Saturate.
        loserLose = Utils.RoundToInt(baseValue * Utils.Saturate(loserScore / standardRate));
    }

    public static int GetHonorFromScore(int rank, int fightCount)
    {
        // Honor is (rank / standard score)^m_hfs_FixPow * m_hfs_FixBase, scaled by where
        // fightCount falls between m_hfs_MinFight and m_hfs_MaxFight.
        float baseHonor = (float)System.Math.Pow((float)rank / GetStandardScore(), s_field.m_hfs_FixPow) * s_field.m_hfs_FixBase;
        float fightRate = Utils.LinearStep(fightCount, s_field.m_hfs_MinFight, s_field.m_hfs_MaxFight);
        return Utils.RoundToInt(baseHonor * fightRate);
    }

    public static int GetHonorWhenWin(int rank)
    {
        // m_hww_3 is checked first, so a rank above it gives 3 even if it is also above m_hww_2. A
        // rank equal to a threshold falls to the lower tier.
        return rank > s_field.m_hww_3 ? 3 : rank > s_field.m_hww_2 ? 2 : 1;
    }

    public static float GetRankFightExpMultiplier(bool win)
    {
        return win ? s_field.m_rfem_Win : s_field.m_rfem_Lose;
    }

    public static void GetTutorialReward(out int gold, out int stone)
    {
        gold = 20000;
        stone = 15;
    }

    public static int GetExchangeCost(CardRarity cr)
    {
        switch (cr)
        {
            case CardRarity.CR_Common: return s_field.m_ec_Common;
            case CardRarity.CR_Rare: return s_field.m_ec_Rare;
            case CardRarity.CR_Miracle: return s_field.m_ec_Miracle;
            case CardRarity.CR_Legendary: return s_field.m_ec_Legendary;
        }
        return 0;
    }
}
