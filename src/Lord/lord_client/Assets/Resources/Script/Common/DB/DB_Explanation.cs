/*
 * Holds the glossary behind in-game keyword help. InitializeDB fills two dictionaries: one maps
 * bbcode or keyword text to an integer id, and the other maps that id to its display text, so a
 * lookup runs key → id → text. Several keys, such as a Chinese term and its English alias, can
 * share one id while the text is stored once under it. The three private AddToTable overloads
 * write to one or both dictionaries. Dictionary.Add throws on a repeated key, so the tables are
 * cleared before every fill, and both stay empty until InitializeDB runs.
 */
using System.Collections.Generic;

public static class DB_Explanation
{
    ///================================================
    /// <summary>
    /// getters and setters, recommended list here     
    /// </summary>

    /// <summary>
    /// 這個table的作用是讓定位BBCode的id更簡單
    /// 讓使用者不必死背id，只要輸入bbcode就能取得id
    /// </summary>
    static Dictionary<string, int> s_idTable = new Dictionary<string, int>();
    /// <summary>
    /// Returns the live dictionary rather than a copy, so anything a caller adds or removes changes
    /// the shared table and is wiped by the next InitializeDB.
    /// </summary>
    public static Dictionary<string, int> IDTable
    {
        get { return s_idTable; }
    }


    /// <summary>
    /// 這個table是說明「id對應到的文字」
    /// 最簡單的文字，讓人可以比較明白id的意思
    /// </summary>
    static Dictionary<int, string> s_explanationTable = new Dictionary<int, string>();
    /// <summary>
    /// Keyed by the ids from IDTable. Ids from 10001 upward have text here but no key in IDTable,
    /// so they can only be looked up by number.
    /// </summary>
    public static Dictionary<int, string> ExplanationTable
    {
        get { return s_explanationTable; }
    }

    ///================================================
    /// <summary>
    /// init and de-init    
    /// </summary>

