/*
 * A team-slot portrait that can be dragged. Each Set* method fills it from character, fixed, PvP
 * or empty data. All of them go through SetCommonData, which records slot, flags and parent slot,
 * derives the AI toggle state from the flags and shows group markers. Only non-empty portraits in
 * group 1 or 2 can be dragged. A drop on another slot swaps the two portraits when their flags
 * share a group and agree on AI, and otherwise the portrait tweens back. Clicking an empty
 * portrait opens an ally selector, whose result updates the parent's used-TID and friend-ID lists.
 * CreateSlotData packs the final state into a SlotData.
 */
using UnityEngine;

public class Sprite_Portrait : UIDragDropItem 
{
	/// <summary>
	/// Slot holding this portrait: a failed drop returns here, and its m_parent owns the used-ID
	/// lists.
	/// </summary>
	Sprite_Slot m_currentParent = null;
	/// <summary>
	/// Assigned by _SetPortraitData and _SetUnknownPortraitData; AttachToParent, dragging and
	/// OnFinishPlay use it, so a Set* call has to come first.
	/// </summary>
	UILabel m_label = null;
	
	public CharacterData m_characterData { get; private set; }
	public uint m_playerID { get; private set; }
	public FixData m_fixData { get; private set; }
	public int m_slot { get; private set; }
    public CasterSlotType m_slotType { get; private set; }
    public CharacterPackData m_pvpData { get; private set; }

    public bool m_isMainPlayer { get; private set; }
	public bool m_isEmpty { get; private set; }
	
	/// <summary>
	/// Whether the last selector pick was a friend; it decides which used list to release on the
	/// next pick.
	/// </summary>
	bool m_isFriend = false;
	
	/// <summary>
	/// Open ally selector; destroyed on disable or destroy, and dropped when a result arrives.
	/// </summary>
	GameObject m_allySelector = null;
	
	/// <summary>
	/// Force states are fixed by the slot flags; the Selectable states are toggled by tapping the
	/// AI icon.
	/// </summary>
	public enum AIState
	{
		ForceOn,
		ForceOff,
		SelectableOn,
		SelectableOff,
	}
	public AIState m_isAI { get; private set; }

    protected override void OnDisable()
    {
        base.OnDisable();
        if (m_allySelector != null)
        {
            Destroy(m_allySelector);
            m_allySelector = null;
        }
    }
    void OnDestroy()
    {
        if (m_allySelector != null)
        {
            Destroy(m_allySelector);
            m_allySelector = null;
        }
    }

	public SlotData CreateSlotData()
	{
        int jewelryID = 0;
        // Jewelry is read from m_pvpData only when the CST_PvP flag is set; otherwise it is 0.
        if ((m_slotType & CasterSlotType.CST_PvP) != 0)
            jewelryID = m_pvpData.m_pvpData.EquippedJewelry;

        // With character data, the fix data is built from the character plus the jewelry and TID
        // is its TID; with none, the stored m_fixData and TID 0 are used. CST_AIPVP is added only
        // when AI is SelectableOn.
        return new SlotData
        {
			m_guid = MainGameRoot.s_playerGuid,
            m_playerID = m_playerID,
            m_tid = m_characterData != null ? m_characterData.TID : 0,
            m_fixData = m_characterData != null ? m_characterData.ConvertToFixData(jewelryID) : m_fixData,
			m_origSlot = m_slot,
			m_slotType = m_slotType | (m_isAI == AIState.SelectableOn ? CasterSlotType.CST_AIPVP : 0),
			m_pvpData = m_pvpData
		};
    }
    
    /// <summary>
    /// With unknown true the portrait is hidden and "???" is shown, but the data is still stored.
    /// </summary>
    public void SetCharacterData(CharacterData characterData, uint playerID, int slot, CasterSlotType slotType, Sprite_Slot parent, bool unknown)
	{
		SetCommonData(slot, slotType, parent);
		_SetCharacterData(characterData, playerID, unknown);
		
		//Drag n Drop!
		_SetupDragDrop();
	}

    /// <summary>
    /// Shared by SetCharacterData, SetPvPData and OnFinishSelectCharacter; it clears the fix data
    /// and finds the portrait resource by character ID.
    /// </summary>
    private void _SetCharacterData(CharacterData characterData, uint playerID, bool unknown)
    {
        m_characterData = characterData;
        m_playerID = playerID;
        m_fixData = null;
        m_isEmpty = false;

        if (unknown)
        {
            _SetUnknownPortraitData();
        }
        else
        {
            _SetPortraitData(DB_Character.GetCharacterFieldByID(characterData.ID).m_resourceName, characterData.Nickname);
        }
    }
	
