/*
 * Runs a jewelry tutorial. Start queues a fixed sequence of conversations, tap waits, timed waits,
 * highlighted UI holes and custom steps, then hands that sequence to the base class. SelectCardBag
 * picks element-specific item lists, saves the player's collection into m_original and replaces
 * the collection with the drawn items. CombineJewelry and UpgradeJewelry arm a scripted combine
 * and park the continuation in m_nextStep. SendUpgradeItems adds the evolution materials.
 * AfterUpgrade puts the saved collection back and adds one gained item. Because of this shared
 * state, SelectCardBag has to run before the later custom steps, or their lists and snapshot are
 * unset.
 */
using UnityEngine;
using System.Collections.Generic;

public class Director_DrawJewelry : Director_Base
{
    /// <summary>
    /// IDs of the five items from the free bag. SelectCardBag sets them from the character's
    /// strongest element. They are passed to the drawer and become the player's whole collection
    /// for the rest of the tutorial.
    /// </summary>
    List<int> m_drawn;
    /// <summary>
    /// Evolution materials for the chosen element. SendUpgradeItems appends them to the tutorial
    /// collection.
    /// </summary>
    List<int> m_upgrading;
    /// <summary>
    /// The one item added on top of the restored collection in AfterUpgrade. It is what the player
    /// keeps from the tutorial.
    /// </summary>
    int m_gain;
    /// <summary>
    /// Continuation saved by CombineJewelry and UpgradeJewelry and called from their combine
    /// callbacks. The sequence therefore waits here until the player actually presses the combine
    /// button.
    /// </summary>
    VoidDelegate m_nextStep;
    /// <summary>
    /// Copy of the player's real collection, taken in SelectCardBag before the collection is
    /// replaced, and copied back in AfterUpgrade.
    /// </summary>
    JewelryData m_original = new JewelryData();

