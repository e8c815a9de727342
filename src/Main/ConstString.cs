/// <summary>
/// Holds the game's Traditional Chinese display text as compile-time constants, grouped by screen:
/// server and download errors, store and exchange prompts, deck and talent rules, the battle
/// glossary, tutorial scripts, guided-tour lines and story dialogue. Every member is a public const
/// string, so the class keeps no state and has no call order; each value is copied into the code
/// that reads it when that code compiles. Some values are composite format templates with {0} or
/// {1} for string.Format. Others are fragments built so a caller can put a number or name between
/// two of them. Many carry "\n" line breaks and bracketed markup such as [ffef00]…[ffffff] or
/// [stone], kept exactly as written.
/// </summary>
public static class ConstString {

	/// <summary>
	/// The title also appears typed out in full inside INVITERREWARD_INFO, FRIENDREWARD_INFO,
	/// SETTINGS_WEBSITE and the DIALOG_TGS2016 greetings rather than being built from this
	/// constant, so changing the title means editing each of those literals as well.
	/// </summary>
	public const string GAME_NAME = "魔域聯盟";
	/// <summary>
	/// Written out in full rather than as GAME_NAME + "圖鑑". That concatenation would also be a
	/// valid constant expression, but as things stand the two values stay in step only if both are
	/// edited by hand.
	/// </summary>
	public const string CARDBOOK_NAME = "魔域聯盟圖鑑";

	//INPUT
	public const string INPUT_NAME = "請輸入您的角色名稱";
	public const string INPUT_REGISTERCODE = "請輸入邀請碼";

	//SERVER
	public const string INTRO_FEYRITH = "費利斯主攻自然[nature]屬性的咒語，擅長使用生物進行攻擊，造成長時間的穩定攻擊輸出。" +
				"\n\n自然屬性具有快速回復行動力的特性，使得玩家每回合可以出比其他玩家更多張的卡片！";
	public const string INTRO_JUNIA = "猶尼亞主攻火焰[fire]屬性的咒語，擅長使用法術進行攻擊，造成破壞力強大的傷害。" +
				"\n\n火焰咒語破壞力為所有屬性最高，上手容易，適合新手玩家使用。";
	public const string INTRO_DHULMIL = "圖米爾主攻大地[earth]屬性的咒語，擅長用結界輔助，搭配其他咒語進行攻擊。" +
				"\n\n大地咒語可以幫助你抵禦敵人的攻擊，適合在團隊擔任先鋒，抵擋傷害。也因此上手難度偏高，適合喜歡坦克類型的玩家使用。";

	/// <summary>
	/// Asks whether to resume an unfinished battle. BATTLE_RECOVER_FAILED covers the other outcome,
	/// where the earlier battle has timed out. Both end with text meant for a yes/no or
	/// acknowledgement dialog, and their "\n" breaks set the line layout.
	/// </summary>
	public const string BATTLE_RECOVER = "你先前有未完成的戰鬥，\n請問是否要繼續呢？";
	public const string BATTLE_RECOVER_FAILED = "很抱歉！\n你先前的戰鬥已經逾時，\n請重新進入。";
	/// <summary>
	/// A short check-box style label: the text limits the suppression to the current day only.
	/// </summary>
	public const string DONT_REMIND_ME = "今日不再顯示";

	/// <summary>
	/// Worded as a yes/no question offering a restart. SERVER_EXAMINE_FAILED and
	/// SERVER_DATAEXAMINE_FAILED are also questions, whereas most of the SERVER_*_FAILED texts
	/// below only ask the player to try again. Any dialog showing them needs buttons that fit the
	/// wording.
	/// </summary>
	public const string SERVER_ACCESS_DENY = "存取伺服器資料錯誤，\n是否要重新啟動遊戲？";
	public const string SERVER_REQUESTFRIEND_FAILED = "無法取得好友資訊，\n請重新嘗試。";
	public const string SERVER_REQUESTMAIL_FAILED = "無法取得信件資訊，\n請重新嘗試。";
	public const string SERVER_REQUEST_FAILED = "無法向伺服器取得資訊，\n請重新嘗試。";
	/// <summary>
	/// The last line is wrapped in a red color tag and closes with [ffffff], so any text appended
	/// after it returns to white. Its warning says account progress will be wiped, which is why
	/// this message asks for confirmation rather than just reporting.
	/// </summary>
	public const string SERVER_EXAMINE_FAILED = "遊戲帳號驗證失敗。\n是否要重新進行遊戲？\n[ff1010]注意:帳號進度將會全部刷新[ffffff]";
	public const string SERVER_REQUESTDEFENSE_FAILED = "無法取得戰鬥資訊，\n請重新嘗試。";
	public const string SERVER_DATAEXAMINE_FAILED = "角色資訊驗證失敗。\n是否要重新開啟遊戲？";
	/// <summary>
	/// Unlike the other server messages, this one states that the player will leave the battle and
	/// asks them to report the problem, so it reads as a terminal error rather than a retry prompt.
	/// </summary>
	public const string SERVER_UNKNOWN_FAILED = "很抱歉，發生了未知錯誤，將離開戰鬥。請告知客服此問題。";
	/// <summary>
	/// The SERVER_VERSION_* group separates version-check outcomes. ERROR announces a restart to
	/// update, OLD asks for a manual update, and LACK and CATCH report missing or failed version
	/// data with a retry. NULL points to the network, UPDATE offers a newer build, ILLEGAL
	/// questions the file source, and BANDLE_NULL covers missing asset version info.
	/// </summary>
	public const string SERVER_VERSION_ERROR = "遊戲版本驗證失敗，\n遊戲將重新啟動以進行更新。";
	public const string SERVER_VERSION_OLD = "遊戲版本已經過時，\n請將遊戲更新到最新版本。";
	public const string SERVER_VERSION_LACK = "遊戲版本更新資料缺失，\n請稍後重試。";
	public const string SERVER_VERSION_CATCH = "遊戲版本資料初始化錯誤，\n請稍後重試。";
	/// <summary>
	/// The PIC variants have no "\n" and no retry advice, so they display as a single line, unlike
	/// their non-picture counterparts above.
	/// </summary>
	public const string SERVER_VERSION_PICLACK = "遊戲圖片更新資料缺失。";
	public const string SERVER_VERSION_PICCATCH = "遊戲圖片初始化錯誤。";
	/// <summary>
	/// A composite format template: {0} sits inside literal square brackets padded with spaces.
	/// Calling string.Format with no argument throws FormatException. For example,
	/// string.Format(SERVER_VERSION_MIX_LACK, "cards") gives 遊戲版本內容初始化錯誤[ cards ]， followed by the
	/// retry line.
	/// </summary>
	public const string SERVER_VERSION_MIX_LACK = "遊戲版本內容初始化錯誤[ {0} ]，\n請稍後重試。";
	public const string SERVER_VERSION_NULL = "無法連線至伺服器，\n請檢查網路狀況，稍後重試。";
	public const string SERVER_VERSION_UPDATE = "有新的版本可以下載，請更新遊戲版本。";
	public const string SERVER_VERSION_ILLEGAL = "請注意遊戲檔案來源，是否為正常管道";
	public const string SERVER_VERSION_BANDLE_NULL = "無法取得素材版本資訊。";
	public const string SERVER_NO_RIVAL_DATA = "無法取得對戰資訊，\n請重新嘗試。";
	public const string SERVER_RECEIVECHAT_FAILED = "無法取得聊天訊息，\n請稍後重新嘗試。";
	public const string SERVER_SENDCHAT_FAILED = "無法送出聊天訊息，\n請稍後重新嘗試。";

	/// <summary>
	/// A trailing tab follows the semicolon. It lies outside the literal, so it has no effect on
	/// the displayed text.
	/// </summary>
	public const string SERVER_IAP_ERROR = "無法取得內購商品清單，\n請稍後重新嘗試。";	
	public const string SERVER_DATA_EXAM_FALSE = "資訊驗證發生錯誤，\n請重新嘗試。";
	public const string SERVER_TIMEOUT = "連接伺服器逾時，\n請重新嘗試。";
	public const string SERVER_RESTING = "伺服器維護中。";

	//Downloader
	public const string ASSET_DOWNLOAD = "正在下載資源文件({0}/{1})";
	/// <summary>
	/// The {0} argument lands on its own line between two "\n" breaks, wrapped in parentheses, so a
	/// long name or reason does not push the retry advice off its line.
	/// </summary>
	public const string ASSET_DOWNLOAD_FAILED = "無法下載資源包\n({0})\n請稍後重試";
	public const string ASSET_DOWNLOAD_UNKNOWN = "未知錯誤";
	public const string ASSET_LOST = "下載資源有缺失";
	public const string GAME_EXIT = "是否離開遊戲？";

	/// <summary>
	/// PURCHASE_CHECK, PURCHASE_SUCCESS and PURCHASE_FAIL cover the in-progress, success and
	/// failure stages of a store purchase. The failure text tells the player to restart and contact
	/// support if the item never arrived.
	/// </summary>
	public const string PURCHASE_CHECK = "準備購買商品中...";
	public const string PURCHASE_SUCCESS = "購買商品成功";
	public const string PURCHASE_FAIL = "購買商品失敗，請重新開啟遊戲嘗試，若商品依舊沒有購買到，請洽客服人員處理，謝謝。";
	/// <summary>
	/// Registration codes and invitation codes have separate texts. REGISTERCODE_* distinguishes an
	/// invalid code from one already used, and INVITECODE_* distinguishes an invalid code from an
	/// inviter whose quota is full.
	/// </summary>
	public const string REGISTERCODE_FAIL = "無效的註冊碼。";
	public const string REGISTERCODE_USED = "此註冊碼已經使用過。";
	public const string INVITECODE_FAIL = "無效的邀請碼。";
	public const string INVITECODE_FULL = "玩家的邀請上限已滿。";
	public const string CB_CANNOT_BUY_STONE = "此版本無法購買能量石喔！";
	/// <summary>
	/// The four BINDING_* texts cover the outcomes of linking an account to a third party: no ID
	/// obtained, already bound, server failure, and success.
	/// </summary>
	public const string BINDING_NOID = "無法取得第三方資料做綁定處理";
	public const string BINDING_ALREADY = "此帳號已經有綁定處理";
	public const string BINDING_FAIL = "伺服器綁定失敗";
	public const string BINDING_SUCCEED = "帳號綁定成功";
	
	//CHARCTER
	public const string HUMAN = "人類";
	public const string ELF	= "精靈";
	public const string DWARF = "矮人";
	public const string NORSE = "諾斯";
	public const string DROW = "暗精靈";
	public const string PRALS = "神使";
	/// <summary>
	/// Opens with one color tag, switches to a second color before a trailing space, and has no
	/// closing [ffffff]. Whatever text is appended right after it therefore appears in the second
	/// color.
	/// </summary>
	public const string RACE_LIMIT = "[330000]種族限制[8b1414] ";
		
	/// <summary>
	/// The first half of a split message. A caller puts the bag count between
	/// CARDCOLLECTION_FULL_01 and CARDCOLLECTION_FULL_02, whose parentheses open here and close
	/// there. For example, 你的卡片背包已滿( + "120/120" + )。 followed by the expansion question.
	/// </summary>
	public const string CARDCOLLECTION_FULL_01 = "你的卡片背包已滿(";
	public const string CARDCOLLECTION_FULL_02 = ")。\n是否要進行背包擴充？";
	public const string JEWELRYCOLLECTION_FULL = "你的飾品背包已滿。\n請賣出不要的飾品或是合成它們以節省空間。\n(飾品背包的容量將隨著帳號的等級提升。)";
	public const string SLOT_EMPTY = "請於空的欄位中選擇你的隊友";
	/// <summary>
	/// Ends with a colon and a space so a number can be appended directly; PLAYER_INFO_RATING uses
	/// the same trailing ": " form.
	/// </summary>
	public const string ENERGY_COST = "能量消耗: ";
	/// <summary>
	/// The minimum of 10 cards stated here is repeated in red inside DIRECTOR_DECK_10. If the limit
	/// changes, both texts must change together.
	/// </summary>
	public const string DECK_TOO_SMALL = "進入戰鬥需求牌組張數至少10張，是否轉到牌組編輯畫面？";
	public const string LEVEL_REQUIRE = "需求等級";
	public const string DAILY_COMPLETED = "今日已通關";
	public const string ONCE_COMPLETED = "本關卡僅允許通關一次";
	/// <summary>
	/// Quotes a fixed price of 1 energy stone for the potion. The [energy] and [stone] tags are
	/// kept verbatim in the string.
	/// </summary>
	public const string ENERGY_NOT_ENOUGH = "你的[energy]不足，\n是否要立即花費[stone]1購買能量藥劑？";
	public const string STONE_NOT_ENOUGH = "你的[stone]不足，\n是否要立即購買？";
	public const string BUY_SUCCESS = "購買成功！";
	/// <summary>
	/// CHAPTER_TIMELEFT is the prefix and the three CHAPTER_TIMELEFT_* units are suffixes, so a
	/// remaining time reads 剩餘 + count + unit, for example 剩餘 + 3 + 天. MAIL_REMAIN01 to 03 repeat
	/// the same three pieces under other names.
	/// </summary>
	public const string CHAPTER_TIMELEFT = "剩餘";
	public const string CHAPTER_TIMELEFT_DAY = "天";
	public const string CHAPTER_TIMELEFT_HOUR = "小時";
	public const string CHAPTER_TIMELEFT_MINUTE = "分鐘";
	public const string ALLY_OWNED = "已擁有角色";
	public const string ALLY_FRIEND = "從好友挑選";
	public const string AUTO_LOCK= "你需要通關一次才能使用自動戰鬥喔！";
	/// <summary>
	/// PLAYER_INFO_GAMEID ends with a bare colon while PLAYER_INFO_RATING ends with colon plus
	/// space, so the value appended to the ID sits flush against the label.
	/// </summary>
	public const string PLAYER_INFO_GAMEID	= "遊戲ID:";
	public const string PLAYER_INFO_RATING = "積分: ";
	public const string PLAYER_INFO_ACCEXP = "帳號";
	public const string PLAYER_INFO_CHAREXP = "角色";
	
	//ARENA
	public const string PVP_RANK = "排名賽";
	public const string PVP_BLUETOOTH = "藍芽對戰";
	public const string PVP_STORE = "競技場商店";
	public const string PVP_RANKSCORE = "賽季積分";
	public const string PVP_SEASONSCROE = "本季戰績";
	public const string PVP_TOTALSCROE = "總戰績";
	public const string PVP_DEFENSE = "防守角色";
	public const string PVP_BEGIN = "開始戰鬥";
	/// <summary>
	/// Wrapped in a red color tag and closed with [ffffff]. The prompt is shown until a defense
	/// character has been chosen, which is what registers the player for the arena.
	/// </summary>
	public const string PVP_SELECT = "[ff0000]選擇防守角色以註冊競技場[ffffff]";
	public const string PVP_NOT_REGISTERED = "未註冊";
	public const string PVP_EQUIPMENT = "選擇裝備";
	public const string PVP_SELECTHERO = "選擇角色";
	public const string PVP_RECORD = "防守紀錄";
	public const string PVP_RANKING_BOARD = "排行榜";
	public const string PVP_RANKING = "排名";
	public const string PVP_AWAIT = "敬請期待";
	public const string PVP_NO_MEDAL = "你尚無任何可裝備的勳章";
	/// <summary>
	/// The one-hour cutoff in this warning is typed into the text. It is not a placeholder, so a
	/// change to the settlement window needs this string edited by hand.
	/// </summary>
	public const string PVP_TIME_WARNING = "距離競技場結算時間剩下不到1小時囉，\n請在結算時間前完成戰鬥，\n否則不予計分。";
	public const string PVP_TIME_EXCEED = "已超過競技場加入時間。\n請於下次開放時加入。";
	public const string PVP_TIME_COUNTING = "競技場結算中，請稍後加入。";
	
	/// <summary>
	/// Thirteen rank titles numbered 00 to 12. The two-digit zero padding keeps them in rank order
	/// when sorted by name; a new top rank would continue at PVP_RANK_13.
	/// </summary>
	public const string PVP_RANK_00 = "雜魚";
	public const string PVP_RANK_01 = "新兵";
	public const string PVP_RANK_02 = "士兵";
	public const string PVP_RANK_03 = "挑戰者";
	public const string PVP_RANK_04 = "戰士";
	public const string PVP_RANK_05 = "鬥士";
	public const string PVP_RANK_06 = "精英鬥士";
	public const string PVP_RANK_07 = "騎士";
	public const string PVP_RANK_08 = "神風騎士";
	public const string PVP_RANK_09 = "領主";
	public const string PVP_RANK_10 = "聖光領主";
	public const string PVP_RANK_11 = "戰神";
	public const string PVP_RANK_12 = "無畏戰神";
	
	//WHEEL
	public const string WHEEL_REWARD = "恭喜你從幸運轉盤獲得";
	/// <summary>
	/// A format template for the spin interval in hours, for example string.Format(WHEEL_TITLE,
	/// 12). DIRECTOR_WHEEL_01 hard-codes 12 hours in its own text, so the two can disagree if only
	/// the argument changes.
	/// </summary>
	public const string WHEEL_TITLE = "每{0}小時可以進行一次幸運轉盤";
	
	//CHARYTER-RESET
	public const string RESET_CHARACTER_01 = "這個行動會花費你[gold]";
	public const string RESET_CHARACTER_02 = "\n你確定要繼續？\n(重置角色會將天賦屬性歸零，並且卸下所有裝備)";
	public const string RESET_CHARACTER_OK = "角色重置成功！";
	/// <summary>
	/// Shown when, after the reset, the character's deck exceeds its capacity. The text offers to
	/// clear the deck as well, because an over-capacity character cannot enter battle.
	/// </summary>
	public const string RESET_CHARACTER_DECK_INVALID = "你的牌組空間超過上限！\n是否要一併清空牌組？\n(牌組空間超過上限的角色是無法出戰的喔)";
	/// <summary>
	/// Ends with the [gold] tag, so the required amount is appended directly after it.
	/// </summary>
	public const string RESET_CHARACTER_NOT_ENOUGH = "你的[gold]不足！\n這個行動需花費[gold]";
	
	public const string CHARACTER_DETAIL_ABILITY = "能力";
	public const string CHARACTER_DETAIL_DECK = "牌組";
	public const string OWNED_CURRENCY = "持有貨幣";
	public const string UNLOCK_COST = "解鎖花費";
	/// <summary>
	/// Ends with "\n", so the appended cost appears on its own line after the question.
	/// </summary>
	public const string CHARACTER_UNLOCK_CONFIRM = "你確定要解鎖這個角色嗎？\n這將花費你\n";
	/// <summary>
	/// Warns that switching to the character currently set as reinforcement cancels that
	/// reinforcement setting, matching the rule in REINFORCE_RULE that the reinforcement cannot be
	/// the character in play.
	/// </summary>
	public const string CHARACTER_UNLOCK_REINFORCE = "切換至援軍角色將會取消援軍設定喔。\n你確定要這麼做？";
	
	//TALENT PAGE
	public const string CHARACTER_EMPTY = "<清除已選取角色>";
	public const string CHARACTER_INVALID_DECK = "你的牌組空間超過上限！\n請先設定你的牌組。";
	//NofificationContent
	public const string ATTR_ELEMENTAL_POWER = "牌組中的卡片依據稀有度，\n消耗對應元素的元素之力:\n    傳奇[legendary] 4\n    奇蹟[miracle] 3\n    稀有[rare] 2\n    普通[common] 1";
	/// <summary>
	/// Nine tagged lines. The blank line separates the three base attributes (deck capacity,
	/// starting life, action recovery) from the five elemental powers.
	/// </summary>
	public const string ATTR_DETAIL = "[strength]牌組空間上限\n[life]初始生命\n[dexterity]回合行動回復力\n\n[nature]自然之力\n[fire]火焰之力\n[earth]大地之力\n[water]霜水之力\n[dark]暗影之力";
	public const string TALENT_EMPTY = "這個欄位是空的";
	/// <summary>
	/// Per these texts, each strength point adds 2 deck slots, each life point adds 50 maximum
	/// life, and each dexterity point adds 10 action recovery per turn. For example, 3 points in
	/// strength add 6 cards of deck capacity.
	/// </summary>
	public const string TALENT_STRENGTH = "每一點[strength]可增加你牌組上限2張。";
	public const string TALENT_VITALITY = "每一點[life]可增加你的生命上限50點。";
	public const string TALENT_DEXTERITY = "每一點[dexterity]可增加你每回合的行動回復力10點。";
	/// <summary>
	/// Each nature point adds 4 nature power, then the shared rarity table follows. Using the
	/// table's costs, 3 points give 12 power, enough for three legendary nature cards (3×4 = 12) or
	/// twelve common ones. The four sibling strings differ only in element tag and name.
	/// </summary>
	public const string TALENT_NATURE = "每一點[nature]可增加你的自然之力4點。\n牌組中的卡片依據稀有度，\n消耗對應元素的元素之力:\n    傳奇[legendary] 4\n    奇蹟[miracle] 3\n    稀有[rare] 2\n    普通[common] 1";
	public const string TALENT_FIRE = "每一點[fire]可增加你的火焰之力4點。\n牌組中的卡片依據稀有度，\n消耗對應元素的元素之力:\n    傳奇[legendary] 4\n    奇蹟[miracle] 3\n    稀有[rare] 2\n    普通[common] 1";
	public const string TALENT_EARTH = "每一點[earth]可增加你的大地之力4點。\n牌組中的卡片依據稀有度，\n消耗對應元素的元素之力:\n    傳奇[legendary] 4\n    奇蹟[miracle] 3\n    稀有[rare] 2\n    普通[common] 1";
	public const string TALENT_WATER = "每一點[water]可增加你的霜水之力4點。\n牌組中的卡片依據稀有度，\n消耗對應元素的元素之力:\n    傳奇[legendary] 4\n    奇蹟[miracle] 3\n    稀有[rare] 2\n    普通[common] 1";
	public const string TALENT_DARK = "每一點[dark]可增加你的暗影之力4點。\n牌組中的卡片依據稀有度，\n消耗對應元素的元素之力:\n    傳奇[legendary] 4\n    奇蹟[miracle] 3\n    稀有[rare] 2\n    普通[common] 1";
	/// <summary>
	/// The ring, bracer and necklace talents each unlock one extra equipment slot. They appear in
	/// the same order as JEWELRY_RACE01 to JEWELRY_RACE03.
	/// </summary>
	public const string TALENT_RING = "開啟[ring]天賦可解鎖你額外一個裝備戒指的欄位。";
	public const string TALENT_BRACER = "開啟[bracer]天賦可解鎖你額外一個裝備手腕的欄位。";
	public const string TALENT_NECKLACE = "開啟[necklace]天賦可解鎖你額外一個裝備項鍊的欄位。";
	public const string TALENT_REMAINPOINT = "剩餘點數";
	
	//CARDCOLLECTION-CARDCONTENT
	public const string CARD_SELL_CONFIRM = "你確定要賣掉這些卡片嗎？\n(賣掉的卡片無法還原喔)";
	
