/*
 * Builds battles from the shipped tables and drives them headless, with no screen. MakeGameData
 * registers a stage under a fresh id in DB_Level.s_stageDataMap and wraps it in a GameData. A
 * BattleHandler is initialized with it and begun, then stepped by Run until its state leaves
 * BS_PLAYING; Run plays a card whenever the controller waits for one and otherwise calls Update.
 * Other tests cover surrender, resurrection through the BE_Caster_PreBringAlive response, event
 * dispatch order and response combining, and seeded card movement. The card ids and the stage
 * counter are static and shared by every test, like the tables.
 */
using System;
using System.Collections.Generic;
using System.Threading;

// The DB_* tables and the AI parameters are static: the tests that load them must not run side by side.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// 戰鬥引擎: 由 GameData 起戰鬥, 跑到分出勝負 (headless, 如 BattleRoot 接起引擎的方式)
public class BattleTests
{
    /// <summary>
    /// Set by LoadData from the card table; while no card of that class name has been seen, it
    /// stays 0.
    /// </summary>
    static int s_fireBoltID;
    static int s_houndID;
    /// <summary>
    /// Pre-incremented, so the first registered stage is 880001; each call gets a new key, and an
    /// earlier test's stage is never overwritten.
    /// </summary>
    static int s_nextStageID = 880000;

    // The shipped tables (Resources/Data), and two plain cards of them: a sorcery that attacks, a creature
    static void LoadData()
    {
        // Called at the start of every MakeGameData and before the intro stage is read, so the
        // card ids are known before any deck uses them.
        DB_Card.InitializeDB();
        DB_Passive.InitializeDB();
        DB_Level.InitializeDB();
        // If two cards share a class name, the later one in the list wins.
        foreach (PropertyField pf in DB_Card.GetCardList())
        {
            if (pf.m_className == "FireBolt") s_fireBoltID = pf.m_id;
            if (pf.m_className == "Hound") s_houndID = pf.m_id;
        }
    }

    // A stage registered the way GameMacro.GetTestGameData_* does it
    internal static GameData MakeGameData(BattleType type, List<CasterSlotType> slots, int seed, float life = 1500f, List<int> targetsMap = null)
    {
        LoadData();
        var stage = new StageData();
        stage.m_battleType = type;
        stage.m_actionCost = 100;
        stage.m_targetsMap = targetsMap;
        // Slot i is described by m_slotDescriptors[i] and m_fixDataList[i], so both lists are
        // filled in the same loop; each slot gets its own deck of 20 FireBolt and 10 Hound.
        foreach (CasterSlotType slot in slots)
        {
            stage.m_slotDescriptors.Add(slot);
            var deck = new DeckData();
            deck.AddID(s_fireBoltID, 20);
            deck.AddID(s_houndID, 10);
            stage.m_fixDataList.Add(new FixData { m_initLife = life, m_initMana = 500, m_initAction = 0, m_actionGainPerTurn = 300, m_deck = deck });
        }
        int stageID = ++s_nextStageID;
        // Stored before the GameData is built, and as the same StageData object, so later changes
        // through the map reach this battle.
        DB_Level.s_stageDataMap[stageID] = stage;
        return new GameData(seed, stageID, stage);
    }

    static List<CasterSlotType> Slots(params CasterSlotType[] slots) { return new List<CasterSlotType>(slots); }

    internal const CasterSlotType MAIN_HUMAN = CasterSlotType.CST_PLAYER | CasterSlotType.CST_FIX | CasterSlotType.CST_Group1 | CasterSlotType.CST_MainPlayer;
    /// <summary>
    /// The same slot as MAIN_HUMAN with CST_AI added.
    /// </summary>
    const CasterSlotType MAIN_AI = MAIN_HUMAN | CasterSlotType.CST_AI;
    /// <summary>
    /// The key of a stage in the shipped level table, read after LoadData.
    /// </summary>
    const int INTRO_STAGE = 1473981682;

