using System;

// 戰鬥用列舉 (Battle enums shared by the engine, the card scripts, the AI and the screens).
// CardElement, CardType, CardRarity, BattleType, CasterSlotType and PassiveSlot are stored as ints in the data tables:
// do not reorder them.

// 回應 (R_OK must be 0: callers do `ret = R_OK; ret |= ...`)
[Flags]
public enum Response
{
    R_OK = 0,
    R_FAILED = 1,
    R_INTERRUPTTED = 2,
    R_UNAVAILABLE = 4,
    R_NOT_ENOUGH = 8,
    R_CONFIRMED = 16,
    R_MODIFIED = 32,
    R_InsufficientLife = R_FAILED | R_NOT_ENOUGH | 64,    // blocks a cast (AdditionalCostForCasting)
}

public enum BattleEventType
{
    // play, cast, cycle
    BE_PrePlay, BE_BeforePlay, BE_AfterPlay, BE_PostPlay,
    BE_PreCast, BE_BeforeCast, BE_AfterCast, BE_PostCast,
    BE_PreCycle, BE_BeforeCycle, BE_AfterCycle, BE_PostCycle,
    BE_Miss,
    // process, places
    BE_BeginProcess, BE_EndProcess,
    BE_PreChangePlace, BE_BeforeChangePlace, BE_AfterChangePlace, BE_PostChangePlace,
    BE_ToNetherDirectly, BE_Place_OnShuffle,
    // activation
    BE_Activated, BE_Deactivated, BE_Resetactivated,
    // death
    BE_PreDead, BE_BeforeDead, BE_AfterDead, BE_PostDead,
    // numbers
    BE_PreLifeChange, BE_OnLifeChange, BE_PostLifeChange,
    BE_PreManaChange, BE_OnManaChange, BE_PostManaChange,
    BE_PreActionChange, BE_OnActionChange, BE_PostActionChange,
    // turns, draws
    BE_PreBeginTurn, BE_OnBeginTurn, BE_PostBeginTurn,
    BE_PreEndTurn, BE_OnEndTurn, BE_PostEndTurn,
    BE_PreCreatureAttack, BE_PostCreatureAttack,
    BE_PreDrawCard, BE_OnDrawCard, BE_PostDrawCard,
    // card
    BE_Card_PreAttack, BE_Card_OnAttack, BE_Card_PostAttack,
    BE_Card_PreDestroy, BE_Card_OnDestroy, BE_Card_PostDestroy,
    BE_Card_PreModLife, BE_Card_OnModLife, BE_Card_PostModLife,
    BE_Card_AbilityTrigger,
    // caster
    BE_Caster_PreStatusChange, BE_Caster_BeforeStatusChange, BE_Caster_OnStatusChange, BE_Caster_AfterStatusChange, BE_Caster_PostStatusChange,
    BE_Caster_UpdateStatus, BE_Caster_OnTarget, BE_Caster_OnViewCards, BE_Caster_PreBringAlive, BE_Caster_OnBringAlive,
    // objects
    BE_Object_PreAttached, BE_Object_OnAttached, BE_Object_PostAttached,
    BE_Object_PreDetached, BE_Object_OnDetached, BE_Object_PostDetached,
    // effects
    BE_Effect_OnSummonPermanent, BE_Effect_OnTurnsChange, BE_Effect_OnStackChange, BE_Effect_Play,
    // others
    BE_Icon_ChangeInfo, BE_Passive_OnActivated, BE_Passive_OnDeactivated,
    // rituals
    BE_Ritual_PreModProgress, BE_Ritual_OnModProgress, BE_Ritual_PostModProgress,
    BE_Ritual_PreTrigger, BE_Ritual_BeforeTrigger, BE_Ritual_OnTrigger, BE_Ritual_PostTrigger,
    BE_Ritual_ResetProgress, BE_Ritual_CompleteProgress,
    // traps
    BE_Trap_PreTrigger, BE_Trap_BeforeTrigger, BE_Trap_OnTrigger, BE_Trap_PostTrigger,
}

// 修正器種類 (MT_Consume is OR-ed into queries; the MT_Card_Calc*Priority/GainValue/CostValue names are the AI members)
[Flags]
public enum ModifierType
{
    MT_Card_CalcAbility = 1 << 0,
    MT_Card_CalcAttack = 1 << 1,
    MT_Card_CalcCost = 1 << 2,
    MT_Card_CalcValue = 1 << 3,
    MT_Card_CalcMaxLife = 1 << 4,
    MT_Card_CalcElement = 1 << 5,
    MT_Card_CalcDamageTaken = 1 << 6,
    MT_Card_CalcGainAttack = 1 << 7,
    MT_Card_IsAvailable = 1 << 8,
    MT_Card_IsCastable = 1 << 9,
    MT_Card_IsCyclable = 1 << 10,
    MT_Caster_ActionCost = 1 << 11,
    MT_Caster_ActionGain = 1 << 12,
    MT_Caster_DamageTaken = 1 << 13,
    MT_AI_CostValue_Modify_Cast = 1 << 14,
    MT_AI_CostValue_Modify_Cycle = 1 << 15,
    MT_AI_GainValue_Modify_Cast = 1 << 16,
    MT_AI_GainValue_Modify_Cycle = 1 << 17,
    MT_AI_Priority_Modify_Cast = 1 << 18,
    MT_AI_Priority_Modify_Cycle = 1 << 19,
    MT_Consume = 1 << 30,