	//CARDCOLLECTION-JEWARLYCONTENT
	public const string JEWELRY_RACE01 = "戒指";
	public const string JEWELRY_RACE02 = "護腕";
	public const string JEWELRY_RACE03 = "項鍊";
	public const string JEWELRY_RACE04 = "合成道具";
	public const string JEWELRY_RACE05 = "進化道具";
	public const string JEWELRY_RACE06 = "獎章";
	/// <summary>
	/// Star strings for levels one to three. PASSIVE_STAR3 contains a "\n", so its three stars
	/// display as two over one rather than in a row.
	/// </summary>
	public const string PASSIVE_STAR1 = "★";
	public const string PASSIVE_STAR2 = "★★";
	public const string PASSIVE_STAR3 = "★★\n★";
	public const string PASSIVE_EQUIPPED = "已裝備";
	public const string SLOT_UNLOCK = "需天賦解鎖";
	public const string JEWELRY_SPACE = "飾品空間 ";
	public const string JEWELRY_SLOT_EMPTY = "你沒有放入任何物品";
	public const string JEWELRY_NOT_ENOUGH_ITEM = "進化所需的物品不足";
	public const string JEWELRY_UPGRADE_CONFIRM = "這個動作將會消耗掉需求的物品，\n確定要進化嗎？";
	/// <summary>
	/// The red tag wraps only the warning that discarded items cannot be recovered, and the closing
	/// [ffffff] restores white afterwards.
	/// </summary>
	public const string JEWELRY_DELETE_CONFIRM = "你確定要丟棄這樣物品嗎？\n\n[ff1010]丟棄的物品將無法還原！[ffffff]";
	public const string JEWELRY_CANNOT_DELETE = "這件裝備正在穿戴中，\n無法丟棄。";
	public const string JEWELRY_LEVELUP_PROBABILITY = "預估等級提升";
	public const string BUTTON_DETAIL = "查看細節";
	public const string BUTTON_DELETE = "丟棄";
	public const string BUTTON_CONFIRM = "確認";
	public const string BUTTON_CANCEL = "取消";
	/// <summary>
	/// Warns that the shown value is only a reference, because in battle it is reduced when other
	/// equipment with the same attribute is worn.
	/// </summary>
	public const string PASSIVE_DECREMENT = "(此數值僅供參考，實戰時會因穿著其他同屬性的裝備而遞減)";
	/// <summary>
	/// A fallback shown when an item has no description text of its own.
	/// </summary>
	public const string PASSIVE_NO_DESC = "無此項目的說明，請告知開發人員這個該死的錯誤！";
	public const string DECK_LIMIT = "你目前的卡片張數以及卡片背包容量限制。\n使用[stone]可提升容量限制。";
	
	//DECK SELECTOR
	//NotificationContent
	public const string RARITY_LEGENDARY = "[i][ffc13a]傳奇咒語[ffffff][/i]\n這樣的強大咒語只存在傳說之中，\n人們始終懷疑是否真的存在。";
	public const string RARITY_MIRACLE = "[i][85a4ff]奇蹟咒語[ffffff][/i]\n對人們來講，能見到這樣的咒語，\n就有如見到奇蹟降臨一般。";
	public const string RARITY_RARE = "[i][55e756]稀有咒語[ffffff][/i]\n罕見的咒語，只有一定程度的法師\n才有機會學習到，且不是每個人都能夠學會。";
	public const string RARITY_COMMON = "[i][a7a7a7]一般咒語[ffffff][/i]\n普羅大眾皆有機會學習到的咒語。\n當然，還是得有一些魔法底子才行！";
	public const string CONFIRM_RESET_DECK = "你確定要重置牌組嗎？";
	public const string NOT_ENOUGH_CARD_01 = "你持有的卡片不足。";
	public const string NOT_ENOUGH_CARRY_01 = "你的牌組空間耗盡，\n提升[strength]天賦可提高牌組空間上限。";
	/// <summary>
	/// Copy limits per rarity within one deck: common 6, rare 5, miracle 4, legendary 3. The limit
	/// drops by one for each step up in rarity, while the power cost in ATTR_ELEMENTAL_POWER rises
	/// by one. A full set of six commons costs 6 power, and a full set of three legendaries costs
	/// 12.
	/// </summary>
	public const string REACH_RARITY_LIMIT_COMMON = "稀有度為[common]的卡片，\n僅可在同一牌組中攜帶6張";
	public const string REACH_RARITY_LIMIT_RARE = "稀有度為[rare]的卡片，\n僅可在同一牌組中攜帶5張";
	public const string REACH_RARITY_LIMIT_MIRACLE = "稀有度為[miracle]的卡片，\n僅可在同一牌組中攜帶4張";
	public const string REACH_RARITY_LIMIT_LEGENDARY = "稀有度為[legendary]的卡片，\n僅可在同一牌組中攜帶3張";
	/// <summary>
	/// The first half of a split message. The required elemental power is appended after this text,
	/// and REACH_ELEMENTAL_LIMIT_02 closes the sentence with the advice to raise the matching
	/// talent.
	/// </summary>
	public const string REACH_ELEMENTAL_LIMIT_01 = "你已無足夠的元素之力再將此卡片放入牌組中，\n這張卡片需求的元素之力為";
	public const string REACH_ELEMENTAL_LIMIT_02 = "，\n請提升你的相關天賦來提升此上限。";
	public const string COMMIT_DECK_CHANGE = "你的牌組已經變更。\n請問是否要儲存此變更？";
	public const string DECK_INVALID = "你的牌組設定不正確喔，可能是牌張超過上限。\n請重新調整。";
	/// <summary>
	/// Five parallel descriptions, one per element. Each names its element tag twice and points to
	/// the talent that raises it, matching the 4-per-point figure in the TALENT_* texts.
	/// </summary>
	public const string NATURE_POWER_DESC = "你的[nature](自然)之力。\n數值越高可讓你在牌組中攜帶越多[nature]卡片。\n提高[nature]天賦可提高此數值。";
	public const string FIRE_POWER_DESC = "你的[fire](火焰)之力。\n數值越高可讓你在牌組中攜帶越多[fire]卡片。\n提高[fire]天賦可提高此數值。";
	public const string EARTH_POWER_DESC = "你的[earth](大地)之力。\n數值越高可讓你在牌組中攜帶越多[earth]卡片。\n提高[earth]天賦可提高此數值。";
	public const string WATER_POWER_DESC = "你的[water](霜水)之力。\n數值越高可讓你在牌組中攜帶越多[water]卡片。\n提高[water]天賦可提高此數值。";
	public const string DARK_POWER_DESC = "你的[dark](暗影)之力。\n數值越高可讓你在牌組中攜帶越多[dark]卡片。\n提高[dark]天賦可提高此數值。";
	
	public const string CARRY_DESC = "你的牌組可攜帶的卡片數量上限。\n提高[strength]天賦可提高此數值。";
	/// <summary>
	/// SORT_ORDER is a heading; the SORT_* entries below supply the two directions and the five
	/// sort keys.
	/// </summary>
	public const string SORT_ORDER = "排序方式";
	public const string SORT_SMALL_TO_BIG = "小->大";
	public const string SORT_BIG_TO_SMALL = "大->小";
	public const string SORT_BY_ELEMENT = "元素類型";
	public const string SORT_BY_TYPE = "卡片種類";
	public const string SORT_BY_COST = "法力消耗";
	public const string SORT_BY_RARITY = "稀有度";
	public const string SORT_BY_NEWEST = "入手時間";
	
	/// <summary>
	/// The three filter labels match the cycle, attack and cast terms defined in the EXPLANATION_*
	/// glossary below.
	/// </summary>
	public const string FILTER_TITLE = "過濾器";
	public const string FILTER_CYCLABLE = "可循環";
	public const string FILTER_ATTACKABLE = "可攻擊";
	public const string FILTER_CASTABLE = "可施法";
	
	//NotificationSkill
	public const string EXPLANATION_NATURE = "[nature]:[16f348]自然[ffffff]屬性";
	public const string EXPLANATION_FIRE = "[fire]:[f95151]火焰[ffffff]屬性";
	public const string EXPLANATION_EARTH = "[earth]:[e3a839]大地[ffffff]屬性";
	public const string EXPLANATION_WATER = "[water]:[4dadfd]霜水[ffffff]屬性";
	public const string EXPLANATION_DARK = "[dark]:[c164e6]暗影[ffffff]屬性";
	/// <summary>
	/// Glossary lines for symbols start with the bracketed symbol tag itself, followed by a colon,
	/// so the icon is shown before its meaning.
	/// </summary>
	public const string EXPLANATION_CYCLE = "[cycle]:表示「循環」的額外效果。";
	public const string EXPLANATION_CAST = "[cast]:表示「施法」的額外效果。";
	
	public const string EXPLANATION_PLAY = "[play]:表示「使用」咒語時的額外效果。";
	public const string EXPLANATION_TRIGGER = "[trigger]:咒語「觸發」時產生的效果。陷阱與儀式卡片下方會顯示它們的觸發條件。";
	public const string EXPLANATION_STRIKE = "[strike]:攻擊時附帶的效果。";
	public const string EXPLANATION_AURA = "[aura]:光環效果。在戰場上將會持續對於戰局造成影響。";
	
	public const string EXPLANATION_MANA = "[mana]:法力。(施法所需的法力標示在各卡片的右上方。)";
	/// <summary>
	/// The flat 100 action points per play stated here recur in EXPLANATION_ADD_PLAY,
	/// TUTORIAL_01_07, TUTORIAL_N01_14 and DIALOG_TGS2016_01_10, so changing the cost means
	/// updating every one of those texts.
	/// </summary>
	public const string EXPLANATION_ACTION = "[action]:行動力。(使用咒語時，固定消耗100點行動力。)";
	public const string EXPLANATION_LIFE = "[life]:生命。歸零後則死亡。";
	public const string EXPLANATION_ATTACK = "[attack]:攻擊力。";
	public const string EXPLANATION_PROGRESS = "[progress]:儀式進度。(儀式需要靠一些條件逐漸完成它，每個條件都有對應到的進度數量。)";
	public const string EXPLANATION_THIS = "[this]:目前看到的這張咒語卡。";
	/// <summary>
	/// From here the glossary terms open with an orange [df9d39] tag around the keyword and reset
	/// with [ffffff] before the definition.
	/// </summary>
	public const string EXPLANATION_TARGET = "[df9d39]目標[ffffff]:每個施法者都有他既定的目標，玩家無法自行選擇目標。當目標死亡時自動更改為下一個目標。";
	public const string EXPLANATION_PERMANENT = "[df9d39]永久物[ffffff]:凡是在戰場上的咒語卡都統稱為[b]永久物[/b]。";
	/// <summary>
	/// Each stack moves 1 life from the caster to their target at the start of turn, so 5 stacks
	/// transfer 5 life per turn. EF_ERODING_DESC states the same rule for the status icon.
	/// </summary>
	public const string EXPLANATION_SHADOWERODING = "[df9d39]暗影侵蝕[ffffff]:施法者身上的每1層「暗影侵蝕」，將使他於回合開始時轉移1點生命給他的目標。";
	/// <summary>
	/// Each stack adds 1% attack to all the caster's spells and costs 1 life per cast. For example,
	/// 10 stacks give +10% attack and 10 life lost per cast. EF_POWEROFDEMON_DESC expresses the
	/// same rule through one {0} value used twice.
	/// </summary>
	public const string EXPLANATION_POWEROFDEMON_DESC = "[df9d39]惡魔之力[ffffff]:每1層「惡魔之力」都使施法者所有咒語攻擊力增加1%，但是施法時失去[life]1。";
	/// <summary>
	/// The permanent takes half of the damage aimed at its caster, so 200 incoming damage splits as
	/// 100 to each.
	/// </summary>
	public const string EXPLANATION_ABSORB = "[df9d39]吸收[ffffff]:此咒語在戰場上時，可以分擔所屬的施法者所受到的一半傷害。";
	public const string EXPLANATION_BLOCK = "[df9d39]阻擋[ffffff]:此咒語在戰場上時，會使所有攻擊它所屬施法者的生物，都改為攻擊它。";
	public const string EXPLANATION_IGNOREBLOCK = "[df9d39]無視阻擋[ffffff]:此生物([creature])攻擊時無視具有「阻擋」異能的永久物。";
	/// <summary>
	/// A fixed 50 life per turn while the permanent is on the battlefield.
	/// </summary>
	public const string EXPLANATION_REGENERATE = "[df9d39]再生[ffffff]:此永久物在戰場上時，每回合回復生命([life])50。";
	/// <summary>
	/// The five healing entries are identical apart from the element tag and element name. An edit
	/// to the wording has to be repeated in all five.
	/// </summary>
	public const string EXPLANATION_NATUREHEALING = "[nature][df9d39]療癒[ffffff]:每當施法者施放自然([nature])咒語時，此永久物獲得指示的血量。";
	public const string EXPLANATION_FIREHEALING = "[fire][df9d39]療癒[ffffff]:每當施法者施放火焰([fire])咒語時，此永久物獲得指示的血量。";
	public const string EXPLANATION_EARTHHEALING = "[earth][df9d39]療癒[ffffff]:每當施法者施放大地([earth])咒語時，此永久物獲得指示的血量。";
	public const string EXPLANATION_WATERHEALING = "[water][df9d39]療癒[ffffff]:每當施法者施放霜水([water])咒語時，此永久物獲得指示的血量。";
	public const string EXPLANATION_DARKHEALING = "[dark][df9d39]療癒[ffffff]:每當施法者施放暗影([dark])咒語時，此永久物獲得指示的血量。";
	/// <summary>
	/// Immortal and eternal differ in the trigger. Immortal applies after a successful cast, when
	/// the card would enter the graveyard. Eternal applies after a cycle. Both put the card into a
	/// random position in the spell library.
	/// </summary>
	public const string EXPLANATION_IMMORTAL = "[df9d39]不朽[ffffff]:這種咒語在成功施放之後，一但進入墳場之中，都改回到咒語庫中隨機的位置。";
	public const string EXPLANATION_ETERNAL = "[df9d39]永恆[ffffff]:這種咒語在循環之後，改放入咒語庫中之隨機位置而非置於墳場之中。";
	/// <summary>
	/// Resilience blocks only direct destroy effects; the permanent can still die normally.
	/// EXPLANATION_ADD_DESTROY states the same exception from the other side.
	/// </summary>
	public const string EXPLANATION_RESILIENCE = "[df9d39]堅韌[ffffff]:堅韌的永久物不會被直接摧毀的效果影響(但仍然會正常死亡)。";
	public const string EXPLANATION_UNIQUE = "[df9d39]唯一[ffffff]:此永久物若同時有兩隻出現在場上，則他們直接死亡。";
	public const string EXPLANATION_RESET = "[df9d39]重置[ffffff]:此儀式完成後，留在場上並且進度歸0。";
	/// <summary>
	/// Halves the frozen caster's action recovery, the same rule as CS_FREEZE_DESC, which words it
	/// as the action regained at turn start.
	/// </summary>
	public const string EXPLANATION_FREEZE = "[df9d39]凍結[ffffff]:被凍結的施法者行動回復力減半。";
	public const string EXPLANATION_SEAL = "[df9d39]封印[ffffff]:被封印的咒語暫時失去所有異能，且無法進行攻擊。";
	
	/// <summary>
	/// The EXPLANATION_ADD_* entries define broader game terms (caster, play, cast, cycle, hand,
	/// library, battlefield, graveyard, nether, summons, card types and teams) in the same keyword
	/// format.
	/// </summary>
	public const string EXPLANATION_ADD_CASTER = "[df9d39]施法者[ffffff]:所有參與戰場的玩家或NPC皆為施法者。";
	public const string EXPLANATION_ADD_PLAY = "[df9d39]使用[ffffff]:即出牌，只要將牌點出去的動作都稱為使用。一般情況下使用咒語卡會消耗[action]100。有個代表符號[play]。";
	/// <summary>
	/// Casting happens when mana suffices and cycling when it does not; EXPLANATION_ADD_CYCLE
	/// mirrors this. In both, a failed attempt skips the success-only effects and sends the card
	/// straight to the graveyard.
	/// </summary>
	public const string EXPLANATION_ADD_CAST = "[df9d39]施放[ffffff]:在法力足夠的狀態下使用咒語卡即為施放，代表符號為[cast]。施放咒語有可能會失敗，若失敗則不會觸發施放成功的才能發動的效果，並且直接進入墳場。";
	public const string EXPLANATION_ADD_CYCLE = "[df9d39]循環[ffffff]:在法力不夠的狀態下使用咒語卡即為循環，代表符號為[cycle]。循環咒語有可能會失敗，若失敗則不會觸發循環成功的才能發動的效果，並且直接進入墳場。";
	public const string EXPLANATION_ADD_HAND = "[df9d39]手牌[ffffff]:從咒語庫中抽出並且握在施法者手中的卡片。手牌中的卡片可以拿來「使用」。";
	public const string EXPLANATION_ADD_LIBRARY = "[df9d39]咒語庫[ffffff]:玩家必須幫自己擁有的角色在牌組編輯介面中搭配出一套牌組。進入戰鬥後，此牌組會經過隨機洗牌後按照順序放置在一旁，並稱為咒語庫。所有玩家皆無法看到咒語庫中的卡片順序。";
	public const string EXPLANATION_ADD_GROUND = "[df9d39]戰場[ffffff]:用來放置已經被激活的咒語卡的地方。除了法術卡以及有特殊規則的卡片之外，咒語施放成功後預設會進入戰場。戰場上所有的咒語卡通稱為「永久物」。";
	public const string EXPLANATION_ADD_PILE = "[df9d39]墳場[ffffff]:用來放置已經死亡或是被棄除的咒語卡的地方。使用過後的法術卡以及被循環過後的卡片皆會進入墳場。墳場的卡片有很多方式可以洗回咒語庫，或是再度回到戰場。";
	/// <summary>
	/// A card goes to the nether when banished by an ability, or when played while it can neither
	/// be cycled nor cast. TUTORIAL_04_19 teaches the same rule.
	/// </summary>
	public const string EXPLANATION_ADD_NETHER = "[df9d39]虛空[ffffff]:當卡片遭到特殊異能所放逐，或是卡片在無法循環且無法施放的情況下被使用時，卡片將會進入虛空。進入虛空的卡片顯少可以離開。";
	/// <summary>
	/// Summons exist only on the battlefield and leave the game entirely, by any route, once they
	/// leave it.
	/// </summary>
	public const string EXPLANATION_ADD_SOMMON = "[df9d39]召喚物[ffffff]:不是原先牌組中的卡片皆稱為召喚物。召喚物只會存在戰場上，並且有一個紫色骷髏在圖片旁。召喚物無論任何方式離開戰場後，都直接被移出遊戲。";

	public const string EXPLANATION_ADD_SORCERY = "[df9d39]法術[ffffff]:卡片框中央有[sorcery]標記的卡片即為法術。法術卡施放後僅有一次性的效果，一般而言是攻擊，隨後進入墳場。";
	/// <summary>
	/// A creature loses 50 of its own life each time it attacks. Per this rule alone, a creature
	/// with 200 life can attack four times before dying. TUTORIAL_02_14 and TUTORIAL_02_24 repeat
	/// the 50.
	/// </summary>
	public const string EXPLANATION_ADD_CREATURE = "[df9d39]生物[ffffff]:卡片框中央有[creature]標記的卡片即為生物。生物卡施放後進入戰場，隨後每次於「生物攻擊階段」時進行攻擊，並損失自身[life]50。部分生物會帶有類似結界的特殊效果，對戰局持續造成影響，直到此生物離開戰場。";
	public const string EXPLANATION_ADD_ENCHANTMENT = "[df9d39]結界[ffffff]:卡片框中央有[enchantment]標記的卡片即為結界。結界卡施放後進入戰場，一般而言會附帶至少一個特殊效果，這些效果會持續對戰局或遊戲規則造成影響，直到此結界離開戰場。";
	/// <summary>
	/// Traps hide their content from enemies, list their trigger condition below the description,
	/// and attack once when triggered.
	/// </summary>
	public const string EXPLANATION_ADD_TRAP = "[df9d39]陷阱[ffffff]:卡片框中央有[trap]標記的卡片即為陷阱。陷阱卡施放後進入戰場，敵人無法識別陷阱卡的內容。陷阱卡說明區域的下方有註明觸發條件，觸發後才會進行一次性的攻擊，並且執行說明區域上方的觸發效果。[trigger]即為觸發的代表圖。";
	public const string EXPLANATION_ADD_RITUAL = "[df9d39]儀式[ffffff]:卡片框中央有[ritual]標記的卡片即為儀式。儀式卡施放後進入戰場，並且在說明區域的下方有註明儀式進度獲取條件，進度達成後才會執行說明區域上方的觸發效果。";
	
	public const string EXPLANATION_ADD_DESTROY = "[df9d39]摧毀[ffffff]:將戰場上的咒語卡(也就是永久物)直接消滅，移入墳場的一種手段。若咒語卡擁有「堅韌」異能，則無法被此方式摧毀。";
	public const string EXPLANATION_ADD_BANISH = "[df9d39]放逐[ffffff]:將指定的咒語卡直接移入虛空中，是一種非常強勢的清場手段。";

	public const string EXPLANATION_ADD_ALLY = "[df9d39]友方[ffffff]:同一個隊伍中的所有施法者(包含自己)";
	public const string EXPLANATION_ADD_ENEMY = "[df9d39]敵方[ffffff]:泛指所有敵人。";
	
	//Battle
	public const string YOUR_TURN = "你的回合";
	public const string TARGETS_TURN = "目標回合";
	public const string ALLY_TURN = "友方回合";
	public const string ENEMY_TURN = "敵方回合";
	public const string STATE_CREATUREATTACK = "生物攻擊階段";
	public const string STATE_PLAYING = "出牌階段";
	/// <summary>
	/// The end-of-turn label is highlighted in yellow and reset with [ffffff].
	/// </summary>
	public const string STATE_END = "無可使用的咒語 - [ffef00]回合結束[ffffff]";
	public const string BATTLE_SURRENDER = "是否要離開戰鬥？";
	public const string BATTLE_COMMIT_FAILED = "戰鬥結果認證失敗，\n戰鬥無效。";
	public const string BATTLE_TRAP_STORY = "陷阱早期廣泛應用於水之國，用於大海的捕獵，後來慢慢被應用在戰爭的用途。其他國家隨後也慢慢研究出一些適合他們使用的各式陷阱。";
	public const string BATTLE_TRAP_DESCRIPTION = "這是一張陷阱([trap])卡，你無法得知這張卡的詳細內容，但是你可以根據屬性猜測這是什麼陷阱。";
	/// <summary>
	/// Ends with the [stone] tag, so the running count of accumulated revive stones is appended
	/// after it. The text states that each revive adds 1 stone, deducted only after a win.
	/// </summary>
	public const string BRING_ALIVE = "您是否要復活？\n每次復活將累積[stone]1，\n並於戰鬥勝利後進行扣除。\n\n目前累積數量[stone]";
	public const string CASTER_TARGET = "目標:";
	public const string CASTER_ACTIONGAIN = "行動回復力:";

	//FRIENDS
	public const string FRIEND_LIST = "好友列表";
	public const string FRIEND_ADD = "新增好友";
	public const string FRIEND_REQUEST = "好友請求列表";
	public const string FRIEND_MAILBOX = "收件箱";
	public const string FRIEND_REINFORCE = "援軍設定";
	public const string FRIEND_EXCHANGE = "卡片交換所";
	public const string FRIEND_CHAT = "聊天室";
	public const string FRIEND_YOUR_ID = "你的ID:";
	public const string FRIEND_FRIEND_ID = "請輸入欲加入的好友ID";
	/// <summary>
	/// The offer is 5 stones for 5 more friend slots, both typed into the text.
	/// </summary>
	public const string NOT_ENOUGH_FRIEND_LIMIT = "你的好友數量已達上限。\n是否要花[stone]5來擴充5個好友欄位呢？";
	/// <summary>
	/// One message covers two cases, an unused ID and a request already sent, so it does not say
	/// which applied.
	/// </summary>
	public const string FRIEND_ID_NOT_EXIST = "這個ID無人使用，\n或是已經請求過對方。";
	public const string FRIEND_ID_ALREADY_ADDED = "你已經加入此好友。";
	public const string FRIEND_ID_SELF = "你無法將自己加入好友。";
	public const string FRIEND_REQUEST_FAILED = "取得好友列表失敗。";
	public const string FRIEND_ADD_SUCCESS = "已加入對方的好友請求名單。";
	public const string FRIEND_REMOVE = "確定要刪除這個好友嗎？";
	public const string FRIEND_REMOVE_FAILED = "刪除好友失敗。";
	public const string FRIEND_NO_REQUEST = "你尚無任何好友請求";
	public const string FRIEND_NO_FRIEND = "你尚無任何好友";
	public const string FRIEND_NO_MAIL = "你尚無任何信件";
	/// <summary>
	/// FRIEND_HOWFAR_1 is a prefix; a count and then FRIEND_HOWFAR_2_Day or FRIEND_HOWFAR_2_Hour
	/// follow, for example 最後上線 + 2 + 日前.
	/// </summary>
	public const string FRIEND_HOWFAR_1 = "最後上線 ";
	public const string FRIEND_HOWFAR_2_Day = "日前";
	public const string FRIEND_HOWFAR_2_Hour = "小時前";
	public const string SOCIAL_TITLE = "社交選單";
	
	//EXCHANGE
	