    /// <summary>
    /// 初始化數值
    /// </summary>
    public static void InitializeDB()
    {
        // Clearing first lets InitializeDB be called more than once; without it the first repeated
        // Add would throw ArgumentException.
        UninitializeDB();
        // Keys keep their brackets, so this entry is found by the literal string "[fire]", not
        // "fire".
        AddToTable("[nature]", 1, "[nature]:[16f348]自然[ffffff]屬性");
        AddToTable("[fire]", 2, "[fire]:[f95151]火焰[ffffff]屬性");
        AddToTable("[earth]", 3, "[earth]:[e3a839]大地[ffffff]屬性");
        AddToTable("[water]", 4, "[water]:[4dadfd]霜水[ffffff]屬性");
        AddToTable("[dark]", 5, "[dark]:[c164e6]暗影[ffffff]屬性");

        AddToTable("[cycle]", 6, "[cycle]:表示「循環」的額外效果。");
        AddToTable("[cast]", 7, "[cast]:表示「施法」的額外效果。");
        AddToTable("[play]", 8, "[play]:表示「使用」咒語時的額外效果。");
        AddToTable("[trigger]", 9, "[trigger]:咒語「觸發」時產生的效果。陷阱與儀式卡片下方會顯示它們的觸發條件。");
        AddToTable("[strike]", 10, "[strike]:攻擊時附帶的效果。");
        AddToTable("[aura]", 11, "[aura]:光環效果。在戰場上將會持續對於戰局造成影響。");
        AddToTable("[mana]", 12, "[mana]:法力。(施法所需的法力標示在各卡片的右上方。)");
        AddToTable("[action]", 13, "[action]:行動力。(使用咒語時，固定消耗100點行動力。)");
        AddToTable("[life]", 14, "[life]:生命。歸零後則死亡。");
        AddToTable("[attack]", 15, "[attack]:攻擊力。");
        AddToTable("[progress]", 16, "[progress]:儀式進度。(儀式需要靠一些條件逐漸完成它，每個條件都有對應到的進度數量。)");
        AddToTable("[this]", 17, "[this]:目前看到的這張咒語卡。");

        // "[target]" (18) and "目標" (30) get separate ids even though their texts are identical, so
        // they resolve independently.
        AddToTable("[target]", 18, "[df9d39]目標[ffffff]:每個施法者都有他既定的目標，玩家無法自行選擇目標。當目標死亡時自動更改為下一個目標。");
        // Ids need not follow insertion order (36 is registered beside 19); the dictionaries only
        // require each key and each id to be unique.
        AddToTable("暗影侵蝕", 19, "[df9d39]暗影侵蝕[ffffff]:施法者身上的每1層「暗影侵蝕」，將使他於回合開始時轉移1點生命給他的目標。");
        AddToTable("惡魔之力", 36, "[df9d39]惡魔之力[ffffff]:每1層「惡魔之力」都使施法者所有咒語攻擊力增加1%，但是施法時失去[life]1。");

        // Alias-only entries reuse an id that already has text, and the three-argument overload
        // here would throw on the repeated id. Example: IDTable["shadow eroding"] gives 19, and
        // ExplanationTable[19] returns the text registered with "暗影侵蝕".
        AddToTable("shadow eroding", 19);
        AddToTable("demon power", 36);

        AddToTable("吸收", 20, "[df9d39]吸收[ffffff]:此咒語在戰場上時，可以分擔所屬的施法者所受到的一半傷害。");
        AddToTable("阻擋", 21, "[df9d39]阻擋[ffffff]:此咒語在戰場上時，會使所有攻擊它所屬施法者的生物，都改為攻擊它。");
        AddToTable("再生", 22, "[df9d39]再生[ffffff]:此永久物在戰場上時，每回合回復生命([life])50。");
        // The key joins a bracketed element tag to a term with no space, while its English alias
        // below has one ("[fire] healing"), so each exact string must be used.
        AddToTable("[nature]療癒", 23, "[nature][df9d39]療癒[ffffff]:每當施法者施放自然([nature])咒語時，此永久物獲得指示的血量。");
        AddToTable("[fire]療癒", 24, "[fire][df9d39]療癒[ffffff]:每當施法者施放火焰([fire])咒語時，此永久物獲得指示的血量。");
        AddToTable("[earth]療癒", 25, "[earth][df9d39]療癒[ffffff]:每當施法者施放大地([earth])咒語時，此永久物獲得指示的血量。");
        AddToTable("[water]療癒", 26, "[water][df9d39]療癒[ffffff]:每當施法者施放霜水([water])咒語時，此永久物獲得指示的血量。");
        AddToTable("[dark]療癒", 27, "[dark][df9d39]療癒[ffffff]:每當施法者施放暗影([dark])咒語時，此永久物獲得指示的血量。");
        AddToTable("不朽", 28, "[df9d39]不朽[ffffff]:這種咒語在成功施放之後，一但進入墳場之中，都改回到咒語庫中隨機的位置。");
        AddToTable("堅韌", 29, "[df9d39]堅韌[ffffff]:堅韌的永久物不會被直接摧毀的效果影響(但仍然會正常死亡)。");
        AddToTable("重置", 37, "[df9d39]重置[ffffff]:此儀式完成後，留在場上並且進度歸0。");

        AddToTable("absorb", 20);
        AddToTable("block", 21);
        AddToTable("regenerate", 22);
        AddToTable("[nature] healing", 23);
        AddToTable("[fire] healing", 24);
        AddToTable("[earth] healing", 25);
        AddToTable("[water] healing", 26);
        AddToTable("[dark] healing", 27);
        AddToTable("immortal", 28);
        AddToTable("resilience", 29);
        AddToTable("reset", 37);

        AddToTable("目標", 30, "[df9d39]目標[ffffff]:每個施法者都有他既定的目標，玩家無法自行選擇目標。當目標死亡時自動更改為下一個目標。");
        AddToTable("永久物", 31, "[df9d39]永久物[ffffff]:凡是在戰場上的咒語卡都統稱為[b]永久物[/b]。");

        AddToTable("target", 30);
        AddToTable("permanent", 31);

        AddToTable("凍結", 32, "[df9d39]凍結[ffffff]:被凍結的施法者行動回復力減半。");
        AddToTable("封印", 33, "[df9d39]封印[ffffff]:被封印的咒語暫時失去所有異能，且無法進行攻擊。");

        AddToTable("freeze", 32);
        AddToTable("seal", 33);

        AddToTable("永恆", 34, "[df9d39]永恆[ffffff]:這種咒語在循環之後，改放入咒語庫中之隨機位置而非置於墳場之中。");
        AddToTable("唯一", 35, "[df9d39]唯一[ffffff]:此永久物若同時有兩隻出現在場上，則他們直接死亡。");

        AddToTable("eternal", 34);
        AddToTable("unique", 35);

        // From here on, entries go into ExplanationTable only. The texts themselves embed keys
        // such as [action] and [play] that IDTable maps to ids.
        AddToTable(10001, "[df9d39]施法者[ffffff]:所有參與戰場的玩家或NPC皆為施法者。");
        AddToTable(10002, "[df9d39]使用[ffffff]:即出牌，只要將牌點出去的動作都稱為使用。一般情況下使用咒語卡會消耗[action]100。有個代表符號[play]。");
        AddToTable(10003, "[df9d39]施放[ffffff]:在法力足夠的狀態下使用咒語卡即為施放，代表符號為[cast]。施放咒語有可能會失敗，若失敗則不會觸發施放成功的才能發動的效果，並且直接進入墳場。");
        AddToTable(10004, "[df9d39]循環[ffffff]:在法力不夠的狀態下使用咒語卡即為循環，代表符號為[cycle]。循環咒語有可能會失敗，若失敗則不會觸發循環成功的才能發動的效果，並且直接進入墳場。");
        AddToTable(10005, "[df9d39]手牌[ffffff]:從咒語庫中抽出並且握在施法者手中的卡片。手牌中的卡片可以拿來「使用」。");
        AddToTable(10006, "[df9d39]咒語庫[ffffff]:玩家必須幫自己擁有的角色在牌組編輯介面中搭配出一套牌組。進入戰鬥後，此牌組會經過隨機洗牌後按照順序放置在一旁，並稱為咒語庫。所有玩家皆無法看到咒語庫中的卡片順序。");
        AddToTable(10007, "[df9d39]戰場[ffffff]:用來放置已經被激活的咒語卡的地方。除了法術卡以及有特殊規則的卡片之外，咒語施放成功後預設會進入戰場。戰場上所有的咒語卡通稱為「永久物」。");
        AddToTable(10008, "[df9d39]墳場[ffffff]:用來放置已經死亡或是被棄除的咒語卡的地方。使用過後的法術卡以及被循環過後的卡片皆會進入墳場。墳場的卡片有很多方式可以洗回咒語庫，或是再度回到戰場。");
        AddToTable(10009, "[df9d39]虛空[ffffff]:當卡片遭到特殊異能所放逐，或是卡片在無法循環且無法施放的情況下被使用時，卡片將會進入虛空。進入虛空的卡片顯少可以離開。");
        AddToTable(10010, "[df9d39]召喚物[ffffff]:不是原先牌組中的卡片皆稱為召喚物。召喚物只會存在戰場上，並且有一個紫色骷髏在圖片旁。召喚物無論任何方式離開戰場後，都直接被移出遊戲。");

        AddToTable(10011, "[df9d39]法術[ffffff]:卡片框中央有[sorcery]標記的卡片即為法術。法術卡施放後僅有一次性的效果，一般而言是攻擊，隨後進入墳場。");
        AddToTable(10012, "[df9d39]生物[ffffff]:卡片框中央有[creature]標記的卡片即為生物。生物卡施放後進入戰場，隨後每次於「生物攻擊階段」時進行攻擊，並損失自身[life]50。部分生物會帶有類似結界的特殊效果，對戰局持續造成影響，直到此生物離開戰場。");
        AddToTable(10013, "[df9d39]結界[ffffff]:卡片框中央有[enchantment]標記的卡片即為結界。結界卡施放後進入戰場，一般而言會附帶至少一個特殊效果，這些效果會持續對戰局或遊戲規則造成影響，直到此結界離開戰場。");
        AddToTable(10014, "[df9d39]陷阱[ffffff]:卡片框中央有[trap]標記的卡片即為陷阱。陷阱卡施放後進入戰場，敵人無法識別陷阱卡的內容。陷阱卡說明區域的下方有註明觸發條件，觸發後才會進行一次性的攻擊，並且執行說明區域上方的觸發效果。[trigger]即為觸發的代表圖。");
        AddToTable(10015, "[df9d39]儀式[ffffff]:卡片框中央有[ritual]標記的卡片即為儀式。儀式卡施放後進入戰場，並且在說明區域的下方有註明儀式進度獲取條件，進度達成後才會執行說明區域上方的觸發效果。");

        AddToTable(10016, "[df9d39]摧毀[ffffff]:將戰場上的咒語卡(也就是永久物)直接消滅，移入墳場的一種手段。若咒語卡擁有「堅韌」異能，則無法被此方式摧毀。");
        AddToTable(10017, "[df9d39]放逐[ffffff]:將指定的咒語卡直接移入虛空中，是一種非常強勢的清場手段。");
        AddToTable(10018, "[df9d39]友方[ffffff]:同一個隊伍中的所有施法者(包含自己)");
        AddToTable(10019, "[df9d39]敵方[ffffff]:泛指所有敵人。");
    }

