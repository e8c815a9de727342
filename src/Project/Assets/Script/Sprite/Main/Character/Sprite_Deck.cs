/*
 * Drives a deck-editing panel. It keeps a working copy of the current character's deck, shows one
 * sprite per card ID in a scrollable grid, and writes changes back only through the card viewer's
 * commit call. Clicks on the viewer's collection sprites go to OnCardClicked, which checks
 * ownership, carry limit, rarity limit and elemental capacity before adding a copy; clicks on deck
 * sprites go to OnDeckCardClicked, which removes one copy. Each edit updates the working deck, the
 * counts on both panels, the capacity labels and the edited flag that enables Confirm. Five filter
 * masks decide which sprites are switched on, and a column count from 1 to 6 sets card scale, cell
 * size and scroll offset.
 */
using UnityEngine;
using System.Collections.Generic;

public class Sprite_Deck : MonoBehaviour
{
    /// <summary>
    /// Grid that lays out the deck sprites; its child AutoBuild is kept after every card sprite.
    /// </summary>
    private UIGrid m_grid;
    /// <summary>
    /// One sprite per distinct card ID in m_newDeck, each showing that ID's count; rebuilt by
    /// InvalidateData and destroyed in OnDisable.
    /// </summary>
    private List<Sprite_StaticCard> m_cardList;
    private Transform m_autoBuild;

    /// <summary>
    /// Card list panel found beside this one; the deck counts on its sprites in m_cardList are kept
    /// in step with m_newDeck by every add, remove, reset and auto-build.
    /// </summary>
    private Sprite_CardViewer m_viewer;

    /// <summary>
    /// True while m_newDeck holds changes not yet committed or discarded; while it is true,
    /// InvalidateData keeps m_newDeck instead of recloning the saved deck.
    /// </summary>
    private bool m_edited;
    /// <summary>
    /// Working copy edited by clicks; the character's deck is only changed by passing this to the
    /// viewer's CommitDeckChange.
    /// </summary>
    private DeckData m_newDeck;
    /// <summary>
    /// Cached by InvalidateElementalData and read by OnCardClicked, so they must be refreshed after
    /// every change to m_newDeck.
    /// </summary>
    private Elemental m_usedCapacity;
    private Elemental m_maxCapacity;

    /// <summary>
    /// Cards per grid row, kept from 1 to 6 by the scale handlers; card scale is m_standardScale
    /// divided by this value.
    /// </summary>
    private int m_currentColumn = 3;
    /// <summary>
    /// Size of the card area; cell width and height are these divided by the column count.
    /// </summary>
    private int m_containWidth = 432;
    private int m_containHeight = 690;
    private float m_standardScale = 1f;
    private UISprite m_scaleUp;
    private UISprite m_scaleDown;

    /// <summary>
    /// Every mask starts with all flags set, so every card passes until a toggle clears a flag.
    /// </summary>
    private CardElement m_currentElementMask = CardElement.CE_All;
    private CustomFlagDefinition.CardTypeFlag m_currentTypeMask = CustomFlagDefinition.CardTypeFlag.All;
    private CustomFlagDefinition.CardCostFlag m_currentCostMask = CustomFlagDefinition.CardCostFlag.All;
    private CustomFlagDefinition.CardRarityFlag m_currentRarityMask = CustomFlagDefinition.CardRarityFlag.All;
    private CustomFlagDefinition.CardAbleFlag m_currentAbleMask = CustomFlagDefinition.CardAbleFlag.All;
    private Color m_disableColor = new Color(0.2f, 0.2f, 0.2f);

    private UILabel m_natureLabel;
    private UILabel m_fireLabel;
    private UILabel m_earthLabel;
    private UILabel m_waterLabel;
    private UILabel m_darkLabel;
    private UILabel m_carryLabel;

    /// <summary>
    /// Guards Initialize so the child lookups and click subscriptions run once.
    /// </summary>
    private bool m_initialized;
    /// <summary>
    /// Set on application quit so OnDisable skips the save prompt during shutdown.
    /// </summary>
    private bool m_quiting;

    private void Awake()
    {
        if (!m_initialized)
        {
            Initialize();
        }
    }

    private void Start()
    {
        // Subscribed in Start and removed in OnDestroy rather than in OnEnable/OnDisable, so the
        // handler also runs while this panel is hidden.
        MainGameRoot.s_playerData.CurrentCharacter.m_evt_DeckReset += OnCharacterReset;
    }

    private void OnDestroy()
    {
        MainGameRoot.s_playerData.CurrentCharacter.m_evt_DeckReset -= OnCharacterReset;
    }

    private void Initialize()
    {
        // All paths are relative to this object or its parent; if a child is missing, Find returns
        // null and the GetComponent call on it throws.
        m_grid = transform.Find("Scroll/Grid").GetComponent<UIGrid>();
        m_autoBuild = m_grid.transform.Find("AutoBuild");
        m_cardList = new List<Sprite_StaticCard>();

        m_scaleUp = transform.parent.Find("Utils2/Scroll/ScaleUp").GetComponent<UISprite>();
        m_scaleDown = transform.parent.Find("Utils2/Scroll/ScaleDown").GetComponent<UISprite>();
        m_scaleUp.GetComponent<UIEventListener>().onClick += OnScaleUp;
        m_scaleDown.GetComponent<UIEventListener>().onClick += OnScaleDown;

        m_viewer = transform.parent.Find("List").GetComponent<Sprite_CardViewer>();

        m_natureLabel = transform.Find("Nature/Label").GetComponent<UILabel>();
        m_fireLabel = transform.Find("Fire/Label").GetComponent<UILabel>();
        m_earthLabel = transform.Find("Earth/Label").GetComponent<UILabel>();
        m_waterLabel = transform.Find("Water/Label").GetComponent<UILabel>();
        m_darkLabel = transform.Find("Dark/Label").GetComponent<UILabel>();
        m_carryLabel = transform.Find("Carry/Label").GetComponent<UILabel>();

        // Confirm starts disabled; m_newDeck is still null here and is first set by InvalidateData
        // from OnEnable.
        SetEdited(false);
        m_initialized = true;
    }