	public const string EXCHANGE_SELLCONFIRM_01 = "你確定要販賣此卡？\n我們將向您收取";
	public const string EXCHANGE_SELLCONFIRM_02 = "的手續費。";
	public const string EXCHANGE_SELL_NOT_ENOUGH_GOLD = "你持有的[gold]不足，\n無法負擔手續費。";
	public const string EXCHANGE_SELL_OK = "設定販賣卡片成功！";
	/// <summary>
	/// The yellow segment stresses that the fee is not refunded on cancel, and [ffffff] closes it.
	/// </summary>
	public const string EXCHANGE_SELL_CANCEL = "你確定要取消嗎？\n[ffef00]手續費不會退還[ffffff]";
	public const string EXCHANGE_IN_COOLDOWN = "距離下次可使用的時間";
	public const string EXCHANGE_OFFER_HINT = "請選擇卡片進行出價";
	public const string EXCHANGE_BUY_OFFER = "你的卡片";
	public const string EXCHANGE_SELL_OFFER = "好友出價";
	public const string EXCHANGE_SELL_MYOFFER = "我的出價";
	/// <summary>
	/// Ends with the [gold] tag after a line break, so the bid fee appended to it appears on the
	/// second line.
	/// </summary>
	public const string EXCHANGE_OFFER_CONFIRM = "確認出價\n手續費[gold]";
	public const string EXCHANGE_OFFER_CANCEL = "取消出價";
	public const string EXCHANGE_FINAL_CONFIRM = "確認交易";
	public const string EXCHANGE_SETBUYING_SUCCESS = "您已成功出價，\n請等候賣方同意。";
	public const string EXCHANGE_CANCELBUYING_SUCCESS = "取消成功\n請至信箱領取退還的卡片。";
	public const string EXCHANGE_SUCCESS = "交易成功\n請至信箱領取你所獲得的卡片。";
	public const string FRIEND_EXCHANGE_WTB = "欲購入卡片";
	public const string EXCHANGE_FEE = "手續費";
	/// <summary>
	/// Two mail titles, for success and cancellation. The six mail bodies below distinguish sold,
	/// sell cancelled, bought, bid cancelled, and a lost bid returned either as a card or as a
	/// refunded fee.
	/// </summary>
	public const string EXCHANGE_SUCCESS_TITLE = "交易成功通知";
	public const string EXCHANGE_FAILED_TITLE = "交易取消通知";
	public const string EXCHANGE_SUCCESS_SELL = "你先前在交易所販賣的卡片成功售出囉！特此寄送卡片給你。";
	public const string EXCHANGE_FAILED_SELL = "你取消了先前所欲販售的卡片。在此將卡片寄還給你。";
	public const string EXCHANGE_SUCCESS_BUY = "你先前在交易所出價的卡片成功購入囉！特此寄送所購入的卡片給你。";
	public const string EXCHANGE_FAILED_BUY = "你取消了先前在交易所的出價。在此將卡片寄還給你。";
	public const string EXCHANGE_FAILED_BUY_CARD = "很遺憾，你先前在交易所欲購入的卡片並未得標。在此將卡片寄還給你。";
	public const string EXCHANGE_FAILED_BUY_GOLD = "很遺憾，你先前在交易所欲購入的卡片並未得標。在此將手續費退還給你。";
	/// <summary>
	/// Seven rules joined by constant concatenation, each starting with "-" and separated by blank
	/// lines. Per the text, offers must be cards of the same rarity, and both the fee and the
	/// cooldown after a trade scale with rarity.
	/// </summary>
	public const string EXCHANGE_RULE = "-交易所可供您與好友交換卡片\n\n-部分活動卡無法進行交易\n\n-販賣的頁面供您上架欲交換之卡片，並等候好友以相同稀有度的卡片來出價。" +
		"\n\n-販賣卡片時，若您有中意好友出價之卡片，可選擇此卡片並完成交換。\n\n-購買的頁面會列出所有好友正在販售之卡片，您可以擇一競標。\n\n-無論販賣或是購買，卡片上架之前均需繳交手續費。費用多寡依照稀有度而定。\n\n-買/賣方一但交易成功，則一段時間不得再進行買/賣。時間長短依照稀有度而定。";
	
	//REINFORCE
	public const string REINFORCE_CURRENT_EXP = "當前經驗值";
	public const string REINFORCE_GAIN_EXP = "已獲得經驗值";
	public const string REINFORCE_SELECT = "選擇援軍角色";
	public const string REINFORCE_CONFIRM = "你確定要更換嗎？\n更換角色會重置已獲得的經驗值喔！";
	public const string REINFORCE_INVALID_DECK = "該角色牌組空間有誤，請選擇其他角色。";
	/// <summary>
	/// Six rules joined with "\n\n". The text caps a reinforcement's level at the account level,
	/// discards excess experience, and clears gained experience on a switch, so it should be spent
	/// before switching. REINFORCE_CONFIRM repeats that warning.
	/// </summary>
	public const string REINFORCE_RULE = "-每個玩家可以選擇一個角色，支援其他好友作戰，稱為援軍。" +
		"\n\n-設定的援軍不能是當下正在遊玩的角色。" +
		"\n\n-當好友與你設定的援軍一同出戰時，援軍可獲得同樣的經驗值。" +
		"\n\n-援軍不影響原本的好友金幣獎勵！" +
		"\n\n-援軍等級不得高於帳號等級，多餘的經驗值直接無效。" +
		"\n\n-切換援軍會將獲取經驗清空。所以切換前請先使用掉獲取的經驗值。";
	
	//CHAT
	public const string CHAT_SYSTEM = "系統公告";
	public const string CHAT_BY_YOU = "你的發言";
	
	//STORE
	public const string BUY_BAG1 = "購買5格卡片背包空間";
	public const string BUY_BAG10 = "購買50格卡片背包空間";
	public const string BUY_BAG1_CONFIRM = "請確認\n\n您是否要花費[stone]1\n購買5格卡片背包空間？";
	public const string BUY_BAG10_CONFIRM = "請確認\n\n您是否要花費[stone]7\n購買50格卡片背包空間？";
	public const string BUY_BAG1_NOTENOUGH = "你沒有足夠的[stone]。\n購買5格卡片背包空間需要[stone]1。";
	public const string BUY_BAG10_NOTENOUGH = "你沒有足夠的[stone]。\n購買50格卡片背包空間需要[stone]7。";
	/// <summary>
	/// A purchase question is assembled from pieces: BUY_ITEM01, the cost, BUY_ITEM02 with its line
	/// break, the amount, and then one suffix such as BUY_ITEM_BACKPACK or BUY_ITEM_FRIEND that
	/// closes with a question mark.
	/// </summary>
	public const string BUY_ITEM01 = "你是否要花費";
	public const string BUY_ITEM02 = "購買\n";
	public const string BUY_ITEMBY_COIN = "枚印記";
	public const string BUY_ITEM_BACKPACK = "格背包空間？";
	public const string BUY_ITEM_FILLENERGY = "精力回復藥劑？\n(使用後[energy]恢復至全滿！)";
	public const string BUY_ITEM_FRIEND = "欄好友空間？";
	/// <summary>
	/// Holds only a space and a full-width question mark, so it closes the question after an item
	/// name that is appended as is.
	/// </summary>
	public const string BUY_ITEM_POWER = " ？";
	/// <summary>
	/// Ends with "\n", so the required price appended to it appears on its own line.
	/// </summary>
	public const string BUY_NOTENOUGH = "你沒有足夠的貨幣購買此物品。\n購買此物品需要\n";
	public const string BUY_FAILED = "購買失敗，請重新嘗試。";
	public const string STORE_STONE = "能量石商店";
	public const string STORE_GENERAL = "雜貨商店";
	public const string STORE_HONOR = "榮譽商店";
	public const string STORE_ACTIVITY = "限時特賣";
	public const string STORE_ITEM_STONE = "能量石";
	public const string STORE_ITEM_BACKPACK = "背包空間";
	public const string STORE_ITEM_ENERGY = "精力藥水";
	public const string STORE_ITEM_FRIEND = "好友空間";
	public const string STORE_ITEM_EXP = "智慧藥劑";
	public const string STORE_ITEM_POWER = "精力回復";
	/// <summary>
	/// Each STORE_ITEM_*_DESC pairs with the STORE_ITEM_* label of the same stem above it.
	/// </summary>
	public const string STORE_ITEM_STONE_DESC = "開採自具有魔力的稀有礦脈的寶石，皇室常用的貨幣。";
	public const string STORE_ITEM_BACKPACK_DESC = "可以增加你咒語卡的容量上限";
	public const string STORE_ITEM_ENERGY_DESC = "購買後可以一次性將你的行動力回復至上限。";
	public const string STORE_ITEM_FRIEND_DESC = "可以增加你的好友數量上限。\n更多的好友意味著你出戰時有更多選擇，\n也更常能享有好友帶來的金幣加成。";
	public const string STORE_ITEM_EXP_DESC = "可以同時增加你的帳號以及當前角色的經驗值，幫助你快速成長的道具。";
	public const string STORE_ITEM_POWER_DESC = "可以讓你獲得定量的行動力。";
	
	//STORE-DRAW
	
	public const string DRAW_COPPER = "新手入門包";
	public const string DRAW_SILVER = "專家白銀包";
	public const string DRAW_GOLDEN = "皇室典藏包";
	/// <summary>
	/// Pieces for a generic draw confirmation. With a cost of [gold]5000 and a name of 新手入門包, 是否要花費
	/// + cost + DRAW_CONFIRM_02 + name + DRAW_CONFIRM_03 yields the pack name in yellow, closed by
	/// the [ffffff] at the start of DRAW_CONFIRM_03.
	/// </summary>
	public const string DRAW_CONFIRM_01 = "是否要花費";
	public const string DRAW_CONFIRM_02 = "，\n購買[ffef00]";
	public const string DRAW_CONFIRM_03 = "[ffffff]呢？";
	/// <summary>
	/// Fully written confirmations for the three packs with fixed prices: 5000 gold, 25000 gold and
	/// 5 stones. They do not use the DRAW_CONFIRM_01 to 03 pieces, so a price change has to be made
	/// here separately.
	/// </summary>
	public const string DRAW_CONFIRM_COPPER = "是否要花費[gold]5000，\n購買[新手入門包]呢？";
	public const string DRAW_CONFIRM_SILVER = "是否要花費[gold]25000，\n購買[專家白銀包]呢？";
	public const string DRAW_CONFIRM_GOLDEN = "是否要花費[stone]5，\n購買[皇室典藏包]呢？";
	public const string DRAW_BAGFULL = "你的卡片背包容量不足，\n請先賣掉不要的卡片\n或是擴充背包。";
	public const string DRAW_JEWELRYFULL = "你的飾品背包已滿，\n請先丟棄或是合成不要的飾品，\n或是提高等級以擴充飾品背包。";
	public const string DRAW_NOTENOUGH = "你持有的貨幣不足，\n無法購買。";
	/// <summary>
	/// The level-20 threshold is typed into the text.
	/// </summary>
	public const string DRAW_JEWELRY_RESTRICT = "你等級未滿20，還沒有辦法穿戴飾品喔。\n此功能將在20級後解鎖。";
	
	//MAIL
	public const string MAIL_REMAIN01 = "剩餘";
	public const string MAIL_REMAIN02 = "天";
	public const string MAIL_REMAIN03 = "小時";
	public const string MAIL_RECEIVE = "你從信件中獲得";
	public const string MAIL_ENERGY_CONFIRM = "確定使用精力藥水？\n使用後精力[energy]將回復至全滿。";
	public const string MAIL_ENERGY = "你喝下\n[ffef00]精力藥水[ffffff]\n你的精力[energy]完全回復了。";
	public const string MAIL_BACKPACK = "背包空間 x ";
	public const string MAIL_FRIEND = "好友空間 x ";
	/// <summary>
	/// The character name is inserted between the two halves. MAIL_CHARACTER_01 opens a yellow tag
	/// that MAIL_CHARACTER_02 closes with [ffffff], so the halves must be used together or the
	/// color carries on.
	/// </summary>
	public const string MAIL_CHARACTER_01 = "新角色\n[ffef00]";
	public const string MAIL_CHARACTER_02 = "[ffffff]\n現在可以使用囉！";
	public const string MAIL_EXP_CONFIRM = "確定使用智慧藥劑？\n你當前使用的角色將會獲得經驗值。";
	public const string MAIL_EXP = "經驗值 + ";
	public const string MAIL_POWER = "你獲得[energy]";
	public const string MAIL_TO = "收件者";
	public const string MAIL_TITLE = "標題";
	public const string MAIL_SENT = "信件已寄出";
	
	//REWARD
	public const string REWARD_INPUT = "若您曾經取得獎品的兌換代碼，\n請在此輸入以獲取獎勵。";
	public const string REWARD_GET_SUCCESS = "兌換碼正確！\n稍後請至信箱中領取獎勵喔。";
	public const string REWARD_GET_FAIL = "無效的兌換碼！\n請檢查是否輸入正確。";
	public const string INVITERREWARD_TITLE = "邀請好友獎勵";
	/// <summary>
	/// Takes two format arguments placed after "ID=", separated by a space. Both must be passed to
	/// string.Format or it throws FormatException. FRIENDREWARD_INFO takes the same pair for the
	/// inviter.
	/// </summary>
	public const string INVITERREWARD_INFO = "您好，感謝您邀請朋友同遊<魔域聯盟>，您的好友(ID={0} {1})等級已經達到成為熟練的遊戲專家，特別贈送獎勵給您與您的好友，感謝您們的遊玩，希望也繼續支持我們<魔域聯盟>，謝謝。";
	public const string FRIENDREWARD_TITLE = "好友邀請碼獎勵";
	public const string FRIENDREWARD_INFO = "恭喜您，等級提升，已經成為<魔域聯盟>中技術純熟的專家了，特別贈送獎勵給您與您的邀請者(ID={0} {1})，感謝您們的遊玩，希望也繼續支持<魔域聯盟>，謝謝。";
	
	//SETTING
	public const string SETTINGS_TITLE = "其他選項";
	public const string SETTINGS_FORUM = "討論區 / 遊戲網站";
	public const string SETTINGS_TUTORIAL = "教學課程";
	public const string SETTINGS_SETTING = "遊戲設定";
	public const string SETTINGS_COLLECTION = "圖鑑";
	public const string SETTINGS_BIND = "綁定帳號";
	public const string SETTINGS_CONTACT = "問題回報";
	public const string SETTINGS_INVITATION = "邀請碼";
	public const string SETTINGS_QUESTIONNAIRE = "測試問卷(一定要填喔)";
	public const string SETTINGS_EXPLANATION = "名詞表";
	public const string SETTINGS_PERFORMANCE = "遊戲效能";
	public const string SETTINGS_MUSIC = "音樂";
	public const string SETTINGS_SOUNDEFFECT = "音效";
	public const string SETTINGS_SMOOTH = "流暢";
	public const string SETTINGS_NORMAL = "一般";
	public const string SETTINGS_SAVING = "省電";
	/// <summary>
	/// Account reset asks three times: SETTINGS_RESETPLAYER states that all progress restarts,
	/// _AGAIN warns in red that it cannot be undone, and _AGAIN2 warns in red that platform binding
	/// is not removed.
	/// </summary>
	public const string SETTINGS_RESETPLAYER = "你確定要重置帳號嗎？\n所有目前的遊戲相關進度都會重來喔！";
	public const string SETTINGS_RESETPLAYER_AGAIN = "確認帳號重置。\n請注意:\n[ff0000]此動作無法還原！[ffffff]";
	public const string SETTINGS_RESETPLAYER_AGAIN2 = "確認帳號重置。\n請注意:\n[ff0000]不會解除平台的綁定[ffffff]";

	/// <summary>
	/// Labels for four external destinations: a discussion forum, a social page, a wiki and the
	/// official site.
	/// </summary>
	public const string SETTINGS_BAHAMUT = "巴哈姆特討論區";
	public const string SETTINGS_FACEBOOK_FANSITE = "Facebook粉絲專頁";
	public const string SETTINGS_WIKI = "維基百科";
	public const string SETTINGS_WEBSITE = "魔域聯盟官方網站";
	
	//BIND
	public const string SETTINGS_BIND_SELECT="請選擇欲綁定的平台";
	
	//RPGRESULT
	public const string GOLD_GAIN = "金幣";
	public const string EXP_GAIN = "經驗值";
	public const string JEWELRY_GAIN = "獲得飾品";
	public const string CARD_GAIN = "獲得卡片";
	public const string FIRST_REWARD = "通關獎勵";
	public const string SPECIAL_REWARD = "額外獎勵";
	public const string ARENA_REWARD = "競技場勝利獎勵";
	public const string COLLECT_REWARD = "開啟圖鑑獎勵";
	public const string FRIEND_REWARD_TITLE = "協助好友獎勵";
	/// <summary>
	/// A message built from three pieces: FRIEND_REWARD01, the friend's name, FRIEND_REWARD02 with
	/// "(ID:", the ID, then FRIEND_REWARD03, which closes the parenthesis and ends the sentence.
	/// </summary>
	public const string FRIEND_REWARD01	= "你的好友";
	public const string FRIEND_REWARD02 = "(ID:";
	public const string FRIEND_REWARD03 = ")於戰鬥中尋求你的協助後，留下了一些金幣給你！";
	public const string FIRST_REWARD_TAG = "首勝獎勵";
	public const string REWARD_REINFORCE_BONUS = "援軍獎勵";
	public const string REWARD_BONUS = "合作獎勵";

	//SKILL
	public const string NOT_ENOUGH_STONE = "你的[stone]不足。";
	/// <summary>
	/// Status effects come as _NAME and _DESC pairs sharing one stem, each pair naming the same
	/// effect.
	/// </summary>
	public const string CS_FREEZE_NAME = "凍結";
	public const string CS_FREEZE_DESC = "回合開始時回復的行動力減半。";
	public const string MO_PLAINFAERIE_NAME = "仙靈之速";
	public const string MO_PLAINFAERIE_DESC = "使你的行動回復力提高10。";
	public const string MO_ACCELERATION_NAME = "加速";
	/// <summary>
	/// A flat +100 action recovery for every caster, compared with MO_PLAINFAERIE_DESC's +10 for
	/// the owner only.
	/// </summary>
	public const string MO_ACCELERATION_DESC = "提高所有施法者的行動回復力100。";
	public const string MO_PROTECTIONOFCHIGI_NAME = "地木庇護";
	public const string MO_PROTECTIONOFCHIGI_DESC = "傷害減低20。";
	public const string MO_CURSEDDISHBUFF_NAME = "詛咒的假象";
	/// <summary>
	/// A flat reduction of 50 per hit, whereas EF_STONESKIN_DESC halves damage. A 120-damage hit
	/// becomes 70 here and 60 under stone skin.
	/// </summary>
	public const string MO_CURSEDDISHBUFF_DESC = "受到的傷害減低50。";
	public const string MO_CURSEDDISHNERF_NAME = "詛咒的侵蝕";
	public const string MO_CURSEDDISHNERF_DESC = "每回合失去[life]100。";
	public const string MO_SHADOWVINESBREATH_NAME = "影藤束縛";
	public const string MO_SHADOWVINESBREATH_DESC = "行動回復力降低50。";
	public const string EF_STONESKIN_NAME = "石膚";
	public const string EF_STONESKIN_DESC = "受到傷害減低50%。";
	public const string EF_ENERGYBUST_NAME = "法力增幅";
	public const string EF_ENERGYBUST_DESC = "下一次使用咒語，法術的攻擊力變為兩倍。";
	public const string EF_SPARK_NAME = "點燃";
	public const string EF_SPARK_DESC = "回合開始時，你與場上所有永久物造成[life]50的傷害。";
	public const string EF_ANTIMAGICSHIELD_NAME = "能量護盾";
	public const string EF_ANTIMAGICSHIELD_DESC = "吸收下一次法術傷害轉為生命治療你。";
	public const string EF_SEAL_NAME = "封印";
	public const string EF_SEAL_DESC = "無法發動自身的能力及進行攻擊。";
	public const string EF_ERODING_NAME = "暗影侵蝕";
	public const string EF_ERODING_DESC = "回合開始時，轉移自身相當於堆疊層數的生命([life])給目標。";
	public const string EF_PRAYTOTHESEAGOD_NAME = "魔動束縛";
	public const string EF_PRAYTOTHESEAGOD_DESC = "無法施法。";
	public const string EF_CURSEOFWEAKNESS_NAME = "虛弱";
	public const string EF_CURSEOFWEAKNESS_DESC = "行動消耗提高20。";
	public const string EF_DARKHEAL_NAME = "治療反饋";
	public const string EF_DARKHEAL_DESC = "每回合開始時，轉移[life]50至目標。";
	public const string EF_RITEOFMORPHING_NAME = "化身";
	public const string EF_RITEOFMORPHING_DESC = "免疫任何傷害。";
	public const string EF_CIRCLEOFLIFE_NAME = "生生不息";
	/// <summary>
	/// EF_CIRCLEOFLIFE_DESC and EF_DESTRUCTIONANDREBORN_DESC have identical templates under
	/// different names. Each needs one argument for the recovery bonus.
	/// </summary>
	public const string EF_CIRCLEOFLIFE_DESC = "提高你的行動回復力{0}點。";
	public const string EF_CALLOFNATURE_NAME = "自然呼喚";
	public const string EF_CALLOFNATURE_DESC = "下一個生物咒語的法力消耗降低150。";
	public const string EF_DESTRUCTIONANDREBORN_NAME = "復甦";
	public const string EF_DESTRUCTIONANDREBORN_DESC = "提高你的行動回復力{0}點。";
	public const string EF_IGNITEFIRE_NAME = "火源";
	public const string EF_IGNITEFIRE_DESC = "法術[attack]增加50。";
	public const string EF_REVENGE_NAME = "能量蘊藏";
	public const string EF_REVENGE_DESC = "下一個施放的可攻擊咒語+[attack]{0}點。";
	public const string EF_BLESSINGOFLIGHT_NAME = "祝福之光";
	public const string EF_BLESSINGOFLIGHT_DESC = "下一個可攻擊的法術消耗減少50，[attack]增加100。";
	public const string EF_POWEROFDEMON_NAME = "惡魔之力";
	/// <summary>
	/// One {0} fills both the percent and the life lost. string.Format(EF_POWEROFDEMON_DESC, 7)
	/// reads +7% attack and 7 life lost per cast, matching the per-stack rule in
	/// EXPLANATION_POWEROFDEMON_DESC.
	/// </summary>
	public const string EF_POWEROFDEMON_DESC = "所有咒語攻擊力增加{0}%，每次施法都使你失去{0}生命。";
	public const string EF_LOWERMANA_NAME = "魔能沉澱";
	public const string EF_LOWERMANA_DESC = "下一個咒語的法力消耗降低{0}。";
	public const string EF_WOUNDED_NAME = "重傷";
	/// <summary>
	/// EF_WOUNDED_DESC and EF_ENRAGE_DESC put the argument before a literal percent sign, so
	/// callers pass a plain number such as 30, not a value already formatted as a percentage.
	/// </summary>
	public const string EF_WOUNDED_DESC = "受到的傷害增加{0}%。";
	public const string EF_ENRAGE_NAME = "暴怒";
	public const string EF_ENRAGE_DESC = "提高所有傷害{0}%。";
	
