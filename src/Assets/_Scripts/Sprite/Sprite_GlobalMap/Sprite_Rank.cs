/*
 * Drives the arena screen: it shows the registered defender, PvP statistics and ranking, lets the
 * player pick a defender and equip a medal, and opens popups for the rules, the defense record and
 * the top ranking list. Awake wires each button to its handler by hierarchy path. Start and
 * OnEnable subscribe to PvPData events so the panel follows honor and fighter changes, and
 * OnDisable closes every popup again. Screen changes go through the DataNodeRank tree: child 0
 * starts a battle, child 1 is entered for a revenge match after s_candidateOpponent is set, the
 * last child is the store, and the parent is where leaving goes. Defense-record and ranking data
 * are kept in static caches shared by every instance and fetched from the server again only after
 * a cooldown.
 */
using UnityEngine;
using System.Collections.Generic;

public class Sprite_Rank : Sprite_LevelNode
{
    #region datamember

    /// <summary>
    /// Slot object created under "Equip" for the equipped medal; RefreshEquippedMedal removes it
    /// and builds a new one, so at most one exists.
    /// </summary>
    GameObject m_equippedJewelry = null;

    // For offline ranking.
    public static System.DateTime s_lastRequest = TimeUtility.StandardDateTime;
    /// <summary>
    /// Defender data from the server, read index by index alongside pvpData.DefenseList in
    /// OnRecordClicked. It is static, so it survives closing and reopening this screen.
    /// </summary>
    public static List<CharacterPackData> s_arenaDefenserCache = null;

    /// <summary>
    /// Set by the revenge button just before child node 1 is entered, and cleared in OnDisable.
    /// </summary>
    public static CharacterPackData s_candidateOpponent = null;

    /// <summary>
    /// Record entries built by OnRecordClicked, tracked so ClearDefenseList can remove exactly
    /// these.
    /// </summary>
    List<Sprite_Friend> m_friendNodeList = new List<Sprite_Friend>();

    /// <summary>
    /// Zero means not fetched yet. RefreshByCharacterData then asks the server once per instance,
    /// and any value not above zero is shown as "-".
    /// </summary>
    public int m_myRanking = 0;
    /// <summary>
    /// Fraction from the server; shown times 100 with two decimals.
    /// </summary>
    public float m_myPercentage = 0.0f;

    /// <summary>
    /// Same cooldown scheme as s_lastRequest, but for the top ranking list.
    /// </summary>
    public static System.DateTime s_lastRequestRanking = TimeUtility.StandardDateTime;
    public static List<CharacterPackData> s_rankingCache = null;

    /// <summary>
    /// Ranking entries built by OnRankingClicked, removed by ClearRankingList.
    /// </summary>
    List<Sprite_Friend> m_rankingNodeList = new List<Sprite_Friend>();

    #endregion

    #region property

    /// <summary>
    /// Assigned only by the first SetData call.
    /// </summary>
    public DataNodeRank m_dataNode { get; private set; }

    #endregion

    #region method

    // Use this for initialization
    void Awake()
    {
        // Each handler is found by its child path. If a path is renamed, Find returns null and the
        // GetComponent call on the next line throws.
        Transform child = transform.Find("LeaveButton");
        child.GetComponent<UIEventListener>().onClick += OnLeaveButtonClicked;

        child = transform.Find("PortraitFrame/Button");
        child.GetComponent<UIEventListener>().onClick += OnChooseButtonClicked;

        child = transform.Find("BeginBattle");
        child.GetComponent<UIEventListener>().onClick += OnBeginClicked;

        child = transform.Find("ArenaStore");
        child.GetComponent<UIEventListener>().onClick += OnStore;

        child = transform.Find("Equip/BG");
        child.GetComponent<UIEventListener>().onClick += OnEmptySlotClicked;

        child = transform.Find("List/Panel/LeaveButton");
        child.GetComponent<UIEventListener>().onClick += OnLeaveMedalList;

        child = transform.Find("Rule");
        child.GetComponent<UIEventListener>().onClick += OnRuleClicked;
        // The listener sits on the detail panel itself, so a tap anywhere on the open panel closes
        // it. The Record and Ranking popups below work the same way.
        child = transform.Find("RuleDetail");
        child.GetComponent<UIEventListener>().onClick += OnRuleLeave;

        // Defense record list.
        child = transform.Find("PortraitFrame/Record");
        child.GetComponent<UIEventListener>().onClick += OnRecordClicked;
        child = transform.Find("Record");
        child.GetComponent<UIEventListener>().onClick += OnRecordLeave;

        // Ranking list.
        child = transform.Find("RankingButton");
        child.GetComponent<UIEventListener>().onClick += OnRankingClicked;
        child = transform.Find("Ranking");
        child.GetComponent<UIEventListener>().onClick += OnRankingLeave;
    }