    // The player's part: when the battle waits for him, he plays a card of his hand (as Sprite_Card.Play does)
    static Team Run(BattleHandler handler)
    {
        Team winner = null;
        // Registered before BeginBattle so the end is caught; if the loop cap ends the run first,
        // winner stays null and AssertDecided fails on it.
        handler.RegisterBattleEndEventHandler(delegate(Team t) { winner = t; });
        handler.BeginBattle();
        // Capped at 200000 steps; each step either plays one card or calls Update, never both.
        for (int i = 0; i < 200000 && handler.m_battleState == BattleHandler.BattleState.BS_PLAYING; ++i)
        {
            if (handler.m_battleController.IsWaitingForPlayingCard())
                Assert.True(handler.PlayCard(FirstPlayable(handler)));
            else
                handler.Update();
        }
        return winner;
    }

    static Card FirstPlayable(BattleHandler handler)
    {
        // Walks the active caster's hand in order and takes the first card that reports itself
        // playable.
        foreach (Card c in handler.m_battleController.GetActiveCaster().m_hand.m_cards)
            if (c.IsPlayable()) return c;
        return null;
    }

    static void AssertDecided(BattleHandler handler, Team winner)
    {
        Assert.NotNull(winner);
        Assert.Equal(BattleHandler.BattleState.BS_DESTROYED, handler.m_battleState);
        foreach (Team team in handler.m_battle.m_teams)
        {
            // For the winner this must be false, for every other team true; e.g. in a 1v1 the
            // loser's only caster is dead and the winner's is not.
            bool allDead = team.m_casters.TrueForAll(delegate(Caster c) { return c.m_dead; });
            Assert.Equal(team != winner, allDead);
        }
    }

    [Theory]
    [InlineData(BattleType.BT_1Pv1M, false)]
    [InlineData(BattleType.BT_1Pv1M_Auto, true)]
    [InlineData(BattleType.BT_5v5, false)]
    [InlineData(BattleType.BT_5v5_Auto, false)]
    [InlineData(BattleType.BT_NvM, false)]
    public void EachBattleTypeRunsToAWinner(BattleType type, bool threaded)
    {
        GameData gameData;
        switch (type)
        {
            case BattleType.BT_1Pv1M:
                // The first battle after the intro (Director_Talent): the shipped stage, seed 0
                LoadData();
                // Seed 0, as in the game's first battle; slot 0 also gets the Healable flag on top
                // of its shipped type.
                gameData = new GameData(0, INTRO_STAGE, DB_Level.s_stageDataMap[INTRO_STAGE]);
                gameData.m_slotDataList[0].m_slotType |= CasterSlotType.Healable;
                break;
            case BattleType.BT_1Pv1M_Auto:
                gameData = MakeGameData(type, Slots(MAIN_HUMAN, CasterSlotType.CST_FIX_ENEMY), 7);
                break;
            case BattleType.BT_5v5:
                // The main player plus four allies against five enemies, each with life 600.
                gameData = MakeGameData(type, Slots(MAIN_HUMAN, CasterSlotType.CST_FIX_ENEMY, CasterSlotType.CST_FIX_ALLY, CasterSlotType.CST_FIX_ENEMY,
                    CasterSlotType.CST_FIX_ALLY, CasterSlotType.CST_FIX_ENEMY, CasterSlotType.CST_FIX_ALLY, CasterSlotType.CST_FIX_ENEMY,
                    CasterSlotType.CST_FIX_ALLY, CasterSlotType.CST_FIX_ENEMY), 7, 600f);
                break;
            case BattleType.BT_5v5_Auto:
                gameData = MakeGameData(type, Slots(MAIN_AI, CasterSlotType.CST_FIX_ENEMY, CasterSlotType.CST_FIX_ALLY, CasterSlotType.CST_FIX_ENEMY,
                    CasterSlotType.CST_FIX_ALLY, CasterSlotType.CST_FIX_ENEMY, CasterSlotType.CST_FIX_ALLY, CasterSlotType.CST_FIX_ENEMY,
                    CasterSlotType.CST_FIX_ALLY, CasterSlotType.CST_FIX_ENEMY), 7, 600f);
                break;
            default:
                // one against two: slot 0 targets slot 1, both enemies target slot 0
                gameData = MakeGameData(type, Slots(MAIN_AI, CasterSlotType.CST_FIX_ENEMY, CasterSlotType.CST_FIX_ENEMY), 7, 1000f, new List<int> { 1, 0, 0 });
                break;
        }

        var handler = new BattleHandler(threaded, true);
        Assert.True(handler.InitializeBattle(gameData));
        Assert.Equal(BattleHandler.BattleState.BS_INITIALIZED, handler.m_battleState);
        // One caster for each slot of the stage.
        Assert.Equal(gameData.m_slotDataList.Count, handler.m_battleController.GetCasterCount());

        Team winner;
        // A threaded battle is not stepped by Run: the test only polls Update and waits for the
        // destroy event.
        if (threaded)
        {
            winner = null;
            bool destroyed = false;
            handler.RegisterBattleEndEventHandler(delegate(Team t) { winner = t; });
            handler.RegisterBattleDestroyEventHandler(delegate() { destroyed = true; });
            Assert.NotNull(handler.m_battleKey);
            handler.BeginBattle();
            // At most 6000 polls 10 ms apart, about a minute of sleeping, before AssertDecided is
            // reached anyway.
            for (int i = 0; i < 6000 && !destroyed; ++i)
            {
                handler.Update();
                Thread.Sleep(10);
            }
        }
        else
        {
            winner = Run(handler);
        }
        AssertDecided(handler, winner);
        Assert.NotEmpty(handler.GetDebugStr());
    }