    private void OnEnable()
    {
        // Awake has already run Initialize, so the grid, labels and viewer exist; the sprites are
        // rebuilt from the working deck each time the panel is shown.
        InvalidateData();
        m_viewer.SetIsDecking(true);
    }

    private void OnDisable()
    {
        // Unsaved edits raise a save prompt, and m_newDeck is kept until OnCommitDeckChange
        // answers; when quitting or with no edits the working deck is cleared at once. The sprites
        // are destroyed either way and rebuilt on the next OnEnable.
        if (!m_quiting && m_edited)
        {
            MessageDialog.Show("你的牌組已經變更。\n請問是否要儲存此變更？", OnCommitDeckChange);
        }
        else
        {
            m_newDeck.Clear();
        }
        m_viewer.SetIsDecking(false);
        foreach (Sprite_StaticCard cardSprite in m_cardList)
        {
            Destroy(cardSprite.gameObject);
        }
        m_cardList.Clear();
    }

    private void OnApplicationQuit()
    {
        m_quiting = true;
    }

    /// <summary>
    /// Answer from the prompt in OnDisable: yes commits the working deck, no asks the viewer to
    /// undo its displayed changes. Either way the edited flag is cleared, so the next OnEnable
    /// clones the saved deck afresh.
    /// </summary>
    private void OnCommitDeckChange(bool val)
    {
        if (val)
        {
            m_viewer.CommitDeckChange(m_newDeck, true);
        }
        else
        {
            m_viewer.ReverseDeckChange();
        }

        SetEdited(false);
        m_newDeck.Clear();
    }

    private void SetEdited(bool value)
    {
        m_edited = value;
        // Confirm is clickable only while there are edits; otherwise its collider is off and its
        // sprite dimmed.
        transform.Find("Confirm").GetComponent<BoxCollider2D>().enabled = value;
        transform.Find("Confirm").GetComponent<UISprite>().color = value ? UITools.whiteColor : UITools.halfColor;
    }

    /// <summary>
    /// Rebuilds the panel from m_newDeck. With no edits it is first replaced by a clone of the
    /// saved deck, so unsaved work survives a hide and show but not a commit or discard.
    /// </summary>
    private void InvalidateData()
    {
        PlayerData playerData = MainGameRoot.s_playerData;
        DeckData currentDeck = playerData.CurrentCharacter.Deck;

        if (!m_edited)
        {
            m_newDeck = currentDeck.Clone();
        }

        foreach (Sprite_StaticCard cardSprite in m_cardList)
        {
            // Detached first because Destroy only takes effect at the end of the frame; without
            // this the grid would still count the old sprites when it repositions below.
            cardSprite.transform.parent = null;
            Destroy(cardSprite.gameObject);
        }
        m_cardList.Clear();

        // One sprite per card ID, showing how many copies the working deck holds.
        foreach (var idCountPair in m_newDeck.m_cardIDMap)
        {
            int cardID = idCountPair.Key;
            int cardCount = idCountPair.Value;
            PropertyField field = DB_Card.GetPropertyFieldByID(cardID);

            CreateNewCardSprite(field, cardCount);
        }

        InvalidateGridData(true);
        InvalidateElementalData();
    }

    /// <summary>
    /// Example with 3 columns: cells are 432 / 3 = 144 wide and 690 / 3 = 230 high, and the grid
    /// moves to (-216 + 72, 290 - 115) = (-144, 175), half a cell in from the area's corner. The
    /// division is on ints, so 5 columns give 86 by 138.
    /// </summary>
    private void InvalidateGridData(bool reset = true)
    {
        m_grid.maxPerLine = m_currentColumn;
        m_grid.cellWidth = m_containWidth / m_currentColumn;
        m_grid.cellHeight = m_containHeight / m_currentColumn;
        m_grid.transform.localPosition = new Vector3(-216 + m_grid.cellWidth * 0.5f, 290 - m_grid.cellHeight * 0.5f);
        m_grid.Reposition();
    }

    private void InvalidateElementalData()
    {
        // Maximum capacity and carry limit come from the talent-derived attributes, while used
        // capacity is recomputed from the whole working deck; each label reads used/max.
        CharacterAttribute currentAttirbute = MainGameRoot.s_playerData.CurrentCharacter.ConvertTalentToAttribute(null);
        m_maxCapacity = currentAttirbute.GetElementalCapacity();
        m_usedCapacity = Functions.GetElementalCapacity(m_newDeck);
        int cardCarry = m_newDeck.m_count;
        int maxCarry = currentAttirbute.GetCarryLimit();

        m_natureLabel.text = m_usedCapacity.m_nature.ToString() + "/" + m_maxCapacity.m_nature.ToString();
        m_fireLabel.text = m_usedCapacity.m_fire.ToString() + "/" + m_maxCapacity.m_fire.ToString();
        m_earthLabel.text = m_usedCapacity.m_earth.ToString() + "/" + m_maxCapacity.m_earth.ToString();
        m_waterLabel.text = m_usedCapacity.m_water.ToString() + "/" + m_maxCapacity.m_water.ToString();
        m_darkLabel.text = m_usedCapacity.m_dark.ToString() + "/" + m_maxCapacity.m_dark.ToString();
        m_carryLabel.text = cardCarry.ToString() + "/" + maxCarry.ToString();
    }

