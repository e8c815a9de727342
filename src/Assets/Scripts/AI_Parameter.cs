/*
 * Scores card actions for the AI by turning cards, abilities and board state into numeric
 * priorities and gain values. A single shared instance from GetInstance holds two curve constants
 * computed once and a table of flat bonuses for named abilities and effects. Mana-based costs and
 * gains feed GetBasicPriority, GetCostPriority and GetValuePriority. Life-based amounts such as
 * healing, blocking and absorbing are converted to mana units with ManaLifeTransfer, using the
 * caster watcher's rate. Card and caster state is read through Card, Caster and AICasterWatcher;
 * apart from the bonus table, none of these methods changes it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Reflection;

public class AI_Parameter
{
    //##----const----##
    const float FORMULA_EXPECT_VALUE = 0.8f;
    /// <summary>
    /// Used as the unit multiplier throughout, and as the replacement when a cost or gain passed to
    /// GetBasicPriority is exactly zero.
    /// </summary>
    const float BASIC_CARD_CP = 1.0f;
    const float BASIC_VALUE_RATE = 100000.0f;
    /// <summary>
    /// Returned by GetLimitActPriority for a banned cycle; it sits far below the positive
    /// priorities in this class so that a banned action loses.
    /// </summary>
    const int PRIORITY_CANNOT_CYCLE = -200000;
    const int PRIORITY_CANNOT_CAST = -200000;
    const float INFLUENCE_RATE_CASTER = 1.0f;
    const float INFLUENCE_RATE_CARD = 0.8f;
    /// <summary>
    /// Turned by GetFormula into the cost curve's half-point: 500 / 0.8 - 500 = 125.
    /// </summary>
    const float COST_VALUE_X = 500.0f;
    const float COST_VALUE_RATE = 1000.0f;
    /// <summary>
    /// Turned by GetFormula into the value curve's half-point: 300 / 0.8 - 300 = 75.
    /// </summary>
    const float CYCLE_VALUE_X = 300.0f;
    const float CYCLE_VALUE_RATE = 1000.0f;
    public const float ASSUME_CASTTIMES_PERROUND = 1.0f;
    const float DANGERLIFE_RATE = 0.3f;
    const float ASSUME_CONTAIN_ENCHANTMENT = 0.2f;
    const float ASSUME_CONTAIN_CREATURE = 0.2f;
    const float ASSUME_CONTAIN_SORCERY = 0.2f;
    const float ASSUME_CONTAIN_RITUAL = 0.2f;
    const float ASSUME_CONTAIN_TRAP = 0.2f;
    const float ASSUME_COMMONCARD_EXIST_RATE = 0.1f;
    const float ASSUME_COMMONCARD_GAINVALUE = 50.0f;
    const float ASSUME_AVERAGE_CREATURE_ATTACK = 80.0f;
    const float ASSUME_AVERAGE_SORCERY_ATTACK = 200.0f;
    const float ASSUME_AVERAGE_HEAL = 20.0f;
    const float ASSUME_CARD_DANGER_LIFE = 50.0f;
    const int ASSUME_LIFECYCLE = 10;
    /// <summary>
    /// Bit offset of the first elemental healing level inside a CardAbility value; element j's
    /// level is read at bit 8 + 2 * j.
    /// </summary>
    const int PASSIVE_FIRST_SHIFT = 8;
	/// <summary>
	/// Life healed per healing level or regeneration round, and also the divisor that turns a heal
	/// amount into a number of extra rounds.
	/// </summary>
	const float PASSIVE_HEALPOINT = 50.0f;
	/// <summary>
	/// Share of a card's max life that Absorb is assumed to be worth.
	/// </summary>
	const float PASSIVE_ABSORB_DE_RATE = 0.7f;
    const float PASSIVE_KEEPALIVE_ROUND = 0.5f;
    const int ASSUME_AVERAGE_LIBRARY = 50;
    const int ASSUME_AVERAGE_LIFECYCLE = 3;
    const float ASSUME_CREATURE_RATE = 0.2f;
    const float ASSUME_AVERAGE_ACTTIMES = 2.0f;
    const float ASSUME_AVERAGE_COST = 250.0f;
    
    //##----Setting Variable----##
    float m_formula_costValue;
    /// <summary>
    /// Set once in InitSetting and used as the constant in GetValuePriority's curve.
    /// </summary>
    float m_formula_cycleValue;
    /// <summary>
    /// Flat bonus values; ADDITIONAL_INDEX picks one of these by position.
    /// </summary>
    readonly float[] GAINVALUE_ADDITIONAL_RANGE = new float[]{1f, 5f, 10f, 20f, 100f};
    /// <summary>
    /// Maps an ability or effect name to a slot of GAINVALUE_ADDITIONAL_RANGE. Immortal and Eternal
    /// map to 1, Resilience to 5 and SealEffect to 20; any other name gets 0 from
    /// GetAdditionalGainValue.
    /// </summary>
    private Dictionary<string, int> ADDITIONAL_INDEX = new Dictionary<string, int>();

    //[For check rank]
    public readonly int CYCLE_PREFER_PRIORITY = 15000; //use, can check with value
    //[only Spell Card]
    public readonly int SPELL_LIFEDANGER_PRIORITY = -250000; //sorcery can cause me more damage than my original life, so non-cast
    public readonly int SPELL_OFNOUSE_HARMFUL_PRIORITY = -250000; //First, sorcery can cause harmful if non-target cast
    public readonly int DANGEROUS_LIBRARY_AMOUNT = 10; //the library card amount that could cause danger
    public readonly int NEARLYWIN_ROUND_LIMIT = 4; //the round limit to use "CAST_NEARLYEND_COMMON_PRIORITY"
    public readonly int CAST_NEARLYEND_COMMON_PRIORITY = 20000; //every spell need to cast if we got nearly win
    public readonly int CAST_TOWIN_PRIORITY = 100000; //when we can used sorcery directly to win game
    public readonly int CAST_NOTCYCLE_PRIORITY = 10000; //cause that I cannot cycle the card advance this card is more better than any trigger card must be cast
    //[Basic AI cast Cylce cost defined]
    public readonly float DEFAULT_ENERGY_COST = 100f;
    public readonly float DEFAULT_CYCLE_VALUE = 100f;
    public readonly float DEFAULT_CAST_MANA = 200f;
    public readonly float DEFAULT_ACTION_GAIN = 200f;
    //##--conditions--##
    public readonly float TRIGGER_CONDITIONS_CHANCE = 0.3f;
    public readonly float SPELL_CONDITIONS_CHANCE = 0.5f;
    //##--Abilities Assume Value--##
    public readonly float RANGEEFFECT_NEXTIMPAIR_RATE = 0.5f;
    public readonly float BLOCK_UPPER_DECREASE = 1f;
    public readonly float BLOCK_MIDDLE_DECREASE = 0.9f;
    public readonly float BLOCK_LOWER_DECREASE = 0.8f;
    //##--Common Cards Value Add--##
    public readonly float ASSUME_COMMONCARD_AMOUNT = 3f;
    /// <summary>
    /// Parallel to PASSIVE_CE_COMPARE: entry j is the healing ability for element j, and its level
    /// is read at bit PASSIVE_FIRST_SHIFT + 2 * j. Both arrays must keep the same order and length.
    /// </summary>
    public readonly CardAbility[] PASSIVE_EH_SEQUENCE = new CardAbility[]{CardAbility.CA_NatureHealing_III,
                                                                          CardAbility.CA_FireHealing_III,
                                                                          CardAbility.CA_EarthHealing_III,
                                                                          CardAbility.CA_WaterHealing_III,
                                                                          CardAbility.CA_DarkHealing_III};
    public readonly CardElement[] PASSIVE_CE_COMPARE = new CardElement[]{CardElement.CE_Nature,
                                                                          CardElement.CE_Fire,
                                                                          CardElement.CE_Earth,
                                                                          CardElement.CE_Water,
                                                                          CardElement.CE_Dark};
    /// <summary>
    /// Has no access modifier, so it is private; the only way to get an instance is GetInstance.
    /// </summary>
    AI_Parameter()
    {
        InitSetting();
    }
    static AI_Parameter s_aiParameter = null;
    private void InitSetting()
    {
        // Both curve constants must be set here, before any priority call; if they stayed zero,
        // the curves would return a flat 1000 for every positive input.
        this.m_formula_costValue = GetFormula(COST_VALUE_X, FORMULA_EXPECT_VALUE);
        this.m_formula_cycleValue = GetFormula(CYCLE_VALUE_X, FORMULA_EXPECT_VALUE);
        // Adding the same key twice would throw, so InitSetting must run exactly once per
        // instance.
        ADDITIONAL_INDEX.Add(CardAbility.CA_Immortal.ToString(), 0);
        ADDITIONAL_INDEX.Add(CardAbility.CA_Eternal.ToString(), 0);
        ADDITIONAL_INDEX.Add(CardAbility.CA_Resilience.ToString(), 1);
        ADDITIONAL_INDEX.Add(typeof(SealEffect).Name, 3);
    }
    public static AI_Parameter GetInstance()
    {
        // Creates the instance on first call and returns the same object on every later call.
        return s_aiParameter != null ? s_aiParameter : (s_aiParameter = new AI_Parameter());
    }
    /// <summary>
    /// Gets the formula.
    /// </summary>
    /// <returns>The formula.</returns>
    /// <param name="x">Up whatever, amount or cost or value</param>
    /// <param name="expect">0.8</param>
    float GetFormula(float x, float expect)
    {
        // Returns the input that the curve c / (c + k) maps to 0.5, scaled so that x itself maps
        // to expect. For example, x = 500 and expect = 0.8 give 125, and 500 / (500 + 125) = 0.8.
        return (x / expect - x);
    }
    /// <summary>
    /// Gets the value priority when nearly to end.
    /// </summary>
    /// <returns>The value priority.</returns>
    /// <param name="round">Round.</param>
    /// <param name="card">Card.</param>
    public int GetNearlyEndCastPriority(int round, Card card = null)
    {
        // Each round short of the limit adds 20000. Round 1 gives 20000 * 3 = 60000, round 3 gives
        // 20000, and round 4 or later gives 0. The card parameter is not read.
        if (round < NEARLYWIN_ROUND_LIMIT)
        {
            int value = CAST_NEARLYEND_COMMON_PRIORITY * (NEARLYWIN_ROUND_LIMIT - round);
            return value;
        }
        return 0;
    }
    /// <summary>
    /// Gets the limit priority. Normal: 0, Ban: -200000
    /// </summary>
    /// <returns>The limit priority.</returns>
    /// <param name="type">Type.</param>
    public int GetLimitActPriority(PriorityType type)
    {
        // A cast or a cycle gets -200000; any other type gets 0.
        return type == PriorityType.PT_CAST ? PRIORITY_CANNOT_CAST :
        type == PriorityType.PT_CYCLE ? PRIORITY_CANNOT_CYCLE :
        0;
    }
    /// <summary>
    /// Gets the basic cast spend-cost defined.
    /// </summary>
    /// <returns>The basic cast spend.</returns>
    /// <param name="property">Property.</param>
    public float GetBasicCastSpend(PropertyField property = null)
    {
        // Card cost plus a fixed 100 energy. A null property falls back to 200 + 100 = 300.
        float value = (property != null ? property.m_cost : DEFAULT_CAST_MANA) + DEFAULT_ENERGY_COST;
        return value;
    }
    /// <summary>
    /// Gets the basic cycle spend-cost defined.
    /// </summary>
    /// <returns>The basic cycle spend.</returns>
    /// <param name="property">Property.</param>
    public float GetBasicCycleSpend(PropertyField property = null)
    {
        // Card value plus a fixed 100 energy. A null property gives 100 + 100 = 200.
        float value = (property != null ? property.m_value : DEFAULT_CYCLE_VALUE) + DEFAULT_ENERGY_COST;
        return value;
    }
    /// <summary>
    /// Gets the basic priority.
    /// </summary>
    /// <returns>The basic priority.</returns>
    /// <param name="cost">Cost.</param>
    /// <param name="gainValue">Gain value.</param>
    public int GetBasicPriority(float cost, float gainValue)
    {
        // Exactly-zero inputs are replaced by 1 so the ratio below never divides by zero.
        if (cost == 0f)
        {
            cost = BASIC_CARD_CP;
        }
        if (gainValue == 0f)
        {
            gainValue = BASIC_CARD_CP;
        }
        float value = gainValue / cost;
        // Equals 100000 * (v - 1) / (v + 1). This gives 0 when gain equals cost, 50000 when v = 3
        // and -50000 when v = 1/3. For positive inputs the result stays strictly between -100000
        // and 100000.
        int priority = (int)((BASIC_VALUE_RATE * value - BASIC_VALUE_RATE) / (value + 1f));
        return priority;
    }
    /// <summary>
    /// Gets the cost priority.
    /// </summary>
    /// <returns>The cost priority.</returns>
    /// <param name="cost">Cost.</param>
    public int GetCostPriority(float cost)
    {
        // Saturating curve: cost 125 gives 0.5 * 1000 = 500, and cost 300 gives 300 / 425 * 1000,
        // truncated to 705. For any non-negative cost the result stays below 1000.
        float value = cost / (cost + m_formula_costValue);
        value *= COST_VALUE_RATE;
        return (int)value;
    }
    /// <summary>
    /// Gets the value priority.
    /// </summary>
    /// <returns>The value priority.</returns>
    /// <param name="value">Value.</param>
    public int GetValuePriority(float value)
    {
        // Same curve as GetCostPriority but with half-point 75: a value of 75 gives 500, and 300
        // gives 800.
        float valuePriority = value / (value + m_formula_cycleValue);
        valuePriority *= CYCLE_VALUE_RATE;
        return (int)valuePriority;
    }
    /// <summary>
    /// Gets the Caster passive gain value.
    /// </summary>
    /// <returns>The caster passive gain value.</returns>
    /// <param name="card">Card.</param>
    /// <param name="type">Type.</param>
    /// <param name="elements">Elements.</param>
    public float GetCasterPassiveGainValue(Card card, PriorityType type, CardElement elements = CardElement.CE_None)
    {
        Caster caster = card.GetCaster();
        // With CE_None, the card's own computed element is used instead of a passed element mask.
        CardElement useElement = elements == CardElement.CE_None ? card.CalcElement() : elements;
        float totalGainValue = 0f;
        foreach (CasterPassive passive in caster.m_passiveList)
        {
            // A passive counts when its element bits overlap the used element at all, so a
            // multi-element card can match several passives.
            if ((passive.m_field.m_element & useElement) != 0)
            {
                totalGainValue += passive.GetGainValue(card, type);
            }
        }
        if (totalGainValue > 0f)
        {
            // The total is kept and its mana equivalent is added on top. For example, a total of
            // 100 at rate 2 gives 100 + 50 = 150. Totals of zero or less are returned unchanged.
            totalGainValue += ManaLifeTransfer(totalGainValue, caster.m_aiWatcher.m_manaLifeTransferRate);
        }
        return totalGainValue;
    }
    /// <summary>
    /// Gets the Caster Attribute Eroding gain value.
    /// </summary>
    /// <returns>The erosion gain value.</returns>
    /// <param name="stack">Stack.</param>
    /// <param name="assumeRound">Assume round.</param>
    public float GetErodingGainValue(int stack, int assumeRound)
    {
        // Stack 3 over 2 rounds gives 3 * 2 * 2 = 12.
        return ((float)stack * assumeRound * 2f * BASIC_CARD_CP);
    }
    /// <summary>
    /// Gets the power of demon value.
    /// </summary>
    /// <returns>The power of demon value.</returns>
    /// <param name="stack">Stack.</param>
    /// <param name="averageAttack">Average attack.</param>
    /// <param name="castTimesWithRound">Cast times with round.</param>
    public float GetPowerOfDemonValue(int stack, float averageAttack, float castTimesWithRound)
    {
        // Equals stack * (averageAttack / 100 - 1) * castTimes. An average attack of 200 with
        // stack 5 gives 5 per cast, while 80 with stack 5 gives -1 per cast. Attacks below 100
        // therefore yield a negative value.
        float value = (averageAttack * stack / 100f - stack) * castTimesWithRound * BASIC_CARD_CP;
        return value;
    }
    /// <summary>
    /// Gets the additional gain value that rate define.
    /// </summary>
    /// <returns>The additional gain value.</returns>
    /// <param name="name">Name.</param>
    private float GetAdditionalGainValue(string name)
    {
        return ADDITIONAL_INDEX.ContainsKey(name) ? GAINVALUE_ADDITIONAL_RANGE[ADDITIONAL_INDEX[name]] : 0f;
    }
    /// <summary>
    /// Gets the raw life influence that is compare to Caster's life.
    /// </summary>
    /// <returns>The life influence.</returns>
    /// <param name="value">Value.</param>
    public float GetLifeInfluence(float value, bool isCaster = true)
    {
        // The caster's life counts in full; a card's life counts at 0.8, so 50 becomes 40.
        return isCaster ? value * INFLUENCE_RATE_CASTER : value * INFLUENCE_RATE_CARD;
    }
    /// <summary>
    /// Gets the assume common card gain value.
    /// </summary>
    /// <returns>The assume common card gain value.</returns>
    public float GetAssumeCommonCardGainRate()
    {
        return 10f;
    }
    /// <summary>
    /// Gets the average gain number.
    /// </summary>
    /// <returns>The assume number.</returns>
    /// <param name="type">The NumericAbility type</param>
    public float GetAssumeAverageNumber(NumericType type, CardType damageType)
    {
        // Wraps one type in an array so it follows the same averaging rule as a list.
        return GetAssumeAverageNumber(type, new CardType[] { damageType });
    }
    public float GetAssumeAverageNumber(NumericType type, CardType[] damageType = null)
    {
        float value = 0f;
        switch (type)
        {
            case NumericType.NT_Damage:
                // Averages only the entries that are creatures or sorceries. For example,
                // [Creature, Sorcery, Creature] gives (80 + 200 + 80) / 3 = 120. Other types are
                // skipped, and a list with no match gives 0.
                if (damageType != null)
                {
                    float div = 0f;
                    foreach (CardType cType in damageType)
                    {
                        switch (cType)
                        {
                            case CardType.CT_Creature:
                                value += ASSUME_AVERAGE_CREATURE_ATTACK;
                                div++;
                                break;
                            case CardType.CT_Sorcery:
                                value += ASSUME_AVERAGE_SORCERY_ATTACK;
                                div++;
                                break;
                            default:
                                break;
                        }
                    }
                    if (div > 0f)
                    {
                        value /= div;
                    }
                }
                else
                {
                    // A null list assumes both kinds equally: (80 + 200) / 2 = 140.
                    value = (ASSUME_AVERAGE_CREATURE_ATTACK + ASSUME_AVERAGE_SORCERY_ATTACK) / 2f;
                }
                break;
            case NumericType.NT_Gain:
                value = ASSUME_AVERAGE_HEAL;
                break;
            default:
                break;
        }
        return value;
    }
    public float GetEffectGainValue(string name, float round, List<BattleObject> targets, int effectAmount = 0)
    {
        float value = 0f;
        // Freeze is valued by the rounds by which the target's existing freeze falls short of the
        // requested rounds, at half the target's action gain per round.
        if (name == CasterStatus.CS_FREEZE.ToString())
        {
            float buffValue = 0f;
            if (targets != null)
            {
                // Each entry is cast to Caster here, so targets must hold casters for the freeze
                // case.
                foreach (Caster target in targets)
                {
                    if (target == null)
                    {
                        // A null target discards everything summed so far and stops the loop, so
                        // the result is 0.
                        value = 0f;
                        break;
                    }
                    buffValue = -round;
                    // An effectAmount of -1 ignores the existing freeze and counts all requested
                    // rounds. Otherwise, for example, 1 remaining turn against round 3 gives 1 - 3
                    // = -2, which is worth 2 * 0.5 * action gain.
                    if (effectAmount != -1)
                    {
                        buffValue = target.GetCasterStatusRemainTurns(CasterStatus.CS_FREEZE);
                        buffValue -= round;
                    }
                    if (buffValue < 0f)
                    {
                        value += (buffValue * -1f * (target.CalcActionGain() * 0.5f));
                    }
                }
            }
            else
            {
                // buffValue is still 0 here, so this adds nothing.
                value += (buffValue * (DEFAULT_ACTION_GAIN * 0.5f));
            }
        }
        else
        {
            // Flat bonus times rounds times target count, or times effectAmount when targets is
            // null. For example, SealEffect over 2 rounds on 3 targets gives 20 * 2 * 3 = 120.
            value = (GetAdditionalGainValue(name) * round * (targets != null ? targets.Count : effectAmount));
        }
        return value;
    }
    public float GetEnemyTypeContainRate(CardType[] type)
    {
        float rate = 0f;
        // Each listed type adds 0.2, and duplicates count again. [Creature, Sorcery] gives 0.4,
        // and five distinct types give 1.0.
        foreach (CardType cardType in type)
        {
            switch (cardType)
            {
                case CardType.CT_Enchantment:
                    rate += ASSUME_CONTAIN_ENCHANTMENT; break;
                case CardType.CT_Creature:
                    rate += ASSUME_CONTAIN_CREATURE; break;
                case CardType.CT_Sorcery:
                    rate += ASSUME_CONTAIN_SORCERY; break;
                case CardType.CT_Ritual:
                    rate += ASSUME_CONTAIN_RITUAL; break;
                case CardType.CT_Trap:
                    rate += ASSUME_CONTAIN_TRAP; break;
                default:
                    break;
            }
        }
        return rate;
    }
    /// <summary>
    /// Gets the card cycle basic gain value.
    /// </summary>
    /// <returns>The card cycle basic gain value.</returns>
    /// <param name="card">Card.</param>
    public float GetCardCycleBasicGainValue(Card card)
    {
        CardAbility ability = card.CalcAbility();
        float gainValue = 0f;
        // Only Eternal adds anything here (a bonus of 1). Any other card gets 0.
        if ((ability & CardAbility.CA_Eternal) != 0)
        {
            gainValue += GetAdditionalGainValue(CardAbility.CA_Eternal.ToString());
        }
        return gainValue;
    }
    /// <summary>
    /// Gets the card cast basic gain value.
    /// </summary>
    /// <returns>The card cast basic gain value.</returns>
    /// <param name="card">Card.</param>
    public float GetCardCastBasicGainValue(Card card)
    {
        CardAbility ability = card.CalcAbility();
        CardType cardType = card.GetProperty().m_type;
        AICasterWatcher watcher = card.GetCaster().m_aiWatcher;
        // Only attackable cards start with an immediate gain. The card hook below may still change
        // every value passed by ref before the rules that follow run.
        float immediateValue = card.GetProperty().m_attackable ? card.CalcGainWithAttack() : 0f;
        float maxLife = card.CalcMaxLife();
        float gainValue = 0f;
        float healingPower = 0f;
        float delayValue = 0f;
        float modifyValue = 0f;
        int extraRound = GetLifeCycle(card);
        card.OnGainValueCalculate(ref immediateValue, ref maxLife, ref delayValue, ref modifyValue, ref extraRound);
        float targetLife = card.GetTarget().m_life;
        // A sorcery or trap cannot be worth more than the target's remaining life. For example, an
        // immediate value of 300 against a target with 120 life becomes 120.
        if (card.GetProperty().m_type == CardType.CT_Sorcery
            || card.GetProperty().m_type == CardType.CT_Trap)
        {
            if (targetLife < immediateValue)
            {
                immediateValue = targetLife;
            }
        }
        if ((ability & CardAbility.CA_Regenerate) != 0)
        {
            healingPower += PASSIVE_HEALPOINT * extraRound;
        }
        if ((ability & CardAbility.CA_ElementalHealing) != 0)
        {
            // Each of the five elemental healing levels is checked in turn, with the bit shift
            // matching that element's position.
            for (int i = PASSIVE_EH_SEQUENCE.Length, j = 0; j < i; j++)
            {
                healingPower += CheckHealAbilityGain(card, ability, PASSIVE_EH_SEQUENCE[j], PASSIVE_CE_COMPARE[j], PASSIVE_FIRST_SHIFT + j * 2);
            }
        }
        if (cardType == CardType.CT_Creature && immediateValue > 0f)
        {
            // A creature's attack is not counted at once. It is reduced by the watcher's block
            // rate and then multiplied by the rounds it is expected to live.
            immediateValue *= watcher.m_targetGroundBlockMinRate;
            if (healingPower > 0)
            {
                // Healing extends the creature's life in whole rounds. For example, 150 healing
                // with a lifeCost of 100 adds 1 round.
                extraRound += (int)(healingPower / ((Creature)card).m_lifeCost);
            }
            // Capped at the target's life, because repeated attacks cannot gain more than the
            // target has. modifyValue counts how many delayed parts are summed, so they can be
            // averaged later.
            delayValue = extraRound * immediateValue;
            if (delayValue > targetLife)
            {
                delayValue = targetLife;
            }
            modifyValue++;
        }
        else if (immediateValue > 0f)
        {
            gainValue += immediateValue;
        }
        if ((ability & CardAbility.CA_Block) != 0)
        {
            if (cardType == CardType.CT_Creature)
            {
                // A creature's block is a delayed, averaged part; on any other card type the full
                // max life counts at once.
                delayValue += maxLife;
                modifyValue++;
            }
            else
            {
                gainValue += maxLife;
            }
        }
        if ((ability & CardAbility.CA_Absorb) != 0)
        {
            if (cardType == CardType.CT_Creature)
            {
                delayValue += maxLife * PASSIVE_ABSORB_DE_RATE;
                modifyValue++;
            }
            else
            {
                gainValue += maxLife * PASSIVE_ABSORB_DE_RATE;
            }
        }
        if (modifyValue > 0 && delayValue > 0)
        {
            // Averages the delayed parts instead of adding them. For example, an attack part of
            // 200 and a block part of 100 give (200 + 100) / 2 = 150.
            delayValue /= modifyValue;
            gainValue += delayValue;
        }
        if ((ability & CardAbility.CA_Unblockable) != 0)
        {
            // Equals 3 assumed life rounds times the watcher's average creature attack times about
            // 0.2.
            gainValue += ASSUME_AVERAGE_LIFECYCLE * watcher.m_creature_averageAttack * 0.19999999f;
        }
        // Everything summed so far is replaced by its mana equivalent, not added to it. The flat
        // bonuses after this line are added in mana units unchanged.
        gainValue = ManaLifeTransfer(gainValue, watcher.m_manaLifeTransferRate);
        if ((ability & CardAbility.CA_Immortal) != 0)
        {
            gainValue += GetAdditionalGainValue(CardAbility.CA_Immortal.ToString());
        }
        if ((ability & CardAbility.CA_Resilience) != 0)
        {
            gainValue += GetAdditionalGainValue(CardAbility.CA_Resilience.ToString());
        }
        // Adds the value of healing the caster's damaged ground cards, using this card's element,
        // at a turn rate of 1.
        gainValue += GetHealAbilityGainAmount(card, card.CalcElement(), BASIC_CARD_CP);
        return gainValue;
    }
    /// <summary>
    /// Gets the join ability gain value by check heal, block and absorb.
    /// </summary>
    /// <returns>The join ability gain value.</returns>
    /// <param name="card">Card.</param>
    /// <param name="joinAbilities">Join abilities.</param>
    /// <param name="enableRate">Enable rate.</param>
    public float GetJoinAbilityGainValue(Card card, CardAbility joinAbilities, float enableRate = 1f)
    {
        float cost = 0f;
        float ability = 0f;
        float healingPower = 0f;
        Caster caster = card.GetCaster();
        AICasterWatcher watcher = caster.m_aiWatcher;
        if ((joinAbilities & CardAbility.CA_Unblockable) != 0)
        {
            // cost is only scratch space, reused for each ability's life amount before conversion.
            cost = ASSUME_AVERAGE_LIFECYCLE * watcher.m_creature_averageAttack * 0.19999999f;
            ability += ManaLifeTransfer(cost, watcher.m_manaLifeTransferRate);
        }
        if ((joinAbilities & CardAbility.CA_Block) != 0)
        {
            // Block and Absorb are valued by the watcher's average life of eternal cards, not by
            // this card's own life.
            ability += ManaLifeTransfer(watcher.m_eternal_averageLife, watcher.m_manaLifeTransferRate);
        }
        if ((joinAbilities & CardAbility.CA_Absorb) != 0)
        {
            cost = watcher.m_eternal_averageLife * PASSIVE_ABSORB_DE_RATE;
            ability += ManaLifeTransfer(cost, watcher.m_manaLifeTransferRate);
        }
        if ((joinAbilities & CardAbility.CA_Immortal) != 0)
        {
            ability += GetAdditionalGainValue(CardAbility.CA_Immortal.ToString());
        }
        if ((joinAbilities & CardAbility.CA_Eternal) != 0)
        {
            ability += GetAdditionalGainValue(CardAbility.CA_Eternal.ToString());
        }
        if ((joinAbilities & CardAbility.CA_Regenerate) != 0)
        {
            cost = ASSUME_AVERAGE_HEAL * ASSUME_AVERAGE_LIFECYCLE;
            ability += ManaLifeTransfer(cost, watcher.m_manaLifeTransferRate);
        }
        if ((joinAbilities & CardAbility.CA_Resilience) != 0)
        {
            ability += GetAdditionalGainValue(CardAbility.CA_Resilience.ToString());
        }
        for (int i = PASSIVE_EH_SEQUENCE.Length, j = 0; j < i; j++)
        {
            healingPower += CheckHealAbilityGain(card, joinAbilities,
                                                  PASSIVE_EH_SEQUENCE[j], PASSIVE_CE_COMPARE[j],
                                                  PASSIVE_FIRST_SHIFT + j * 2);
        }
        if (healingPower > 0)
        {
            // Healing is turned into extra rounds (50 life per round) and valued at the average
            // creature attack per round. For example, 100 healing at an average attack of 80 gives
            // 2 * 80 = 160 before conversion.
            cost = healingPower / PASSIVE_HEALPOINT * watcher.m_creature_averageAttack;
            ability += ManaLifeTransfer(cost, watcher.m_manaLifeTransferRate);
        }
        // enableRate scales the whole sum, so callers can discount abilities that may not be
        // active.
        return (ability*enableRate);
    }
    /// <summary>
    /// Gets the effect cycle.
    /// </summary>
    /// <returns>The effect cycle.</returns>
    /// <param name="card">Card.</param>
    /// <param name="round">Round.</param>
    /// <param name="toSelf">If set to <c>true</c> to self.</param>
    public int GetEffectCycle(Card card, int round, bool toSelf)
    {
        AICasterWatcher watcher = card.GetCaster().m_aiWatcher;
        // The requested rounds are capped by the round the watcher expects the self or target side
        // to end.
        int effectCycle = Math.Min(round, toSelf ? watcher.m_assumeEndSelfRound : watcher.m_assumeEndTargetRound);
        return effectCycle;
    }
    /// <summary>
    /// Gets the life cycle by cardType and onwerType.
    /// </summary>
    /// <returns>The life cycle.</returns>
    /// <param name="card">Card.</param>
    /// <param name="onwerType">Onwer type.</param>
    public int GetLifeCycle(Card card, Card.AILifeCycleType onwerType)
    {
        // Passes the enum's integer value, which the overload compares against 0, 1 and 2.
        return GetLifeCycle(card, (int)onwerType);
    }
    public int GetLifeCycle(Card card, int onwerType = 3)
    {
        CardType cardType = card.GetProperty().m_type;
        if (cardType == CardType.CT_Sorcery)
        {
            // A sorcery always counts as lasting one round, whatever the owner type.
            return 1;
        }
        AICasterWatcher watcher = card.GetCaster().m_aiWatcher;
        // Owner type 0 uses the self end round, 1 the target end round, 2 has no limit, and any
        // other value, including the default 3, uses the current terminal round.
        int assumeEndRound = onwerType == 0 ? watcher.m_assumeEndSelfRound :
                             onwerType == 1 ? watcher.m_assumeEndTargetRound :
                             onwerType == 2 ? int.MaxValue :
                             watcher.m_currentTerminalRound;
        // A creature lives until its life runs out, one lifeCost per round, and no longer than the
        // end round. For example, life 250 with lifeCost 100 gives min(2, end). Other cards use
        // the end round, or 10 when the owner type is 2.
        return (cardType == CardType.CT_Creature ? Math.Min((int)(card.GetCurrentLife() / ((Creature)card).m_lifeCost), assumeEndRound) :
                                                   onwerType != 2 ? assumeEndRound :
                                                   ASSUME_LIFECYCLE);
    }
    /// <summary>
    /// Checks the heal ability gain by element type.
    /// </summary>
    /// <returns>The heal ability gain.</returns>
    /// <param name="ownAbility">Own ability.</param>
    /// <param name="findAbility">Find ability.</param>
    /// <param name="checkElement">Check element.</param>
    /// <param name="shift">Shift.</param>
    private float CheckHealAbilityGain(Card card, CardAbility ownAbility, CardAbility findAbility, CardElement checkElement, int shift)
    {
        if ((ownAbility & findAbility) != 0)
        {
            int healLevel = 0;
            float handGainValue = 0f;
            float libraryGainValue = 0f;
            // Masks out this element's two-bit field and shifts it down to get a small level
            // number.
            healLevel = ((int)ownAbility & (int)findAbility) >> shift;
            Place library = card.GetPlace().m_caster.m_library;
            Place hand = card.GetPlace().m_caster.m_hand;
            foreach (Card card1 in library.m_cards)
            {
                if ((card1.CalcElement() & checkElement) != 0)
                {
                    libraryGainValue++;
                }
            }
            foreach (Card card2 in hand.m_cards)
            {
                // The card itself is left out of the count but not out of the divisor, so it still
                // lowers the hand fraction.
                if (card2 != card && (card2.CalcElement() & checkElement) != 0)
                {
                    handGainValue++;
                }
            }
            // An empty library leaves the fraction at 0 instead of dividing.
            if (library.m_cards.Count > 0)
            {
                libraryGainValue /= library.m_cards.Count;
            }
            handGainValue /= hand.m_cards.Count;
            AICasterWatcher watcher = card.GetCaster().m_aiWatcher;
            float terminalRound = GetLifeCycle(card);
            float usingCastTimes = watcher.m_castTimesPR;
            float healpoints = PASSIVE_HEALPOINT * healLevel * INFLUENCE_RATE_CARD;
            // Library matches count over the whole life cycle, hand matches only once. For
            // example, level 2 gives 50 * 2 * 0.8 = 80 points; with a life cycle of 3, 1 cast per
            // round, library fraction 0.5 and hand fraction 0.25, the result is 120 + 20 = 140,
            // truncated to an integer.
            float returnValue = (int)((healpoints * terminalRound * usingCastTimes * libraryGainValue) + (healpoints * usingCastTimes * handGainValue));
            return returnValue;
        }
        return 0;
    }
    /// <summary>
    /// Gets the heal ability gain amount.
    /// </summary>
    /// <returns>The heal ability gain amount.</returns>
    /// <param name="card">Card.</param>
    /// <param name="joinElements">Join elements.</param>
    public float GetHealAbilityGainAmount(Card card, CardElement joinElements, float turnRate)
    {
        float gainAmount = 0f;
        int[] compareIDs = GetElementsCompareList(joinElements);
        int length = compareIDs.Length;
        float totalHealAmount = 0f;
        Caster caster = card.GetCaster();
        Place ground = caster.m_ground;
        foreach (Card groundCard in ground.m_cards)
        {
            bool modifyable = false;
            float maxLife = groundCard.CalcMaxLife();
            float lifeDiff = maxLife - groundCard.GetCurrentLife();
            // Only damaged cards are considered; a card at full life adds nothing.
            if (lifeDiff > 0)
            {
                int[] healLevelList = GetElementalHealingLevelList(groundCard.CalcAbility());
                float healLevel;
                // Walks the selected elements from last to first. Each level restores 50 life,
                // until the missing life is filled and the loop stops.
                for (int i = length - 1; i >= 0; i--)
                {
                    healLevel = healLevelList[compareIDs[i]];
                    if (healLevel > 0)
                    {
                        modifyable = true;
                        healLevel *= PASSIVE_HEALPOINT;
                        if (lifeDiff - healLevel > 0)
                        {
                            lifeDiff -= healLevel;
                            totalHealAmount += healLevel;
                        }
                        else
                        {
                            totalHealAmount += lifeDiff;
                            lifeDiff = 0;
                            break;
                        }
                    }
                }
            }
            if (modifyable)
            {
                // Adds the card's cast spend scaled by its life fraction after the assumed
                // healing. For example, max 200, current 100 and one heal of 50 leave a gap of 50,
                // giving spend * 150 / 200.
                gainAmount += (GetBasicCastSpend(groundCard.GetProperty()) * ((maxLife - lifeDiff) / maxLife));
            }
        }
        // The healed life counts at 0.8, is scaled by turnRate, and is converted to mana before
        // being added.
        gainAmount += ManaLifeTransfer(totalHealAmount * INFLUENCE_RATE_CARD * turnRate, caster.m_aiWatcher.m_manaLifeTransferRate);
        return gainAmount;
    }
    /// <summary>
    /// Returns the positions in PASSIVE_CE_COMPARE whose element bits overlap the mask. These
    /// positions also index the level list from GetElementalHealingLevelList.
    /// </summary>
    private int[] GetElementsCompareList(CardElement elements)
    {
        int length = PASSIVE_CE_COMPARE.Length;
        List<int> compareIDs = new List<int>();
        for (int i = 0; i < length; i++)
        {
            if ((elements & PASSIVE_CE_COMPARE[i]) != 0)
            {
                compareIDs.Add(i);
            }
        }
        return compareIDs.ToArray();
    }
    /// <summary>
    /// Always returns five levels in PASSIVE_EH_SEQUENCE order, with 0 where the ability lacks that
    /// element's healing.
    /// </summary>
    private int[] GetElementalHealingLevelList(CardAbility ability)
    {
        List<int> healLevelIDs = new List<int>();
        int length = PASSIVE_EH_SEQUENCE.Length;
        CardAbility findAbility;
        for (int i = 0; i < length; i++)
        {
            findAbility = PASSIVE_EH_SEQUENCE[i];
            if ((ability & findAbility) != 0)
            {
                healLevelIDs.Add(((int)ability & (int)findAbility) >> (PASSIVE_FIRST_SHIFT + i * 2));
            }
            else
            {
                healLevelIDs.Add(0);
            }
        }
        return healLevelIDs.ToArray();
    }
    /// <summary>
    /// Manas the life transfer.
    /// </summary>
    /// <returns>The life transfer.</returns>
    /// <param name="value">Value.</param>
    /// <param name="rate">Rate.</param>
    public float ManaLifeTransfer(float value, float rate, bool toMana = true)
    {
        float rtValue = 0f;
        if (toMana)
        {
            // Life to mana divides by the rate, and mana to life multiplies. For example, 100 life
            // at rate 2 is 50 mana. A zero rate gives infinity or NaN rather than an exception,
            // since this is float division.
            rtValue = value / rate;
        }
        else
        {
            rtValue = value * rate;
        }
        return rtValue;
    }
    /// <summary>
    /// Collects every card with the same id on every Ground in the battle, on either side,
    /// including the card itself if it is in play.
    /// </summary>
    public List<Card> CheckOnlyList(Card card)
    {
        List<Ground> grounds = new List<Ground>();
        card.GetHandler().m_battle.GetDescendantOfType<Ground>(ref grounds);
        List<Card> sameCards = new List<Card>();
        foreach (Ground groundOne in grounds)
        {
            foreach (Card cardOne in groundOne.m_cards)
            {
                if (cardOne.GetProperty().m_id == card.GetProperty().m_id)
                {
                    sameCards.Add(cardOne);
                }
            }
        }
        return sameCards;
    }
    public bool CheckSelfInGround(Card card)
    {
        // Looks only at the owning caster's own ground and stops at the first card with the same
        // id, which may be the card itself.
        LinkedList<Card> cards = card.GetCaster().m_ground.m_cards;
        foreach (Card sameCard in cards)
        {
            if (sameCard.GetProperty().m_id == card.GetProperty().m_id)
            {
                return true;
            }
        }
        return false;
    }
    public int CountSelfInGround(Card card)
    {
        int same = 0;
        LinkedList<Card> cards = card.GetCaster().m_ground.m_cards;
        foreach (Card sameCard in cards)
        {
            if (sameCard.GetProperty().m_id == card.GetProperty().m_id)
            {
                same++;
            }
        }
        return same;
    }
    public bool CheckInDangerLifeRate(Caster caster)
    {
        // Danger starts at 30% of starting life. For example, with 1000 starting life, any life of
        // 300 or less counts as danger.
        if ((caster.m_initLife * DANGERLIFE_RATE) >= caster.m_life)
        {
            return true;
        }
        return false;
    }
    public float GetRitualRoundOpportunity(float remainRound, float compareRound, bool resetable = false)
    {
        // A zero compare round gives the base chance of 0.3.
        if (compareRound == 0)
        {
            return TRIGGER_CONDITIONS_CHANCE;
        }
        if (remainRound >= compareRound)
        {
            // When enough rounds remain, the chance is 1. A resettable ritual can instead be worth
            // the ratio, so 6 rounds against 3 gives 2.
            return !resetable ? BASIC_CARD_CP : remainRound / compareRound;
        }
        // With fewer rounds than needed, the value is clamped to 0.3 whenever it falls outside 0.3
        // to 1. For example, 2 rounds remaining against 4 needed gives 1 - 2 = -1, which becomes
        // 0.3.
        float value = 1f - (compareRound * BASIC_CARD_CP / remainRound);
        if (value < TRIGGER_CONDITIONS_CHANCE || value > BASIC_CARD_CP)
        {
            value = TRIGGER_CONDITIONS_CHANCE;
        }
        return value;
    }
    public float GetCreaturePowerGainBySpell(List<Card> targets, float gainLife, float gainAttack)
    {
        // Any negative buff gives 0, even if the other buff is positive.
        if (gainAttack < 0 || gainLife < 0)
        {
            return 0;
        }
        float gainValue;
        float returnValue = 0f;
        foreach (Card target in targets)
        {
            // Passes 10 as the owner type, so GetLifeCycle takes its terminal-round branch.
            gainValue = GetLifeCycle(target, ASSUME_LIFECYCLE);
            returnValue += (gainValue * gainAttack);
            if (gainLife > 0)
            {
                // Each 50 life gained buys one more round of the boosted attack. For example, life
                // cycle 3, +10 attack, +100 life and base attack 40 give 30 + 2 * 50 = 130.
                returnValue += gainLife / PASSIVE_HEALPOINT * (target.CalcAttack() + gainAttack);
            }
        }
        return returnValue;
    }
}
