/*
 * Runs a scripted tutorial as a queue of instructions that subclasses fill through the Add
 * methods. Half a second after the first Update, BeginTutorial calls NextInstruction.
 * NextInstruction dequeues one instruction and acts on it: it drives MaskTool, clicks a widget,
 * waits, or registers for a battle event. It passes NextInstruction on as the completion callback,
 * so each step starts the one after it. Selections address a team, caster, place and card by index
 * and resolve either to scene GameObjects or to battle model objects. When the queue is empty the
 * finish delegate runs and this GameObject is destroyed.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;


public class Tutorial_Base : SilentBehaviour {
	/// <summary>
	/// Addresses a target by descending indices. A negative caster or card index, or a BP_UNKNOWN
	/// place, stops resolution at the level above. Fields default to zero, so an unset index
	/// selects the first team or caster instead of skipping that level. m_preDefined of 1 selects
	/// the UI root.
	/// </summary>
	public class Selection
	{
		public int m_preDefined;
		public int m_teamIndex;
		public int m_casterIndex;
		public BattlePlace m_place;
		public int m_cardIndex;
	}
	/// <summary>
	/// Marker base. NextInstruction dispatches on the concrete type, and a subclass it does not
	/// test for is dequeued with no callback, so the sequence halts there.
	/// </summary>
	protected abstract class Instruction{}
	/// <summary>
	/// Describes one or two highlighted holes. A hole is either given by fixed positions and sizes,
	/// or by m_selection plus an optional child path that SetupHoleInstruction measures. In the
	/// selection case m_width and m_height start as padding, and the measured size is added to
	/// them.
	/// </summary>
	protected class HoleInstruction:Instruction{
		// One
		public Selection m_selection = null;
		public string m_subObj = null;

		// Two
		public Selection m_selection2 = null;
		public string m_subObj2 = null;

		// Both
		public Vector3 m_position = Vector3.zero;
		public int m_width = 0;
		public int m_height = 0;
		/// <summary>
		/// Flags a two-hole instruction built from fixed positions; selection-based pairs are
		/// detected by m_selection2 instead.
		/// </summary>
		public bool m_second = false;

		// Two Only
		public Vector3 m_position2 = Vector3.zero;
		public int m_width2 = 0;
		public int m_height2 = 0;

		// Both
		public bool m_waiting = false;
		public string m_text = null;
		public MaskTool.TextPosition m_textPos;

	}
	protected class ConversationInstruction:Instruction
	{
		public string m_portrait;
		public string m_text;
	}
	protected class WaitingInstruction:Instruction
	{
	}
	protected class ClickInstruction:Instruction
	{
		public Selection m_selection;
	}
	protected class WaitForSecondsInstruction:Instruction
	{
		public float m_seconds;
	}
	protected class WaitForEventInstruction:Instruction
	{
		public BattleEventType m_eventType;
		public Selection m_selection;
		public bool m_block;
	}
	protected class GiveBackInstruction:Instruction
	{
	}
	/// <summary>
	/// The action must invoke onFinish when done; that call is what advances the tutorial.
	/// </summary>
	protected delegate void CustomAction(VoidDelegate onFinish);
	protected class CustomInstruction:Instruction
	{
		public CustomAction m_customAction;
	}
	MaskTool m_maskTool;
	/// <summary>
	/// Single callback: AddFinishDelegate replaces any earlier one. It runs just before the
	/// GameObject is destroyed.
	/// </summary>
	VoidDelegate m_onFinish;
	/// <summary>
	/// Consumed front to back by NextInstruction. Instructions can still be enqueued while it runs,
	/// for example from a custom action before it calls onFinish.
	/// </summary>
	protected Queue<Instruction> m_instruction = new Queue<Instruction>();
	protected bool m_initialized = false;
	public void AddFinishDelegate(VoidDelegate onFinish)
	{
		m_onFinish = onFinish;
	}
	/// <summary>
	/// Walks team, caster, place and card through BattleRoot lookups while each index is valid. A
	/// card index past the end is clamped to the last card: with 3 cards and index 5, the card at
	/// index 2 is used.
	/// </summary>
	protected GameObject GetGameObject(Selection sel)
	{
		if(sel.m_preDefined == 1)
		{
			// UI Root
			return GameObject.Find("UI Root");
		}
		else if(sel != null && 0 <= sel.m_teamIndex)
		{
			Team team = BattleRoot.s_battleHandler.m_battle.m_teams[sel.m_teamIndex];

			if(0 <= sel.m_casterIndex)
			{
				Caster caster = team.m_casters[sel.m_casterIndex];

				if(sel.m_place != BattlePlace.BP_UNKNOWN)
				{
					Place place = caster.GetPlace(sel.m_place);

					if(0 <= sel.m_cardIndex)
					{
						// For the mana cost buttons
						Card card = place.m_cards.GetByIndex(place.m_cards.Count > sel.m_cardIndex? sel.m_cardIndex : place.m_cards.Count - 1);
						return BattleRoot.GetScript(card).gameObject;
					}
					else
					{
						return BattleRoot.GetScript(place).gameObject;
					}
				}
				else
				{
					return BattleRoot.GetCasterInfo(caster).gameObject;
				}
			}
			else
			{
				return BattleRoot.GetScript(team).gameObject;
			}
		}
		else
		{
			return null;
		}
	}
	/// <summary>
	/// Same descent as GetGameObject but returns the model object itself. It has no case for
	/// m_preDefined, and a null selection yields null, which the index-free
	/// AddWaitForEventInstruction relies on.
	/// </summary>
	protected BattleObject GetBattleObject(Selection sel)
	{
		if(sel != null && 0 <= sel.m_teamIndex)
		{
			Team team = BattleRoot.s_battleHandler.m_battle.m_teams[sel.m_teamIndex];
			
			if(0 <= sel.m_casterIndex)
			{
				Caster caster = team.m_casters[sel.m_casterIndex];
				
				if(sel.m_place != BattlePlace.BP_UNKNOWN)
				{
					Place place = caster.GetPlace(sel.m_place);
					
					if(0 <= sel.m_cardIndex)
					{
						// For the mana cost buttons
						Card card = place.m_cards.GetByIndex(place.m_cards.Count > sel.m_cardIndex? sel.m_cardIndex : place.m_cards.Count - 1);
						return card;
					}
					else
					{
						return place;
					}
				}
				else
				{
					return caster;
				}
			}
			else
			{
				return team;
			}
		}
		else
		{
			return null;
		}
	}
	/// <summary>
	/// Clicks at once, outside the queue, by sending OnClick through NGUI's UICamera.Notify;
	/// nothing happens if the selection resolves to null.
	/// </summary>
	protected void ClickObject(int teamIndex, int casterIndex, BattlePlace place, int cardIndex)
	{
		GameObject go = GetGameObject(new Selection(){
			m_teamIndex = teamIndex,
				m_cardIndex = cardIndex,
				m_place = place,
				m_casterIndex = casterIndex});
		
		if(go != null)
		{
			UICamera.Notify(go, "OnClick", null);
		}
	}
	protected virtual void Awake () {
		// Every MaskTool call in NextInstruction uses this field, so overrides of Awake need to
		// call the base.
		m_maskTool = MaskTool.Initialize(transform);
	}
	protected override void Update () {
		base.Update ();
		// Runs once. If the queue is still empty when BeginTutorial fires, NextInstruction
		// finishes and destroys the tutorial immediately.
		if(false == m_initialized)
		{
			m_initialized = true;
			StartCoroutine(WaitSecondsAndDo(0.5f, BeginTutorial));
		}
	}
	protected virtual void AddHoleInstruction(UnityEngine.Vector3 position, int width, int height, string text, MaskTool.TextPosition textPos)
	{
		Queue<Instruction> insts = m_instruction;
		HoleInstruction inst = new HoleInstruction();
		inst.m_position = position;
		inst.m_width = width;
		inst.m_height = height;
		inst.m_second = false;
		inst.m_waiting = false;
		inst.m_text = text;
		inst.m_textPos = textPos;
		insts.Enqueue(inst);
	}
	/// <summary>
	/// m_second makes NextInstruction use the two-hole MaskTool calls.
	/// </summary>
	protected virtual void AddHoleInstruction(UnityEngine.Vector3 position, int width, int height, UnityEngine.Vector3 position2, int width2, int height2, string text, MaskTool.TextPosition textPos)
	{
		Queue<Instruction> insts = m_instruction;
		HoleInstruction inst = new HoleInstruction();
		inst.m_position = position;
		inst.m_width = width;
		inst.m_height = height;
		inst.m_second = true;
		inst.m_position2 = position2;
		inst.m_width2 = width2;
		inst.m_height2 = height2;
		inst.m_waiting = false;
		inst.m_text = text;
		inst.m_textPos = textPos;
		insts.Enqueue(inst);
	}
	/// <summary>
	/// extended becomes padding on both axes: a 100 by 40 widget at scale 1 with extended 10 gives
	/// a 110 by 50 hole.
	/// </summary>
	protected virtual void AddHoleInstruction(Selection sel, string subObj, int extended, bool waiting, string text, MaskTool.TextPosition textPos)
	{
		Queue<Instruction> insts = m_instruction;
		HoleInstruction inst = new HoleInstruction();
		inst.m_selection = sel;
		inst.m_subObj = subObj;
		inst.m_width = extended;
		inst.m_height = extended;
		inst.m_waiting = waiting;
		inst.m_text = text;
		inst.m_textPos = textPos;
		insts.Enqueue(inst);
	}
	protected virtual void AddHoleInstruction(Selection sel, string subObj, Selection sel2, string subObj2, int extended, bool waiting, string text, MaskTool.TextPosition textPos)
	{
		Queue<Instruction> insts = m_instruction;
		HoleInstruction inst = new HoleInstruction();
		inst.m_selection = sel;
		inst.m_subObj = subObj;
		inst.m_selection2 = sel2;
		inst.m_subObj2 = subObj2;
		inst.m_width = extended;
		inst.m_height = extended;
		inst.m_waiting = waiting;
		inst.m_text = text;
		inst.m_textPos = textPos;
		insts.Enqueue(inst);
	}
	protected virtual void AddHoleInstruction(int teamIndex, int casterIndex, BattlePlace place, int cardIndex, string subObj, int extended, string text, MaskTool.TextPosition textPos)
	{
		Selection sel = new Selection();
		sel.m_teamIndex = teamIndex;
		sel.m_casterIndex = casterIndex;
		sel.m_place = place;
		sel.m_cardIndex = cardIndex;
		AddHoleInstruction(sel, subObj, extended, false, text, textPos);
	}
	/// <summary>
	/// m_preDefined 1 resolves to UI Root, so subObj is a path under UI Root.
	/// </summary>
	protected virtual void AddHoleInstruction(string subObj, int extended, string text, MaskTool.TextPosition textPos)
	{
		Selection sel = new Selection();
		sel.m_preDefined = 1;
		AddHoleInstruction(sel, subObj, extended, false, text, textPos);
	}
	/// <summary>
	/// Like the indexed AddHoleInstruction but sets m_waiting, which routes to SetupHoleWaiting.
	/// </summary>
	protected virtual void AddHoleWaitingInstruction(int teamIndex, int casterIndex, BattlePlace place, int cardIndex, string subObj, int extended, string text, MaskTool.TextPosition textPos)
	{
		Selection sel = new Selection();
		sel.m_teamIndex = teamIndex;
		sel.m_casterIndex = casterIndex;
		sel.m_place = place;
		sel.m_cardIndex = cardIndex;
		AddHoleInstruction(sel, subObj, extended, true, text, textPos);
	}
	protected virtual void AddHoleWaitingInstruction(string subObj, int extended, string text, MaskTool.TextPosition textPos)
	{
		Selection sel = new Selection();
		sel.m_preDefined = 1;
		AddHoleInstruction(sel, subObj, extended, true, text, textPos);
	}
	protected virtual void AddConversationInstruction(string portrait, string text)
	{
		m_instruction.Enqueue(new ConversationInstruction(){
			m_portrait = portrait,
			m_text = text
		});
	}
	protected virtual void AddWaitingInstruction()
	{
		m_instruction.Enqueue(new WaitingInstruction());
	}
	protected virtual void AddClickInstruction (int teamIndex, int casterIndex, BattlePlace place, int cardIndex) {
		m_instruction.Enqueue(new ClickInstruction(){
			m_selection = new Selection(){
				m_teamIndex = teamIndex,
				m_casterIndex = casterIndex,
				m_place = place,
				m_cardIndex = cardIndex
			}
		});
	}
	protected virtual void AddWaitForSecondsInstruction(float seconds)
	{
		m_instruction.Enqueue(new WaitForSecondsInstruction(){
			m_seconds = seconds});
	}
	/// <summary>
	/// Without a selection the battle object passed when registering and unregistering is null.
	/// </summary>
	protected virtual void AddWaitForEventInstruction(BattleEventType eventType, bool block = true) {
		Queue<Instruction> insts = m_instruction;

		WaitForEventInstruction inst = new WaitForEventInstruction();
		inst.m_eventType = eventType;
		inst.m_selection = null;
		inst.m_block = block;

		insts.Enqueue(inst);
	}
	/// <summary>
	/// The defaults stop at the caster: with BP_UNKNOWN the place is skipped and cardIndex is
	/// ignored.
	/// </summary>
	protected virtual void AddWaitForEventInstruction(BattleEventType eventType, int teamIndex, int casterIndex, BattlePlace place = BattlePlace.BP_UNKNOWN, int cardIndex = -1, bool block = false) {
		m_instruction.Enqueue(new WaitForEventInstruction(){
			m_eventType = eventType,
			m_selection = new Selection(){
				m_teamIndex = teamIndex,
				m_casterIndex = casterIndex,
				m_place = place,
				m_cardIndex = cardIndex
			},
			m_block = block
		});
	}
	protected virtual void AddGiveBackInstruction() {
		m_instruction.Enqueue(new GiveBackInstruction());
	}
	protected virtual void AddCustomInstruction(CustomAction customAction) {
		m_instruction.Enqueue(new CustomInstruction(){
			m_customAction = customAction
		});
	}
	protected virtual void BeginTutorial() {
		NextInstruction();
	}
	/// <summary>
	/// Measures selection-based holes in place: it overwrites the position and adds the measured
	/// size to the padding. Fixed-position holes have no m_selection and pass through unchanged.
	/// The second target is measured only when a first selection exists.
	/// </summary>
	void SetupHoleInstruction(HoleInstruction holeIns)
	{
		// One or Two
		if(null != holeIns.m_selection)
		{
			GameObject go = GetGameObject(holeIns.m_selection);
			
			// First One
			if(null != go)
			{
				// The child path must exist under the resolved object.
				if(null != holeIns.m_subObj && holeIns.m_subObj != string.Empty)
				{
					go = go.transform.Find(holeIns.m_subObj).gameObject;
				}
				// The target needs a UIWidget; its size and pivot define the hole.
				UIWidget ins_uiWidget = go.GetComponent<UIWidget>();

				// Parenting to the target without keeping world pose puts this object at the
				// target's origin. Re-parenting with world pose kept then yields the target's
				// position and scale in this tutorial's local space.
				GameObject dupe = new GameObject("Dupe");
				dupe.transform.SetParent(go.transform, false);
				dupe.transform.SetParent(transform, true);

				holeIns.m_position = dupe.transform.localPosition;

				// Holes are centred on the widget, so top- or bottom-pivoted widgets shift by half
				// their scaled height. For example, height 40 at scale 1 with pivot Top moves the
				// hole 20 units down. Horizontal pivots get no adjustment.
				float disp = ins_uiWidget.height * dupe.transform.localScale.y * 0.5f;
				switch(ins_uiWidget.pivot)
				{
				case UIWidget.Pivot.TopLeft:
				case UIWidget.Pivot.Top:
				case UIWidget.Pivot.TopRight:
					holeIns.m_position -= new Vector3(0, disp, 0);
					break;
				case UIWidget.Pivot.BottomLeft:
				case UIWidget.Pivot.Bottom:
				case UIWidget.Pivot.BottomRight:
					holeIns.m_position += new Vector3(0, disp, 0);
					break;
				}
				holeIns.m_width += (int)(dupe.transform.localScale.x * ins_uiWidget.width);
				holeIns.m_height += (int)(dupe.transform.localScale.y * ins_uiWidget.height);

				// Destroy is deferred to the end of the frame; the object was only needed for the
				// reads above.
				Destroy(dupe);
			}
			else
			{
				// This block does not exist
				holeIns.m_position = Vector3.zero;
				holeIns.m_width = 0;
				holeIns.m_height = 0;
			}

			// Two
			if(null != holeIns.m_selection2)
			{
				// Second target, measured exactly like the first.
				go = GetGameObject(holeIns.m_selection2);
				
				if(null != go)
				{
					if(null != holeIns.m_subObj2 && holeIns.m_subObj2 != string.Empty)
					{
						go = go.transform.Find(holeIns.m_subObj2).gameObject;
					}
					UIWidget ins_uiWidget = go.GetComponent<UIWidget>();
					
					GameObject dupe = new GameObject("Dupe");
					dupe.transform.SetParent(go.transform, false);
					dupe.transform.SetParent(transform, true);
					
					holeIns.m_position2 = dupe.transform.localPosition;
					
					float disp = ins_uiWidget.height * dupe.transform.localScale.y * 0.5f;
					switch(ins_uiWidget.pivot)
					{
					case UIWidget.Pivot.TopLeft:
					case UIWidget.Pivot.Top:
					case UIWidget.Pivot.TopRight:
						holeIns.m_position2 -= new Vector3(0, disp, 0);
						break;
					case UIWidget.Pivot.BottomLeft:
					case UIWidget.Pivot.Bottom:
					case UIWidget.Pivot.BottomRight:
						holeIns.m_position2 += new Vector3(0, disp, 0);
						break;
					}
					holeIns.m_width2 += (int)(dupe.transform.localScale.x * ins_uiWidget.width);
					holeIns.m_height2 += (int)(dupe.transform.localScale.y * ins_uiWidget.height);
					
					Destroy(dupe);
				}
				else
				{
					// This block does not exist
					holeIns.m_position2 = Vector3.zero;
					holeIns.m_width2 = 0;
					holeIns.m_height2 = 0;
				}
			}
		}
	}
	/// <summary>
	/// Advances by one instruction. Waiting steps hand NextInstruction to MaskTool, a coroutine,
	/// the event system or a custom action. Click and give-back steps call it directly, so a run of
	/// them recurses within one frame.
	/// </summary>
	void NextInstruction()
	{
		if(m_instruction.Count > 0)
		{
			Instruction inst = m_instruction.Dequeue();
			if(inst is HoleInstruction)
			{
				HoleInstruction holeIns = (HoleInstruction)inst;

				SetupHoleInstruction(holeIns);

				if(holeIns.m_waiting)
				{
					// A pair is drawn when either a fixed second position or a second selection
					// was given.
					if(holeIns.m_second || holeIns.m_selection2 != null)
					{
						m_maskTool.SetupHoleWaiting(holeIns.m_position, holeIns.m_width, holeIns.m_height,
						                            true, holeIns.m_position2, holeIns.m_width2, holeIns.m_height2,
						                            holeIns.m_text, holeIns.m_textPos,
						                            NextInstruction);
					}
					else
					{
						m_maskTool.SetupHoleWaiting(holeIns.m_position, holeIns.m_width, holeIns.m_height,
						                            holeIns.m_text, holeIns.m_textPos,
						                            NextInstruction);
					}
				}
				else
				{
					if(holeIns.m_second || holeIns.m_selection2 != null)
					{
						m_maskTool.SetupHole(holeIns.m_position, holeIns.m_width, holeIns.m_height,
						                     true, holeIns.m_position2, holeIns.m_width2, holeIns.m_height2,
						                     holeIns.m_text, holeIns.m_textPos,
						                     NextInstruction);
					}
					else
					{
						m_maskTool.SetupHole(holeIns.m_position, holeIns.m_width, holeIns.m_height,
						                     holeIns.m_text, holeIns.m_textPos,
						                     NextInstruction);
					}
				}
			}
			else if(inst is ConversationInstruction)
			{
				ConversationInstruction convIns = (ConversationInstruction)inst;
				m_maskTool.SetupConversation(convIns.m_portrait, convIns.m_text, NextInstruction);
			}
			else if(inst is WaitingInstruction)
			{
				m_maskTool.SetupWaiting(NextInstruction);
			}
			else if(inst is ClickInstruction)
			{
				ClickInstruction clickInst = (ClickInstruction)inst;
				GameObject go = GetGameObject(clickInst.m_selection);
				if(null != go)
				{
					UICamera.Notify(go, "OnClick", null);
				}
				// Not waiting
				NextInstruction();
			}
			else if(inst is WaitForSecondsInstruction)
			{
				WaitForSecondsInstruction instance = (WaitForSecondsInstruction)inst;
				m_maskTool.SetupHiding(true);
				StartCoroutine(WaitSecondsAndDo(instance.m_seconds, NextInstruction));
			}
			else if(inst is WaitForEventInstruction)
			{
				WaitForEventInstruction instance = (WaitForEventInstruction)inst;

				// m_block defaults to true in the index-free overload and to false in the overload
				// with indices.
				m_maskTool.SetupHiding(instance.m_block);

				SilentEventHandler handler = OnBattleEvent;

				// The instruction itself is the registration data, so the callback can recover the
				// event type and selection to unregister.
				BattleRoot.s_battleHandler.RegisterSilentEvent(instance.m_eventType, this, handler, GetBattleObject(instance.m_selection), instance);
			}
			else if(inst is GiveBackInstruction)
			{
				// OnBattleEvent calls BattleRoot.Reclaim with this component when a waited event
				// fires; this step calls BattleRoot.GiveBack with it.
				BattleRoot.GiveBack(this);
				// Not waiting
				NextInstruction();
			}
			else if(inst is CustomInstruction)
			{
				((CustomInstruction)inst).m_customAction(NextInstruction);
			}
		}
		else
		{
			if(m_onFinish!=null)
			{
				m_onFinish();
			}
			Destroy (gameObject);
		}
	}
	/// <summary>
	/// Called by the battle handler. It hands the event to SilentBehaviour.AddEvent with the
	/// one-argument overload as handler, then calls BattleRoot.Reclaim.
	/// </summary>
	void OnBattleEvent(BattleObject invoker, BattleEventDesc eventDesc, Response response, object data) {
		AddEvent (new SilenctEventParam(invoker, eventDesc, response, data, OnBattleEvent));
		BattleRoot.Reclaim(this);
	}
	/// <summary>
	/// GetBattleObject is evaluated again here, so unregistering targets whatever the selection
	/// resolves to at this moment.
	/// </summary>
	void OnBattleEvent(SilenctEventParam eventParam) {
		WaitForEventInstruction instance = (WaitForEventInstruction)eventParam.m_data;
		Selection sel = instance.m_selection;
		
		BattleRoot.s_battleHandler.UnregisterSilentEvent(instance.m_eventType, this, GetBattleObject(sel));
		// Not waiting
		NextInstruction();
	}
	protected IEnumerator WaitSecondsAndDo(float time, VoidDelegate something) {
		yield return new WaitForSeconds (time);
		something ();
	}
}