	public void SetFixData(FixData fixData, int slot, CasterSlotType slotType, Sprite_Slot parent, bool unknown)
	{
		SetCommonData(slot, slotType, parent);
        m_characterData = null;
        m_playerID = 0;
        m_fixData = fixData;
		
		m_isEmpty = false;
		if (unknown)
		{
			_SetUnknownPortraitData();
		}
		else
		{
			_SetPortraitData(fixData.m_portrait, fixData.m_name);
		}
		
		//Drag n Drop!
		_SetupDragDrop();
	}

    public void SetPvPData(CharacterPackData pvpData, int slot, CasterSlotType slotType, Sprite_Slot parent, bool unknown)
    {
        SetCommonData(slot, slotType, parent);
        _SetCharacterData(pvpData.m_characterData, pvpData.m_playerID, unknown);
        // Assigned after SetCommonData because SetCommonData resets m_pvpData to null.
        m_pvpData = pvpData;

        _SetupDragDrop();
    }

	public void SetEmptyData(int slot, CasterSlotType slotType, Sprite_Slot parent)
	{
		SetCommonData(slot, slotType, parent);
        m_characterData = null;
        m_playerID = 0;
        m_fixData = null;
		
		m_isEmpty = true;
		
		_SetUnknownPortraitData();
		
		// Only empty portraits get this click handler, which opens the ally selector.
		GetComponent<LongPressListener>().m_onClick += OnClicked;
		
		//Drag n Drop!
		_SetupDragDrop();
	}
	
	void _SetPortraitData(string portraitName, string labelName)
    {
        transform.Find("Sprite").gameObject.SetActive(true);
        transform.Find("Sprite").GetComponent<UISprite>().spriteName = portraitName;
        m_label = transform.Find("Label").GetComponent<UILabel>();
        m_label.text = labelName;
	}
	
	void _SetUnknownPortraitData()
	{
        transform.Find("Sprite").gameObject.SetActive(false);
        m_label = transform.Find("Label").GetComponent<UILabel>();
        m_label.text = "???";
	}
	
    public void SetCommonData(int slot, CasterSlotType slotType, Sprite_Slot parent)
	{
		m_slot = slot;
		m_slotType = slotType;
		m_currentParent = parent;
        m_pvpData = null;
		
        m_isMainPlayer = ((slotType & CasterSlotType.CST_MainPlayer) != 0);

        gameObject.SetActive(true);

        // The AI flag wins over the main-player flag: an AI main player gets ForceOn.
        if ((slotType & CasterSlotType.CST_AI) != 0)
        {
            //ON, can't modify.
            _SetAIState(AIState.ForceOn);
        }
        else
        {
            if (m_isMainPlayer)
            {
                //OFF, can't modify.
                _SetAIState(AIState.ForceOff);
            }
            else
            {
                //OFF but selectable.
                _SetAIState(AIState.SelectableOff);
            }

            // The icon listener is added only for non-AI slots; OnAIClicked ignores the Force
            // states anyway.
            transform.Find("Label/AI").GetComponent<UIEventListener>().onClick += OnAIClicked;
        }

		//Turn on group sprites.
		if ((slotType & CasterSlotType.CST_Group1) != 0)
		{
			transform.Find("Label/G1").gameObject.SetActive(true);
		}
		if ((slotType & CasterSlotType.CST_Group2) != 0)
		{
			transform.Find("Label/G2").gameObject.SetActive(true);
		}
    }
	
	public void SetToNewParent(Sprite_Slot parent)
	{
		transform.parent = parent.transform;
		AttachToParent(parent);
	}

	private void AttachToParent(Sprite_Slot parent)
	{
		m_currentParent = parent;
		parent.PortraitScript = this;
		
		// The label stays hidden during the move; OnFinishPlay shows it again when the tween ends.
		m_label.gameObject.SetActive(false);
		
		//Tweening action!!
		TweenPosition tween = GetComponent<TweenPosition>();
		// The finish handler is bound by the method name "OnFinishPlay", so renaming that method
		// breaks the label restore.
		EventDelegate del = new EventDelegate(this, "OnFinishPlay");
		
		// Tweens from the current offset to the slot's origin over 0.05 seconds.
		tween.from = transform.localPosition;
		tween.to = Vector3.zero;
		tween.duration = 0.05f;
		EventDelegate.Add(tween.onFinished, del);
		tween.PlayForward();
	}

	private void _SetAIState(AIState state)
	{
        m_isAI = state;
		GameObject AI = transform.Find("Label/AI").gameObject;
		
		// Only the Selectable states enable the icon's collider. ForceOff also hides the icon,
		// white marks on and gray marks off.
		switch (state)
        {
            case AIState.ForceOff:
                AI.SetActive(false);
				AI.GetComponent<BoxCollider2D>().enabled = false;
                break;
            case AIState.ForceOn:
				AI.SetActive(true);
				AI.GetComponent<UISprite>().color = UITools.whiteColor;
				AI.GetComponent<BoxCollider2D>().enabled = false;
                break;
            case AIState.SelectableOff:
				AI.SetActive(true);
				AI.GetComponent<UISprite>().color = UITools.grayColor;
				AI.GetComponent<BoxCollider2D>().enabled = true;
				break;
		    case AIState.SelectableOn:
				AI.SetActive(true);
				AI.GetComponent<UISprite>().color = UITools.whiteColor;
				AI.GetComponent<BoxCollider2D>().enabled = true;
				break;
        }
	}
	