    /// <summary>
    /// The grid-index holes after SelectCardBag target children 0 to 4 of the jewelry browser. They
    /// rely on the browser showing the collection that SelectCardBag installed, so SelectCardBag
    /// must stay ahead of them.
    /// </summary>
    protected override void Start()
    {
        // 先等一下CD
        AddWaitForSecondsInstruction(1f, true);

        // 巫師：「你知道有個讓你快速強化裝備的方法嗎？」
        AddConversationInstruction("Wizard", "你知道有個讓你快速強化裝備的方法嗎？");

        // 等待
        AddWaitingInstruction();

        // 提示點下珠寶師按鈕
        AddHoleInstruction
        (
            "MainOptions/Option04"
            , 2
            , false
            , "請點擊這裡"
            , MaskToolMain.TextPosition.Left
        );

        // 等CD動畫
        AddWaitForSecondsInstruction(1f, true);

        // 提示點下珠寶
        AddHoleInstruction
        (
            "MainPanel/IV_DrawCard/CardDrawer(Clone)/Tab/Jewelry"
            , 2
            , false
            , "請點擊這裡"
            , MaskToolMain.TextPosition.Down
        );

        // 等CD動畫
        AddWaitForSecondsInstruction(0.6f, true);

        // 巫師：「我旅行在外的時候撿了好多珠寶，不過我不太識貨，所以就便宜賣你啦。每包裡面都有五個珠寶，我也不知道是好是壞。」
        AddConversationInstruction("Wizard", "我旅行在外的時候撿了好多珠寶，不過我不太識貨，所以就便宜賣你啦。每包裡面都有五個珠寶，我也不知道是好是壞。");

        // 等待
        AddWaitingInstruction();

        // 「不過，就當作交個朋友，先免費送你一包吧！」
        AddConversationInstruction("Wizard", "不過，就當作交個朋友，先免費送你一包吧！");

        // 等待
        AddWaitingInstruction();

        // 看一眼他的魔法能量，重置抽卡內容
        AddCustomInstruction(SelectCardBag);

        // 巫師：「哎呀，看起來不錯呢！之前有人教過我，可以利用寶石的魔法能量將你的戒指進行強化，我在這也教你一下吧。」
        AddConversationInstruction("Wizard", "哎呀，看起來不錯呢！之前有人教過我，可以利用寶石的魔法能量將你的戒指進行強化，我在這也教你一下吧。");

        // 等待
        AddWaitingInstruction();

        // 按下菜單上的角色按鈕
        AddHoleInstruction
        (
            "MainOptions/Option02"
            , 2
            , false
            , "請點擊這裡"
            , MaskToolMain.TextPosition.Left
        );

        // 等CD動畫
        AddWaitForSecondsInstruction(0.8f, true);

        // 按下飾品選項
        AddHoleInstruction
        (
            "MainPanel/II_Character/Options/Jewelry"
            , 2
            , false
            , "請點擊這裡"
            , MaskToolMain.TextPosition.Right
        );

        // 等CD動畫
        AddWaitForSecondsInstruction(0.8f, true);

        // 按下合成子頁
        AddHoleInstruction
        (
            "MainPanel/II_Character/B_Jewelry/FixPart/Options/Combine"
            , 2
            , false
            , "要將裝備合成至高等級，\n請進入合成頁面。"
            , MaskToolMain.TextPosition.UpLeft
        );

        // 等CD動畫
        AddWaitForSecondsInstruction(1f, true);

        // 提示第1個格子是裝備
        AddHoleInstruction
        (
            "MainPanel/II_Character/B_Jewelry/Browser/Scroll/Grid"
            , 0
            , 2
            , false
            , "這是你剛剛抽到的戒指，請點擊他來進行強化合成。"
            , MaskToolMain.TextPosition.UpRight
        );

        // 等CD動畫
        AddWaitForSecondsInstruction(0.6f, true);

        // 提示第2個格子是寶石
        AddHoleInstruction
        (
            "MainPanel/II_Character/B_Jewelry/Browser/Scroll/Grid"
            , 1
            , 2
            , false
            , "點擊放入寶石來做為材料。\n其他飾品也可以當作材料，但是用寶石來強化顯然是最好的選擇喔！"
            , MaskToolMain.TextPosition.UpRight
        );

        // 等CD動畫
        AddWaitForSecondsInstruction(0.6f, true);

        // 提示放入寶石1
        AddHoleInstruction
        (
            "MainPanel/II_Character/B_Jewelry/Browser/Scroll/Grid"
            , 2
            , 2
            , false
            , "請點擊這裡"
            , MaskToolMain.TextPosition.UpRight
        );

        // 等CD動畫
        AddWaitForSecondsInstruction(0.6f, true);

        // 提示放入寶石2
        AddHoleInstruction
        (
            "MainPanel/II_Character/B_Jewelry/Browser/Scroll/Grid"
            , 3
            , 2
            , false
            , "請點擊這裡"
            , MaskToolMain.TextPosition.UpRight
        );

        // 等CD動畫
        AddWaitForSecondsInstruction(0.6f, true);

        // 提示放入寶石3
        AddHoleInstruction
        (
            "MainPanel/II_Character/B_Jewelry/Browser/Scroll/Grid"
            , 4
            , 2
            , false
            , "請點擊這裡"
            , MaskToolMain.TextPosition.UpRight
        );

        // 等CD動畫
        AddWaitForSecondsInstruction(0.6f, true);

        // 提示提升數值
        AddHoleInstruction
        (
            "MainPanel/II_Character/B_Jewelry/Combine/Prob"
            , string.Empty
            , "/Number"
            , 2
            , true
            , "這邊會提示你大約會提升的等級。\n不過，實際提升多少級還是要看你的運氣囉。"
            , MaskToolMain.TextPosition.UpRight
        );

        // 等CD動畫
        AddWaitForSecondsInstruction(0.6f, true);

        // 做一次合成
        AddCustomInstruction(CombineJewelry);

        // 巫師：「大功告成啦！運氣不錯嘛，一口氣提升到滿等了呀！」
        AddConversationInstruction("Wizard", "大功告成啦！運氣不錯嘛，一口氣提升到滿等了呀！。");

        // 等待
        AddWaitingInstruction();

        // 巫師：「既然都滿等了，順便試試看進化吧，我就好人做到底，直接連進化道具一起送你一套吧！」
        AddConversationInstruction("Wizard", "既然都滿等了，順便試試看進化吧，我就好人做到底，直接連進化道具一起送你一套吧！");

        // 等待
        AddWaitingInstruction();

        // 提供進化用的強化材料
        AddCustomInstruction(SendUpgradeItems);

        // 等CD動畫
        AddWaitForSecondsInstruction(0.6f, true);

        // 提示放入寶石1
        AddHoleInstruction
        (
            "MainPanel/II_Character/B_Jewelry/Browser/Scroll/Grid"
            , 1
            , 2
            , false
            , "點擊放入進化材料。"
            , MaskToolMain.TextPosition.UpRight
        );

        // 等CD動畫
        AddWaitForSecondsInstruction(0.6f, true);

        // 提示放入寶石2
        AddHoleInstruction
        (
            "MainPanel/II_Character/B_Jewelry/Browser/Scroll/Grid"
            , 2
            , 2
            , false
            , "點擊放入進化材料。"
            , MaskToolMain.TextPosition.UpRight
        );

        // 等CD動畫
        AddWaitForSecondsInstruction(0.6f, true);

        // 提示放入寶石3
        AddHoleInstruction
        (
            "MainPanel/II_Character/B_Jewelry/Browser/Scroll/Grid"
            , 3
            , 2
            , false
            , "點擊放入進化材料。"
            , MaskToolMain.TextPosition.UpRight
        );

        // 等CD動畫
        AddWaitForSecondsInstruction(0.6f, true);

        // 提示放入寶石4
        AddHoleInstruction
        (
            "MainPanel/II_Character/B_Jewelry/Browser/Scroll/Grid"
            , 4
            , 2
            , false
            , "點擊放入進化材料。"
            , MaskToolMain.TextPosition.UpRight
        );

        // 等CD動畫
        AddWaitForSecondsInstruction(0.6f, true);

        // 進行進化
        AddCustomInstruction(UpgradeJewelry);

        // 巫師：「恭喜你啊，獲得了一顆兩星的戒指了！」
        AddConversationInstruction("Wizard", "恭喜你啊，獲得了一顆兩星的戒指了！");

        // 等待
        AddWaitingInstruction();

        // 按下菜單上的雜項目按鈕
        AddHoleInstruction
        (
            "MainOptions/Option04"
            , 2
            , false
            , "請點擊這裡"
            , MaskToolMain.TextPosition.Left
        );

        // 等CD動畫
        AddWaitForSecondsInstruction(0.8f, true);

        // 巫師：「除了學習更多咒語之外，穿著強大的裝備更是影響法師們戰鬥能力最重要的一環。」
        AddConversationInstruction("Wizard", "除了學習更多咒語之外，穿著強大的裝備更是影響法師們戰鬥能力最重要的一環。");

        // 等待
        AddWaitingInstruction();

        // 巫師：「許多特別的活動關卡都會掉落寶石喔。\n當然，最直接的方法就是直接跟我買啦。\n如果還有需要更多寶石包，記得再來找我囉。」
        AddConversationInstruction("Wizard", "許多特別的活動關卡都會掉落寶石喔。\n當然，最直接的方法就是直接跟我買啦。\n如果還有需要更多寶石包，記得再來找我囉。");

        // 等待
        AddWaitingInstruction();

        // Called after every Add call, so the base Start runs with the whole sequence already
        // queued.
        base.Start();
    }