	//TUTORIAL
	public const string TUTORIAL_CONFIRM01 = "是否要進行教學課程呢？\n完成所有教學課程後，\n你可以獲得以下獎勵:\n[gold]20000  [stone]15";
	public const string TUTORIAL_CONFIRM02 = "之後可以在[設定]->[教學課程]再次進行此課程。";
	public const string TUTORIAL_REWARD_TITLE = "教學課程完成獎勵";
	public const string TUTORIAL_REWARD_DESCRIPTION = "恭喜你完成了這些教學課程，正式加入聯合王國！\n新兵教學中心依照規定贈予你獎金，請你查收。";
	public const string TUTORIAL_LEAVE = "離開教學";
	public const string TUTORIAL_LEAVE_CONFIRM = "你確定要離開教學課程嗎？\n完成教學課程可以獲得豐富的獎勵喔。";
	public const string TUTORIAL_WAITING = "輕觸畫面以繼續";
	public const string TUTORIAL_01_01 ="歡迎來到聯合王國新兵訓練中心，我是你的訓練師杜肯，在這個課程中，我將會教導你一些基本的咒語使用技巧。";
	public const string TUTORIAL_01_02 ="這裡是你的[ffef00]手牌區[ffffff]，裡面有一些你剛抽出來的卡片。" +
						"\n每張卡片代表一個你所學會的咒語，因此這些卡片將被稱做「[ffef00]咒語卡[ffffff]」。";
	/// <summary>
	/// The five-card hand size stated here recurs in TUTORIAL_N01_03 and DIALOG_TGS2016_01_04.
	/// </summary>
	public const string TUTORIAL_01_03 = "你的[ffef00]手牌區[ffffff]會保持著五張卡片，" +
						"\n每次[ffef00]使用[ffffff]過後都會再次補充至五張喔。";
	public const string TUTORIAL_01_04 = "這是你的[ffef00]生命值[ffffff]，" +
						"\n生命歸零後死亡。" +
						"\n若你死亡會輸掉這場戰鬥！";
	public const string TUTORIAL_01_05 = "這是你對手的[ffef00]生命值[ffffff]，" +
						"\n生命歸零後死亡。" +
						"\n你的對手死亡後你將贏得勝利！";
	public const string TUTORIAL_01_06 = "這是你剩餘的[ffef00]法力[ffffff]。" +
						"\n法力不足的話是無法[ffef00]施放[ffffff]咒語卡的喔！";
	public const string TUTORIAL_01_07 = "這是你剩餘的[ffef00]行動力[ffffff]。" +
						"\n每次出牌固定消耗100行動力。";
	public const string TUTORIAL_01_08 = "這是一張可以直接造成傷害的[ffef00]法術[ffffff]卡，" +
						"\n點擊它來放大觀看吧。";
	public const string TUTORIAL_01_09 = "這是這張咒語卡的法力消耗。" +
						"\n要[ffef00]施放[ffffff]這張卡之前，" +
						"\n你必須擁有足夠的法力。";
	public const string TUTORIAL_01_10 = "這是這張咒語卡的攻擊力，" +
						"\n透過消耗所需法力來進行[ffef00]施放[ffffff]，" +
						"\n可以對對手造成對應的傷害喔！";
	public const string TUTORIAL_01_11 = "你目前的法力，" +
						"\n剛好足夠[ffef00]施放[ffffff]這" +
						"\n張卡片呢！";
	public const string TUTORIAL_01_12 = "再次點擊這張卡片，" +
						"\n[ffef00]施放[ffffff]它來攻擊對手吧！";
	public const string TUTORIAL_01_13 = "很好，你學會如何利用[ffef00]法術[ffffff]對敵人進行攻擊囉。接下來，我要教導你如何取得法力。";
	public const string TUTORIAL_01_14 = "同樣地，試著點擊這張咒語卡來放大觀看吧。";
	public const string TUTORIAL_01_15 = "雖然你目前法力不足" +
						"\n，但是仍然可以" +
						"\n[ffef00]使用[ffffff]這張卡片。";
	public const string TUTORIAL_01_16 = "這裡會顯示這張卡片的「[ffef00]循環[ffffff]價值」。";
	/// <summary>
	/// The 161 and 162 suffixes give extra step names without renumbering TUTORIAL_01_17 onward.
	/// Their text continues step 16's explanation of the cycle value.
	/// </summary>
	public const string TUTORIAL_01_161 = "當你在法力不足的情況下[ffef00]使用[ffffff]卡片，" +
						"\n是無法進行正常的[ffef00]施放[ffffff]的。取而代之，" +
						"\n這張卡片將會被「[ffef00]循環[ffffff]」。";
	public const string TUTORIAL_01_162 = "「[ffef00]循環[ffffff]」卡片，可以使你獲得對應的法力。";
	/// <summary>
	/// The cycle value of 100 stated here matches TUTORIAL_01_19, where the player gains exactly
	/// 100 mana from one cycle.
	/// </summary>
	public const string TUTORIAL_01_17 = "絕大多數卡片的「[ffef00]循環[ffffff]價值」都是100喔！";
	public const string TUTORIAL_01_18 = "現在，" +
						"\n點擊這張卡片，" +
						"\n試著「[ffef00]循環[ffffff]」它吧！";
	public const string TUTORIAL_01_19 = "你看，現在你獲得100點[ffef00]法力[ffffff]了！";
	/// <summary>
	/// Explains that the turn passes to the opponent when action runs out, which is why
	/// TUTORIAL_01_21 reopens with the player's next turn.
	/// </summary>
	public const string TUTORIAL_01_20 = "不過，你的[ffef00]行動力[ffffff]也用完囉。" +
						"\n每當行動力不足時，" +
						"\n你的回合就會結束，並且輪到對手。";
	public const string TUTORIAL_01_21 = "又輪到你了。再幫你回顧一下幾個重要的戰鬥流程:";
	/// <summary>
	/// Three numbered rules joined with "\n". They summarize the lesson: 100 action per play, cast
	/// when mana suffices, cycle when it does not.
	/// </summary>
	public const string TUTORIAL_01_22 = "1.每次使用咒語卡會消耗[ffef00]100行動力[ffffff]" +
						"\n2.如果[ffef00]法力足夠[ffffff]，咒語卡可以[ffef00]施放[ffffff]並[ffef00]發動攻擊[ffffff]" +
						"\n3.如果[ffef00]法力不足[ffffff]，咒語卡會被[ffef00]循環[ffffff]並[ffef00]補充法力";
	public const string TUTORIAL_01_23 = "接下來，試著擊敗我吧！";
	
	public const string TUTORIAL_N01_01 ="哈囉，新兵，剛來聯合王國不久吧？我是訓練營的初級班導師米可，我們先來小小對戰一下吧，讓我看看你的資質如何。";
	public const string TUTORIAL_N01_02 ="還不太懂對戰方式嗎？沒關係的！我一步一步引導你來攻擊吧";
	public const string TUTORIAL_N01_03 ="這是你的[ffef00]手牌區[ffffff]，裡面的五張卡片就是你可以用來[ffef00]使用[ffffff]的[ffef00]咒語卡[ffffff]。" +
						"\n[ffef00]咒語卡[ffffff]可以用來[ffef00]施放[ffffff]各式各樣的技能喔！";
	public const string TUTORIAL_N01_04 ="來試著[ffef00]使用[ffffff]這張[ffef00]火箭術[ffffff]吧！" +
						"\n先點擊這張卡片";
	public const string TUTORIAL_N01_05 ="這時候會進入確認模式，再次點擊就可以使用這張卡片啦！";
	public const string TUTORIAL_N01_06 ="哎呀！你真的放出來攻擊我了，好痛，我剛還沒說完呢！";
	public const string TUTORIAL_N01_07 ="正好你手上還有一張[ffef00]火箭術[ffffff]，再次點擊放大這張卡片吧！";
	public const string TUTORIAL_N01_08 ="每張卡片右上角這數字是這張卡片的[ffef00]法力消耗[ffffff]，你的法力要夠多才能[ffef00]施放[ffffff]這張卡片。";
	public const string TUTORIAL_N01_09 ="這是你的[ffef00]法力值[ffffff]，[mana]這個圖案就是法力的代表圖案喔！" +
						"\n你的法力正好還夠放這張火箭術呢！";
	public const string TUTORIAL_N01_10 ="這是這張[ffef00]火箭術[ffffff]的攻擊力，進行攻擊後你的對手會直接損失這麼多的血量。";
	public const string TUTORIAL_N01_11 ="好啦，趁著你法力還夠，[ffef00]施放[ffffff]這張卡片攻擊我試試看！";
	/// <summary>
	/// The 120 damage quoted here is the fire bolt's attack from TUTORIAL_N01_10.
	/// </summary>
	public const string TUTORIAL_N01_12 ="哎呀，你看我被扣了120點血量！[life]這個圖案會被用來代表血量，要記得喔！";
	public const string TUTORIAL_N01_13 ="法力值下方黃色的這條是你的行動力";
	public const string TUTORIAL_N01_14 ="行動力關係到你一回合能使用的卡片張數，" +
						"\n每次使用一張咒語卡就固定消耗[ffef00]100點[ffffff]。" +
						"\n行動力一樣有個代表圖案[action]。";
	/// <summary>
	/// Traces the action arithmetic: starting at 300 and spending 100 per card, two plays leave 300
	/// − 2×100 = 100, enough for exactly one more card.
	/// </summary>
	public const string TUTORIAL_N01_15 ="你剛剛已經出過兩張卡片囉，所以用掉了200行動力，現在剩下100點，代表你還可以出1張卡片，之後就輪到我的回合了！嘿嘿...";
	public const string TUTORIAL_N01_16 ="哎呀！你法力用完了。" +
						"\n別擔心，你這時候一樣可以使用卡片，" +
						"\n只是卡片會直接被捨棄換成法力給你。";
	public const string TUTORIAL_N01_17 ="點擊這張火球術。";
	/// <summary>
	/// A cycle spends 100 action and returns 100 mana, so with 100 action left the player can cycle
	/// once and the turn then ends, as TUTORIAL_N01_21 says.
	/// </summary>
	public const string TUTORIAL_N01_18 ="把卡片用來換取法力同樣會消耗行動力[action]100。並且換成法力[mana]100。";
	public const string TUTORIAL_N01_19 ="這邊也有提示換取的法力值喔，" +
						"\n少數特殊卡片可能會有不同的數值，" +
						"\n這邊就會用比較醒目的顏色代替。";
	public const string TUTORIAL_N01_20 ="好啦，廢話不多說了，再次點擊使用這張卡片換取法力吧！";
	public const string TUTORIAL_N01_21 ="現在你的行動力用完了，回合馬上就會自動結束了！";
	public const string TUTORIAL_N01_22 ="輪到我的回合啦！";
	public const string TUTORIAL_N01_23 ="又輪到你囉。";
	public const string TUTORIAL_N01_24 ="輪到你的時候就會回復一些行動力呢！" +
						"\n行動回復力跟你角色能力有關喔，請記得以後一定要強化這方面的能力！";
	public const string TUTORIAL_N01_25 ="再來跟你講一個小技巧吧，再看看你的[ffef00]手牌區[ffffff]。";
	public const string TUTORIAL_N01_26 ="有些卡片旁邊會有[ffef00]黃色[ffffff]光暈，有些則是[7fffff]藍色[ffffff]光暈。";
	/// <summary>
	/// The yellow and blue wording describes the two glow colors on hand cards: yellow means cast,
	/// blue means cycle. The [cast] and [cycle] tags close each line.
	/// </summary>
	public const string TUTORIAL_N01_27 ="[ffef00]黃色[ffffff]光暈的卡片代表你的法力足夠，使用這樣的卡片會消耗法力進行攻擊。" +
						"\n這個動作我們稱做[ffef00]施放[ffffff]，有個代表圖案[cast]。";
	public const string TUTORIAL_N01_28 ="[7fffff]藍色[ffffff]光暈的卡片代表你的法力不足，使用這樣的卡片就會把卡片捨棄換成法力。" +
						"\n這個動作我們稱做[ffef00]循環[ffffff]，有個代表圖案[cycle]。";
	public const string TUTORIAL_N01_29 ="所以使用卡片前記得先看清楚光暈的顏色喔！" +
						"\n哈哈，我常常沒看清楚結果把原本想拿來攻擊的咒語卡換成法力了。";
	public const string TUTORIAL_N01_30 ="這場教學就上到這裡啦，接下來我們把這場戰鬥打完吧！";
	public const string TUTORIAL_N01_31 ="天啊，我竟然輸了！你學習的速度還真驚人。接下來繼續進入下一堂課程吧，杜肯那個老頭子會教你更多戰鬥技巧的。再會啦，新兵！";
	
	public const string TUTORIAL_02_01 ="很高興你通過了第一階段的測試，進入了第二階段的課程，我是這次課程的訓練師杜肯。在這個課程中，我會指導你如何召喚[ffef00]生物[ffffff]來進行戰鬥。";
	public const string TUTORIAL_02_02 ="請你點擊放大這張咒語卡。";
	public const string TUTORIAL_02_03 ="這是一張[ffef00]生物[ffffff]卡，" +
						"\n可以看得出來，" +
						"\n它的外框與" +
						"\n上一個課程使用到" +
						"\n的[ffef00]法術[ffffff]卡不一樣。";
	public const string TUTORIAL_02_04 ="此外，" +
						"\n[ffef00]生物[ffffff]卡的中間會標有這樣的記號，" +
						"\n方便辨識。";
	public const string TUTORIAL_02_05 ="[ffef00]生物[ffffff]卡與[ffef00]法術[ffffff]卡同樣具有攻擊力，" +
						"\n不同的是，" +
						"\n生物卡在[ffef00]施法[ffffff]後會進入[ffef00]戰場[ffef00]。";
	public const string TUTORIAL_02_06 ="你的法力正好足夠，" +
						"\n點擊這張卡，" +
						"\n施放看看吧！";
	public const string TUTORIAL_02_07 ="你看！" +
						"\n你剛剛施放的[ffef00]生物[ffffff]來到了這裡！";
	public const string TUTORIAL_02_08 ="我們將這個區域稱作[ffef00]戰場[ffffff]。" +
						"\n除了[ffef00]法術[ffffff]卡以外，所有咒語卡都要進入[ffef00]戰場[ffffff]後才會發揮效果。";
	public const string TUTORIAL_02_09 ="你的法力剛好也用完了，" +
						"\n試著用上一個課程的內容，" +
						"\n[ffef00]循環[ffffff]其他咒語卡來取得法力吧。";
	public const string TUTORIAL_02_10 ="你順利取得法力了，" +
						"\n不過行動力也用完啦。" +
						"\n輪到我的回合了！";
	public const string TUTORIAL_02_11 ="又輪到你的回合了！" +
						"\n這次，你的場上有剛剛召喚的生物。" +
						"\n生物每回合會盡責的朝你的對手攻擊" +
						"\n，看著它攻擊吧！";
	public const string TUTORIAL_02_12 ="咦，攻擊完之後。似乎有個數字改變了！" +
						"\n讓我們先點擊放大看看吧。";
	public const string TUTORIAL_02_13 ="這是生物的[ffef00]生命值[ffffff]，" +
						"\n當生物[ffef00]生命值[ffffff]歸0的時候死亡。";
	/// <summary>
	/// Repeats the 50-life cost per creature attack from EXPLANATION_ADD_CREATURE.
	/// </summary>
	public const string TUTORIAL_02_14 ="生物們其實是用自己的生命來捍衛主人的喔！" +
						"\n他們攻擊時，自己也會損失固定50點生命。" +
						"\n所以請好好愛護它們...";
	public const string TUTORIAL_02_15 ="請再次點擊，" +
						"\n將卡片放回戰場上。";
	public const string TUTORIAL_02_16 ="這回合接下來，就讓你自己試著召喚更多生物，對敵人進行攻擊吧。";
	public const string TUTORIAL_02_17 ="你所召喚生物為了保護你，奮戰到生命結束了。" +
						"\n死亡的生物，將會進入[ffef00]墳場[ffffff]之中。";
	public const string TUTORIAL_02_18 ="你的生物剛陣亡了。" +
						"\n點擊[ffef00]墳場[ffffff]圖示，查看目前[ffef00]墳場[ffffff]中的咒語卡吧。";
	public const string TUTORIAL_02_19 ="你看，它正靜靜地躺在這呢。" +
						"\n不過，也別過度哀傷了，這個世界中的生命是不斷循環再生的。";
	public const string TUTORIAL_02_20 ="很多情況下，死亡的生物都有機會再次出現喔。" +
						"\n這些方法就等待你以後自行發現了！";
	public const string TUTORIAL_02_21 ="不過，我想你也發現了，" +
						"\n之前[ffef00]循環[ffffff]來回復法力的生物們，" +
						"\n也出現在[ffef00]墳場[ffffff]之中。";
	public const string TUTORIAL_02_22 ="沒錯，[ffef00]循環[ffffff]過後的卡也是會直接進入[ffef00]墳場[ffffff]的。" +
						"\n請記得在未來的戰鬥中，善用這點。";
	public const string TUTORIAL_02_23 ="這次課程就到這裡了，再幫你回顧一下這次課程的重點內容吧:";
	/// <summary>
	/// Four numbered rules joined with "\n", each term highlighted in yellow and reset with
	/// [ffffff].
	/// </summary>
	public const string TUTORIAL_02_24 ="1.[ffef00]法術[ffffff]以外的咒語施法後會進入[ffef00]戰場[ffffff]上。" +
						"\n2.[ffef00]生物[ffffff]攻擊時會固定損失50點生命，至死方休。" +
						"\n3.死亡的[ffef00]生物[ffffff]會從戰場進入[ffef00]墳場[ffffff]之中。" +
						"\n4.[ffef00]循環[ffffff]過後的咒語也會進入[ffef00]墳場[ffffff]之中。";
	public const string TUTORIAL_02_25 ="接下來，試著使用生物來擊敗我吧！";
	
	public const string TUTORIAL_03_01 ="恭喜你又通過了第二階段的測試。接下來，我們要教你更多特殊的咒語能力。";
	public const string TUTORIAL_03_02 ="大多數的咒語卡下方都有說明文字，" +
						"\n告訴你這個咒語所擁有的特殊能力，也就是[ffef00]異能[ffffff]";
	public const string TUTORIAL_03_03 ="點擊這張卡片放大來觀看吧。";
	public const string TUTORIAL_03_04 ="一般的[ffef00]異能[ffffff]會直接將功能寫出來，" +
						"\n你可以直接從字面上瞭解這個能力。";
	/// <summary>
	/// Sets up the mana arithmetic: 200 mana plus one 100-point cycle reaches the 300 needed to
	/// cast, which TUTORIAL_03_081 then confirms.
	/// </summary>
	public const string TUTORIAL_03_05 ="哎呀，不過你現在只有200點法力，" +
						"\n先試著存法力到300吧。";
	public const string TUTORIAL_03_06 ="要儲存法力到需求的數量，" +
						"\n你必須先準備其他法力消耗差不多的咒語卡。" +
						"\n正好，你手上還有另一張「石膚術」，" +
						"\n等等我們來施放這張。";
	public const string TUTORIAL_03_07 ="點擊這張卡片，" +
						"\n先[ffef00]循環[ffffff]它換取法力。";
	public const string TUTORIAL_03_081	="現在，" +
						"\n你的法力足夠了。";
	public const string TUTORIAL_03_082 = "請你使用剛剛的" +
						"\n這張卡試試看。";
	public const string TUTORIAL_03_09 ="你的行動力用完囉，輪到我的回合了。正好可以來看看「石膚術」的效果。";
	/// <summary>
	/// A 120-damage strike is halved by stone skin to 60, the same 50% rule as EF_STONESKIN_DESC.
	/// </summary>
	public const string TUTORIAL_03_10 ="你看，我的「地脈衝擊」原本應該對你造成120傷害的，" +
						"\n因為「石膚術」的效果，讓傷害降低了一半呢！";
	public const string TUTORIAL_03_11 ="又輪到你的回合了。";
	public const string TUTORIAL_03_12 ="如果你想查看你的「石膚術」還剩下多久，" +
						"\n可以直接點擊你的頭像查看各種增益狀態的資訊。";
	public const string TUTORIAL_03_13 ="點擊空位回到戰鬥中。";
	public const string TUTORIAL_03_14 ="有注意到嗎？" +
						"\n你剛剛從[ffef00]咒語庫[ffffff]中，" +
						"\n抽出了一張不一樣類型的咒語卡呢！" +
						"\n點擊放大看看吧。";
	public const string TUTORIAL_03_15 ="這種是[ffef00]結界[ffffff]卡，" +
						"\n同樣地，" +
						"\n有著不一樣的外框。";
	public const string TUTORIAL_03_16 ="中間也有" +
						"\n[ffef00]結界[ffffff]專屬的符號。";
	public const string TUTORIAL_03_17 ="[ffef00]結界[ffffff]卡跟[ffef00]生物[ffffff]卡類似，可是不會攻擊。" +
						"\n每個結界都有自己特有的能力，隨著你不斷地練習，你以後會學會更多不一樣的結界咒語的！";
	public const string TUTORIAL_03_18 ="這張卡片的功能是「阻擋」。" +
						"\n不懂沒有關係，咒語卡上面都有附上詳細說明。";
	public const string TUTORIAL_03_19 ="點擊這裡查看詳細說明";
	public const string TUTORIAL_03_20 ="沒錯，" +
						"\n如果你把這張[ffef00]結界[ffffff]卡放入戰場上，" +
						"\n那麼我的[ffef00]生物[ffffff]就打不到你了，" +
						"\n而是會攻擊這個石牆。";
	public const string TUTORIAL_03_201 ="不過，" +
						"\n這效果暫時用不到，" +
						"\n把它[ffef00]循環[ffffff]掉吧。";
	public const string TUTORIAL_03_21 ="對了，我剛剛提到了[ffef00]咒語庫[ffffff]這東西。" +
						"\n[ffef00]咒語庫[ffffff]就是存放你所有咒語卡的地方，戰鬥中所有的咒語卡都是從[ffef00]咒語庫中[ffffff]抽出來的。";
	public const string TUTORIAL_03_22 ="這邊的數字就是顯示你的[ffef00]咒語庫[ffffff]中，" +
						"\n還剩下多少咒語卡在裡面。";
	/// <summary>
	/// Uses red around the loss condition and switches back to yellow for the word "library" inside
	/// it. The rule that an empty library loses the battle recurs in TUTORIAL_03_25 and
	/// DIRECTOR_AFTERLOSING_03.
	/// </summary>
	public const string TUTORIAL_03_23 ="但是，有一點要特別注意，" +
						"\n[ff1010]一旦你的[ffef00]咒語庫[ff1010]中沒有卡片[ffffff]，你就戰敗了！";
	public const string TUTORIAL_03_24 ="好了，這次的課程又告一段落了。再次幫你回顧一下重點吧:";
	public const string TUTORIAL_03_25 ="1.[ffef00]結界[ffffff]與[ffef00]生物[ffffff]類似，但是不會攻擊，且具有專屬的[ffef00]異能[ffffff]。" +
						"\n2.[ffef00]咒語庫[ffffff]中的咒語卡一旦被抽光，就立刻戰敗！";
	public const string TUTORIAL_03_26 ="接下來，一樣試著打倒我吧！";
	public const string TUTORIAL_03_27 ="你是我遇過的新兵中，潛力數一數二的。加油！我相信你會闖出好名堂的。";
	public const string TUTORIAL_03_28 ="那麼，我們的基礎新手教學課程就到這邊結束囉，你之後可以參加我們的進階課程。也記得別忘記去信箱領取你的獎勵喔。屆時再見啦，新兵！";
	