    // Use this for initialization
    void Start()
    {
        // Fills the panel directly, because the FighterChanged subscription in OnEnable only
        // reacts to later changes.
        OnFighterChanged();
        // The honor subscription lasts from Start to OnDestroy, unlike the fighter one, which
        // follows enable state. Honor changes therefore still update the label while the panel is
        // disabled.
        MainGameRoot.s_playerData.m_pvpData.m_evt_HonorChanged += OnHonorChanged;

        PvPData pvpData = MainGameRoot.s_playerData.m_pvpData;

        // Check defense list record.
        if (pvpData.FightCharTID == 0)
        {
            // The record will be invalid.
            GameObject recordButton = transform.Find("PortraitFrame/Record").gameObject;
            // With no defender, the record button is grayed and its collider turned off, so it
            // can't be clicked.
            UITools.AdjustColor(recordButton, UITools.grayColor);
            recordButton.GetComponent<BoxCollider2D>().enabled = false;
        }
    }

    void OnDestroy()
    {
        MainGameRoot.s_playerData.m_pvpData.m_evt_HonorChanged -= OnHonorChanged;
    }

    void OnEnable()
    {
        MainGameRoot.s_playerData.m_pvpData.m_evt_FighterChanged += OnFighterChanged;
    }

    void OnDisable()
    {
        MainGameRoot.s_playerData.m_pvpData.m_evt_FighterChanged -= OnFighterChanged;

        // Resets each popup to tween factor 0 and inactive, so the next open plays its tween from
        // the start.
        ClearList();
        ClearDefenseList();

        GameObject ruleDetail = transform.Find("RuleDetail").gameObject;
        ruleDetail.GetComponent<UITweener>().tweenFactor = 0.0f;
        ruleDetail.SetActive(false);

        GameObject recordList = transform.Find("Record").gameObject;
        recordList.GetComponent<UITweener>().tweenFactor = 0.0f;
        recordList.SetActive(false);

        // A revenge target left from an earlier visit must not carry into the next battle.
        s_candidateOpponent = null;
    }

    void RefreshByCharacterData(CharacterIDData idData, CharacterData charData, PvPData pvpData)
    {
        CharacterField charField = DB_Character.CharacterMap[idData.ID];
        transform.Find("PortraitFrame/Portrait").GetComponent<UISprite>().spriteName = charField.m_resourceName;
        transform.Find("PortraitFrame/Name").GetComponent<UILabel>().text = charData.Nickname;

        // Statistics.
        Transform statTrans = transform.Find("Statistics");
        statTrans.Find("Title").GetComponent<UILabel>().text = Functions.GetTitleFromScore(pvpData.m_score);
        statTrans.Find("Rank/Text").GetComponent<UILabel>().text = pvpData.m_score.ToString();
        statTrans.Find("Season/Win/Text").GetComponent<UILabel>().text = pvpData.m_seasonWin.ToString();
        statTrans.Find("Season/Lose/Text").GetComponent<UILabel>().text = pvpData.m_seasonLose.ToString();
        statTrans.Find("Total/Win/Text").GetComponent<UILabel>().text = pvpData.m_win.ToString();
        statTrans.Find("Total/Lose/Text").GetComponent<UILabel>().text = pvpData.m_lose.ToString();
        statTrans.Find("Medal/Text").GetComponent<UILabel>().text = pvpData.Honor.ToString();
        // The rank is fetched only while it is still zero, so later fighter changes reuse the
        // first answer.
        if (m_myRanking == 0)
        {
            KeyValuePair<int, float> ret = ServerFactory.GetServer().RequestArenaRanking(MainGameRoot.s_playerGuid, MainGameRoot.s_playerData.PlayerID);
            m_myRanking = ret.Key;
            m_myPercentage = ret.Value;
        }
        // For example, rank 12 with fraction 0.0345 shows "12 (3.45%)".
        statTrans.Find("Ranking/Text").GetComponent<UILabel>().text = m_myRanking > 0 ? string.Format("{0} ({1:0.00}%)", m_myRanking, m_myPercentage * 100.0f) : "-";

        RefreshEquippedMedal(pvpData);
    }

