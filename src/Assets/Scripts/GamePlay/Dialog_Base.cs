/*
 * Runs a scripted sequence over a battle as a tree of instructions that subclasses build, then
 * walks the tree one node at a time. Awake creates the mask overlay and points the cursor at the
 * root. A subclass's Start then fills the tree from GetRoot, and the first Update waits half a
 * second before starting the walk. Each node hands a continuation to the mask tool, a coroutine, a
 * battle event registration or a custom action, and that continuation picks the next child.
 * Stepping past the last child of a node runs the finish delegate, if it is still set, and
 * destroys the dialog object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Dialog_Base : SilentBehaviour
{
    /// <summary>
    /// Step supplied by a subclass. It receives the continuation it must call to advance the
    /// dialog, so it can finish at once or later.
    /// </summary>
    protected delegate void CustomAction(VoidDelegate onFinish);

    /// <summary>
    /// Node of the instruction graph. Children are kept in the order they were added, and a child
    /// index is how a branch is chosen when advancing. A node may be the child of several parents
    /// (see Add2To1Instruction), so branches can merge again.
    /// </summary>
    public class NTree
    {
        public Instruction m_data;
        private List<NTree> m_children;
        public NTree(Instruction data)
        {
            m_data = data;
            m_children = new List<NTree>();
        }

        /// <summary>
        /// Adds an existing node, which lets several parents share one child.
        /// </summary>
        public void AddChild(NTree child)
        {
            m_children.Add(child);
        }

        /// <summary>
        /// Wraps the instruction in a new node, appends it and returns it, so builders can chain
        /// further steps from it.
        /// </summary>
        public NTree AddChild(Instruction data)
        {
            NTree child = new NTree(data);
            m_children.Add(child);
            return child;
        }

        public NTree GetChild(int i)
        {
            return m_children[i];
        }

        public int GetChildCount()
        {
            return m_children.Count;
        }
    }

    /// <summary>
    /// Path to a battle element: team, then caster, then place, then card. A negative index or
    /// BP_UNKNOWN stops the path at the level above it. m_preDefined set to 1 selects the UI root
    /// instead of any battle element.
    /// </summary>
    public class Selection
    {
        public int m_preDefined = 0;
        public int m_teamIndex = 0;
        public int m_casterIndex = 0;
        public BattlePlace m_place;
        public int m_cardIndex = 0;
    }
    public abstract class Instruction { }
    /// <summary>
    /// Highlights one or two regions. They are given either as fixed positions and sizes, or as
    /// selections that SetupHoleInstruction resolves each time the node runs, overwriting the
    /// position and size fields. m_extended is padding added to the target's size, and m_waiting
    /// picks the mask tool's waiting variant.
    /// </summary>
    protected class HoleInstruction : Instruction
    {
        public Selection m_selection = null;
        public string m_subObj = null;
        public Selection m_selection2 = null;
        public string m_subObj2 = null;
        public int m_extended = 0;
        public Vector3 m_position = Vector3.zero;
        public int m_width = 0;
        public int m_height = 0;
        public bool m_second = false;
        public Vector3 m_position2 = Vector3.zero;
        public int m_width2 = 0;
        public int m_height2 = 0;
        public bool m_waiting = false;
        public string m_text;
        public MaskTool.TextPosition m_textPos;
    }
    /// <summary>
    /// m_index picks the presentation: 0 uses SetupConversation and 1 uses SetupConversation2.
    /// </summary>
    protected class ConversationInstruction : Instruction { public string m_portrait; public string m_text; public int m_index = 0; }
    protected class ConversationWithOptionsInstruction : Instruction { public string m_portrait; public string m_opt1; public string m_opt2; public string m_opt3; }
    protected class WaitingInstruction : Instruction { }
    protected class WaitForSecondsInstruction : Instruction { public float m_seconds = 0f; }
    /// <summary>
    /// m_block is passed to SetupHiding while the event is awaited. A null selection registers the
    /// event with no battle object.
    /// </summary>
    protected class WaitForEventInstruction : Instruction { public BattleEventType m_eventType; public Selection m_selection = null; public bool m_block = false; }
    /// <summary>
    /// m_handleLose makes the battle result choose a branch: child 0 after a team ID_0 win, child 1
    /// otherwise.
    /// </summary>
    protected class WaitForEndInstruction : Instruction { public bool m_handleLose = false; }
    protected class BeginBattleInstruction : Instruction { }
    protected class GiveBackInstruction : Instruction { }
    protected class DummyInstruction : Instruction { }
    protected class CustomInstruction : Instruction { public CustomAction m_customAction = null; }

    private MaskTool m_maskTool = null;
    /// <summary>
    /// Single-slot callback, since AddFinishDelegate replaces any earlier one. It runs at the first
    /// BeginBattleInstruction, which clears it, or at the end of the walk. So once a
    /// BeginBattleInstruction has run it, the end of the walk does not call it again.
    /// </summary>
    private VoidDelegate m_onFinish = null;

    public void AddFinishDelegate(VoidDelegate onFinish)
    {
        m_onFinish = onFinish;
    }

    /// <summary>
    /// Root node with no instruction. It is never executed itself, because the walk starts by
    /// moving to its first child.
    /// </summary>
    protected NTree m_instruction = new NTree(null);
    /// <summary>
    /// Node whose instruction is currently running. NextInstruction steps from here to one of its
    /// children, and null means the walk has ended.
    /// </summary>
    protected NTree m_current = null;
    /// <summary>
    /// Set on the first Update so the dialog starts only once.
    /// </summary>
    protected bool m_initialized = false;

    /// <summary>
    /// Resolves a Selection to the scene object that displays it. It follows the same path as
    /// GetBattleObject but returns the view objects from BattleRoot. A card index past the end is
    /// clamped to the last card: with 3 cards, index 5 picks card 2.
    /// </summary>
    protected GameObject GetGameObject(Selection sel)
    {
        // Predefined selection 1 targets the UI root object rather than a battle element.
        if (sel.m_preDefined == 1)
        {
            return GameObject.Find("UI Root");
        }
        if (sel != null && sel.m_teamIndex > -1)
        {
            Team team = BattleRoot.s_battleHandler.m_battle.m_teams[sel.m_teamIndex];
            if (sel.m_casterIndex > -1)
            {
                Caster caster = team.m_casters[sel.m_casterIndex];
                if (sel.m_place != BattlePlace.BP_UNKNOWN)
                {
                    Place place = caster.GetPlace(sel.m_place);
                    if (sel.m_cardIndex > -1)
                    {
                        Card card = place.m_cards.GetByIndex(place.m_cards.Count > sel.m_cardIndex ? sel.m_cardIndex : place.m_cards.Count - 1);
                        return BattleRoot.GetScript(card).gameObject;
                    }
                    return BattleRoot.GetScript(place).gameObject;
                }
                return BattleRoot.GetCasterInfo(caster).gameObject;
            }
            return BattleRoot.GetScript(team).gameObject;
        }
        return null;
    }

    /// <summary>
    /// Walks the selection down to the deepest level it names and returns that battle element,
    /// which scopes event registration. A null selection or a negative team index yields null.
    /// </summary>
    protected BattleObject GetBattleObject(Selection sel)
    {
        if (sel != null && sel.m_teamIndex > -1)
        {
            Team team = BattleRoot.s_battleHandler.m_battle.m_teams[sel.m_teamIndex];
            if (sel.m_casterIndex > -1)
            {
                Caster caster = team.m_casters[sel.m_casterIndex];
                if (sel.m_place != BattlePlace.BP_UNKNOWN)
                {
                    Place place = caster.GetPlace(sel.m_place);
                    if (sel.m_cardIndex > -1)
                    {
                        Card card = place.m_cards.GetByIndex(place.m_cards.Count > sel.m_cardIndex ? sel.m_cardIndex : place.m_cards.Count - 1);
                        return card;
                    }
                    return place;
                }
                return caster;
            }
            return team;
        }
        return null;
    }

    /// <summary>
    /// Unity calls Awake before Start, so the mask tool exists and the cursor sits at the root
    /// before a subclass's Start builds the tree.
    /// </summary>
    protected virtual void Awake()
    {
        m_maskTool = MaskTool.Initialize(transform);
        m_current = m_instruction;
    }

    /// <summary>
    /// Starting from Update lets Start finish building the tree first. The 0.5 second delay then
    /// passes before the first instruction runs.
    /// </summary>
    protected override void Update()
    {
        base.Update();
        if (!m_initialized)
        {
            m_initialized = true;
            StartCoroutine(WaitSecondsAndDo(0.5f, BeginDialog));
        }
    }

    protected NTree GetRoot()
    {
        return m_instruction;
    }

    /// <summary>
    /// Resource name of the player's current character, looked up in the character table.
    /// </summary>
    protected string Portrait
    {
        get
        {
            return DB_Character.CharacterMap[MainGameRoot.s_playerData.CurrentCharacter.ID].m_resourceName;
        }
    }

    /// <summary>
    /// Returns the portrait of the caster whose original slot equals index, or an empty string when
    /// no caster has that slot.
    /// </summary>
    protected string GetPortrait(int index)
    {
        for (int i = 0, imax = BattleRoot.s_battleHandler.m_battleController.GetCasterCount(); i < imax; ++i)
        {
            Caster caster = BattleRoot.s_battleHandler.m_battleController.GetCaster(i);
            if (caster.m_casterData.m_origSlot == index)
            {
                return caster.m_casterData.m_fixData.m_portrait;
            }
        }
        return string.Empty;
    }

    /// <summary>
    /// Fixed single hole. It has no selection, so SetupHoleInstruction leaves the given position
    /// and size as they are.
    /// </summary>
    protected virtual NTree AddHoleInstruction(NTree parent, Vector3 position, int width, int height, string text, MaskTool.TextPosition textPos)
    {
        return parent.AddChild(new HoleInstruction() { m_position = position, m_width = width, m_height = height, m_second = false, m_waiting = false, m_text = text, m_textPos = textPos });
    }

    /// <summary>
    /// Two fixed holes. m_second makes the runner use the two-hole mask calls.
    /// </summary>
    protected virtual NTree AddHoleInstruction(NTree parent, Vector3 position, int width, int height, Vector3 position2, int width2, int height2, string text, MaskTool.TextPosition textPos)
    {
        return parent.AddChild(new HoleInstruction() { m_position = position, m_width = width, m_height = height, m_second = true, m_position2 = position2, m_width2 = width2, m_height2 = height2, m_waiting = false, m_text = text, m_textPos = textPos });
    }

    /// <summary>
    /// Hole sized from the selected object's widget plus extended, with position and size computed
    /// each time the node runs.
    /// </summary>
    protected virtual NTree AddHoleInstruction(NTree parent, Selection sel, string subObj, int extended, bool waiting, string text, MaskTool.TextPosition textPos)
    {
        return parent.AddChild(new HoleInstruction() { m_selection = sel, m_subObj = subObj, m_extended = extended, m_waiting = waiting, m_text = text, m_textPos = textPos });
    }

    /// <summary>
    /// A second selection makes the runner draw two holes, each resolved from its own selection.
    /// </summary>
    protected virtual NTree AddHoleInstruction(NTree parent, Selection sel, string subObj, Selection sel2, string subObj2, int extended, bool waiting, string text, MaskTool.TextPosition textPos)
    {
        return parent.AddChild(new HoleInstruction() { m_selection = sel, m_subObj = subObj, m_extended = extended, m_selection2 = sel2, m_subObj2 = subObj2, m_waiting = waiting, m_text = text, m_textPos = textPos });
    }

    /// <summary>
    /// Builds the selection from indexes. Passing -1 stops the path at a higher level, because
    /// GetGameObject treats negative indexes that way.
    /// </summary>
    protected virtual NTree AddHoleInstruction(NTree parent, int teamIndex, int casterIndex, BattlePlace place, int cardIndex, string subObj, int extended, string text, MaskTool.TextPosition textPos)
    {
        Selection sel = new Selection() { m_teamIndex = teamIndex, m_casterIndex = casterIndex, m_place = place, m_cardIndex = cardIndex };
        return AddHoleInstruction(parent, sel, subObj, extended, false, text, textPos);
    }

    /// <summary>
    /// Targets the UI root, or a child of it named by subObj.
    /// </summary>
    protected virtual NTree AddHoleInstruction(NTree parent, string subObj, int extended, string text, MaskTool.TextPosition textPos)
    {
        Selection sel = new Selection() { m_preDefined = 1 };
        return AddHoleInstruction(parent, sel, subObj, extended, false, text, textPos);
    }

    /// <summary>
    /// Same as the indexed hole, but with m_waiting set so that SetupHoleWaiting is used.
    /// </summary>
    protected virtual NTree AddHoleWaitingInstruction(NTree parent, int teamIndex, int casterIndex, BattlePlace place, int cardIndex, string subObj, int extended, string text, MaskTool.TextPosition textPos)
    {
        Selection sel = new Selection() { m_teamIndex = teamIndex, m_casterIndex = casterIndex, m_place = place, m_cardIndex = cardIndex };
        return AddHoleInstruction(parent, sel, subObj, extended, true, text, textPos);
    }

    protected virtual NTree AddHoleWaitingInstruction(NTree parent, string subObj, int extended, string text, MaskTool.TextPosition textPos)
    {
        Selection sel = new Selection() { m_preDefined = 1 };
        return AddHoleInstruction(parent, sel, subObj, extended, true, text, textPos);
    }

    protected virtual NTree AddConversationInstruction(NTree parent, string portrait, string text, int index = 0)
    {
        return parent.AddChild(new ConversationInstruction() {m_portrait = portrait,  m_text = text, m_index = index });
    }

    /// <summary>
    /// Returns the waiting node, not the conversation node, so steps chained on the result run
    /// after the wait.
    /// </summary>
    protected virtual NTree AddConversationAndWaitingInstruction(NTree parent, string portrait, string text, int index = 0)
    {
        NTree cChild = parent.AddChild(new ConversationInstruction() { m_portrait = portrait, m_text = text, m_index = index });
        return AddWaitingInstruction(cChild);
    }

    /// <summary>
    /// Subclasses add one child per option, in option order, to serve as the branches.
    /// </summary>
    protected virtual NTree AddConversationWithOptionsInstruction(NTree parent, string portrait, string opt1, string opt2, string opt3 = null)
    {
        return parent.AddChild(new ConversationWithOptionsInstruction() { m_portrait = portrait, m_opt1 = opt1, m_opt2 = opt2, m_opt3 = opt3 });
    }

    protected virtual NTree AddWaitingInstruction(NTree parent)
    {
        return parent.AddChild(new WaitingInstruction());
    }

    protected virtual NTree AddWaitForSecondsInstruction(NTree parent, float seconds)
    {
        return parent.AddChild(new WaitForSecondsInstruction() { m_seconds = seconds });
    }

    /// <summary>
    /// No selection, so the event is registered without a battle object. Blocking defaults to true
    /// here, but to false in the overload that takes a selection.
    /// </summary>
    protected virtual NTree AddWaitForEventInstruction(NTree parent, BattleEventType eventType, bool block = true)
    {
        return parent.AddChild(new WaitForEventInstruction() { m_eventType = eventType, m_selection = null, m_block = block });
    }

    protected virtual NTree AddWaitForEventInstruction(NTree parent, BattleEventType eventType, int teamIndex, int casterIndex, BattlePlace place, int cardIndex, bool block = false)
    {
        return parent.AddChild(new WaitForEventInstruction() { m_eventType = eventType, m_selection = new Selection() { m_teamIndex = teamIndex, m_casterIndex = casterIndex, m_place = place, m_cardIndex = cardIndex }, m_block = block });
    }

    protected virtual NTree AddWaitForEndInstruction(NTree parent, bool handleLose = false)
    {
        return parent.AddChild(new WaitForEndInstruction() { m_handleLose = handleLose });
    }

    protected virtual NTree AddGiveBackInstruction(NTree parent)
    {
        return parent.AddChild(new GiveBackInstruction());
    }

    protected virtual NTree AddBeginBattleInstruction(NTree parent)
    {
        return parent.AddChild(new BeginBattleInstruction());
    }

    /// <summary>
    /// Joins two branches: one dummy node becomes a child of both parents, and the runner passes
    /// straight through it to its first child. The node is appended after each parent's existing
    /// children, so its index can differ per parent.
    /// </summary>
    protected virtual NTree Add2To1Instruction(NTree parent1, NTree parent2)
    {
        NTree nChild = parent1.AddChild(new DummyInstruction());
        parent2.AddChild(nChild);
        return nChild;
    }

    /// <summary>
    /// Same join for three branches.
    /// </summary>
    protected virtual NTree Add3To1Instruction(NTree parent1, NTree parent2, NTree parent3)
    {
        NTree nChild = parent1.AddChild(new DummyInstruction());
        parent2.AddChild(nChild);
        parent3.AddChild(nChild);
        return nChild;
    }

    protected virtual NTree AddCustomInstruction(NTree parent, CustomAction customAction)
    {
        return parent.AddChild(new CustomInstruction() { m_customAction = customAction });
    }

    /// <summary>
    /// Virtual entry point, called once after the start delay. It begins with the root's first
    /// child.
    /// </summary>
    protected virtual void BeginDialog()
    {
        NextInstruction();
    }

    private void NextInstruction()
    {
        NextInstruction(0);
    }

    /// <summary>
    /// Moves to child index of the current node and runs that child's instruction. An index beyond
    /// the child count ends the walk; for example, index 1 on a node with a single child ends it.
    /// Each instruction either calls back into NextInstruction later through a continuation, or
    /// calls it directly for instant steps such as GiveBack, BeginBattle and Dummy nodes.
    /// </summary>
    private void NextInstruction(int index)
    {
        m_current = index < m_current.GetChildCount() ? m_current.GetChild(index) : null;
        if (m_current != null)
        {
            Instruction ins = m_current.m_data;
            if (ins != null)
            {
                if (ins is HoleInstruction)
                {
                    HoleInstruction holeIns = (HoleInstruction)ins;
                    // Resolves selections into positions and sizes before the mask tool reads
                    // them.
                    SetupHoleInstruction(holeIns);
                    if (holeIns.m_waiting)
                    {
                        // Two holes are drawn when fixed second-hole data is set or a second
                        // selection exists.
                        if (holeIns.m_second || holeIns.m_selection2 != null)
                            m_maskTool.SetupHoleWaiting(holeIns.m_position, holeIns.m_width, holeIns.m_height, true, holeIns.m_position2, holeIns.m_width2, holeIns.m_height2, holeIns.m_text, holeIns.m_textPos, NextInstruction);
                        else
                            m_maskTool.SetupHoleWaiting(holeIns.m_position, holeIns.m_width, holeIns.m_height, holeIns.m_text, holeIns.m_textPos, NextInstruction);
                    }
                    else
                    {
                        if (holeIns.m_second || holeIns.m_selection2 != null)
                            m_maskTool.SetupHole(holeIns.m_position, holeIns.m_width, holeIns.m_height, true, holeIns.m_position2, holeIns.m_width2, holeIns.m_height2, holeIns.m_text, holeIns.m_textPos, NextInstruction);
                        else
                            m_maskTool.SetupHole(holeIns.m_position, holeIns.m_width, holeIns.m_height, holeIns.m_text, holeIns.m_textPos, NextInstruction);
                    }
                }
                else if (ins is ConversationInstruction)
                {
                    ConversationInstruction conversationIns = (ConversationInstruction)ins;
                    if (conversationIns.m_index == 0)
                        m_maskTool.SetupConversation(conversationIns.m_portrait, conversationIns.m_text, NextInstruction);
                    else if(conversationIns.m_index == 1)
                        m_maskTool.SetupConversation2(conversationIns.m_portrait, conversationIns.m_text, NextInstruction);
                }
                else if (ins is ConversationWithOptionsInstruction)
                {
                    ConversationWithOptionsInstruction conversationIns = (ConversationWithOptionsInstruction)ins;
                    m_maskTool.SetupConversationWithOptions(conversationIns.m_portrait, conversationIns.m_opt1, conversationIns.m_opt2, conversationIns.m_opt3, NextInstruction);
                }
                else if (ins is WaitingInstruction)
                {
                    m_maskTool.SetupWaiting(NextInstruction);
                }
                else if (ins is WaitForSecondsInstruction)
                {
                    // Passes true to SetupHiding, then advances through a coroutine after the
                    // given number of seconds.
                    m_maskTool.SetupHiding(true);
                    StartCoroutine(WaitSecondsAndDo(((WaitForSecondsInstruction)(ins)).m_seconds, NextInstruction));
                }
                else if (ins is WaitForEventInstruction)
                {
                    WaitForEventInstruction waitIns = (WaitForEventInstruction)ins;
                    // The registration carries the instruction as data, so OnBattleEvent can later
                    // unregister the same event and battle object.
                    m_maskTool.SetupHiding(waitIns.m_block);
                    SilentEventHandler hSilentEvent = new SilentEventHandler(OnBattleEvent);
                    BattleRoot.s_battleHandler.RegisterSilentEvent(waitIns.m_eventType, this, hSilentEvent, GetBattleObject(waitIns.m_selection), waitIns);
                }
                else if (ins is WaitForEndInstruction)
                {
                    WaitForEndInstruction endIns = (WaitForEndInstruction)ins;
                    // Registered as the first battle-end handler. That handler decides whether the
                    // walk continues and along which branch.
                    m_maskTool.SetupHiding(false);
                    if(endIns.m_handleLose)
                        BattleRoot.s_battleHandler.RegisterBattleEndEventHandlerFirst(OnEndBattleWithLose);
                    else
                        BattleRoot.s_battleHandler.RegisterBattleEndEventHandlerFirst(OnEndBattle);
                    
                }
                else if (ins is GiveBackInstruction)
                {
                    // GiveBack does not stop the walk; the next child runs immediately.
                    BattleRoot.GiveBack(this);
                    NextInstruction();
                }
                else if (ins is BeginBattleInstruction)
                {
                    // Runs the finish delegate at battle start and clears it, so the end of the
                    // walk does not run it again.
                    if (m_onFinish != null)
                    {
                        m_onFinish();
                        m_onFinish = null;
                    }
                    NextInstruction();
                }
                else if (ins is CustomInstruction)
                {
                    ((CustomInstruction)ins).m_customAction(NextInstruction);
                }
                else if (ins is DummyInstruction)
                {
                    NextInstruction();
                }
            }
            else
            {
                // A node without an instruction is passed through to its first child.
                NextInstruction();
            }
        }
        else
        {
            // End of the walk: notify the owner, then remove the dialog object.
            if (m_onFinish != null)
            {
                m_onFinish();
            }
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Turns each selection into a hole rectangle in this object's local space and writes it back
    /// into the instruction. Without a first selection nothing changes, and a second selection is
    /// resolved only when a first one exists.
    /// </summary>
    private void SetupHoleInstruction(HoleInstruction holeIns)
    {
        if (holeIns.m_selection != null)
        {
            GameObject go = GetGameObject(holeIns.m_selection);
            if (go != null)
            {
                // Starts from the padding; the widget's scaled size is added below.
                holeIns.m_width = holeIns.m_extended;
                holeIns.m_height = holeIns.m_extended;
                if (holeIns.m_subObj != null && holeIns.m_subObj != string.Empty)
                    go = go.transform.Find(holeIns.m_subObj).gameObject;
                UIWidget w = go.GetComponent<UIWidget>();
                // This temporary object is first placed at the target's origin, then reparented
                // here while keeping its world transform. Its local position and scale then give
                // the target's position and cumulative scale in this object's space.
                GameObject dupe = new GameObject("Dupe");
                dupe.transform.SetParent(go.transform, false);
                dupe.transform.SetParent(transform, true);
                holeIns.m_position = dupe.transform.localPosition;
                // Half the scaled widget height, which moves a top or bottom pivot to the vertical
                // centre. For example, a widget 40 high at scale 1 with a Bottom pivot moves up by
                // 20.
                float pos = w.height * dupe.transform.localScale.y * 0.5f;
                switch (w.pivot)
                {
                    case UIWidget.Pivot.BottomLeft:
                    case UIWidget.Pivot.Bottom:
                    case UIWidget.Pivot.BottomRight:
                        holeIns.m_position += new Vector3(0f, pos, 0f);
                        break;
                    case UIWidget.Pivot.TopLeft:
                    case UIWidget.Pivot.Top:
                    case UIWidget.Pivot.TopRight:
                        holeIns.m_position -= new Vector3(0f, pos, 0f);
                        break;
                    default:
                        break;
                }
                // For example, extended 10 and a widget 100 by 40 at scale 1 give a hole 110 by
                // 50.
                holeIns.m_width += (int)(dupe.transform.localScale.x * w.width);
                holeIns.m_height += (int)(dupe.transform.localScale.y * w.height);
                // Removed once its transform has been read.
                Destroy(dupe);
            }
            else
            {
                // Target not found: the hole falls back to 20 by 20 at the origin.
                holeIns.m_position = Vector3.zero;
                holeIns.m_width = 20;
                holeIns.m_height = 20;
            }

            if (holeIns.m_selection2 != null)
            {
                go = GetGameObject(holeIns.m_selection2);
                if (go != null)
                {
                    holeIns.m_width2 = holeIns.m_extended;
                    holeIns.m_height2 = holeIns.m_extended;
                    if (holeIns.m_subObj2 != null && holeIns.m_subObj2 != string.Empty)
                        go = go.transform.Find(holeIns.m_subObj2).gameObject;
                    UIWidget w = go.GetComponent<UIWidget>();
                    GameObject dupe = new GameObject("Dupe");
                    dupe.transform.SetParent(go.transform, false);
                    dupe.transform.SetParent(transform, true);
                    holeIns.m_position2 = dupe.transform.localPosition;
                    float pos = w.height * dupe.transform.localScale.y * 0.5f;
                    switch (w.pivot)
                    {
                        case UIWidget.Pivot.BottomLeft:
                        case UIWidget.Pivot.Bottom:
                        case UIWidget.Pivot.BottomRight:
                            holeIns.m_position2 += new Vector3(0f, pos, 0f);
                            break;
                        case UIWidget.Pivot.TopLeft:
                        case UIWidget.Pivot.Top:
                        case UIWidget.Pivot.TopRight:
                            holeIns.m_position2 -= new Vector3(0f, pos, 0f);
                            break;
                        default:
                            break;
                    }
                    holeIns.m_width2 += (int)(dupe.transform.localScale.x * w.width);
                    holeIns.m_height2 += (int)(dupe.transform.localScale.y * w.height);
                    Destroy(dupe);
                }
                else
                {
                    // A missing second target gives an empty second hole at the origin, unlike the
                    // 20 by 20 fallback for the first.
                    holeIns.m_position2 = Vector3.zero;
                    holeIns.m_width2 = 0;
                    holeIns.m_height2 = 0;
                }
            }
        }
    }

    /// <summary>
    /// Battle callback for an awaited event. It packs the arguments with the handler overload into
    /// a SilenctEventParam for AddEvent, then calls BattleRoot.Reclaim. The walk advances in that
    /// overload, not here.
    /// </summary>
    void OnBattleEvent(BattleObject invoker, BattleEventDesc eventDesc, Response response, object data)
    {
        AddEvent(new SilenctEventParam(invoker, eventDesc, response, data, OnBattleEvent));
        BattleRoot.Reclaim(this);
    }

    /// <summary>
    /// Unregisters the event with the same type and battle object used to register it, then
    /// continues with the first child.
    /// </summary>
    void OnBattleEvent(SilenctEventParam eventParam)
    {
        WaitForEventInstruction waitIns = (WaitForEventInstruction)eventParam.m_data;
        BattleRoot.s_battleHandler.UnregisterSilentEvent(waitIns.m_eventType, this, GetBattleObject(waitIns.m_selection));
        NextInstruction();
    }

    /// <summary>
    /// Coroutine used both for the start delay and for WaitForSecondsInstruction.
    /// </summary>
    protected IEnumerator WaitSecondsAndDo(float time, VoidDelegate something)
    {
        yield return new WaitForSeconds(time);
        something();
    }

    /// <summary>
    /// Battle end without lose handling: packs the winner, with the handler overload, for AddEvent
    /// and calls BattleRoot.Reclaim.
    /// </summary>
    void OnEndBattle(Team winnerTeam)
    {
        AddEvent(new SilenctEventParam(winnerTeam, null, Response.R_OK, null, OnEndBattle));
        BattleRoot.Reclaim(this);
    }

    /// <summary>
    /// Continues with child 0 only if team ID_0 won. Otherwise it calls GiveBack and the walk stays
    /// on this node; nothing here runs the finish delegate or destroys the object.
    /// </summary>
    void OnEndBattle(SilenctEventParam param)
    {
        Team winTeam = (Team)param.m_invoker;
        if (winTeam.m_teamID == Team.ID.ID_0)
        {
            NextInstruction();
        }
        else
        {
            BattleRoot.GiveBack(this);
        }
    }

    /// <summary>
    /// Same hand-off as OnEndBattle, but with the branching handler.
    /// </summary>
    void OnEndBattleWithLose(Team winnerTeam)
    {
        AddEvent(new SilenctEventParam(winnerTeam, null, Response.R_OK, null, OnEndBattleWithLose));
        BattleRoot.Reclaim(this);
    }

    /// <summary>
    /// Branches on the result: child 0 after a team ID_0 win, child 1 otherwise. On a node with
    /// only one child, a loss ends the walk.
    /// </summary>
    void OnEndBattleWithLose(SilenctEventParam param)
    {
        Team winTeam = (Team)param.m_invoker;
        if (winTeam.m_teamID == Team.ID.ID_0)
        {
            NextInstruction(0);
        }
        else
        {
            NextInstruction(1);
        }
    }
}
