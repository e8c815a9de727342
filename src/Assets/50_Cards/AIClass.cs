/*
 * Defines creature cards, each overriding hooks of a Creature base. OnCastCalculate,
 * OnGainValueCalculate and OnCycleCalculate add estimated costs and gains into ref accumulators
 * that rate a card for AI decisions. OnActivated, OnDeactivated and OnChangeCaster attach, detach
 * and retarget modifiers or battle-event handlers. The in-battle effects live in AttackImpl,
 * CycleImpl and event callbacks, which stack ShadowErodingEffect or PowerOfDemonEffect
 * attachments, move life, or change cost and attack. Several cards key their rules on race IDs 13,
 * 3, 1 and 14 and on CardType.CT_Mortal.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Grants joined abilities and +10 attack to race-13 cards of its caster through two modifiers, and
/// counts attached availability flags to refresh the attack modifier's targets.
/// </summary>
public class CaptainImp : Creature {
	// 船长小鬼
	private Modifier_Join m_modifier;
	/// <summary>
	/// Adds 10 to the attack of race-13 cards; it is also null while inactive, which the attach and
	/// detach handlers check before using it.
	/// </summary>
	private Modifier_Add m_modifierAtk;
	/// <summary>
	/// Number of attached Modifier_Flag objects that have MT_Card_IsAvailable in their mask and
	/// Flag false; only its changes from 0 to 1 and from 1 to 0 trigger a refresh.
	/// </summary>
	private int m_sealCount;
    public override int OnCastCalculate(ref float manaCost , ref float actionCost , ref float otherCost , ref float gainValue) {
        AI_Parameter inst = AI_Parameter.GetInstance();
        AICasterWatcher watcher = this.GetCaster().m_aiWatcher;
        Caster c = this.GetCaster();
        int b_lifeCycle = inst.GetLifeCycle( this , Card.AILifeCycleType.ALCT_Basic );
        float all_amount = watcher.GetRaceAmount( 13 );
        int my_amount = 0;
        List<Card> board = new List<Card>();
        board.AddRange( c.m_ground.m_cards );
        board.AddRange( c.m_hand.m_cards );
        foreach( Card card in board ) {
            if( card.GetProperty().m_raceID == 13 ) {
                ++my_amount;
            }
        }
        // Share of the race-13 cards counted by the watcher that are not in this caster's ground
        // or hand. Example: all_amount 8, my_amount 3 and m_totalCardAmount 40 give N = 0.125.
        float N = ( all_amount - my_amount ) / watcher.m_totalCardAmount;
        // Continuing the example with b_lifeCycle 4 and m_castTimesPR 2: 4*2*0.125*10 = 10, and
        // the next line adds 3*10 = 30, so 40 goes into the life and mana conversions.
        float new_gainValue = b_lifeCycle * watcher.m_castTimesPR * N * 10f;
        new_gainValue += my_amount * 10f;
        new_gainValue = inst.GetLifeInfluence( new_gainValue , true );
        new_gainValue = inst.ManaLifeTransfer( new_gainValue , watcher.m_manaLifeTransferRate , true );
        gainValue += new_gainValue;
        // The joined-ability bonus is estimated only while this card is not on the ground; the
        // count passed in is own race-13 cards plus the expected share, e.g. 3 + 0.2.
        if( inst.CheckSelfInGround( this ) == false ) {
            float mea_amount = all_amount / watcher.m_totalCardAmount;
            float new_gainValue_2 = inst.GetJoinAbilityGainValue( this , CardAbility.CA_Unblockable | CardAbility.CA_Immortal | CardAbility.CA_Resilience , my_amount + mea_amount );
            gainValue += new_gainValue_2;
        }
        return 0;
    }
    public override void OnGainValueCalculate( ref float gainAttack, ref float gainLife, ref float gainValue, ref float gainTimes, ref int lifeCycle )  
    {
        // Only a card whose own race is 13 rates its attack 10 higher.
        if( this.GetProperty().m_raceID == 13 ) {
            gainAttack += 10f;
        }
    }
    protected override void OnActivated() 
    {
        base.OnActivated();
        Caster c = this.GetCaster();
        // Both modifiers are set on the caster rather than on single cards; the check delegate
        // decides which cards they affect.
        m_modifier = new Modifier_Join( ModifierType.MT_Card_CalcAbility , this , 52 );
        m_modifier.m_checkDelegate = CheckImp;
        m_modifier.SetTarget( c );

	    m_modifierAtk = new Modifier_Add( ModifierType.MT_Card_CalcAttack , this , 10 );
        m_modifierAtk.m_checkDelegate = CheckImp;
        m_modifierAtk.SetTarget( c );
    }
    protected override void OnDeactivated() {
        base.OnDeactivated();
        Caster c = this.GetCaster();
        // Each modifier is detached from the caster it was set on, and its delegate is dropped so
        // it no longer refers to this card.
        m_modifier.DetachFromTarget( c );
        m_modifier.m_checkDelegate = null;
        m_modifier = null;

        m_modifierAtk.DetachFromTarget( c );
        m_modifierAtk.m_checkDelegate = null;
        m_modifierAtk = null;
    }
    protected override void OnChangeCaster()
    {
        base.OnChangeCaster();
        Caster c = this.GetCaster();
        // Dispose and SetTarget reuse the same modifier objects for the new caster, so OnActivated
        // must already have created them.
        m_modifier.Dispose();
        m_modifier.SetTarget( c );

        m_modifierAtk.Dispose();
        m_modifierAtk.SetTarget( c );
    }
    /// <summary>
    /// Accepts only Card objects of race 13; casters and other battle objects never match.
    /// </summary>
    private bool CheckImp( BattleObject bo , ModifierType type ) {
        Card c = bo as Card;
        if( c != null && c.GetProperty().m_raceID == 13 ) {
            return true;
        }
        return false;
    }

    protected override void OnAttachToThis( BattleObject attachedObject )
    {
	    base.OnAttachToThis( attachedObject );
	    Modifier_Flag m_seal = attachedObject as Modifier_Flag;
	    if( m_seal != null && (m_seal.m_modifierTypeMask & ModifierType.MT_Card_IsAvailable) != 0 && m_seal.Flag == false ) {
		    m_sealCount++;
		    // Refreshes only on the first matching flag, since later ones do not change whether
		    // any such flag is present.
		    if( m_modifierAtk != null && m_sealCount == 1 ){
			    m_modifierAtk.InvalidateTargetsStatus();
            }
	    }
    }
    protected override void OnDetachFromThis( BattleObject detachedObject )
    {
	    base.OnDetachFromThis( detachedObject );
	    Modifier_Flag m_seal = detachedObject as Modifier_Flag;
	    if( m_seal != null && (m_seal.m_modifierTypeMask & ModifierType.MT_Card_IsAvailable) != 0 && m_seal.Flag == false ) {
		    // The pre-decrement makes the refresh happen exactly when the last matching flag
		    // leaves.
		    if( --m_sealCount == 0 && m_modifierAtk != null ) {
                m_modifierAtk.InvalidateTargetsStatus();
            }
	    }
    }
}
 
/// <summary>
/// Rates casting by comparing both sides' life and action, and on attack adds 10
/// ShadowErodingEffect stacks to each caster that Macro.TraverseCaster yields.
/// </summary>
public class MaidOfDesperation : Creature {
    public override int OnCastCalculate( ref float manaCost, ref float actionCost, ref float otherCost, ref float gainValue )  
    {
        BattleHandler handler = this.GetHandler();
        Caster caster = this.GetCaster();
        AICasterWatcher watcher = caster.m_aiWatcher;
        AI_Parameter param = AI_Parameter.GetInstance();
        Team team = caster.m_team;
        // The basic life cycle is scaled by 10 and rounded up, e.g. 2.3 becomes 23.
        int b_lifeCyclePR = Utils.CeilToInt( param.GetLifeCycle( this , Card.AILifeCycleType.ALCT_Basic ) * 10f );
        float allAmountGain = 0;
        float allAmountCost = 0;
        float oppoAmountGain = 0;
        float oppoAmountCost = 0;
        // Only living casters count. The own team adds life to oppoAmountGain and subtracts action
        // from oppoAmountCost, enemies do the reverse, and each side's m_actionGain is summed as
        // the divisor for the other side's total.
        foreach( Team t in handler.m_battle.m_teams ) {
            foreach( Caster c in t.m_casters ) {
                if( c.m_dead == false ) {
                    if( t == team ) {/* 我方 */
                        oppoAmountGain += c.m_life;
                        oppoAmountCost -= c.m_action;
                        allAmountCost += c.m_actionGain;
                    }
                    else {/* 敌方 */
                        oppoAmountCost += c.m_life;
                        oppoAmountGain -= c.m_action;
                        allAmountGain += c.m_actionGain;
                    }
                }
            }
        }
        // Both totals become ratios, e.g. own life 100 minus enemy action 20, over an enemy action
        // gain of 40, gives 2.
        oppoAmountGain /= allAmountGain;
        oppoAmountCost /= allAmountCost;

        // The ratios are rounded up before the eroding lookup.
        allAmountGain = param.GetErodingGainValue( b_lifeCyclePR , Utils.CeilToInt( oppoAmountGain ) );
        allAmountCost = param.GetErodingGainValue( b_lifeCyclePR , Utils.CeilToInt( oppoAmountCost ) );
        
        allAmountGain = param.ManaLifeTransfer( allAmountGain , watcher.m_manaLifeTransferRate , true );
        allAmountCost = param.ManaLifeTransfer( allAmountCost , watcher.m_manaLifeTransferRate , true );
        // The value derived from oppoAmountCost is added as gain, and the one derived from
        // oppoAmountGain as other cost.
        gainValue += allAmountCost;
        otherCost += allAmountGain;
        return 0;
    }
    protected override void AttackImpl( List<BattleObject> targets )
    {
	    base.AttackImpl( targets );
        BattleHandler handler = this.GetHandler();
        ShadowErodingEffect effect = null;
	    // Each caster reuses one effect, which is created and attached only if missing and then
	    // given 10 more stacks.
	    foreach( Caster c  in Macro.TraverseCaster( this.GetHandler() , this.GetCaster() ) ) {
	        effect = c.GetAttachment<ShadowErodingEffect>();
	        if( effect == null ) {
                effect = new ShadowErodingEffect( this );
                c.AttachObject( (BattleObject)effect );
	        }
	        effect.AddStack( 10 );
	        effect = null;
	    }
    }
}