    [Fact]
    public void SurrenderGivesTheBattleToTheOtherTeam()
    {
        var handler = new BattleHandler(false, true);
        Assert.True(handler.InitializeBattle(MakeGameData(BattleType.BT_1Pv1M, Slots(MAIN_HUMAN, CasterSlotType.CST_FIX_ENEMY), 3)));
        Team winner = null;
        handler.RegisterBattleEndEventHandler(delegate(Team t) { winner = t; });
        handler.BeginBattle();
        handler.Surrender();
        // This second end, naming the main player's team, must not replace the surrender's result,
        // as the next assert shows.
        handler.EndBattle(handler.m_battleController.GetMainPlayer().m_team);   // once decided, it stays decided

        Assert.Same(handler.m_battleController.GetMainPlayerTarget().m_team, winner);
        Assert.Equal(BattleHandler.BattleState.BS_DESTROYED, handler.m_battleState);
        // After destruction, playing a card is refused.
        Assert.False(handler.PlayCard(handler.m_battleController.GetMainPlayer().m_hand.m_cards.First.Value));
    }

    [Fact]
    public void ResurrectionBringsTheCasterBackOnlyWhenConfirmed()
    {
        GameData gameData = MakeGameData(BattleType.BT_1Pv1M, Slots(MAIN_HUMAN, CasterSlotType.CST_FIX_ENEMY), 5);
        // Reaches the same StageData the GameData holds, so the flag takes effect even though it
        // is set after MakeGameData.
        DB_Level.s_stageDataMap[gameData.m_stageID].m_resurrectable = true;
        var handler = new BattleHandler(false, true);
        Assert.True(handler.InitializeBattle(gameData));
        // As ProgressManager: the player's dialog answers; here yes once, then no
        int asked = 0;
        handler.RegisterEvent(BattleEventType.BE_Caster_PreBringAlive, handler.m_battle,
            delegate(BattleObject invoker, BattleEventDesc desc, object data) { return ++asked == 1 ? Response.R_CONFIRMED : Response.R_OK; });
        Team winner = null;
        handler.RegisterBattleEndEventHandler(delegate(Team t) { winner = t; });
        handler.BeginBattle();

        Caster player = handler.m_battleController.GetMainPlayer();
        // Lethal damage with the resurrection confirmed: the caster comes back at full life, the
        // count is 1 and the battle goes on.
        player.DamageLifeBy(null, 100000f);
        Assert.False(player.m_dead);
        Assert.Equal(player.m_initLife, player.m_life);
        Assert.Equal(1, handler.m_recurrectCount);
        Assert.Equal(BattleHandler.BattleState.BS_PLAYING, handler.m_battleState);

        // Lethal again, now answered R_OK: the caster stays dead, the count does not grow, and the
        // battle ends inside this call with the opponent's team winning.
        player.DamageLifeBy(null, 100000f);
        Assert.True(player.m_dead);
        Assert.Equal(1, handler.m_recurrectCount);
        Assert.Same(handler.m_battleController.GetMainPlayerTarget().m_team, winner);
    }

