/*
 * Maps a message key and a requested language to fixed text for trade and reward notices. A
 * language outside the allowed mask is replaced by zhTW before a nested switch picks the string.
 * Some texts contain composite-format placeholders {0} and {1}, which are returned unfilled for
 * the caller to supply.
 */
using System;
using UnityEngine;
public static class ServerString
{
    /// <summary>
    /// Keys run from 0 to 23 with no gaps. Each language branch has a case for every key, so a new
    /// key needs a case in both. Without one, zhTW returns an empty string and enUS its fallback
    /// text.
    /// </summary>
    public enum Content
    {
        EXCHANGE_FAILED_TITLE               = 0,
        EXCHANGE_FAILED_SELL                = 1,
        EXCHANGE_FAILED_BUY                 = 2,
        EXCHANGE_FAILED_BUY_CARD            = 3,
        EXCHANGE_FAILED_BUY_GOLD            = 4,
        EXCHANGE_SUCCESS_TITLE              = 5,
        EXCHANGE_SUCCESS_SELL               = 6,
        EXCHANGE_SUCCESS_BUY                = 7,
        INVITERREWARD_TITLE                 = 8,
        INVITERREWARD_INFO                  = 9,
        FRIENDREWARD_TITLE                  = 10,
        FRIENDREWARD_INFO                   = 11,
        BATTLE_FRIENDREWARD_TITLE           = 12,
        BATTLE_FRIENDREWARD_INFO            = 13,
        TUTORIAL_REWARD_TITLE               = 14,
        TUTORIAL_REWARD_DESCRIPTION         = 15,
        DIRECTOR_REWARD_TITLE               = 16,
        DIRECTOR_REWARD_DESCRIPTION         = 17,
        RANKING_REWARD_TITLE                = 18,
        RANKING_REWARD_INFO                 = 19,
        REWARD_TITLE                        = 20,
        REWARD_INFO                         = 21,
        NOREWARD_TITLE                      = 22,
        NOREWARD_INFO                       = 23,
    }

    /// <summary>
    /// Stands in for any requested language that fails the mask check.
    /// </summary>
    private static Settings.Language s_defaultLanguage = Settings.Language.zhTW;
    /// <summary>
    /// The languages are joined with bitwise OR and tested with AND, so the check treats
    /// Settings.Language as bit flags.
    /// </summary>
    private static Settings.Language s_allowLanguage = Settings.Language.zhTW |
                                                        Settings.Language.enUS;