/// <summary>
/// Unblockable, resilient creature that attacks the traversed caster with the most life and grows a
/// PowerOfDemonEffect on its own caster each cycle.
/// </summary>
public class BaalZebulTheEnvy : Creature {
    /// <summary>
    /// Pairs a caster's team with how many of this card's attacks remain until that caster dies;
    /// the simulation decrements m_value.
    /// </summary>
    public class CheckAimClass {
	    public Team m_team;
	    public int m_value;
	    public CheckAimClass( Team team , int value ) 
        {
            m_team = team;
            m_value = value;
        }
    }
	//	无法阻挡 再生
    public BaalZebulTheEnvy() 
    {
        _SetAbility( CardAbility.CA_Unblockable | CardAbility.CA_Resilience );
    }
    public override int OnCastCalculate( ref float manaCost , ref float actionCost , ref float otherCost , ref float gainValue ) {
        Caster caster = this.GetCaster();
        AI_Parameter param = AI_Parameter.GetInstance();
        AICasterWatcher watch = caster.m_aiWatcher;
        List<CheckAimClass> aims = new List<CheckAimClass>();
        float myAttack = CalcAttack();
        int needRoundDieMaxValue = 0;
        int needRoundDie = 0;
        foreach( Caster c in Macro.TraverseCaster( this.GetHandler() , caster ) ) {
            // Attacks needed at the current attack value, rounded up: life 100 and attack 30 give
            // 4.
            needRoundDie = Utils.CeilToInt( c.m_life / myAttack );
            if( needRoundDie > needRoundDieMaxValue ) {
                needRoundDieMaxValue = needRoundDie;
            }
            aims.Add( new CheckAimClass( c.m_team , needRoundDie ));
        }
        int cycle = param.GetLifeCycle( this , Card.AILifeCycleType.ALCT_SpecialTarget ); 
        int lessRound = needRoundDieMaxValue;
        float costForTarget = 0f;
        float costForCaster = 0f;
        // Simulates attacks on whichever caster has the most rounds left, decrementing it each
        // time, which mirrors GetAttackTarget choosing the highest life. Example: attack 30 and
        // lives 100 and 50 give values 4 and 2; with a cycle of 3 the first caster is hit at
        // rounds 4, 3 and 2, and at round 2 it is reached before the second if it comes first in
        // the list, so the cycle reaches 0 there.
        do {
            foreach( CheckAimClass cac in aims ) {
                if( cac.m_value == lessRound ) {
                    --cac.m_value;
                    --cycle;
                    // Planned damage against own-team casters counts as cost, and damage against
                    // the others counts as gain.
                    if( cac.m_team == caster.m_team ) {/* 我方 */
                        costForCaster += myAttack;
                    }
                    else {
                        costForTarget += myAttack;
                    }
                }
                // Stops mid-pass once the cycle budget is spent; the outer condition then ends the
                // loop.
                if( cycle <= 0 ) {
                    break;
                }
            }
            --lessRound;
        }while( cycle > 0 );
        gainValue += costForTarget;
        otherCost += costForCaster;
        return 0;
    }
    public override int OnCycleCalculate( ref float manaCost , ref float actionCost , ref float otherCost , ref float gainValue ) {
        AI_Parameter param = AI_Parameter.GetInstance();
        AICasterWatcher watch = this.GetCaster().m_aiWatcher;
        // A negative estimate is moved to otherCost as a positive amount, so both outputs only
        // grow.
        float GainVal = param.GetPowerOfDemonValue( 20 , watch.m_total_averageAttack , watch.m_assumeEndTargetRound * watch.m_castTimesPR );
        if( GainVal > 0 ) {
            gainValue += GainVal;
        }else {
            otherCost -= GainVal;
        }
	    return 0;
    }
    protected override void CycleImpl()
    {
	    base.CycleImpl();
        Caster caster = GetCaster();
	    // One effect on the caster is reused, gaining 20 stacks per cycle.
	    PowerOfDemonEffect effect = caster.GetAttachment<PowerOfDemonEffect>();
	    if( effect == null ) {
		    effect = new PowerOfDemonEffect( this );
		    caster.AttachObject( effect );
	    }
	    effect.AddStack( 20 );
    }
    public override List<BattleObject> GetAttackTarget()
    {
        float attackMax = 0;
        Caster target = null;
        // The strict comparison keeps the first caster among equal lives.
        foreach( Caster c in Macro.TraverseCaster( this.GetHandler() , this.GetCaster() ) ) {
            if( c.m_life > attackMax ) {
                attackMax = c.m_life;
                target = c;
            }
        }
        // Attacks whatever TargetCaster returns for this caster, which need not be the caster
        // itself.
        BattleObject attackTarget = target.TargetCaster( this , TargetType.TT_Attack , null , null );
	    return new List<BattleObject>( 1 ){attackTarget};
    }
}
 
