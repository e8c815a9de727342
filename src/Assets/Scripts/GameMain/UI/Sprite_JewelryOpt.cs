/*
 * Drives a jewelry screen with three modes: equipping jewelry on the current character, combining
 * jewelry to level or evolve it, and viewing or discarding single pieces. One scrolling grid shows
 * a view object for every owned piece and is rebuilt from the player's jewelry collection. Each
 * mode then changes which grid items are active, using a filter that is reapplied whenever the
 * element selection changes. Equip edits go into a cloned pending set and are committed to the
 * server when the mode changes or the screen is disabled. Combine and upgrade requests go to the
 * server first; the local collection, grid and equipment data are updated only after success, with
 * a two-second delay before the visuals change.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// MonoBehaviour on the jewelry screen root. It finds its child objects by fixed transform paths,
/// so renaming any of the "Equip", "Combine", "View", "Browser" or "FixPart" children breaks the
/// lookups.
/// </summary>
public class Sprite_JewelryOpt : MonoBehaviour
{
    /// <summary>
    /// Records which list filter was applied last, so Filter_Click can apply the same filter again
    /// with the new element mask.
    /// </summary>
    private enum FilterMode
    {
        None = 0,
        All = 1,
        Equipable = 2,
        EquipableWithSlot = 3,
        Levelable = 4,
        Consumable = 5,
        UpgradeItem = 6
    }

    /// <summary>
    /// The three pages of the screen. Each one has a child object with tweeners that fade it in or
    /// out.
    /// </summary>
    private enum Mode
    {
        Equip = 0,
        Combine = 1,
        View = 2
    }

    /// <summary>
    /// Maps a combined id/level key to every grid view of that key, one entry per owned copy.
    /// Example: owning three copies of one id at one level gives one key with a list of three
    /// views.
    /// </summary>
    private Dictionary<int, List<Sprite_Jewelry>> m_jewelryMultiMap = new Dictionary<int, List<Sprite_Jewelry>>();
    /// <summary>
    /// Equip-mode slot objects grouped by slot type. The position of an object in its list is its
    /// position within that type's run of UI slots.
    /// </summary>
    private Dictionary<PassiveSlot, List<Sprite_JewelrySlot>> m_slotObjectsMultiMap = new Dictionary<PassiveSlot, List<Sprite_JewelrySlot>>();
    /// <summary>
    /// Material or hint slot objects in Combine mode, in the order of the "Combine/Slots/SlotN"
    /// positions. At most four are added by hand.
    /// </summary>
    private List<Sprite_JewelrySlot> m_slotObjects = new List<Sprite_JewelrySlot>();
    private GameObject m_jewelryTemplate;
    private GameObject m_slotTemplate;
    private GameObject m_lockedTemplate;
    private GameObject m_descTemplate;
    private ExtenedUIGrid m_grid;
    private UIPanel m_panel;
    private UIGrid m_descGrid;
    private UILabel m_spaceLabel;
    /// <summary>
    /// Copy of the selected main jewelry, parented under "Combine/Position". Its m_source is the
    /// grid view it was cloned from.
    /// </summary>
    private Sprite_Jewelry m_mainJewelry;
    /// <summary>
    /// Single reused display object in View mode. It is created on the first click and removed when
    /// its source is discarded or consumed.
    /// </summary>
    private Sprite_Jewelry m_viewingObject;
    /// <summary>
    /// Pending equipment set edited in Equip mode. It is cloned from the character on enable and
    /// reverted to the character's set if a commit fails.
    /// </summary>
    private JewelryListData m_newEquippedJewelry;
    /// <summary>
    /// Set whenever the pending set changes. ToMode and OnDisable commit the set only while this is
    /// true.
    /// </summary>
    private bool m_equipEdited;
    /// <summary>
    /// Slot type whose empty slot was clicked last, or PS_None. A second click on the same type
    /// goes back to the general equipable filter.
    /// </summary>
    private PassiveSlot m_currentSlot;
    /// <summary>
    /// Bit mask of the elements that are shown. CE_All stands in for "no element chosen" and is
    /// restored when the last element is toggled off.
    /// </summary>
    private CardElement m_elementFilter = CardElement.CE_All;
    private short m_currentRace;
    /// <summary>
    /// Set by collection add/remove events so the grid is rebuilt on the next OnEnable instead of
    /// at once.
    /// </summary>
    private bool m_dirty_Cards;
    private bool m_awaken;
    private bool m_initialized;
    private bool m_filterActive;
    private bool m_cheatCombine;
    /// <summary>
    /// Callback run after a cheat combine finishes, or at once if the combine button is pressed
    /// with no main jewelry.
    /// </summary>
    private VoidDelegate m_afterCheatCombine;
    private FilterMode m_filterMode;
    private Mode m_mode;
    private GameObject m_equipMode;
    private GameObject m_combineMode;
    private GameObject m_viewMode;

    public Sprite_JewelryOpt()
    {
    }

    /// <summary>
    /// One-time setup: loads prefabs from Resources, caches child components and wires click
    /// handlers. Only the Equip page starts active, and the element filter frame starts hidden.
    /// </summary>
    private void ToAwake()
    {
        m_jewelryTemplate = Resources.Load("Prefabs/Main/Character/Passive", typeof(GameObject)) as GameObject;
        m_slotTemplate = Resources.Load("Prefabs/Main/Character/SlotObject", typeof(GameObject)) as GameObject;
        m_lockedTemplate = Resources.Load("Prefabs/Main/Character/Locked", typeof(GameObject)) as GameObject;
        m_descTemplate = Resources.Load("Prefabs/Main/Character/DescItem", typeof(GameObject)) as GameObject;
        m_equipMode = transform.Find("Equip").gameObject;
        m_combineMode = transform.Find("Combine").gameObject;
        m_viewMode = transform.Find("View").gameObject;
        // Each mode object gets a finish callback, so a tween that finishes in reverse deactivates
        // its object.
        RegisterTweenerEvent(m_equipMode);
        RegisterTweenerEvent(m_combineMode);
        RegisterTweenerEvent(m_viewMode);
        m_equipMode.SetActive(true);
        m_combineMode.SetActive(false);
        m_viewMode.SetActive(false);

        m_grid = transform.Find("Browser/Scroll/Grid").GetComponent<ExtenedUIGrid>();
        // The grid orders items with SortByElementLevel instead of by name.
        m_grid.onCustomSort = SortByElementLevel;
        m_panel = transform.Find("Browser/Scroll").GetComponent<UIPanel>();
        m_descGrid = transform.Find("FixPart/Description/Grid").GetComponent<UIGrid>();
        m_spaceLabel = transform.Find("FixPart/Label").GetComponent<UILabel>();

        // Initial Equip Page
        Transform root = transform.Find("Equip/Slots");
        // Slots 0-3 are rings, 4-5 bracers and 6 the necklace. The same layout is used by
        // InvalidateUnlockInfo, AddEquipSlot and Equip_OnSlotObjectClicked.
        root.Find("Slot0/Back").GetComponent<UIEventListener>().onClick += Equip_OnEmptyRingClicked;
        root.Find("Slot1/Back").GetComponent<UIEventListener>().onClick += Equip_OnEmptyRingClicked;
        root.Find("Slot2/Back").GetComponent<UIEventListener>().onClick += Equip_OnEmptyRingClicked;
        root.Find("Slot3/Back").GetComponent<UIEventListener>().onClick += Equip_OnEmptyRingClicked;
        root.Find("Slot4/Back").GetComponent<UIEventListener>().onClick += Equip_OnEmptyBracerClicked;
        root.Find("Slot5/Back").GetComponent<UIEventListener>().onClick += Equip_OnEmptyBracerClicked;
        root.Find("Slot6/Back").GetComponent<UIEventListener>().onClick += Equip_OnEmptyNecklaceClicked;

        Transform filter = transform.Find("Browser/Panel/Filter");
        filter.GetComponent<UIEventListener>().onClick += Filter_OnClicked;
        filter.Find("Frame/Nature").GetComponent<UIEventListener>().onClick += Filter_NatureClicked;
        filter.Find("Frame/Fire").GetComponent<UIEventListener>().onClick += Filter_FireClicked;
        filter.Find("Frame/Earth").GetComponent<UIEventListener>().onClick += Filter_EarthClicked;
        filter.Find("Frame/Water").GetComponent<UIEventListener>().onClick += Filter_WaterClicked;
        filter.Find("Frame/Dark").GetComponent<UIEventListener>().onClick += Filter_DarkClicked;
        filter.Find("Frame").gameObject.SetActive(false);
    }

    /// <summary>
    /// Awake and OnEnable both call ToAwake behind m_awaken, so setup runs exactly once, whichever
    /// of them runs first.
    /// </summary>
    private void Awake()
    {
        if (!m_awaken)
        {
            ToAwake();
            m_awaken = true;
        }
    }

    private void Start()
    {
        // Collection events only mark the grid dirty and refresh the space label. The costly
        // rebuild waits until the screen is enabled again.
        MainGameRoot.s_playerData.JewelryCollection.m_evt_JewelryAdded += OnJewelryAdded;
        MainGameRoot.s_playerData.JewelryCollection.m_evt_JewelryRemoved += OnJewelryRemoved;
    }

    private void Update()
    {
        // Logs each frame while the main combine jewelry has lost its grid source.
        Sprite_Jewelry jewelryScript = m_mainJewelry;

        if (jewelryScript != null)
        {
            if (jewelryScript.m_source == null)
            {
                Debug.Log("WTF");
            }
        }
    }

    /// <summary>
    /// Unsubscribes the same handlers added in Start, so the player data no longer holds this
    /// destroyed component.
    /// </summary>
    private void OnDestroy()
    {
        MainGameRoot.s_playerData.JewelryCollection.m_evt_JewelryAdded -= OnJewelryAdded;
        MainGameRoot.s_playerData.JewelryCollection.m_evt_JewelryRemoved -= OnJewelryRemoved;
    }

    private void OnEnable()
    {
        if (!m_awaken)
        {
            ToAwake();
            m_awaken = true;
        }

        // The character's race is cached for CheckRaceMatching in the equipable filters.
        CharacterField cf = DB_Character.GetCharacterFieldByID(MainGameRoot.s_playerData.CurrentCharacter.ID);
        m_currentRace = cf.m_raceID;

        // The grid is rebuilt on the first enable (scroll reset as well) or after the collection
        // changed while hidden.
        if (m_dirty_Cards || !m_initialized)
        {
            InvalidateData(!m_initialized);
            m_initialized = true;
            m_dirty_Cards = false;
        }

        // Fresh pending copy of the character's equipment. InvalidatePassiveInfo below reads it,
        // so it must be set first.
        m_newEquippedJewelry = MainGameRoot.s_playerData.CurrentCharacter.EquippedJewelry.Clone();

        InvalidatePassiveInfo();
        InvalidateUnlockInfo();

        // ToMode with the current mode re-initializes that page and plays its forward tween
        // without switching modes.
        ToMode(m_mode);
        transform.Find("Equip/Character").GetComponent<CharacterAtlasSelector>().SelectByField(cf);
    }

    /// <summary>
    /// Leaving the screen commits pending equipment edits, then drops every slot object. The grid
    /// views themselves stay alive.
    /// </summary>
    private void OnDisable()
    {
        // While the game is quitting the player data may already be gone, so no commit or cleanup
        // is tried.
        if (MainGameRoot.s_quiting)
        {
            return;
        }

        if (m_equipEdited)
        {
            CommitEquippedChange();
            m_equipEdited = false;
        }

        m_newEquippedJewelry.Clear();
        ClearEquipSlot();
        Combine_ClearSlot();
    }

    /// <summary>
    /// Marks the next combine or upgrade as a cheat. No server call is made, the upgrade
    /// confirmation is skipped, and onFinish runs when the combiner animation ends.
    /// </summary>
    public void EnableCheatCombine(VoidDelegate onFinish)
    {
        m_cheatCombine = true;
        m_afterCheatCombine = onFinish;
    }

    /// <summary>
    /// Public rebuild that keeps the current main jewelry's grid view alive, then reapplies the
    /// upgrade item filter. m_mainJewelry must be set before this is called.
    /// </summary>
    public void InvalidateItems()
    {
        InvalidateData(true, true);
        ListFilter_UpgradeItem(m_mainJewelry);
    }

    /// <summary>
    /// Updates the "Combine/Prob" number, and only in Combine mode. The number is hidden with no
    /// main, a non-levelable main, or a main at level 10 or above. It shows "0" when no materials
    /// are placed.
    /// </summary>
    private void Combine_RefreshProbability()
    {
        if (m_mode == Mode.Combine)
        {
            Transform tProb = transform.Find("Combine/Prob");
            UILabel prob = tProb.Find("Number").GetComponent<UILabel>();

            if (m_mainJewelry == null || !m_mainJewelry.m_field.m_levelable || m_mainJewelry.m_level >= 10)
            {
                tProb.gameObject.SetActive(false);
            }
            else if (m_slotObjects.Count == 0)
            {
                tProb.gameObject.SetActive(true);
                prob.text = "0";
            }
            else
            {
                tProb.gameObject.SetActive(true);

                JewelryField jf = m_mainJewelry.m_field;
                short baseLv = m_mainJewelry.m_level;
                float exp = 0;

                for (int i = 0, imax = m_slotObjects.Count; i < imax; i++)
                {
                    Sprite_JewelrySlot slotObj = m_slotObjects[i];
                    JewelryField ef = slotObj.m_field;
                    short matLv = slotObj.m_level;
                    short matStar = ef.m_star;
                    // Materials that share any element bit with the main jewelry count double.
                    float relationCoef = (jf.m_element & ef.m_element) != 0 ? 2 : 1;

                    // Example: two materials whose base exp is 100 each with m_expMul 1, one
                    // sharing an element: exp = 100*1*2 + 100*1*1 = 300, then divided by the
                    // main's m_expMul.
                    exp += DB_Curve.GetBaseJewelryExp(matLv, matStar)
                                    * ef.m_expMul * relationCoef;
                }

                exp /= jf.m_expMul;

                // The main jewelry's own base exp at its level is added to the material exp before
                // the curve lookup.
                float totalExp = (float)DB_Curve.GetBaseJewelryExp(baseLv, jf.m_star) + exp;

                // The curve result has the main's current level subtracted. The text then shows it
                // to two decimal places.
                float probability = DB_Curve.GetLevelUpProbability(jf.m_star, totalExp) - baseLv;

                prob.text = string.Format("{0:0.00}", probability);
            }
        }
    }

    /// <summary>
    /// Toggles the element picker frame with a 0.3 second fade. On hide, the frame is deactivated
    /// only after the fade ends, through Filter_OnFinish.
    /// </summary>
    private void Filter_OnClicked(GameObject go)
    {
        GameObject tFrame = transform.Find("Browser/Panel/Filter/Frame").gameObject;

        if (m_filterActive)
        {
            Alphator.Begin(tFrame, 1.0f, 0.0f, 0.3f, Filter_OnFinish);
        }
        else
        {
            tFrame.SetActive(true);
            Alphator.Begin(tFrame, 0.0f, 1.0f, 0.3f);
        }

        m_filterActive = !m_filterActive;
    }

    private void Filter_OnFinish()
    {
        transform.Find("Browser/Panel/Filter/Frame").gameObject.SetActive(false);
    }

    private void Filter_NatureClicked(GameObject go)
    {
        Filter_Click(CardElement.CE_Nature);
    }

    private void Filter_FireClicked(GameObject go)
    {
        Filter_Click(CardElement.CE_Fire);
    }

    private void Filter_EarthClicked(GameObject go)
    {
        Filter_Click(CardElement.CE_Earth);
    }

    private void Filter_WaterClicked(GameObject go)
    {
        Filter_Click(CardElement.CE_Water);
    }

    private void Filter_DarkClicked(GameObject go)
    {
        Filter_Click(CardElement.CE_Dark);
    }

    /// <summary>
    /// Treats elements as bit flags. From CE_All, the first click selects only that element; later
    /// clicks toggle one bit. Example: All, Fire gives Fire; then Water gives Fire|Water; then Fire
    /// gives Water; then Water gives 0, which falls back to All.
    /// </summary>
    private void Filter_Click(CardElement element)
    {
        if (m_elementFilter == CardElement.CE_All)
        {
            m_elementFilter = element;
        }
        else
        {
            m_elementFilter ^= element;
            if (m_elementFilter == 0)
            {
                m_elementFilter = CardElement.CE_All;
            }
        }

        Transform trFrame = transform.Find("Browser/Panel/Filter/Frame");

        // Change color
        trFrame.Find("Nature").GetComponent<UISprite>().color = ((m_elementFilter & CardElement.CE_Nature) == 0) ? UITools.halfColor : UITools.whiteColor;
        trFrame.Find("Fire").GetComponent<UISprite>().color = ((m_elementFilter & CardElement.CE_Fire) == 0) ? UITools.halfColor : UITools.whiteColor;
        trFrame.Find("Earth").GetComponent<UISprite>().color = ((m_elementFilter & CardElement.CE_Earth) == 0) ? UITools.halfColor : UITools.whiteColor;
        trFrame.Find("Water").GetComponent<UISprite>().color = ((m_elementFilter & CardElement.CE_Water) == 0) ? UITools.halfColor : UITools.whiteColor;
        trFrame.Find("Dark").GetComponent<UISprite>().color = ((m_elementFilter & CardElement.CE_Dark) == 0) ? UITools.halfColor : UITools.whiteColor;

        // Invalidate Items
        switch (m_filterMode)
        {
            case FilterMode.All:
                ListFilter_EnableAll();
                break;
            case FilterMode.Consumable:
                ListFilter_Consumable(m_mainJewelry);
                break;
            case FilterMode.Equipable:
                ListFilter_Equipable();
                break;
            case FilterMode.EquipableWithSlot:
                ListFilter_Equipable(m_currentSlot);
                break;
            case FilterMode.Levelable:
                ListFilter_Levelable();
                break;
            case FilterMode.UpgradeItem:
                ListFilter_UpgradeItem(m_mainJewelry);
                break;
        }
    }

    /// <summary>
    /// Grid comparator built as a weighted sum. Element difference counts most, then equip slot, id
    /// and level, with the last three reversed. Example: same element and slot, ids 5 and 3, so
    /// (3-5)*0x40 = -128 and the id-5 item sorts first.
    /// </summary>
    private int SortByElementLevel(Transform t1, Transform t2)
    {
        Sprite_Jewelry s1 = t1.GetComponent<Sprite_Jewelry>();
        Sprite_Jewelry s2 = t2.GetComponent<Sprite_Jewelry>();

        return (int)(s1.m_field.m_element - s2.m_field.m_element) * 0x10000 +
               (int)(s2.m_field.m_equipSlot - s1.m_field.m_equipSlot) * 0x200 +
               (int)(s2.m_field.m_id - s1.m_field.m_id) * 0x40 +
               (int)(s2.m_level - s1.m_level);
    }

    /// <summary>
    /// Each step runs only if the one before succeeded: the pending set must be owned and allowed
    /// for the character, then the server must accept it, and only then is it written to local
    /// player data.
    /// </summary>
    private void CommitEquippedChange()
    {
        PlayerData playerData = MainGameRoot.s_playerData;
        bool result = false;
        if ((m_newEquippedJewelry.IsSubsetOf(playerData.JewelryCollection)) &&
             playerData.CurrentCharacter.IsAvailable(m_newEquippedJewelry) &&
             ServerFactory.GetServer().CommitEquippedJewelry(MainGameRoot.s_playerGuid, m_newEquippedJewelry) &&
             playerData.CommitEquippedJewelry(m_newEquippedJewelry))
        {
            result = true;
        }

        // On any failure the pending set goes back to the character's current equipment, so the UI
        // never keeps unsaved changes.
        if (!result)
        {
            m_newEquippedJewelry = playerData.CurrentCharacter.EquippedJewelry.Clone();
        }
    }

    /// <summary>
    /// Destroys every grid view, except the main jewelry's source when keepMainJewelry is set. It
    /// then creates one view per owned copy of each key whose id exists in DB_Jewelry. The reset
    /// flag also springs the scroll panel back to the top.
    /// </summary>
    public void InvalidateData(bool reset, bool keepMainJewelry = false)
    {
        PlayerData playerData = MainGameRoot.s_playerData;
        JewelryData ownedJewelry = playerData.JewelryCollection;

        foreach (var kv in m_jewelryMultiMap)
        {
            foreach (Sprite_Jewelry sj in kv.Value)
            {
                if (!keepMainJewelry || m_mainJewelry == null || m_mainJewelry.m_source != sj)
                {
                    // Unparenting first takes the object out of the grid at once. Destroy itself
                    // is deferred to the end of the frame, so Reposition would still see it.
                    sj.transform.parent = null;
                    Destroy(sj.gameObject);
                }
            }

            kv.Value.Clear();
        }

        m_jewelryMultiMap.Clear();

        foreach (var kv in ownedJewelry.m_jewelryMap)
        {
            int id_level = kv.Key;
            short id;
            short level;
            JewelryData.GetIDLevelFromKey(id_level, out id, out level);

            if (DB_Jewelry.JewelryMap.ContainsKey(id))
            {
                int first = 0;
                // A kept main source goes back in as the first view of its key, and creation
                // starts at 1. Example: a count of 3 whose key matches keeps the old view and adds
                // two new ones.
                if (keepMainJewelry && m_mainJewelry != null && m_mainJewelry.m_source != null &&
                    JewelryData.GetKeyFromIDLevel(m_mainJewelry.m_source.m_field.m_id, m_mainJewelry.m_source.m_level) == id_level)
                {
                    AddToMultiMap(id_level, m_mainJewelry.m_source);
                    first = 1;
                }

                // kv.Value is the owned count for this id/level key.
                for (int count = first; count < kv.Value; count++)
                {
                    JewelryField jf = DB_Jewelry.JewelryMap[id];
                    GameObject go = UITools.AddGameObject(m_jewelryTemplate, m_grid.transform);
                    Sprite_Jewelry js = go.GetComponent<Sprite_Jewelry>();
                    js.SetInfo(jf, level);
                    js.transform.localScale = new Vector3(0.28f, 0.28f, 0.28f);

                    // Grid views report clicks to OnJewelryClicked through LongPressListener, not
                    // UIEventListener.
                    go.GetComponent<LongPressListener>().m_onClick += OnJewelryClicked;
                    AddToMultiMap(id_level, js);
                }
            }
        }

        // The space label shows the owned count over the level-based jewelry limit. OnJewelryAdded
        // and OnJewelryRemoved build the same text.
        m_spaceLabel.text = "飾品空間 " + MainGameRoot.s_playerData.JewelryCollection.m_count + "/" + DB_Curve.GetJewelryLimitBylevel(playerData.Level);

        m_grid.Reposition();
        if (reset)
        {
            SpringPanel.Begin(m_panel.gameObject, Vector3.zero, 13).strength = 8;
        }
    }

    /// <summary>
    /// Destroys all Equip-mode slot objects and empties the per-type lists. The Equipped flags on
    /// grid views are left as they are.
    /// </summary>
    private void ClearEquipSlot()
    {
        foreach (var kv in m_slotObjectsMultiMap)
        {
            foreach (Sprite_JewelrySlot slotObj in kv.Value)
            {
                slotObj.transform.parent = null;
                Destroy(slotObj.gameObject);
            }

            kv.Value.Clear();
        }

        m_slotObjectsMultiMap.Clear();
    }

    /// <summary>
    /// Rebuilds the Equip slots from the character's committed equipment, which also discards any
    /// pending edits. For each equipped key it takes the first view of that key that is not yet
    /// Equipped. AddEquipSlot sets the flag, so two equipped copies of one key land on two
    /// different views.
    /// </summary>
    private void InvalidateEquipSlot()
    {
        PlayerData playerData = MainGameRoot.s_playerData;
        m_newEquippedJewelry = playerData.CurrentCharacter.EquippedJewelry.Clone();

        ClearEquipSlot();

        List<List<int>> doubleJewelryList = m_newEquippedJewelry.ToDoubleList();
        foreach (List<int> slotList in doubleJewelryList)
        {
            foreach (int id_level in slotList)
            {
                List<Sprite_Jewelry> jewelryScripts;
                if (m_jewelryMultiMap.TryGetValue(id_level, out jewelryScripts))
                {
                    foreach (Sprite_Jewelry sj in jewelryScripts)
                    {
                        if (!sj.Equipped)
                        {
                            AddEquipSlot(sj);
                            break;
                        }
                    }
                }
                else
                {
                    Debug.Log("Cannot find the key " + id_level + " in InvalidateEquipSlot");
                }
            }
        }
    }

    /// <summary>
    /// Clears Equipped on every grid view, then sets it again for the target mode. Equip mode
    /// places slot objects; Combine and View mode only flag views so they cannot be consumed or
    /// placed.
    /// </summary>
    private void InvalidateEquipInfo(Mode mode)
    {

        foreach (var kv in m_jewelryMultiMap)
        {
            foreach (Sprite_Jewelry sj in kv.Value)
            {
                sj.Equipped = false;
            }
        }

        if (mode == Mode.Equip)
        {
            InvalidateEquipSlot();
        }
        else if (mode == Mode.Combine || mode == Mode.View)
        {
            JewelryData equippedJewelry = MainGameRoot.s_playerData.GetEquippedJewelry();

            foreach (var kv in equippedJewelry.m_jewelryMap)
            {
                List<Sprite_Jewelry> jewelryScripts;
                if (m_jewelryMultiMap.TryGetValue(kv.Key, out jewelryScripts))
                {
                    // The first N views of each equipped key are flagged, with N the equipped
                    // count. The list must therefore hold at least N views.
                    for (int i = 0; i < kv.Value; i++)
                    {
                        jewelryScripts[i].Equipped = true;
                    }
                }
                else
                {
                    Debug.Log("Cannot find the key " + kv.Key + " in InvalidateEquipInfo");
                }
            }
        }
    }

    /// <summary>
    /// Adds or removes a "Locked" child on each of the seven Equip slots. The check comes from the
    /// character's talent attributes, with an index counted within each slot type (ring 0-3, bracer
    /// 0-1, necklace 0).
    /// </summary>
    private void InvalidateUnlockInfo()
    {
        CharacterAttribute cAttr = MainGameRoot.s_playerData.CurrentCharacter.ConvertTalentToAttribute();

        for (int uSlotIndex = 0; uSlotIndex < 7; uSlotIndex++)
        {
            bool unlocked = false;
            if (uSlotIndex < 4)
            {
                unlocked = cAttr.GetSlotAvailable(PassiveSlot.PS_Ring, uSlotIndex);
            }
            else if (uSlotIndex < 6)
            {
                unlocked = cAttr.GetSlotAvailable(PassiveSlot.PS_Bracer, uSlotIndex - 4);
            }
            else if (uSlotIndex < 7)
            {
                unlocked = cAttr.GetSlotAvailable(PassiveSlot.PS_Necklace, uSlotIndex - 6);
            }

            Transform trSlot = transform.Find("Equip/Slots/Slot" + uSlotIndex);
            Transform trLock = trSlot.Find("Locked");
            if (unlocked)
            {
                if (trLock != null)
                {
                    // Locked children are only added when missing and destroyed when unlocked, so
                    // calling this again does not stack overlays.
                    Destroy(trLock.gameObject);
                }
            }
            else
            {
                if (trLock == null)
                {
                    trLock = Instantiate(m_lockedTemplate).transform;
                    trLock.name = "Locked";
                    trLock.gameObject.SetActive(true);
                    trLock.SetParent(trSlot, false);
                }
            }
        }
    }

    /// <summary>
    /// Rebuilds the passive description list from the pending equipment set, so the list shows
    /// edits before they are committed.
    /// </summary>
    private void InvalidatePassiveInfo()
    {
        foreach (Transform t in m_descGrid.transform)
        {
            Destroy(t.gameObject);
        }
        // Destroy is deferred, so the children are also detached to leave the grid empty before
        // new items are added and Reposition runs.
        m_descGrid.transform.DetachChildren();

        List<FixData.PassivePack> passiveList = new List<FixData.PassivePack>();
        m_newEquippedJewelry.ToPassivePack(ref passiveList);

        List<float> passiveEffective = new List<float>();
        // passiveEffective is filled in the same order as passiveList, and the loop reads both
        // with the same index i.
        FixData.ComputePassiveEffective(passiveList, ref passiveEffective);

        for (int i = 0, imax = passiveList.Count; i < imax; ++i)
        {
            FixData.PassivePack passivePack = passiveList[i];
            PassiveField passiveField = DB_Passive.PassiveMap.ContainsKey(passivePack.m_passiveID)
                                        ? DB_Passive.PassiveMap[passivePack.m_passiveID]
                                        : null;

            GameObject go = GameObject.Instantiate(m_descTemplate) as GameObject;
            go.SetActive(true);

            TooltipsObject to = go.GetComponent<TooltipsObject>();
            to.SetText(Functions.GetPassiveString(passiveField, passiveEffective[i]));
            to.m_refPos = gameObject;
            to.SetFixWidth(300);

            go.GetComponent<UISprite>().spriteName = "Icon" + Functions.ConvertToElementString(passiveField.m_element);
            go.transform.Find("Label").GetComponent<UILabel>().text = passiveField.m_name + " " + passivePack.m_level;
            go.transform.SetParent(m_descGrid.transform, false);
        }

        m_descGrid.Reposition();
    }

    /// <summary>
    /// Appends value to the list for key, creating the list on the first use of that key.
    /// </summary>
    private void AddToMultiMap(int key, Sprite_Jewelry value)
    {
        if (m_jewelryMultiMap.ContainsKey(key))
        {
            m_jewelryMultiMap[key].Add(value);
        }
        else
        {
            var t = new List<Sprite_Jewelry>();
            t.Add(value);
            m_jewelryMultiMap.Add(key, t);
        }
    }

    /// <summary>
    /// Returns false when the key is absent or the view is not in its list. Combine code relies on
    /// this to decide whether to move the view to its new key.
    /// </summary>
    private bool RemoveFromMultiMap(int key, Sprite_Jewelry value)
    {
        if (m_jewelryMultiMap.ContainsKey(key))
        {
            return m_jewelryMultiMap[key].Remove(value);
        }

        return false;
    }

    /// <summary>
    /// View-mode filter: every item matching the element mask is active.
    /// </summary>
    private void ListFilter_EnableAll()
    {
        m_filterMode = FilterMode.All;

        // Enable all jewelry that match the element filter
        foreach (var kv in m_jewelryMultiMap)
        {
            foreach (Sprite_Jewelry js in kv.Value)
            {
                if ((js.m_field.m_element & m_elementFilter) != 0)
                {
                    js.GetComponent<ActiveControl>().Layer_0 = true;
                }
                else
                {
                    js.GetComponent<ActiveControl>().Layer_0 = false;
                }
            }
        }

        m_grid.Reposition();
        SpringPanel.Begin(m_panel.gameObject, Vector3.zero, 13);
    }

    /// <summary>
    /// General equip filter: items with a real equip slot (not PS_None or PS_Medal) that match the
    /// element mask and the character's race. It also clears the slot-type selection and every
    /// "Selected" highlight.
    /// </summary>
    private void ListFilter_Equipable()
    {
        m_filterMode = FilterMode.Equipable;

        // Disable jewelry by criteria
        foreach (var kv in m_jewelryMultiMap)
        {
            foreach (Sprite_Jewelry js in kv.Value)
            {
                JewelryField jf = js.m_field;
                if (jf.m_equipSlot != PassiveSlot.PS_None &&
                     jf.m_equipSlot != PassiveSlot.PS_Medal &&
                     (js.m_field.m_element & m_elementFilter) != 0 &&
                     jf.CheckRaceMatching(m_currentRace))
                {
                    js.GetComponent<ActiveControl>().Layer_0 = true;
                }
                else
                {
                    js.GetComponent<ActiveControl>().Layer_0 = false;
                }
            }
        }

        m_grid.Reposition();

        m_currentSlot = PassiveSlot.PS_None;
        for (int i = 0; i < 7; i++)
        {
            transform.Find("Equip/Slots/Slot" + i + "/Selected").gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Equip filter for one slot type. It also highlights that type's UI slots through a bit mask
    /// over the seven slots.
    /// </summary>
    private void ListFilter_Equipable(PassiveSlot type)
    {
        m_filterMode = FilterMode.EquipableWithSlot;

        foreach (var kv in m_jewelryMultiMap)
        {
            foreach (Sprite_Jewelry js in kv.Value)
            {
                JewelryField jf = js.m_field;
                if (jf.m_equipSlot == type &&
                     (js.m_field.m_element & m_elementFilter) != 0 &&
                     jf.CheckRaceMatching(m_currentRace))
                {
                    js.GetComponent<ActiveControl>().Layer_0 = true;
                }
                else
                {
                    js.GetComponent<ActiveControl>().Layer_0 = false;
                }
            }
        }

        m_grid.Reposition();
        SpringPanel.Begin(m_panel.gameObject, Vector3.zero, 13);

        m_currentSlot = type;
        int mask = 0;

        switch (type)
        {
            case PassiveSlot.PS_Ring:
                // Mask bits match the UI slots: 0xF covers slots 0-3, 0x30 slots 4-5, 0x40 slot 6.
                mask = 0xF;
                break;
            case PassiveSlot.PS_Bracer:
                mask = 0x30;
                break;
            case PassiveSlot.PS_Necklace:
                mask = 0x40;
                break;
        }

        for (int i = 0; i < 7; i++)
        {
            // Tests bit i. Example for bracers, 0x30: i=4 gives 0x30>>4 = 3, odd, so on; i=3 gives
            // 6, even, so off.
            transform.Find("Equip/Slots/Slot" + i + "/Selected").gameObject.SetActive((mask >> i) % 2 != 0);
        }
    }

    /// <summary>
    /// Combine filter when no main is chosen: items that are levelable or upgradeable and match the
    /// element mask.
    /// </summary>
    private void ListFilter_Levelable()
    {
        m_filterMode = FilterMode.Levelable;

        foreach (var kv in m_jewelryMultiMap)
        {
            foreach (Sprite_Jewelry js in kv.Value)
            {
                JewelryField jf = js.m_field;
                if ((jf.m_levelable || jf.m_upgradeable) &&
                    (js.m_field.m_element & m_elementFilter) != 0)
                {
                    js.GetComponent<ActiveControl>().Layer_0 = true;
                }
                else
                {
                    js.GetComponent<ActiveControl>().Layer_0 = false;
                }
            }
        }

        m_grid.Reposition();
        SpringPanel.Begin(m_panel.gameObject, Vector3.zero, 13);
    }

    /// <summary>
    /// Leveling filter: items the main jewelry's field accepts through CanConsume and that match
    /// the element mask. baseJewelry must not be null.
    /// </summary>
    private void ListFilter_Consumable(Sprite_Jewelry baseJewelry)
    {
        m_filterMode = FilterMode.Consumable;

        int group = baseJewelry.m_field.m_group;

        foreach (var kv in m_jewelryMultiMap)
        {
            foreach (Sprite_Jewelry js in kv.Value)
            {
                JewelryField jf = js.m_field;
                if (baseJewelry.m_field.CanConsume(jf) &&
                    (js.m_field.m_element & m_elementFilter) != 0)
                {
                    js.GetComponent<ActiveControl>().Layer_0 = true;
                }
                else
                {
                    js.GetComponent<ActiveControl>().Layer_0 = false;
                }
            }
        }

        m_grid.Reposition();
        SpringPanel.Begin(m_panel.gameObject, Vector3.zero, 13);
    }

    /// <summary>
    /// Upgrade filter: only items whose id is in the main jewelry's m_upgradeItem list and that
    /// match the element mask.
    /// </summary>
    private void ListFilter_UpgradeItem(Sprite_Jewelry baseJewelry)
    {
        m_filterMode = FilterMode.UpgradeItem;

        List<short> itemIDList = baseJewelry.m_field.m_upgradeItem;

        foreach (var kv in m_jewelryMultiMap)
        {
            foreach (Sprite_Jewelry js in kv.Value)
            {
                JewelryField jf = js.m_field;
                if (itemIDList.Contains(jf.m_id) &&
                     (js.m_field.m_element & m_elementFilter) != 0)
                {
                    js.GetComponent<ActiveControl>().Layer_0 = true;
                }
                else
                {
                    js.GetComponent<ActiveControl>().Layer_0 = false;
                }
            }
        }

        m_grid.Reposition();
        SpringPanel.Begin(m_panel.gameObject, Vector3.zero, 13);
    }

    /// <summary>
    /// The overloads that take a key or a view only supply id and level. The placement itself is
    /// done by the three-argument overload.
    /// </summary>
    private int AddEquipSlot(Sprite_Jewelry source)
    {
        return AddEquipSlot(source.m_field.m_id, source.m_level, source);
    }

    private int AddEquipSlot(int key, Sprite_Jewelry source)
    {
        short id;
        short level;
        JewelryData.GetIDLevelFromKey(key, out id, out level);
        return AddEquipSlot(id, level, source);
    }

    /// <summary>
    /// Places a slot object for source in the next free UI slot of its type and marks the view
    /// Equipped. Returns the UI slot index, or -1 when the view is already equipped or has no equip
    /// slot. The caller must have updated m_newEquippedJewelry already.
    /// </summary>
    private int AddEquipSlot(short id, short level, Sprite_Jewelry source)
    {
        if (!source.Equipped)
        {
            PassiveSlot equipSlot = source.m_field.m_equipSlot;

            if (equipSlot != PassiveSlot.PS_None)
            {
                List<Sprite_JewelrySlot> equipSlotList = null;
                if (m_slotObjectsMultiMap.ContainsKey(equipSlot))
                {
                    equipSlotList = m_slotObjectsMultiMap[equipSlot];
                }
                else
                {
                    equipSlotList = new List<Sprite_JewelrySlot>();
                    m_slotObjectsMultiMap.Add(equipSlot, equipSlotList);
                }

                // The UI index is the count within this type plus the type's offset. Example: a
                // second bracer gives 1 + 4 = 5.
                int index = equipSlotList.Count;
                if (equipSlot == PassiveSlot.PS_Bracer)
                {
                    index += 4;
                }
                else if (equipSlot == PassiveSlot.PS_Necklace)
                {
                    index += 6;
                }

                GameObject go = GameObject.Instantiate(m_slotTemplate) as GameObject;
                Sprite_JewelrySlot slotObj = go.GetComponent<Sprite_JewelrySlot>();
                slotObj.transform.SetParent(transform.Find("Equip/Slots/Slot" + index), false);
                slotObj.SetInfo(source);
                slotObj.gameObject.SetActive(true);
                slotObj.GetComponent<LongPressListener>().m_onClick += Equip_OnSlotObjectClicked;

                equipSlotList.Add(slotObj);
                source.Equipped = true;

                // Once the last slot of a type is filled (3, 5 or 6), or the next slot is locked,
                // the screen goes back to the general equip filter.
                if (index == 3 || index == 5 || index == 6 ||
                     transform.Find("Equip/Slots/Slot" + (index + 1) + "/Locked") != null)
                {
                    ListFilter_Equipable();
                }

                return index;
            }
        }

        return -1;
    }

    private int AddCombineSlot(Sprite_Jewelry source)
    {
        return AddCombineSlot(source.m_field.m_id, source.m_level, source);
    }

    private int AddCombineSlot(int key, Sprite_Jewelry source)
    {
        short id;
        short level;
        JewelryData.GetIDLevelFromKey(key, out id, out level);
        return AddCombineSlot(id, level, source);
    }

    /// <summary>
    /// Adds source as a leveling material in the next of the four combine positions and marks it
    /// Using. It then updates the probability. Returns the position, or -1 when the view is
    /// equipped or four materials are already placed.
    /// </summary>
    private int AddCombineSlot(short id, short level, Sprite_Jewelry source)
    {
        if (!source.Equipped && m_slotObjects.Count < 4)
        {
            PassiveSlot equipSlot = source.m_field.m_equipSlot;

            int index = m_slotObjects.Count;

            GameObject go = GameObject.Instantiate(m_slotTemplate) as GameObject;
            Sprite_JewelrySlot slotObj = go.GetComponent<Sprite_JewelrySlot>();
            slotObj.transform.SetParent(transform.Find("Combine/Slots/Slot" + index), false);
            slotObj.SetInfo(source);
            slotObj.gameObject.SetActive(true);
            source.Using = true;
            slotObj.GetComponent<LongPressListener>().m_onClick += Combine_OnSlotClicked;

            m_slotObjects.Add(slotObj);
            Combine_RefreshProbability();

            return index;
        }

        return -1;
    }

    /// <summary>
    /// Returns the main jewelry and every material to the grid by clearing Using, then destroys the
    /// combine copies. Hint slots have no source and are simply removed.
    /// </summary>
    private void Combine_ClearSlot()
    {
        if (m_mainJewelry != null)
        {
            // m_source is dereferenced without a check here, unlike the slot loop below.
            m_mainJewelry.m_source.Using = false;
            UITools.RemoveGameObject(m_mainJewelry.gameObject);
            m_mainJewelry = null;
        }

        foreach (Sprite_JewelrySlot slotObj in m_slotObjects)
        {
            if (slotObj.m_source != null)
            {
                slotObj.m_source.Using = false;
            }

            UITools.RemoveGameObject(slotObj.gameObject);
        }

        m_slotObjects.Clear();
        Combine_RefreshProbability();
    }

    /// <summary>
    /// Fills combine positions with grey hint slots, one per required upgrade item, at level 1. IDs
    /// missing from DB_Jewelry still advance the counter, so each hint keeps the position of its
    /// item in the list.
    /// </summary>
    private void Combine_BuildHint(Sprite_Jewelry jewelryScript)
    {
        int counter = 0;

        foreach (short itemID in jewelryScript.m_field.m_upgradeItem)
        {
            Transform parent = transform.Find("Combine/Slots/Slot" + counter);
            if (parent != null && DB_Jewelry.JewelryMap.ContainsKey(itemID))
            {
                GameObject go = UITools.AddGameObject(m_slotTemplate, parent);
                Sprite_JewelrySlot slotObj = go.GetComponent<Sprite_JewelrySlot>();
                slotObj.SetInfo(DB_Jewelry.JewelryMap[itemID], 1);
                slotObj.Hint = true;

                m_slotObjects.Add(slotObj);
            }

            counter++;
        }

        Combine_RefreshProbability();
    }

    /// <summary>
    /// Removes all material and hint slots without touching the main jewelry, releasing any filled
    /// sources.
    /// </summary>
    private void Combine_CancelHint()
    {
        foreach (Sprite_JewelrySlot slotObj in m_slotObjects)
        {
            if (slotObj.m_source != null)
            {
                slotObj.m_source.Using = false;
            }

            UITools.RemoveGameObject(slotObj.gameObject);
        }

        m_slotObjects.Clear();
        Combine_RefreshProbability();
    }

    /// <summary>
    /// Leveling sub-mode: bright "Combine" button, no hints, and the grid filtered to items the
    /// main can consume.
    /// </summary>
    private void Combine_EnterLevelingMode()
    {
        UISprite uCombine = transform.Find("Combine/Combine").GetComponent<UISprite>();

        uCombine.spriteName = "Combine";
        uCombine.color = Color.white;
        Combine_CancelHint();
        ListFilter_Consumable(m_mainJewelry);
    }

    /// <summary>
    /// Upgrade sub-mode: bright "Upgrade" button, hint slots for the required items, and the grid
    /// filtered to those items.
    /// </summary>
    private void Combine_EnterUpgradingMode(Sprite_Jewelry jewelryScript)
    {
        UISprite uCombine = transform.Find("Combine/Combine").GetComponent<UISprite>();
        uCombine.spriteName = "Upgrade";
        uCombine.color = Color.white;
        Combine_BuildHint(jewelryScript);
        ListFilter_UpgradeItem(m_mainJewelry);
    }

    /// <summary>
    /// Used when the main can neither level further nor upgrade: the button is dimmed and the
    /// consumable filter still applies.
    /// </summary>
    private void Combine_EnterNothingMode()
    {
        UISprite uCombine = transform.Find("Combine/Combine").GetComponent<UISprite>();
        uCombine.spriteName = "Upgrade";
        uCombine.color = new Color(0.2f, 0.2f, 0.2f);
        Combine_CancelHint();
        ListFilter_Consumable(m_mainJewelry);
    }

    /// <summary>
    /// Clears the main jewelry and all slots and returns to the levelable/upgradeable filter. Both
    /// ToMode and a click on the main jewelry use this.
    /// </summary>
    private void Combine_LeaveMode()
    {
        UISprite uCombine = transform.Find("Combine/Combine").GetComponent<UISprite>();

        uCombine.spriteName = "Combine";
        uCombine.color = new Color(0.2f, 0.2f, 0.2f);
        Combine_ClearSlot();
        ListFilter_Levelable();
    }

    private void OnJewelryAdded()
    {
        m_dirty_Cards = true;
        PlayerData playerData = MainGameRoot.s_playerData;
        m_spaceLabel.text = "飾品空間 " + playerData.JewelryCollection.m_count + "/" + DB_Curve.GetJewelryLimitBylevel(playerData.Level);
    }

    private void OnJewelryRemoved()
    {
        m_dirty_Cards = true;
        PlayerData playerData = MainGameRoot.s_playerData;
        m_spaceLabel.text = "飾品空間 " + playerData.JewelryCollection.m_count + "/" + DB_Curve.GetJewelryLimitBylevel(playerData.Level);
    }

    /// <summary>
    /// Dispatches a grid click by mode. Equip places the piece if the character accepts it. Combine
    /// either picks the main jewelry or adds a material. View shows the piece in the viewer.
    /// </summary>
    private void OnJewelryClicked(GameObject gameObj)
    {
        Sprite_Jewelry jewelryScript = gameObj.GetComponent<Sprite_Jewelry>();

        if (m_mode == Mode.Equip)
        {
            if (!jewelryScript.Equipped)
            {
                short id = jewelryScript.m_field.m_id;
                short rarity = jewelryScript.m_level;

                // EquipJewelry decides whether the piece fits and updates m_newEquippedJewelry.
                // The slot object is created only on success.
                if (MainGameRoot.s_playerData.CurrentCharacter.EquipJewelry(m_newEquippedJewelry, jewelryScript.m_field.m_equipSlot, id, rarity))
                {
                    AddEquipSlot(jewelryScript);
                    InvalidatePassiveInfo();
                    m_equipEdited = true;
                    SoundPlayer.Play("03_Character/EquipOn", 3);
                }
            }
        }
        else if (m_mode == Mode.Combine)
        {
            if (!jewelryScript.Using)
            {
                if (m_mainJewelry == null)
                {
                    // Only a levelable or upgradeable piece can become the main. Its copy is shown
                    // in "Combine/Position" and its grid view is marked Using.
                    if (jewelryScript.m_field.m_levelable ||
                         jewelryScript.m_field.m_upgradeable)
                    {
                        GameObject go = GameObject.Instantiate(m_jewelryTemplate) as GameObject;
                        go.SetActive(true);
                        go.transform.SetParent(transform.Find("Combine/Position"), false);
                        m_mainJewelry = go.GetComponent<Sprite_Jewelry>();
                        m_mainJewelry.SetInfo(jewelryScript);
                        m_mainJewelry.GetComponent<LongPressListener>().m_onClick += Combine_OnMainJewelryClicked;
                        jewelryScript.Using = true;

                        // Below level 10, levelable pieces take leveling. Otherwise upgradeable
                        // ones go to upgrading, and the rest to the nothing mode.
                        if (jewelryScript.m_field.m_levelable && jewelryScript.m_level < 10)
                        {
                            Combine_EnterLevelingMode();
                        }
                        else if (jewelryScript.m_field.m_upgradeable)
                        {
                            Combine_EnterUpgradingMode(jewelryScript);
                        }
                        else
                        {
                            Combine_EnterNothingMode();
                        }

                        SoundPlayer.Play("03_Character/EquipOn", 3);
                    }
                }
                else
                {
                    if (m_mainJewelry.m_field.m_levelable && m_mainJewelry.m_level < 10)
                    {
                        if (m_slotObjects.Count < 4)
                        {
                            // Group 0 on either side matches any group. Otherwise the material's
                            // group must equal the main's.
                            if (jewelryScript.m_field.m_group == m_mainJewelry.m_field.m_group ||
                                 jewelryScript.m_field.m_group == 0 || m_mainJewelry.m_field.m_group == 0)
                            {
                                AddCombineSlot(jewelryScript);
                            }
                        }
                    }
                    else if (m_mainJewelry.m_field.m_upgradeable)
                    {
                        // In upgrade mode the click fills the first empty hint with the same id
                        // and level. A hint's level is 1, so only level-1 pieces match.
                        foreach (Sprite_JewelrySlot slotObj in m_slotObjects)
                        {
                            if (slotObj.Hint &&
                                 slotObj.m_field.m_id == jewelryScript.m_field.m_id &&
                                 slotObj.m_level == jewelryScript.m_level)
                            {
                                slotObj.SetSource(jewelryScript);
                                jewelryScript.Using = true;
                                slotObj.Hint = false;
                                break;
                            }
                        }
                    }

                    // The sound plays even when the click added nothing.
                    SoundPlayer.Play("03_Character/EquipOn", 3);
                }
            }
        }
        else
        {
            if (m_viewingObject == null)
            {
                // The viewer object is created once, then reused and refilled on each View click.
                GameObject go = UITools.AddGameObject(m_jewelryTemplate, transform.Find("View/Position"));
                m_viewingObject = go.GetComponent<Sprite_Jewelry>();
            }

            m_viewingObject.SetInfo(jewelryScript);
            SoundPlayer.Play("03_Character/EquipOn", 3);
        }
    }

    #region Toggle Mode

    public void OnEquipClick()
    {
        if (m_mode != Mode.Equip)
        {
            ToMode(Mode.Equip);
        }
    }

    public void OnCombineClick()
    {
        if (m_mode != Mode.Combine)
        {
            ToMode(Mode.Combine);
        }
    }

    public void OnViewClick()
    {
        if (m_mode != Mode.View)
        {
            ToMode(Mode.View);
        }
    }

    #endregion

    #region Equip Logic

    /// <summary>
    /// Clicks on empty ring slots toggle between the ring-only filter and the general equip filter.
    /// Locked slots ignore the click. The bracer and necklace handlers below do the same for their
    /// types.
    /// </summary>
    private void Equip_OnEmptyRingClicked(GameObject gameObj)
    {
        if (gameObj.transform.parent.Find("Locked") == null)
        {
            if (m_currentSlot == PassiveSlot.PS_Ring)
            {
                ListFilter_Equipable();
            }
            else
            {
                ListFilter_Equipable(PassiveSlot.PS_Ring);
            }
        }
    }

    private void Equip_OnEmptyBracerClicked(GameObject gameObj)
    {
        if (gameObj.transform.parent.Find("Locked") == null)
        {
            if (m_currentSlot == PassiveSlot.PS_Bracer)
            {
                ListFilter_Equipable();
            }
            else
            {
                ListFilter_Equipable(PassiveSlot.PS_Bracer);
            }
        }
    }

    private void Equip_OnEmptyNecklaceClicked(GameObject gameObj)
    {
        if (gameObj.transform.parent.Find("Locked") == null)
        {
            if (m_currentSlot == PassiveSlot.PS_Necklace)
            {
                ListFilter_Equipable();
            }
            else
            {
                ListFilter_Equipable(PassiveSlot.PS_Necklace);
            }
        }
    }

    /// <summary>
    /// Unequips a placed piece and shifts the later slot objects of the same type back by one UI
    /// slot. The UI list and the pending data list are assumed to be in the same order, so index i
    /// removes the matching pending entry.
    /// </summary>
    private void Equip_OnSlotObjectClicked(GameObject gameObj)
    {
        Sprite_JewelrySlot slotObj = gameObj.GetComponent<Sprite_JewelrySlot>();
        int id_level = JewelryData.GetKeyFromIDLevel(slotObj.m_field.m_id, slotObj.m_level);
        PassiveSlot slot = slotObj.m_field.m_equipSlot;
        List<Sprite_JewelrySlot> equipSlots = m_slotObjectsMultiMap[slot];
        List<int> equipSlotList = m_newEquippedJewelry.SelectList(slot);

        int offset = 0;

        if (slot == PassiveSlot.PS_Necklace)
        {
            offset += 6;
        }
        else if (slot == PassiveSlot.PS_Bracer)
        {
            offset += 4;
        }

        int removeIndex = -1;
        Transform movingAfter = null;
        Transform movingBefore = null;
        bool moving = false;

        for (int i = 0, imax = equipSlots.Count; i < imax; i++)
        {
            int index = i + offset;
            // movingBefore is the UI slot of the current index and movingAfter the one before it.
            // Example: rings in 0, 1 and 2; clicking 1 removes it, and at i=2 the ring moves to
            // Slot1.
            movingAfter = movingBefore;
            movingBefore = transform.Find("Equip/Slots/Slot" + index);

            if (moving)
            {
                Transform trJewelry = equipSlots[i].transform;
                trJewelry.SetParent(movingAfter, false);
            }
            else
            {
                if (equipSlots[i] == slotObj && equipSlotList.Count > i)
                {
                    equipSlotList.RemoveAt(i);
                    removeIndex = i;

                    slotObj.m_source.Equipped = false;
                    UITools.RemoveGameObject(slotObj.gameObject);
                    moving = true;
                    InvalidatePassiveInfo();
                }
            }
        }

        // The list entry is removed after the loop so the loop's indices stay valid.
        if (removeIndex > -1)
        {
            equipSlots.RemoveAt(removeIndex);
        }

        // The edit flag is set even when no entry matched.
        m_equipEdited = true;

        SoundPlayer.Play("03_Character/EquipOff");
    }

    #endregion

    #region View Logic

    /// <summary>
    /// Opens the detail popup for the piece in the viewer, if there is one.
    /// </summary>
    public void View_OnDetailButtonClicked()
    {
        if (m_viewingObject != null)
        {
            PassiveDetail.Show(m_viewingObject.m_field, m_viewingObject.m_level);
        }
    }

    /// <summary>
    /// Asks for confirmation before discarding the viewed piece. The actual delete runs in
    /// View_OnDeleteConfirm.
    /// </summary>
    public void View_OnDeleteButtonClicked()
    {
        if (m_viewingObject != null)
        {
            MessageDialog.Show("你確定要丟棄這樣物品嗎？\n\n[ff1010]丟棄的物品將無法還原！[ffffff]", View_OnDeleteConfirm);
        }
    }

    /// <summary>
    /// Equipped pieces cannot be discarded. The server delete must succeed before the grid view,
    /// the viewer and the collection entry are removed.
    /// </summary>
    private void View_OnDeleteConfirm(bool val)
    {
        if (val && m_viewingObject != null)
        {
            Sprite_Jewelry jewelryScript = m_viewingObject.m_source;

            if (jewelryScript.Equipped)
            {
                Tooltips.Show("這件裝備正在穿戴中，\n無法丟棄。");
            }
            else
            {
                int key = JewelryData.GetKeyFromIDLevel(jewelryScript.m_field.m_id, jewelryScript.m_level);

                if (ServerFactory.GetServer().DeleteJewelry(MainGameRoot.s_playerGuid, key))
                {
                    RemoveFromMultiMap(key, jewelryScript);
                    UITools.RemoveGameObject(jewelryScript.gameObject);

                    UITools.RemoveGameObject(m_viewingObject.gameObject);
                    m_viewingObject = null;
                    MainGameRoot.s_playerData.JewelryCollection.RemoveJewelry(key);
                    m_grid.Reposition();
                    SoundPlayer.Play("03_Character/Drop");
                }
            }
        }
    }

    #endregion

    #region Combine Logic

    /// <summary>
    /// Finish callback of a cheat combiner: clears the cheat flag and runs the stored callback.
    /// </summary>
    private void OnFinishCombine(int val)
    {
        m_cheatCombine = false;
        if (m_afterCheatCombine != null)
        {
            m_afterCheatCombine();
        }
    }

    /// <summary>
    /// Starts a combine on the main jewelry. Leveling sends its materials to the server; upgrading
    /// checks the required items and asks for confirmation first. With no main, a pending cheat is
    /// only finished. Pressing with no slots shows a tooltip and does nothing.
    /// </summary>
    public void Combine_OnCombineButtonClicked()
    {
        if (m_mainJewelry != null)
        {
            if (m_slotObjects.Count == 0)
            {
                Tooltips.Show("你沒有放入任何物品");
                return;
            }

            int setMode = 0;

            if (m_mainJewelry.m_field.m_levelable && m_mainJewelry.m_level < 10)
            {
                int base_key = JewelryData.GetKeyFromIDLevel(m_mainJewelry.m_field.m_id, m_mainJewelry.m_level);
                List<int> consume_key_array = new List<int>();

                foreach (Sprite_JewelrySlot js in m_slotObjects)
                {
                    consume_key_array.Add(JewelryData.GetKeyFromIDLevel(js.m_field.m_id, js.m_level));
                }

                // base_index tells the server which copy of the base key is being combined, as the
                // position of the main's source among that key's views.
                int base_index = m_jewelryMultiMap[base_key].IndexOf(m_mainJewelry.m_source);

                // In cheat mode the result key is base_key plus a fixed offset, with no server
                // call.
                int new_key = m_cheatCombine
                              ? base_key + 9
                              : ServerFactory.GetServer().CombineJewelry(
                                            MainGameRoot.s_playerGuid,
                                            base_key,
                                            base_index,
                                            consume_key_array
                                        );

                short newID = JewelryData.GetIDFromKey(new_key);
                short newLevel = JewelryData.GetLevelFromKey(new_key);

                // A positive key with a known id counts as success. A key of 0 does nothing, and a
                // negative key shows a server error.
                if (new_key > 0 && DB_Jewelry.JewelryMap.ContainsKey(newID))
                {
                    // Sprite_Combiner is added as a component to play the combine effect. Only
                    // cheat combines get the finish callback.
                    Sprite_Combiner combiner = gameObject.AddComponent<Sprite_Combiner>();
                    combiner.Setup(false);
                    if (m_cheatCombine)
                    {
                        combiner.SetOnFinishDelegate(OnFinishCombine, new_key);
                    }

                    JewelryData jewelryCol = MainGameRoot.s_playerData.JewelryCollection;

                    // Remove base jewelry
                    jewelryCol.RemoveJewelry(base_key);

                    // Remove consume jewelry
                    foreach (Sprite_JewelrySlot sss in m_slotObjects)
                    {
                        int ss_key = JewelryData.GetKeyFromIDLevel(sss.m_field.m_id, sss.m_level);

                        // This object is being view
                        if (m_viewingObject != null && sss.m_source == m_viewingObject.m_source)
                        {
                            UITools.RemoveGameObject(m_viewingObject.gameObject);
                            m_viewingObject = null;
                        }

                        // Each consumed view leaves both the multimap and the scene, while its
                        // slot object flies off through Destroyer and is gone after its two-second
                        // animation.
                        RemoveFromMultiMap(ss_key, sss.m_source);
                        UITools.RemoveGameObject(sss.m_source.gameObject);

                        Destroyer.Begin(
                            sss.transform,
                            -sss.transform.parent.localPosition + new Vector3(0, 0, -20),
                            1,
                            0,
                            2);

                        jewelryCol.RemoveJewelry(ss_key);
                    }

                    m_slotObjects.Clear();

                    // Add new jewelry and update equipping data
                    JewelryField jf = DB_Jewelry.JewelryMap[newID];
                    Sprite_Jewelry old_jewelry = m_mainJewelry.m_source;

                    // Delay for 2 seconds, because the tween animation takes 2 seconds.
                    StartCoroutine(WaitSecondsAndUpdate(old_jewelry, m_mainJewelry, jf, newLevel));

                    // The main's grid view is kept and moved from the old key to the new one, so
                    // it stays the same object across levels.
                    if (RemoveFromMultiMap(base_key, old_jewelry))
                    {
                        AddToMultiMap(new_key, old_jewelry);
                    }

                    jewelryCol.AddJewelry(new_key);
                    // UpdateEquipment receives the old key, the copy index and the new key for the
                    // character's equipment data. m_newEquippedJewelry is updated below only when
                    // that view is equipped.
                    MainGameRoot.s_playerData.UpdateEquipment(base_key, base_index, new_key);

                    UniCloudTools.Track(
                        UniCloudType.equipment_strengthen,
                        new string[] { new_key.ToString(), jf.m_equipSlot.ToString() });

                    // If we are equipping a jewelry
                    if (old_jewelry.Equipped)
                    {
                        m_newEquippedJewelry.Replace(base_key, new_key);
                    }

                    // This object is being veiw
                    if (m_viewingObject != null &&
                         m_viewingObject.m_source != null &&
                         m_mainJewelry.m_source == m_viewingObject.m_source)
                    {
                        m_viewingObject.SetInfo(m_viewingObject.m_source);
                    }

                    m_grid.Reposition();

                    // Reaching level 10 switches the sub-mode through setMode: 2 for upgrade hints
                    // when the new field is upgradeable, otherwise 3.
                    if (newLevel == 10)
                    {
                        setMode = jf.m_upgradeable ? 2 : 3;
                    }

                    InvalidatePassiveInfo();
                }
                else if (new_key < 0)
                {
                    MainGameRoot.ShowServerError(null);
                }
            }
            else if (m_mainJewelry.m_field.m_upgradeable)
            {
                JewelryField jf = m_mainJewelry.m_field;

                bool canUpgrade = true;

                // Check Upgradable
                if (m_slotObjects.Count == jf.m_upgradeItem.Count)
                {
                    // A copy of the required list is used so that each slot removes one matching
                    // id. Example: required [7,7,9] with slots 7,9,7 passes; slots 7,9,9 fail on
                    // the second 9. Any hint that is still empty also fails.
                    List<short> itemList = new List<short>(jf.m_upgradeItem);

                    for (int i = 0, imax = m_slotObjects.Count; i < imax; i++)
                    {
                        Sprite_JewelrySlot slotObj = m_slotObjects[i];

                        if (slotObj.Hint || !itemList.Remove(slotObj.m_field.m_id))
                        {
                            canUpgrade = false;
                            break;
                        }
                    }
                }
                else
                {
                    canUpgrade = false;
                }

                if (canUpgrade)
                {
                    if (m_cheatCombine)
                    {
                        Combine_OnUpgradeConfirm(true);
                    }
                    else
                    {
                        MessageDialog.Show("這個動作將會消耗掉需求的物品，\n確定要進化嗎？", Combine_OnUpgradeConfirm);
                    }
                }
                else
                {
                    Tooltips.Show("進化所需的物品不足");
                }
            }

            // These code must run after asynchronous operation was triggered.
            switch (setMode)
            {
                case 1:
                    Combine_EnterLevelingMode();
                    break;
                case 2:
                    Combine_EnterUpgradingMode(m_mainJewelry.m_source);
                    break;
                case 3:
                    Combine_EnterNothingMode();
                    break;
            }
        }
        else
        {
            if (m_cheatCombine)
            {
                m_cheatCombine = false;
                if (m_afterCheatCombine != null)
                {
                    m_afterCheatCombine();
                }
            }
        }
    }

    /// <summary>
    /// After the two-second effect, the grid view is changed to the new field and level first, then
    /// the combine copy copies from it, and then the optional callback runs.
    /// </summary>
    private IEnumerator WaitSecondsAndUpdate(Sprite_Jewelry oldOne, Sprite_Jewelry newOne, JewelryField field, short level, VoidDelegate after = null)
    {
        yield return new WaitForSeconds(2);
        oldOne.SetInfo(field, level);
        newOne.SetInfo(oldOne);
        if (after != null) after();
    }

    /// <summary>
    /// Runs the upgrade after confirmation. The new piece is the field's m_upgradeID at level 1.
    /// Unlike leveling, the next sub-mode is picked inside the delayed callback, once the visuals
    /// show the new piece.
    /// </summary>
    public void Combine_OnUpgradeConfirm(bool value)
    {
        if (value)
        {
            // m_mainJewelry still holds the old id and level here, because the coroutine updates
            // it only after two seconds.
            int base_key = JewelryData.GetKeyFromIDLevel(m_mainJewelry.m_field.m_id, m_mainJewelry.m_level);
            int base_index = m_jewelryMultiMap[base_key].IndexOf(m_mainJewelry.m_source);

            if (m_cheatCombine || ServerFactory.GetServer().UpgradeJewelry(MainGameRoot.s_playerGuid, base_key, base_index))
            {
                short newID = m_mainJewelry.m_field.m_upgradeID;
                short newLevel = 1;
                int new_key = JewelryData.GetKeyFromIDLevel(newID, newLevel);

                if (DB_Jewelry.JewelryMap.ContainsKey(newID))
                {
                    Sprite_Combiner combiner = gameObject.AddComponent<Sprite_Combiner>();
                    combiner.Setup(true);
                    if (m_cheatCombine)
                    {
                        combiner.SetOnFinishDelegate(OnFinishCombine, new_key);
                    }

                    JewelryField jf = DB_Jewelry.JewelryMap[newID];
                    JewelryData jewelryCol = MainGameRoot.s_playerData.JewelryCollection;

                    // Remove base jewelry
                    jewelryCol.RemoveJewelry(base_key);

                    // Remove consume jewelry
                    foreach (Sprite_JewelrySlot sss in m_slotObjects)
                    {
                        int ss_key = JewelryData.GetKeyFromIDLevel(sss.m_field.m_id, sss.m_level);

                        // This object is being view
                        if (m_viewingObject != null && sss.m_source == m_viewingObject.m_source)
                        {
                            UITools.RemoveGameObject(m_viewingObject.gameObject);
                            m_viewingObject = null;
                        }

                        RemoveFromMultiMap(ss_key, sss.m_source);
                        UITools.RemoveGameObject(sss.m_source.gameObject);

                        Destroyer.Begin(
                            sss.transform,
                            -sss.transform.parent.localPosition + new Vector3(0, 0, -20),
                            1,
                            0,
                            2);

                        jewelryCol.RemoveJewelry(ss_key);
                    }

                    m_slotObjects.Clear();

                    // Add new jewelry and update equipping data
                    Sprite_Jewelry old_jewelry = m_mainJewelry.m_source;

                    // Delay for 2 seconds, because the tween animation takes 2 seconds.
                    StartCoroutine(WaitSecondsAndUpdate(old_jewelry, m_mainJewelry, jf, newLevel, delegate
                    {
                        // The sub-mode follows the new field: leveling if it is levelable,
                        // upgrading if it is upgradeable, otherwise the nothing mode.
                        if (jf.m_levelable)
                        {
                            Combine_EnterLevelingMode();
                        }
                        else if (jf.m_upgradeable)
                        {
                            Combine_EnterUpgradingMode(old_jewelry);
                        }
                        else
                        {
                            Combine_EnterNothingMode();
                        }
                    }));

                    if (RemoveFromMultiMap(base_key, old_jewelry))
                    {
                        AddToMultiMap(new_key, old_jewelry);
                    }

                    jewelryCol.AddJewelry(new_key);
                    MainGameRoot.s_playerData.UpdateEquipment(base_key, base_index, new_key);

                    UniCloudTools.Track(
                        UniCloudType.equipment_advanced,
                        new string[] { new_key.ToString(), jf.m_equipSlot.ToString() });

                    // If we are equipping a jewelry
                    if (old_jewelry.Equipped)
                    {
                        m_newEquippedJewelry.Replace(base_key, new_key);
                    }

                    // This object is being veiw
                    if (m_viewingObject != null &&
                         m_viewingObject.m_source != null &&
                         m_mainJewelry.m_source == m_viewingObject.m_source)
                    {
                        m_viewingObject.SetInfo(m_viewingObject.m_source);
                    }

                    m_grid.Reposition();

                    InvalidatePassiveInfo();
                }
            }
            else
            {
                MainGameRoot.ShowServerError(null);
            }
        }
    }

    /// <summary>
    /// Clicking the main jewelry returns everything to the grid and restarts the main selection.
    /// </summary>
    public void Combine_OnMainJewelryClicked(GameObject gameObj)
    {
        Combine_LeaveMode();
    }

    /// <summary>
    /// Leveling: removes the clicked material and shifts later materials back one position.
    /// Upgrading: empties a filled slot back to its hint. Clicks on empty hints do nothing.
    /// </summary>
    public void Combine_OnSlotClicked(GameObject gameObj)
    {
        Sprite_JewelrySlot slotObj = gameObj.GetComponent<Sprite_JewelrySlot>();

        if (m_mainJewelry.m_field.m_levelable && m_mainJewelry.m_level < 10)
        {
            bool moved = false;
            int removeIndex = -1;
            Transform movingAfter = null;

            for (int i = 0, imax = m_slotObjects.Count; i < imax; i++)
            {
                if (moved)
                {
                    // Example with materials at 0-3: removing 1 sets the target to Slot1; 2 moves
                    // to Slot1 and the target becomes Slot2; 3 then moves to Slot2.
                    m_slotObjects[i].transform.SetParent(movingAfter, false);
                    movingAfter = transform.Find("Combine/Slots/Slot" + i);
                }
                else if (m_slotObjects[i] == slotObj)
                {
                    slotObj.m_source.Using = false;
                    UITools.RemoveGameObject(slotObj.gameObject);
                    removeIndex = i;
                    moved = true;
                    movingAfter = transform.Find("Combine/Slots/Slot" + i);
                }
            }

            if (removeIndex > -1)
            {
                m_slotObjects.RemoveAt(removeIndex);
                Combine_RefreshProbability();
            }
        }
        else if (m_mainJewelry.m_field.m_upgradeable && !slotObj.Hint)
        {
            slotObj.m_source.Using = false;
            slotObj.RemoveSource();
            slotObj.Hint = true;
        }

        SoundPlayer.Play("03_Character/EquipOff");
    }

    #endregion

    #region Mode Rell

    /// <summary>
    /// Switches pages in a fixed order: commit pending equipment edits, tear down the current page,
    /// refresh Equipped flags for the target, set up the target page and its filter, then run
    /// tweens. The order matters because each page's setup reads the flags set just before it.
    /// </summary>
    private void ToMode(Mode mode)
    {
        if (m_equipEdited)
        {
            CommitEquippedChange();
            m_equipEdited = false;
        }

        // Deinitialize current mode
        switch (m_mode)
        {
            case Mode.Equip:
                ClearEquipSlot();
                transform.Find("FixPart/Options/Equip").GetComponent<UISprite>().spriteName = "EquipOff";
                break;
            case Mode.Combine:
                Combine_ClearSlot();
                transform.Find("FixPart/Options/Combine").GetComponent<UISprite>().spriteName = "CombineOff";
                break;
            case Mode.View:
                transform.Find("FixPart/Options/View").GetComponent<UISprite>().spriteName = "LookUpOff";
                break;
        }

        InvalidateEquipInfo(mode);

        // Initialize New Mode
        switch (mode)
        {
            case Mode.Equip:
                ListFilter_Equipable();
                transform.Find("FixPart/Options/Equip").GetComponent<UISprite>().spriteName = "EquipOn";
                break;
            case Mode.Combine:
                Combine_LeaveMode();
                transform.Find("FixPart/Options/Combine").GetComponent<UISprite>().spriteName = "CombineOn";
                break;
            case Mode.View:
                ListFilter_EnableAll();
                transform.Find("FixPart/Options/View").GetComponent<UISprite>().spriteName = "LookUpOn";
                break;
        }

        // When the mode is unchanged only the forward tween plays. The probability is refreshed
        // after m_mode is set, because it reads m_mode.
        if (m_mode != mode)
        {
            PlayTween(GetModeObject(m_mode), false);
            PlayTween(GetModeObject(mode), true);

            m_mode = mode;
            Combine_RefreshProbability();
        }
        else
        {
            PlayTween(GetModeObject(mode), true);
        }
    }

    /// <summary>
    /// Returns the page object for a mode, or null for a value outside the enum.
    /// </summary>
    private GameObject GetModeObject(Mode mode)
    {
        switch (mode)
        {
            case Mode.Equip:
                return m_equipMode;
            case Mode.Combine:
                return m_combineMode;
            case Mode.View:
                return m_viewMode;
        }

        return null;
    }

    /// <summary>
    /// Forward play activates the object first so it shows while fading in. Reverse play leaves it
    /// active until OnFinishTween hides it.
    /// </summary>
    private void PlayTween(GameObject go, bool forward)
    {
        UITweener[] tws = go.GetComponents<UITweener>();
        foreach (UITweener tw in tws)
        {
            if (forward)
            {
                tw.gameObject.SetActive(true);
                tw.PlayForward();
            }
            else
            {
                tw.PlayReverse();
            }
        }
    }

    private void RegisterTweenerEvent(GameObject go)
    {
        UITweener[] tws = go.GetComponents<UITweener>();
        foreach (UITweener tw in tws)
        {
            // NGUI's EventDelegate calls OnFinishTween by name, passing the tweener as its one
            // parameter, so each tweener reports itself.
            EventDelegate ev = new EventDelegate(this, "OnFinishTween");
            ev.parameters[0].value = tw;
            EventDelegate.Add(tw.onFinished, ev);
        }
    }

    /// <summary>
    /// Only a finished reverse tween hides its object. Forward finishes leave the page visible.
    /// </summary>
    private void OnFinishTween(UITweener tw)
    {
        if (tw.direction == AnimationOrTween.Direction.Reverse)
        {
            tw.gameObject.SetActive(false);
        }
    }

    #endregion
}
