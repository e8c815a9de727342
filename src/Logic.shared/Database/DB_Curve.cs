/*
 * A single record of tuning constants for scoring, rewards, stamina and growth formulas, each
 * given a default here and grouped under the comment above it. The class holds values only and
 * computes nothing. When it is filled by deserialization, fields absent from the data keep these
 * defaults.
 */
using UnityEngine;
using Newtonsoft.Json;

/// <summary>
/// 数值曲线表
/// </summary>

#region data sturct
public class CurveField {
    //竞技场数值曲线表
    public int m_arena_InitialScore = 0;

    //升级体力补充曲线
    public int m_lueg_Base = 10;
    public int m_lueg_PerLevel = 5;

    //进化属性曲线
    public float m_epr_A = 0.03f;
    public float m_epr_B = 2.0f;
    public float m_epr_C = 30.0f;

    //获得属性曲线
    public float m_gpr_A = 30.9f;
    public float m_gpr_B = 1.0024f;
    public float m_gpr_C = 1.5f;
    public int m_gpr_D = 65;

    //出手属性曲线
    public int m_me_A = 30;
    public float m_me_B = 0.5f;

    //结晶值曲线
    public float m_ec_A = 5.5f;
    public float m_ec_B = 0.07f;

    //单双体力回复曲线
    public int m_sp_Legendary = 5000;
    public int m_sp_Miracle = 1500;
    public int m_sp_Rare = 500;
    public int m_sp_Common = 100;

    //升级卡牌曲线
    public int m_rc_Level = 40;
    public int m_rc_Cost = 3000;

    //洞天开启等级曲线
    public int m_icl_Number = 80;

    //精灵背包容量曲线
    public int m_jlbl_Base = 20;
    public int m_jlbl_Grow = 3;

    //宝箱积分获取曲线
    public float m_bje_A = 100.0f;
    public float m_bje_B = 200.0f;
    public float m_bje_C = 2.38f;
    public float m_bje_D = 3.0f;

    //首日赠送属性
    public int m_fb_Amount = 500;

    //推荐卡组属性
    public float m_reb_Mul = 0.1f;

    //比赛奖励曲线：竞技场积分，试炼赛胜场，温泉战败场
    public int m_cr_Common = 500;
    public int m_cr_Rare = 2000;
    public int m_cr_Miracle = 5000;
    public int m_cr_Legendary = 10000;

    public int m_arena_StandardScore = 10000;
    public float m_arena_KeepRate = 0.3f;

    //竞技场修正加减
    public float m_rs_FixPow = 2.0f;
    public float m_rs_FixBase = 500;
    public float m_rs_RateBase = 600;
    public float m_rs_RatePow = 0.93f;
    public float m_rs_MaxAdj = 3;
    
    //试炼赛修正值
    public float m_hfs_FixPow = 1.4f;
    public float m_hfs_FixBase = 400.0f;
    /// <summary>
    /// The minimum and maximum fight counts are independent ints, and this class does nothing to
    /// keep MinFight no greater than MaxFight.
    /// </summary>
    public int m_hfs_MinFight = 10;
    public int m_hfs_MaxFight = 30;

    //温泉战
    public int m_hww_2 = 6000;
    public int m_hww_3 = 10000;
    public float m_rfem_Win = 0.79f;
    public float m_rfem_Lose = 0.55f;

    //结晶增加率
    public int m_ec_Common = 100;
    public int m_ec_Rare = 500;
    public int m_ec_Miracle = 2000;
    public int m_ec_Legendary = 5000;
}
#endregion