    /// <summary>
    /// The result is never null: it starts empty, and every branch assigns a literal.
    /// </summary>
    public static String GetLocalizationString( ServerString.Content content, Settings.Language language )
    {
        //  return value
        string result = string.Empty;

        //  language allow or not
        if ((s_allowLanguage & language) == 0)
        {
            // For example, a language sharing no bits with zhTW or enUS is turned into zhTW and
            // gets Chinese text, not the error string.
            language = s_defaultLanguage;
        }

        // Only a value exactly equal to zhTW or enUS reaches a text table. A value that overlaps
        // the mask without equaling either, such as both flags combined, passes the check above
        // but ends in the default case.
        switch( language )
        {
            //  zh-Hant
            case Settings.Language.zhTW:
            // This table has no default case, so a key without a case here leaves result as the
            // empty string.
            switch( content )
            {
                // The cases do not follow the enum's numbering; matching is by value, so their
                // order has no effect.
                case Content.EXCHANGE_FAILED_BUY:
                    result = "你取消了先前在交易所的出價。在此將卡片寄還給你。";
                    break;
                case Content.EXCHANGE_FAILED_BUY_CARD:
                    result = "很遺憾，你先前在交易所欲購入的卡片並未得標。在此將卡片寄還給你。";
                    break;
                case Content.EXCHANGE_FAILED_BUY_GOLD:
                    result = "很遺憾，你先前在交易所欲購入的卡片並未得標。在此將手續費退還給你。";
                    break;
                case Content.EXCHANGE_FAILED_SELL:
                    result = "你取消了先前所欲販售的卡片。在此將卡片寄還給你。";
                    break;
                case Content.EXCHANGE_FAILED_TITLE:
                    result = "交易取消通知";
                    break;
                case Content.EXCHANGE_SUCCESS_BUY:
                    result = "你先前在交易所出價的卡片成功購入囉！特此寄送所購入的卡片給你。";
                    break;
                case Content.EXCHANGE_SUCCESS_SELL:
                    result = "你先前在交易所販賣的卡片成功售出囉！特此寄送卡片給你。";
                    break;
                case Content.EXCHANGE_SUCCESS_TITLE:
                    result = "交易成功通知";
                    break;
                case Content.FRIENDREWARD_INFO:
                    // This text fills nothing in, unlike the invite, battle-assist and ranking
                    // texts.
                    result = "恭喜您，等級提升，已經成為<魔域聯盟>中技術純熟的專家了，特別贈送獎勵給您，感謝您的遊玩，希望也繼續支持<魔域聯盟>，謝謝。";
                    break;
                case Content.FRIENDREWARD_TITLE:
                    result = "等級進階獎勵";
                    break;
                case Content.INVITERREWARD_INFO:
                    // {0} follows "ID=" and {1} comes right after it with a space; neither is
                    // filled here.
                    result = "您好，感謝您邀請朋友同遊<魔域聯盟>，您的好友(ID={0} {1})等級已經達到成為熟練的遊戲專家，特別贈送獎勵給您，感謝您們的遊玩，希望也繼續支持<魔域聯盟>，謝謝。";
                    break;
                case Content.INVITERREWARD_TITLE:
                    result = "邀請好友獎勵";
                    break;
                case Content.TUTORIAL_REWARD_DESCRIPTION:
                    // The embedded newline splits the text into two lines.
                    result = "恭喜你完成了這些教學課程，正式加入聯合王國！\n新兵教學中心依照規定贈予你獎金，請你查收。";
                    break;
                case Content.TUTORIAL_REWARD_TITLE:
                    result = "教學課程完成獎勵";
                    break;
                case Content.BATTLE_FRIENDREWARD_TITLE:
                    result = "協助好友獎勵";
                    break;
                case Content.BATTLE_FRIENDREWARD_INFO:
                    // Here {0} comes before the parenthesized ID and {1} is the ID, the reverse of
                    // the invite text. Callers must order their arguments to match each key.
                    result = "你的好友{0}(ID:{1})於戰鬥中尋求你的協助後，留下了一些金幣給你！";
                    break;
                case Content.DIRECTOR_REWARD_TITLE:
                    result = "解鎖角色的金幣";
                    break;
                case Content.DIRECTOR_REWARD_DESCRIPTION:
                    result = "哈囉，上次示範解鎖角色，花了你一些金幣。所以在這邊把金幣還你，多出來的部分你就自己收下吧！";
                    break;
                case Content.RANKING_REWARD_TITLE:
                    result = "競技場排名獎勵";
                    break;
                case Content.RANKING_REWARD_INFO:
                    result = "這次競技場的名次領先群雄，是第{0}名唷，下次也要名列前茅哦~~~";
                    break;
                case Content.REWARD_TITLE:
                    result = "一週賽季獎勵";
                    break;
                case Content.REWARD_INFO:
                    result = "恭喜您，於本週賽季中奮鬥不懈，獲頒榮譽點數，以玆鼓勵。望您於後續賽季中持續努力，獲取榮譽。";
                    break;
                case Content.NOREWARD_TITLE:
                    result = "一週賽季結束";
                    break;
                case Content.NOREWARD_INFO:
                    result = "您好，本賽季已經結束。望您於後續賽季中持續努力，獲取榮譽。";
                    break;
            }
            // C# does not let one case section fall through into the next, so this break is
            // required before the enUS label.
            break;
            //  en-US
            case Settings.Language.enUS:
            switch( content )
            {
                // A key missing here yields this fixed English text instead of an empty string.
                // Putting default first does not change which case matches.
                default:
                    result = "None English string.";
                    break;
                case Content.EXCHANGE_FAILED_BUY:
                    result = "You have canceled the bid at the trade hall. We hereby return the offered card.";
                    break;
                case Content.EXCHANGE_FAILED_BUY_CARD:
                    result = "We're sorry. You did not win the bid you wish to purchase at the trading hall. We hereby return the offered card to you.";
                    break;
                case Content.EXCHANGE_FAILED_BUY_GOLD:
                    result = "We're sorry. You did not win the bid you wish to purchase at the trading hall. We hereby return the fee to you.";
                    break;
                case Content.EXCHANGE_FAILED_SELL:
                    result = "You have canceled the card selling. We hereby return the card you wish to sell.";
                    break;
                case Content.EXCHANGE_FAILED_TITLE:
                    result = "Trade Cancellation Notice";
                    break;
                case Content.EXCHANGE_SUCCESS_BUY:
                    result = "The card you bid for is purchased successfully! We hereby send you the purchased card.";
                    break;
                case Content.EXCHANGE_SUCCESS_SELL:
                    result = "The card you placed at the trade hall is sold! We hereby send you the card.";
                    break;
                case Content.EXCHANGE_SUCCESS_TITLE:
                    result = "Trade Success Notice";
                    break;
                case Content.FRIENDREWARD_INFO:
                    result = "Congratulations! You have elevated your level and become an expert in <League of Magic>! Here is your reward. We appreciate your playing, and sincerely hope that you keep supporting <League of Magic> in the future. Thank you!";
                    break;
                case Content.FRIENDREWARD_TITLE:
                    result = "Game Expert Reward";
                    break;
                case Content.INVITERREWARD_INFO:
                    // Uses the same {0} {1} order as the zhTW invite text.
                    result = "Hello, thank you for inviting your friend to join <League of Magic>! Your friend (ID={0} {1}) has reached the level of 30 and become an expert. Here is your reward. We appreciate your playing, and sincerely hope that you may keep supporting <League of Magic> in the future. Thank you!";
                    break;
                case Content.INVITERREWARD_TITLE:
                    result = "Friend Invitation Reward";
                    break;
                case Content.TUTORIAL_REWARD_DESCRIPTION:
                    result = "Congratulations on completing the trainings. You are now part of the Alliance force!\nRecruit Training Barracks has rewarded you accordingly. Please receive it.";
                    break;
                case Content.TUTORIAL_REWARD_TITLE:
                    result = "Training Completion Rewards";
                    break;
                case Content.BATTLE_FRIENDREWARD_TITLE:
                    result = "Assist Reward";
                    break;
                case Content.BATTLE_FRIENDREWARD_INFO:
                    // Same argument order as the zhTW version: {0} before the parenthesized ID,
                    // and {1} as the ID.
                    result = "Your friend {0}(ID:{1}) has left you some gold after looking for your assistance in battle!";
                    break;
                case Content.DIRECTOR_REWARD_TITLE:
                    result = "Gold reward of unlocking character";
                    break;
                case Content.DIRECTOR_REWARD_DESCRIPTION:
                    result = "Hello! Last time I showed you how to unlock characters, and spent some of your gold. Now I am returning it, and you can keep the extra gold!";
                    break;
                case Content.RANKING_REWARD_TITLE:
                    result = "Ranking Reward";
                    break;
                case Content.RANKING_REWARD_INFO:
                    // {0} is the rank, and the two newlines leave a blank line before the last
                    // sentence.
                    result = "Your arena's performace is outstanding, and got the rank {0}. \n\nKeep going, we are very optimistic about you!";
                    break;
                case Content.REWARD_TITLE:
                    result = "Weekly Season Reward";
                    break;
                case Content.REWARD_INFO:
                    result = "Congratulations! Your efforts for the weekly season is rewarded with honor points. We sincerely hope that you can keep up the hard work and gain more honor.";
                    break;
                case Content.NOREWARD_TITLE:
                    result = "Weekly season ends.";
                    break;
                case Content.NOREWARD_INFO:
                    result = "Hello, the season for this week has ended. We sincerely hope that you can keep up the hard work and gain more honor.";
                    break;
            }
                break;
            //  error
            default:
                // Reached only by a language value that matches neither case after the mask check.
                result = "<Empty>";
                break;
        }
        //
        return result;
    }
}