    void RefreshEquippedMedal(PvPData pvpData)
    {
        // The old slot is removed first, even when no medal is equipped now, so unequipping leaves
        // the slot empty.
        if (m_equippedJewelry != null)
        {
            UITools.RemoveGameObject(m_equippedJewelry);
        }

        // Zero means no medal. A nonzero key packs an id and a level, which are unpacked below.
        if (pvpData != null && pvpData.EquippedJewelry > 0)
        {
            short id;
            short level;
            JewelryData.GetIDLevelFromKey(pvpData.EquippedJewelry, out id, out level);

            // An id missing from DB_Jewelry leaves the slot empty rather than failing.
            if (DB_Jewelry.JewelryMap.ContainsKey(id))
            {
                GameObject prefab = Resources.Load<GameObject>("Prefabs/Main/Character/SlotObject");
                m_equippedJewelry = UITools.AddGameObject(prefab, transform.Find("Equip"));
                // Tapping the equipped medal opens the same list as tapping the empty slot.
                m_equippedJewelry.GetComponent<LongPressListener>().m_onClick += OnJewelrySlotClicked;

                Sprite_JewelrySlot jewelrySlot = m_equippedJewelry.GetComponent<Sprite_JewelrySlot>();
                jewelrySlot.SetInfo(DB_Jewelry.JewelryMap[id], level);
            }
        }
    }

    /// <summary>
    /// Used when no defender is registered. Season counts are forced to "0", while score, totals
    /// and honor still come from pvpData. The ranking label is set by the caller.
    /// </summary>
    void ResetStatistics(PvPData pvpData)
    {
        transform.Find("PortraitFrame/Portrait").GetComponent<UISprite>().spriteName = "Unknown";
        transform.Find("PortraitFrame/Name").GetComponent<UILabel>().text = "[ff0000]選擇防守角色以註冊競技場[ffffff]";

        // Statistics.
        Transform statTrans = transform.Find("Statistics");
        statTrans.Find("Title").GetComponent<UILabel>().text = "未註冊";
        statTrans.Find("Rank/Text").GetComponent<UILabel>().text = pvpData.m_score.ToString();
        statTrans.Find("Season/Win/Text").GetComponent<UILabel>().text = "0";
        statTrans.Find("Season/Lose/Text").GetComponent<UILabel>().text = "0";
        statTrans.Find("Total/Win/Text").GetComponent<UILabel>().text = pvpData.m_win.ToString();
        statTrans.Find("Total/Lose/Text").GetComponent<UILabel>().text = pvpData.m_lose.ToString();
        statTrans.Find("Medal/Text").GetComponent<UILabel>().text = pvpData.Honor.ToString();
    }

    /// <summary>
    /// Destroys the medal entries and closes the list instantly; it runs on disable and when the
    /// list's closing tween ends.
    /// </summary>
    void ClearList()
    {
        Transform gridTrans = transform.Find("List/Scroll/Grid");
        NGUITools.DestroyChildren(gridTrans);
        GameObject listObj = transform.Find("List").gameObject;
        listObj.GetComponent<UITweener>().tweenFactor = 0.0f;
        listObj.SetActive(false);
    }

    /// <summary>
    /// Removes only entries tracked in m_friendNodeList.
    /// </summary>
    void ClearDefenseList()
    {
        foreach (Sprite_Friend sprite in m_friendNodeList)
        {
            UITools.RemoveGameObject(sprite.gameObject);
        }
        m_friendNodeList.Clear();
    }