	void _SetupDragDrop()
	{
		// Example: a filled CST_Group2 slot is draggable, while an empty slot or a slot with no
		// group flag is not; OnDragDropStart repeats this test.
		if (!m_isEmpty && ((m_slotType & (CasterSlotType.CST_Group1|CasterSlotType.CST_Group2)) != 0))
		{
			interactable = true;
		}
		else
		{
			interactable = false;
		}
	}
	
	void OnAIClicked(GameObject gameObj)
    {
        if (m_isAI == AIState.SelectableOff)
        {
            _SetAIState(AIState.SelectableOn);
        }
        else if (m_isAI == AIState.SelectableOn)
        {
            _SetAIState(AIState.SelectableOff);
        }
    }

    protected override void OnDragDropStart()
	{
		if (!m_isEmpty && ((m_slotType & (CasterSlotType.CST_Group1|CasterSlotType.CST_Group2)) != 0))
		{
			base.OnDragDropStart();
			
			m_label.gameObject.SetActive(false);
		}
	}
	
	protected override void OnDragDropEnd()
	{
		base.OnDragDropEnd();
		
		// The portrait's parent after the drop is treated as the receiving slot; a parent without
		// Sprite_Slot leaves the portrait where it is.
		Sprite_Slot receiver = transform.parent.GetComponent<Sprite_Slot>();

        if (receiver != null)
        {
            //Swap
			Sprite_Portrait otherPortrait = receiver.PortraitScript;
			
			// Example: this is Group1|AI and the other is Group1|Group2 without AI. The groups
			// overlap, but the AI flags differ, so this portrait goes back.
			bool group = (((this.m_slotType & otherPortrait.m_slotType) & (CasterSlotType.CST_Group1|CasterSlotType.CST_Group2)) != 0);
			bool AI = ((this.m_slotType & CasterSlotType.CST_AI) == (otherPortrait.m_slotType & CasterSlotType.CST_AI));
			if (group && AI)
			{
				// The other portrait moves first, to this one's old slot, before AttachToParent
				// overwrites m_currentParent.
				otherPortrait.SetToNewParent(m_currentParent);
				AttachToParent(receiver);
			}
			else
			{
				SetToNewParent(m_currentParent);
			}
        }
    }
	
	void OnFinishPlay()
	{
		m_label.gameObject.SetActive(true);
	}

	void OnClicked(GameObject gameObj)
	{
		GameObject allySelector = Resources.Load("Prefabs/Main/Level/AllySelector", typeof(GameObject)) as GameObject;
		GameObject UIRoot = GameObject.Find("/UI Root");
		GameObject currentObj = UITools.AddGameObject(
			allySelector, UIRoot.transform.Find("MainPanel/I_Level")
			);
		
		Sprite_AllySelector script = currentObj.GetComponent<Sprite_AllySelector>();
		
		script.RegisterResult(OnFinishSelectCharacter);
		// The parent's used-TID and friend-ID lists are passed to the selector.
		script.SetMode(Sprite_AllySelector.Mode.All, false, m_currentParent.m_parent.m_usedTID, m_currentParent.m_parent.m_usedFriendID);
		
		m_allySelector = currentObj;
		UITools.PlayAllTweener(currentObj, true);
		
		// Slot effects stay off while the selector is open and are turned back on in
		// OnFinishSelectCharacter, whatever the result.
		m_currentParent.m_parent.SetEnableSlotEffects(false);
	}
	
	void OnFinishSelectCharacter(CharacterData charData, bool friend, uint playerID)
	{
		m_allySelector = null;
		
		// A null character means the selection was cancelled; only the slot effects are restored.
		if (charData != null)
		{
			// The previous pick is released from its used list before the new one is recorded, so
			// replacing a character frees its entry.
			if (!m_isEmpty)
			{
                if (m_isFriend)
				{
                    m_currentParent.m_parent.m_usedFriendID.Remove(m_playerID);
				}
				else
				{
                    m_currentParent.m_parent.m_usedTID.Remove(m_characterData.TID);
				}
			}
			
            if (friend)
			{
                m_currentParent.m_parent.m_usedFriendID.Add(playerID);
                m_isFriend = true;
			}
			else
			{
				m_currentParent.m_parent.m_usedTID.Add(charData.TID);
                m_isFriend = false;
			}
			
            // Own characters take the local player's ID; a friend's character keeps the friend's
            // ID.
            _SetCharacterData(charData, friend ? playerID : MainGameRoot.s_playerData.PlayerID, false);
			_SetupDragDrop();
		}
		
		m_currentParent.m_parent.SetEnableSlotEffects(true);
	}
}