	public const string TUTORIAL_04_01 ="歡迎你來到第四階段的課程。從這裡開始屬於進階課程，能進行到這裡，想必你已經對戰鬥有初步的認知了。";
	public const string TUTORIAL_04_02 ="在接下來的這個這個課程中，我們會針對這世界的狀態做個簡單的介紹，好讓你對戰鬥有更進一步的認識。";
	/// <summary>
	/// Lists the five elements with their icon tags, one per line, in the same order as
	/// EXPLANATION_NATURE to EXPLANATION_DARK.
	/// </summary>
	public const string TUTORIAL_04_03 ="我們所處的世界稱為[ffef00]維芬[ffffff]大陸，" +
						"\n這世界是由五種元素構成的:" +
						"\n自然，圖騰為[nature]。" +
						"\n火焰，圖騰為[fire]。" +
						"\n大地，圖騰為[earth]。" +
						"\n霜水，圖騰為[water]。" +
						"\n暗影，圖騰為[dark]。";
	public const string TUTORIAL_04_04 ="因此，這世界上的任何一個咒語，都是借助這五種元素的力量來發揮的。" +
						"\n接下來，來看看你手上的五張咒語卡吧！";
	public const string TUTORIAL_04_05 ="真巧！你手上的五張咒語卡，正好各對應到了其中一種屬性。";
	public const string TUTORIAL_04_061 ="這是自然[nature]的咒語。";
	public const string TUTORIAL_04_062 ="上方有自然屬性專屬的標題欄。";
	public const string TUTORIAL_04_07 ="這是火焰[fire]的咒語，" +
						"\n上方有火焰屬性專屬的標題欄";
	public const string TUTORIAL_04_08 ="這是大地[earth]的咒語，" +
						"\n上方有大地屬性專屬的標題欄";
	public const string TUTORIAL_04_09 ="這是霜水[water]的咒語，" +
						"\n上方有霜水屬性專屬的標題欄";
	public const string TUTORIAL_04_10 ="這是暗影[dark]的咒語，" +
						"\n上方有暗影屬性專屬的標題欄";
	public const string TUTORIAL_04_11 ="先讓你隨便試試這些咒語的功能吧，等等我們再繼續...";
	public const string TUTORIAL_04_12 ="好了，我們繼續講解吧...";
	public const string TUTORIAL_04_13 ="來看看你剛抽到的這張卡片，點擊放大吧。";
	public const string TUTORIAL_04_14 ="你看，這張卡片並沒有標出他[ffef00]循環[ffffff]的價值！" +
						"\n像這樣的咒語，代表它[ffef00]無法循環[ffffff]";
	public const string TUTORIAL_04_15 ="你大概會想問，如果法力不足的情況下，" +
						"\n硬是使用這樣的咒語，會發生什麼事情呢？" +
						"\n你的法力正好不足，直接試試看吧。";
	public const string TUTORIAL_04_16 ="點擊卡片使用！";
	public const string TUTORIAL_04_17 ="啊！咒語卡仍然用出去了。" +
						"\n可是，你一點法力也沒得到呢...";
	public const string TUTORIAL_04_18 ="點擊這邊，切換到[ffef00]虛空[ffffff]區。";
	public const string TUTORIAL_04_19 ="這宇宙中存在著許多未知的異空間。" +
						"\n一旦你使用了一個咒語，" +
						"\n但是既不能[ffef00]施放[ffffff]，也不能[ffef00]循環[ffffff]，" +
						"\n那麼這個咒語將會被[ffef00]放逐[ffef00]到[ffef00]虛空[ffffff]，" +
						"\n也就是其中一個異空間之中。";
	public const string TUTORIAL_04_20 ="異世界的力量不是我們所能掌握的，" +
						"\n所以一但咒語進入了[ffef00]虛空[ffffff]之中，" +
						"\n就沒有再次出現的機會了。";
	public const string TUTORIAL_04_21 ="接下來，先點擊這張卡片放大，我再跟你說明。";
	public const string TUTORIAL_04_22 ="來看這個咒語的[ffef00]異能[ffffff]，" +
						"\n少數強大的咒語具有[ffef00]放逐[ffffff]的能力，記得善用這點。";
	public const string TUTORIAL_04_23 ="點擊空白處，將這張咒語先放回[ffef00]手牌區[ffffff]吧。";
	public const string TUTORIAL_04_24 ="這次的課程就差不多到這裡了，同樣地，簡單回顧一下重點:";
	/// <summary>
	/// The recap again joins numbered rules with "\n". Its second rule restates the
	/// banish-to-nether case from EXPLANATION_ADD_NETHER.
	/// </summary>
	public const string TUTORIAL_04_25 ="1.咒語由五種元素構成，分別是自然[nature]、火焰[fire]、大地[earth]、霜水[water]、暗影[dark]。" +
						"\n2.使用咒語，卻既無法施放、也無法循環時，咒語將被[ffef00]放逐[ffffff]至[ffef00]虛空[ffffff]。" +
						"\n3.少數咒語具有[ffef00]放逐[ffffff]的能力";
	public const string TUTORIAL_04_26 ="接下來，一樣試著打倒我吧！";
	
	public const string TUTORIAL_05_01 ="恭喜你又通過了上一階段的課程了，看來你這個新進的真是不簡單。那麼我們趕緊再進行接下來的課程吧。";
	public const string TUTORIAL_05_02 ="這次我要教你兩種不同類型的咒語 - [ffef00]陷阱[ffffff]與[ffef00]儀式[ffffff]。" +
						"\n這兩種咒語類型都相當特別，使用上也比較複雜。";
	public const string TUTORIAL_05_03 ="你目前手牌區中正好有[ffef00]陷阱[ffffff]卡。";
	public const string TUTORIAL_05_04 ="點擊放大來看看這張卡的特別之處吧。";
	public const string TUTORIAL_05_05 ="這是[ffef00]陷阱[ffffff]咒語卡" +
						"\n專屬的外框。";
	public const string TUTORIAL_05_06 ="中間這個是[ffef00]陷阱[ffffff]的專屬符號。" +
						"\n另外，因為這張卡是[water]水屬性的，" +
						"\n所以符號下面的底圖是藍色的。";
	public const string TUTORIAL_05_07 ="不過最特別的是，" +
						"\n下面咒語描述的部分，" +
						"\n多了一個不一樣的欄位。";
	public const string TUTORIAL_05_08 ="這個區域稱為[ffef00]陷阱[ffffff]的[ffef00]觸發條件[ffffff]。";
	public const string TUTORIAL_05_09 ="[trigger]這個圖示後方的說明，" +
						"\n代表條件達成之後，會發生的作用。";
	/// <summary>
	/// Red marks the sentence saying opponents see only a trap's element, and [ffffff] ends the red
	/// before the full stop, so the rest of the line is white.
	/// </summary>
	public const string TUTORIAL_05_10 ="特別說明一下，[ff1010]你的對手只能看到你的陷阱的屬性，而無法知道這張陷阱卡究竟是哪張！[ffffff]。相反地，你也無法得知對手使用的[ffef00]陷阱[ffffff]是什麼。";
	public const string TUTORIAL_05_11 ="[ffef00]陷阱[ffffff]常被[ffef00]施法者[ffffff]們用來牽制敵手，使敵人處於未知的危險之中，因而不敢貿然行動。";
	/// <summary>
	/// Targets 200 mana before casting the trap, so one cycle of 100 is assumed to follow, as
	/// TUTORIAL_05_13 asks.
	/// </summary>
	public const string TUTORIAL_05_12 ="請點擊右邊空白處，" +
						"\n把這張[ffef00]陷阱[ffffff]放回手牌區" +
						"\n我們先來把法力存到200。";
	public const string TUTORIAL_05_13 ="你自己選一張來[ffef00]循環[ffffff]吧";
	public const string TUTORIAL_05_14 ="好了，來使用剛剛這張[ffef00]陷阱[ffffff]試試看。";
	public const string TUTORIAL_05_15 ="再次點擊施放";
	public const string TUTORIAL_05_16 ="就如同[ffef00]生物[ffffff]與[ffef00]結界[ffffff]一樣，" +
						"\n[ffef00]陷阱[ffffff]施放過後會進入[ffef00]戰場[ffffff]。";
	public const string TUTORIAL_05_17 ="且同樣擁有生命值，" +
						"\n一樣地，若受到太多傷害，" +
						"\n[ffef00]陷阱[ffffff]會被摧毀而進入[ffef00]墳場[ffffff]之中。";
	public const string TUTORIAL_05_18 ="接下來輪到我了，雖然我知道你的[ffef00]場上[ffffff]有什麼[ffef00]陷阱[ffffff]，不過，既然這是教學，我就讓你看看這陷阱的效果吧！";
	public const string TUTORIAL_05_19 ="我剛剛施放的法術果然被反制了。";
	public const string TUTORIAL_05_20 ="好了，接下來來介紹[ffef00]儀式[ffffff]吧。";
	public const string TUTORIAL_05_21 ="你剛剛正好抽到了一張[ffef00]儀式[ffffff]的咒語卡，" +
						"\n點擊放大看看。";
	public const string TUTORIAL_05_22 ="這是[ffef00]儀式[ffffff]咒語卡" +
						"\n專屬的外框。";
	public const string TUTORIAL_05_23 ="中間這個是[ffef00]儀式[ffffff]的專屬符號。" +
						"\n另外，因為這張卡是[dark]暗屬性的，" +
						"\n所以符號下面的底圖是暗紫色的。";
	public const string TUTORIAL_05_24 ="跟[ffef00]陷阱[ffffff]有點像的是，" +
						"\n[ffef00]儀式[ffffff]的功能描述區" +
						"\n同樣分成兩個區塊。";
	public const string TUTORIAL_05_25 ="上方與[ffef00]陷阱[ffffff]觸發效果類似，" +
						"\n[trigger]圖示後方，描述了[ffef00]儀式[ffffff]完成後的效果";
	public const string TUTORIAL_05_26 ="[ffef00]儀式[ffffff]沒有攻擊力，" +
						"\n取而代之的是所謂的[ffef00]儀式進度[ffffff]";
	/// <summary>
	/// The ritual display has two numbers: the upper is current progress and the lower is required
	/// progress. The ritual fires once the first reaches the second.
	/// </summary>
	public const string TUTORIAL_05_27 ="上方的數字代表的是[ffef00]當前進度[ffffff]，" +
						"\n而下方的數字代表的是[ffef00]需求進度[ffffff]";
	public const string TUTORIAL_05_28 ="你必須藉由達成指定的條件來推進[ffef00]儀式進度[ffffff]";
	public const string TUTORIAL_05_29 ="當[ffef00]進度[ffffff]達到需求時，" +
						"\n[ffef00]儀式[ffffff]功能就會觸發。";
	public const string TUTORIAL_05_30 ="好了，先把這張牌放回手牌區吧";
	public const string TUTORIAL_05_31 ="[ffef00]陷阱[ffffff]跟[ffef00]儀式[ffffff]屬於較為進階的咒語技巧，所以一些使用上的細節就請你日後好好體會囉。\n那我們這門課程就到這裡告一段落了，再來重點回顧一下吧。";
	public const string TUTORIAL_05_32 ="1.[ffef00]陷阱[ffffff]需完成指定條件才會發揮功能。" +
						"\n2.敵方無法知道你所[ffef00]施放[ffffff]的[ffef00]陷阱[ffffff]的內容" +
						"\n3.[ffef00]儀式[ffffff]需要累積[ffef00]進度[ffffff]才會發揮功能。";
	public const string TUTORIAL_05_33 ="接下來，就請你善用使用這些[ffef00]陷阱[ffffff]以及[ffef00]儀式[ffffff]來跟我對戰吧！";
	
	public const string TUTORIAL_06_01 ="看來，你已經對整個戰鬥模式有了相當程度的認識了！我想，你可以從新手課程中畢業了，恭喜你！" +
						"\n晚點記得到你的[ffef00]個人信箱[ffffff]中領取課程通過的獎勵喔。";
	public const string TUTORIAL_06_02 ="發生了什麼事情！？";
	public const string TUTORIAL_06_03 ="報告，有不明敵人入侵，前方陷入一片混亂。雷納圖斯指揮官派我來通知全體學員一起加入防禦堡壘的行列。";
	public const string TUTORIAL_06_04 ="哎呀，新兵，真不巧，剛好在這種時候遇到了這種事情。" +
						"\n就當作是個緣份吧，我等等跟你一組共同奮戰吧，順便也帶你瞭解一些團體戰鬥的技巧。";
	public const string TUTORIAL_06_05 ="嘿嘿嘿，你們這些養尊處優的人們，通通受死吧！！";
	public const string TUTORIAL_06_06 ="敵人來了，別擔心，我會在前線替你抵擋傷害，你就盡情的發揮所學，攻擊他們吧！";
	public const string TUTORIAL_06_07 ="首先，先跟你提醒一下，戰鬥中時，參與戰鬥的每一個角色，都稱為[ffef00]施法者[ffffff]。";
	/// <summary>
	/// The three concatenated pieces have no "\n" between them, so they display as one continuous
	/// paragraph.
	/// </summary>
	public const string TUTORIAL_06_08 ="我想你在練習中也有注意到過，[ffef00]施法者[ffffff]們參與戰鬥時，是需要極度地聚精會神的。" +
						"因此，每個[ffef00]施法者[ffffff]所攻擊的對象，也就是所謂的「[ffef00]目標[ffffff]」，" +
						"是無法變更的，直到這個[ffef00]目標[ffffff]死亡為止。";
	public const string TUTORIAL_06_09 ="正如之前的課程所提到過的，" +
						"\n這是你的角色資訊，可點擊以觀看細節。";
	public const string TUTORIAL_06_10 ="而這是你的主要敵人資訊，這個敵人也就是你的[ffef00]目標[ffffff]。";
	public const string TUTORIAL_06_11 ="畫面左方是你隊友的頭像。你與你的隊友們統稱為[ffef00]友方[ffffff]。";
	public const string TUTORIAL_06_12 ="反之，畫面右方的頭像是你的其餘敵人，" +
						"\n再加上你原本的[ffef00]目標[ffffff]，" +
						"\n統稱為[ffef00]敵方[ffffff]。";
	public const string TUTORIAL_06_13 ="有些咒語的效果，可以發揮到你的其他隊友身上。在團體作戰的時候請務必好好利用";
	public const string TUTORIAL_06_14 ="哇，你竟然懂得使用「振奮結界」！" +
						"\n快把他放入[ffef00]戰場[ffffff]發揮功效吧。";
	public const string TUTORIAL_06_15 ="趁著你的法力充足，" +
						"\n趕快施放吧。";
	public const string TUTORIAL_06_16 ="接下來，我們專心面對敵人吧。他們兩個敵人的目標都是我，所以你可以放心地攻擊。";
	public const string TUTORIAL_06_17 ="哎呀，我剛剛受傷了。你似乎懂得一點治療咒語呢！等等幫忙治療一下吧";
	public const string TUTORIAL_06_18 ="輪到你了，幫忙治療我吧。" +
						"\n點擊這張咒語卡。";
	/// <summary>
	/// A cycle value of 0 means this card restores no mana when cycled; its use in the lesson is
	/// the healing effect marked [cycle].
	/// </summary>
	public const string TUTORIAL_06_19 ="這張咒語卡的[ffef00]循環[ffffff]價值是0。";
	public const string TUTORIAL_06_20 ="[cycle]的圖示表示[ffef00]循環[ffffff]時才會發動的特殊異能。";
	public const string TUTORIAL_06_21 ="使用它來治療我吧。";
	public const string TUTORIAL_06_22 ="太感謝你了！我的生命力回復了。";
	public const string TUTORIAL_06_23 ="你的實力比我想像中的強上許多呢！看來這場戰鬥不會太困難了，我們加緊腳步把敵人殲滅吧";
	public const string TUTORIAL_06_24 ="太好了，解決一個敵人了。";
	public const string TUTORIAL_06_25 ="接下來，把這個剛剛一直躲藏在後方的黑衣人也一併解決掉吧！";
	public const string TUTORIAL_06_26 ="打得太漂亮了！你絕對是我遇過的新兵中，潛力最強的一個。這邊的戰鬥先告一段落了，恭喜你從進階課程中畢業了。";
	public const string TUTORIAL_06_27 ="那麼，我就先去協助其他人戰鬥了。有緣再見啦！我想下次在見到你的時候，你實力肯定已經更上一層樓了。";
	
	//DIRECTOR
	public const string DIRECTOR_CLICK = "請點擊這裡";
	public const string DIRECTOR_CLICK_CLOSE = "請點擊關閉視窗";
	public const string DIRECTOR_CLICK_LEAVE = "請點擊離開此頁面";
	
	public const string DIRECTOR_REWARD_TITLE = "解鎖角色的金幣";
	public const string DIRECTOR_REWARD_DESCRIPTION = "哈囉，上次示範解鎖角色，花了你一些金幣。所以在這邊把金幣還你，多出來的部分你就自己收下吧！";
	public const string DIRECTOR_START_00 = "你好，歡迎來到聯合王國。" +
						"\n現在沒時間介紹我自己了。新兵營區正遭受到攻擊。先去幫助大家擊退黑衣人入侵吧！";
	public const string DIRECTOR_START_02 = "進行戰役需要消耗能量。";
	public const string DIRECTOR_START_03 = "你的剩餘能量顯示在這裡。" +
						"\n別擔心，能量會隨著時間補充回來，" +
						"\n而且每次升級後都會再次補滿。";
	/// <summary>
	/// DIRECTOR_START_* skips 01 in its numbering. Names only label the texts, so the gap has no
	/// effect on anything.
	/// </summary>
	public const string DIRECTOR_START_04 = "這是你對手的頭像。";
	public const string DIRECTOR_START_05 = "中間的箭頭表示" +
						"\n你們互相以對方為[ffef00]目標[ffffff]。" +
						"\n別忘了，大部分的[ffef00]咒語[ffffff]卡" +
						"\n都是對著目標使用的。";
	public const string DIRECTOR_START_06 = "點擊這裡加入戰局";
	public const string DIRECTOR_TALENT_01 = "新兵，沒這麼快忘了我吧！？" +
						"\n剛剛那場戰鬥中你升級了呢！等級提升後，你得去選取[ffef00]天賦[ffffff]點數才會真正變得更強喔！" +
						"\n我順便教你如何點選天賦點數吧。";
	public const string DIRECTOR_TALENT_02 = "這裡記載著角色相關的各種內容，" +
						"\n點擊這邊來觀看內容。";
	public const string DIRECTOR_TALENT_03 = "點擊這裡切換到天賦頁面。";
	public const string DIRECTOR_TALENT_04 = "因為你剛升級，所以你現在有1點天賦點數可以使用。";
	public const string DIRECTOR_TALENT_05 = "點擊這裡將天賦頁面展開成詳細模式。";
	public const string DIRECTOR_TALENT_06 = "點擊這邊增加你的行動回復力吧，" +
						"\n這可以使你在戰鬥時，每回合能使用更多[ffef00]咒語[ffffff]卡。";
	public const string DIRECTOR_TALENT_07 = "你看，你的行動回復力增加了。";
	public const string DIRECTOR_TALENT_08 = "點擊確認這次的調整。";
	public const string DIRECTOR_TALENT_09 = "先將天賦頁面切換回一般模式。";
	/// <summary>
	/// The level-40 threshold for a paid talent reset is typed into this text.
	/// </summary>
	public const string DIRECTOR_TALENT_10 = "若你日後想重新選擇天賦點數，" +
						"\n按下此按鈕即可請訓練中心幫你重置。" +
						"\n不過，若是你等級已經達到40以上，" +
						"\n訓練中心會跟你酌收一些工本費。" +
						"\n別緊張，不會太貴的。";
	public const string DIRECTOR_TALENT_11 = "接下來，再上戰場試試看身手吧。";
	public const string DIRECTOR_TALENT_12 = "有什麼問題以後可以再來問我。" +
						"\n不過現在，我要趕緊去前線幫忙了！";
	
	/// <summary>
	/// Hard-codes the 12-hour interval also carried by WHEEL_TITLE's {0}; the two are not linked.
	/// </summary>
	public const string DIRECTOR_WHEEL_01 = "聯合王國有個活動喔，每12個小時可以到活動中心轉一次幸運轉盤，可以藉此獲得各種禮物喔！";
	public const string DIRECTOR_WHEEL_02 = "你問我有什麼禮物嗎？" +
						"\n可多著呢！金幣跟能量石這種基本的不說，運氣不錯的話，搞不好還有拿到極為稀有的咒語卡，或是罕見的裝備呢！";
	public const string DIRECTOR_WHEEL_03 = "你不知道在哪裡嗎？我立刻帶你過去試一次手氣吧！";
	public const string DIRECTOR_WHEEL_04 = "順便你提一下，聯合王國的各項活動都會在這邊公告喔，記得要多注意，免得錯過一些重要活動了！";
	public const string DIRECTOR_WHEEL_05 = "點擊切換活動";
	public const string DIRECTOR_WHEEL_06 = "點擊查看詳細活動內容";
	public const string DIRECTOR_WHEEL_07 = "幸運轉盤的入口在這喔，" +
						"\n點擊進入吧。";
	public const string DIRECTOR_WHEEL_08 = "就是這裡啦，按下開始按鈕啟動幸運轉盤吧！";
	public const string DIRECTOR_WHEEL_09 =	"點擊啟動幸運轉盤";
	
	public const string DIRECTOR_DECK_01 = "嘿，新來的小子。剛剛那場戰鬥你從敵人身上取得了新的[ffef00]咒語[ffffff]卡對吧？   " +
						"\n上戰場之前，記得要把[ffef00]咒語[ffffff]放進你的[ffef00]牌組[ffffff]中才能使用喔！";
	public const string DIRECTOR_DECK_02 = "你還沒使用過嗎？沒關係，其實我也是幾天前才學的，我就順便教你吧。以後在戰場上如果遇到我，記得互相幫忙一下。";
	public const string DIRECTOR_DECK_03 = "這裡記載著角色相關的各種內容，" +
						"\n點擊這邊來觀看內容。";
	/// <summary>
	/// Says there are four categories and that jewelry is still locked. DRAW_JEWELRY_RESTRICT gives
	/// level 20 as the unlock point.
	/// </summary>
	public const string DIRECTOR_DECK_04 = "這邊總共有四個分類。" +
						"\n珠寶的部分要等你稍加練習過後才有辦法使用，" +
						"\n因此目前是鎖定的狀態。";
	public const string DIRECTOR_DECK_05 = "這邊列出了所有你擁有的咒語卡。請點擊進入。";
	public const string DIRECTOR_DECK_051 = "若你想要販賣多餘的卡片，" +
						"\n可以點擊這裡進入販賣模式。";
	public const string DIRECTOR_DECK_06 = "這個頁面可以更換你的牌組，" +
						"\n這個牌組會是你上戰場時，[ffef00]咒語庫[ffffff]的卡片來源。" +
						"\n請平常一定要花時間好好想想該帶哪些卡片上戰場。";
	public const string DIRECTOR_DECK_07 = "請點擊這裡進入更換牌組的頁面。";
	public const string DIRECTOR_DECK_08 = "頁面的右邊是你目前的牌組。" +
						"\n你可以點擊卡片將它移出牌組外。";
	public const string DIRECTOR_DECK_09 = "頁面的左邊與卡片頁面相同。" +
						"\n你可以點擊卡片將它加入牌組中。";
	/// <summary>
	/// Restates the 10-card minimum in red, shared with DECK_TOO_SMALL.
	/// </summary>
	public const string DIRECTOR_DECK_10 = "就這樣而已，很簡單吧。" +
						"\n不過要記得，[ff1010]上戰場之前，牌組中的牌至少要有10張！[ffffff]" +
						"\n再來你就自己試試看，我要趕快上前線幫忙了，" +
						"\n等你差不多了以後趕快再來協助大家作戰。";
	
	public const string DIRECTOR_ADVANCE_02 = "你好，又見面了。" +
						"\n我注意到你的實力相當不錯！如果你想更上一層樓的話，可以抽空去上一下聯合王國的進階教學課程。";
	public const string DIRECTOR_ADVANCE_03 = "我這就帶你去參觀一下吧！";
	public const string DIRECTOR_ADVANCE_04 = "你好，又見面了。" +
						"\n我注意到你的新兵課程尚未完成喔。雖然看你的實力已經相當不錯了，還是希望你能抽空把課程完成。";
	public const string DIRECTOR_ADVANCE_05 = "忘記在哪邊了嗎？我帶你過去吧。另外，我們還加開了進階課程。若你基本課程已經完成，還可以繼續進階課程喔。";
	public const string DIRECTOR_ADVANCE_06 = "就是這邊了。若你有需要，隨時可以報名。" +
						"\n曾經上過的課程也可以重複進行，不會加收任何報名費。";
	/// <summary>
	/// The red segment states that advanced courses give no extra reward, unlike the basic courses
	/// whose reward TUTORIAL_CONFIRM01 lists.
	/// </summary>
	public const string DIRECTOR_ADVANCE_07 = "順便強調一下，進階課程屬於自由參加，[ff1010]課程通過之後並不會給予任何額外獎勵喔！[ffffff]" +
						"\n若你沒有意願參加的話可以直接離開這裡。";
						
	public const string DIRECTOR_DRAW_01 = "嗨，我是來自地之國的大學士。看到你身上帶了一些具有魔法能量的[ffef00]能量石[ffffff]。我這邊有一些咒語卷軸，如果你需要的話我可以跟你交換。" +
						"\n另外，你如果要拿你身上多餘的金幣跟我交換我也很樂意。";
	public const string DIRECTOR_DRAW_02 = "如果你需要一些更為稀有的卷軸，" +
						"\n可以參考這個卷軸包。";
	public const string DIRECTOR_DRAW_03 = "如果你拿金幣跟我交換的話，" +
						"\n可以參考這個卷軸包。" +
						"\n不過，裡面捲軸的品質" +
						"\n會稍為差一點點。";
	public const string DIRECTOR_DRAW_04 = "如果你只想學一些基本咒語的話，" +
						"\n我這邊有很多多餘的。" +
						"\n這個卷軸包就便宜賣你吧。";
	public const string DIRECTOR_DRAW_05 = "如果有需要記得隨時來找我，我先去問問看其他人有沒有需求了。";
	