    protected override void OnCompleted()
    {
        // Records the tutorial's completion flag for the player when the sequence ends.
        DirectorRoot.CompleteDirector(PlayerData.Flags.PF_Director_DrawJewelry, true);
    }

    /// <summary>
    /// Looks under Draw for the first card bag whose jewelry bag type is BT_P5, then uses its
    /// Button child as the highlight target. If Draw is missing or no bag matches, nextStep is not
    /// called here and the sequence does not advance past this step.
    /// </summary>
    void SelectCardBag(VoidDelegate nextStep)
    {
        var drawer = m_uiRoot.Find("MainPanel/IV_DrawCard/CardDrawer(Clone)");
        var draws = drawer.Find("Draw");
        if (draws != null)
        {
            // 找出飾品包
            GameObject bag = null;
            foreach (Transform d in draws)
            {
                var sc = d.GetComponent<Sprite_CardBag>();
                if (sc != null && sc.m_jewelryBagField != null && sc.m_jewelryBagField.m_bagType == BagType.BT_P5)
                {
                    bag = sc.transform.Find("Button").gameObject;
                    break;
                }
            }
            if (bag != null)
            {
                var pd = MainGameRoot.s_playerData;

                // 找出魔法能力最強的屬性
                var c = pd.CurrentCharacter;
                // Reads the character's attributes so the element powers can be compared.
                var a0 = c.ConvertTalentToAttribute(null);
                // Starts from Nature and replaces the choice only on a strictly greater value, in
                // the order Fire, Earth, Water, Dark, so a tie keeps the earlier element. Example:
                // nature 5, fire 5, water 7 gives Water, while nature 5, fire 5 and lower others
                // stays Nature.
                var power = a0.m_naturePower;
                CardElement ce = CardElement.CE_Nature;
                if (a0.m_firePower > power)
                {
                    power = a0.m_firePower;
                    ce = CardElement.CE_Fire;
                }
                if (a0.m_earthPower > power)
                {
                    power = a0.m_earthPower;
                    ce = CardElement.CE_Earth;
                }
                if (a0.m_waterPower > power)
                {
                    power = a0.m_waterPower;
                    ce = CardElement.CE_Water;
                }
                if (a0.m_darkPower > power)
                {
                    power = a0.m_darkPower;
                    ce = CardElement.CE_Dark;
                }

                // ce only ever holds one of these five values, so exactly one case runs. Each case
                // sets five drawn IDs, four evolution materials and one gained item.
                switch (ce)
                {
                case CardElement.CE_Nature:
                    m_drawn = new List<int> { 65537, 1703937, 1048577, 1114113, 1179649 };
                    m_upgrading = new List<int> { 1048577, 1048577, 1114113, 2031617 };
                    m_gain = 131073;
                    break;
                case CardElement.CE_Fire:
                    m_drawn = new List<int> { 262145, 1310721, 1245185, 1376257, 1900545 };
                    m_upgrading = new List<int> { 1245185, 1245185, 1310721, 2031617 };
                    m_gain = 327681;
                    break;
                case CardElement.CE_Earth:
                    m_drawn = new List<int> { 458753, 1572865, 1114113, 1441793, 1507329 };
                    m_upgrading = new List<int> { 1441793, 1441793, 1507329, 2031617 };
                    m_gain = 524289;
                    break;
                case CardElement.CE_Water:
                    m_drawn = new List<int> { 655361, 1638401, 1703937, 1769473, 1310721 };
                    m_upgrading = new List<int> { 1638401, 1638401, 1703937, 2031617 };
                    m_gain = 720897;
                    break;
                case CardElement.CE_Dark:
                    m_drawn = new List<int> { 851969, 1900545, 1966081, 1835009, 1507329 };
                    m_upgrading = new List<int> { 1835009, 1835009, 1900545, 2031617 };
                    m_gain = 917505;
                    break;
                }

                // 記住原本的
                m_original.CloneFrom(pd.JewelryCollection);

                // 设置抽到饰品
                var jd = new JewelryData();
                // A fresh JewelryData holding only the drawn IDs is copied over the player's
                // collection, so the following panels list just these items.
                jd.AddJewelryList(m_drawn);
                pd.JewelryCollection.CloneFrom(jd);

                // 提示點下免費抽
                drawer.GetComponent<Sprite_Drawer>().EnableFreeJewelry(m_drawn, nextStep);

                // 提示點下免費抽
                ProcessMaskToolByGamgeObjects
                (
                    bag
                    , false
                    , 2
                    , 2
                    , "點擊這裡開啟免費的珠寶包。"
                    , MaskToolMain.TextPosition.Up
                    , ClearMaskTool
                );
            }
        }
    }