/// <summary>
/// Resilient creature that heals itself by the damage of life changes whose m_modder is itself.
/// </summary>
public class Bloody : Creature {
	//	再生
    public Bloody() {
        _SetAbility( CardAbility.CA_Resilience );
    }
    public override void OnGainValueCalculate( ref float gainAttack, ref float gainLife, ref float gainValue, ref float gainTimes, ref int lifeCycle )  
    {
        AI_Parameter param = AI_Parameter.GetInstance();
        AICasterWatcher watch = this.GetCaster().m_aiWatcher;
        float b_lifeCycle = param.GetLifeCycle( this , Card.AILifeCycleType.ALCT_Basic );
        // Estimated life gain is attack times basic life cycle, e.g. 20 * 3 = 60.
        float temp = CalcAttack() * b_lifeCycle;
	    gainLife += temp;
    }
    protected override void OnActivated()
    {
	    base.OnActivated();
        // The handler is registered only while the card is active and is removed in OnDeactivated.
        this.GetHandler().RegisterEvent( BattleEventType.BE_PreLifeChange , this , CheckDamage , null , null );
    }
    protected override void OnDeactivated()
    {
	    base.OnDeactivated();
        this.GetHandler().UnregisterEvent( BattleEventType.BE_PreLifeChange , this , null );
    }
    Response CheckDamage( BattleObject invoker , BattleEventDesc eventDesc , object data )
    {
	    BattleEventDesc_LifeChange desc = eventDesc as BattleEventDesc_LifeChange;
	    // Reacts only before a negative, damage-typed change whose m_modder is this card, healing
	    // by the magnitude, so a change of -25 gives +25 life.
	    if( desc != null &&  desc.m_modder == this && desc.m_currAmount < 0 && Macro.IsNumericType( desc.m_type , NumericType.NT_Damage ) ) {
            GainLifeBy( this , -desc.m_currAmount );
	    }
	    return Response.R_OK;
    }
}
 
