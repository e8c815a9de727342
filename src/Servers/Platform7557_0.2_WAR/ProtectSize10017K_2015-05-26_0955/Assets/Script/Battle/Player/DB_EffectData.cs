/*
 * Builds an in-code registry of buff and status effects. Each entry is an immutable EffectField
 * with an ID, key name, display name, description, icon resource and limit-icon flag. InitializeDB
 * clears both dictionaries and then registers every entry through JoinData, which indexes the same
 * EffectField by name and by ID. Names come from the effect class names via typeof(...).Name,
 * except ID 101, which uses the CasterStatus.CS_FREEZE enum name. Renaming a class or that enum
 * member therefore changes its lookup key.
 */
using UnityEngine;
using System.Collections.Generic;

public class EffectField
{
    /// <summary>
    /// Values are set only through this constructor, and the private setters keep an entry fixed
    /// after registration.
    /// </summary>
    public EffectField( short id, string name, string showName, string explain, string resource, bool limitIcon )
    {
        m_id = id;
        m_name = name;
        m_showName = showName;
        m_explain = explain;
        m_resourceName = resource;
        m_limitIcon = limitIcon;
    }
    public short m_id { get; private set; }
    public string m_name { get; private set; }          // 英文名稱
    public string m_showName { get; private set; }     // 中文名稱
    public string m_explain { get; private set; }      // 介紹
    public string m_resourceName { get; private set; } // 資源檔
    public bool m_limitIcon { get; private set; }
}

public static class DB_EffectData
{
    private static Dictionary<string, EffectField> s_fieldNameDic = new Dictionary<string, EffectField>();
    private static Dictionary<short, EffectField> s_fieldIdDic = new Dictionary<short, EffectField>();

    public static Dictionary<string, EffectField> EffectNameData { get { return s_fieldNameDic; } }
    public static Dictionary<short, EffectField> EffectIdData { get { return s_fieldIdDic; } }

    public static void InitializeDB()
    {
        UninitializeDB();

        // IDs fall in three ranges: 1 to 23 for effect classes, 101 for the freeze status, and
        // 1001 and up for Wounded and Enrage. Some descriptions carry a {0} placeholder and
        // bracketed tokens, which are stored exactly as given.
        JoinData(1, typeof(PlainFaerieEffect).Name, "仙靈之速", "使你的行動回復力提高10。", "Icon_PlainFaerie", false);
        JoinData(2, typeof(AccelerationEffect).Name, "加速", "提高所有施法者的行動回復力100。", "Icon_Acceleration", false);
        JoinData(3, typeof(CursedDishBuffEffect).Name, "詛咒的假象", "受到的傷害減低50。", "Icon_CursedDishBuff", false);
        JoinData(4, typeof(CursedDishNerfEffect).Name, "詛咒的侵蝕", "每回合失去[life]100。", "Icon_CursedDishNerf", false);
        JoinData(5, typeof(ProtectionOfChigiEffect).Name, "地木庇護", "傷害減低20。", "Icon_ProtectionOfChigi", false);
        JoinData(6, typeof(ShadowvinesBreathEffect).Name, "影藤束縛", "行動回復力降低50。", "Icon_ShadowvinesBreath", false);
        JoinData(7, typeof(AntiMagicShieldEffect).Name, "能量護盾", "吸收下一次法術傷害轉為生命治療你。", "Icon_AntiMagicShield", false);
        JoinData(8, typeof(WeaknessEffect).Name, "虛弱", "行動消耗提高20。", "Icon_Weakness", false);
        JoinData(9, typeof(DarkHealEffect).Name, "治療反饋", "每回合開始時，轉移[life]50至目標。", "Icon_DarkHeal", false);
        JoinData(10, typeof(EnergyBurstEffect).Name, "法力增幅", "下一次使用咒語，法術的攻擊力變為兩倍。", "Icon_EnergyBurst", false);
        JoinData(11, typeof(ShadowErodingEffect).Name, "暗影侵蝕", "回合開始時，轉移自身相當於堆疊層數的生命([life])給目標。", "Icon_Eroding", false);
        JoinData(12, typeof(PoseidonEffect).Name, "魔動束縛", "無法施法。", "Icon_Poseidon", false);
        JoinData(13, typeof(UnequalledEffect).Name, "化身", "免疫任何傷害。", "Icon_Unequalled", false);
        JoinData(14, typeof(IgniteEffect).Name, "點燃", "回合開始時，你與場上所有永久物造成[life]50的傷害。", "Icon_Ignite", false);
        JoinData(15, typeof(LowerInjuryEffect).Name, "石膚", "受到傷害減低50%。", "Icon_LowerInjury", false);
        JoinData(16, typeof(CircleOfLifeEffect).Name, "生生不息", "提高你的行動回復力{0}點。", "Icon_CircleOfLife", false);
        JoinData(17, typeof(CallOfNatureEffect).Name, "自然呼喚", "下一個生物咒語的法力消耗降低150。", "Icon_CallOfNature", false);
        JoinData(18, typeof(DestructionAndRebornEffect).Name, "復甦", "提高你的行動回復力{0}點。", "Icon_DestructionAndReborn", false);
        JoinData(19, typeof(IgniteFireEffect).Name, "火源", "法術[attack]增加50。", "Icon_IgniteFire", false);
        JoinData(20, typeof(RevengeEffect).Name, "能量蘊藏", "下一個施放的可攻擊咒語+[attack]{0}點。", "Icon_Revenge", false);
        JoinData(21, typeof(BlessingOfLightEffect).Name, "祝福之光", "下一個可攻擊的法術消耗減少50，[attack]增加100。", "Icon_BlessingOfLight", false);
        JoinData(22, typeof(PowerOfDemonEffect).Name, "惡魔之力", "所有咒語攻擊力增加{0}%，每次施法都使你失去{0}生命。", "Icon_PowerOfDemon", false);
        JoinData(23, typeof(LowerManaEffect).Name, "魔能沉澱", "下一個咒語的法力消耗降低{0}。", "Icon_LowerMana", false);
        
        // The only entry registered with m_limitIcon set to true.
        JoinData( 101, CasterStatus.CS_FREEZE.ToString(), "凍結", "回合開始時回復的行動力減半。", "Icon_Freeze", true);

        JoinData(1001, typeof(WoundedEffect).Name, "重傷", "受到的傷害增加{0}%。", "Icon_Wounded", false);
        JoinData(1002, typeof(EnrageEffect).Name, "暴怒", "提高所有傷害{0}%。", "Icon_Enrage", false);
    }

    public static void UninitializeDB()
    {
        s_fieldIdDic.Clear();
        s_fieldNameDic.Clear();
    }

    private static void JoinData(short id, string name, string sName, string explain, string source, bool limitIcon)
    {
        EffectField field = new EffectField(id, name, sName, explain, source, limitIcon);
        // Add throws ArgumentException on a repeated name, while the ID indexer silently
        // overwrites a repeated ID. A second InitializeDB works only because UninitializeDB
        // empties both dictionaries first.
        s_fieldNameDic.Add(name, field);
        s_fieldIdDic[id] = field;
    }

    public static bool HasEffectName(string name)
    {
        return s_fieldNameDic.ContainsKey(name);
    }

    public static EffectField GetFieldById(short id)
    {
        // Returns null instead of throwing when the ID is not registered; GetFieldByName does the
        // same for names.
        return s_fieldIdDic.ContainsKey(id) ? s_fieldIdDic[id] : null;
    }

    public static EffectField GetFieldByName(string name)
    {
        return s_fieldNameDic.ContainsKey(name) ? s_fieldNameDic[name] : null;
    }
}
