/*
 * Tracks card-pool statistics and battle-wide action estimates for one AI caster, then turns them
 * into priority modifiers on that caster's hand. InitProperty must run first. It builds the count
 * dictionary, the averages and the per-round action rates. It then calls
 * GetAllCasterActTimesPerRound, which sorts living casters by whom they target and fills the
 * end-round estimates through CheckEndRound, and finally CheckLifeTransferRate. CheckHandStatus
 * refreshes those estimates, reads each hand card's priorities, and switches four Modifier_AddInt
 * fields plus per-rank cycle modifiers on or off. Other casters' watchers are read through
 * m_aiWatcher, so their m_actTimesPR values feed this watcher's totals.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AICasterWatcher
{
    // 手札には卡牌が複数存在しうるため、卡牌のデータIDにこの文字列を前置して使用する
    private const string CARD_ID = "card_";
    // 同上。卡牌の種族ID
    private const string RACE_ID = "race_";

    // 生命を減らしても許容できる余裕回合数
    private const int KEEPSAVE_ROUND = 3;
    // 回合数予測の補正系數
    private const float ASSUMEROUND_ADJUST_RATE = 0.6f;

    private Caster m_caster;                                    // AI自身の施術者
    /// <summary>
    /// Holds three kinds of key in one dictionary: "race_" plus a race id, the CardType enum name
    /// with no prefix, and "card_" plus a card id. Each value is a float count filled once in
    /// InitProperty.
    /// </summary>
    private Dictionary<string, float> m_cardInfo;               // 種族・タイプ・IDごとの卡牌枚数
    /// <summary>
    /// Each of these four modifiers is null while its effect is off. The matching Handle* method
    /// creates it on the hand and disposes and nulls it again.
    /// </summary>
    private Modifier_AddInt m_modifier;                         // 局面判斷，用於過牌優先。
    private Modifier_AddInt m_modifierWin;                      // 局面判斷，用於詠唱優先。
    private Modifier_AddInt m_modifierStraight;                 // 局面判斷，用於直擊傷害優先。
    private Modifier_AddInt m_modifierNotCycle;                 // 過牌できない卡牌の詠唱優先
    /// <summary>
    /// Per-card cycle-priority modifiers built by CheckCyclePrefer. They are disposed and rebuilt
    /// on every CheckHandStatus call.
    /// </summary>
    private List<Modifier> m_modCycleList;

    public AICasterWatcher(Caster caster)
    {
        // Only the caster is stored here. The dictionary and lists stay null until InitProperty
        // runs, so every lookup method depends on that call having happened.
        this.m_caster = caster;
    }

    /// <summary>
    /// Snapshot taken in InitProperty from library then hand. It is not refreshed later, so the
    /// counts describe the pool at initialisation.
    /// </summary>
    public List<Card> m_allCards { get; private set; }          // AI自身卡池的全部卡牌（手牌+未使用卡牌）

    public List<Caster> m_currentTargetOnMe { get; private set; }   // 以自己為対象的敵方咒術師
    public List<Caster> m_currentTargetOnTarget { get; private set; } // 和自己同一対手為対象的己方咒術師

    /// <summary>
    /// Kept as a float so that the averages in InitProperty divide in floating point.
    /// </summary>
    public float m_totalCardAmount { get; private set; }        // 全部卡池的個數
    /// <summary>
    /// Computed as action gain divided by action cost. Casting is assumed to take one third of
    /// these actions and cycling two thirds.
    /// </summary>
    public float m_actTimesPR { get; private set; }             // 每回合的平均施法數
    public float m_castTimesPR { get; private set; }            // 每回合的詠唱次數
    public float m_cycleTimesPR { get; private set; }           // 每回合的過牌次數
    /// <summary>
    /// Sum of m_actTimesPR over every living caster, this one included. The cast and cycle values
    /// keep the same 1:2 split.
    /// </summary>
    public float m_allActTimesPR { get; private set; }          // 整個場的平均施法數（預算的）
    public float m_allCastTimesPR { get; private set; }         // 整個場的詠唱次數
    public float m_allCycleTimesPR { get; private set; }        // 整個場的過牌次数
    public float m_enemyCastTimesPR { get; private set; }       // 和自身對抗的場下咒術師的詠唱次数
    public float m_enemyCycleTimesPR { get; private set; }      // 和自身對抗的場下咒術師的過牌次数
    /// <summary>
    /// Counts only allies whose target differs from this caster's target. Allies sharing the
    /// target, this caster among them, go into m_currentTargetOnTarget instead.
    /// </summary>
    public float m_allyCastTimesPR { get; private set; }        // 以其他対手為対象的己方咒術師的詠唱次数
    public float m_allyCycleTimesPR { get; private set; }       // 以其他対手為対象的己方咒術師的過牌次数
    public float m_currentPlayerAmount { get; private set; }    // 場上的咒術師數
    public float m_currentEnemyAmount { get; private set; }     // 對手方的咒術師數
    /// <summary>
    /// Derived as players minus enemies, so it includes this caster.
    /// </summary>
    public float m_currentAllyAmount { get; private set; }      // 己方咒術師數

    public float m_card_averageCost { get; private set; }       // システム中的全部卡牌的平均費用
    public float m_total_averageAttack { get; private set; }    // システム中的全部卡牌的平均攻撃力
    public float m_creature_averageAttack { get; private set; } // システム中的全部幻獸牌的平均攻撃力
    public float m_creature_averageLife { get; private set; }   // システム中的全部幻獸牌的平均HP
    public float m_eternal_averageLife { get; private set; }    // システム中的全部常在牌的平均HP
    /// <summary>
    /// A value of -1 is a sentinel meaning "not computed yet". CheckLifeTransferRate only fills the
    /// field while it holds that value.
    /// </summary>
    public float m_manaLifeTransferRate { get; private set; }     // マナ⇔ライフの変換レート（パッシブのゲインを含めた既定コストとの比率）

    public int m_assumeEndTargetRound { get; private set; }     // 対手方の終結予想回合数
    public int m_assumeEndSelfRound { get; private set; }       // 自分の終結予想回合数
    public int m_currentTerminalRound { get; private set; }     // 自分と対手の終結予想回合数の小さい方
    /// <summary>
    /// Starts at BLOCK_UPPER_DECREASE and can only move down, so with no blocking card on the
    /// target's ground it stays at that upper bound.
    /// </summary>
    public float m_targetGroundBlockMinRate { get; private set; } // 相手の幻獸牌全体で一番高い防ぐ効果ごとの攻撃力ダウン量

    /// <summary>
    /// 属性情報の初期化処理
    /// </summary>
    public void InitProperty()
    {
        this.m_cardInfo = new Dictionary<string, float>();
        this.m_currentTargetOnMe = new List<Caster>();
        this.m_currentTargetOnTarget = new List<Caster>();
        this.m_modCycleList = new List<Modifier>();
        // Resetting to the sentinel makes CheckLifeTransferRate at the end of this method compute
        // the rate afresh.
        this.m_manaLifeTransferRate = -1.0f;
        float amount = 0.0f;

        this.m_allCards = new List<Card>();
        this.m_allCards.AddRange(this.m_caster.m_library.m_cards);
        this.m_allCards.AddRange(this.m_caster.m_hand.m_cards);
        this.m_totalCardAmount = this.m_allCards.Count;
        foreach (Card card in this.m_allCards)
        {
            PropertyField prop = card.GetProperty();
            // Each key is read, incremented and written back. For example, the first card of race
            // 3 stores "race_3" = 1 and a second one raises it to 2.
            amount = this.GetRaceAmount(prop.m_raceID);
            this.m_cardInfo[RACE_ID + prop.m_raceID.ToString()] = ++amount;
            amount = this.GetTypeAmount(prop.m_type);
            this.m_cardInfo[prop.m_type.ToString()] = ++amount;
            amount = this.GetIdAmount(prop.m_id);
            this.m_cardInfo[CARD_ID + prop.m_id.ToString()] = ++amount;
            if(prop.m_type == CardType.CT_Creature)
            {
                this.m_creature_averageAttack += prop.m_attack;
                this.m_creature_averageLife += prop.m_life;
                // Creature attack is weighted by life/50 in the overall attack average. Example:
                // attack 40 with life 25 adds 40 × 0.5 = 20, while non-creatures add their raw
                // attack.
                this.m_total_averageAttack += prop.m_attack * (prop.m_life / 50f);
            }
            else
            {
                this.m_total_averageAttack += prop.m_attack;
            }
            this.m_eternal_averageLife += prop.m_life;
            this.m_card_averageCost += card.GetProperty().m_cost;
        }
        // Creature averages are divided by the creature count only when there is at least one
        // creature, so a pool without creatures leaves them at their sums.
        amount = this.GetTypeAmount(CardType.CT_Creature);
        if (amount != 0)
        {
            this.m_creature_averageAttack /= amount;
            this.m_creature_averageLife /= amount;
        }
        this.m_card_averageCost /= this.m_totalCardAmount;
        this.m_total_averageAttack /= this.m_totalCardAmount;
        amount = this.m_totalCardAmount - this.GetTypeAmount(CardType.CT_Sorcery);
        // Math.Max with 1 keeps the divisor at least 1 when every card is a sorcery.
        this.m_eternal_averageLife /= Math.Max(amount, 1.0f);
        // Example: an action gain of 6 and an action cost of 2 give 3 actions per round, split
        // into 1 cast and 2 cycles.
        this.m_actTimesPR = this.m_caster.CalcActionGain() / this.GetActionCost();
        this.m_castTimesPR = this.m_actTimesPR / 3;
        this.m_cycleTimesPR = this.m_actTimesPR * 2 / 3;
        // Must run after m_actTimesPR is set, because this caster's own rate is summed there, and
        // after the target lists are created, because they are cleared there.
        this.GetAllCasterActTimesPerRound();
        this.CheckLifeTransferRate();
    }

    /// <summary>
    /// 指定された卡牌タイプ属性の枚数を取得する
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public float GetTypeAmount(CardType type)
    {
        // Returns 0 for any type that had no card in the pool at InitProperty time.
        return this.m_cardInfo.ContainsKey(type.ToString()) ? this.m_cardInfo[type.ToString()] : 0;
    }

    /// <summary>
    /// 指定された種族属性の枚数を取得する
    /// </summary>
    /// <param name="raceId"></param>
    /// <returns></returns>
    public float GetRaceAmount(int raceId)
    {
        return this.m_cardInfo.ContainsKey(RACE_ID + raceId.ToString()) ? this.m_cardInfo[RACE_ID + raceId.ToString()] : 0;
    }

    /// <summary>
    /// 指定された卡牌属性の枚数を取得する
    /// </summary>
    /// <param name="cardId"></param>
    /// <returns></returns>
    public float GetIdAmount(int cardId)
    {
        return this.m_cardInfo.ContainsKey(CARD_ID + cardId.ToString()) ? this.m_cardInfo[CARD_ID + cardId.ToString()] : 0;
    }

    /// <summary>
    /// 混合指定の枚数を取得する
    /// </summary>
    /// <param name="hasRace"></param>
    /// <param name="raceId"></param>
    /// <param name="withType"></param>
    /// <param name="type"></param>
    /// <returns></returns>
    public float GetMixedAmount(bool hasRace, int raceId, bool withType = false, CardType type = CardType.CT_Creature)
    {
        // With hasRace false the race test is inverted, so cards whose race differs from raceId
        // are counted. withType adds a card-type filter on top. Values are read live from the
        // snapshot cards.
        float am = 0;
        foreach (Card c in this.m_allCards)
        {
            if ((hasRace && c.GetProperty().m_raceID == raceId) || (!hasRace && c.GetProperty().m_raceID != raceId))
            {
                if (!withType || (withType && c.GetProperty().m_type == type))
                {
                    ++am;
                }
            }
        }
        return am;
    }

    /// <summary>
    /// 獲取指定屬性的卡牌個數（可以避免：指定火水地風+光的場合，同時持有多屬性卡牌被重復計算的問題）
    /// </summary>
    /// <param name="elements"></param>
    /// <returns></returns>
    public float GetElementsAmount(CardElement elements)
    {
        float am = 0;
        foreach (Card c in this.m_allCards)
        {
            // Tests the element flags bitwise, so a card matching several requested elements is
            // still counted once. For example, asking for fire|light counts a fire-and-light card
            // one time.
            if(((int)c.CalcElement() & (int)elements) != 0)
            {
                ++am;
            }
        }
        return am;
    }

    /// <summary>
    /// 從種類中檢索場上的咒術師
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public List<Caster> GetCastersByType(SearchType type)
    {
        // Picks a root object by search type and collects every Caster beneath it. An unmatched
        // type leaves the root null and returns an empty list.
        List<Caster> ret = new List<Caster>();
        BattleObject bo = null;
        if (type == SearchType.Ally)
        {
            bo = this.m_caster.m_team;
        }
        else if (type == SearchType.Enemy)
        {
            bo = this.GetTarget().m_team;
        }
        else if (type == SearchType.All)
        {
            bo = this.m_caster.GetHandler().m_battle;
        }
        else if (type == SearchType.Self)
        {
            bo = this.m_caster;
        }
        else if (type == SearchType.Target)
        {
            bo = this.GetTarget();
        }
        if (bo != null)
        {
            bo.GetDescendantOfType<Caster>(ref ret);
        }
        return ret;
    }

    /// <summary>
    /// 獲取対象咒術師
    /// </summary>
    /// <param name="caster"></param>
    /// <returns></returns>
    private Caster GetTarget(Caster caster = null)
    {
        // With no argument the target of this watcher's own caster is returned.
        if (caster == null)
        {
            caster = this.m_caster;
        }
        return this.m_caster.GetHandler().m_battleController.GetTarget(caster);
    }

    /// <summary>
    /// 獲取1回施法所需的行動量
    /// </summary>
    /// <returns></returns>
    private float GetActionCost()
    {
        return this.m_caster.GetHandler().m_battleController.GetActionCost();
    }

    /// <summary>
    /// 每回合預定對手的施法次数
    /// </summary>
    /// <returns></returns>
    public float GetTargetActTimesPerRound()
    {
        // Reads the rate computed by the target's own watcher during its InitProperty.
        return this.GetTarget().m_aiWatcher.m_actTimesPR;
    }

    /// <summary>
    /// 每回合預定対手的唱える次数
    /// </summary>
    /// <returns></returns>
    public float GetTargetCastTimesPerRound()
    {
        return this.GetTarget().m_aiWatcher.m_castTimesPR;
    }

    /// <summary>
    /// 获取每回合预定的手詠卡数
    /// </summary>
    /// <returns></returns>
    public float GetTargetCycleTimesPerRound()
    {
        return this.GetTarget().m_aiWatcher.m_cycleTimesPR;
    }

    /// <summary>
    /// 预定受自身技能的对手伤害值
    /// </summary>
    /// <param name="round"></param>
    /// <returns></returns>
    public float GetResistDamage(int round)
    {
        // Sums the expected mana output of every living other caster that targets this one. Each
        // caster's output is its action gain times the smaller of round and that caster's own
        // assumed end round.
        float ret = 0.0f;
        AI_Parameter para = AI_Parameter.GetInstance();
        BattleHandler handler = this.m_caster.GetHandler();
        List<Caster> castereList = new List<Caster>();

        handler.m_battle.GetDescendantOfType<Caster>(ref castereList);
        foreach (Caster c in castereList)
        {
            if (c != this.m_caster && !c.m_dead && handler.m_battleController.GetTarget(c) == this.m_caster)
            {
                // Example: gain 4, round 5 and an assumed end round of 3 give 12 mana. That amount
                // is converted to life at this watcher's transfer rate and then passed through
                // GetLifeInfluence.
                ret += para.GetLifeInfluence(para.ManaLifeTransfer(c.CalcActionGain() * Math.Min(round, c.m_aiWatcher.m_assumeEndSelfRound), this.m_manaLifeTransferRate, false), true);
            }
        }
        return ret;
    }

    /// <summary>
    /// 獲取自己的詛い度傷害
    /// </summary>
    /// <param name="round"></param>
    /// <returns></returns>
    public float GetResistLoseLife(int round)
    {
        // Without a ShadowErodingEffect attached, no erosion damage is expected and the method
        // returns 0.
        ShadowErodingEffect erode = this.m_caster.GetAttachment<ShadowErodingEffect>();
        if (erode != null)
        {
            AI_Parameter para = AI_Parameter.GetInstance();
            return para.GetErodingGainValue(erode.m_stack, round);
        }
        return 0.0f;
    }

    /// <summary>
    /// 預定生命周期幻獸的受攻撃回数
    /// </summary>
    /// <param name="round"></param>
    /// <returns></returns>
    public float GetUnderAttackTimes(int round)
    {
        // For each living caster that targets this one, adds its watcher's ally cast rate times
        // round, plus the life cycle of each creature on its ground capped at round.
        float ret = 0.0f;
        AI_Parameter para = AI_Parameter.GetInstance();
        BattleHandler handler = this.m_caster.GetHandler();
        List<Caster> castereList = new List<Caster>();

        handler.m_battle.GetDescendantOfType<Caster>(ref castereList);
        foreach (Caster c in castereList)
        {
            if (c != this.m_caster && !c.m_dead && handler.m_battleController.GetTarget(c) == this.m_caster)
            {
                ret += (c.m_aiWatcher.m_allyCastTimesPR * round);
                foreach (Card card in c.m_ground.m_cards)
                {
                    if (card.GetProperty().m_type == CardType.CT_Creature)
                    {
                        ret += Math.Min(para.GetLifeCycle(card, 0), round);
                    }
                }
            }
        }
        return ret;
    }

    /// <summary>
    /// 指定したライフを失っても許容できるかを判定する
    /// </summary>
    /// <param name="loseSelfLife"></param>
    /// <param name="loseTargetLife"></param>
    /// <param name="rangeAtk"></param>
    /// <returns></returns>
    public bool CheckAllowLoseLife(float loseSelfLife, float loseTargetLife = 0.0f, bool rangeAtk = false)
    {
        int aliveAlly = (int)this.m_currentAllyAmount;

        // For an area attack, every living caster whose life is at or below loseTargetLife is
        // treated as killed. An own-team death counts -1 and any other team's death counts +1, and
        // the move is rejected when own losses outnumber enemy losses.
        if (rangeAtk)
        {
            BattleHandler bh = this.m_caster.GetHandler();
            int castSelf = 0; 
            foreach (Team team in bh.m_battle.m_teams)
            {
                foreach (Caster caster in team.m_casters)
                {
                    if (!caster.m_dead && caster.m_life <= loseTargetLife)
                    {
                        if (team == this.m_caster.m_team)
                        {
                            --aliveAlly;
                            --castSelf;
                        }
                        else
                        {
                            ++castSelf;
                        }
                    }
                }
            }
            if (castSelf < 0)
            {
                return false;
            }
        }
         
        // aiRound is -1, so CheckEndRound skips the target side and computes only selfRound, using
        // life shifted down by the loss.
        int selfRound = 0;
        int aiRound = -1;
        // Example: life 20 and a loss of 5 leave 15. One attacker with gain 2 and 5 banked action
        // gives speed 3 and 15 - 5 × 0.6 = 12 life, so the result is ceil(12 / 1.8) = 7, which
        // exceeds 3 and returns true.
        this.CheckEndRound(ref selfRound, ref aiRound, -loseSelfLife, -loseTargetLife, true);

        // 余裕3回合より多い場合は許容値
        if (selfRound > KEEPSAVE_ROUND)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 是否有進入危険回合的抵抗留在更改的生命（含去對手的預計）
    /// </summary>
    /// <param name="shiftLife"></param>
    /// <returns></returns>
    public bool CheckSelfRoundRisk(float shiftLife)
    {
        // Returns true when, with life shifted by shiftLife (positive or negative), the estimated
        // self end round still exceeds KEEPSAVE_ROUND.
        int selfRound = 0;
        int aiRound = -1;
        this.CheckEndRound(ref selfRound, ref aiRound, shiftLife, 0, true);
        if (selfRound > KEEPSAVE_ROUND)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 是否有戦技終了判斷（留在更改的生命狀況判斷）
    /// </summary>
    /// <param name="selfRound"></param>
    /// <param name="targetRound"></param>
    /// <param name="shiftSelfLife"></param>
    /// <param name="shiftTargetLife"></param>
    /// <param name="lifeOnly"></param>
    public void CheckEndRound(ref int selfRound, ref int targetRound, float shiftSelfLife = 0, float shiftTargetLife = 0, bool lifeOnly = false)
    {
        // A negative selfRound or targetRound on input skips that side and leaves the value
        // untouched. Any non-negative input is overwritten with an estimate of at least 1 round.
        float cost = this.GetActionCost();
        Caster target = this.GetTarget();

        if (targetRound >= 0)
        {
            float actionSpeed = 1.0f;
            // The shift lets callers ask "what if the target had this much more or less life".
            float assumeLife = target.m_life + shiftTargetLife;
            if (assumeLife > 0)
            {
                // This list holds allies attacking the same target, this caster included. Their
                // banked action is subtracted as immediate damage and their gain is added to the
                // per-round speed.
                foreach (Caster caster in this.m_currentTargetOnTarget)
                {
                    actionSpeed += caster.CalcActionGain();
                    assumeLife -= caster.m_action * ASSUMEROUND_ADJUST_RATE;
                }
                // actionSpeed starts at 1, so the divisor is never zero. Remaining life at or
                // below zero means the end is expected within 1 round.
                targetRound = assumeLife > 0 ? Utils.CeilToInt(assumeLife / (actionSpeed * ASSUMEROUND_ADJUST_RATE)) : 1;
                if (!lifeOnly)
                {
                    // Unless lifeOnly is set, a deck-out estimate also applies: library cards
                    // minus the actions already banked, spread over the caster's actions per
                    // round.
                    int moreCastAmount = target.m_action > 0 ?
                        target.m_library.m_cards.Count - Utils.FloorToInt(target.m_action / cost) :
                        target.m_library.m_cards.Count;

                    if (moreCastAmount > 0)
                    {
                        // Falls back to gain divided by cost, floored at 0.001, when the watcher's
                        // rate is 0. Example: 10 library cards, 4 banked action and cost 2 leave 8
                        // cards, and at 3 actions per round that is ceil(2.67) = 3 rounds.
                        moreCastAmount = Utils.CeilToInt(moreCastAmount / (target.m_aiWatcher.m_actTimesPR != 0 ? target.m_aiWatcher.m_actTimesPR : Math.Max(target.CalcActionGain() / cost, 0.001f)));
                    }
                    else
                    {
                        moreCastAmount = 1;
                    }
                    // The smaller of the life-based and deck-based estimates is kept.
                    targetRound = Math.Min(targetRound, moreCastAmount);
                }
            }
            else
            {
                targetRound = 1;
            }
        }

        if (selfRound >= 0)
        {
            float actionSpeed = 1.0f;
            // Same calculation as the target side, but using this caster's life and the enemies
            // that target it.
            float assumeLife = this.m_caster.m_life + shiftSelfLife;
            if (assumeLife > 0)
            {
                // Only enemies that target this caster, as collected by
                // GetAllCasterActTimesPerRound, count toward the damage against it.
                foreach (Caster caster in this.m_currentTargetOnMe)
                {
                    actionSpeed += caster.CalcActionGain();
                    assumeLife -= caster.m_action * ASSUMEROUND_ADJUST_RATE;
                }
                selfRound = assumeLife > 0 ? Utils.CeilToInt(assumeLife / (actionSpeed * ASSUMEROUND_ADJUST_RATE)) : 1;
                if (!lifeOnly)
                {
                    int moreCastAmount = this.m_caster.m_action > 0 ?
                        this.m_caster.m_library.m_cards.Count - Utils.FloorToInt(this.m_caster.m_action / cost) :
                        this.m_caster.m_library.m_cards.Count;

                    if (moreCastAmount > 0)
                    {
                        // The same deck-out estimate as the target side, using this watcher's own
                        // rate and this caster's library and banked action.
                        moreCastAmount = Utils.CeilToInt(moreCastAmount / (this.m_actTimesPR != 0 ? this.m_actTimesPR : Math.Max(this.m_caster.CalcActionGain() / cost, 0.001f)));
                    }
                    else
                    {
                        moreCastAmount = 1;
                    }
                    selfRound = Math.Min(selfRound, moreCastAmount);
                }
            }
            else
            {
                selfRound = 1;
            }
        }
    }

    /// <summary>
    /// 整場自分と相手のコストと回転数を獲得し参照平均を算出する
    /// </summary>
    private void GetAllCasterActTimesPerRound()
    {
        // Reads other watchers' m_actTimesPR, which is still 0 for any watcher whose InitProperty
        // has not run yet.
        BattleHandler handler = this.m_caster.GetHandler();
        Caster target = this.GetTarget();
        float totalAction = 0;
        float enemyAction = 0;
        float ralyAction = 0;
        this.m_currentPlayerAmount = 0;
        this.m_currentEnemyAmount = 0;
        // Lists and counts are rebuilt from scratch on every call, so casters that died drop out.
        this.m_currentTargetOnMe.Clear();
        this.m_currentTargetOnTarget.Clear();

        foreach (Team team in handler.m_battle.m_teams)
        {
            foreach (Caster caster in team.m_casters)
            {
                if (!caster.m_dead)
                {
                    totalAction += caster.m_aiWatcher.m_actTimesPR;
                    ++this.m_currentPlayerAmount;
                    if (caster.m_team != this.m_caster.m_team)
                    {
                        enemyAction += caster.m_aiWatcher.m_actTimesPR;
                        ++this.m_currentEnemyAmount;
                        // An enemy goes into m_currentTargetOnMe only when its current target is
                        // this caster.
                        if (this.GetTarget(caster) == this.m_caster)
                        {
                            this.m_currentTargetOnMe.Add(caster);
                        }
                    }
                    else
                    {
                        // An ally, this caster included, goes into m_currentTargetOnTarget when it
                        // shares the current target. Otherwise its rate counts toward the ally
                        // cast and cycle figures.
                        if (this.GetTarget(caster) == target)
                        {
                            this.m_currentTargetOnTarget.Add(caster);
                        }
                        else
                        {
                            ralyAction += caster.m_aiWatcher.m_actTimesPR;
                        }
                    }
                }
            }
        }
        // Each group is only written when its sum is nonzero, so a zero sum keeps the previous
        // values.
        if (totalAction != 0)
        {
            this.m_allActTimesPR = totalAction;
            this.m_allCastTimesPR = totalAction / 3;
            this.m_allCycleTimesPR = totalAction * 2 / 3;
        }
        if (enemyAction != 0)
        {
            this.m_enemyCastTimesPR = enemyAction / 3;
            this.m_enemyCycleTimesPR = enemyAction * 2 / 3;
        }
        if (ralyAction != 0)
        {
            this.m_allyCastTimesPR = ralyAction / 3;
            this.m_allyCycleTimesPR = ralyAction * 2 / 3;
        }
        this.m_currentAllyAmount = this.m_currentPlayerAmount - this.m_currentEnemyAmount;

        // Both inputs are 0, so both sides are computed, including the deck-out limit.
        int selfRound = 0;
        int aiRound = 0;
        this.CheckEndRound(ref selfRound, ref aiRound);

        this.m_assumeEndSelfRound = selfRound;
        this.m_assumeEndTargetRound = aiRound;
    }

    /// <summary>
    /// 対手的終結回合
    /// </summary>
    /// <returns></returns>
    private int CheckTargetTerminalRound()
    {
        int ret = 0;
        Caster target = this.GetTarget();
        float assumeSelfLife = target.m_life;
        float assumeSelfCast = 0.0f;
        float assumeSelfCycle = 0.0f;
        float castCnt = 0.0f;
        float cycleCnt = 0.0f;
        float cost = 0;
        foreach (Card card in this.m_caster.m_hand.m_cards)
        {
            cost = card.CalcCost();
            if(card.IsCastable() && cost > 0)
            {
                assumeSelfCast += cost;
                ++castCnt;
            }
            cost = card.CalcValue();
            if(card.IsCyclable() && cost > 0)
            {
                assumeSelfCycle += cost;
                ++cycleCnt;
            }
        }
        float actioncost = this.GetActionCost();
        if(assumeSelfCast > 0 && castCnt > 0)
        {
            assumeSelfCast /= (castCnt * actioncost);
        }
        else
        {
            assumeSelfCast = 1;
        }
        if(assumeSelfCycle > 0 && cycleCnt > 0)
        {
            assumeSelfCycle /= (cycleCnt * actioncost);
        }
        else
        {
            assumeSelfCycle = 1;
        }
        float resistLifeGain = AI_Parameter.GetInstance().ManaLifeTransfer(assumeSelfLife, this.m_manaLifeTransferRate, true);
        float assumeCast = resistLifeGain / assumeSelfCast;
        float assumeCycle = (resistLifeGain - this.m_caster.m_mana) / assumeSelfCycle;
        if(assumeCycle < 0)
        {
            assumeCycle = 0;
        }
        float addGain = this.m_caster.CalcActionGain();
        if(addGain == 0)
        {
            addGain = 1;
        }
        ret = Utils.CeilToInt((assumeCast + assumeCycle - this.m_caster.m_action - addGain) / addGain);

        int moreCastAmount = target.m_library.m_cards.Count - Utils.FloorToInt(target.m_action / this.GetActionCost());
        moreCastAmount = Utils.CeilToInt(moreCastAmount / target.m_aiWatcher.m_actTimesPR);
        ret = Math.Min(ret, moreCastAmount);

        if (ret <= 0f) ret = 1;

        return ret;
    }

    /// <summary>
    /// LPvsMPの交換比率の取得。未取得の場合はデフォのキャストアンドサイクルコストと、パッシブによるゲインから算出する。
    /// </summary>
    private void CheckLifeTransferRate()
    {
        // Example: a full default cost of 10 gives 6 after the 0.6 adjustment. Passives adding 2
        // in total raise it to 8, so the rate is 8 / 10 = 0.8.
        if(this.m_manaLifeTransferRate == -1)
        {
            AI_Parameter para = AI_Parameter.GetInstance();
            // 使う経費の総計
            float full = para.DEFAULT_CAST_MANA + para.DEFAULT_ENERGY_COST;
            // マナを満タン消費したエネルギーサプライ（キャストとサイクルの平均を低めに想定しているのでマイナス補正）
            float all = full * ASSUMEROUND_ADJUST_RATE;
            foreach (CasterPassive p in this.m_caster.m_passiveList)
            {
                // Passive gains for both cast and cycle are added, evaluated with no card.
                all += p.GetGainValue(null, PriorityType.PT_CAST);
                all += p.GetGainValue(null, PriorityType.PT_CYCLE);
            }
            this.m_manaLifeTransferRate = all / full;
        }
    }

    /// <summary>
    /// 対手の地盤に設置されている卡牌のブロックの一番強いものの攻撃力ダウン量
    /// </summary>
    private void CheckTargetGroundBlock()
    {
        AI_Parameter para = AI_Parameter.GetInstance();
        Caster target = this.GetTarget();
        // Keeps the smallest rate over all blocking cards on the target's ground.
        this.m_targetGroundBlockMinRate = para.BLOCK_UPPER_DECREASE;
        float rate = 0;

        foreach (Card card in target.m_ground.m_cards)
        {
            if((card.CalcAbility() & CardAbility.CA_Block) != 0)
            {
                if (card.GetProperty().m_attackable)
                {
                    // Attackable blockers give attack/50 clamped to the lower and upper bounds;
                    // non-attackable blockers use the middle value. For example, attack 20 gives
                    // 0.4 before clamping.
                    rate = card.CalcAttack() / 50f;
                    rate = rate < para.BLOCK_LOWER_DECREASE ? para.BLOCK_LOWER_DECREASE : rate > para.BLOCK_UPPER_DECREASE ? para.BLOCK_UPPER_DECREASE : rate;
                }
                else
                {
                    rate = para.BLOCK_MIDDLE_DECREASE;
                }
                if(rate < this.m_targetGroundBlockMinRate)
                {
                    this.m_targetGroundBlockMinRate = rate;
                }
            }
        }
    }

    /// <summary>
    /// 手牌中の過牌優先卡牌に順位ごとの修正を生成
    /// </summary>
    /// <param name="checkDic"></param>
    private void CheckCyclePrefer(Dictionary<int, List<Card>> checkDic)
    {
        // Modifiers from the previous call are disposed first so that their bonuses do not stack.
        if (this.m_modCycleList.Count > 0)
        {
            foreach (Modifier mod in this.m_modCycleList)
            {
                mod.Dispose();
            }
            this.m_modCycleList.Clear();
        }
        List<int> keys = new List<int>(checkDic.Keys);
        // Keys are sorted in descending order. The highest group gets rank 0 and no modifier, and
        // each lower group gets a larger bonus. Example: keys 30, 20 and 10 give +1 to cards at 20
        // and +2 to cards at 10.
        keys.Sort((x, y) => { return -x.CompareTo(y); });
        List<Card> checkList;
        Modifier_AddInt mod2nd;
        int rank = 0;
        foreach (int priority in keys)
        {
            if(rank > 0)
            {
                checkList = checkDic[priority];
                foreach(Card card in checkList)
                {
                    mod2nd = new Modifier_AddInt(ModifierType.MT_Card_CalcCyclePriority, null, rank);
                    mod2nd.SetTarget(card);
                    this.m_modCycleList.Add(mod2nd);
                }
            }
            ++rank;
        }
    }

    /// <summary>
    /// 手牌の状況判斷（只能適用于AI）
    /// </summary>
    public void CheckHandStatus()
    {
        // Round estimates and the block rate are refreshed first because the terminal round and
        // the modifiers below depend on them.
        this.GetAllCasterActTimesPerRound();
        this.CheckTargetGroundBlock();
        this.m_currentTerminalRound = Math.Min(this.m_assumeEndSelfRound, this.m_assumeEndTargetRound);   // 自分と対手の終結予想回合数の小さい方

        Hand hand = this.m_caster.m_hand;
        int cntHasCycle = 0;     // 過牌優先だが過牌できないカードの枚数
        int minCost = 0;
        int minCycle = 0;
        float maxStraightAttack = 0.0f;
        float attack = 0.0f;
        bool hasCast = false;

        PriorityType type;
        int priority;
        int castPriority;
        Dictionary<int, List<Card>> cyclePriorityList = new Dictionary<int, List<Card>>();
        foreach (Card card in hand.m_cards)
        {
            // The out value of the second call decides type, so type reflects the card's preferred
            // action with no forced type.
            castPriority = card.GetPriority(out type, false, PriorityType.PT_CAST);
            priority = card.GetPriority(out type, false, PriorityType.PT_NONE);

            // Cards preferring to cycle are grouped by their cast priority for CheckCyclePrefer.
            // Those that cannot actually be cycled raise the count that triggers the cycle bonus.
            if(type == PriorityType.PT_CYCLE)
            {
                if (!card.IsCyclable())
                {
                    ++cntHasCycle;
                }
                if(!cyclePriorityList.ContainsKey(castPriority))
                {
                    cyclePriorityList.Add(castPriority, new List<Card>() { card });
                }
                else
                {
                    cyclePriorityList[castPriority].Add(card);
                }
            }
            else if(!hasCast && type == PriorityType.PT_CAST && !card.IsCyclable())
            {
                hasCast = true;
            }

            // Tracks the strongest attackable sorcery in hand for the straight-attack decision.
            if (card.GetProperty().m_type == CardType.CT_Sorcery && card.GetProperty().m_attackable)
            {
                attack = card.CalcAttack();
                if (attack > maxStraightAttack)
                {
                    maxStraightAttack = attack;
                }
            }

            // Despite their names, minCost and minCycle keep the largest cast priority and the
            // largest overall priority seen, both starting from 0.
            if (castPriority > minCost)
            {
                minCost = castPriority;
            }
            if (priority > minCycle)
            {
                minCycle = priority;
            }
        }
        this.CheckCyclePrefer(cyclePriorityList);
        // When the best cast priority beats the best overall priority, one more card is counted
        // toward the cycle bonus.
        if (minCost > minCycle)
        {
            ++cntHasCycle;
        }
        if (cntHasCycle > 0)
        {// ドロー必要な
            // The bonus scales linearly. For example, 2 counted cards give twice
            // CYCLE_PREFER_PRIORITY.
            int addNumber = AI_Parameter.GetInstance().CYCLE_PREFER_PRIORITY * cntHasCycle;
            this.HandleModifier(true, addNumber);
        }
        else
        {
            this.HandleModifier(false);
        }
        int nearlyWinPriorityAdd = AI_Parameter.GetInstance().GetNearlyEndCastPriority(this.m_currentTerminalRound, null);
        if (nearlyWinPriorityAdd > 0)
        {
            this.HandleModifierWin(true, nearlyWinPriorityAdd);
        }
        else
        {
            this.HandleModifierWin(false, nearlyWinPriorityAdd);
        }
        // The straight-attack bonus is on when the terminal round is at most 1 or when some
        // sorcery's attack reaches the target's current life.
        if (this.m_currentTerminalRound > 1 && maxStraightAttack < this.GetTarget().m_life)
        {
            this.HandleModifierStraightAttack(false);
        }
        else
        {
            this.HandleModifierStraightAttack(true);
        }

        this.HandleModifierNotCycleImproveCast(hasCast);
    }

    /// <summary>
    /// 過牌時の優先順位の増分処理
    /// </summary>
    /// <param name="on"></param>
    /// <param name="addNumber"></param>
    private void HandleModifier(bool on, int addNumber = 0)
    {
        // The modifier is created once and attached to the hand. Later calls only update
        // AddNumber, and turning it off disposes and nulls it so that the next "on" recreates it.
        if (on)
        {
            if (this.m_modifier == null)
            {
                this.m_modifier = new Modifier_AddInt(ModifierType.MT_Card_CalcCyclePriority, null, addNumber);
                this.m_modifier.SetTarget(this.m_caster.m_hand);
            }
            else
            {
                this.m_modifier.AddNumber = addNumber;
            }
        }
        else
        {
            if (this.m_modifier != null)
            {
                this.m_modifier.Dispose();
                this.m_modifier = null;
            }
        }
    }
    
    /// <summary>
    /// 終結回合が近い場合の詠唱優先処理
    /// </summary>
    /// <param name="on"></param>
    /// <param name="addNumber"></param>
    private void HandleModifierWin(bool on, int addNumber = 0)
    {
        // Same create-update-dispose lifecycle as HandleModifier, but it adds to cast priority for
        // the near-end bonus.
        if (on)
        {
            if (this.m_modifierWin == null)
            {
                this.m_modifierWin = new Modifier_AddInt(ModifierType.MT_Card_CalcCastPriority, null, addNumber);
                this.m_modifierWin.SetTarget(this.m_caster.m_hand);
            }
            else
            {
                this.m_modifierWin.AddNumber = addNumber;
            }
        }
        else
        {
            if (this.m_modifierWin != null)
            {
                this.m_modifierWin.Dispose();
                this.m_modifierWin = null;
            }
        }
    }

    /// <summary>
    /// 過牌できないカードの詠唱優先処理
    /// </summary>
    /// <param name="on"></param>
    private void HandleModifierNotCycleImproveCast(bool on)
    {
        // Uses a fixed CAST_NOTCYCLE_PRIORITY value and, unlike HandleModifier, is not updated
        // while already on. CheckNotCycle limits the bonus to cards that cannot be cycled.
        if (on)
        {
            if (this.m_modifierNotCycle == null)
            {
                this.m_modifierNotCycle = new Modifier_AddInt(ModifierType.MT_Card_CalcCastPriority, null, AI_Parameter.GetInstance().CAST_NOTCYCLE_PRIORITY);
                this.m_modifierNotCycle.m_checkDelegate = this.CheckNotCycle;
                this.m_modifierNotCycle.SetTarget(this.m_caster.m_hand);
            }
        }
        else
        {
            if (this.m_modifierNotCycle != null)
            {
                this.m_modifierNotCycle.Dispose();
                this.m_modifierNotCycle.m_checkDelegate = null;
                this.m_modifierNotCycle = null;
            }
        }
    }

    /// <summary>
    /// 幻獸卡以外的詠唱優先処理
    /// </summary>
    /// <param name="on"></param>
    private void HandleModifierStraightAttack(bool on)
    {
        // Adds CAST_TOWIN_PRIORITY only to cards that CheckStraightAttack accepts, so the bonus
        // reaches only sorceries able to finish the target.
        if (on)
        {
            if (this.m_modifierStraight == null)
            {
                this.m_modifierStraight = new Modifier_AddInt(ModifierType.MT_Card_CalcCastPriority, null, AI_Parameter.GetInstance().CAST_TOWIN_PRIORITY);
                this.m_modifierStraight.m_checkDelegate = this.CheckStraightAttack;
                this.m_modifierStraight.SetTarget(this.m_caster.m_hand);
            }
        }
        else
        {
            if (this.m_modifierStraight != null)
            {
                this.m_modifierStraight.Dispose();
                this.m_modifierStraight.m_checkDelegate = null;
                this.m_modifierStraight = null;
            }
        }
    }

    /// <summary>
    /// 快攻检查符合条件卡牌
    /// </summary>
    /// <param name="bo"></param>
    /// <param name="type"></param>
    /// <returns></returns>
    private bool CheckStraightAttack(BattleObject bo, ModifierType type)
    {
        // Any object that is not a Card is rejected. The attack is compared with the target's life
        // at check time, not at modifier creation.
        Card check = bo as Card;
        if(check == null)
        {
            return false;
        }
        if(check.GetProperty().m_type == CardType.CT_Sorcery && check.GetProperty().m_attackable)
        {
            if (check.CalcAttack() >= this.GetTarget().m_life)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 未持過詠唱卡優先判斷
    /// </summary>
    /// <param name="bo"></param>
    /// <param name="type"></param>
    /// <returns></returns>
    private bool CheckNotCycle(BattleObject bo, ModifierType type)
    {
        // Any object that is not a Card is rejected. A card qualifies while IsCyclable returns
        // false.
        Card check = bo as Card;
        if (check != null)
        {
            if(!check.IsCyclable())
            {
                return true;
            }
        }
        return false;
    }
}