/// <summary>
/// Raises the cast estimates of mortal race-13 cards in hand, and on attack drains life from its
/// target for each mortal race-13 card on its ground.
/// </summary>
public class DarkImp : Creature {
    /// <summary>
    /// Adds a converted 30 to the cast gain value of matching hand cards while active.
    /// </summary>
    private Modifier_Add m_modGainValue;
    public override int OnCastCalculate( ref float manaCost, ref float actionCost, ref float otherCost, ref float gainValue ) 
    {
	    AI_Parameter param = AI_Parameter.GetInstance();
        Caster c = GetCaster();
	    // Starts at 1 if this card is itself race 13, then adds one for each mortal race-13 card
	    // on its own ground.
	    float b_lifeCyclePR = GetProperty().m_raceID == 13 ? 1 : 0;
	    LinkedList<Card> board = c.m_ground.m_cards;
	    foreach( Card b in board ) {
		    if( b.GetProperty().m_raceID == 13 && b.GetProperty().m_type == CardType.CT_Mortal ) {
			    ++b_lifeCyclePR;
		    }
	    }
	    if( b_lifeCyclePR > 0 ) {
		    // Each count is worth 30 per basic life cycle, e.g. 2 cards and a cycle of 3 give 180
		    // before the conversions.
		    b_lifeCyclePR *= 30 * param.GetLifeCycle( this , Card.AILifeCycleType.ALCT_Basic );
		    b_lifeCyclePR = param.GetLifeInfluence( b_lifeCyclePR , true );
		    b_lifeCyclePR = param.ManaLifeTransfer( b_lifeCyclePR , c.m_aiWatcher.m_manaLifeTransferRate , true );
		    gainValue += b_lifeCyclePR;
	    }
	    return 0;
    }
    protected override void OnActivated()
    {
	    base.OnActivated();
        Caster c = GetCaster();
	    AI_Parameter param = AI_Parameter.GetInstance();
	    float deltaVal = param.ManaLifeTransfer( param.GetLifeInfluence( 30 , true ) , c.m_aiWatcher.m_manaLifeTransferRate , true );

        m_modGainValue = new Modifier_Add( ModifierType.MT_Card_CalcCastGainValue , this , deltaVal );
        m_modGainValue.m_checkDelegate = CheckCastCard;
        // Targets the hand, so the bonus applies to cards being rated for casting.
        m_modGainValue.SetTarget( c.m_hand );
    }
    protected override void OnDeactivated()
    {
	    base.OnDeactivated();
        Caster c = GetCaster();
        m_modGainValue.DetachFromTarget( c.m_hand );
        m_modGainValue.m_checkDelegate = null;
        m_modGainValue = null;
    }
    protected override void OnChangeCaster()
    {
	    base.OnChangeCaster();
	    Caster c = GetCaster();
        m_modGainValue.Dispose();
        m_modGainValue.SetTarget( c.m_hand );
    }
	bool CheckCastCard( BattleObject bo , ModifierType type )
    {
        // Casts directly, so the hand modifier must pass only Card objects here.
        Card c = (Card)bo;
		return c.GetProperty().m_raceID == 13 && c.GetProperty().m_type == CardType.CT_Mortal ? true : false;
    }
    protected override void AttackImpl( List<BattleObject> targets )
    {
	    base.AttackImpl( targets );
	    StealBlood();
    }
    void StealBlood()
    {
	    float totalCount = 0;
	    Caster caster = GetCaster();
	    LinkedList<Card> board = caster.m_ground.m_cards;
	    foreach( Card c in board ) {
		    if( c.GetProperty().m_raceID == 13 && c.GetProperty().m_type == CardType.CT_Mortal ) {
			    ++totalCount;
		    }
	    }
	    // The drain is 15 per matching card: 3 cards take 45 from the target and give 45 to what
	    // the battle controller returns as that target's target.
	    if( totalCount > 0 ) {
	        totalCount *= 15;
            Caster target = GetTarget();
            target.LoseLifeBy( this , totalCount );
            BattleHandler handler = target.GetHandler();
            Caster anothor = handler.m_battleController.GetTarget( target );
            anothor.GainLifeBy( this , totalCount );
	    }
    }
 }
 