    void ClearRankingList()
    {
        foreach (Sprite_Friend sprite in m_rankingNodeList)
        {
            UITools.RemoveGameObject(sprite.gameObject);
        }
        m_rankingNodeList.Clear();
    }

    public override void SetData(DataNodeBase dataNode)
    {
        // The first data node wins; later calls are ignored.
        if (m_dataNode != null)
        {
            return;
        }

        m_dataNode = (DataNodeRank)dataNode;
    }

    public override DataNodeBase GetData()
    {
        return m_dataNode;
    }

    void OnFighterChanged()
    {
        // Display.
        PlayerData playerData = MainGameRoot.s_playerData;
        PvPData pvpData = playerData.m_pvpData;
        // A nonzero FightCharTID means a defender is registered.
        if (pvpData.FightCharTID != 0)
        {
            CharacterIDData idData = playerData.FightingCharacterIDData;
            CharacterData charData = playerData.FightingCharacterData;
            RefreshByCharacterData(idData, charData, pvpData);

            // The record button follows registration: enabled with a defender, grayed and
            // unclickable without one.
            SetupRecordButton(true);
        }
        else
        {
            ResetStatistics(pvpData);
            transform.Find("Statistics/Ranking/Text").GetComponent<UILabel>().text = "-";
            SetupRecordButton(false);
        }
    }

    void SetupRecordButton(bool enable)
    {
        GameObject recordButton = transform.Find("PortraitFrame/Record").gameObject;
        UITools.AdjustColor(recordButton, enable ? UITools.whiteColor : UITools.grayColor);
        recordButton.GetComponent<BoxCollider2D>().enabled = enable;
    }

    void OnHonorChanged(int amount)
    {
        transform.Find("Statistics/Medal/Text").GetComponent<UILabel>().text = MainGameRoot.s_playerData.m_pvpData.Honor.ToString();
    }

    public void OnStore(GameObject gameObj)
    {
        // The store is the last child node. This screen turns off only if the target node turned
        // on.
        DataNodeBase targetNode = m_dataNode.m_children[m_dataNode.m_children.Count - 1];
        if (targetNode != null && targetNode.TurnOn())
        {
            m_dataNode.TurnOff();
        }
    }

    public void OnBeginClicked(GameObject gameObj)
    {
        // Clicks are ignored while the screen is tweening.
        if (m_tweening)
        {
            return;
        }

        if (MainGameRoot.s_playerData.m_pvpData.FightCharTID == 0)
        {
            Tooltips.Show("[ff0000]選擇防守角色以註冊競技場[ffffff]", 1.0f);
            return;
        }

        // Both calls look for the next refresh day, one from now and one from now minus the
        // buffer. They differ only when a season boundary falls inside that buffer window, meaning
        // a season has just ended.
        System.DateTime nextEndDate = TimeUtility.FindNextDayOfWeek(System.DateTime.UtcNow, Settings.SEASON_REFRESH_DAY);
        System.DateTime nextEndDateWithBuffer = TimeUtility.FindNextDayOfWeek(System.DateTime.UtcNow - Settings.SEASON_BUFFER_TIME, Settings.SEASON_REFRESH_DAY);

        // When during the server refresh time, forbid.
        if (nextEndDate != nextEndDateWithBuffer)
        {
            MessageDialog.Show("競技場結算中，請稍後加入。");
            return;
        }

        // Within the buffer time before the season ends, forbid.
        if (System.DateTime.UtcNow + Settings.SEASON_BUFFER_TIME > nextEndDate)
        {
            MessageDialog.Show("已超過競技場加入時間。\n請於下次開放時加入。");
            return;
        }

        // Within the warning time, warn before the battle.
        if (System.DateTime.UtcNow + Settings.SEASON_WARNING_TIME > nextEndDate)
        {
            // Inside the warning window, the battle starts only as the dialog's callback, after
            // the player has seen the notice.
            MessageDialog.ShowNoOpt("距離競技場結算時間剩下不到1小時囉，\n請在結算時間前完成戰鬥，\n否則不予計分。", BeginBattle);
        }
        else
        {
            BeginBattle();
        }
    }

    void BeginBattle()
    {
        // Child 0 is the battle node.
        DataNodeBase targetNode = m_dataNode.m_children[0];
        if (targetNode != null && targetNode.TurnOn())
        {
            m_dataNode.TurnOff();
        }
    }