    MT_Card_CalcCastCostValue = MT_AI_CostValue_Modify_Cast,
    MT_Card_CalcCycleCostValue = MT_AI_CostValue_Modify_Cycle,
    MT_Card_CalcCastGainValue = MT_AI_GainValue_Modify_Cast,
    MT_Card_CalcCycleGainValue = MT_AI_GainValue_Modify_Cycle,
    MT_Card_CalcCastPriority = MT_AI_Priority_Modify_Cast,
    MT_Card_CalcCyclePriority = MT_AI_Priority_Modify_Cycle,
}

// 卡牌能力 (elemental healing levels use bits 8-17, PASSIVE_FIRST_SHIFT = 8)
[Flags]
public enum CardAbility
{
    CA_Absorb = 1,
    CA_Block = 2,
    CA_Unblockable = 4,
    CA_Regenerate = 8,
    CA_Immortal = 16,
    CA_Resilience = 32,
    CA_Eternal = 64,
    CA_Protector = 128,
    CA_NatureHealing_I = 0x100,
    CA_NatureHealing_II = 0x200,
    CA_NatureHealing_III = 0x300,
    CA_FireHealing_I = 0x400,
    CA_FireHealing_II = 0x800,
    CA_FireHealing_III = 0xC00,
    CA_EarthHealing_I = 0x1000,
    CA_EarthHealing_III = 0x3000,
    CA_WaterHealing_I = 0x4000,
    CA_WaterHealing_III = 0xC000,
    CA_DarkHealing_III = 0x30000,
    CA_ElementalHealing = 0x3FF00,
    CA_Uncounterable = 0x40000,
    CA_Duration = 0x80000,
}

public enum BattlePlace
{
    BP_UNKNOWN = -1,
    BP_Ground = 0,
    BP_Hand,
    BP_Library,
    BP_Nether,
    BP_Pile,
    BP_Void,
    BP_Parallel,
}

public enum PlaceMethod
{
    PM_Tail = 0,
    PM_Head,
    PM_Random,
    PM_Assign,
    PM_Pop,
    PM_Normal = PM_Tail,
}

// 數值種類 (kind part under NT_MaskType; NT_Consume marks an attack)
[Flags]
public enum NumericType
{
    NT_Gain = 1,
    NT_Lose = 2,
    NT_Damage = 3,
    NT_Cost = 4,
    NT_MaskType = 7,
    NT_Consume = 8,
    NT_Attack = NT_Consume,
}

// 元素 (stored in data)
[Flags]
public enum CardElement
{
    CE_None = 0,
    CE_Nature = 1,
    CE_Fire = 2,
    CE_Earth = 4,
    CE_Water = 8,
    CE_Dark = 16,
    CE_All = CE_Nature | CE_Fire | CE_Earth | CE_Water | CE_Dark,
    CE_Neutral = CE_None,
}

// 卡牌種類 (stored in data)
public enum CardType
{
    CT_Creature = 0,
    CT_Sorcery = 1,
    CT_Enchantment = 2,
    CT_Trap = 3,
    CT_Ritual = 4,
    CT_Mortal = CT_Creature,
    CT_Normal = CT_Sorcery,
}

[Flags]
public enum CardTypeMask
{
}

// 稀有度 (stored in data)
public enum CardRarity
{
    CR_Common = 0,
    CR_Rare = 1,
    CR_Miracle = 2,
    CR_Legendary = 3,
}

// 施法者欄位 (stored in data; the team bit is 0x10, as ProgressManager and DataExaminer hard-code it)
[Flags]
public enum CasterSlotType
{
    CST_PLAYER = 0x1,
    CST_AI = 0x2,
    CST_FIX = 0x4,
    CST_MainPlayer = 0x8,
    CST_Team = 0x10,
    CST_TEAM2 = CST_Team,
    CST_Group1 = 0x20,
    CST_Group2 = 0x40,
    CST_PvP = 0x80,
    CST_AIPVP = 0x100 | CST_AI,
    CST_RANDOM_GROUP = 0x200,
    Healable = 0x800,
    ST_Forced = 0x1000,
    CST_PREPARED_PLAYER = 0x400 | CST_PLAYER,
    CST_FIX_ALLY = CST_PLAYER | CST_FIX | CST_AI,               // on the main player's side (5v5 splits by CST_PLAYER)
    CST_FIX_ENEMY = CST_FIX | CST_AI | CST_Team,
}

// 戰鬥種類 (stored in data; names = BattleController_ class suffixes)
public enum BattleType
{
    BT_1Pv1M = 0,
    BT_1Pv1M_Auto = 1,
    BT_5v5 = 2,
    BT_5v5_Auto = 3,
    BT_NvM = 4,
}

public enum TargetType
{
    TT_Attack,
    TT_Damage,
    TT_Effect,
}

[Flags]
public enum CasterStatus
{
    CS_NONE = 0,
    CS_FREEZE = 1,
}

public enum PriorityType
{
    PT_NONE = 0,
    PT_CAST,
    PT_CYCLE,
    PT_LIFE = PT_CAST,
    PT_PRIMARY = PT_CAST,
    PRT_Drawing = PT_CAST,
}

// 飾品欄位 (stored in data)
public enum PassiveSlot
{
    PS_None = 0,
    PS_Ring = 1,
    PS_Bracer = 2,
    PS_Necklace = 3,
    PS_Medal = 4,
}

public enum SearchType
{
    All,
    Ally,
    Enemy,
    Self,
    Target,
}

// 卡牌種族 (PropertyField.m_raceID)
public enum RaceType
{
    RT_Faerie = 7,
    RT_Strata = 8,
}

// 腳本直接指名的卡牌編號
public static class CardIDs
{
    public const int CI_Caltrops = 10003;
}
