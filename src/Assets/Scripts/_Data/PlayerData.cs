/*
 * Plain data holders for reward results. BattleReward lists what one battle yields.
 * GeneralRewardData pairs a normal and a first-time BattleReward with the resulting character and
 * account experience and levels. RankRewardData records rank changes for the player and a target,
 * plus win and loss counts.
 */
using System.Collections.Generic;
using UnityEngine;

public class BattleReward
{
    public int m_expGain;
    public int m_goldGain;
    public int m_stoneGain;
    public ActivityCoin m_coinGain;

    public List<int> m_cardList;
    public List<int> m_jewelryList;
}

public class GeneralRewardData
{
    public BattleReward m_battleReward;
    public BattleReward m_firstReward;

    public int m_charExp;
    public short m_charLevel;
    public int m_accExp;
    public short m_accLevel;

    public int m_bonusExp;
    public int m_bonusGold;
}

public class RankRewardData
{
    public int m_expGain;

    public int m_charExp;
    public short m_charLevel;
    public int m_accExp;
    public short m_accLevel;

    public int m_charRank;
    public int m_charRankGain;
    public int m_targetRank;
    public int m_targetRankGain;
    public short m_targetID;
    public string m_targetName;

    public int m_win;
    public int m_lose;
}