    /// <summary>
    /// Zoom in: one fewer column and larger cards, stopping at 1 column where the button is dimmed;
    /// moving down from 6 to 5 columns re-brightens the zoom-out button.
    /// </summary>
    private void OnScaleUp(GameObject gameObj)
    {
        if (m_currentColumn > 1)
        {
            m_currentColumn -= 1;
            float scale = m_standardScale / m_currentColumn;
            foreach (Sprite_StaticCard cardSprite in m_cardList)
            {
                cardSprite.SetScale(scale);
            }

            if (m_currentColumn == 1)
            {
                m_scaleUp.color = m_disableColor;
            }
            else if (m_currentColumn == 5)
            {
                m_scaleDown.color = Color.white;
            }

            UIPanel scrollPanel = transform.Find("Scroll").GetComponent<UIPanel>();
            float destOffestX = 0;
            Vector2 destOffest = scrollPanel.clipOffset;
            // The vertical clip offset is multiplied by the squared ratio of old to new columns:
            // from 3 to 2 columns the factor is (3/2)^2 = 2.25, so an offset of -100 becomes -225.
            // With destOffestX at 0 the formula reduces to y times the factor, and the panel's
            // local position is set to the negated offset.
            float multiOffset = (m_currentColumn + 1) / (float)m_currentColumn;
            multiOffset *= multiOffset;
            destOffest.y = ((destOffest.y - destOffestX * 0.5f) * multiOffset) + (destOffestX * 0.5f);
            scrollPanel.clipOffset = destOffest;
            scrollPanel.transform.localPosition = -destOffest;

            InvalidateGridData(false);

            SoundPlayer.Play("03_Character/CardChange", 5);
        }
    }

    /// <summary>
    /// Zoom out: one more column and smaller cards, capped at 6 where the button is dimmed; moving
    /// up from 1 to 2 columns re-brightens the zoom-in button.
    /// </summary>
    private void OnScaleDown(GameObject gameObj)
    {
        if (m_currentColumn < 6)
        {
            m_currentColumn += 1;
            float scale = m_standardScale / m_currentColumn;
            foreach (Sprite_StaticCard cardSprite in m_cardList)
            {
                cardSprite.SetScale(scale);
            }

            if (m_currentColumn == 6)
            {
                m_scaleDown.color = m_disableColor;
            }
            else if (m_currentColumn == 2)
            {
                m_scaleUp.color = Color.white;
            }

            UIPanel scrollPanel = transform.Find("Scroll").GetComponent<UIPanel>();
            float destOffestX = 0;
            Vector2 destOffest = scrollPanel.clipOffset;
            // Inverse of the zoom-in factor: from 3 to 4 columns it is (3/4)^2 = 0.5625, so -100
            // becomes -56.25.
            float multiOffset = (m_currentColumn - 1) / (float)m_currentColumn;
            multiOffset *= multiOffset;
            destOffest.y = ((destOffest.y - destOffestX * 0.5f) * multiOffset) + (destOffestX * 0.5f);
            scrollPanel.clipOffset = destOffest;
            scrollPanel.transform.localPosition = -destOffest;

            InvalidateGridData(false);

            SoundPlayer.Play("03_Character/CardChange", 5);
        }
    }

    /// <summary>
    /// Sets the whole element mask at once and re-evaluates only cards whose element overlaps
    /// related; a card switched on must still pass every other filter in CheckCardState.
    /// </summary>
    public void ToggleElement(CardElement related, CardElement current)
    {
        m_currentElementMask = current;
        foreach (Sprite_StaticCard cardSprite in m_cardList)
        {
            if ((cardSprite.m_propField.m_element & related) != 0)
            {
                ChangeCardState(cardSprite, ((cardSprite.m_propField.m_element & current) != 0));
            }
        }
        InvalidateGridData();
    }

    /// <summary>
    /// The toggle's object name selects one element bit to add or remove. Turning it off hides
    /// every card with that element even if it has another enabled element; turning it on shows
    /// such cards only if CheckCardState passes. toggle2 is an optional second sprite recoloured
    /// with the first.
    /// </summary>
    public void OnToggleElement(UIToggle toggle, UIToggle toggle2)
    {
        bool value = toggle.value;
        CardElement element = ConvertToElement(toggle.gameObject.name);
        if (value)
        {
            m_currentElementMask |= element;
        }
        else
        {
            m_currentElementMask &= ~element;
        }

        foreach (Sprite_StaticCard cardSprite in m_cardList)
        {
            if ((cardSprite.m_propField.m_element & element) != 0)
            {
                ChangeCardState(cardSprite, value);
            }
        }

        toggle.GetComponent<UISprite>().color = value ? Color.white : m_disableColor;
        if (toggle2 != null)
        {
            toggle2.GetComponent<UISprite>().color = value ? Color.white : m_disableColor;
        }
        InvalidateGridData();
    }