    public void OnChooseButtonClicked(GameObject gameObj)
    {
        // Open battle window, select player's level.
        GameObject allySelectorRes = Resources.Load("Prefabs/Main/Level/AllySelector", typeof(GameObject)) as GameObject;
        // The selector is added to the parent so it overlays this panel. It is limited to owned
        // characters, and the choice comes back in OnFinishSelectCharacter.
        GameObject allySelector = UITools.AddGameObject(allySelectorRes, transform.parent);
        Sprite_AllySelector allySelectorScript = allySelector.GetComponent<Sprite_AllySelector>();
        allySelectorScript.RegisterResult(OnFinishSelectCharacter);
        allySelectorScript.SetMode(Sprite_AllySelector.Mode.OwnedOnly, false);
    }

    void OnFinishSelectCharacter(CharacterData charData, bool friend, uint playerID)
    {
        // A null character means the selection was cancelled, and nothing changes.
        if (charData != null)
        {
            if (charData.m_invalidDeck)
            {
                MessageDialog.Show("該角色牌組空間有誤，請選擇其他角色。");
                return;
            }

            // Local defender data changes only after the server accepts the registration.
            if (ServerFactory.GetServer().RegisterArenaDefender(MainGameRoot.s_playerGuid, charData.TID))
            {
                PlayerData playerData = MainGameRoot.s_playerData;
                playerData.SetDefender(charData.TID);
            }
        }
    }

    public void OnLeaveButtonClicked(GameObject gameObj)
    {
        if (m_tweening)
        {
            return;
        }


        // Leaving returns to the parent node and turns this one off only if the parent turned on.
        DataNodeBase targetNode = m_dataNode.m_parent;
        if (targetNode != null && targetNode.TurnOn())
        {
            m_dataNode.TurnOff();
        }
    }

    void OnJewelrySlotClicked(GameObject go)
    {
        PopMedalList();
    }

    void OnEmptySlotClicked(GameObject go)
    {
        PopMedalList();
    }

    void PopMedalList()
    {
        PlayerData playerData = MainGameRoot.s_playerData;
        int equippedKey = playerData.m_pvpData.EquippedJewelry;

        // Preparation.
        GameObject prefab = Resources.Load<GameObject>("Prefabs/Main/Character/Passive");
        UIGrid grid = transform.Find("List/Scroll/Grid").GetComponent<UIGrid>();
        // Collection keys encode id and level; only ids found in DB_Jewelry with the medal slot
        // are listed.
        foreach (KeyValuePair<int,int> pair in playerData.JewelryCollection.m_jewelryMap)
        {
            short id = JewelryData.GetIDFromKey(pair.Key);
            if (DB_Jewelry.JewelryMap.ContainsKey(id) && DB_Jewelry.JewelryMap[id].m_equipSlot == PassiveSlot.PS_Medal)
            {
                GameObject newJewelry = UITools.AddGameObject(prefab, grid.transform);

                Sprite_Jewelry spriteJewelry = newJewelry.GetComponent<Sprite_Jewelry>();
                spriteJewelry.SetInfo(JewelryData.GetIDFromKey(pair.Key), JewelryData.GetLevelFromKey(pair.Key));
                // The full key is compared, so only the exact id and level pair is marked
                // equipped.
                spriteJewelry.Equipped = (pair.Key == equippedKey);
                // Jewelry script will reset its scale during SetInfo, so we need to reset the scale after SetInfo.
                spriteJewelry.transform.localScale = 0.7f.ToVector3();

                newJewelry.GetComponent<LongPressListener>().m_onClick += OnMedalSelected;
            }
        }
        // Lays out the grid only after every entry exists.
        grid.Reposition();

        // Play popup tweener.
        Transform listTrans = transform.Find("List");
        UITools.ActiveAndPlayAllTweener(listTrans.gameObject);

        // When empty, display message.
        UITools.RemoveLabel(listTrans);
        if (grid.transform.childCount == 0)
        {
            UITools.AddLabel(listTrans, "你尚無任何可裝備的勳章", 20);
        }
    }