    // 事件規則: 回應合併, 目標比對, 靜默/一般遮罩, 註冊順序與派送中的取消註冊
    [Fact]
    public void EventsCombineResponsesMatchTargetsAndFollowTheMask()
    {
        var handler = new BattleHandler(false, false);
        Assert.True(handler.InitializeBattle(MakeGameData(BattleType.BT_1Pv1M, Slots(MAIN_HUMAN, CasterSlotType.CST_FIX_ENEMY), 1)));
        Caster a = handler.m_battleController.GetCaster(0), b = handler.m_battleController.GetCaster(1);
        const BattleEventType type = BattleEventType.BE_Icon_ChangeInfo;
        var calls = new List<string>();
        Response silentSaw = Response.R_OK;
        object owner1 = new object(), owner2 = new object(), owner3 = new object();

        // No target given, so it runs for any invoker; its last argument comes back as the data,
        // giving "any:x".
        handler.RegisterEvent(type, owner1, delegate(BattleObject i, BattleEventDesc d, object data) { calls.Add("any:" + data); return Response.R_MODIFIED; }, null, "x");
        // Runs only when a is the invoker.
        handler.RegisterEvent(type, owner2, delegate(BattleObject i, BattleEventDesc d, object data) { calls.Add("a"); return Response.R_FAILED; }, a);
        // Registered last but dispatched before the earlier ones.
        handler.RegisterEventFirst(type, owner3, delegate(BattleObject i, BattleEventDesc d, object data) { calls.Add("first"); return Response.R_OK; });
        // Runs after every normal handler and receives their combined response.
        handler.RegisterSilentEvent(type, owner1, delegate(BattleObject i, BattleEventDesc d, Response r, object data) { calls.Add("ui"); silentSaw = r; });

        // The responses of the normal handlers are merged, R_MODIFIED from owner1 and R_FAILED
        // from owner2.
        Assert.Equal(Response.R_MODIFIED | Response.R_FAILED, handler.TriggerEvent(type, a));
        Assert.Equal(new[] { "first", "any:x", "a", "ui" }, calls);
        Assert.Equal(Response.R_MODIFIED | Response.R_FAILED, silentSaw);
        Assert.False(Macro.IsResponseOK(Response.R_InsufficientLife));

        calls.Clear();
        // With b as invoker, the handler bound to a is skipped.
        Assert.Equal(Response.R_MODIFIED, handler.TriggerEvent(type, b));
        Assert.Equal(new[] { "first", "any:x", "ui" }, calls);

        calls.Clear();
        // With the Silent mask only silent handlers run, and the result is R_OK.
        handler.EventTypeMask = BattleEvent.EventTypeMask.Silent;
        Assert.Equal(Response.R_OK, handler.TriggerEvent(type, a));
        Assert.Equal(new[] { "ui" }, calls);

        calls.Clear();
        handler.EventTypeMask = BattleEvent.EventTypeMask.Normal;
        // Unregistering with target b leaves owner2's registration for a in place.
        handler.UnregisterEvent(type, owner2, b);     // another target: stays
        // Added after owner2's handler, so during dispatch owner2's handler has already run when
        // this one removes it.
        handler.RegisterEvent(type, owner3, delegate(BattleObject i, BattleEventDesc d, object data) { handler.UnregisterEvent(type, owner2); return Response.R_OK; });
        // Without a target, it removes both of owner1's handlers, the silent one too, so "ui" no
        // longer appears.
        handler.UnregisterEvent(type, owner1);
        handler.TriggerEvent(type, a);
        Assert.Equal(new[] { "first", "a" }, calls);
        calls.Clear();
        // owner2 was removed in the previous dispatch; owner3's second handler adds nothing to
        // calls.
        handler.TriggerEvent(type, a);
        Assert.Equal(new[] { "first" }, calls);
    }