    /// <summary>
    /// 還原數值
    /// </summary>
    public static void UninitializeDB()
    {
        // Clear keeps the same dictionary instances, so references taken earlier through IDTable
        // or ExplanationTable see the emptied tables.
        s_idTable.Clear();
        s_explanationTable.Clear();
    }

    ///================================================
    /// <summary>
    /// local helper function       
    /// </summary>

    /// <summary>
    /// 「id找文字說明」與「bbcode找id」全都填好
    /// </summary>
    static void AddToTable(string bbCode, int id, string explanation)
    {
        // The key is written first. A repeated bbCode throws before any text is stored, while a
        // repeated id throws after its key is already in IDTable.
        s_idTable.Add(bbCode, id);
        s_explanationTable.Add(id, explanation);
    }

    /// <summary>
    /// 「bbcode找id」添加
    /// </summary>
    static void AddToTable(string bbCode, int id)
    {
        // Only maps a key to an id. Nothing checks that the id has text, so looking it up in
        // ExplanationTable fails unless the text is added elsewhere.
        s_idTable.Add(bbCode, id);
    }

    /// <summary>
    /// 「id找文字說明」添加
    /// </summary>
    static void AddToTable(int id, string explanation)
    {
        // Adds text for an id that has no bbcode key; a repeated id throws ArgumentException.
        s_explanationTable.Add(id, explanation);
    }
}