	public const string DIRECTOR_DRAWJEWELRY_01 = "你知道有個讓你快速強化裝備的方法嗎？";
	public const string DIRECTOR_DRAWJEWELRY_02 = "我旅行在外的時候撿了好多珠寶，不過我不太識貨，所以就便宜賣你啦。每包裡面都有五個珠寶，我也不知道是好是壞。";
	public const string DIRECTOR_DRAWJEWELRY_03 = "不過，就當作交個朋友，先免費送你一包吧！";
	public const string DIRECTOR_DRAWJEWELRY_04 = "點擊這裡開啟免費的珠寶包。";
	public const string DIRECTOR_DRAWJEWELRY_05 = "哎呀，看起來不錯呢！之前有人教過我，可以利用寶石的魔法能量將你的戒指進行強化，我在這也教你一下吧。";
	public const string DIRECTOR_DRAWJEWELRY_06 = "要將裝備合成至高等級，" +
						"\n請進入合成頁面。";
	public const string DIRECTOR_DRAWJEWELRY_07 = "這是你剛剛抽到的戒指，請點擊他來進行強化合成。";
	public const string DIRECTOR_DRAWJEWELRY_08 = "點擊放入寶石來做為材料。" +
						"\n其他飾品也可以當作材料，但是用寶石來強化顯然是最好的選擇喔！";
	public const string DIRECTOR_DRAWJEWELRY_081 = "這邊會提示你大約會提升的等級。" +
						"\n不過，實際提升多少級還是要看你的運氣囉。";
	public const string DIRECTOR_DRAWJEWELRY_09 = "按下合成按鈕吧！";
	public const string DIRECTOR_DRAWJEWELRY_10 = "大功告成啦！運氣不錯嘛，一口氣提升到滿等了呀！。";
	public const string DIRECTOR_DRAWJEWELRY_11 = "既然都滿等了，順便試試看進化吧，我就好人做到底，直接連進化道具一起送你一套吧！";
	public const string DIRECTOR_DRAWJEWELRY_12 = "點擊放入進化材料。";
	public const string DIRECTOR_DRAWJEWELRY_13 = "按下進化按鈕吧！";
	public const string DIRECTOR_DRAWJEWELRY_14 = "恭喜你啊，獲得了一顆兩星的戒指了！";
	public const string DIRECTOR_DRAWJEWELRY_15 = "除了學習更多咒語之外，穿著強大的裝備更是影響法師們戰鬥能力最重要的一環。";
	public const string DIRECTOR_DRAWJEWELRY_16 = "許多特別的活動關卡都會掉落寶石喔。" +
						"\n當然，最直接的方法就是直接跟我買啦。" +
						"\n如果還有需要更多寶石包，記得再來找我囉。";
	
	public const string DIRECTOR_1V2_01="你剛剛解鎖了一個不一樣的關卡。" +
						"\n請點擊這裡查看";
	public const string DIRECTOR_1V2_02="這次，要請你一次對付兩個敵人了，不用怕，這兩個敵人都比其他的人弱小許多。";
	public const string DIRECTOR_1V2_03="中間的箭頭代表每個[ffef00]施法者[ffffff]的[ffef00]目標[ffffff]。" +
						"\n你必須先將箭頭指向的[ffef00]目標[ffffff]擊敗後，" +
						"\n才能開始攻擊另一個敵人。";
	public const string DIRECTOR_1V2_04="開始戰鬥吧";
	
	//Arena
	public const string DIRECTOR_ARENA_01 = "您好，我是安狄絲。看來你已經有一定程度的歷練了。要不要來試著跟其他人來個對戰練習呢？這樣進步會比較快喔。";
	public const string DIRECTOR_ARENA_02 = "聯合王國訓練中心每週都有定時舉辦競技比賽，大家可以自由參加。賽後會跟據積分給予獎勵。";
	/// <summary>
	/// Lines here are joined with + across source lines. The red final line reminds players to
	/// re-register after each weekly season.
	/// </summary>
	public const string DIRECTOR_ARENA_03 = "點擊這邊註冊你的[ffef00]防守角色[ffffff]，"+
						"\n一旦註冊就等於正式加入這次賽季了。"+
						"\n[ff1010]記得每週賽季結束後再回來這裡註冊喔！[ffffff]";
	public const string DIRECTOR_ARENA_04 = "選擇防守角色。"
						+ "\n防守角色可以隨時更換";
	public const string DIRECTOR_ARENA_05 = "這是[ffef00]防守角色[ffffff]專屬的裝備欄，"
						+ "\n日後可以在[ffef00]競技場商店[ffffff]購買。";
	public const string DIRECTOR_ARENA_06 = "點擊查看競技場詳細的規則說明。";
	public const string DIRECTOR_ARENA_07 = "點擊開啟競技場商店。";
	public const string DIRECTOR_ARENA_08 = "榮譽值只有透過競技場可以取得，"
						+ "\n且可以用來購買一些其他地方無法取得的咒語卡。";
	/// <summary>
	/// The 50-stone champion prize is typed into the text in yellow.
	/// </summary>
	public const string DIRECTOR_ARENA_09 = "最近正好在舉辦活動，只要你有註冊競技場，每週還可以根據名次獲得大量能量石獎勵，冠軍能得到[ffef00]50顆[ffffff]呢！"
						+ "\n趕快提升自己的實力在競技場中擊敗對手吧。";
	public const string DIRECTOR_ARENA_10 = "為了鼓勵士兵們互相較勁來提高戰鬥能力，只要有登記競技場，無論成績如何都能拿到獎勵！" +
						"\n不參加真的很可惜！記得每週都要回來登記喔。";
	public const string DIRECTOR_ARENA_11 = "現在，立刻進行一場對戰吧！";
	public const string DIRECTOR_ARENA_12 = "別害怕，你的對手將會挑選與你實力相當的來與你對戰。" +
						"\n準備好了就點擊進入戰鬥！";
	
	//BOSS
	public const string DIRECTOR_BOSS_01="黑衣人首領現身了，救命阿~~";
	public const string DIRECTOR_BOSS_02="趕快協助大家對抗黑衣人首領吧！";
	public const string DIRECTOR_BOSS_030="要注意喔，這是首領關卡，會比一般關卡難上不少。" +
						"\n首領頭像旁會有額外的效果，以提示玩家。";
	public const string DIRECTOR_BOSS_03="中間的箭頭代表每個[ffef00]施法者[ffffff]的[ffef00]目標[ffffff]。" +
						"\n這場戰役中，你可以挑選一個同伴與你共同戰鬥。";
	public const string DIRECTOR_BOSS_04="點擊這裡挑選同伴吧。";
	public const string DIRECTOR_BOSS_05="你可以使用你已經解鎖的其他角色共同出戰。" +
						"\n而且[ffef00]你所有出戰的角色都可以拿到相同經驗值喔！[ffffff]";
	public const string DIRECTOR_BOSS_06="或是你也可以找好友共同出戰。" +
						"\n[ffef00]使用好友共同出戰，" +
						"\n雙方都可以獲得額外的金幣獎勵喔！[ffffff]";
	public const string DIRECTOR_BOSS_07="哎呀！你目前沒有好友呢。那就使用自己的角色吧。";
	public const string DIRECTOR_BOSS_08="點擊選取共同出戰的角色吧。";
	/// <summary>
	/// Describes the rule that portraits showing the same small number can swap places, highlighted
	/// in yellow.
	/// </summary>
	public const string DIRECTOR_BOSS_09="另外，角色頭像的右方顯示了一個小數字。" +
						"\n[ffef00]相同數字的頭像是可以互換位置的。[ffffff]" +
						"\n待會兒自己試試看吧。";
	public const string DIRECTOR_BOSS_10="若你準備好了就可以進入戰鬥。";
	public const string DIRECTOR_BOSS_11="哎呀！這位士兵，你目前沒有可以使用的夥伴呢！" +
						"\n我想，你現在需要的是結交一些朋友。";
	public const string DIRECTOR_BOSS_12="在這裡可以尋找好友。";
	public const string DIRECTOR_BOSS_13="你就到處找找看有沒有合適的好友吧。" +
						"\n結交好友是需要你情我願的，發出申請之後就請靜待對方回應了。";
	
	public const string DIRECTOR_COLLECTION_01 = "嗨，你知不知道每次學會新的咒語時，" +
						"\n是可以跟王國訓練中心領取獎勵的呢？";
	public const string DIRECTOR_COLLECTION_02 = "這是咒語卡圖鑑，這邊不但可以瀏覽所有咒語卡，有新學會的咒語時還可以領取金幣獎勵唷！";
	
	//Chararter Change
	public const string DIRECTOR_CHARACTER_01 = "你知道嗎？你所扮演的角色是可以切換的喔。";
	/// <summary>
	/// States five slots per character and that levels are not shared between different characters.
	/// </summary>
	public const string DIRECTOR_CHARACTER_02 = "這裡是遊戲中可選擇的角色列表。" +
						"\n另外，[ffef00]每個角色可以開啟五個欄位。[ffffff]" +
						"\n要注意一下的是，[ffef00]不同角色[ffffff]之間的等級並不相通喔。";
	public const string DIRECTOR_CHARACTER_03 = "你問我為什麼同一個角色要開啟這麼多欄位？" +
						"\n當你想要為同樣的角色組不同牌組的時候，多幾個欄位不就方便多了嗎？";
	public const string DIRECTOR_CHARACTER_04 = "先選擇此角色";
	public const string DIRECTOR_CHARACTER_041 = "點擊這邊查看" +
						"\n這個角色的詳細資訊";
	public const string DIRECTOR_CHARACTER_05 = "這是他解鎖後的基本能力，" +
						"\n每個角色會有一些不同喔";
	public const string DIRECTOR_CHARACTER_06 = "這是解鎖後預設的牌組。" +
						"\n[ffef00]解鎖新角色後，同時會贈送你這副牌組中的所有卡片，" +
						"\n也會同時為你擴充等量的卡片背包容量。";
	public const string DIRECTOR_CHARACTER_07 = "點擊這裡以解鎖這個角色";
	/// <summary>
	/// Promises that the unlock cost will be mailed back. DIRECTOR_REWARD_TITLE and
	/// DIRECTOR_REWARD_DESCRIPTION are the texts for that refund.
	/// </summary>
	public const string DIRECTOR_CHARACTER_08 = "確定這個花費。" +
						"\n別擔心，這些花費我們稍後會寄還給你的！";
	public const string DIRECTOR_CHARACTER_09 = "剛解鎖的角色是[ffef00]1級[ffffff]的角色喔，" +
						"\n若你要繼續進行戰役，記得先切換回原本等級較高的角色。";
	public const string DIRECTOR_CHARACTER_10 = "剛解鎖時系統會直接使用他預設的名稱。";
	public const string DIRECTOR_CHARACTER_11 = "你可以隨時點擊這邊修改自己的暱稱，" +
						"\n為自己取一個響亮的暱稱吧。";
	public const string DIRECTOR_CHARACTER_12 = "你可以在一些多人合作的關卡，用你的高等角色來帶著新解鎖的角色一起出戰喔！這樣大家都可以獲得經驗值，也可以讓你早日擁有更多不同角色可以出戰。";
	public const string DIRECTOR_CHARACTER_13 = "後期面對許多殘酷的敵人，你往往需要針對敵人特性來做克制。到那時候，你就知道為什麼我要早早提醒你先解鎖新角色啦！";
	public const string DIRECTOR_CHARACTER_131 = "對了，如果你有需要，" +
						"\n也可以參考一下解鎖個特殊角色。";
	public const string DIRECTOR_CHARACTER_132 = "這些角色雖然比較昂貴，可是擁有更好的起始能力！" +
						"\n這樣遊戲初期就不用擔心打不贏啦。";
	public const string DIRECTOR_CHARACTER_133 = "這樣的角色一般也都配置好了一套不錯的基本牌組，就不用為了牌組不知道怎麼組而傷腦筋了。";
	public const string DIRECTOR_CHARACTER_134 = "你如果喜歡的話日後再自行解鎖吧！" +
						"\n先離開這個頁面。";
	public const string DIRECTOR_CHARACTER_14 = "好啦！先換回你原先的角色吧，" +
						"\n別忘記你剛解鎖的新角色啊！";
	public const string DIRECTOR_CHARACTER_15 = "點擊這邊確定切換回原本的角色。";
	public const string DIRECTOR_CHARACTER_16 = "繼續享受原先的旅程吧！";
	
	//Chararter Jewelry
	public const string DIRECTOR_JEWELRY_01 = "嘿，新來的小子，又見面啦。" +
						"\n我剛剛看到指揮官送了你一個魔法戒指呢！看來他還頗看重你的。不過，你知道怎麼穿戴才能正確發揮這戒指的效果嗎？";
	public const string DIRECTOR_JEWELRY_02 = "哈，不知道啊？" +
						"\n沒關係，老哥我就再教你一下，別忘了以後大家都是好哥們，互相關照一下啊！";
	public const string DIRECTOR_JEWELRY_03 = "首先，你得先去天賦頁面解鎖戒指的天賦。";
	public const string DIRECTOR_JEWELRY_04 = "哎呀，你需要有足夠的前置點數才能解鎖戒指的天賦耶。";
	public const string DIRECTOR_JEWELRY_05 = "先把前置點補足吧。";
	public const string DIRECTOR_JEWELRY_06 = "這就是解鎖戒指欄位的天賦了，" +
						"\n點擊下去吧。";
	public const string DIRECTOR_JEWELRY_07 = "點擊以確定";
	public const string DIRECTOR_JEWELRY_08 = "這功能之前鎖住的對吧，現在解開了，" +
						"\n點選進去看一下吧。";
	public const string DIRECTOR_JEWELRY_09 = "其中一格戒指裝備的欄位目前是解鎖的。" +
						"\n點擊這裡可以過濾裝備。";
	public const string DIRECTOR_JEWELRY_10 = "點擊穿上。";
	public const string DIRECTOR_JEWELRY_11 = "如果想知道已經裝備好的飾品效果，" +
						"\n可以點擊這邊的文字來查看詳情。";
	public const string DIRECTOR_JEWELRY_12 = "好啦，就這樣而已。" +
						"\n那...我肚子突然有點痛，先走啦，掰掰！";
	
	//LOOT
	public const string DIRECTOR_LOOT_KEYWORD = "妖精";
	/// <summary>
	/// A single word rather than a sentence. It is the same word DIRECTOR_LOOT_01 and
	/// DIRECTOR_LOOT_05 use for the enemies worth hunting.
	/// </summary>
	public const string DIRECTOR_LOOT_01 = "嘿，你知不知道妖精身上常常帶著一些魔法寶石。這些寶石可以強化你的飾品的魔法能力喔。來吧，我帶你去看看。";
	public const string DIRECTOR_LOOT_02 = "就是這裡啦，順帶跟你說，有人已經整理好了各類型的敵人身上常會攜帶的物品。所以你在獵殺獵物之前可以先參考一下。";
	public const string DIRECTOR_LOOT_03 = "稍後可以點擊這裡查看掉落物資訊";
	public const string DIRECTOR_LOOT_04 = "與好友一起作戰可是有許多經驗與金幣的獎勵的，別浪費了。";
	public const string DIRECTOR_LOOT_05 = "不過不好意思啦，我有同伴找我一組了。" +
						"\n你如果來獵殺妖精的時候記得也要找個同伴一起喔。";
	public const string DIRECTOR_LOOT_06 = "點選這裡可以挑選同伴，" +
						"\n相信你已經知道了。";
	public const string DIRECTOR_LOOT_07 = "[ffef00]你可以拖曳頭像來跟同伴互換位置喔，別忘記了！[ffffff]";
	public const string DIRECTOR_LOOT_08 = "你可以決定是否要替同伴決定要如何使用咒語卡。" +
						"\n如果你希望同伴自己決定，那請開啟這個按鈕！";
	public const string DIRECTOR_LOOT_09 = "我前兩天才剛打到一顆[ffef00]渾沌魔鑽[ffffff]呢，祝你也趕快打到一顆啊！" +
						"\n互相加油吧！";
	
	//Chat
	public const string DIRECTOR_CHAT_01 = "嘿，我是音卡。" +
						"\n如果你閒著的話，可以去跟其他老兵們多多聊天增廣見聞喔！";
	public const string DIRECTOR_CHAT_02 = "什麼？你不知道營區裡面有個專門的聊天室啊？我帶你過去吧！";
	public const string DIRECTOR_CHAT_03 = "就是這裡啦！跟大家打聲招呼吧。有什麼問題可以盡量發問喔，相信很多人願意回答你的。";
	
	//Reinforce
	public const string DIRECTOR_REINFORCE_01 = "嘿，最近指揮官分配給我的任務好難，我常常搞不定啊。你能不能來作我的後援呢？";
	public const string DIRECTOR_REINFORCE_02 = "可以嗎？那真是太好了，你這朋友真沒白交！我這就帶你去登記成為後援吧，這樣有任務時我就可以指定帶你啦，有你罩肯定沒有過不了的任務啦，哈哈哈！";
	public const string DIRECTOR_REINFORCE_03 = "點擊這裡以選擇支援朋友用的角色";
	public const string DIRECTOR_REINFORCE_04 = "太好啦！順便跟你提一下，跟朋友一起出征可是有額外經驗跟金幣獎勵的，別老是傻傻地都自己一個人來唷！";
	
	public const string DIRECTOR_AFTERLOSING_01 = "嘿，遇到打不贏的關卡了嗎？別灰心喔，有很多方式可以強化你的角色";
	/// <summary>
	/// Advises raising maximum life and action recovery first; both are highlighted in yellow.
	/// </summary>
	public const string DIRECTOR_AFTERLOSING_02 = "首先，請至角色頁面確認天賦點數是否點滿了呢？建議先把[ffef00]生命上限[ffffff]與[ffef00]行動回復力[ffffff]點高喔！";
	public const string DIRECTOR_AFTERLOSING_03 = "另外，也別忘記攜帶[ffef00]足量的卡牌[ffffff]再進入戰鬥！" +
						"\n別忘了，戰鬥中一旦咒語卡抽完，就立即戰敗了！";
	public const string DIRECTOR_AFTERLOSING_04 = "加油喔！";
	public const string DIRECTOR_AFTERLOSING_05 = "嘿，又遇到挫折了嗎？再接再厲吧！" +
						"\n每個關卡都有標明適合的等級，如果等級太低，可以考慮先把等級練高！";
	public const string DIRECTOR_AFTERLOSING_06 = "也別忘了穿上適合你的裝備，並且配合[ffef00]每日任務[ffffff]與[ffef00]活動妖精關卡[ffffff]，來強化你的裝備！" +
						"\n別小看這些裝備的能力，穿滿以後可是很強大的！";
	public const string DIRECTOR_AFTERLOSING_07 = "另外，[ffef00]活動妖精關卡[ffffff]與[ffef00]競技場[ffffff]都是很適合練等級的場所呢！獎勵也很豐盛，記得多打這些關卡磨練一下。";
	
	//DIALOG FAIRY2016
	public const string DIALOG_00_00 = "(傳送門開啟後，裡面出現了一大群不明人士，並且對聯合王國展開突襲)";
	public const string DIALOG_00_01 = "哈哈哈哈...雷納圖斯，這次看你怎麼應付這麼多人";
	public const string DIALOG_00_02 = "快說！你們有什麼目的！不說出來就別怪我狠狠地教訓你們了。";
	public const string DIALOG_00_03 = "哈哈哈哈...雷納圖斯，年紀這麼大把了還這麼帶勁啊。不過，我想你連我們是誰都不知道吧，哈哈哈哈...";
	public const string DIALOG_00_04 = "我們黑衣軍團這次來，就是來讓這個世界恢復到他原本該有的樣子的，我們團內每個人都視死如歸，你們拿什麼跟我們鬥？旁邊這些小兵嗎？哇哈哈哈...";
	public const string DIALOG_00_05 = "... ... ...";
	public const string DIALOG_00_06 = "你們若是趁早投降，我們的主子也許還會饒過你們這些卑微的小命吧！要不要考慮一下阿？";
	public const string DIALOG_00_07 = "找死，看來不大展一下身手你們是不知道我的厲害的，接招吧！";
	public const string DIALOG_00_08 = "果然是寶刀未老，不過，我沒時間陪你玩了，我還得去準備些驚喜給你呢！";
	public const string DIALOG_00_09 = "該死，竟然讓他給逃了！";
	public const string DIALOG_00_10 = "受死吧！";
	public const string DIALOG_00_11 = "上！";
	public const string DIALOG_00_12 = "新兵們，準備應戰！";
	
	public const string DIALOG_01_01="膽敢跟我們組織作對的通通都得死！！！";
	public const string DIALOG_01_02="一切都太遲啦，哈哈哈哈... ...\n(倒地)";
	public const string DIALOG_01_03="去死吧！！！愚蠢的人們！";
	public const string DIALOG_01_04="不......... (倒地)";
	public const string DIALOG_01_05="你這小兵，剛好來讓我練習一下地脈能量的力量有多強大！嘿嘿嘿嘿...";
	public const string DIALOG_01_06="你......不...可...能...(倒地)";
	
	public const string DIALOG_02_01 = "(你來到了港口邊)";
	public const string DIALOG_02_02 = "嘿，新兵，那邊那個騎著畢克亞的看起來不會太強，交給你了！";
	public const string DIALOG_02_03 = "看我的畢克亞咬死你們，哈哈哈哈！！";
	public const string DIALOG_02_04 = "(你來到了密卷文庫)";
	public const string DIALOG_02_05 = "哈哈哈，你中了我的埋伏了，看我的暗影箭！";
	public const string DIALOG_02_06 = "你剛殺了我們的弟兄是吧？";
	public const string DIALOG_02_07 = "大哥，別跟這小鬼廢話了，直接收拾他吧！";
	public const string DIALOG_02_08 = "(念咒語的聲音)\nNire mundua etorri, Lagnoras. Mundu hori purifikatu behar da!";
	public const string DIALOG_02_09 = "糟了，被這小子被發現了，快殺了他！";
	public const string DIALOG_02_10 = "(念咒語的聲音)\nMesedez me boterea pertsona zikin hau kentzeko.";
	
	public const string DIALOG_03_01="這些黑衣人怎麼源源不絕地過來，簡直就是蝗蟲過境。\n雷納圖斯，你可是欠我一條命啊，快來幫幫老娘！";
	public const string DIALOG_03_02="我正在一個打五個，自顧不暇啊... ...\n嘿，這不是那個新來的小子嗎！？抱歉一直記不起來你的名字，去幫音卡料理幾個敵人吧！";
	/// <summary>
	/// Suffixes _1 and _2 form parallel branches. DIALOG_03_03_1 and _2 are two player replies, and
	/// DIALOG_03_04_1 and _2 answer each. DIALOG_03_05_2 continues only the second branch.
	/// </summary>
	public const string DIALOG_03_03_1 = "是的";
	public const string DIALOG_03_03_2 = "幫忙以後有獎勵嗎，指揮官？";
	public const string DIALOG_03_04_1 = "太好了，小心應付啊！";
	public const string DIALOG_03_04_2 = "有啊，等等賞你一個火球術。";
	public const string DIALOG_03_05_2 = "... ...";
	public const string DIALOG_03_06="炎...殺...咒...  嘩！";
	public const string DIALOG_03_07="雷納圖斯，你再怎麼厲害也無法同時攻擊這麼多人吧，哇哈哈哈！";
	public const string DIALOG_03_08="火...焰...風...暴... 嚇！";
	public const string DIALOG_03_09="哇...... (斷氣)";
	public const string DIALOG_03_10="太...小看你啦......(倒地)";
	public const string DIALOG_03_11="沒用的，殺死了一個，我們還有千千萬萬個！！\n弟兄們，他快不行了，大家快上！";
	public const string DIALOG_03_12="小兄弟，別顧著看，幫幫忙吧。最右邊那位看起來很弱，交給你了！";
	public const string DIALOG_03_13="沒問題...";
	public const string DIALOG_03_14="吼~~~~~~~~~~~";
	public const string DIALOG_03_15_1="該死的戰豬，滾開！";
	public const string DIALOG_03_15_2="嘿嘿，晚上有個烤乳豬大餐可以吃啦！";