/// <summary>
/// Resilient creature that destroys attacked cards lacking Resilience, and rates casting by the
/// spend of the blockers it could remove.
/// </summary>
public class Nightshadow : Creature {
	//	再生
    public Nightshadow() 
    {
        _SetAbility( CardAbility.CA_Resilience );
    }
    public override int OnCastCalculate(ref float manaCost , ref float actionCost , ref float otherCost , ref float gainValue ) 
    {
	    AI_Parameter param = AI_Parameter.GetInstance();
	    Caster defender = GetTarget();
	    // Limits how many blockers are counted: with a cycle of 2, the loop stops after the second
	    // blocking card.
	    float lessRoundCount = param.GetLifeCycle( this , Card.AILifeCycleType.ALCT_Basic );
	    float myAttack = CalcAttack();
	    float totalCostOfTarget = 0;
	    float castImprovmentOfSelf = 0;
	    LinkedList<Card> board = defender.m_ground.m_cards;
	    foreach( Card c in board ) {
		    if( ( c.CalcAbility() & CardAbility.CA_Block ) != 0 ) {
			    totalCostOfTarget += param.GetBasicCastSpend( c.GetProperty() );
			    castImprovmentOfSelf += myAttack;
			    lessRoundCount -= 1;
			    if( lessRoundCount <= 0 ) {
				    break;
			    }
		    }
	    }
	    if( totalCostOfTarget > 0 ) {
		    castImprovmentOfSelf = param.GetLifeInfluence( param.ManaLifeTransfer( castImprovmentOfSelf , GetCaster().m_aiWatcher.m_manaLifeTransferRate , true ) , true );
		    // Only the excess of the blockers' spend over the converted attack counts, never a
		    // negative amount; 300 against 180 adds 120.
		    gainValue += totalCostOfTarget > castImprovmentOfSelf ? totalCostOfTarget - castImprovmentOfSelf : 0;
	    }
	    return 0;
    }
    protected override void AttackImpl( List<BattleObject> targets )
    {
	    base.AttackImpl( targets );
	    Card target = null;
	    foreach( BattleObject bo in targets ) {
		    target = bo as Card;
		    // Casters and resilient cards in the target list survive.
		    if( target != null && ( target.CalcAbility() & CardAbility.CA_Resilience ) == 0 ) {
			    target.DestroyDirectly( this );
		    }
	    }
    }
}
 