    // 場所: 放置方式, 抽牌, 洗牌在同一種子下結果相同
    [Fact]
    public void PlacesMoveAndShuffleCardsDeterministicallyForASeed()
    {
        Func<int, BattleHandler> make = delegate(int seed)
        {
            var h = new BattleHandler(false, true);
            Assert.True(h.InitializeBattle(MakeGameData(BattleType.BT_1Pv1M_Auto, Slots(MAIN_AI, CasterSlotType.CST_FIX_ENEMY), seed)));
            return h;
        };
        Func<Place, string> order = delegate(Place p)
        {
            var ids = new List<string>();
            // The hash code tells card instances apart, so a reorder of cards of the same kind
            // still changes the string; kinds leaves it out so two battles can be compared.
            foreach (Card c in p.m_cards) ids.Add(c.GetProperty().m_id + "@" + c.GetHashCode());
            return string.Join(",", ids);
        };
        Func<Place, string> kinds = delegate(Place p)
        {
            var ids = new List<string>();
            foreach (Card c in p.m_cards) ids.Add(c.GetProperty().m_id.ToString());
            return string.Join(",", ids);
        };

        BattleHandler h1 = make(42), h2 = make(42), h3 = make(43);
        Caster c1 = h1.m_battleController.GetCaster(0);
        Assert.Equal(kinds(c1.m_library), kinds(h2.m_battleController.GetCaster(0).m_library));
        // Seed 43 gives a different library order from seed 42.
        Assert.NotEqual(kinds(c1.m_library), kinds(h3.m_battleController.GetCaster(0).m_library));

        int shuffled = 0;
        // Bound to the pile as target, so only shuffles of that pile count.
        h1.RegisterEvent(BattleEventType.BE_Place_OnShuffle, this, delegate(BattleObject i, BattleEventDesc d, object data) { shuffled++; return Response.R_OK; }, c1.m_pile);
        c1.m_pile.Shuffle();
        Assert.Equal(1, shuffled);

        // The top of the library goes to the hand; PM_Head / PM_Assign put cards where asked
        Card top = c1.m_library.GetPoppedCard();
        Assert.True(Macro.IsResponseOK(c1.m_library.PopCardTo(c1.m_hand)));
        Assert.Same(top, c1.m_hand.m_cards.Last.Value);
        Assert.Same(c1.m_hand, top.GetPlace());

        Card second = c1.m_library.GetPoppedCard();
        second.PlaceTo(c1.m_pile, PlaceMethod.PM_Head, 0);
        Card third = c1.m_library.GetPoppedCard();
        third.PlaceTo(c1.m_pile, PlaceMethod.PM_Head, 0);
        Card fourth = c1.m_library.GetPoppedCard();
        fourth.PlaceTo(c1.m_pile, PlaceMethod.PM_Assign, 1);
        // PM_Head twice puts third before second; PM_Assign 1 puts fourth at index 1, giving
        // third, fourth, second.
        Assert.Equal(new[] { third, fourth, second }, new List<Card>(c1.m_pile.m_cards).ToArray());

        string before = order(c1.m_library);
        c1.m_library.Shuffle();
        Assert.NotEqual(before, order(c1.m_library));
        Caster c2 = h2.m_battleController.GetCaster(0);
        // h2 repeats h1's pile shuffle, four removals from the library top and the library
        // shuffle, but sends the cards to the nether; equal kinds show the result follows the seed
        // and that sequence of calls, not where the cards went.
        c2.m_pile.Shuffle();
        for (int i = 0; i < 4; ++i) c2.m_library.GetPoppedCard().PlaceTo(c2.m_nether);
        c2.m_library.Shuffle();
        Assert.Equal(kinds(c1.m_library), kinds(c2.m_library));
    }
}