	public const string DIALOG_04_01 = "救命啊~~~~~~~~~~~~";
	/// <summary>
	/// Declared interleaved by branch. _1 lines (02_1, 03_1, 07_1, 08_1) follow one reply, _2 lines
	/// follow the other, and unsuffixed lines are shared by both. Declaration order has no effect
	/// on const values.
	/// </summary>
	public const string DIALOG_04_02_1 = "別怕，我來保護你了！";
	public const string DIALOG_04_03_1 = "謝謝你，你是我的英雄...";
	public const string DIALOG_04_02_2 = "不過就幾隻夜影，怕成這樣，你也太沒用了吧。";
	public const string DIALOG_04_03_2 = "嗚嗚嗚~~~~~~~~~~~~";
	public const string DIALOG_04_04_2 = "好啦，幫你趕走他們了，別再哭啦。";
	public const string DIALOG_04_05 = "吼~ 吼~~";
	public const string DIALOG_04_06 = "看我燒死你們...\n怎麼打不痛... 哇哇哇...救命啊！";
	public const string DIALOG_04_07_1 = "這骷髏兵不好對付，我們一起並肩作戰吧！";
	public const string DIALOG_04_08_1 = "你是我的救命恩人，以後你遇到什麼困難我一定幫到底！";
	public const string DIALOG_04_07_2 = "看你這樣子就知道平常上課沒好好練習，唉...";
	public const string DIALOG_04_08_2 = "我知道錯了，幫一下，別袖手旁觀啊...";
	public const string DIALOG_04_09_2 = "知道錯就好...";
	public const string DIALOG_04_10_2 = "以後要好好練習啊...";
	public const string DIALOG_04_11_2 = "好啦...知道了...";
	public const string DIALOG_04_12 = "愚蠢的人們，真神即將接管這個殘破的世界了！\n別在抵抗了，迎接新世界的到來吧。";
	public const string DIALOG_04_13_1 = "受死吧，敗類！";
	public const string DIALOG_04_14_1 = "哼！不知天高地厚的小子。";
	public const string DIALOG_04_15_1 = "你還真有兩把刷子。不過...這只是個開始...";
	public const string DIALOG_04_13_2 = "我就是你的真神，還不趕快下跪。";
	public const string DIALOG_04_14_2 = "竟敢汙衊真神，罪該萬死！";
	public const string DIALOG_04_15_2 = "不.....難道....你........(斷氣)";
	public const string DIALOG_04_16_2 = "這傢伙好像有什麼話沒說完，可惜了";
	public const string DIALOG_04_17_2 = "是啊，我們下手是不是太重了...";
	public const string DIALOG_04_13_3 = "今天天氣真好...";
	public const string DIALOG_04_14_3 = "今天天氣哪裡好了...";
	public const string DIALOG_04_15_3 = "還在那邊廢話，這世界是該好好整頓整頓了...";
	public const string DIALOG_04_16_3 = "喔...不... 竟然輸給了這種貨色.......";

	public const string DIALOG_05_01 = "你來自聯合王國是吧？";
	public const string DIALOG_05_02 = "雷納圖斯跟我也是有點交情，要我們出兵協助你們當然可以。不過介不介意切磋切磋一下呢？";
	public const string DIALOG_05_03 = "你說你才剛加入聯合王國軍隊不久啊？看來聯合王國的軍隊實力不容小覷啊！";
	public const string DIALOG_05_04 = "嘿，剛那場戰鬥真精彩啊！" +
						"\n不過我可沒剛剛那個士兵這麼好應付囉。";
	/// <summary>
	/// Branch _1 ends at 06_1; branch _2 runs from 05_2 to 08_2.
	/// </summary>
	public const string DIALOG_05_05_1 = "放馬過來吧！";
	public const string DIALOG_05_06_1 = "果然有點實力，這場算你贏了。下次見面再來好好討教討教。";
	public const string DIALOG_05_05_2 = "每個被我擊敗的人都跟我說過他不好應付...";
	public const string DIALOG_05_06_2 = "口氣還真不小啊...\n讓你見識一下我們火之國高階法師的實力！";
	public const string DIALOG_05_07_2 = "哎呀，沒有很難應付嘛...";
	public const string DIALOG_05_08_2 = "... ...";
	public const string DIALOG_05_09 = "歡迎來到水之國首都米德爾。國王阿弗龍交代我們一定要邀請你們來參加我們正巧在舉行的畢克亞大賽。";
	public const string DIALOG_05_10 = "沒有畢克亞可以嗎？";
	public const string DIALOG_05_11 = "沒有關係的，您是我們的貴賓。我們這就派出水之國勇士與您切磋。";
	public const string DIALOG_05_12 = "赫啊！";
	public const string DIALOG_05_13 = "剛剛這場真是精彩啊！不知道在下有沒有這個榮幸能與您對戰一回呢？";
	public const string DIALOG_05_14_1 = "當然";
	public const string DIALOG_05_15_1 = "果然人外有人，天外有天，小的我還是得再加緊練習啊...";
	public const string DIALOG_05_16_1 = "承讓承讓。";
	public const string DIALOG_05_14_2 = "您...講話一定要這麼客氣嗎？";
	public const string DIALOG_05_15_2 = "等等對戰時，若是傷到了您，還請您別計較啊。";
	public const string DIALOG_05_16_2 = "哎呀，傷到您了嗎？請您別計較啊！哈哈";
	public const string DIALOG_05_17_2 = "不會不會。";
	public const string DIALOG_05_18 = "吱吱吱...";
	public const string DIALOG_05_19 = "滾開!";
	public const string DIALOG_05_20 = "吼～～～";
	public const string DIALOG_05_21 = "從神樹的氣息中，可以看到每個人靈魂的輪廓。" +
						"但是你的輪廓卻是如此地模糊不清。";
	/// <summary>
	/// Both branches end with the same challenge sentence. The _2 text has an extra comma after its
	/// question mark.
	/// </summary>
	public const string DIALOG_05_22_1 = "這是好事還是壞事呢？";
	public const string DIALOG_05_23_1 = "這不是好事，也不是壞事。" +
						"\n能不能與你進行一場比試呢？我想從你身上瞭解更多事情。";
	public const string DIALOG_05_22_2 = "我該不會是什麼未來的大魔王之類的吧？";
	public const string DIALOG_05_23_2 = "天機不可洩漏啊。" +
						"\n能不能與你進行一場比試呢？，我想從你身上瞭解更多事情。";
	public const string DIALOG_05_24 = "結果如何呀？";
	public const string DIALOG_05_25 = "... (沉默不語)";
	public const string DIALOG_05_26 = "遊牧者谷地可是我們遊牧者的家，你們可以隨便這樣進出都不用先打招呼的嗎？";
	public const string DIALOG_05_27 = "這群叛徒出來自立門戶，可囂張的。我們一起來教訓教訓他們吧！";
	public const string DIALOG_05_28 = "哼，說我們是叛徒！也不看看過去齊武國當權者把國家搞成什麼鳥樣！\n懶得跟你說教了。兄弟們，教訓他們！";
	public const string DIALOG_05_29 = "通通給我退下！";
	public const string DIALOG_05_30 = "老大...他們先無故闖進我們的地盤...我";
	public const string DIALOG_05_31 = "閉嘴！";
	public const string DIALOG_05_32 = "不好意思，我們遊牧者在外頭習慣了，比較沒有禮數。" +
						"\n這位領頭的，剛見你身手不凡，不知道願不願意跟我切磋切磋？若是能打贏我，日後這谷地任你通過。";
	public const string DIALOG_05_33 = "看起來，我也沒別的選擇了。";
	public const string DIALOG_05_34 = "果然...";
	public const string DIALOG_05_35 = "這場戰鬥真過癮啊，哈哈哈。堅持下去，你日後必成大器。" +
						"\n請自由通過吧，我會通知手下們不許阻擾你們。";
	public const string DIALOG_05_36 = "既然來了，就別想走。";
	public const string DIALOG_05_37 = "看來我們只能強行通過了。";
	
	public const string DIALOG_06_000="看來，我們必須想辦法將傳送門關閉，否則黑衣人源源不絕地進攻，雖然他們實力不強，但是這樣下去我們遲早會被攻陷。";
	public const string DIALOG_06_001="雷納圖斯大人，我看這傳送門跟黑暗物質有點關聯。我正好做過這方面的研究，這部分交給我吧！";
	public const string DIALOG_06_002="維拉特，那就麻煩你了。";
	public const string DIALOG_06_01="好在目前暫時沒有黑衣人再衝進來。" +
						"\n嘿，你不是那個新兵嗎？正好你也在這，不如我們來一場小小的測驗吧！別擔心，我們不會使出全力的。";
	/// <summary>
	/// The yellow segment states the tactic: creature spells are weak against blocking walls, so
	/// direct-damage spells are advised.
	/// </summary>
	public const string DIALOG_06_02="等等杜肯那個老狐狸要是放了石牆術擋你的生物，你就盡量用直擊法術轟他吧。[ffef00]生物咒語面對會阻擋的石牆是非常劣勢的[ffffff]！";

	public const string DIALOG_06_03="嘿，小子，剛那場表現不錯啊！" +
						"\n你從杜肯那老頭子身上學會用石牆術了對吧，來個現學現賣吧！";
	public const string DIALOG_06_04="看我用生物進攻，接招吧！別忘了放[ffef00]石牆術[ffffff]來反制我喔^_<。";
	public const string DIALOG_06_05="哈，你真有兩把刷子。照你學習的速度看起來，再過個兩三年，搞不好我使出全力都打不贏你了。";
	public const string DIALOG_06_06="音卡，妳也太抬舉他了。換我來跟他對戰一場試試看。";
	public const string DIALOG_06_07="安狄絲，人家還是新人，別打過頭啊。";
	public const string DIALOG_06_08="偷偷跟你說，安狄絲擅長使用各種水屬性的反制陷阱，所以你要避免用法術跟她硬拼。";
	public const string DIALOG_06_09="不過，嘿嘿，我剛剛有教你使用呼喚[ffef00]森林獵犬[ffffff]的咒語吧，這咒語剛好可以用來克制她的陷阱咒語喔，別跟她說我有教你這個唷。\n上吧，不用怕她，哈哈。";
	
	public const string DIALOG_06_10="你竟然懂得拆除陷阱，太出乎我意料了。這場我認輸。";
	public const string DIALOG_06_11_1="您過獎了....";
	public const string DIALOG_06_11_2="音卡剛剛偷偷教我的";
	public const string DIALOG_06_12_2="音卡，妳...";
	public const string DIALOG_06_13_2="你這死小子，竟然馬上戳破我！";
	
	public const string DIALOG_06_14="雷納圖斯，這小子真得很厲害啊，你也來跟他打一場吧！";
	public const string DIALOG_06_15="嗯，剛剛你從安狄絲身上學到了反制法術的陷阱咒吧。我擅長使用直擊法術直接攻擊對手，面對像我這樣的對手最好的應對方式就是[ffef00]使用陷阱來反制[ffffff]了。\n來試試看吧。";
	public const string DIALOG_06_16="雷納圖斯，我已經研究出傳送門關閉的方式了！";
	public const string DIALOG_06_17="疑，看你們跟這個新兵玩得這麼起勁，我也來會會他。";
	public const string DIALOG_06_18="新兵，別緊張，維拉特擅長設置儀式。儀式需要較長的發動時間，若你能快速取勝或是使用一些能拆除儀式的咒語，都能讓你佔不少上風。";
	public const string DIALOG_06_19="剛剛示範給你看的[ffef00]虛無幻焰[ffffff]就是針對儀式所設計的法術，試著使用看看。";
	public const string DIALOG_06_20="嘿，雷納圖斯，都還沒開戰你就把我底牌全掀啦。";
	public const string DIALOG_06_21="新兵，剛剛看你又進步不少了啊！我再來認真跟你打一場吧。";
	public const string DIALOG_06_22="哎呀，我這老骨頭連個小士兵都打不贏啦。" +
						"\n一直覺得跟你挺有緣的，這個魔法戒指就送給你吧！這戒指蘊含著治療的能量，可以讓你在戰場上獲得源源不絕的生命力。好好珍惜它吧。";
	
	public const string DIALOG_07_01 = "這地方充滿著死亡的氣息。" +
						"\n為了蒐集隱形藥水的材料--亡者之息，一定得跟這些不死生物打個照面了。";
	public const string DIALOG_07_02 = "看來，音卡提到的火山岩就在這了！";
	public const string DIALOG_07_03 = "嘿嘿，你就是最近那個一直在壞事的小子吧。看你在這荒涼的地方還能向誰求救，哇哈哈哈！";
	public const string DIALOG_07_04 = "(正在擠取樹汁)";
	public const string DIALOG_07_05 = "吱~~吱吱！" +
						"\n吱吱吱！！吱吱！";
	public const string DIALOG_07_06 = "哎呀，被誤會在破壞神樹了。真糟糕...";
	public const string DIALOG_07_07 = "呼，這裡好冷... " +
						"\n怎麼颳起了暴風雪！不太對勁。";
	public const string DIALOG_07_08 = "哈哈哈，嚐嚐我冰雪魔法的威力吧！";
	public const string DIALOG_07_09_1 = "這點小魔法別想困住我。";
	public const string DIALOG_07_10_1 = "嚇啊！";
	public const string DIALOG_07_11_1 = "拉格納雷克大人遲早會回歸的，啊啊啊.......(倒地)";
	public const string DIALOG_07_09_2 = "又是黑衣人，有完沒完？";
	public const string DIALOG_07_12 = "呼，總算是合出「伊那之精」了，趕快帶回聯合王國吧！";
	
	public const string DIALOG_08_01 = "把伊那之精交出來！";
	public const string DIALOG_08_02 = "我們正經過齊武國的漢林港，再過去一些就到沙特寧了，順道在這裡做個補給吧。";
	/// <summary>
	/// Two player replies to the same prompt; no later line in this chapter is tied to either by
	/// suffix.
	/// </summary>
	public const string DIALOG_08_03_1 = "好啊";
	public const string DIALOG_08_03_2 = "太好了！坐到暈船了，終於可以下船休息一下。";
	
	public const string DIALOG_08_04 = "伊那之精是我的啦，哈哈哈，你們這群蠢貨。";
	public const string DIALOG_08_05 = "(你摸一摸身上，發現伊那之精在神不知鬼不覺中被偷走了)\n他偷走了伊那之精，快追上去！";
	public const string DIALOG_08_06 = "(對方逃到一半，突然轉身對大夥冷笑)\n你們中了我的陷阱啦！哈哈哈，看我的爆炸陷阱。";
	public const string DIALOG_08_07_1 = "糟了！大家小心。";
	public const string DIALOG_08_07_2 = "放了什麼陷阱還大聲講出來，這小偷腦袋壞了吧。";
	public const string DIALOG_08_08 = "伊那之精還你，行行好，我家還有妻小等著我養，放了我吧...";
	/// <summary>
	/// Branch _1 ends at 09_1 with the thief released; branch _2 runs from 09_2 to 13_2.
	/// </summary>
	public const string DIALOG_08_09_1 = "以後別亂偷東西，快走吧！";
	public const string DIALOG_08_09_2 = "(你補了一道電光術把他打死)";
	public const string DIALOG_08_10_2 = "呃啊......(倒地)";
	public const string DIALOG_08_11_2 = "為什麼要打死他呢？";
	public const string DIALOG_08_12_2 = "你傻了嗎？他肯定是黑衣人的同夥啊，不然怎麼會知道這是伊那之精？";
	public const string DIALOG_08_13_2 = "太精闢了...";
	public const string DIALOG_08_14 = "糟了，遇到海盜！";
	public const string DIALOG_08_15 = "留下你身上的財寶，我們就留你活口！";
	public const string DIALOG_08_16_1 = "不好";
	public const string DIALOG_08_17_1 = "想都別想！";
	public const string DIALOG_08_16_2 = "好";
	public const string DIALOG_08_17_2 = "好啊，如果你打得贏我們...";
	public const string DIALOG_08_18 = "你們這些海盜台詞怎麼都一樣";
	public const string DIALOG_08_19 = "找死！";
	
	public const string DIALOG_09_01 = "呼，靠著隱形藥水的幫忙，總算取得了大量厄奈恩水晶。你們趕快先往海邊前進吧，會有聯合王國的後援來接應。";
	public const string DIALOG_09_02 = "是！";
	public const string DIALOG_09_03 = "(此時，隱形藥水效果剛好結束)\n糟了，我們現身了！";
	public const string DIALOG_09_04 = "這群人從哪竄出來的？快抓住他們！";
	public const string DIALOG_09_05 = "你們趕快先走，我來擋著他們！";
	public const string DIALOG_09_06 = "(擺脫了剛剛那群士兵，你快速地追上了其他人，卻發現大伙又遭遇了另一群敵人)\n嘿嘿嘿，偷了我們國家的東西還想跑？";
	public const string DIALOG_09_07 = "怎麼辦，它看起來不太好應付啊，我們死定了！";
	public const string DIALOG_09_08 = "報告，小的我略懂傳送儀式，要不要讓我試著發動看看？";
	/// <summary>
	/// Branch _2 adds 10_2 and 11_2 before both branches rejoin at DIALOG_09_12, and 13_1 and 13_2
	/// then split again.
	/// </summary>
	public const string DIALOG_09_09_1 = "好，靠你了！";
	public const string DIALOG_09_09_2 = "一路殺過去就好啦！";
	public const string DIALOG_09_10_2 = "嘿嘿嘿，你們知不知道我是誰？\n(剛說完，大祭司舉起右手，一陣黑色陰影侵入一個士兵之中，士兵應聲倒地)";
	public const string DIALOG_09_11_2 = "你還是趕快準備傳送儀式吧！靠你了！";
	public const string DIALOG_09_12 = "遵命，不過儀式發動需要一段時間，你們要先幫我擋一陣子，別讓他們打斷我。";
	public const string DIALOG_09_13_1 = "好的！各位弟兄，我們現在開始，傾盡全力抵擋敵人，務求保護儀式！\n上啊！！";
	public const string DIALOG_09_13_2 = "唉，感覺是個不太可靠的儀式。算了，反正也沒別的選擇了，大家加油吧！";
	public const string DIALOG_09_14 = "完成了！\n(儀式隨即發動，所有人瞬間被傳送到一個未知的地方)";
	public const string DIALOG_09_15 = "呼，雖然不知道這是哪裡，不過總算安全了。\n大家先到處偵查一下吧，我們再來研究看看怎麼回到聯合王國。";
	
	public const string DIALOG_10_01 = "吼~~~";
	/// <summary>
	/// This chapter has three branches at step 02: _1 runs to 05_1, _2 has only 03_2, and _3 runs
	/// to 04_3, before the shared lines resume at DIALOG_10_05.
	/// </summary>
	public const string DIALOG_10_02_1 = "這是哪裡？";
	public const string DIALOG_10_03_1 = "留下財寶就跟你說，哈哈哈...";
	public const string DIALOG_10_04_1 = "饒命啊，我跟你說這是哪裡！";
	public const string DIALOG_10_05_1 = "這是暗之國外海的小島啊，我只是想看看你會不會騙我們。" +
						"\n這次就放你們走吧，不過船就「借」我們用囉！";
	public const string DIALOG_10_03_2 = "找死！殺了他！";
	public const string DIALOG_10_02_3 = "又來了，哪來這麼多海盜啊...";
	public const string DIALOG_10_03_3 = "想想老子我幹這行三十年了。五年前這行業興起，結果搞得現在這行業競爭說多激烈就有多激烈。海上的海盜比能搶的人還多，運氣不好還會遇到太強的送命。我打算搶完你們這票就洗手不幹了！";
	public const string DIALOG_10_04_3 = "我幹嘛跟你們講這麼多，兄弟們，上啊！";
	public const string DIALOG_10_05 = "饒命啊！";
	public const string DIALOG_10_06 = "這次放你們走，離我們遠一點！不過，那艘船，我要了！";
	public const string DIALOG_10_07 = "... ... ...";
	public const string DIALOG_10_08 = "這群人偷走了我們珍貴的厄奈恩水晶，殺了他們！！";
	public const string DIALOG_10_09 = "天啊，暗之國的人一路追到這裡...";
	public const string DIALOG_10_10 = "總算來到庫薩安的領地了，這邊應該安全了吧。前面那片叢林看起來有不少食材，我們來補充一下糧食吧。";
	public const string DIALOG_10_11 = "(正穿越叢林時)我是守護這片叢林的精靈，你們要取用這片叢林的資源，必須先證明你們的實力！";
	public const string DIALOG_10_12_1 = "來吧！";
	public const string DIALOG_10_13_1 = "你已經通過我們的考驗了，自行取用這篇森林的資源吧。";
	
	public const string DIALOG_10_12_2 = "有沒有搞錯，吃個東西也要先考試喔？";
	public const string DIALOG_10_13_2 = "你暴怒的性格是這片森林所忌諱的，請你立刻離開這裡，我們不會提供你任何資源。";
	public const string DIALOG_10_14_2 = "不用測試了，太好了，我們就硬搶吧！";
	public const string DIALOG_10_15_2 = "弟兄們，大家補給完趕緊回船上吧！";
	public const string DIALOG_11_01 = "看來，這段時間的歷練讓你成長了不少呢！來吧，讓我看看你目前的實力吧，儘管使盡你的全力！";
	public const string DIALOG_11_02="你的進步速度真是超出我的預期。" +
						"\n來吧，回到正題，我們趕快來進行關閉傳送門的儀式吧！維拉特，你那邊準備好了嗎？";
	public const string DIALOG_11_03="是的，我們開始吧！";
	public const string DIALOG_11_04="休想關閉傳送門！！";
	public const string DIALOG_11_05="糟了，黑衣人們又進攻了。顯然他們這次派出的都是精銳的角色，大家準備好應戰！";
	
