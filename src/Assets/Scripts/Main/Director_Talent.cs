/*
 * Runs a character talent screen and a first-run guidance scheduler. Sprite_TalentPanel builds a
 * 9-row by 3-column grid of Sprite_TalentNode buttons, and every node holds the same TalentData
 * working copy. A click spends a point into that copy, then the other nodes' Refresh recomputes
 * which cells are unlocked. OnConfirm sends the copy to the server and, only if the server accepts
 * it, copies it into the character. Sprite_TalentDetail expands or collapses a detail frame with
 * tweens. DirectorRoot checks each guidance step's flag and player conditions on Awake and spawns
 * a guidance component only while a shared static counter is zero, so the first step that
 * qualifies blocks the others until CompleteDirector releases it.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Two-state expander: m_switch is true while the detail view is expanded, and every state change
/// goes through ToggleDetail.
/// </summary>
public class Sprite_TalentDetail : MonoBehaviour 
{
    public GameObject m_contain;
    public UIWidget m_frame;
    public GameObject m_fixPart;

    bool m_switch = false;


    /// <summary>
    /// If the view was left expanded, it is collapsed here so that it reopens in the collapsed
    /// state.
    /// </summary>
    void OnEnable()
    {
        if (m_switch)
        {
            ToggleDetail(false);
            m_switch = false;
        }
    }

    /// <summary>
    /// Collapses on disable as well, so a view closed while expanded does not keep the wide frame
    /// or the flipped sprites.
    /// </summary>
    void OnDisable()
    {
        if (m_switch)
        {
            ToggleDetail(false);
            m_switch = false;
        }
    }

    /// <summary>
    /// Each click flips the state, runs the matching tweens and plays the matching on or off sound.
    /// </summary>
    void OnClick()
    {
        if (m_switch == false)
        {
            ToggleDetail(true);
            m_switch = true;
            SoundPlayer.Play("00_System/On");
        }
        else
        {
            ToggleDetail(false);
            m_switch = false;
            SoundPlayer.Play("00_System/Off");
        }
    }

    /// <summary>
    /// Expanding activates the content, plays its tweens forward, resizes the frame to 1060x670
    /// over 0.3s, plays the fixed part in reverse and mirrors the button and its Glow child
    /// horizontally. Collapsing does the reverse and resizes the frame to 650x670.
    /// </summary>
    void ToggleDetail(bool forward)
    {
        if (forward)
        {
            // The content must be active before its tweens play, because the collapse path leaves
            // it inactive.
            m_contain.SetActive(true);
            UITools.PlayAllTweener(m_contain, true);

            // A WidgetSizeTweener component is added to the frame's object and started toward the
            // target size.
            WidgetSizeTweener sizeTweener = m_frame.gameObject.AddComponent<WidgetSizeTweener>();
            sizeTweener.Begin(m_frame, 0.3f, 1060, 670);

            UITools.PlayAllTweener(m_fixPart, false);
            GetComponent<UISprite>().flip = UIBasicSprite.Flip.Horizontally;
            transform.Find("Glow").GetComponent<UISprite>().flip = UIBasicSprite.Flip.Horizontally;
        }
        else
        {
            // The content is not deactivated here. OnFinish hides it after the reverse tween ends,
            // so it stays visible while it animates out.
            UITools.PlayAllTweener(m_contain, false, this, "OnFinish", true);

            WidgetSizeTweener sizeTweener = m_frame.gameObject.AddComponent<WidgetSizeTweener>();
            sizeTweener.Begin(m_frame, 0.3f, 650, 670);

            UITools.PlayAllTweener(m_fixPart, true);
            GetComponent<UISprite>().flip = UIBasicSprite.Flip.Nothing;
            transform.Find("Glow").GetComponent<UISprite>().flip = UIBasicSprite.Flip.Nothing;
        }
    }

    /// <summary>
    /// Hides the tweened object only when the finished tween ran in reverse, which is the collapse
    /// path. A finished forward tween leaves the object active.
    /// </summary>
    void OnFinish(UITweener tw)
    {
        if (tw.direction == AnimationOrTween.Direction.Reverse)
        {
            tw.gameObject.SetActive(false);
        }
    }
}

/// <summary>
/// One cell of the talent grid. Its row and column select a TalentTreeNode and the level slot
/// row*3+column in the shared TalentData.
/// </summary>
public class Sprite_TalentNode : MonoBehaviour 
{
    /// <summary>
    /// Refresh compares this with the current character's ID and calls UpdateSprite when they
    /// differ. It starts at -1.
    /// </summary>
    short m_id = -1;
    short m_row;
    short m_column;
    TalentTree m_tree;
    TalentTreeNode m_treeNode;
    /// <summary>
    /// The panel's working copy, shared by every node. AddPoint writes into it directly.
    /// </summary>
    TalentData m_tempTalentData;

    /// <summary>
    /// Availability from the previous Refresh. It gates AddPoint and is used to detect a change
    /// from locked to available.
    /// </summary>
    bool m_available = false;
    /// <summary>
    /// The tooltip shown by a long press. It is non-null while the tooltip is up.
    /// </summary>
    GameObject m_tooltipObject;

    /// <summary>
    /// Without a LongPressListener on this object, no tooltip handlers are attached.
    /// </summary>
    void Start()
    {
        LongPressListener listener = GetComponent<LongPressListener>();
        
        if (listener != null)
        {
            listener.m_onLongPress += OnLongPressed;
            listener.m_onPress += OnReleased;
        }
    }

    /// <summary>
    /// Shows a tooltip at a fixed offset of (50,100,0). m_treeNode must already have been set by
    /// Refresh through UpdateSprite.
    /// </summary>
    void OnLongPressed(GameObject go)
    {
        m_tooltipObject = Tooltips.Show(null, new Vector3(50, 100, 0), GetTooltips(m_treeNode.m_attribute)).gameObject;
    }

    /// <summary>
    /// A press state of false means the finger was released, which removes any open tooltip.
    /// </summary>
    void OnReleased(GameObject go, bool state)
    {
        if (state == false && m_tooltipObject != null)
        {
            Destroy(m_tooltipObject);
            m_tooltipObject = null;
        }
    }

    /// <summary>
    /// Refresh runs right away so the icon, level label and lock state match the shared data. The
    /// unlock flag it returns is discarded, so building the grid plays no unlock sound.
    /// </summary>
    public void SetNodeInfo(short row, short column, TalentData talentData)
    {
        m_row = row;
        m_column = column;
        m_tempTalentData = talentData;

        Refresh();
    }

    /// <summary>
    /// Switches on the node's attribute and returns descriptive text with bracketed tags such as
    /// [strength]. Attributes not listed return an empty string.
    /// </summary>
    string GetTooltips(TalentTreeAttribute attribute)
    {
        switch(m_treeNode.m_attribute)
        {
            case TalentTreeAttribute.Empty:     return "這個欄位是空的";
            case TalentTreeAttribute.Capacity:  return "每一點[strength]可增加你牌組上限2張。";
            case TalentTreeAttribute.Vitality:  return "每一點[life]可增加你的生命上限50點。";
            case TalentTreeAttribute.Dexterity: return "每一點[dexterity]可增加你每回合的行動回復力10點。";
            
            // Each element entry says a point adds 4 of that element's power and lists the card
            // cost by rarity: 4, 3, 2 and 1.
            case TalentTreeAttribute.Nature:    return "每一點[nature]可增加你的自然之力4點。\n" + 
                                                       "牌組中的卡片依據稀有度，\n" + 
                                                       "消耗對應元素的元素之力:\n" +
                                                       "    傳奇[legendary] 4\n" +
                                                       "    奇蹟[miracle] 3\n" +
                                                       "    稀有[rare] 2\n" +
                                                       "    普通[common] 1";
    
            case TalentTreeAttribute.Fire:      return "每一點[fire]可增加你的火焰之力4點。\n" +
                                                       "牌組中的卡片依據稀有度，\n" + 
                                                       "消耗對應元素的元素之力:\n" +
                                                       "    傳奇[legendary] 4\n" +
                                                       "    奇蹟[miracle] 3\n" +
                                                       "    稀有[rare] 2\n" +
                                                       "    普通[common] 1";
    
            case TalentTreeAttribute.Earth:     return "每一點[earth]可增加你的大地之力4點。\n" +
                                                       "牌組中的卡片依據稀有度，\n" + 
                                                       "消耗對應元素的元素之力:\n" +
                                                       "    傳奇[legendary] 4\n" +
                                                       "    奇蹟[miracle] 3\n" +
                                                       "    稀有[rare] 2\n" +
                                                       "    普通[common] 1";
    
            case TalentTreeAttribute.Water:     return "每一點[water]可增加你的霜水之力4點。\n" +
                                                       "牌組中的卡片依據稀有度，\n" + 
                                                       "消耗對應元素的元素之力:\n" +
                                                       "    傳奇[legendary] 4\n" +
                                                       "    奇蹟[miracle] 3\n" +
                                                       "    稀有[rare] 2\n" +
                                                       "    普通[common] 1";
    
            case TalentTreeAttribute.Dark:      return "每一點[dark]可增加你的暗影之力4點。\n" +
                                                "牌組中的卡片依據稀有度，\n" + 
                                                "消耗對應元素的元素之力:\n" +
                                                "    傳奇[legendary] 4\n" +
                                                "    奇蹟[miracle] 3\n" +
                                                "    稀有[rare] 2\n" +
                                                "    普通[common] 1";

            case TalentTreeAttribute.Ring:       return "開啟[ring]天賦可解鎖你額外一個裝備戒指的欄位。";
            case TalentTreeAttribute.Bracer:     return "開啟[bracer]天賦可解鎖你額外一個裝備手腕的欄位。";
            case TalentTreeAttribute.Necklace:   return "開啟[necklace]天賦可解鎖你額外一個裝備項鍊的欄位。";


            
            default: return string.Empty;
        }
    }

    /// <summary>
    /// Looks up the tree for the character ID and picks the node at this row and column. An Empty
    /// node hides the whole cell and returns before the Arrow is touched. An attribute with no case
    /// returns without changing visibility.
    /// </summary>
    void UpdateSprite(CharacterData charData)
    {
        m_tree = DB_Character.CharacterMap[charData.ID].m_talentTree;
        m_treeNode = m_tree.m_row[m_row].m_node[m_column];

        UISprite iconSp = transform.Find("Icon").GetComponent<UISprite>();

        switch (m_treeNode.m_attribute)
        {
            case TalentTreeAttribute.Empty:     gameObject.SetActive(false); return;
            case TalentTreeAttribute.Capacity:  iconSp.spriteName = "IconStrength"; break;
            case TalentTreeAttribute.Vitality:  iconSp.spriteName = "IconLife"; break;
            case TalentTreeAttribute.Dexterity: iconSp.spriteName = "IconDexterity"; break;
            case TalentTreeAttribute.Nature:    iconSp.spriteName = "IconNature"; break;
            case TalentTreeAttribute.Fire:      iconSp.spriteName = "IconFire"; break;
            case TalentTreeAttribute.Earth:     iconSp.spriteName = "IconEarth"; break;
            case TalentTreeAttribute.Water:     iconSp.spriteName = "IconWater"; break;
            case TalentTreeAttribute.Dark:      iconSp.spriteName = "IconDark"; break;
            case TalentTreeAttribute.Ring:      iconSp.spriteName = "IconRing"; break;
            case TalentTreeAttribute.Bracer:    iconSp.spriteName = "IconBracer"; break;
            case TalentTreeAttribute.Necklace:  iconSp.spriteName = "IconNecklace"; break;
            default: return;
        }

        // The cell is re-shown here in case it was hidden for an Empty node. The Arrow marks nodes
        // that depend on the node above them.
        gameObject.SetActive(true);
        transform.Find("Arrow").gameObject.SetActive(m_treeNode.m_needPrevious);
    }

    /// <summary>
    /// Decides whether the cell can take points, updates its visuals, and returns true only when it
    /// turns from locked to available. The panel uses that result to play the unlock sound. Row 0
    /// is available without conditions.
    /// </summary>
    public bool Refresh()
    {
        CharacterData charData = MainGameRoot.s_playerData.CurrentCharacter;

        if (m_id != charData.ID)
        {
            UpdateSprite(charData);
        }

        // 判斷是否可以加
        bool available = true;
        bool trigger = false;
        
        // 是否符合總點數條件
        if (m_row > 0)
        {
            // Sums levels across every row above this one, which are indices 0 to row*3-1.
            // Example: for row 2, indices 0 to 5 must total at least 20.
            short totalPoints = 0;
            for (short i = 0; i < m_row * 3; i++)
            {
                totalPoints += m_tempTalentData.GetLevel(i);
            }
            if (totalPoints < m_row * 10)
            {
                available = false;
            }

            // 是否已點滿前一項天賦
            if (m_treeNode.m_needPrevious)
            {
                TalentTreeNode prevNode = m_tree.m_row[m_row - 1].m_node[m_column];
                // The index of the same column one row up is (row-1)*3+column. Example: row 3,
                // column 1 checks index 7, and that node must be at its maximum level.
                if (m_tempTalentData.GetLevel((short)((m_row - 1) * 3 + m_column)) < prevNode.m_maxLevel)
                {
                    available = false;
                }
            }
        }

        // m_available starts false, so the first Refresh of an available cell also reports a
        // transition.
        if (m_available == false && available == true)
        {
            trigger = true;
        }
        
        m_available = available;


        // Locked cells use the Off sprite, a 0.2 grey tint on the icon and label, and a different
        // arrow frame.
        GetComponent<UISprite>().spriteName = available ? "TalentNodeOn" : "TalentNodeOff";
        transform.Find("Icon").GetComponent<UISprite>().color = available ? Color.white : new Color(0.2f, 0.2f, 0.2f);

        UILabel label = transform.Find("Label").GetComponent<UILabel>();
        // Shows current level over maximum, for example "2/5".
        label.text = m_tempTalentData.GetLevel((short)(m_row * 3 + m_column)).ToString() + "/" + m_treeNode.m_maxLevel.ToString();
        label.color = available ? Color.white : new Color(0.2f, 0.2f, 0.2f);
        transform.Find("Arrow").GetComponent<UISprite>().spriteName = available ? "TalentFrame02" : "TalentFrame03";

        return trigger;
    }

    /// <summary>
    /// Adds a level only if the cell was available at its last Refresh and is below its maximum,
    /// then updates only its own label. It does not check remaining points, which the panel does
    /// before calling it.
    /// </summary>
    public bool AddPoint()
    {
        short nodeIndex = (short)(m_row * 3 + m_column);

        if (m_available)
        {
            short currentLevel = m_tempTalentData.GetLevel(nodeIndex);
            if (currentLevel < m_treeNode.m_maxLevel)
            {
                m_tempTalentData.AddLevel(nodeIndex);
                currentLevel++;
                transform.Find("Label").GetComponent<UILabel>().text = currentLevel.ToString() + "/" + m_treeNode.m_maxLevel.ToString();
                return true;
            }
        }

        return false;
    }
}

/// <summary>
/// Talent editing screen. Edits go to a working copy until they are confirmed or cancelled.
/// </summary>
public class Sprite_TalentPanel : MonoBehaviour 
{
    CharacterData m_characterData;
    /// <summary>
    /// Capacity 27 matches the 9x3 grid built in Start.
    /// </summary>
    List<Sprite_TalentNode> m_telentNodes = new List<Sprite_TalentNode>(27);
    /// <summary>
    /// Shared by reference with every node. RefreshData refills this same object with CloneFrom
    /// instead of replacing it, so the nodes' references stay valid.
    /// </summary>
    TalentData m_tempTalentData = new TalentData();
    /// <summary>
    /// Unspent points in the working copy. RefreshIcon compares it with the character's stored
    /// RemainPoints.
    /// </summary>
    int m_tempRemainPoints;

    /// <summary>
    /// Set while the panel is disabled and unsubscribed, so that OnEnable catches up on changes it
    /// missed.
    /// </summary>
    bool m_dirty = false;

	/// <summary>
	/// Data is cloned before the nodes are built, so each SetNodeInfo reads the character's current
	/// levels.
	/// </summary>
	void Start()
	{
        GameObject prefab = Resources.Load("Prefabs/Main/Character/Talent/TalentNode", typeof(GameObject)) as GameObject;
        Transform _transform = transform.Find("Panel");

        m_characterData = MainGameRoot.s_playerData.CurrentCharacter;
        RefreshData();
        RefreshDetail();
        RefreshInitialNode();
        
        // 生27個天賦按鈕
        for (short j = 0; j < 9; ++j)
        {
            for (short i = 0; i < 3; ++i)
            {
                GameObject go = GameObject.Instantiate(prefab) as GameObject;
                go.transform.SetParent(_transform, false);
                // Columns sit at x = -185, 0 and 185. Rows start at y = 78 and step down by 150,
                // so row 8 is at y = -1122.
                go.transform.localPosition = new Vector3(185 * (i - 1), 78 - 150 * j, 0);
                go.SetActive(true);
                
                Sprite_TalentNode sp = go.GetComponent<Sprite_TalentNode>();
                
                // Clicks are routed to the panel rather than to the node, so remaining points can
                // be checked before AddPoint.
                go.GetComponent<LongPressListener>().m_onClick = OnNodeClicked;
                sp.SetNodeInfo(j, i, m_tempTalentData);
                m_telentNodes.Add(sp);
            }
        }
	}

    /// <summary>
    /// Unity calls OnEnable before Start on first activation, when m_characterData is still unset.
    /// m_dirty is false then, so this block is skipped. On later enables it reloads the
    /// initial-stats text if the character changed, and refreshes everything.
    /// </summary>
    void OnEnable()
    {
        if (m_dirty)
        {
            if (m_characterData != MainGameRoot.s_playerData.CurrentCharacter)
            {
                m_characterData = MainGameRoot.s_playerData.CurrentCharacter;
                RefreshInitialNode();
            }

            OnAttributeChanged();
            m_dirty = false;
        }
        
        // The handler is attached to whichever character is current at enable time.
        MainGameRoot.s_playerData.CurrentCharacter.m_evt_AttributeChanged += OnAttributeChanged;
    }

    void OnDisable()
    {
        m_dirty = true;
        MainGameRoot.s_playerData.CurrentCharacter.m_evt_AttributeChanged -= OnAttributeChanged;
    }

    /// <summary>
    /// The short-circuit means AddPoint is not called when no points remain. The clicked node is
    /// skipped in the loop because AddPoint already updated its label. Results are ORed so any
    /// newly unlocked cell plays the sound once.
    /// </summary>
    void OnNodeClicked(GameObject go)
    {
        Sprite_TalentNode sp = go.GetComponent<Sprite_TalentNode>();

        // 成功增加
        if (m_tempRemainPoints > 0 && sp.AddPoint())
        {
            bool trigger = false;
            foreach (var item in m_telentNodes)
            {
                if (item != sp)
                {
                    trigger |= item.Refresh();
                }
            }

            -- m_tempRemainPoints;
            RefreshDetail();
            RefreshIcon();

            if (trigger)
            {
                SoundPlayer.Play("03_Character/TalentUnlock");
            }
        }
    }

    public void OnConfirm()
    {
        // The character's data is changed only if the server accepts the new talents. On failure
        // the working copy and the Confirm button stay as they are.
        if (ServerFactory.GetServer().SetTalent(MainGameRoot.s_playerGuid, m_tempTalentData))
        {
            m_characterData.Talent.CloneFrom(m_tempTalentData);
            m_characterData.RemainPoints = m_tempRemainPoints;
            RefreshIcon();
        }
    }

    /// <summary>
    /// Discards unconfirmed points by recloning from the character and refreshing every node.
    /// </summary>
    public void OnCancel()
    {
        RefreshData();
        RefreshDetail();
        RefreshNodes();
    }

    /// <summary>
    /// Builds the starting-stats line from the character's database entry. A stat is included only
    /// when its base value is positive. Physical stats go on the first line and elemental
    /// capacities on the second.
    /// </summary>
    public void RefreshInitialNode()
    {
        CharacterField charField = DB_Character.CharacterMap[m_characterData.ID];
        string text = string.Empty;

        if (charField.m_initAttribute.m_strength > 0)
            text += "[strength]" + charField.m_initAttribute.GetCarryLimit();
        
        if (charField.m_initAttribute.m_vitality > 0)
            text += "[life]" + charField.m_initAttribute.GetLife();
        
        if (charField.m_initAttribute.m_dexterity > 0)
            text += "[dexterity]" + charField.m_initAttribute.GetActionPerTurn();

        text += "\n";

        if (charField.m_initAttribute.m_naturePower > 0)
            text += "[nature]" + charField.m_initAttribute.GetNatureCapacity();

        if (charField.m_initAttribute.m_firePower > 0)
            text += "[fire]" + charField.m_initAttribute.GetFireCapacity();
        
        if (charField.m_initAttribute.m_earthPower > 0)
            text += "[earth]" + charField.m_initAttribute.GetEarthCapacity();
        
        if (charField.m_initAttribute.m_waterPower > 0)
            text += "[water]" + charField.m_initAttribute.GetWaterCapacity();
        
        if (charField.m_initAttribute.m_darkPower > 0)
            text += "[dark]" + charField.m_initAttribute.GetDarkCapacity();
        

        transform.Find("Panel/Init/Label").GetComponent<UILabel>().text = text;
    }

    /// <summary>
    /// Resets the working copy and remaining points to the character's stored values.
    /// </summary>
    public void RefreshData()
    {
        m_tempRemainPoints = m_characterData.RemainPoints;
        m_tempTalentData.CloneFrom(m_characterData.Talent);
        RefreshIcon();
    }

    public void RefreshIcon()
    {
        transform.Find("RemainPoint/Number").GetComponent<UILabel>().text = m_tempRemainPoints.ToString();
        // Confirm is shown only after at least one point has been spent in the working copy.
        bool enable = (m_tempRemainPoints < m_characterData.RemainPoints);
        transform.Find("Confirm").gameObject.SetActive(enable);
    }

    /// <summary>
    /// Attributes are computed from the working copy, so the preview includes unconfirmed points.
    /// The output has carry limit, life and actions, a blank line, then the five element
    /// capacities.
    /// </summary>
    public void RefreshDetail()
    {
        string text = string.Empty;
        CharacterAttribute attribute = MainGameRoot.s_playerData.CurrentCharacter.ConvertTalentToAttribute(m_tempTalentData);

        text += attribute.GetCarryLimit().ToString() + "\n"
             + attribute.GetLife() + "\n"
             + attribute.GetActionPerTurn() + "\n\n"
             + attribute.GetNatureCapacity() + "\n"
             + attribute.GetFireCapacity() + "\n"
             + attribute.GetEarthCapacity() + "\n"
             + attribute.GetWaterCapacity() + "\n"
             + attribute.GetDarkCapacity();

        transform.Find("Contain/RightLabel").GetComponent<UILabel>().text = text;
    }

    void RefreshNodes()
    {
        foreach(var item in m_telentNodes)
        {
            item.Refresh();
        }
    }

    /// <summary>
    /// Called when the character's attributes change. Any unconfirmed edits are discarded.
    /// </summary>
    void OnAttributeChanged()
    {
        // 刷新detail數據
        RefreshData();
        RefreshDetail();
        RefreshNodes();
    }
}

public class DirectorRoot : MonoBehaviour 
{
    /// <summary>
    /// A nonzero value blocks new guidance. Trigger and Register_Intro increment it,
    /// CompleteDirector with release decrements it, and OnDestroy resets it to zero. Being static,
    /// it is shared by every DirectorRoot.
    /// </summary>
    static int s_blocking = 0;

    PlayerData m_playerData;

    /// <summary>
    /// 解鎖引導成就，釋放被Idle的引導
    /// </summary>
    /// <param name="flag">標記</param>
    public static void CompleteDirector(PlayerData.Flags flag, bool release = true)
    {
        // Masks the input to the director bits. If none are set, the server is not called. The
        // local flag is set only when the server registers it, while the release still happens
        // either way.
        PlayerData.Flags validFlags = PlayerData.Flags.PF_Director_All & flag;

        // 沒有通過的新手引導, 才向server註冊通過
        if (validFlags != 0 
            && ServerFactory.GetServer().RegisterDirector(MainGameRoot.s_playerGuid, (int)validFlags))
        {
            MainGameRoot.s_playerData.SetFlag(validFlags);
        }

        if (release)
        {
            --s_blocking;
        }
    }

	void Awake()
	{
        // When every director flag is already set, the root destroys itself and registers nothing.
        if (MainGameRoot.s_playerData.GetDirectorFlag() == ((int)PlayerData.Flags.PF_Director_All))
        {
            Destroy(gameObject);
            return;
        }

		m_playerData = MainGameRoot.s_playerData;

        // Call order sets priority: the first Register that triggers blocks every later Trigger in
        // this pass.
        if (MainGameRoot.s_initializedDatabase)
        {
            Register_Intro();
            Register_Start();

            Register_Talent();
            Register_Wheel();

            Register_Dead1();
            Register_Dead2();
            
            Register_Deck();
            Register_Draw();
            
            Register_1v2();
            Register_Arena();
            Register_Advance();
            Register_Boss();
            
            Register_Collection();
            Register_Character();
            Register_Jewelry();
            Register_DrawJewelry();
            Register_Loot();
            Register_Chat();
            Register_Reinforce();
        }
	}

    void OnDestroy()
    {
        // Resetting here lets the next DirectorRoot trigger even if a guidance step never
        // released.
        s_blocking = 0;

        if (m_playerData != null)
        {
            m_playerData.m_evt_CurrencyChanged -= Register_Draw_OnCurrecnyChanged;
        }
    }

    /// <summary>
    /// Creates a child object carrying guidance component T, so it is destroyed along with the
    /// root.
    /// </summary>
    void Trigger<T>() where T : Component
    {
        if (s_blocking == 0)
        {
            ++s_blocking;

            GameObject go = new GameObject();
            go.AddComponent<T>();
            go.transform.SetParent(transform, false); 
        }
    }

    /// <summary>
    /// 序章
    /// </summary>
    void Register_Intro()
    {
        // Increments the counter itself and completes the flag without releasing it. After the
        // intro, no other step can trigger during this pass. Because the flag is set before the
        // battle is registered, the intro is not rerun even if registration fails.
        if (m_playerData.HasFlag(PlayerData.Flags.PF_Director_Intro) == false
            && s_blocking == 0)
        {
            ++s_blocking;

            CompleteDirector(PlayerData.Flags.PF_Director_Intro, false);

            // 未通關任何關卡，直接進入戰鬥
            if (m_playerData.StageCompleteMap.Count == 0)
            {
                // 第一關戰鬥DATA
                GameData gameData = new GameData();
                // Nothing happens when this stage key is absent from the level data.
                if (DB_Level.s_stageDataMap.ContainsKey(1473981682))
                {
                    StageData stageData = DB_Level.s_stageDataMap[1473981682];

                    gameData.m_stageID = stageData.m_id;
                    gameData.m_seed = 0;

                    // Slot descriptors and fixed data are paired by index. If their counts differ,
                    // the battle is not built.
                    if (stageData.m_slotDescriptors.Count == stageData.m_fixDataList.Count)
                    {
                        for (int i = 0; i < stageData.m_slotDescriptors.Count; i++)
                        {
                            SlotData slotData = new SlotData();
                            slotData.m_guid = MainGameRoot.s_playerGuid;
                            slotData.m_playerID = MainGameRoot.s_playerData.PlayerID;
                            slotData.m_tid = 0;
                            slotData.m_fixData = stageData.m_fixDataList[i];
                            slotData.m_origSlot = (int)i;
                            // Slot 0 also gets the Healable flag.
                            slotData.m_slotType = stageData.m_slotDescriptors[i] | (i == 0 ? CasterSlotType.Healable : 0);
                            slotData.m_pvpData = null;
                            gameData.m_slotDataList.Add(slotData);
                        }

                        GameData returnData = ServerFactory.GetServer().RegisterBattle(MainGameRoot.s_playerGuid, gameData);

                        // A null reply or a negative seed leaves the player in the current scene.
                        if (returnData != null && returnData.m_seed > -1)
                        {
                            MainGameRoot.s_gameData = returnData;
                            MainGameRoot.s_gameData.m_dialog = stageData.m_dialog;

                            // Locks are set before the Battle scene loads.
                            MainGameRoot.s_gameDataLock = true;
                            MainGameRoot.s_lockAutoCombat = true;
                            MainGameRoot.s_recoverStep = null;
                            MainGameRoot.LoadScene("Battle");
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// 進遊戲
    /// </summary>
    void Register_Start()
    {
        if (m_playerData.HasFlag(PlayerData.Flags.PF_Director_Start) == false)
        {
            Trigger<Director_Start>();
        }
    }

    /// <summary>
    /// 角色天賦
    /// </summary>
    void Register_Talent()
    {
        if (m_playerData.HasFlag(PlayerData.Flags.PF_Director_Start) == true 
            && m_playerData.HasFlag(PlayerData.Flags.PF_Director_Talent) == false
            && m_playerData.Level >= 2)
        {
            // With no points to spend, the flag is completed without showing guidance. release is
            // false because nothing incremented the counter.
            if (m_playerData.CurrentCharacter.RemainPoints > 0)
            {
                Trigger<Director_Talent>();
            }
            else
            {
                CompleteDirector(PlayerData.Flags.PF_Director_Talent, false);
            }
        }
    }

    /// <summary>
    /// 轉轉盤導覽
    /// </summary>
    void Register_Wheel()
    {
        // Needs the wheel to be allowed at the current UTC time.
        if (m_playerData.m_bonusData.CheckAllowWheel(System.DateTime.UtcNow) == true
            && m_playerData.HasFlag(PlayerData.Flags.PF_Director_Wheel) == false)
        {
            Trigger<Director_Wheel>();
        }
    }

    /// <summary>
    /// 死亡導覽1
    /// </summary>
    void Register_Dead1()
    {
        if (m_playerData.HasFlag(PlayerData.Flags.PF_Director_Talent) == true
            && m_playerData.HasFlag(PlayerData.Flags.PF_Director_Dead1) == false
            && MainGameRoot.s_battleResult == false)
        {
            // Uses the current game data or falls back to the previous one. It applies only after
            // a lost battle on a stage that is not a rank fight.
            if (MainGameRoot.s_gameData != null || MainGameRoot.s_previousGameData != null)
            {
                StageData stageData = null;
                GameData gameData = MainGameRoot.s_gameData != null ? MainGameRoot.s_gameData : MainGameRoot.s_previousGameData;

                if (DB_Level.s_stageDataMap.TryGetValue(gameData.m_stageID, out stageData) && stageData.m_rankFight == false)
                {
                    Trigger<Director_Dead1>();
                }
            }
        }
    }

    /// <summary>
    /// 死亡導覽2
    /// </summary>
    void Register_Dead2()
    {
        // The second death guide also needs Dead1 done and level 20 or higher.
        if (m_playerData.HasFlag(PlayerData.Flags.PF_Director_Dead1) == true
            && m_playerData.HasFlag(PlayerData.Flags.PF_Director_Dead2) == false
            && m_playerData.Level >= 20
            && MainGameRoot.s_battleResult == false)
        {
            if (MainGameRoot.s_gameData != null || MainGameRoot.s_previousGameData != null)
            {
                StageData stageData = null;
                GameData gameData = MainGameRoot.s_gameData != null ? MainGameRoot.s_gameData : MainGameRoot.s_previousGameData;

                if (DB_Level.s_stageDataMap.TryGetValue(gameData.m_stageID, out stageData) && stageData.m_rankFight == false)
                {
                    Trigger<Director_Dead2>();
                }
            }
        }
    }

    /// <summary>
    /// 第一次進入牌組畫面
    /// </summary>
    void Register_Deck()
    {
        if (m_playerData.HasFlag(PlayerData.Flags.PF_Director_Talent) == true
            && m_playerData.HasFlag(PlayerData.Flags.PF_Director_Deck) == false
            && m_playerData.CardCollection.m_cardIDMap.Count > 5)
        {
            // Guidance shows only when the collection holds more card IDs than the deck. Otherwise
            // the step is completed silently.
            if (m_playerData.CardCollection.m_cardIDMap.Count > m_playerData.CurrentCharacter.Deck.m_cardIDMap.Count)
            {
                Trigger<Director_Deck>();
            }
            else
            {
                CompleteDirector(PlayerData.Flags.PF_Director_Deck, false);
            }
        }
    }

    /// <summary>
    /// 第一次進入抽卡畫面
    /// </summary>
    void Register_Draw()
    {
        if (m_playerData.HasFlag(PlayerData.Flags.PF_Director_Draw) == false)
        {
            // With 5 or more diamonds, guidance triggers at once. Otherwise it waits for a
            // currency change.
            if (m_playerData.Diamond >= 5)
            {
                Register_Draw_Trigger();
            }
            else
            {
                m_playerData.m_evt_CurrencyChanged += Register_Draw_OnCurrecnyChanged;
            }
        }
    }

    void Register_Draw_OnCurrecnyChanged(long gold, int stone)
    {
        // Triggers only on a positive stone value, at least 5 diamonds, and room for 5 more cards
        // below the card limit. The handler unsubscribes first so it acts once.
        if (stone > 0 && m_playerData.Diamond >= 5 && m_playerData.CardCollection.m_count <= (m_playerData.CardLimit - 5))
        {
            m_playerData.m_evt_CurrencyChanged -= Register_Draw_OnCurrecnyChanged;
            Register_Draw_Trigger();
        }
    }

    void Register_Draw_Trigger()
    {
        Trigger<Director_Draw>();
    }

    /// <summary>
    /// 進入1v2舞台
    /// </summary>
    void Register_1v2()
    {
        if (m_playerData.HasFlag(PlayerData.Flags.PF_Director_1v2) == false
            && m_playerData.CurrentCharacter.Deck.m_count >= 10)
        {
            // If either stage is missing or not new, the step is completed. If both are new but
            // neither is enabled now, nothing happens and the check repeats on a later Awake.
            if (DB_Level.s_stageDataMap.ContainsKey(813787312) == true
                && DB_Level.s_stageDataMap.ContainsKey(586647053) == true
                && DB_Level.s_stageDataMap[813787312].IsNew(m_playerData) == true
                && DB_Level.s_stageDataMap[586647053].IsNew(m_playerData) == true)
            {
                System.DateTime curTime = System.DateTime.UtcNow;
                if (DB_Level.s_stageDataMap[813787312].GetEnabled(m_playerData, curTime) == true
                    || DB_Level.s_stageDataMap[586647053].GetEnabled(m_playerData, curTime) == true)
                {
                    Trigger<Director_1v2>();
                }
            }
            else
            {
                CompleteDirector(PlayerData.Flags.PF_Director_1v2, false);
            }
        }
    }

    /// <summary>
    /// 進入競技場
    /// </summary>
    void Register_Arena()
    {
        if (m_playerData.HasFlag(PlayerData.Flags.PF_Director_Arena) == false
            && m_playerData.Level >= 10
            && m_playerData.CurrentCharacter.Deck.m_count >= 10)
        {
            // Shown only while no fight character is set and level is below 30. Otherwise the step
            // is completed.
            if (m_playerData.m_pvpData.FightCharTID == 0 && m_playerData.Level < 30)
            {
                Trigger<Director_Arena>();
            }
            else
            {
                CompleteDirector(PlayerData.Flags.PF_Director_Arena, false);
            }
        }
    }

    /// <summary>
    /// 進入進階選單
    /// </summary>
    void Register_Advance()
    {
        if (m_playerData.HasFlag(PlayerData.Flags.PF_Director_Arena) == true
            && m_playerData.HasFlag(PlayerData.Flags.PF_Director_Advance) == false
            && m_playerData.Level > 15)
        {
            // Shown while any tutorial flag is still unset.
            if (m_playerData.GetTutorialFlag() != ((int)PlayerData.Flags.PF_Tutorial_All))
            {
                Trigger<Director_Advance>();
            }
            else
            {
                CompleteDirector(PlayerData.Flags.PF_Director_Advance, false);
            }
        }
    }

    /// <summary>
    /// 進入boss關卡
    /// </summary>
    void Register_Boss()
    {
        if (m_playerData.HasFlag(PlayerData.Flags.PF_Director_Boss) == false
            && m_playerData.CurrentCharacter.Deck.m_count >= 10)
        {
            // Completed when the stage is missing or no longer new. If it is new but not enabled
            // yet, the step waits.
            if (DB_Level.s_stageDataMap.ContainsKey(874634674) == true
                && DB_Level.s_stageDataMap[874634674].IsNew(m_playerData) == true)
            {
                if (DB_Level.s_stageDataMap[874634674].GetEnabled(m_playerData, System.DateTime.UtcNow) == true)
                {
                    Trigger<Director_Boss>();
                }
            }
            else
            {
                CompleteDirector(PlayerData.Flags.PF_Director_Boss, false);
            }
        }
    }

    /// <summary>
    /// 進入邀請伙伴畫面
    /// </summary>
    void Register_Collection()
    {
        if (m_playerData.HasFlag(PlayerData.Flags.PF_Director_Collection) == false
            && m_playerData.Level >= 15)
        {
            // Shown only when no rewarded cards are recorded.
            if (m_playerData.m_rewardedCards.m_compressedSet.Count == 0)
            {
                Trigger<Director_Collection>();
            }
            else
            {
                CompleteDirector(PlayerData.Flags.PF_Director_Collection, false);
            }
        }
    }

    /// <summary>
    /// 首次切換角色
    /// </summary>
    void Register_Character()
    {
        if (m_playerData.HasFlag(PlayerData.Flags.PF_Director_Character) == false
            && m_playerData.Level >= 12
            && m_playerData.Money >= 15000)
        {
            short id = m_playerData.CurrentCharacterIDData.ID;

            // Example: a player whose only character has ID 2 and one slot gets the guide. A
            // second character, or a second slot, completes the step instead.
            if (m_playerData.CharacterIDData.Count == 1      // 不是"第一次"抽卡（原本的角色）
                && id > 0 && id < 4                          // 第1~3號圖
                && m_playerData.CurrentCharacterIDData.GetSlotCount() == 1)
            {
                Trigger<Director_Character>();
            }
            else
            {
                CompleteDirector(PlayerData.Flags.PF_Director_Character, false);
            }
        }
    }

    /// <summary>
    /// 首次裝備珠寶
    /// </summary>
    void Register_Jewelry()
    {
        if (m_playerData.HasFlag(PlayerData.Flags.PF_Director_Jewelry) == false
            && m_playerData.Level >= 22 
            && m_playerData.JewelryCollection.m_count > 0
            && DB_Level.s_stageDataMap.ContainsKey(883865664) == true
            && DB_Level.s_stageDataMap[883865664].IsNew(m_playerData) == false)
        {
            CharacterData charData = m_playerData.CurrentCharacter;
            CharacterIDData classData = m_playerData.CurrentCharacterIDData;
            CharacterAttribute attribute = MainGameRoot.s_playerData.CurrentCharacter.ConvertTalentToAttribute();

            // If class level or the ring condition fails, the step neither triggers nor completes,
            // so it is checked again later.
            if (classData.Level >= 22 /* 等於 trainer level */
                && (charData.RemainPoints > 0 || attribute.m_ring > 0))
            {
                // Triggers when no ring is equipped and the character ID is from 1 to 7. Otherwise
                // the step is completed.
                if (charData.EquippedJewelry.m_ringList.Count == 0
                    && charData.ID > 0
                    && charData.ID < 8)
                {
                    Trigger<Director_Jewelry>();
                }
                else
                {
                    CompleteDirector(PlayerData.Flags.PF_Director_Jewelry, false);
                }
            }
        }
    }

    /// <summary>
    /// 抽珠寶導引
    /// </summary>
    void Register_DrawJewelry()
    {
        if (m_playerData.HasFlag(PlayerData.Flags.PF_Director_Jewelry) == true
            && m_playerData.HasFlag(PlayerData.Flags.PF_Director_DrawJewelry) == false)
        {
            // Follows directly after the jewelry guide is completed.
            Trigger<Director_DrawJewelry>();
        }
    }

    /// <summary>
    /// 戰鬥掉落的導引
    /// </summary>
    void Register_Loot()
    {
        // Chained after the jewelry draw guide and needs a deck of at least 10 cards.
        if (m_playerData.HasFlag(PlayerData.Flags.PF_Director_DrawJewelry) == true
            && m_playerData.HasFlag(PlayerData.Flags.PF_Director_Loot) == false
            && m_playerData.CurrentCharacter.Deck.m_count >= 10)
        {
            Trigger<Director_Loot>();
        }
    }

    /// <summary>
    /// 聊天室導引
    /// </summary>
    void Register_Chat()
    {
        // Needs level 5 or higher.
        if (m_playerData.HasFlag(PlayerData.Flags.PF_Director_Chat) == false
            && m_playerData.Level >= 5)
        {
            Trigger<Director_Chat>();
        }
    }

    /// <summary>
    /// 持續強化倍率達2倍導引
    /// </summary>
    void Register_Reinforce()
    {
        if (m_playerData.HasFlag(PlayerData.Flags.PF_Director_Reinforce) == false
            && m_playerData.Level >= 25
            && m_playerData.GetUnlockedCharacterCount() > 1)
        {
            // Shown only while no reinforce target is set. Otherwise the step is completed.
            if (m_playerData.SocialData.m_reinforceTID == 0)
            {
                Trigger<Director_Reinforce>();
            }
            else
            {
                CompleteDirector(PlayerData.Flags.PF_Director_Reinforce, false);
            }
        }
    }
}