    /// <summary>
    /// Replaces the type mask with current and re-evaluates cards whose type flag overlaps related.
    /// </summary>
    public void OnToggleType(CustomFlagDefinition.CardTypeFlag related, CustomFlagDefinition.CardTypeFlag current)
    {
        m_currentTypeMask = current;
        foreach (Sprite_StaticCard cardSprite in m_cardList)
        {
            var relatedFlag = ConvertToType(cardSprite.m_propField.m_type);
            if ((relatedFlag & related) != 0)
            {
                ChangeCardState(cardSprite, ((relatedFlag & current) != 0));
            }
        }
        InvalidateGridData();
    }

    /// <summary>
    /// Cards are matched by exact card type here, while the cost and ability toggles match by flag
    /// overlap.
    /// </summary>
    public void OnToggleType(UIToggle toggle, UIToggle toggle2)
    {
        bool value = toggle.value;
        CardType type = ConvertToType(toggle.gameObject.name);
        CustomFlagDefinition.CardTypeFlag flag = ConvertToType(type);
        if (value)
        {
            m_currentTypeMask |= flag;
        }
        else
        {
            m_currentTypeMask &= (~flag);
        }

        foreach (Sprite_StaticCard cardSprite in m_cardList)
        {
            if (cardSprite.m_propField.m_type == type)
            {
                ChangeCardState(cardSprite, value);
            }
        }

        toggle.GetComponent<UISprite>().color = value ? Color.white : m_disableColor;
        if (toggle2 != null)
        {
            toggle2.GetComponent<UISprite>().color = value ? Color.white : m_disableColor;
        }
        InvalidateGridData();
    }

    /// <summary>
    /// Replaces the cost mask with current and re-evaluates cards whose cost bucket overlaps
    /// related.
    /// </summary>
    public void OnToggleCost(CustomFlagDefinition.CardCostFlag related, CustomFlagDefinition.CardCostFlag current)
    {
        m_currentCostMask = current;
        foreach (Sprite_StaticCard cardSprite in m_cardList)
        {
            var relatedFlag = ConvertToCost(cardSprite.m_propField.m_cost);
            if ((relatedFlag & related) != 0)
            {
                ChangeCardState(cardSprite, ((relatedFlag & current) != 0));
            }
        }
        InvalidateGridData();
    }

    /// <summary>
    /// The toggle's name must be one of "100" to "500"; any other name gives an empty flag, which
    /// changes no mask bit and matches no card. This toggle recolours a UILabel rather than a
    /// UISprite.
    /// </summary>
    public void OnToggleCost(UIToggle toggle)
    {
        bool value = toggle.value;
        CustomFlagDefinition.CardCostFlag flag = ConvertToCost(toggle.gameObject.name);
        if (value)
        {
            m_currentCostMask |= flag;
        }
        else
        {
            m_currentCostMask &= (~flag);
        }

        foreach (Sprite_StaticCard cardSprite in m_cardList)
        {
            if ((ConvertToCost(cardSprite.m_propField.m_cost) & flag) != 0)
            {
                ChangeCardState(cardSprite, value);
            }
        }

        toggle.GetComponent<UILabel>().color = value ? Color.white : m_disableColor;
        InvalidateGridData();
    }

    /// <summary>
    /// Replaces the rarity mask with current and re-evaluates cards whose rarity flag overlaps
    /// related.
    /// </summary>
    public void OnToggleRarity(CustomFlagDefinition.CardRarityFlag related, CustomFlagDefinition.CardRarityFlag current)
    {
        m_currentRarityMask = current;
        foreach (Sprite_StaticCard cardSprite in m_cardList)
        {
            var relatedFlag = ConvertToRarity(cardSprite.m_propField.m_rarity);
            if ((relatedFlag & related) != 0)
            {
                ChangeCardState(cardSprite, ((relatedFlag & current) != 0));
            }
        }
        InvalidateGridData();
    }

    /// <summary>
    /// Cards are matched by exact rarity; an unknown toggle name maps to common.
    /// </summary>
    public void OnToggleRarity(UIToggle toggle)
    {
        bool value = toggle.value;
        CardRarity rarity = ConvertToRarity(toggle.gameObject.name);
        CustomFlagDefinition.CardRarityFlag flag = ConvertToRarity(rarity);
        if (value)
        {
            m_currentRarityMask |= flag;
        }
        else
        {
            m_currentRarityMask &= (~flag);
        }

        foreach (Sprite_StaticCard cardSprite in m_cardList)
        {
            if (cardSprite.m_propField.m_rarity == rarity)
            {
                ChangeCardState(cardSprite, value);
            }
        }

        toggle.GetComponent<UISprite>().color = value ? Color.white : m_disableColor;
        InvalidateGridData();
    }

    /// <summary>
    /// A card may carry several ability flags; it is re-evaluated if any overlaps related and
    /// switched on if any overlaps current and the other filters pass.
    /// </summary>
    public void OnToggleAble(CustomFlagDefinition.CardAbleFlag related, CustomFlagDefinition.CardAbleFlag current)
    {
        m_currentAbleMask = current;
        foreach (Sprite_StaticCard cardSprite in m_cardList)
        {
            var field = cardSprite.m_propField;
            var relatedFlag = ConvertToAble(field.m_cyclable, field.m_attackable, field.m_castable);
            if ((relatedFlag & related) != 0)
            {
                ChangeCardState(cardSprite, ((relatedFlag & current) != 0));
            }
        }
        InvalidateGridData();
    }