	public const string DIALOG_13_01 = "嘿嘿，毛頭小子找上門啦！老伴啊，把他烤來吃怎樣啊？";
	public const string DIALOG_13_02 = "唉呀，我比較想把他冰起來，弄個人型冰雕放在家裡觀賞啦..";
	public const string DIALOG_13_03 = "可是我肚子好餓啊...";
	public const string DIALOG_13_04 = "不管，不管啦...";
	/// <summary>
	/// Branch _1 runs from 05_1 to 11_1 and branch _2 from 05_2 to 11_2. Each branch has its own
	/// count of lines, so the suffix numbers line up only by step, not by content.
	/// </summary>
	public const string DIALOG_13_05_1 = "你們是誰？";
	public const string DIALOG_13_06_1 = "我們是傳說中的「冰火五重天」啊，你連這都沒聽過，有沒有搞錯？";
	public const string DIALOG_13_07_1 = "你什麼時候幫我們取了個這麼好聽的外號啊？你讓我越來越愛你了！";
	public const string DIALOG_13_08_1 = "好啦，別廢話了，我們趕快先來收拾收拾他們吧。";
	public const string DIALOG_13_09_1 = "好！";
	public const string DIALOG_13_10_1 = "這什麼「冰火跛腳天」，廢話這麼多還不是不堪一擊。";
	public const string DIALOG_13_11_1 = "你們就算能擊敗我們，也不可能擊敗我們的大神官的，哈哈哈哈哈哈.....";
	public const string DIALOG_13_05_2 = "夠了沒";
	public const string DIALOG_13_06_2 = "嗚嗚，他罵我...";
	public const string DIALOG_13_07_2 = "小子你找死！我們現在就解決掉你們兩個！";
	public const string DIALOG_13_08_2 = "我只是在旁邊站著什麼話都沒講啊。";
	public const string DIALOG_13_09_2 = "沒幫我們講話也算是敵人，一起解決掉吧！";
	public const string DIALOG_13_10_2 = "呼，真驚險...";
	public const string DIALOG_13_11_2 = "你下次要不要考慮，少說兩句話。";
	public const string DIALOG_13_12 = "看我的黑暗魔法把世界都腐蝕殆盡吧！";
	public const string DIALOG_13_13 = "看我的大地魔法來治療這個被腐蝕的世界...";
	public const string DIALOG_13_14 = "你是在跟我唱反調嗎？";
	public const string DIALOG_13_15 = "我哪敢啊...";
	public const string DIALOG_13_16_1 = "(趁他們爭執，快攻擊他們)";
	public const string DIALOG_13_17_1 = "竟然偷襲我們，受死吧！";
	public const string DIALOG_13_16_2 = "看我的渾沌魔法把你們通通毀滅！";
	public const string DIALOG_13_17_2 = "什麼？你會渾沌魔法？怎麼可能！";
	public const string DIALOG_13_18_2 = "唬你們的，你媽媽沒跟你講過不要相信陌生人嗎？";
	public const string DIALOG_13_19_2 = "找死！";
	public const string DIALOG_13_20_2 = "你...絕對不是等閒之輩...";
	public const string DIALOG_13_21_2 = "知道就好！";
	public const string DIALOG_13_22 = "野獸大軍來襲啦！大家快防守陣地！";
	public const string DIALOG_13_23 = "放棄抵抗吧...";
	public const string DIALOG_13_24 = "渾沌...降臨吧...";
	public const string DIALOG_13_25 = "(一股強烈的異界氣息壓得你喘不過氣來，從前方的黑色迷霧中，慢慢露出了一個人影，你深信這股可怕的氣息就是從他身上散發出來的)";
	public const string DIALOG_13_26 = "凡人們是逃不過宿命的侵襲的...";
	public const string DIALOG_13_27 = "(身邊大部分的士兵們，面對這麼強的的存在，紛紛都開始亂了步調，再這樣下去，聯合王國一定會失守的)";
	public const string DIALOG_13_28 = "沒有人可以阻止我們的！哇哈哈哈哈...";
	public const string DIALOG_13_29 = "(明明知道這是個極為困難的敵人，但是看起來還是得硬著頭皮上了。你找了身旁幾個實力堅強的同夥一同衝了上去)";
	public const string DIALOG_13_30 = "喝啊！";
	public const string DIALOG_13_31 = "上！！";
	public const string DIALOG_13_32 = "嘩！";
	public const string DIALOG_13_33 = "哈哈哈，螻蟻般的小鬼，不自量力！";
	public const string DIALOG_13_34 = "呃啊....沒想到你們...";
	public const string DIALOG_13_35 = "(你們不敢相信竟然可以擊敗他，可是還來不及開心，更可怕的事情發生了)";
	public const string DIALOG_13_36 = "渾沌使者，請賜予我無上的力量吧！";
	public const string DIALOG_13_37 = "(念起咒語)Unicenje zivljenja kot nicvredna je vrhovni moc preporoda daj mi";
	public const string DIALOG_13_371 = "(念起咒語)Jaz sem pripravljen zrtvovati svoje zivljenje za vas koncni moci";
	public const string DIALOG_13_38 = "(你看到了所有黑衣人放下了武器，雙手高舉著。不一會兒的功夫，一陣血雷劈在所有黑衣人身上，瞬間，所有黑衣人化為灰燼！)";
	public const string DIALOG_13_39 = "(在場所有士兵都被這幕嚇傻了，紛紛開始逃竄。而你也見到了大神官所在處出現了一個召喚儀式。";
	public const string DIALOG_13_40 = "快，破壞那個儀式！";
	public const string DIALOG_13_41 = "這儀式帶來的氣息，我以前遇過，不妙...";
	public const string DIALOG_13_42 = "(緊接著，儀式中出現了一道傳送門，一個巨大的惡魔從傳送門中緩緩出現)";
	public const string DIALOG_13_43 = "糟了，是傳說中異界三魔將之一的阿芙蘿。我們幾個大祭司負責壓制住傳送門，士兵們，快趁他還沒完全現身之前將牠擊退！";
	public const string DIALOG_13_44 = "我跟幾位大老們負責施法壓制住召喚儀式的進行，你們快趁阿芙蘿還沒完全來到這個世界之前將牠擊退。";
	public const string DIALOG_13_45 = "一旦讓牠成功來到這世界，一切就無法挽回了！";
	public const string DIALOG_13_46_1 = "是的，指揮官！";
	public const string DIALOG_13_47_1 = "這世界的存亡就寄託在你們身上了，快上吧！";
	public const string DIALOG_13_46_2 = "就算還沒完全現身，我們怎麼可能打得贏？";
	public const string DIALOG_13_47_2 = "不到最後一刻，絕對不要失去信念啊！交給你了...";
	public const string DIALOG_13_48 = "毒血之刃，你們看來沒有準備好啊...";
	public const string DIALOG_13_49 = "儀式成功破壞了！傳送門看來馬上就會關閉了。";
	public const string DIALOG_13_50 = "哼哈哈哈... 我們會再回來的.... (慢慢消失)";
	public const string DIALOG_13_51 = "士兵們，你們剛剛做得太好了！";
	public const string DIALOG_13_52 = "指揮官，你見過這傳說中的惡魔？要不是今天，我一直以為這只是床邊的童話故事呢。";
	public const string DIALOG_13_53 = "嗯，當年我還年輕，聯合王國也還沒建立。當時這裡是一片茂密的叢林，稱為「新海叢林」。一個名叫「影火之環」的組織為了對火之國進行報復，在這裡設下了陷阱，召喚出了三魔將之一的札布里。";
	public const string DIALOG_13_54 = "為了對抗他，我的父親康瑟林帶著六名大祭司，發動了光明神火將札布里再次放逐回異界之中。而我就是其中一名。這個儀式耗盡了他的法力，也讓他在三年後病逝了... ...";
	public const string DIALOG_13_55 = "唉，當年火之國內亂不斷，「影火之環」的領導人菲達是個極具忠誠度的好將領，只是復仇的念頭把他引領到了一個可怕的方向。";
	public const string DIALOG_13_56 = "剛剛惡魔似乎提到了「毒血之刃」這名字？";
	public const string DIALOG_13_57 = "是的...看來關於「毒血之刃」的傳聞很可能是真的。";
	public const string DIALOG_13_58 = "傳聞「毒血之刃」是個很古老的組織目標。他們不只規劃了「神殞之戰」，還策劃了「噬神者災厄」事件的發生。這回他們的出現，看來又是一場浩劫了。";
	public const string DIALOG_13_59 = "這些故事三天三夜也說不完，我們還是趕快先收拾這殘局吧，接著要來好好煩惱如何阻止毒血之刃的陰謀了。";
	
	public const string DIALOG_14_01 = "報告，傳送門關閉的過程似乎不太穩定，裡面開始竄出一些奇怪的魔物。";
	public const string DIALOG_14_02 = "大家做好準備，清除這些魔物！";
	public const string DIALOG_14_03 = "糟了！傳送門要爆炸了，小心！";
	/// <summary>
	/// The yellow segment tells every player to cast defensive magic.
	/// </summary>
	public const string DIALOG_14_04 = "注意，[ffef00]所有人立刻施展防禦魔法[ffffff]，務必將傷害將到最低。";
	
	public const string DIALOG_15_01 = "喇西嘛大師，總算見到您了。雷納圖斯請我來... ...";
	public const string DIALOG_15_02 = "喝啊！廢話別多說，接招吧！";
	public const string DIALOG_15_03 ="你這小伙子果然不同凡響，雷納圖斯沒看錯你...";
	/// <summary>
	/// Branch _1 runs from 04_1 to 05_1 and branch _2 from 04_2 to 05_2; both lead to the shared
	/// DIALOG_15_06.
	/// </summary>
	public const string DIALOG_15_04_1 = "承讓承讓";
	public const string DIALOG_15_04_2 = "大師不愧是大師，一出手便知有沒有...";
	public const string DIALOG_15_05_1 = "無論你是否相信命運，你肩負著比你想像中還要大很多的使命需要完成。不過，你還沒有準備好面對這一切。";
	public const string DIALOG_15_05_2 = "唉，雖說你是命定之人，但是你浮躁的個性不禁讓人懷疑是否預言被錯誤地解讀。";
	public const string DIALOG_15_06 = "前往自然之國吧，去找到伊那神樹接受靈魂的洗滌，面對你真正的命運吧。";
	public const string DIALOG_16_01 ="原來，就是你嗎？";
	public const string DIALOG_16_02 = "看來之前低估你的實力了，不過，這次你別想繼續前進了！";
	public const string DIALOG_17_01 = "你總算來到了這裡，請瑾記著先前幾道關卡所教給你的，來吧，孩子，勇敢地面對這最後一道關卡吧。";
	public const string DIALOG_17_02 = "很好，你確實成長了。你的人生即將邁向一個未知的篇章，記住，別害怕面對任何未知的冒險，只有這樣，才能為這個即將受到摧殘的世界帶來希望。";
	public const string DIALOG_17_03 = "再會了...孩子...(卡塔爾的影像從你眼中慢慢消失)";
	public const string DIALOG_17_04 = "(你眼睛張開，你仍然伊那神樹之下盤坐著，身邊坐著神樹議會的人們。剛剛發生的一切，彷彿像是一場夢境一般)";
	public const string DIALOG_17_05 = "(你站起身，向議會的人們告別，並準備返回聯合王國。)";
	
	//CHRISTMAS
	public const string DIALOG_CHRISTMAS_01_01="去死吧，肥胖的老頭子！";
	public const string DIALOG_CHRISTMAS_01_02="說我胖沒有關係，但是你竟敢說我是老頭子！！老子明明才五百多歲！你去死吧！";
	public const string DIALOG_CHRISTMAS_01_03="(只見聖克勞斯身上冒出了暴怒的光芒，攻擊力大幅增加了)";
	public const string DIALOG_CHRISTMAS_01_04="聖誕老人在聖誕節暴怒啦，救命阿！";
	/// <summary>
	/// Two player choices. Only the second has a follow-up, DIALOG_CHRISTMAS_01_06_2, which warns
	/// about that choice.
	/// </summary>
	public const string DIALOG_CHRISTMAS_01_05_1="我必須幫助聖克勞斯";
	public const string DIALOG_CHRISTMAS_01_05_2="我必須幫助沼澤妖精";
	public const string DIALOG_CHRISTMAS_01_06_2="(你看到憤怒中的聖克勞斯扔出了一顆火球，竟然把地板炸出了一個十米寬的大坑洞，是不是該重新考量一下這個決定？)";
	public const string DIALOG_CHRISTMAS_01_07="我只是個小妖精，別這樣，饒命啊~~";
	public const string DIALOG_CHRISTMAS_01_08="小子啊，感謝你的幫助，我的禮物袋裡面咒語卡還蠻多的，歡迎你拿一些去，沒問題的。";
	public const string DIALOG_CHRISTMAS_01_09="(這句話怎麼覺得好耳熟...)";
	
	public const string DIALOG_CHRISTMAS_02_01="嘿，小子啊，剛剛謝謝你的幫忙，不然我可能小命不保啦！我等等要去發禮物了，可不可以麻煩你陪我一起呢？這塊大陸最近似乎不太安分，我一個人有點害怕...";
	public const string DIALOG_CHRISTMAS_02_02_1="好啊";
	public const string DIALOG_CHRISTMAS_02_03_1="太好了！";
	public const string DIALOG_CHRISTMAS_02_02_2="你塊頭這麼大，怎麼這麼膽小...";
	public const string DIALOG_CHRISTMAS_02_03_2="(捲起袖子)怎樣，是有意見嗎？";
	public const string DIALOG_CHRISTMAS_02_04_2="沒事沒事，我們去發禮物吧！";
	public const string DIALOG_CHRISTMAS_02_05="哇，是聖誕老人！快給我禮物啊！";
	public const string DIALOG_CHRISTMAS_02_06="別急別急，禮物馬上到！我的馴鹿比較莽撞一點，小朋友，閃遠一點，不然你會被撞傷喔。";
	/// <summary>
	/// States the stage's win condition in yellow: keep both allies alive until 6 gifts are
	/// delivered. The string ends with a space after the closing [ffffff].
	/// </summary>
	public const string DIALOG_CHRISTMAS_02_07="[ffef00]這是個特別的關卡，你不能讓小朋友或聖克勞斯任一方陣亡喔。只要你能夠成功地讓小朋友獲得6件聖誕禮物，這關就完成了！[ffffff] ";
	public const string DIALOG_CHRISTMAS_02_08="(被馴鹿撞得滿身是傷)謝謝聖誕老人，明年我還要更多禮物！";
	
	public const string DIALOG_CHRISTMAS_03_01="年輕人，謝謝你陪我做這麼多事情。我要啟程回聖誕島啦，後會有期！咦，前面那是什麼？";
	public const string DIALOG_CHRISTMAS_03_02="黑幕...即將籠罩世界，加入黑暗，擁抱新世界吧...";
	public const string DIALOG_CHRISTMAS_03_03="這貓怪怪的... 總覺得不太對勁...";
	public const string DIALOG_CHRISTMAS_03_04="好可愛的貓，在聖誕島上沒有這種生物呢！我要把他帶回故鄉飼養。";
	public const string DIALOG_CHRISTMAS_03_05="聖克勞斯，別過去！這隻貓跟其他暗影貓不太一樣！";
	public const string DIALOG_CHRISTMAS_03_06="來吧...聖克勞斯...讓貓奴的心態佔據你的心吧！這將使你變得更加強大，哈哈哈哈...";
	public const string DIALOG_CHRISTMAS_03_07="他想靠著賣萌使你向黑暗屈服！聖克勞斯，你必須戰勝自己的心啊！";
	public const string DIALOG_CHRISTMAS_03_08="我... 我沒辦法抗拒貓的誘惑... 不... 我不能向萌貓屈服......";
	public const string DIALOG_CHRISTMAS_03_09="我... \n我是勞斯‧維達，黑暗的繼承人，我將永遠服從暗影貓的指示！";
	public const string DIALOG_CHRISTMAS_03_10="哈哈哈，沒有人可以抗拒黑暗的力量！勞斯‧維達，將你面前這個人殺了！";
	public const string DIALOG_CHRISTMAS_03_11="是的，我的主人...";
	public const string DIALOG_CHRISTMAS_03_12="........... 看來，只能試著把這聖誕老人打醒，才能淨化他的黑暗氣息了！不過，我得小心點，別把他給打死了...";
	public const string DIALOG_CHRISTMAS_03_13="呼，剛剛發生什麼事情？剛剛那隻可愛的小貓呢？";
	public const string DIALOG_CHRISTMAS_03_14="喵~~";
	public const string DIALOG_CHRISTMAS_03_15="哎呀，在這啊... 把拔帶你回聖誕島住好不好啊？";
	public const string DIALOG_CHRISTMAS_03_16="嘿，年輕人，雖然搞不太清楚剛剛發生什麼事情，不過謝謝你啦";
	public const string DIALOG_CHRISTMAS_03_17="(看來，連暗影貓都一起被淨化了呢，不過，似乎並沒有改變他變成貓奴的命運...)";
	
	//DIALOG_TGS2016
	public const string DIALOG_TGS2016_OK="好啊，教我怎麼進行遊戲吧！";
	public const string DIALOG_TGS2016_SKIP="我知道規則了，我想離開教學！";
	public const string DIALOG_TGS2016_SKIP_TALK="嗚嗚~~是嗎？好吧，既然你都提出這要求了，我就走啦，加油... 嗚嗚嗚(哭著跑開...)";
	public const string DIALOG_TGS2016_REPEAT="我剛沒有看懂，可以再講一次嗎？";
	public const string DIALOG_TGS2016_REPEAT_TALK="當然可以啊... A_A...  這次要聽好唷~~";
	public const string DIALOG_TGS2016_CONTINUE="繼續吧";
	public const string DIALOG_TGS2016_FIGHT="瞭解！開始戰鬥吧！";
	public const string DIALOG_TGS2016_01_01="哈囉，歡迎來到台北電玩展，光顧《魔域聯盟》的攤位！我是《魔域聯盟》的瓦爾卡 ^_^y";
	public const string DIALOG_TGS2016_01_02="你很可能是第一次接觸這款遊戲吧？沒有關係，在這裡我會教你一些最基本的遊戲規則。請問需要我先給你一些指導嗎？";
	/// <summary>
	/// DIALOG_TGS2016_01_021 continues step 02 after the player accepts guidance. Later, 163 and
	/// 164 are declared before 161 and 162, which does not matter for constants.
	/// </summary>
	public const string DIALOG_TGS2016_01_021="太好了！我就知道你會需要我的幫助*_*...\n現在，先來發牌吧！";
	public const string DIALOG_TGS2016_01_03="這裡是你的[ffef00]手牌區[ffffff]。" +
						"\n每張卡片都代表一個咒語，這些卡片常常會被稱做「[ffef00]咒語卡[ffffff]」。";
	public const string DIALOG_TGS2016_01_04="你的[ffef00]手牌區[ffffff]會保持著五張卡片，" +
						"\n這意味著，你每次使用掉一張卡片以後，就又會補充一張回來。" +
						"\n很不賴吧！";
	public const string DIALOG_TGS2016_01_05="這是你的[ffef00]生命值[ffffff]，" +
						"\n生命如果歸零你就輸囉，" +
						"\n請隨時盯緊你的生命值！";
	public const string DIALOG_TGS2016_01_06="這是你對手的[ffef00]生命值[ffffff]，" +
						"\n你只要讓對手生命值歸零就獲勝啦！";
	public const string DIALOG_TGS2016_01_07="要使用咒語卡的能力來攻擊敵人，會消耗掉兩種能量。一種稱為[ffef00]法力[ffffff]，另一種則稱為[ffef00]行動力[ffffff]。" +
						"\n接下來我們會針對這部分進行介紹。";
	public const string DIALOG_TGS2016_01_08="這是你剩餘的[ffef00]法力[ffffff]。\n你如果想要施放法術來攻擊敵人，就需要有足夠的法力。";
	public const string DIALOG_TGS2016_01_09="每張卡片的需要消耗法力都不一樣多喔！";
	public const string DIALOG_TGS2016_01_10="這是你剩餘的[ffef00]行動力[ffffff]。" +
						"\n每次出牌固定消耗100行動力。";
	public const string DIALOG_TGS2016_01_11="每次行動力用盡之後，就輪到你的對手的回合了，也就是說，行動力直接關係到一回合內你可以出牌的次數。" +
						"\n而每個玩家回合開始的時候，就會再獲得一些行動力。";
	public const string DIALOG_TGS2016_01_12="接下來，看看你手中的牌吧~~";
	public const string DIALOG_TGS2016_01_13="試著點擊這張卡片放大看看";
	public const string DIALOG_TGS2016_01_14="這張卡片施法需要這麼多法力。";
	public const string DIALOG_TGS2016_01_15="這邊通常會標示卡片的攻擊力。" +
						"\n不過，不能攻擊的卡片這邊會是空的喔。";
	public const string DIALOG_TGS2016_01_16="這裡通常會標示卡片的血量。" +
						"\n不過法術卡片會直接對敵人進行攻擊，" +
						"\n因此是不會有血量的。";
	public const string DIALOG_TGS2016_01_163="這裡通常會標示卡片的[ffef00]循環價值[ffffff]。";
	public const string DIALOG_TGS2016_01_164="[ffef00]循環價值[ffffff]關係到卡片回魔的能力喔，" +
						"\n等等馬上跟你介紹什麼是[ffef00]循環[ffffff]。";
	/// <summary>
	/// Four literals joined into one string with three "\n" breaks, giving a four-line bubble.
	/// </summary>
	public const string DIALOG_TGS2016_01_161="再次點擊這張卡片" +
						"\n就會使用囉。" +
						"\n不過先等等吧~ " +
						"\n我還沒講完呢。";
	public const string DIALOG_TGS2016_01_162="先點擊旁邊空白處，" +
						"\n取消剛剛那張被放大的卡片吧。";
	public const string DIALOG_TGS2016_01_17="接下來，我還要教你一件很重要的事情。";
	public const string DIALOG_TGS2016_01_18="剛剛說了施法需要消耗[ffef00]法力[ffffff]與[ffef00]行動力[ffffff]，而[ffef00]行動力[ffffff]每回合都會自動回復，那麼[ffef00]法力[ffffff]呢？";
	public const string DIALOG_TGS2016_01_19="當你法力不足的時候，你可以試著將一張卡片「[ffef00]循環[ffffff]」掉！" +
						"\n同樣地，點擊放大後的卡片即可進行循環回魔。";
	public const string DIALOG_TGS2016_01_20="換句話說，[ffef00]每張卡片都有兩種功能[ffffff]，[ffef00]施放[ffffff]就是正常地使用卡片攻擊對手，[ffef00]循環[ffffff]則是將卡片用來回復法力。";
	public const string DIALOG_TGS2016_01_21="再回到你的手牌區吧。" +
						"\n有沒有發現卡片旁邊都有發光的框？" +
						"\n黃色表示可以施法，藍色表示只能循環回魔喔。";
	public const string DIALOG_TGS2016_01_22="那你是不是想問我，那怎麼選擇是施放還是循環呢？嘿嘿... 這是很多新手會問的問題，不過答案是不行的！";
	public const string DIALOG_TGS2016_01_23="另外也提醒一下卡片循環後，絕大多數都是回復你[ffef00]100法力[ffffff]。";
	public const string DIALOG_TGS2016_01_24="好啦，基本規則都跟你講完囉！進行戰鬥吧！別太大意囉，打贏可是可以抽獎的呢！" +
						"\n加油！ ^^y";
	public const string DIALOG_TGS2016_01_25="恭喜你獲勝了！看來我教得相當不錯呢！" +
						"\n稍後會進入獎勵畫面，請把此獎勵畫面給工作人員看過以後，兌換你的獎勵喔:D";
	public const string DIALOG_TGS2016_01_26="哎呀！失敗了呀，真是遺憾。" +
						"\n沒關係，再接再厲吧！";
						
	public const string DIALOG_TGS2016_02_01="哈囉，我是《魔域聯盟》的霏，如果你對這個遊戲還不熟的話，建議你從最簡單的關卡開始，瓦爾卡會在那邊為您講解規則。";
	public const string DIALOG_TGS2016_02_02="那麼，戰鬥開始吧，祝你順利！";
	public const string DIALOG_TGS2016_02_03="恭喜你獲勝了！" +
						"\n稍後會進入獎勵畫面，請把此獎勵畫面給工作人員看過以後，兌換你的獎勵！祝你中大獎。";
	public const string DIALOG_TGS2016_02_04="哎呀！失敗了呀，真是遺憾。沒關係，再接再厲吧！如果覺得關卡太難，記得等等換簡單一些的難度喔~~";
	public const string DIALOG_TGS2016_03_01="哈囉，我是《魔域聯盟》的霏，此關卡有一定難度喔！如果你對這個遊戲還不熟的話，建議你從最簡單的關卡開始，瓦爾卡會在那邊為你講解規則。";
	public const string DIALOG_TGS2016_03_02="提醒您，這關的敵人會隨時施放各種反制陷阱來限制你的行動。請務必謹慎應對，千萬別大意了！";
	public const string DIALOG_TGS2016_04_01="哈囉，我是《魔域聯盟》的霏，此關卡非常困難！如果你對這個遊戲還不熟的話，建議你從最簡單的關卡開始，瓦爾卡會在那邊為你講解規則。";
	public const string DIALOG_TGS2016_04_02="這個關卡的敵人血量越低能力會變得越加強大，建議你可以先養精蓄銳，在後期一口氣的爆發快速擊殺敵人！";
	public const string DIALOG_TGS2016_04_03="開始戰鬥之前記得檢查你的[ffef00]天賦、牌組、裝備[ffffff]是否都已經準備好了呢？確定沒問題的話就繼續吧...";
	/// <summary>
	/// GO, SERREND, SURE, YES and NO are the pre-battle choices. SURE is the confirmation asked
	/// after SERREND, and YES and NO answer it.
	/// </summary>
	public const string DIALOG_TGS2016_GO = "我準備好了，這簡單的關卡難不倒我的！";
	public const string DIALOG_TGS2016_SERREND = "我還沒準備好，請讓我暫時離開這個戰鬥。";
	public const string DIALOG_TGS2016_SURE = "確定要離開嗎？";
	public const string DIALOG_TGS2016_YES = "是的";
	public const string DIALOG_TGS2016_NO = "沒有，我按錯了...";
}