/// <summary>
/// Unblockable creature whose cost drops by 50 for each race 1 or race 14 card on any caster's
/// ground or nether, kept current through place-change events.
/// </summary>
public class PlaneWalker : Creature {
	//	无法阻挡
	//	登场时，场上每有一个人间界卡片，本回合使用这张卡的魔力消耗－50；进场，退场，换位改变
	float m_manaDecrease; 
    public PlaneWalker() 
    {
        _SetAbility( CardAbility.CA_Unblockable );
    }
    public override void OnGainValueCalculate( ref float gainAttack , ref float gainLife , ref float gainValue , ref float gainTimes , ref int lifeCycle) 
    {
        AI_Parameter param = AI_Parameter.GetInstance();
        AICasterWatcher watch = this.GetCaster().m_aiWatcher;
        // Expected life bonus from the share of race 1 and race 14 cards, times the trigger chance
        // and the base life.
        float add = (watch.GetRaceAmount( 1 ) + watch.GetRaceAmount( 14 ))/watch.m_totalCardAmount*param.TRIGGER_CONDITIONS_CHANCE*GetProperty().m_life;
	    gainLife += add;
    }
    public override int OnCastCalculate( ref float manaCost , ref float actionCost , ref float otherCost , ref float gainValue )  {
	    // Example: cost 200 with 3 such cards gives 200 - 150 = 50.
	    float realCostSpend = GetProperty().m_cost - m_manaDecrease;
        if( realCostSpend < 0 ) {
            realCostSpend = 0;
        }
        // The reduced cost is subtracted from the accumulated manaCost, which is kept at zero or
        // above.
        manaCost -= realCostSpend;
        if( manaCost < 0 ) {
            manaCost = 0;
        }
	    return 0;
    }
    protected override void OnBorn()
    {
	    base.OnBorn();
        EventHandler check = CheckHetero;
        // Registered at birth and removed in OnTerminate, so the card follows place changes from
        // birth until it terminates.
        GetHandler().RegisterEvent( BattleEventType.BE_AfterChangePlace , this , check , null , null );
	    InitValue();
    }
    void InitValue()
    {
	    m_manaDecrease = 0;
        BattleHandler handler = GetHandler();
        List<Team> teams = handler.m_battle.m_teams;
        // One list is reused for each caster and cleared after counting, so no card is counted
        // twice.
        List<Card> board = new List<Card>();
	    foreach( Team t in teams ) {
		    foreach( Caster caster in t.m_casters ) {
			    board.AddRange( caster.m_ground.m_cards );
			    board.AddRange( caster.m_nether.m_cards );
			    foreach( Card c in board ) {
				    if( c.GetProperty().m_raceID == 1 || c.GetProperty().m_raceID == 14 ) {
					    ++m_manaDecrease;
                    }
			    }
			    board.Clear();
            }
	    }
	    if( m_manaDecrease > 0 ) {
		    // The count becomes points, so 3 cards give 150; the UI status is refreshed only when
		    // a reduction exists.
		    m_manaDecrease *= 50;
            InvalidateUIStatus();
	    }
    }
    protected override void OnTerminate()
    {
	    base.OnTerminate();
        GetHandler().UnregisterEvent( BattleEventType.BE_AfterChangePlace , this , null );
	    m_manaDecrease = 0;
    }
    public override float GetCost()
    {
	    // Clamped so the cost never goes below zero.
	    return Math.Max( base.GetCost() - m_manaDecrease , 0f );
    }