    void OnMedalSelected(GameObject go)
    {
        Sprite_Jewelry jewelry = go.GetComponent<Sprite_Jewelry>();
        int key = JewelryData.GetKeyFromIDLevel(jewelry.m_field.m_id, jewelry.m_level);
        // Picking the already equipped medal sends key 0, which unequips it.
        if (key == MainGameRoot.s_playerData.m_pvpData.EquippedJewelry)
        {
            key = 0;
        }
        // Local state and the slot change only when the server accepts; otherwise the
        // access-denied handler runs.
        if (ServerFactory.GetServer().EquipMedal(MainGameRoot.s_playerGuid, key))
        {
            PvPData pvpData = MainGameRoot.s_playerData.m_pvpData;
            pvpData.EquippedJewelry = key;
            RefreshEquippedMedal(pvpData);
        }
        else
        {
            MainGameRoot.ServerAccessDeny();
        }

        // The list plays its closing tween either way, and OnFinishTween clears it once the
        // reverse tween ends.
        UITools.PlayAllTweener(transform.Find("List").gameObject, false, this, "OnFinishTween");
    }

    void OnLeaveMedalList(GameObject go)
    {
        UITools.PlayAllTweener(transform.Find("List").gameObject, false, this, "OnFinishTween");
    }

    void OnFinishTween(UITweener tw)
    {
        // This callback also fires for opening tweens; only the reverse, closing one clears the
        // list.
        if (tw.direction == AnimationOrTween.Direction.Reverse)
        {
            ClearList();
        }
    }

    void OnRuleClicked(GameObject go)
    {
        UITools.ActiveAndPlayAllTweener(transform.Find("RuleDetail").gameObject);
    }

    void OnRuleLeave(GameObject go)
    {
        // OnFinishLeave deactivates the panel once it has closed.
        UITools.PlayAllTweener(transform.Find("RuleDetail").gameObject, false, this, "OnFinishLeave");
    }

    // Defense record list.
    void OnRecordClicked(GameObject go)
    {
        PvPData pvpData = MainGameRoot.s_playerData.m_pvpData;
        // If cooldown or never request.
        if (System.DateTime.UtcNow - s_lastRequest > Settings.DEFENSE_RECORD_COOLDOWN || s_arenaDefenserCache == null || pvpData.DefenseList.Count != s_arenaDefenserCache.Count)
        {
            // Update the defenders' data.
            List<CharacterPackData> defenders = ServerFactory.GetServer().RequestArenaDefenseData(MainGameRoot.s_playerGuid);
            // Null means the request failed; the old cache and timestamp stay, and a
            // server-resting or generic error message is shown.
            if (defenders != null)
            {
                s_arenaDefenserCache = defenders;
                pvpData.RefreshDefenseListFromData(defenders);

                s_lastRequest = System.DateTime.UtcNow;
            }
            else if (ServerFactory.GetServer().m_lastReqestMessage == ServerReturnType.SRT_Resting)
            {
                string message = ServerFactory.GetServer().RequestServerRestString(Settings.Language.zhTW);
                MessageDialog.Show(message);
            }
            else
            {
                MessageDialog.Show("無法取得戰鬥資訊，\n請重新嘗試。");
            }
        }

        // If the data is valid now.
        if (pvpData.DefenseList != null && s_arenaDefenserCache != null && pvpData.DefenseList.Count == s_arenaDefenserCache.Count)
        {
            ClearDefenseList();

            // Add them to list.
            GameObject prefab = Resources.Load<GameObject>("Prefabs/Main/Social/FriendNode");
            UIGrid grid = transform.Find("Record/Scroll/Grid").GetComponent<UIGrid>();
            LinkedListNode<PvPData.DefenseData> defenseNode = pvpData.DefenseList.Last;
            // Reverse the linked list.
            for (int i = s_arenaDefenserCache.Count - 1; i > -1; i--)
            {
                PvPData.DefenseData defenseData = defenseNode.Value;
                CharacterPackData defenderData = s_arenaDefenserCache[i];

                GameObject newNode = UITools.AddGameObject(prefab, grid.transform);
                Sprite_Friend spriteFriend = newNode.GetComponent<Sprite_Friend>();
                spriteFriend.SetInfo(defenderData, true);
                spriteFriend.ShowAdditionalButton("View", OnDetailClicked, new Vector3(36, 0, 0));
                // System can only revenge the one that beats the player.
                if (defenseData.m_win == PvPData.DefenseData.DefenseType.LOSE)
                {
                    spriteFriend.ShowButtonLeft("Revenge", OnRevengeClicked, new Vector3(36, 0, 0));
                }
                // Display battle record.
                spriteFriend.ShowOtherIcon(defenseData.m_win == PvPData.DefenseData.DefenseType.WIN ? "Win" : "Lose");

                m_friendNodeList.Add(spriteFriend);

                defenseNode = defenseNode.Previous;
            }
            grid.Reposition();

            UITools.ActiveAndPlayAllTweener(transform.Find("Record").gameObject);
        }
    }

