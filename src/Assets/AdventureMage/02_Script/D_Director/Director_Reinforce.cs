/*
 * Guides the player to register a character as reinforcement for friends: Social menu, then the
 * Reinforce option, then the character picker. The only custom step, ScrollDown, moves the options
 * list before the Reinforce button is highlighted, so the hole lands on a visible button.
 */
using UnityEngine;

public class Director_Reinforce : Director_Base
{
    protected override void Start()
    {
        // 先等一下CD
        AddWaitForSecondsInstruction(1f, true);

        // 「嘿，最近指揮官分配給我的任務好難，我常常搞不定啊。你能不能來作我的後援呢？」
        AddConversationInstruction("Soldier01", "嘿，最近指揮官分配給我的任務好難，我常常搞不定啊。你能不能來作我的後援呢？");
        
        // 等待到使用者點下螢幕
        AddWaitingInstruction();

        // 「可以嗎？那真是太好了，你這朋友真沒白交！我這就帶你去登記成為後援吧，這樣有任務時我就可以指定帶你啦，有你罩肯定沒有過不了的任務啦，哈哈哈！」
        AddConversationInstruction("Soldier01", "可以嗎？那真是太好了，你這朋友真沒白交！我這就帶你去登記成為後援吧，這樣有任務時我就可以指定帶你啦，有你罩肯定沒有過不了的任務啦，哈哈哈！");
        
        // 等待到使用者點下螢幕
        AddWaitingInstruction();

        // 提示点下社交
        AddHoleInstruction
        (
            "MainOptions/Option05"
            , 2
            , false
            , "請點擊這裡"
            , MaskToolMain.TextPosition.Left
        );

        // 等一下CD
        AddWaitForSecondsInstruction(0.6f, true);

        // 往下捲
        AddCustomInstruction(ScrollDown);

        // 等一下CD
        AddWaitForSecondsInstruction(0.6f, true);

        // 提示点下后援按钮
        AddHoleInstruction
        (
            "MainPanel/V_Social/Options/Scroll/Reinforce"
            , 2
            , false
            , "請點擊這裡"
            , MaskToolMain.TextPosition.Up
        );

        // 等一下CD
        AddWaitForSecondsInstruction(0.6f, true);

        // 提示点下选择要当后援的人按钮
        AddHoleInstruction
        (
            "MainPanel/V_Social/E_Reinforce/Frame"
            , 2
            , false
            , "點擊這裡以選擇支援朋友用的角色"
            , MaskToolMain.TextPosition.Up
        );

        // 等一下CD
        AddWaitForSecondsInstruction(0.6f, true);

        // 提示点下选择要当后援的角色
        AddHoleInstruction
        (
            "MainPanel/V_Social/AllySelector(Clone)/Background/Panel/Grid/CharacterNode(Clone)"
            , 2
            , false
            , "請點擊這裡"
            , MaskToolMain.TextPosition.Down
        );

        // 等一下CD
        AddWaitForSecondsInstruction(0.6f, true);

        // 哈姆斯：「太好啦！順便跟你提一下，跟朋友一起出征可是有額外經驗跟金幣獎勵的，別老是傻傻地都自己一個人來唷！」
        AddConversationInstruction("Soldier01", "太好啦！順便跟你提一下，跟朋友一起出征可是有額外經驗跟金幣獎勵的，別老是傻傻地都自己一個人來唷！");
        
        // 等待到使用者點下螢幕
        AddWaitingInstruction();

        // Called after all steps are queued.
        base.Start();
    }
    
    protected override void OnCompleted()
    {
        // Records this tutorial's completion flag.
        DirectorRoot.CompleteDirector(PlayerData.Flags.PF_Director_Reinforce, true);
    }

    /// <summary>
    /// Finds the scroll panel relative to this object's grandparent rather than through m_uiRoot.
    /// onFinish is called whether or not the panel is found, so the sequence does not stall here.
    /// </summary>
    void ScrollDown(VoidDelegate onFinish)
    {
        // 把scroll往下推
        var scroll = transform.parent.parent.Find("MainPanel/V_Social/Options/Scroll/");
        if (scroll != null)
        {
            var spanel = scroll.GetComponent<UIPanel>();
            // Sets both the clip offset and the panel position, because NGUI scroll views move
            // content by shifting the two together. Changing only one would misplace either the
            // content or its visible window.
            spanel.clipOffset = new Vector2(0, -130);
            spanel.transform.localPosition = new Vector3(0, 161, 0);
        }
        onFinish();
    }
}