    Response CheckHetero( BattleObject invoker , BattleEventDesc eventDesc , object data )
    {
	    BattleEventDesc_PlaceChange desc = eventDesc as BattleEventDesc_PlaceChange;
	    Card target = invoker as Card;
	    if( target != null && desc != null ) {
		    // Only moves of race 1 or race 14 cards between different places matter.
		    if( target.GetProperty().m_raceID == 1 || target.GetProperty().m_raceID == 14 ) {
			    if( desc.m_origPlace != desc.m_finalPlace ) {
				    // This card moving from one ground to another triggers a full recount.
				    if( target == this && desc.m_origPlace is Ground && desc.m_finalPlace is Ground ) {
					    InitValue();
				    }else if( desc.m_finalPlace is Nether || desc.m_finalPlace is Ground ) {
					    // Entering ground or nether from elsewhere adds 50; moving between ground
					    // and nether keeps the total.
					    if( !( desc.m_origPlace is Nether || desc.m_origPlace is Ground ) ) {
						    m_manaDecrease += 50;
                            InvalidateUIStatus();
					    }
					    // Any such card reaching the nether restores this card to full life.
					    if( desc.m_finalPlace is Nether ) {
						    GainLifeBy( this , CalcMaxLife() - m_life );
					    }
				    }else if( desc.m_origPlace is Nether || desc.m_origPlace is Ground ) {
					    // Leaving ground or nether for any other place removes 50.
					    m_manaDecrease -= 50;
                        InvalidateUIStatus();
				    }
			    }
		    }
	    }
	    return Response.R_OK;
    }
}
 
public class ShadowCat : Creature {
	//	无法阻挡
	//	自然回复
    public ShadowCat()
    {
        _SetAbility( CardAbility.CA_Unblockable | CardAbility.CA_NatureHealing_I );
    }
}
 
/// <summary>
/// Regenerating creature whose attack grows by 5 at the start of each turn of its caster or its
/// target.
/// </summary>
public class ShadowReaper : Creature {
	//	再生
    float m_gainAttack;
    public ShadowReaper()
    {
        _SetAbility( CardAbility.CA_Regenerate );
    }
    public override void OnGainValueCalculate( ref float gainAttack , ref float gainLife , ref float gainValue , ref float gainTimes , ref int lifeCycle ) 
    {
        gainAttack += 20;
    }
    /// <summary>
    /// The accumulated growth is added on top of the base attack.
    /// </summary>
    public override float GetAttack()
    {
	    return base.GetAttack() + m_gainAttack;
    }
    protected override void OnActivated()
    {
	    base.OnActivated();
        EventHandler check = CheckRound;
        GetHandler().RegisterEvent( BattleEventType.BE_OnBeginTurn , this , check , null , null );
    }
    protected override void OnDeactivated()
    {
	    base.OnDeactivated();
        GetHandler().UnregisterEvent( BattleEventType.BE_OnBeginTurn , this , null );
	    // Growth resets on deactivation, so reactivation starts from the base attack.
	    m_gainAttack = 0;
    }
    Response CheckRound( BattleObject invoker , BattleEventDesc eventDesc , object data )
    {
        Caster caster = (Caster)invoker;
        // Example: after two turns of each side the bonus is 20.
        if( caster == GetCaster() || caster == GetTarget() ) {
            m_gainAttack += 5;
        }
	    return Response.R_OK;
    }
}
 
/// <summary>
/// Rates casting by eroding value over the assumed rounds, and on attack adds one
/// ShadowErodingEffect stack per attacked object to the object's caster.
/// </summary>
public class SkeletonSoldier : Creature {
    public override int OnCastCalculate( ref float manaCost , ref float actionCost , ref float otherCost , ref float gainValue ) {
        AI_Parameter param = AI_Parameter.GetInstance();
        float deltaVal = param.GetErodingGainValue( param.GetLifeCycle( this , Card.AILifeCycleType.ALCT_Basic ) , GetCaster().m_aiWatcher.m_assumeEndTargetRound );
        deltaVal = param.ManaLifeTransfer( deltaVal , GetCaster().m_aiWatcher.m_manaLifeTransferRate , true );
        gainValue += deltaVal;
	    return 0;
    }
    protected override void AttackImpl( List<BattleObject> targets )
    {
	    base.AttackImpl( targets );
	    foreach( BattleObject bo in targets ) {
		    // Casters count directly, cards count through their owning caster, and other objects
		    // are skipped; two card targets of one caster give that caster 2 stacks.
		    Caster c = bo is Caster ? (Caster)bo : ( bo is Card ? ((Card)bo).GetCaster() : null );
		    if( c != null ) {
			    ShadowErodingEffect effect = c.GetAttachment<ShadowErodingEffect>();
			    if( effect == null ) {
				    effect = new ShadowErodingEffect( this );
				    c.AttachObject( effect );
			    }
			    effect.AddStack( 1 );
		    }
	    }
    }
}
 