    /// <summary>
    /// Turning an ability off hides every card with that ability, even one that also has another
    /// ability still enabled.
    /// </summary>
    public void OnToggleAble(UIToggle toggle)
    {
        bool value = toggle.value;
        CustomFlagDefinition.CardAbleFlag flag = ConvertToAble(toggle.gameObject.name);
        if (value)
        {
            m_currentAbleMask |= flag;
        }
        else
        {
            m_currentAbleMask &= (~flag);
        }

        foreach (Sprite_StaticCard cardSprite in m_cardList)
        {
            var field = cardSprite.m_propField;
            var relatedFlag = ConvertToAble(field.m_cyclable, field.m_attackable, field.m_castable);
            if ((relatedFlag & flag) != 0)
            {
                ChangeCardState(cardSprite, value);
            }
        }

        toggle.GetComponent<UISprite>().color = value ? Color.white : m_disableColor;
        InvalidateGridData();
    }

    /// <summary>
    /// A card passes only when each mask overlaps its flags; a card with element 0 skips the
    /// element test. A fire creature costing 150 passes only if the masks hold Fire, Creature,
    /// From101To200, its rarity and one of its abilities. A card with no ability gets flag 0 and
    /// never passes.
    /// </summary>
    private bool CheckCardState(Sprite_StaticCard cardSprite)
    {
        var field = cardSprite.m_propField;
        if ((field.m_element & m_currentElementMask) != 0 || field.m_element == (CardElement)0)
        {
            var flag = ConvertToType(field.m_type);
            if ((flag & m_currentTypeMask) != 0)
            {
                var flag2 = ConvertToCost(field.m_cost);
                if ((flag2 & m_currentCostMask) != 0)
                {
                    var flag3 = ConvertToRarity(field.m_rarity);
                    if ((flag3 & m_currentRarityMask) != 0)
                    {
                        var flag4 = ConvertToAble(field.m_cyclable, field.m_attackable, field.m_castable);
                        if ((flag4 & m_currentAbleMask) != 0)
                        {
                            return true;
                        }
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// With check false the state is applied as given. With check true, false always switches the
    /// card off but true switches it on only if CheckCardState passes, so no single toggle reveals
    /// a card another filter hides.
    /// </summary>
    private void ChangeCardState(Sprite_StaticCard cardSprite, bool state, bool check = true)
    {
        if (!check)
        {
            cardSprite.GetComponent<ActiveControl>().Layer_0 = state;
            return;
        }

        if (!state)
        {
            cardSprite.GetComponent<ActiveControl>().Layer_0 = false;
        }
        else
        {
            if (CheckCardState(cardSprite))
            {
                cardSprite.GetComponent<ActiveControl>().Layer_0 = true;
            }
        }
    }

    /// <summary>
    /// Adds one copy of a card clicked in the viewer. Checks run in order and the first failure
    /// shows a tooltip and returns: not enough owned copies, deck at carry limit, rarity copy limit
    /// reached, elemental capacity exceeded.
    /// </summary>
    public void OnCardClicked(Sprite_StaticCard clickedCard)
    {
        PropertyField field = clickedCard.m_propField;
        int cardID = field.m_id;
        int existsCount = m_newDeck.GetCount(cardID);
        int deckCount = m_newDeck.m_count;

        CharacterAttribute currentAttirbute = MainGameRoot.s_playerData.CurrentCharacter.ConvertTalentToAttribute(null);

        // Owned copies must exceed the copies already in the working deck; owning 3 with 3 in the
        // deck is refused.
        if (MainGameRoot.s_playerData.CardCollection.GetCount(cardID) <= existsCount)
        {
            Tooltips.Show("你持有的卡片不足。");
            return;
        }

        if (currentAttirbute.GetCarryLimit() <= deckCount)
        {
            Tooltips.Show("你的牌組空間耗盡，\n提升[strength]天賦可提高牌組空間上限。");
            return;
        }

        // The rarity limit is compared with the count stored on the clicked viewer sprite, not
        // with m_newDeck.
        if (DB_Curve.GetLimit(field.m_rarity) <= clickedCard.m_deckCount)
        {
            switch (field.m_rarity)
            {
                case CardRarity.CR_Common:
                    Tooltips.Show("稀有度為[common]的卡片，\n僅可在同一牌組中攜帶6張");
                    break;
                case CardRarity.CR_Rare:
                    Tooltips.Show("稀有度為[rare]的卡片，\n僅可在同一牌組中攜帶5張");
                    break;
                case CardRarity.CR_Miracle:
                    Tooltips.Show("稀有度為[miracle]的卡片，\n僅可在同一牌組中攜帶4張");
                    break;
                case CardRarity.CR_Legendary:
                    Tooltips.Show("稀有度為[legendary]的卡片，\n僅可在同一牌組中攜帶3張");
                    break;
            }
            return;
        }

        Elemental needCapacity = Functions.GetElementalCapacity(field.m_rarity, field.m_element);
        // Uses the cached m_usedCapacity, so InvalidateElementalData must have run after the last
        // change.
        if (!(m_usedCapacity + needCapacity).LessOrEqualThan(m_maxCapacity))
        {
            // diff is negative for each element the new card would push past its maximum; only
            // those go into the tip, each with the card's full need. Max fire 10, used 8, need 3
            // gives diff.m_fire = -1, so the tip lists fire 3.
            Elemental diff = m_maxCapacity - (m_usedCapacity + needCapacity);
            string elementalTips = string.Empty;
            if (diff.m_nature < 0)
            {
                elementalTips = elementalTips + "[nature]" + needCapacity.m_nature.ToString();
            }
            if (diff.m_fire < 0)
            {
                elementalTips = elementalTips + "[fire]" + needCapacity.m_fire.ToString();
            }
            if (diff.m_earth < 0)
            {
                elementalTips = elementalTips + "[earth]" + needCapacity.m_earth.ToString();
            }
            if (diff.m_water < 0)
            {
                elementalTips = elementalTips + "[water]" + needCapacity.m_water.ToString();
            }
            if (diff.m_dark < 0)
            {
                elementalTips = elementalTips + "[dark]" + needCapacity.m_dark.ToString();
            }

            Tooltips.Show("你已無足夠的元素之力再將此卡片放入牌組中，\n這張卡片需求的元素之力為" + elementalTips + "，\n請提升你的相關天賦來提升此上限。");
            return;
        }

        Sprite_StaticCard cardSprite = null;
        // The card is already in the deck: the new count goes on the viewer sprite and on the
        // matching deck sprite.
        if (existsCount > 0)
        {
            int newCount = existsCount + 1;
            clickedCard.SetDeckCount(newCount);

            foreach (Sprite_StaticCard cardElement in m_cardList)
            {
                if (cardElement.m_propField == clickedCard.m_propField)
                {
                    cardElement.SetCount(newCount);
                    cardSprite = cardElement;
                    break;
                }
            }
        }
        else
        {
            clickedCard.SetDeckCount(1);
            // First copy: a new deck sprite is created at the end of the grid with count 1.
            cardSprite = CreateNewCardSprite(clickedCard.m_propField, 1);

            // The new sprite and the AutoBuild slot are placed by hand: cell index i sits at
            // column i % columns and row i / columns. With 3 columns, 144 by 230 cells and index 7
            // that is column 1, row 2, so (144, -460); AutoBuild then springs to index 8, (288,
            // -460).
            int newIndex = m_grid is ExtenedUIGrid ? (((ExtenedUIGrid)m_grid).GetChildListEx().Count - 2) : m_cardList.Count - 2;
            int x = newIndex % m_currentColumn;
            int y = newIndex / m_currentColumn;
            cardSprite.transform.localPosition = new Vector3(x * m_grid.cellWidth, -y * m_grid.cellHeight, 0);

            newIndex += 1;
            x = newIndex % m_currentColumn;
            y = newIndex / m_currentColumn;
            SpringPosition.Begin(m_autoBuild.gameObject, new Vector3(x * m_grid.cellWidth, -y * m_grid.cellHeight, 0), 15f);

            // Sprites are created switched on, so the filters are applied directly here, bypassing
            // the check path of ChangeCardState.
            bool state = CheckCardState(cardSprite);
            ChangeCardState(cardSprite, state, false);
        }

        if(cardSprite != null)
        {
            // Effects play only on sprites that are active in the hierarchy.
            if(clickedCard.gameObject.activeInHierarchy)
            {
                UIParticle.Play("Prefabs/Effect/UI/OrganizationCardsClick", clickedCard.transform, null);
            }
            if(cardSprite.gameObject.activeInHierarchy)
            {
                UIParticle.Play("Prefabs/Effect/UI/OrganizationCardsRelease", cardSprite.transform, null);
            }

            SoundPlayer.Play("03_Character/Drop");
        }

        // The working deck changes only after every refusal has returned; labels and cached
        // capacities are then refreshed and Confirm enabled.
        m_newDeck.AddID(cardID);
        InvalidateElementalData();
        SetEdited(true);
    }

    /// <summary>
    /// Removes one copy of a deck sprite's card: the matching viewer sprite and the deck sprite
    /// both get the lowered count, and the deck sprite is destroyed when it reaches zero. No limit
    /// checks are made.
    /// </summary>
    private void OnDeckCardClicked(GameObject gameObj)
    {
        Sprite_StaticCard clickedCard = gameObj.GetComponent<Sprite_StaticCard>();
        int field = clickedCard.m_propField.m_id;
        int existsCount = m_newDeck.GetCount(field);
        int newCount = existsCount - 1;

        Sprite_StaticCard listedCard = null;
        foreach (Sprite_StaticCard cardElement in m_viewer.m_cardList)
        {
            if (cardElement.m_propField == clickedCard.m_propField)
            {
                cardElement.SetDeckCount(newCount);
                listedCard = cardElement;
                break;
            }
        }

        if (newCount > 0)
        {
            clickedCard.SetCount(newCount);
        }
        else
        {
            m_cardList.Remove(clickedCard);
            // Detached so the InvalidateGridData call below lays out the remaining sprites without
            // it.
            clickedCard.transform.parent = null;
            Destroy(clickedCard.gameObject);
            InvalidateGridData();
        }

        if (listedCard != null)
        {
            // The click effect is skipped when the deck sprite was just destroyed.
            if (newCount > 0 && clickedCard.gameObject.activeInHierarchy)
            {
                UIParticle.Play("Prefabs/Effect/UI/OrganizationCardsClick", clickedCard.transform, null);
            }
            if(listedCard.gameObject.activeInHierarchy)
            {
                UIParticle.Play("Prefabs/Effect/UI/OrganizationCardsRelease", listedCard.transform, null);
            }

            SoundPlayer.Play("03_Character/Drop");
        }

        m_newDeck.RemoveID(field);
        InvalidateElementalData();
        SetEdited(true);
    }

    public void OnResetDeck()
    {
        MessageDialog.Show("你確定要重置牌組嗎？", OnResetDeckConfirm);
    }

    /// <summary>
    /// A confirmed reset zeroes every viewer count, empties the grid and the working deck, then
    /// marks the deck edited so the empty deck must still be confirmed to replace the saved one.
    /// </summary>
    public void OnResetDeckConfirm(bool val)
    {
        if (val)
        {
            foreach (Sprite_StaticCard cardSprite in m_viewer.m_cardList)
            {
                cardSprite.SetDeckCount(0);
            }

            foreach (Sprite_StaticCard cardSprite in m_cardList)
            {
                cardSprite.transform.parent = null;
                Destroy(cardSprite.gameObject);
            }
            m_cardList.Clear();
            InvalidateGridData();

            m_newDeck.Clear();
            InvalidateElementalData();
            SetEdited(true);
        }
    }

    /// <summary>
    /// If CommitDeckChange returns false the edits stay pending and Confirm stays enabled.
    /// </summary>
    public void OnCommitDeck()
    {
        if (m_edited && m_viewer.CommitDeckChange(m_newDeck, false))
        {
            SetEdited(false);
        }
    }

    /// <summary>
    /// Handler for the character's deck-reset event; it only zeroes the viewer's deck counts,
    /// leaving m_newDeck and the grid sprites as they are.
    /// </summary>
    public void OnCharacterReset()
    {
        foreach (Sprite_StaticCard cardSprite in m_viewer.m_cardList)
        {
            cardSprite.SetDeckCount(0);
        }
    }

    public void OnDeckShow()
    {
        Sprite_DeckShow.Show(MainGameRoot.s_playerData.CurrentCharacter, MainGameRoot.s_playerData.CurrentCharacterIDData.Level);
    }

    /// <summary>
    /// Builds from the saved deck rather than the working copy, together with the card collection
    /// and the current elemental capacity and carry limit.
    /// </summary>
    public void OnAutoBuild()
    {
        PlayerData playerData = MainGameRoot.s_playerData;
        CharacterAttribute currentAttirbute = playerData.CurrentCharacter.ConvertTalentToAttribute(null);

        DeckBuilder.DeckBuilder deckBuilder = new DeckBuilder.DeckBuilder();
        deckBuilder.BuildDeck(playerData.CurrentCharacter.Deck, playerData.CardCollection, currentAttirbute.GetElementalCapacity(), currentAttirbute.GetCarryLimit());
        m_newDeck.CloneFrom(deckBuilder.m_deckData);
        foreach (Sprite_StaticCard cardSprite in m_viewer.m_cardList)
        {
            cardSprite.SetDeckCount(m_newDeck.GetCount(cardSprite.m_propField.m_id));
        }
        // SetEdited(true) must come before InvalidateData, which would otherwise overwrite the
        // built deck with a clone of the saved one.
        SetEdited(true);
        InvalidateData();
    }

    /// <summary>
    /// Loads the card prefab on each call and parents it to the grid without keeping world
    /// position, so position and the 1/columns scale are local to the grid. The sprite is switched
    /// on, wired to OnDeckCardClicked and added to m_cardList, and AutoBuild is moved after it so
    /// that slot stays last.
    /// </summary>
    private Sprite_StaticCard CreateNewCardSprite(PropertyField propField, int cardCount)
    {
        GameObject staticCardPrefab = Resources.Load<GameObject>("Prefabs/Main/Character/Card");
        GameObject newCardObject = GameObject.Instantiate(staticCardPrefab) as GameObject;
        float scale = m_standardScale / m_currentColumn;
        newCardObject.transform.SetParent(m_grid.transform, false);
        newCardObject.transform.localPosition = Vector3.zero;
        newCardObject.transform.localScale = new Vector3(scale, scale, scale);
        newCardObject.GetComponent<ActiveControl>().Layer_0 = true;

        Sprite_StaticCard cardSprite = newCardObject.GetComponent<Sprite_StaticCard>();
        cardSprite.SetInfo(propField, cardCount, 0, 0);
        newCardObject.GetComponent<LongPressListener>().m_onClick += OnDeckCardClicked;
        m_cardList.Add(cardSprite);
        m_autoBuild.SetAsLastSibling();
        return cardSprite;
    }

    /// <summary>
    /// Maps a toggle name to an element; unknown names fall back to fire.
    /// </summary>
    private CardElement ConvertToElement(string name)
    {
        CardElement result = CardElement.CE_Fire;
        if (name == "Nature")
        {
            result = CardElement.CE_Nature;
        }
        else if (name == "Fire")
        {
            result = CardElement.CE_Fire;
        }
        else if (name == "Earth")
        {
            result = CardElement.CE_Earth;
        }
        else if (name == "Water")
        {
            result = CardElement.CE_Water;
        }
        else if (name == "Dark")
        {
            result = CardElement.CE_Dark;
        }
        return result;
    }
    /// <summary>
    /// Maps a toggle name to a card type; unknown names fall back to sorcery.
    /// </summary>
    private CardType ConvertToType(string name)
    {
        CardType result = CardType.CT_Sorcery;
        if (name == "Creature")
        {
            result = CardType.CT_Creature;
        }
        else if (name == "Sorcery")
        {
            result = CardType.CT_Sorcery;
        }
        else if (name == "Enchantment")
        {
            result = CardType.CT_Enchantment;
        }
        else if (name == "Trap")
        {
            result = CardType.CT_Trap;
        }
        else if (name == "Ritual")
        {
            result = CardType.CT_Ritual;
        }
        return result;
    }

    /// <summary>
    /// Maps a toggle name to a cost bucket; unknown names give an empty flag.
    /// </summary>
    private CustomFlagDefinition.CardCostFlag ConvertToCost(string name)
    {
        CustomFlagDefinition.CardCostFlag result = (CustomFlagDefinition.CardCostFlag)0;
        if (name == "100")
        {
            result = CustomFlagDefinition.CardCostFlag.Below100;
        }
        else if (name == "200")
        {
            result = CustomFlagDefinition.CardCostFlag.From101To200;
        }
        else if (name == "300")
        {
            result = CustomFlagDefinition.CardCostFlag.From201To300;
        }
        else if (name == "400")
        {
            result = CustomFlagDefinition.CardCostFlag.From301To400;
        }
        else if (name == "500")
        {
            result = CustomFlagDefinition.CardCostFlag.Over400;
        }
        return result;
    }

    /// <summary>
    /// Maps a toggle name to a rarity; unknown names fall back to common.
    /// </summary>
    private CardRarity ConvertToRarity(string name)
    {
        CardRarity result = CardRarity.CR_Common;
        if (name == "Common")
        {
            result = CardRarity.CR_Common;
        }
        else if (name == "Rare")
        {
            result = CardRarity.CR_Rare;
        }
        else if (name == "Miracle")
        {
            result = CardRarity.CR_Miracle;
        }
        else if (name == "Legendary")
        {
            result = CardRarity.CR_Legendary;
        }
        return result;
    }

    /// <summary>
    /// Maps a toggle name to one ability flag; unknown names give an empty flag.
    /// </summary>
    private CustomFlagDefinition.CardAbleFlag ConvertToAble(string name)
    {
        CustomFlagDefinition.CardAbleFlag result = (CustomFlagDefinition.CardAbleFlag)0;
        if (name == "Cyclable")
        {
            result = CustomFlagDefinition.CardAbleFlag.Cycle;
        }
        else if (name == "Attackable")
        {
            result = CustomFlagDefinition.CardAbleFlag.Attack;
        }
        else if (name == "Castable")
        {
            result = CustomFlagDefinition.CardAbleFlag.Cast;
        }
        return result;
    }

    /// <summary>
    /// Card types not listed give flag 0, which no type mask overlaps, so such cards always fail
    /// CheckCardState.
    /// </summary>
    private CustomFlagDefinition.CardTypeFlag ConvertToType(CardType cardType)
    {
        switch (cardType)
        {
            case CardType.CT_Creature:
                return CustomFlagDefinition.CardTypeFlag.Creature;
            case CardType.CT_Sorcery:
                return CustomFlagDefinition.CardTypeFlag.Sorcery;
            case CardType.CT_Enchantment:
                return CustomFlagDefinition.CardTypeFlag.Enchantment;
            case CardType.CT_Trap:
                return CustomFlagDefinition.CardTypeFlag.Trap;
            case CardType.CT_Ritual:
                return CustomFlagDefinition.CardTypeFlag.Ritual;
            default:
                return (CustomFlagDefinition.CardTypeFlag)0;
        }
    }

    /// <summary>
    /// Buckets use inclusive upper bounds: 100 gives Below100, 100.5 and 200 give From101To200, 400
    /// gives From301To400 and 400.5 gives Over400. Negative costs fall into Below100.
    /// </summary>
    private CustomFlagDefinition.CardCostFlag ConvertToCost(float cost)
    {
        if (cost <= 100)
        {
            return CustomFlagDefinition.CardCostFlag.Below100;
        }
        else if (cost <= 200)
        {
            return CustomFlagDefinition.CardCostFlag.From101To200;
        }
        else if (cost <= 300)
        {
            return CustomFlagDefinition.CardCostFlag.From201To300;
        }
        else if (cost <= 400)
        {
            return CustomFlagDefinition.CardCostFlag.From301To400;
        }
        else
        {
            return CustomFlagDefinition.CardCostFlag.Over400;
        }
    }

    /// <summary>
    /// Rarities not listed give flag 0, which no rarity mask overlaps.
    /// </summary>
    private CustomFlagDefinition.CardRarityFlag ConvertToRarity(CardRarity rarity)
    {
        switch (rarity)
        {
            case CardRarity.CR_Common:
                return CustomFlagDefinition.CardRarityFlag.Common;
            case CardRarity.CR_Rare:
                return CustomFlagDefinition.CardRarityFlag.Rare;
            case CardRarity.CR_Miracle:
                return CustomFlagDefinition.CardRarityFlag.Miracle;
            case CardRarity.CR_Legendary:
                return CustomFlagDefinition.CardRarityFlag.Legendary;
            default:
                return (CustomFlagDefinition.CardRarityFlag)0;
        }
    }

    /// <summary>
    /// Combines a card's three ability booleans into one flag value; all false gives 0.
    /// </summary>
    CustomFlagDefinition.CardAbleFlag ConvertToAble(bool cycleable, bool attackable, bool castable)
    {
        CustomFlagDefinition.CardAbleFlag result = (CustomFlagDefinition.CardAbleFlag)0;
        if (cycleable)
        {
            result |= CustomFlagDefinition.CardAbleFlag.Cycle;
        }
        if (attackable)
        {
            result |= CustomFlagDefinition.CardAbleFlag.Attack;
        }
        if (castable)
        {
            result |= CustomFlagDefinition.CardAbleFlag.Cast;
        }
        return result;
    }
}
