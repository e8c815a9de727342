/*
 * Builds a one-time guide for the first spell card gained. A conversation leads into highlights
 * that walk from the character menu through its tabs, the card page's sell button and the deck
 * page, ending with a reminder about deck size. Every step is a fixed path with no branches, so
 * the list is the same for every player. OnCompleted records the flag once the sequence ends.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Director_Deck : Director_Base
{
    protected override void Start()
    {
        /* 首次取得咒語時，進行引導。 */

        AddWaitForSecondsInstruction(1f);
        AddConversationInstruction("Soldier01", "嘿，新來的小子。剛剛那場戰鬥你從敵人身上取得了新的[ffef00]咒語[ffffff]卡對吧？   \n上戰場之前，記得要把[ffef00]咒語[ffffff]放進你的[ffef00]牌組[ffffff]中才能使用喔！");
        AddWaitingInstruction();
        AddConversationInstruction("Soldier01", "你還沒使用過嗎？沒關係，其實我也是幾天前才學的，我就順便教你吧。以後在戰場上如果遇到我，記得互相幫忙一下。");
        AddWaitingInstruction();

        // MainOptions/Option02
        AddHoleInstruction("MainOptions/Option02", 2, false, "這裡記載著角色相關的各種內容，\n點擊這邊來觀看內容。", MaskToolMain.TextPosition.Left);
        AddWaitForSecondsInstruction(1f);

        // MainPanel/II_Character/Options / Card / Deck
        AddHoleInstruction("MainPanel/II_Character/Options", 2, true, "這邊總共有四個分類。\n珠寶的部分要等你稍加練習過後才有辦法使用，\n因此目前是鎖定的狀態。", MaskToolMain.TextPosition.Right);
        AddHoleInstruction("MainPanel/II_Character/Options/Card", 2, false, "這邊列出了所有你擁有的咒語卡。請點擊進入。", MaskToolMain.TextPosition.Right);
        AddWaitForSecondsInstruction(1f);
        // This path sits under C_Card, the page reached by the Card step just before.
        AddHoleInstruction("MainPanel/II_Character/C_Card/Options/Sell", 2, false, "若你想要販賣多餘的卡片，\n可以點擊這裡進入販賣模式。", MaskToolMain.TextPosition.UpLeft);
        AddWaitForSecondsInstruction(1f);

        // MainPanel/II_Character/Options/Deck
        AddHoleInstruction("MainPanel/II_Character/Options/Deck", 2, true, "這個頁面可以更換你的牌組，\n這個牌組會是你上戰場時，[ffef00]咒語庫[ffffff]的卡片來源。\n請平常一定要花時間好好想想該帶哪些卡片上戰場。", MaskToolMain.TextPosition.Right);
        // The same Deck path is highlighted twice with only the boolean argument changed. The
        // first holds the explanation and this one asks for the click.
        AddHoleInstruction("MainPanel/II_Character/Options/Deck", 2, false, "請點擊這裡進入更換牌組的頁面。", MaskToolMain.TextPosition.Right);
        AddWaitForSecondsInstruction(1f);
        //MainPanel/II_Character/D_Deck/Background
        AddHoleInstruction("MainPanel/II_Character/D_Deck/Background", 2, true, "頁面的右邊是你目前的牌組。\n你可以點擊卡片將它移出牌組外。", MaskToolMain.TextPosition.Left);
        AddHoleInstruction("MainPanel/II_Character/List", 2, true, "頁面的左邊與卡片頁面相同。\n你可以點擊卡片將它加入牌組中。", MaskToolMain.TextPosition.Right);

        // The closing line states the minimum of 10 cards, but nothing here checks the deck's
        // size.
        AddConversationInstruction("Soldier01", "就這樣而已，很簡單吧。\n不過要記得，[ff1010]上戰場之前，牌組中的牌至少要有10張！[ffffff]\n再來你就自己試試看，我要趕快上前線幫忙了，\n等你差不多了以後趕快再來協助大家作戰。");
        AddWaitingInstruction();
        base.Start();
    }

    protected override void OnCompleted()
    {   // 這個引導僅會跑一次
        DirectorRoot.CompleteDirector(PlayerData.Flags.PF_Director_Deck);
    }
}