    /// <summary>
    /// Arms a scripted combine that reports back through AfterCombine, saves nextStep and
    /// highlights the Combine button. If the panel or button is missing, nothing is armed and
    /// nextStep is never called.
    /// </summary>
    void CombineJewelry(VoidDelegate nextStep)
    {
        var jew = m_uiRoot.Find("MainPanel/II_Character/B_Jewelry");
        var btn = jew != null ? jew.Find("Combine/Combine") : null;
        if (jew != null && btn != null)
        {
            var soc = jew.GetComponent<Sprite_JewelryOpt>();
            soc.EnableCheatCombine(AfterCombine);

            m_nextStep = nextStep;

            ProcessMaskToolByGamgeObjects
            (
                btn.gameObject
                , false
                , 2
                , 2
                , "按下合成按鈕吧！"
                , MaskToolMain.TextPosition.Up
                , ClearMaskTool
            );
        }
    }

    /// <summary>
    /// Resumes the sequence once the scripted combine finishes.
    /// </summary>
    void AfterCombine()
    {
        m_nextStep();
    }

    /// <summary>
    /// Appends the evolution materials to the tutorial collection and has the panel rebuild its
    /// item list, so the holes that follow find the new materials in the grid. Only continues if
    /// both the panel and its combine button are found.
    /// </summary>
    void SendUpgradeItems(VoidDelegate nextStep)
    {
        var jew = m_uiRoot.Find("MainPanel/II_Character/B_Jewelry");
        var btn = jew != null ? jew.Find("Combine/Combine") : null;
        if (jew != null && btn != null)
        {
            // 进化材料
            MainGameRoot.s_playerData.JewelryCollection.AddJewelryList(m_upgrading);
            var soc = jew.GetComponent<Sprite_JewelryOpt>();
            soc.InvalidateItems();

            // Calls nextStep right away, because this step needs no player input.
            nextStep();
        }
    }

