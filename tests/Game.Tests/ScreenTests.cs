/*
 * Tests screen components by building the GameObject trees their lookups expect with Node, then
 * invoking UIEventListener handlers through Click, as a player's tap would. The constructor runs
 * before every test: it resets the frame loop, reapplies player settings with sound and music on,
 * and installs empty asset bundles. The data-level tests share NewPlayer, which loads the card,
 * character and jewelry tables and creates a player locally through DataExaminer. The audio tests
 * rebuild the MusicManager and SoundManager singletons through SceneAudio and advance time only
 * with PlayerLoopHost.RunFrame.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// 畫面的工作: 經由畫面所呼叫的程式來跑。
// 預製物 (prefab) 不在專案裡: 需要時由測試依畫面 transform.Find 的路徑搭出同樣的物件樹, 再照玩家的點擊呼叫。
public class ScreenTests
{
    /// <summary>
    /// xUnit builds a new instance for each test, so this resets the shared static state before
    /// every test, not once per class.
    /// </summary>
    public ScreenTests()
    {
        PlayerLoopHost.Reset();
        MainGameRoot.ApplyPlayerSettings();
        MainGameRoot.s_playerSettings.Sound = true;
        MainGameRoot.s_playerSettings.Music = true;
        // 資源包是空白的替身: 圖讀出來是 null, 音效是同名的空白無聲 AudioClip
        MainGameRoot.s_ab_Cards = AssetBundle.LoadFromMemory(new byte[0]);
        MainGameRoot.s_ab_Sound = AssetBundle.LoadFromMemory(new byte[0]);
    }

    #region 物件樹
    // 依路徑建出 (或找到) 子物件, 並掛上元件
    internal static Transform Node(Transform root, string path, params Type[] components)
    {
        // Existing children are reused, and components are added only when missing, so repeated
        // calls with overlapping paths grow one tree. For example, Node(main, "List/ScrollView")
        // followed by Node(main, "List/ScrollView/Grid") creates only Grid the second time. A
        // later call on the same path can also add more components to an existing node.
        Transform t = root;
        foreach (string name in path.Split('/'))
        {
            Transform child = t.Find(name);
            if (child == null)
            {
                child = new GameObject(name).transform;
                // Passing false keeps the new child's local transform values instead of preserving
                // its world position.
                child.SetParent(t, false);
            }
            t = child;
        }
        foreach (Type c in components)
            if (t.GetComponent(c) == null)
                t.gameObject.AddComponent(c);
        return t;
    }

    /// <summary>
    /// The components every clickable node gets: a sprite, a label and the listener whose onClick
    /// Click invokes.
    /// </summary>
    static readonly Type[] Button = { typeof(UISprite), typeof(UILabel), typeof(UIEventListener) };

    internal static void Click(Transform root, string path)
    {
        // onClick is invoked directly with the node's GameObject. A wrong path makes Find return
        // null and an unassigned handler throws, so either mistake fails the test at once.
        GameObject go = root.Find(path).gameObject;
        go.GetComponent<UIEventListener>().onClick(go);
    }

    // Prefabs/Main/Character/Card: Sprite_StaticCard.SetInfo 寫入的各欄位
    static Sprite_StaticCard MakeCard(Transform grid, PropertyField field)
    {
        // Naming each node Card plus its id keeps cards in one grid on separate nodes.
        // ActiveControl is where the filter test later reads layer 0.
        Transform card = Node(grid, "Card" + field.m_id, typeof(Sprite_StaticCard), typeof(ActiveControl));
        foreach (string part in new[] { "Name", "Race", "ElementLayer", "TypeLayer", "CostText", "ValueText", "ValueIcon", "LifeText",
                                        "LifeIcon", "AttackText", "AttackIcon", "Gem", "Description", "Condition", "Rarity", "Count", "Sub" })
            Node(card, part, typeof(UILabel), typeof(UISprite));
        Node(card, "Image", typeof(UI2DSprite));
        Sprite_StaticCard script = card.GetComponent<Sprite_StaticCard>();
        script.SetInfo(field);
        return script;
    }
    #endregion

    // 卡片圖鑑的篩選與排序: 點篩選列的按鈕, 卡片清單只留下符合元素/類型/費用的卡; 依稀有度排序: 常規、奇蹟、傳說
    [Fact]
    public void CardFilterClicksHideCardsOutsideTheMasks()
    {
        Transform main = new GameObject("Character").transform;
        Node(main, "List/ScrollView", typeof(UIPanel));
        Node(main, "List/ScrollView/Grid", typeof(UIGrid));
        Node(main, "Utils/Scroll/ScaleUp", Button);
        Node(main, "Utils/Scroll/ScaleDown", Button);
        // The Sell node is made inactive before Sprite_CardSeller is attached, so the seller panel
        // starts out hidden.
        Node(main, "C_Card/Region/Sell").gameObject.SetActive(false);
        Node(main, "C_Card/Region/Sell", typeof(Sprite_CardSeller));
        foreach (string b in new[] { "OK", "Cancel", "SellAll" })
            Node(main, "C_Card/Region/Sell/" + b, Button);
        Node(main, "D_Deck");
        Sprite_CardViewer viewer = Node(main, "List", typeof(Sprite_CardViewer)).GetComponent<Sprite_CardViewer>();

        Transform grid = main.Find("List/ScrollView/Grid");
        // The three cards are picked so that each filter step below separates them. Fire covers
        // cards 1 and 3, Trap only card 3, and the 101 to 200 cost band only card 1 (150). The
        // rarities rise from card 1 to card 3.
        Sprite_StaticCard fireCreature = MakeCard(grid, new PropertyField { m_id = 1, m_name = "A", m_element = CardElement.CE_Fire, m_type = CardType.CT_Creature, m_cost = 150, m_rarity = CardRarity.CR_Common, m_castable = true, m_attackable = true });
        Sprite_StaticCard waterSorcery = MakeCard(grid, new PropertyField { m_id = 2, m_name = "B", m_element = CardElement.CE_Water, m_type = CardType.CT_Sorcery, m_cost = 350, m_rarity = CardRarity.CR_Miracle, m_castable = true });
        Sprite_StaticCard fireTrap = MakeCard(grid, new PropertyField { m_id = 3, m_name = "C", m_element = CardElement.CE_Fire, m_type = CardType.CT_Trap, m_cost = 450, m_rarity = CardRarity.CR_Legendary, m_cyclable = true });
        viewer.m_cardList.AddRange(new[] { fireCreature, waterSorcery, fireTrap });

        Transform filter = new GameObject("Filter").transform;
        // Filter holds two button sets, a quick Scroll row and the full Filter panel. The clicks
        // below mix them: Trap is turned on from the panel and off from the row, which shows both
        // act on one filter state.
        foreach (string b in new[] { "Nature", "Fire", "Earth", "Water", "Dark", "Creature", "Sorcery", "Enchantment", "Trap", "Ritual" })
            Node(filter, "Scroll/" + b, Button);
        foreach (string b in new[] { "Element/Nature", "Element/Fire", "Element/Earth", "Element/Water", "Element/Dark",
                                     "Type/Creature", "Type/Sorcery", "Type/Enchantment", "Type/Trap", "Type/Ritual",
                                     "Cost/100", "Cost/200", "Cost/300", "Cost/400", "Cost/500",
                                     "Rarity/Common", "Rarity/Rare", "Rarity/Miracle", "Rarity/Legendary", "Cyclable", "Attackable", "Castable" })
            Node(filter, "Filter/" + b, Button);
        Sprite_FilterUtils utils = filter.gameObject.AddComponent<Sprite_FilterUtils>();
        utils.m_viewer = viewer;

        // A card counts as shown only when its ActiveControl layer 0 is on and its GameObject is
        // active, so a card hidden by either route fails the check.
        Func<Sprite_StaticCard, bool> shown = c => c.GetComponent<ActiveControl>().Layer_0 && c.gameObject.activeSelf;

        // 全部元素時點火: 只留火
        Click(filter, "Scroll/Fire");
        Assert.True(shown(fireCreature) && shown(fireTrap));
        Assert.False(shown(waterSorcery));

        // 再點類型「陷阱」: 火且陷阱
        Click(filter, "Filter/Type/Trap");
        Assert.False(shown(fireCreature));
        Assert.True(shown(fireTrap));

        // 陷阱再點一次回到全部類型; 費用只選 101~200
        Click(filter, "Scroll/Trap");
        // Cost/200 selects the 101 to 200 band, so only the 150-cost fire creature stays; the 350
        // and 450 cards drop out.
        Click(filter, "Filter/Cost/200");
        Assert.True(shown(fireCreature));
        Assert.False(shown(fireTrap) || shown(waterSorcery));

        // 火再點一次回到全部元素: 費用仍擋住 350 與 450 的卡
        Click(filter, "Filter/Element/Fire");
        // With the element filter back to all, the water sorcery passes the element test but is
        // still held back by its cost of 350.
        Assert.True(shown(fireCreature));
        Assert.False(shown(waterSorcery));

        // 排序列的「稀有度 小->大」(Sprite_Sorter.OnToggleRarityL)
        Transform sorterRoot = new GameObject("Sorter").transform;
        // The label paths the sorter reads are created, each with a UILabel, before Sprite_Sorter
        // is attached.
        foreach (string label in new[] { "Label", "S2B", "B2S", "Newest/Label", "S2B/Element/Label", "S2B/Type/Label", "S2B/Cost/Label", "S2B/Rarity/Label",
                                         "B2S/Element/Label", "B2S/Type/Label", "B2S/Cost/Label", "B2S/Rarity/Label" })
            Node(sorterRoot, label, typeof(UILabel));
        Sprite_Sorter sorter = sorterRoot.gameObject.AddComponent<Sprite_Sorter>();
        sorter.m_sortTarget = new List<UIGrid> { grid.GetComponent<UIGrid>() };
        UIToggle rarity = Node(sorterRoot, "S2B/Rarity", typeof(UIToggle)).GetComponent<UIToggle>();
        // The toggle is switched on before its handler runs, and the handler receives the toggle
        // itself. The grid should then lay the cards out left to right by increasing rarity, so x
        // grows from card 1 to card 3.
        rarity.value = true;
        sorter.OnToggleRarityL(rarity);
        Assert.True(fireCreature.transform.localPosition.x < waterSorcery.transform.localPosition.x);
        Assert.True(waterSorcery.transform.localPosition.x < fireTrap.transform.localPosition.x);
    }

    /// <summary>
    /// Loads the three tables a new player draws on and creates the player with DataExaminer,
    /// without any network, using the smallest character id. The search starts from short.MaxValue,
    /// so an empty character map would leave that value.
    /// </summary>
    static PlayerData NewPlayer()
    {
        DB_Card.InitializeDB();
        DB_Character.InitializeDB();
        DB_Jewelry.InitializeDB();
        short first = short.MaxValue;
        foreach (short id in DB_Character.CharacterMap.Keys) first = Math.Min(first, id);
        // 伺服器建新角色的規則 (DataExaminer): 給初始牌組並裝上
        return new DataExaminer().RequestNewPlayerData(first, "Tester", 1, false);
    }

    // 自動組牌: Sprite_Deck.OnAutoBuild 的呼叫; 組出的牌組在收藏之內、不超過張數與元素容量, 且能通過提交時的檢查
    [Fact]
    public void AutoBuildStaysWithinTheCharactersCapacity()
    {
        PlayerData player = NewPlayer();
        DeckData extra = new DeckData();
        // Ids from 1 to 9999 get three copies each, so the builder has a large collection beyond
        // the starting deck to choose from.
        foreach (PropertyField pf in DB_Card.GetCardList())
            if (pf.m_id > 0 && pf.m_id < 10000)
                extra.AddID(pf.m_id, 3);
        player.AddCardByDeck(extra);
        CharacterData character = player.CurrentCharacter;
        CharacterAttribute attr = character.ConvertTalentToAttribute(null);

        var builder = new DeckBuilder.DeckBuilder();
        // The builder starts from the character's current deck, which is why that deck must end up
        // a subset of the result. The elemental capacity and carry limit from the attributes bound
        // the build.
        builder.BuildDeck(character.Deck, player.CardCollection, attr.GetElementalCapacity(), attr.GetCarryLimit());
        DeckData deck = builder.m_deckData;

        Assert.True(deck.m_count > character.Deck.m_count);
        Assert.True(deck.m_count <= attr.GetCarryLimit());
        Assert.True(character.Deck.IsSubsetOf(deck));
        Assert.True(deck.IsSubsetOf(player.CardCollection));
        Assert.True(character.CheckDeckValid(deck));
        // Copies per card are also capped by rarity through DB_Curve.GetLimit; three copies of a
        // card pass only if its rarity's limit is at least three.
        foreach (KeyValuePair<int, int> kv in deck.m_cardIDMap)
            Assert.True(kv.Value <= DB_Curve.GetLimit(DB_Card.GetPropertyFieldByID(kv.Key).m_rarity));
    }

    // 牌組與飾品的容量 (jobs 14, 19, 32): 重置天賦後牌組超出容量就標為無效 (進關卡前擋下), 改回後恢復
    [Fact]
    public void DeckAndJewelryCapacityChecks()
    {
        PlayerData player = NewPlayer();
        CharacterData character = player.CurrentCharacter;
        CharacterAttribute attr = character.ConvertTalentToAttribute(null);
        DeckData initDeck = character.Deck.Clone();
        Assert.True(character.CheckDeckValid(initDeck));

        DeckData over = initDeck.Clone();
        int cardID = 0;
        foreach (KeyValuePair<int, int> kv in initDeck.m_cardIDMap) { cardID = kv.Key; break; }
        // Copies of the first card are added one at a time, and the loop stops on the first deck
        // whose elemental capacity is no longer within the character's. That leaves over exactly
        // one copy past the limit.
        while (Functions.GetElementalCapacity(over).LessOrEqualThan(attr.GetElementalCapacity()))
            over.AddID(cardID);
        Assert.False(character.CheckDeckValid(over));

        // 無屬性的牌不佔元素容量, 但張數仍不能超過攜帶上限
        DeckData heavy = initDeck.Clone();
        int neutral = DB_Card.GetCardList().Find(pf => pf.m_element == CardElement.CE_None).m_id;
        // Neutral copies are added until the count goes past the carry limit. With a limit of 40
        // and a 30-card start, heavy ends at 41 cards, yet its elemental capacity is unchanged.
        while (heavy.m_count <= attr.GetCarryLimit())
            heavy.AddID(neutral);
        Assert.True(Functions.GetElementalCapacity(heavy).LessOrEqualThan(attr.GetElementalCapacity()));
        Assert.False(character.CheckDeckValid(heavy));

        character.Deck = over;
        // The test expects ResetAll to recheck the stored deck and set m_invalidDeck. Putting the
        // initial deck back and calling UpdateDeckValid must then return true and clear the flag.
        character.ResetAll();
        Assert.True(character.m_invalidDeck);
        character.Deck = initDeck;
        Assert.True(character.UpdateDeckValid());
        Assert.False(character.m_invalidDeck);
    }

    // 關卡節點樹: 戰鬥回來時 Sprite_Level 由 GameData 找回章節, 章節全部通關後回到上一層
    [Fact]
    public void StageNodeTreeReturnsToTheChapterUntilItIsComplete()
    {
        DB_Level.InitializeDB();
        PlayerData player = NewPlayer();
        // The mode node is built over all the level data. Its campaign child's first chapter and
        // that chapter's first stage are the starting point for the lookups.
        DataNodeMode root = new DataNodeMode(DB_Level.s_levelData, null);
        DataNodeBase campaign = root.FindChild(DataNodeMode.ModeType.CAMPAIGN);
        DataNodeChapter chapter = (DataNodeChapter)campaign.m_children[0];
        StageData first = chapter.m_chapterData.m_stageList[0];

        DataNodeBase found = root.FindChildByGameData(new GameData { m_stageID = first.m_id });
        Assert.Same(chapter, found);
        // While the chapter still has stages to complete, ConfirmResult keeps the player on the
        // chapter. Once every stage is completed, it returns the parent campaign node.
        Assert.Same(chapter, found.ConfirmResult(player));

        foreach (StageData stage in chapter.m_chapterData.m_stageList)
            player.CompleteStage(stage);
        Assert.Same(campaign, found.ConfirmResult(player));
        // 沒有預製物時節點不會打開
        Assert.False(chapter.TurnOn());
    }

    // 精力: 每 ENERGY_REGEN_TIME 回復一點, 不超過上限; 進關卡前比對關卡的消耗
    [Fact]
    public void EnergyRegeneratesUpToTheMaximum()
    {
        DB_Level.InitializeDB();
        PlayerData player = NewPlayer();
        StageData stage = null;
        // The scan keeps only the first stage with a positive energy cost; with energy at zero the
        // player cannot afford it.
        foreach (ChapterData chapter in DB_Level.s_levelData.m_campaignData.m_chapterList)
            foreach (StageData s in chapter.m_stageList)
                if (stage == null && s.GetEnergyCost() > 0) stage = s;
        player.CurrentEnergy = 0;
        Assert.True(player.CurrentEnergy < stage.GetEnergyCost());

        TimeSpan period = Settings.ENERGY_REGEN_TIME;
        // The last regeneration is set two and a half periods back, so UpdateTime should grant
        // floor(2.5) = 2 points. LastTimeRegen should also end up newer than one period ago, so
        // the leftover half period does not count as another point.
        player.LastTimeRegen = DateTime.UtcNow - TimeSpan.FromTicks(period.Ticks * 5 / 2);
        player.UpdateTime();
        Assert.Equal(2, player.CurrentEnergy);
        Assert.True(player.LastTimeRegen > DateTime.UtcNow - period);

        // A thousand periods would grant far more than the cap, so energy must stop at MaxEnergy.
        player.LastTimeRegen = DateTime.UtcNow - TimeSpan.FromTicks(period.Ticks * 1000);
        player.UpdateTime();
        Assert.Equal(player.MaxEnergy, player.CurrentEnergy);
    }

    // 場景裡的 MusicManager (兩個播放器) 與 SoundManager
    static MusicManager SceneAudio()
    {
        // The static instances are cleared first, so no manager from an earlier test stays
        // referenced when the new ones are created.
        MusicManager.s_this = null;
        SoundManager.s_this = null;
        GameObject music = new GameObject("MusicManager");
        // MusicManager gets two AudioSources, which the tests reach as m_currSrc and m_prevSrc.
        music.AddComponent<AudioSource>();
        music.AddComponent<AudioSource>();
        MusicManager manager = music.AddComponent<MusicManager>();
        new GameObject("SoundManager").AddComponent<SoundManager>();
        return manager;
    }

    // 設定與音效: 點效能/音樂/音效的開關; 音樂關掉時播放器停下, 音效關掉時不再播放
    [Fact]
    public void SettingsScreenSetsFrameRateMusicAndSound()
    {
        MusicManager manager = SceneAudio();

        Transform fps = new GameObject("FPS").transform;
        foreach (string b in new[] { "Performance/60", "Performance/30", "Performance/15", "Music/On", "Music/Off", "Sound/On", "Sound/Off", "ResetAccount" })
            Node(fps, b, typeof(UILabel), typeof(UIEventListener));
        fps.gameObject.AddComponent<Sprite_FPS>();
        // One frame runs before any click, so the screen's frame-driven startup has happened by
        // the time handlers are invoked.
        PlayerLoopHost.RunFrame(0.02f);

        Click(fps, "Performance/15");
        Assert.Equal(15, Application.targetFrameRate);
        Assert.Equal(UITools.whiteColor, fps.Find("Performance/15").GetComponent<UILabel>().color);
        Assert.Equal(UITools.halfColor, fps.Find("Performance/60").GetComponent<UILabel>().color);
        // The choice is also saved; here it is read back from the player settings file on disk.
        Assert.Equal(PlayerSettings.Performance.FPS15, IOExtensions.LoadJsonData<PlayerSettings>(MainGameRoot.GetPlayerSettingsPath()).m_performance);

        Click(fps, "Music/Off");
        Assert.False(manager.m_currSrc.enabled || manager.m_prevSrc.enabled);
        Click(fps, "Music/On");
        Assert.True(manager.m_currSrc.enabled && manager.m_prevSrc.enabled);

        Click(fps, "Sound/Off");
        // With sound off, PlayContinuous refuses to play and returns -1 instead of a handle.
        Assert.Equal(-1, SoundPlayer.PlayContinuous("01_Main/Gold", true, 0.05f, 0f));
        Click(fps, "Sound/On");
        int handle = SoundPlayer.PlayContinuous("01_Main/Gold", true, 0.05f, 0f, SoundPlayer.Bus.SE);
        Assert.True(handle >= 0);
        // A continuous sound that is playing shows up as a SoundSource component on the
        // SoundManager object.
        Assert.NotNull(SoundManager.s_this.GetComponent<SoundSource>());
        SoundPlayer.StopContinuousByHandle(handle);
        // The component is gone only after the next frame, so a frame is run before the absence is
        // checked.
        PlayerLoopHost.RunFrame(0.02f);
        Assert.Null(SoundManager.s_this.GetComponent<SoundSource>());
    }

    // 音樂與音效: 依場景的 MusicDefinition 選曲淡入; 音樂設定關掉時停下且不再播放; 音效由 SoundManager 的播放器播出
    [Fact]
    public void MusicFadesInTheSceneTrackAndSoundsPlay()
    {
        MusicManager manager = SceneAudio();
        MusicDefinition definition = new GameObject("MusicDefinition").AddComponent<MusicDefinition>();
        definition.m_availableMusic = new List<string> { "Title", "CombatVictory01" };

        manager.PlayByIndex(0);
        // Thirty frames of 0.2 s advance six seconds, which the test expects to be long enough for
        // the fade to finish at MusicManager.s_volume.
        for (int i = 0; i < 30; i++) PlayerLoopHost.RunFrame(0.2f);
        Assert.True(manager.m_currSrc.isPlaying);
        Assert.Equal("Title", manager.m_currSrc.clip.name);
        Assert.Equal(MusicManager.s_volume, manager.m_currSrc.volume);
        Assert.False(manager.m_prevSrc.isPlaying);

        // With the music setting off, asking for track 1 must leave both sources silent.
        MainGameRoot.s_playerSettings.Music = false;
        manager.PlayByIndex(1);
        for (int i = 0; i < 30; i++) PlayerLoopHost.RunFrame(0.2f);
        Assert.False(manager.m_currSrc.isPlaying || manager.m_prevSrc.isPlaying);

        // 淡入時排了下一首又關掉音樂: 重新打開後, 新選的曲子照樣淡入播放
        MainGameRoot.s_playerSettings.Music = true;
        // A single 0.2 s frame after the first request leaves a fade under way when track 1 is
        // queued and the music is switched off.
        manager.PlayByIndex(0);
        PlayerLoopHost.RunFrame(0.2f);
        manager.PlayByIndex(1);
        MainGameRoot.s_playerSettings.Music = false;
        for (int i = 0; i < 30; i++) PlayerLoopHost.RunFrame(0.2f);
        MainGameRoot.s_playerSettings.Music = true;
        manager.PlayByIndex(0);
        for (int i = 0; i < 30; i++) PlayerLoopHost.RunFrame(0.2f);
        Assert.Equal("Title", manager.m_currSrc.clip.name);
        Assert.True(manager.m_currSrc.isPlaying);

        // PlayFromResources hands back the AudioSource it started, which must already be playing.
        Assert.True(SoundPlayer.PlayFromResources("FX/Logo").isPlaying);
    }

    // 文字在地化: 標籤依編號取 StringTable, 否則依名稱取 ConstString, 都沒有就顯示名稱本身
    [Fact]
    public void LabelsTakeTheirLocalizedText()
    {
        Func<int, string, string> localize = (id, symbol) =>
        {
            // The object is inactive while TextLocalizer is added, so ID and Symbol are in place
            // before activation applies the text. The test never adds the UILabel it reads
            // afterwards.
            GameObject go = new GameObject("Label");
            go.SetActive(false);
            TextLocalizer localizer = go.AddComponent<TextLocalizer>();
            localizer.ID = id;
            localizer.Symbol = symbol;
            go.SetActive(true);
            return go.GetComponent<UILabel>().text;
        };
        // Id 7 is looked up in StringTable.CText. Id 0 falls back to the ConstString named by the
        // symbol, and an unknown symbol is shown as written.
        Assert.Equal(StringTable.CText[7], localize(7, string.Empty));
        Assert.Equal(ConstString.GAME_NAME, localize(0, "GAME_NAME"));
        Assert.Equal("NO_SUCH_TEXT", localize(0, "NO_SUCH_TEXT"));
    }
}