    void OnDetailClicked(Sprite_Friend friendScript)
    {
        CharacterDetail.Show(friendScript.m_charPackData);
    }

    void OnRevengeClicked(Sprite_Friend friendScript)
    {
        // The opponent is stored before switching, so child node 1 is entered with it already set.
        s_candidateOpponent = friendScript.m_charPackData;

        DataNodeBase targetNode = m_dataNode.m_children[1];
        if (targetNode != null && targetNode.TurnOn())
        {
            m_dataNode.TurnOff();
        }
    }

    void OnRecordLeave(GameObject go)
    {
        UITools.PlayAllTweener(transform.Find("Record").gameObject, false, this, "OnFinishLeave");
    }

    void OnFinishLeave(UITweener tw)
    {
        // Shared by the Rule, Record and Ranking popups; only the closing tween deactivates the
        // panel.
        if (tw.direction == AnimationOrTween.Direction.Reverse)
        {
            tw.gameObject.SetActive(false);
        }
    }

    void OnRankingClicked(GameObject go)
    {
        PvPData pvpData = MainGameRoot.s_playerData.m_pvpData;
        // If cooldown or never request.
        if (System.DateTime.UtcNow - s_lastRequestRanking > Settings.RANKING_COOLDOWN || s_rankingCache == null)
        {
            // Update the ranking data.
            List<CharacterPackData> rankingData = ServerFactory.GetServer().RequestArenaRankingList(MainGameRoot.s_playerGuid, 1, 10);
            // On failure the old cache, if any, is still shown below.
            if (rankingData != null)
            {
                s_rankingCache = rankingData;

                s_lastRequestRanking = System.DateTime.UtcNow;
            }
            else if (ServerFactory.GetServer().m_lastReqestMessage == ServerReturnType.SRT_Resting)
            {
                string message = ServerFactory.GetServer().RequestServerRestString(Settings.Language.zhTW);
                MessageDialog.Show(message);
            }
            else
            {
                MessageDialog.Show("無法取得戰鬥資訊，\n請重新嘗試。");
            }
        }

        // If the data is valid now.
        if (s_rankingCache != null)
        {
            ClearRankingList();

            // Add them to list.
            GameObject prefab = Resources.Load<GameObject>("Prefabs/Main/Social/FriendNode");
            UIGrid grid = transform.Find("Ranking/Scroll/Grid").GetComponent<UIGrid>();
            for (int i = 0, size = s_rankingCache.Count; i < size; i++)
            {
                CharacterPackData defenderData = s_rankingCache[i];

                GameObject newNode = UITools.AddGameObject(prefab, grid.transform);
                Sprite_Friend spriteFriend = newNode.GetComponent<Sprite_Friend>();
                spriteFriend.SetInfo(defenderData, false);
                spriteFriend.ShowButtonRight("View", OnDetailClicked);
                // Ranks are numbered from the list position, so index 0 shows rank 1.
                spriteFriend.ShowAdditionalText("排名" + (i + 1));

                m_rankingNodeList.Add(spriteFriend);
            }
            grid.Reposition();

            UITools.ActiveAndPlayAllTweener(transform.Find("Ranking").gameObject);
        }
    }

    void OnRankingLeave(GameObject go)
    {
        UITools.PlayAllTweener(transform.Find("Ranking").gameObject, false, this, "OnFinishLeave");
    }

    #endregion
}
