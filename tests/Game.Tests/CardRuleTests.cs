/*
 * Tests card rules by building a small two-caster battle from a generated stage, placing cards
 * directly, and then checking life, charges and costs after damage, attacks, turns and casts.
 * MakeBattle registers a fresh stage under a new id in DB_Level's shared map and initializes a
 * BattleHandler. NewBattle begins such a battle with 20-Hound decks and 5000 life, and it stores
 * the handler and both casters in static fields that each test then uses. Put copies a card's
 * table entry, overrides its numbers and puts the card in a caster's hand, and on the ground when
 * asked. The last test instead runs an automatic battle holding one card of every class until it
 * ends.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Newtonsoft.Json;

// 卡牌規則: 吸收、阻擋、再生、療癒、效果的層數與回合、修正器、AI 修正器, 以及放入所有卡牌類別的一場戰鬥
public class CardRuleTests
{
    /// <summary>
    /// Stage ids are taken from this counter with Interlocked.Increment, so each MakeBattle call
    /// registers its stage under a new key (770001, 770002, ...) rather than overwriting another
    /// test's stage, even when calls come from several threads.
    /// </summary>
    static int s_nextStageID = 770000;

    /// <summary>
    /// Returns the id of the first CardList entry whose class name matches, or 0 when none does;
    /// Put then asserts the class name, so a missing class fails there.
    /// </summary>
    static int IdOf(string className)
    {
        foreach (PropertyField pf in DB_Card.GetCardList())
            if (pf.m_className == className) return pf.m_id;
        return 0;
    }

    // A 1 vs 1 battle, set up but not begun; both decks hold the given cards
    static BattleHandler MakeBattle(BattleType type, List<int> deckIDs, int seed, float life, float mana = 1000f)
    {
        // The level table is loaded only when its map is still null, because the new stage is
        // added to s_stageDataMap below.
        if (DB_Level.s_stageDataMap == null)
            DB_Level.InitializeDB();
        var stage = new StageData();
        stage.m_battleType = type;
        stage.m_actionCost = 100;
        // Slot 0 is the main player, with fixed data and AI play; slot 1 is a fixed enemy.
        // NewBattle takes caster 0 as s_me and caster 1 as s_foe.
        stage.m_slotDescriptors.Add(CasterSlotType.CST_PLAYER | CasterSlotType.CST_FIX | CasterSlotType.CST_Group1 | CasterSlotType.CST_MainPlayer | CasterSlotType.CST_AI);
        stage.m_slotDescriptors.Add(CasterSlotType.CST_FIX_ENEMY);
        // One FixData per slot, in slot order. Each gets its own DeckData holding every id of
        // deckIDs, starting action 0, and 300 action per turn against the stage's action cost of
        // 100.
        for (int i = 0; i < 2; ++i)
        {
            var deck = new DeckData();
            foreach (int id in deckIDs) deck.AddID(id);
            stage.m_fixDataList.Add(new FixData { m_initLife = life, m_initMana = mana, m_initAction = 0, m_actionGainPerTurn = 300, m_deck = deck });
        }
        int stageID = Interlocked.Increment(ref s_nextStageID);
        DB_Level.s_stageDataMap[stageID] = stage;
        // The battle is initialized but not begun, so callers must call BeginBattle. The assertion
        // fails the test if InitializeBattle rejects the game data.
        var handler = new BattleHandler(false, true);
        Assert.True(handler.InitializeBattle(new GameData(seed, stageID, stage)));
        return handler;
    }

    // A card of class T with the given numbers (a copy of its table entry), put on the caster's ground or in his hand
    static T Put<T>(Caster caster, bool toGround = true, CardElement element = CardElement.CE_Earth, float attack = 100, float life = 300) where T : Card
    {
        // Serializing and deserializing the table entry yields a separate PropertyField, so the
        // element, attack, life and cost set below never change DB_Card's own entry.
        PropertyField pf = JsonConvert.DeserializeObject<PropertyField>(JsonConvert.SerializeObject(DB_Card.GetPropertyFieldByID(IdOf(typeof(T).Name))));
        Assert.Equal(typeof(T).Name, pf.m_className);
        pf.m_element = element;
        pf.m_attack = attack;
        pf.m_life = life;
        // A cost of 100 and both flags set to true make the card castable and able to attack,
        // whatever its table says.
        pf.m_cost = 100;
        pf.m_castable = true;
        pf.m_attackable = true;
        T card = (T)Activator.CreateInstance(typeof(T));
        card.Initialize(pf);
        // The card always starts in the caster's hand list, with its place set to the hand;
        // PlaceGround is called afterwards only when toGround is true.
        card.Init_SetPlace(caster.m_hand);
        caster.m_hand.m_cards.AddLast(card);
        if (toGround) card.PlaceGround();
        return card;
    }

    /// <summary>
    /// Shared by every test of the class and replaced by each NewBattle call, so a test must call
    /// NewBattle before using them.
    /// </summary>
    static BattleHandler s_handler;
    static Caster s_me, s_foe;

    /// <summary>
    /// Reloads the card table, then begins a seed-3 battle in which both casters have 5000 life and
    /// 20 Hounds.
    /// </summary>
    static void NewBattle()
    {
        DB_Card.InitializeDB();
        var deck = new List<int>();
        for (int i = 0; i < 20; ++i) deck.Add(IdOf("Hound"));
        s_handler = MakeBattle(BattleType.BT_1Pv1M, deck, 3, 5000f);
        s_handler.BeginBattle();
        s_me = s_handler.m_battleController.GetCaster(0);
        s_foe = s_handler.m_battleController.GetCaster(1);
    }

    [Fact]
    public void AbsorbTakesHalfOfTheCastersDamage()
    {
        NewBattle();
        EarthShield shield = Put<EarthShield>(s_me);

        // The shield takes half: of 100 damage, 50 reach the caster (5000 to 4950) and 50 reach
        // the shield (300 to 250).
        s_me.DamageLifeBy(s_foe, 100);
        Assert.Equal(4950f, s_me.m_life);
        Assert.Equal(250f, shield.GetCurrentLife());

        // only damage is shared, not a loss of life
        s_me.LoseLifeBy(s_foe, 100);
        Assert.Equal(4850f, s_me.m_life);
        Assert.Equal(250f, shield.GetCurrentLife());
    }

    [Fact]
    public void MistCanjiGainsAbsorbWhenAnEarthCardEntersItsGround()
    {
        NewBattle();
        MistCanji canji = Put<MistCanji>(s_me, element: CardElement.CE_Water);
        // An earth card arriving on the same ground gives the water MistCanji its absorb, so the
        // next 100 damage splits 50/50 as with EarthShield.
        Put<Hound>(s_me, element: CardElement.CE_Earth);

        s_me.DamageLifeBy(s_foe, 100);
        Assert.Equal(4950f, s_me.m_life);
        Assert.Equal(250f, canji.GetCurrentLife());
    }

    [Fact]
    public void BlockTakesTheCreaturesAttackUnlessUnblockable()
    {
        NewBattle();
        StoneWall wall = Put<StoneWall>(s_me);

        Hound hound = Put<Hound>(s_foe);
        // The wall takes the Hound's 100 attack: its life drops from 300 to 200, and the caster
        // keeps 5000.
        hound.Attack();
        Assert.Equal(5000f, s_me.m_life);
        Assert.Equal(200f, wall.GetCurrentLife());

        ShadowCat cat = Put<ShadowCat>(s_foe);
        // ShadowCat's attack passes the wall: the caster loses the full 100, and the wall stays at
        // 200.
        cat.Attack();
        Assert.Equal(4900f, s_me.m_life);
        Assert.Equal(200f, wall.GetCurrentLife());
    }

    [Fact]
    public void RegenerateHealsFiftyEachTurnOfItsCaster()
    {
        NewBattle();
        IceWolf wolf = Put<IceWolf>(s_me);
        // 300 life minus 120 leaves 180, so regeneration has room to show.
        wolf.DamageLifeBy(s_foe, 120);

        // A turn of the other caster does not regenerate, so life stays at 180.
        s_foe.BeginTurn(1f);
        Assert.Equal(180f, wolf.GetCurrentLife());

        // its own turn: +50, then it attacks and loses 50 as every creature does
        s_me.BeginTurn(1f);
        // The wolf's attack costs the foe 100 (5000 to 4900), and the wolf ends at 180 + 50 - 50 =
        // 180.
        Assert.Equal(4900f, s_foe.m_life);
        Assert.Equal(180f, wolf.GetCurrentLife());
    }

    [Fact]
    public void ElementalHealingHealsWhenTheCasterCastsThatElement()
    {
        NewBattle();
        ShadowCat cat = Put<ShadowCat>(s_me);  // 自然療癒 I
        // Life drops from 300 to 180 so that healing can show.
        cat.DamageLifeBy(s_foe, 120);

        // The nature Hound is put in the hand only, and ForceCast plays it from there; that cast
        // heals the cat by 50 (180 to 230).
        Assert.True(Macro.IsResponseOK(Put<Hound>(s_me, false, CardElement.CE_Nature).ForceCast()));
        Assert.Equal(230f, cat.GetCurrentLife());

        // A fire cast does not match the healing element and leaves the cat at 230.
        Put<Hound>(s_me, false, CardElement.CE_Fire).ForceCast();
        Assert.Equal(230f, cat.GetCurrentLife());

        // the enemy's nature spell does not heal it
        Put<Hound>(s_foe, false, CardElement.CE_Nature).ForceCast();
        Assert.Equal(230f, cat.GetCurrentLife());
    }

    [Fact]
    public void EffectStacksAndTurnLimit()
    {
        NewBattle();
        Hound source = Put<Hound>(s_foe, false);

        // stacks: each erosion stack moves 1 life to the target at the start of the turn; none left removes it
        var erosion = new ShadowErodingEffect(source);
        erosion.SetTarget(s_me);
        erosion.AddStack(10);
        // Ten stacks at the start of s_me's turn move 10 life: s_me goes from 5000 to 4990 and
        // s_foe from 5000 to 5010.
        s_me.BeginTurn(1f);
        Assert.Equal(4990f, s_me.m_life);
        Assert.Equal(5010f, s_foe.m_life);
        // Removing 15 from 10 stops at 0 instead of -5, and with no stacks left the effect is no
        // longer attached to s_me.
        erosion.AddStack(-15);
        Assert.Equal(0, erosion.m_stack);
        Assert.Null(s_me.GetAttachment<ShadowErodingEffect>());

        // turn limit: a seal lasts two turns of the sealed card's caster
        StoneWall wall = Put<StoneWall>(s_me);
        var seal = new SealEffect(source);
        seal.SetTarget(wall);
        // While the limit is above 0 the wall is not available; the limit counts down only on
        // turns of the wall's caster.
        seal.SetTurnLimit(2);
        Assert.False(wall.IsAvailable());
        // The foe's turn leaves the limit at 2.
        s_foe.BeginTurn(1f);
        Assert.Equal(2, seal.m_turnLimit);
        s_me.BeginTurn(1f);
        Assert.Equal(1, seal.m_turnLimit);
        Assert.False(wall.IsAvailable());
        // The second own turn ends the seal: the wall is available again, and the seal has no
        // targets left.
        s_me.BeginTurn(1f);
        Assert.True(wall.IsAvailable());
        Assert.Empty(seal.m_targets);
    }

    [Fact]
    public void ModifierAppliesByMaskCheckAndParent()
    {
        NewBattle();
        Hound hound = Put<Hound>(s_me);
        Hound inHand = Put<Hound>(s_me, false);
        StoneWall wall = Put<StoneWall>(s_me);
        // Base values without modifiers, for comparison.
        float attack = hound.CalcAttack();
        float cost = hound.CalcCost();

        // on the caster, for cards on the ground only
        var mod = new Modifier_Add(ModifierType.MT_Card_CalcAttack, wall, 30);
        mod.m_checkDelegate = delegate(BattleObject bo, ModifierType type) { return ((Card)bo).GetPlace() is Ground; };
        // On the caster it reaches the caster's cards: the grounded Hound gains 30, the one in
        // hand does not, and CalcCost, a different modifier type, is unchanged.
        mod.SetTarget(s_me);
        Assert.Equal(attack + 30, hound.CalcAttack());
        Assert.Equal(attack, inHand.CalcAttack());
        Assert.Equal(cost, hound.CalcCost());

        // a sealed owner's modifier does nothing
        var seal = new SealEffect(hound);
        seal.SetTarget(wall);
        Assert.Equal(attack, hound.CalcAttack());
        seal.Dispose();
        Assert.Equal(attack + 30, hound.CalcAttack());

        // Dispose detaches the modifier, and SetTarget can attach it again, here directly to the
        // Hound.
        mod.Dispose();
        Assert.Equal(attack, hound.CalcAttack());
        mod.SetTarget(hound);
        Assert.Equal(attack + 30, hound.CalcAttack());
    }

    [Fact]
    public void SubModifierStopsAtItsMinimumBeforeLaterModifiers()
    {
        NewBattle();
        Hound hound = Put<Hound>(s_me);
        StoneWall wall = Put<StoneWall>(s_me);
        float cost = hound.CalcCost();

        // the card's own Sub stops at 0, then the caster's Add counts from there
        var sub = new Modifier_Sub(ModifierType.MT_Card_CalcCost, wall, cost + 50);
        sub.SetTarget(hound);
        var add = new Modifier_Add(ModifierType.MT_Card_CalcCost, wall, 30);
        add.SetTarget(s_me);
        Assert.Equal(30f, hound.CalcCost());

        // With both modifiers disposed, the cost returns to its base.
        sub.Dispose();
        add.Dispose();
        Assert.Equal(cost, hound.CalcCost());
    }

    [Fact]
    public void IceBlockKeepsItsUsedChargesOnAnotherCastersGround()
    {
        NewBattle();
        IceBlock block = Put<IceBlock>(s_me);
        // The block stops the foe's Hound attack, so the caster keeps 5000, and DefenseTimes is 2
        // after this use.
        Put<Hound>(s_foe).Attack();
        Assert.Equal(5000f, s_me.m_life);
        Assert.Equal(2, block.DefenseTimes);

        // Moving the block to the foe's ground keeps DefenseTimes at 2.
        block.PlaceTo(s_foe.m_ground);
        Assert.Equal(2, block.DefenseTimes);
    }

    [Fact]
    public void PlaneWalkerCountsAHumanCardOnceFromGroundToNether()
    {
        NewBattle();
        PlaneWalker walker = Put<PlaneWalker>(s_me);
        walker.GetProperty().m_cost = 1000;
        Sneaky sneaky = Put<Sneaky>(s_me);
        // This cost already reflects Sneaky on the ground; sending Sneaky from there straight to
        // the nether must leave it unchanged.
        float cost = walker.GetCost();

        sneaky.ToNetherDirectly(s_foe);
        Assert.Equal(cost, walker.GetCost());
    }

    [Fact]
    public void SharedPassiveActivates()
    {
        NewBattle();
        DB_Passive.InitializeDB();
        // The passive table is loaded first; Setup binds passive 58 to s_me before Activate, and
        // it must then report itself activated with 50 as its first instead unit.
        CasterPassive shared = DB_Passive.GetPassiveByID(58);
        shared.Setup(s_me, 1f, 0, 0);
        shared.Activate();
        Assert.True(shared.m_activated);
        Assert.Equal(50f, (float)shared.GetInsteadUnits()[0]);
    }

    [Fact]
    public void AIPriorityModifierChangesTheCardTheAIPlays()
    {
        NewBattle();
        // The hand is emptied so that only the two cards placed next compete, and s_me gains 300
        // action.
        s_me.m_hand.m_cards.Clear();
        s_me.GainActionBy(s_me, 300);
        Hound a = Put<Hound>(s_me, false);
        FireBolt b = Put<FireBolt>(s_me, false);
        Card first = s_me.GetHighestPriorityCardInHand();
        // Whichever card the AI ranks lower becomes the one to boost.
        Card other = first == a ? (Card)b : a;

        var boost = new Modifier_AddInt(ModifierType.MT_Card_CalcCastPriority, null);
        // The gap between the two priorities plus 1000 lifts the lower card strictly above the
        // other, whatever their values. For example, priorities 40 and 10 give a boost of 1030,
        // which raises 10 to 1040.
        boost.AddNumber = Math.Abs(first.GetPriority() - other.GetPriority()) + 1000;
        // The boost targets the whole hand and has no owner, but the check delegate limits it to
        // that one card.
        boost.m_checkDelegate = delegate(BattleObject bo, ModifierType type) { return bo == other; };
        boost.SetTarget(s_me.m_hand);
        Assert.Same(other, s_me.GetHighestPriorityCardInHand());

        // Disposing the boost restores the original choice.
        boost.Dispose();
        Assert.Same(first, s_me.GetHighestPriorityCardInHand());
    }

    [Fact]
    public void BattleWithEveryCardClassRunsToItsEnd()
    {
        // the shipped CardList holds every card class (DataTableTests)
        DB_Card.InitializeDB();
        // HashSet.Add returns false for a class already seen, so only the first entry of each
        // class goes into the deck.
        var ids = new List<int>();
        var seen = new HashSet<string>();
        foreach (PropertyField pf in DB_Card.GetCardList())
            if (seen.Add(pf.m_className)) ids.Add(pf.m_id);

        // life and mana enough that the libraries run out: every card is drawn and cast
        BattleHandler handler = MakeBattle(BattleType.BT_1Pv1M_Auto, ids, 11, 100000f, 100000f);
        Team winner = null;
        // The handler calls this with the winning team when the battle ends; otherwise winner
        // stays null.
        handler.RegisterBattleEndEventHandler(delegate(Team t) { winner = t; });
        handler.BeginBattle();
        // Updates run until the state leaves BS_PLAYING, capped at 1,000,000 iterations so that a
        // battle that never ends fails the assertions instead of hanging.
        for (int i = 0; i < 1000000 && handler.m_battleState == BattleHandler.BattleState.BS_PLAYING; ++i)
            handler.Update();

        // The battle must end with a winner and with the handler in BS_DESTROYED.
        Assert.NotNull(winner);
        Assert.Equal(BattleHandler.BattleState.BS_DESTROYED, handler.m_battleState);
    }
}