    /// <summary>
    /// Same pattern as CombineJewelry, but the callback is AfterUpgrade, which also puts the
    /// player's collection back.
    /// </summary>
    void UpgradeJewelry(VoidDelegate nextStep)
    {
        var jew = m_uiRoot.Find("MainPanel/II_Character/B_Jewelry");
        var btn = jew != null ? jew.Find("Combine/Combine") : null;
        if (jew != null && btn != null)
        {
            var soc = jew.GetComponent<Sprite_JewelryOpt>();
            soc.EnableCheatCombine(AfterUpgrade);

            m_nextStep = nextStep;

            ProcessMaskToolByGamgeObjects
            (
                btn.gameObject
                , false
                , 2
                , 2
                , "按下進化按鈕吧！"
                , MaskToolMain.TextPosition.Up
                , ClearMaskTool
            );
        }
    }

    /// <summary>
    /// Copies the saved collection back, dropping every tutorial item, and then adds m_gain. The
    /// player ends with the original collection plus that one item, and only then does the sequence
    /// resume.
    /// </summary>
    void AfterUpgrade()
    {
        var pd = MainGameRoot.s_playerData;
        pd.JewelryCollection.CloneFrom(m_original);
        pd.JewelryCollection.AddJewelry(m_gain);

        m_nextStep();
    }
}