/// <summary>
/// Unblockable creature that adds eroding stacks to its target for each mortal race-3 card on any
/// ground, capped at 10, and raises such cards' cast estimates in the hand.
/// </summary>
public class SoulOfDeparted : Creature {
	//	无法阻挡
	private Modifier_Add m_modGainValue;
    public SoulOfDeparted()
    {
        _SetAbility( CardAbility.CA_Unblockable );
    }
    public override int OnCastCalculate(ref float manaCost , ref float actionCost , ref float otherCost , ref float gainValue ) 
    {
        AI_Parameter param = AI_Parameter.GetInstance();
	    int b_lifeCyclePR = param.GetLifeCycle( this , Card.AILifeCycleType.ALCT_Basic );
        BattleHandler handler = GetHandler();
        Caster c = GetCaster();
	    int count = 0;
	    foreach( Team t in handler.m_battle.m_teams ) {
		    foreach( Caster caster in t.m_casters ) {
			    foreach( Card card in caster.m_ground.m_cards ) {
				    if( card.GetProperty().m_raceID == 3 && card.GetProperty().m_type == CardType.CT_Mortal ) {
					    ++count;
					    // The three levels of break stop counting at 10 across all teams and
					    // casters.
					    if( count == 10 ) {
						    break;
					    }
				    }
			    }
			    if( count == 10 ) {
				    break;
			    }
		    }
		    if( count == 10 ) {
			    break;
		    }
	    }
	    // The count scales the life cycle, e.g. 4 cards and a cycle of 2 give 8.
	    float deltaVal = param.GetErodingGainValue( count * b_lifeCyclePR , c.m_aiWatcher.m_assumeEndTargetRound );
	    deltaVal = param.ManaLifeTransfer( deltaVal , c.m_aiWatcher.m_manaLifeTransferRate , true );
	    gainValue += deltaVal;

	    return 0;
    }
    protected override void OnActivated()
    {
	    base.OnActivated();
        Caster c = GetCaster();
	    AI_Parameter param = AI_Parameter.GetInstance();
	    float deltaVal = param.GetErodingGainValue( param.GetLifeCycle( this , Card.AILifeCycleType.ALCT_Basic ) , c.m_aiWatcher.m_assumeEndTargetRound );

        // Unlike the cast estimate, the hand bonus uses the life cycle alone, not the card count.
        m_modGainValue = new Modifier_Add( ModifierType.MT_Card_CalcCastGainValue , this , deltaVal );
        m_modGainValue.m_checkDelegate = CheckCastCard;
        m_modGainValue.SetTarget( c.m_hand );
    }
    protected override void OnDeactivated()
    {
	    base.OnDeactivated();
        m_modGainValue.DetachFromTarget( GetCaster().m_hand );
        m_modGainValue.m_checkDelegate = null;
        m_modGainValue = null;
    }
    protected override void OnChangeCaster() 
    {
	    base.OnChangeCaster();
        m_modGainValue.Dispose();
        m_modGainValue.SetTarget( GetCaster().m_hand );
    }

	bool CheckCastCard( BattleObject bo , ModifierType type )
    {
        return ((Card)bo).GetProperty().m_raceID == 3 && ((Card)bo).GetProperty().m_type == CardType.CT_Mortal ? true : false;
    }
    protected override void AttackImpl( List<BattleObject> targets )
    {
	    base.AttackImpl( targets );
	    // Recounts at attack time with the same cap of 10, so the stacks follow the board as it is
	    // at that moment.
	    int count = 0;
	    Caster target = GetTarget();
        BattleHandler handler = GetHandler();
        foreach( Team t in handler.m_battle.m_teams ) {
            foreach( Caster caster in t.m_casters ) {
                foreach( Card card in caster.m_ground.m_cards ) {
                    if( card.GetProperty().m_raceID == 3 && card.GetProperty().m_type == CardType.CT_Mortal ) {
                        ++count;
                        if( count == 10 ) {
                            break;
                        }
                    }
                }
                if( count == 10 ) {
                    break;
                }
            }
            if( count == 10 ) {
                break;
            }
        }
	    // With no target nothing is added; with zero matching cards the effect is still created
	    // and gains 0 stacks.
	    if( target != null ) {
		    ShadowErodingEffect effect = target.GetAttachment<ShadowErodingEffect>();
		    if( effect == null ) {
			    effect = new ShadowErodingEffect( this );
			    target.AttachObject( effect );
		    }
		    effect.AddStack( count );
	    }
    }
}
