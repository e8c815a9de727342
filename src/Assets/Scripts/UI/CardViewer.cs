/*
 * Shows the player's card collection as a scrollable, zoomable grid of card sprites, with a large
 * preview card, filter toggles, a sell mode and a deck-editing mode. Start builds the grid from
 * the collection map and subscribes to player-data events. Those events only mark the grid dirty,
 * so the rebuild happens on the next OnEnable. Five filter masks (element, type, cost, rarity,
 * able) are shared by every toggle handler, and ChangeCardState checks a card against all five.
 * Selling keeps three tallies in step (per-card sell counts, the seller's rarity totals and
 * m_sellingCards), and ToMode clears all three whenever the mode is not SELLING.
 */
using System.Collections.Generic;
using UnityEngine;

public class Sprite_CardViewer : MonoBehaviour
{
    /// <summary>
    /// VIEW shows the tapped card in the large preview. TOSELL shows sell info but nothing is
    /// queued yet. SELLING means at least one card is queued, which turns the confirm and cancel
    /// buttons from the disabled grey to white.
    /// </summary>
    public enum Mode
    {
        VIEW,
        TOSELL,
        SELLING,
    }

    /// <summary>
    /// One sprite per distinct card id in the collection, rebuilt by InvalidateData and trimmed
    /// after a sale. The toggle, scale and deck methods all walk this list.
    /// </summary>
    public List<Sprite_StaticCard> m_cardList { get; private set; }

    private UIGrid m_grid;
    private UIPanel m_panel;
    /// <summary>
    /// Columns in the grid, kept between 2 and 6 by OnScaleUp and OnScaleDown. Card scale is
    /// m_standardScale divided by this value, so the default 3 gives 1.4 / 3 ≈ 0.467.
    /// </summary>
    private int m_currentColumn = 3;
    /// <summary>
    /// Width and height that the grid cells divide by the column count, so cells shrink as columns
    /// grow.
    /// </summary>
    private int m_containWidth = 648;
    private int m_containHeight = 972;
    private float m_standardScale = 1.4f;

    private UISprite m_scaleUp;
    private UISprite m_scaleDown;

    // Big one card
    private Sprite_StaticCard m_bigOne;

    // Sell control
    private Sprite_CardSeller m_seller;
    private UISprite m_sellConfirm;
    private UISprite m_sellCancel;

    /// <summary>
    /// The five filter masks start with every flag set, so every card passes at first. Each toggle
    /// handler either replaces a whole mask or flips one bit of it.
    /// </summary>
    CardElement m_currentElementMask = CardElement.CE_All;
    CustomFlagDefinition.CardTypeFlag m_currentTypeMask = CustomFlagDefinition.CardTypeFlag.All;
    CustomFlagDefinition.CardCostFlag m_currentCostMask = CustomFlagDefinition.CardCostFlag.All;
    CustomFlagDefinition.CardRarityFlag m_currentRarityMask = CustomFlagDefinition.CardRarityFlag.All;
    CustomFlagDefinition.CardAbleFlag m_currentAbleMask = CustomFlagDefinition.CardAbleFlag.All;

    /// <summary>
    /// Card ids and counts queued for sale, sent to the server on confirm. Cleared together with
    /// the seller and the per-card sell counts in _ClearSellInfo.
    /// </summary>
    private DeckData m_sellingCards = new DeckData(); // for selling
    /// <summary>
    /// Grey tint used for every disabled button, toggle and label in this viewer.
    /// </summary>
    Color m_disableColor = new Color(0.4f, 0.4f, 0.4f);

    private Mode m_mode;

    // deck
    private Sprite_Deck m_deckSprite;
    /// <summary>
    /// When true, card clicks go to the deck sprite and cards show deck info, whatever the current
    /// Mode.
    /// </summary>
    private bool m_isDecking = false;

    // events
    private bool m_dirty_Cards = false;
    private bool m_initialized = false;

    /// <summary>
    /// Initialize may already have run through SetIsDecking or CommitDeckChange, which can be
    /// called before Awake, for example while the object is inactive. The flag stops the listeners
    /// from being registered twice.
    /// </summary>
    private void Awake()
    {
        if (!m_initialized) Initialize();
    }

    /// <summary>
    /// Looks up sibling UI under the parent transform by fixed paths and hooks the scale and sell
    /// buttons. Any renamed path in the scene hierarchy makes Find return null, and the
    /// GetComponent call that follows then fails.
    /// </summary>
    private void Initialize()
    {
        m_grid = transform.Find("ScrollView/Grid").GetComponent<UIGrid>();
        m_cardList = new List<Sprite_StaticCard>();

        // IMPORTANT !!! ///////////////////////////
        m_panel = transform.Find("ScrollView").GetComponent<UIPanel>();
        ///////////////////////////////////////////

        // ScaleUp and ScaleDown
        m_scaleUp = transform.parent.Find("Utils/Scroll/ScaleUp").GetComponent<UISprite>();
        m_scaleDown = transform.parent.Find("Utils/Scroll/ScaleDown").GetComponent<UISprite>();
        m_scaleUp.GetComponent<UIEventListener>().onClick += OnScaleUp;
        m_scaleDown.GetComponent<UIEventListener>().onClick += OnScaleDown;

        // Sell controls
        m_seller = transform.parent.Find("C_Card/Region/Sell").GetComponent<Sprite_CardSeller>();
        m_sellConfirm = transform.parent.Find("C_Card/Region/Sell/OK").GetComponent<UISprite>();
        m_sellCancel = transform.parent.Find("C_Card/Region/Sell/Cancel").GetComponent<UISprite>();
        m_sellConfirm.GetComponent<UIEventListener>().onClick += OnSellConfirm;
        m_sellCancel.GetComponent<UIEventListener>().onClick += OnSellCancel;
        transform.parent.Find("C_Card/Region/Sell/SellAll").GetComponent<UIEventListener>().onClick += OnSellUseless;

        // deck
        m_deckSprite = transform.parent.Find("D_Deck").GetComponent<Sprite_Deck>();

        m_initialized = true;
    }

    /// <summary>
    /// The first build passes true so the large preview card is created exactly once. Subscribing
    /// after the build means the events only set the dirty flag for later changes.
    /// </summary>
    private void Start()
    {
        InvalidateData(true);

        // Listen to player data events
        MainGameRoot.s_playerData.CardCollection.m_evt_DeckCardAdded += OnCardCollectionAdd;
        MainGameRoot.s_playerData.CardCollection.m_evt_DeckCardRemoved += OnCardCollectionRemove;
        MainGameRoot.s_playerData.m_evt_LimitChanged += OnCardLimitChanged;
        MainGameRoot.s_playerData.m_evt_CharacterChanged += OnCharacterChanged;
    }

    /// <summary>
    /// Only rebuilds when an event marked the cards dirty, so a plain show or hide keeps the scroll
    /// position and the sell selection.
    /// </summary>
    private void OnEnable()
    {
        if (m_dirty_Cards) InvalidateData(false);
    }

    /// <summary>
    /// Leaving the screen in the middle of a sale drops back to TOSELL, which clears the queued
    /// cards, seller totals and sell counts.
    /// </summary>
    private void OnDisable()
    {
        if (m_mode == Mode.SELLING)
        {
            ToMode(Mode.TOSELL);
        }
    }

    /// <summary>
    /// Removes the handlers that Start added to the static player data, so those events do not keep
    /// calling into a destroyed viewer.
    /// </summary>
    private void OnDestroy()
    {
        MainGameRoot.s_playerData.CardCollection.m_evt_DeckCardAdded -= OnCardCollectionAdd;
        MainGameRoot.s_playerData.CardCollection.m_evt_DeckCardRemoved -= OnCardCollectionRemove;
        MainGameRoot.s_playerData.m_evt_LimitChanged -= OnCardLimitChanged;
        MainGameRoot.s_playerData.m_evt_CharacterChanged -= OnCharacterChanged;
    }

    /// <summary>
    /// Rebuilds the grid sprites from the collection map. When first is true it also creates the
    /// large preview card at the zoom-in anchor. When false it destroys the existing sprites first.
    /// Either way it reapplies the filters, grid layout, count label and current mode to the new
    /// sprites.
    /// </summary>
    private void InvalidateData(bool first)
    {
        PlayerData playerData = MainGameRoot.s_playerData;
        DeckData deck = playerData.CardCollection;
        DeckData currentDeck = playerData.CurrentCharacter.Deck;
        Sprite_StaticCard staticCard = null;

        GameObject go = Resources.Load<GameObject>("Prefabs/Main/Character/Card");

        if (!first)
        {
            // Clean up processed grid first.
            foreach (Sprite_StaticCard card in m_cardList)
            {
                // The sprite is detached before Destroy so the grid no longer counts it in this
                // frame. Destroy is deferred until the end of the frame.
                card.transform.parent = null;
                Destroy(card.gameObject);
            }
            m_cardList.Clear();
        }
        else
        {
            GameObject staticCardAnchor = transform.parent.Find("C_Card/Region/ZoomIn/Position").gameObject;
            staticCard = GameObject.Instantiate(go).GetComponent<Sprite_StaticCard>();
            staticCard.transform.SetParent(staticCardAnchor.transform, false);
            staticCard.transform.localPosition = Vector3.zero;
            staticCard.transform.localScale = Vector3.one;
            staticCard.HideAllCount();
        }

        PropertyField firstProp = null;
        // Each map entry becomes one sprite, set up with its owned count, the count used across
        // all decks and the count in the current character's deck.
        foreach (var pair in deck.m_cardIDMap)
        {
            int cardId = pair.Key;
            int cardCount = pair.Value;

            PropertyField prop = DB_Card.GetPropertyFieldByID(cardId);

            GameObject cardObj = GameObject.Instantiate(go);

            // With the current column count the scale matches the one OnScaleUp and OnScaleDown
            // apply, for example 1.4 / 4 = 0.35 at four columns.
            float scale = m_standardScale / m_currentColumn;
            cardObj.transform.SetParent(m_grid.transform, false);
            cardObj.transform.SetAsFirstSibling();  // Z coordinate always follows the order of RIGHT part //

            cardObj.transform.localPosition = Vector3.zero;
            cardObj.transform.localScale = new Vector3(scale, scale, scale);
            Sprite_StaticCard cardSprite = cardObj.GetComponent<Sprite_StaticCard>();
            cardSprite.SetInfo(prop, cardCount, playerData.CardInDecks.GetCount(cardId), currentDeck.GetCount(cardId));

            LongPressListener evtListener = cardObj.GetComponent<LongPressListener>();
            // Handlers are added with += on newly created objects, so each card has one handler
            // per build.
            evtListener.m_onClick += OnCardClicked;

            m_cardList.Add(cardSprite);
            // renew = true makes the card's visibility follow the current masks in both
            // directions, so filters chosen before a rebuild still hold afterwards.
            ChangeCardState(cardSprite, true, true);

            // Ends up holding the last entry iterated. Because each card was moved to first
            // sibling, that card sits first among the grid's children.
            firstProp = prop;
        }

        if (first)
        {
            // Initialize the big one card.
            if (firstProp != null)
            {
                staticCard.SetInfo(firstProp);
                // Assigned with = rather than +=, so this is the only click handler on the preview
                // card.
                staticCard.GetComponent<LongPressListener>().m_onClick = OnBigOneClicked;
            }
            // With an empty collection firstProp stays null and the preview card is created but
            // hidden.
            staticCard.gameObject.SetActive(firstProp != null);
            m_bigOne = staticCard;
        }


        // reset = false keeps the scroll view where it is instead of springing it back to the top.
        InvalidateGridData(false);
        transform.parent.Find("C_Card/Options/Max").GetComponent<UILabel>().text = deck.m_count.ToString() + "/" + playerData.CardLimit.ToString();
        // Reapplies the current mode so the new sprites show the same sub-info as before the
        // rebuild.
        ToMode(m_mode);
        m_dirty_Cards = false;
    }

    /// <summary>
    /// Lays the grid out for m_currentColumn columns. At 3 columns cells are 648/3 = 216 wide and
    /// 972/3 = 324 high. Integer division truncates, so at 5 columns they are 129 by 194.
    /// </summary>
    private void InvalidateGridData(bool reset = true)
    {
        m_grid.maxPerLine = m_currentColumn;
        m_grid.cellWidth = m_containWidth / m_currentColumn;
        m_grid.cellHeight = m_containHeight / m_currentColumn;

        // 對齊左上
        m_grid.transform.localPosition = new Vector3((m_grid.cellWidth - 648) * 0.5f, (648 - m_grid.cellHeight) * 0.5f);

        m_grid.Reposition();

        if (reset)
        {
            // Springs the scroll panel back to the origin after a layout change, with strength 8.
            SpringPanel.Begin(m_panel.gameObject, Vector3.zero, 13.0f).strength = 8.0f;   // bubmp view
        }
    }

    /// <summary>
    /// Sets the mode and refreshes the sell buttons and each card's sub-info. Any mode other than
    /// SELLING first clears the queued sale, so TOSELL always starts empty. Deck mode takes
    /// priority over the view and sell displays.
    /// </summary>
    private void ToMode(Mode mode)
    {
        if (mode != Mode.SELLING) _ClearSellInfo();

        if (mode == Mode.SELLING)
        {
            m_sellConfirm.color = Color.white;
            m_sellCancel.color = Color.white;
        }
        else
        {
            m_sellConfirm.color = m_disableColor;
            m_sellCancel.color = m_disableColor;
        }

        if (m_isDecking)
        {
            foreach (Sprite_StaticCard card in m_cardList)
            {
                card.ShowDeckInfo();
            }
        }
        else if (mode == Mode.VIEW)
        {
            foreach (Sprite_StaticCard card in m_cardList)
            {
                card.HideSubInfo();
            }
        }
        else if (mode == Mode.TOSELL || mode == Mode.SELLING)
        {
            foreach (Sprite_StaticCard card in m_cardList)
            {
                card.ShowSellInfo();
            }
        }

        m_mode = mode;
    }

    /// <summary>
    /// Switching deck mode while SELLING drops to TOSELL, which discards the queued sale before the
    /// card displays change.
    /// </summary>
    public void SetIsDecking(bool val)
    {
        if (!m_initialized) Initialize();

        m_isDecking = val;
        ToMode(m_mode == Mode.SELLING ? Mode.TOSELL : m_mode);
    }

    // used by outside
    public bool CommitDeckChange(DeckData newDeck, bool reverseAfterFail = true)
    {
        if (!m_initialized) Initialize();

        PlayerData playerData = MainGameRoot.s_playerData;
        if (newDeck.IsSubsetOf(playerData.CardCollection) && playerData.CurrentCharacter.CheckDeckValid(newDeck))
        {
            if (ServerFactory.GetServer().CommitDeck(MainGameRoot.s_playerGuid, newDeck))
            {
                if (playerData.CommitDeck(newDeck))
                {
                    playerData.CurrentCharacter.UpdateDeckValid();
                }
                DeckData deckData = MainGameRoot.s_playerData.CardInDecks;
                foreach (Sprite_StaticCard card in m_cardList)
                {
                    card.SetUsedCount(deckData.GetCount(card.m_propField.m_id));
                }
                return true;
            }
            else
            {
                MainGameRoot.ShowServerError();
            }
        }
        else
        {
            MessageDialog.Show("你的牌組設定不正確喔，可能是牌張超過上限。\n請重新調整。");
        }

        if (reverseAfterFail) ReverseDeckChange();
        return false;
    }

    // used by outside
    public void ReverseDeckChange()
    {
        // reverse
        DeckData deckData = MainGameRoot.s_playerData.CurrentCharacter.Deck;
        foreach (Sprite_StaticCard card in m_cardList)
        {
            card.SetDeckCount(deckData.GetCount(card.m_propField.m_id));
        }
    }

    /// <summary>
    /// Removes a column so cards get larger, down to a minimum of 2. The scroll offset is rescaled
    /// so roughly the same part of the list stays in view.
    /// </summary>
    private void OnScaleUp(GameObject gameObj)
    {
        if (m_currentColumn > 2)
        {
            --m_currentColumn;

            float scale = m_standardScale / m_currentColumn;
            foreach (Sprite_StaticCard card in m_cardList)
            {
                card.SetScale(scale);
            }

            // Reaching 2 greys out scale-up. Coming down to 5 from 6 re-enables scale-down, which
            // 6 had disabled.
            if (m_currentColumn == 2) m_scaleUp.color = m_disableColor;
            else if (m_currentColumn == 5) m_scaleDown.color = Color.white;

            UIPanel panel = transform.Find("ScrollView").GetComponent<UIPanel>();
            float standardOffsetY = 0.0f;
            Vector2 clipOffset = panel.clipOffset;
            // Each card's width and height both grow by the old-to-new column ratio, so the
            // content height grows by its square. From 3 to 2 columns the ratio is 1.5, so a y
            // offset of -300 becomes -300 * 2.25 = -675. Because standardOffsetY is 0, the terms
            // around it have no effect.
            float ratio = (float)(m_currentColumn + 1) / m_currentColumn;
            clipOffset.y = (clipOffset.y - standardOffsetY * 0.5f) * (ratio * ratio) + standardOffsetY * 0.5f;
            panel.clipOffset = clipOffset;
            // The panel position is set to the negated clip offset so content and clip region move
            // together.
            panel.transform.localPosition = -clipOffset;

            InvalidateGridData();

            SoundPlayer.Play("03_Character/CardChange", 5);
        }
    }

    /// <summary>
    /// Adds a column so cards get smaller, up to 6. It mirrors OnScaleUp, disabling scale-down at 6
    /// and re-enabling scale-up on reaching 3.
    /// </summary>
    private void OnScaleDown(GameObject gameObj)
    {
        if (m_currentColumn < 6)
        {
            ++m_currentColumn;

            float scale = m_standardScale / m_currentColumn;
            foreach (Sprite_StaticCard card in m_cardList)
            {
                card.SetScale(scale);
            }

            if (m_currentColumn == 6) m_scaleDown.color = m_disableColor;
            else if (m_currentColumn == 3) m_scaleUp.color = Color.white;

            UIPanel panel = transform.Find("ScrollView").GetComponent<UIPanel>();

            float standardOffsetY = 0.0f;
            Vector2 clipOffset = panel.clipOffset;
            // The inverse of the scale-up ratio. From 3 to 4 columns it is 0.75, so an offset of
            // -400 becomes -400 * 0.5625 = -225.
            float ratio = (float)(m_currentColumn - 1) / m_currentColumn;
            clipOffset.y = (clipOffset.y - standardOffsetY * 0.5f) * ratio * ratio + standardOffsetY * 0.5f;
            panel.clipOffset = clipOffset;
            panel.transform.localPosition = -clipOffset;

            InvalidateGridData();

            SoundPlayer.Play("03_Character/CardChange", 5);
        }
    }

    /// <summary>
    /// Replaces the element mask with current and re-evaluates only the cards whose element
    /// overlaps related. For example, with related = Fire|Water and current = Fire, Fire cards are
    /// shown if the other masks pass and Water cards are hidden.
    /// </summary>
    public void ToggleElement(CardElement related, CardElement current)
    {
        m_currentElementMask = current;
        foreach (Sprite_StaticCard cardSprite in m_cardList)
        {
            // Cards with no element are treated as all elements here, so any non-empty related set
            // reaches them.
            CardElement element = (CardElement)(cardSprite.m_propField.m_element == CardElement.CE_None ? CardElement.CE_All : cardSprite.m_propField.m_element);
            if ((element & related) != 0)
            {
                ChangeCardState(cardSprite, (element & current) != 0);
            }
        }
        InvalidateGridData();
    }

    /// <summary>
    /// Flips one element bit, chosen by the toggle's GameObject name, and applies the toggle's new
    /// state to the cards with that element. toggle2 is an optional second sprite tinted the same
    /// way.
    /// </summary>
    public void OnToggleElement(UIToggle toggle, UIToggle toggle2)
    {
        bool enabled = toggle.value;
        CardElement element = ConvertToElement(toggle.gameObject.name);

        if (enabled) m_currentElementMask |= element;
        else m_currentElementMask &= ~element;

        foreach (Sprite_StaticCard cardSprite in m_cardList)
        {
            if ((cardSprite.m_propField.m_element & element) != 0)
            {
                ChangeCardState(cardSprite, enabled);
            }
        }

        toggle.GetComponent<UISprite>().color = enabled ? Color.white : m_disableColor;
        if (toggle2 != null) toggle2.GetComponent<UISprite>().color = enabled ? Color.white : m_disableColor;

        InvalidateGridData();
    }

    /// <summary>
    /// Same pattern as ToggleElement for card types: the mask becomes current, and only cards whose
    /// type flag overlaps related are re-evaluated.
    /// </summary>
    public void OnToggleType(CustomFlagDefinition.CardTypeFlag related, CustomFlagDefinition.CardTypeFlag current)
    {
        m_currentTypeMask = current;
        foreach (Sprite_StaticCard cardSprite in m_cardList)
        {
            CustomFlagDefinition.CardTypeFlag type = ConvertToType(cardSprite.m_propField.m_type);
            if ((type & related) != 0)
            {
                ChangeCardState(cardSprite, (type & current) != 0);
            }
        }
        InvalidateGridData();
    }

    /// <summary>
    /// Maps the toggle's name to a CardType and then to its flag. Cards are matched by type
    /// equality rather than by the flag.
    /// </summary>
    public void OnToggleType(UIToggle toggle, UIToggle toggle2)
    {
        bool enabled = toggle.value;
        CardType cardType = ConvertToType(toggle.gameObject.name);
        CustomFlagDefinition.CardTypeFlag type = ConvertToType(cardType);

        if (enabled) m_currentTypeMask |= type;
        else m_currentTypeMask &= ~type;

        foreach (Sprite_StaticCard cardSprite in m_cardList)
        {
            if (cardSprite.m_propField.m_type == cardType)
            {
                ChangeCardState(cardSprite, enabled);
            }
        }

        toggle.GetComponent<UISprite>().color = enabled ? Color.white : m_disableColor;
        if (toggle2 != null) toggle2.GetComponent<UISprite>().color = enabled ? Color.white : m_disableColor;

        InvalidateGridData();
    }

    /// <summary>
    /// Card costs are placed into five ranges by ConvertToCost(float) before they are compared with
    /// related and current.
    /// </summary>
    public void OnToggleCost(CustomFlagDefinition.CardCostFlag related, CustomFlagDefinition.CardCostFlag current)
    {
        m_currentCostMask = current;
        foreach (Sprite_StaticCard cardSprite in m_cardList)
        {
            CustomFlagDefinition.CardCostFlag cost = ConvertToCost(cardSprite.m_propField.m_cost);
            if ((cost & related) != 0)
            {
                ChangeCardState(cardSprite, (cost & current) != 0);
            }
        }
        InvalidateGridData();
    }

    /// <summary>
    /// The cost toggle tints a UILabel, not a UISprite, unlike the other toggles. The name "100" to
    /// "500" selects the range flag.
    /// </summary>
    public void OnToggleCost(UIToggle toggle)
    {
        bool enabled = toggle.value;
        CustomFlagDefinition.CardCostFlag cost = ConvertToCost(toggle.gameObject.name);

        if (enabled) m_currentCostMask |= cost;
        else m_currentCostMask &= ~cost;

        foreach (Sprite_StaticCard cardSprite in m_cardList)
        {
            if ((ConvertToCost(cardSprite.m_propField.m_cost) & cost) != 0)
            {
                ChangeCardState(cardSprite, enabled);
            }
        }
        toggle.GetComponent<UILabel>().color = enabled ? Color.white : m_disableColor;

        InvalidateGridData();
    }

    /// <summary>
    /// Same replace-then-re-evaluate pattern for rarity, through the CardRarity to flag mapping.
    /// </summary>
    public void OnToggleRarity(CustomFlagDefinition.CardRarityFlag related, CustomFlagDefinition.CardRarityFlag current)
    {
        m_currentRarityMask = current;
        foreach (Sprite_StaticCard cardSprite in m_cardList)
        {
            CustomFlagDefinition.CardRarityFlag rarity = ConvertToRarity(cardSprite.m_propField.m_rarity);
            if ((rarity & related) != 0)
            {
                ChangeCardState(cardSprite, (rarity & current) != 0);
            }
        }
        InvalidateGridData();
    }

    /// <summary>
    /// Cards are matched by rarity equality. The mask bit comes from the same rarity.
    /// </summary>
    public void OnToggleRarity(UIToggle toggle)
    {
        bool enabled = toggle.value;
        CardRarity cardRarity = ConvertToRarity(toggle.gameObject.name);
        CustomFlagDefinition.CardRarityFlag rarity = ConvertToRarity(cardRarity);

        if (enabled) m_currentRarityMask |= rarity;
        else m_currentRarityMask &= ~rarity;

        foreach (Sprite_StaticCard cardSprite in m_cardList)
        {
            if (cardSprite.m_propField.m_rarity == cardRarity)
            {
                ChangeCardState(cardSprite, enabled);
            }
        }
        toggle.GetComponent<UISprite>().color = enabled ? Color.white : m_disableColor;

        InvalidateGridData();
    }

    /// <summary>
    /// A card's able flag can hold several bits, so a card that can both cycle and cast is
    /// re-evaluated whenever related includes either bit.
    /// </summary>
    public void OnToggleAble(CustomFlagDefinition.CardAbleFlag related, CustomFlagDefinition.CardAbleFlag current)
    {
        m_currentAbleMask = current;
        foreach (Sprite_StaticCard cardSprite in m_cardList)
        {
            PropertyField p = cardSprite.m_propField;
            CustomFlagDefinition.CardAbleFlag able = ConvertToAble(p.m_cyclable, p.m_attackable, p.m_castable);
            if ((able & related) != 0)
            {
                ChangeCardState(cardSprite, (able & current) != 0);
            }
        }
        InvalidateGridData();
    }

    /// <summary>
    /// A card with several abilities is affected by each matching toggle, so turning one ability
    /// off hides it even if another of its abilities is still on.
    /// </summary>
    public void OnToggleAble(UIToggle toggle)
    {
        bool enabled = toggle.value;
        CustomFlagDefinition.CardAbleFlag able = ConvertToAble(toggle.gameObject.name);

        if (enabled) m_currentAbleMask |= able;
        else m_currentAbleMask &= ~able;

        foreach (Sprite_StaticCard cardSprite in m_cardList)
        {
            PropertyField p = cardSprite.m_propField;
            if ((ConvertToAble(p.m_cyclable, p.m_attackable, p.m_castable) & able) != 0)
            {
                ChangeCardState(cardSprite, enabled);
            }
        }
        toggle.GetComponent<UISprite>().color = enabled ? Color.white : m_disableColor;

        InvalidateGridData();
    }

    /// <summary>
    /// Hides the card when state is false, unless renew is set. Otherwise the card is shown only if
    /// it passes all five masks. Cards with no element pass the element check. With renew false, a
    /// card that fails a mask is left as it was. With renew true it is hidden, so a rebuild fully
    /// reapplies the filters.
    /// </summary>
    private void ChangeCardState(Sprite_StaticCard cardSprite, bool state, bool renew = false)
    {
        var field = cardSprite.m_propField;
        if (!state && !renew)
        {
            cardSprite.GetComponent<ActiveControl>().Layer_0 = false;
            return;
        }

        if ((field.m_element & m_currentElementMask) != 0 || field.m_element == CardElement.CE_None)
        {
            var type = ConvertToType(field.m_type);
            if ((type & m_currentTypeMask) != 0)
            {
                var cost = ConvertToCost(field.m_cost);
                if ((cost & m_currentCostMask) != 0)
                {
                    var rarity = ConvertToRarity(field.m_rarity);
                    if ((rarity & m_currentRarityMask) != 0)
                    {
                        var able = ConvertToAble(field.m_cyclable, field.m_attackable, field.m_castable);
                        if ((able & m_currentAbleMask) != 0)
                        {
                            // With renew true and state false this returns without a change, but
                            // the only caller that passes renew always passes state true.
                            if (state) cardSprite.GetComponent<ActiveControl>().Layer_0 = true;
                            return;
                        }
                    }
                }
            }
        }
        //else turn_off
        if (renew) cardSprite.GetComponent<ActiveControl>().Layer_0 = false;
    }

    /// <summary>
    /// Only the toggle being turned on acts. The matching sell toggle handles the other side, and
    /// both highlight one option and dim the other.
    /// </summary>
    public void OnToggleView(UIToggle toggle)
    {
        bool enabled = toggle.value;
        if (enabled)
        {
            ToMode(Mode.VIEW);
            transform.parent.Find("C_Card/Options/View").GetComponent<UISprite>().color = Color.white;
            transform.parent.Find("C_Card/Options/Sell").GetComponent<UISprite>().color = UITools.halfColor;
        }
    }

    public void OnToggleSell(UIToggle toggle)
    {
        bool enabled = toggle.value;
        if (enabled)
        {
            ToMode(Mode.TOSELL);
            transform.parent.Find("C_Card/Options/View").GetComponent<UISprite>().color = UITools.halfColor;
            transform.parent.Find("C_Card/Options/Sell").GetComponent<UISprite>().color = Color.white;
        }
    }

    /// <summary>
    /// Opens the detail for the card currently in the preview.
    /// </summary>
    private void OnBigOneClicked(GameObject gameObj)
    {
        if (m_bigOne != null)
        {
            CardDetail.Show(m_bigOne.m_propField);
        }
    }

    /// <summary>
    /// Decides what a card tap means: in deck mode the card goes to the deck sprite, and in VIEW it
    /// goes into the large preview. In either sell mode, one more copy is queued only while the
    /// queued count is below owned minus used. For example, with 4 owned and 2 in decks, at most 2
    /// can be queued.
    /// </summary>
    private void OnCardClicked(GameObject gameObj)
    {
        Sprite_StaticCard cardSprite = gameObj.GetComponent<Sprite_StaticCard>();

        if (m_isDecking)
        {
            m_deckSprite.OnCardClicked(cardSprite);
        }
        else if (m_mode == Mode.VIEW)
        {
            m_bigOne.gameObject.SetActive(true);
            m_bigOne.SetInfo(cardSprite.m_propField);
            SoundPlayer.Play("03_Character/CardChoice");
        }
        else if (cardSprite.m_sellCount < cardSprite.m_count - cardSprite.m_usedCount)
        {
            AddSellingCard(cardSprite);
            ToMode(Mode.SELLING);
            SoundPlayer.Play("03_Character/CardChange", 5);
        }
    }

    /// <summary>
    /// Keeps the three sell tallies in step. Each tap adds one copy to the card's counter, the
    /// seller's rarity totals and the queued id list.
    /// </summary>
    private void AddSellingCard(Sprite_StaticCard cardSprite)
    {
        cardSprite.SetSellCount(cardSprite.m_sellCount + 1);
        m_seller.AddByRarity(cardSprite.m_propField.m_rarity);
        m_sellingCards.AddID(cardSprite.m_propField.m_id);
    }

    private void OnSellConfirm(GameObject gameObj)
    {
        if (m_mode == Mode.SELLING)
        {
            // The sale happens only in the dialog callback, after a second confirmation.
            MessageDialog.Show("你確定要賣掉這些卡片嗎？\n(賣掉的卡片無法還原喔)", OnSellConfirmAgain);
        }
    }

    /// <summary>
    /// Rechecks the mode because it can change while the dialog is open. The queued cards must
    /// still be within the collection, and the price from the queued ids must equal the seller's
    /// displayed total. Only then are the cards sent to the server and taken from the local
    /// collection, with the money added.
    /// </summary>
    private void OnSellConfirmAgain(bool value)
    {
        if (value && m_mode == Mode.SELLING)
        {
            if (m_sellingCards.IsSubsetOf(MainGameRoot.s_playerData.CardCollection))
            {
                int authoritySellAmount = m_seller.GetTotalSellAmount();
                if (Functions.GetSellPrice(m_sellingCards) == authoritySellAmount)
                {
                    if (ServerFactory.GetServer().SellCards(MainGameRoot.s_playerGuid, m_sellingCards))
                    {
                        // Refresh status and money
                        MainGameRoot.s_playerData.CardCollection.Substract(m_sellingCards);
                        MainGameRoot.s_playerData.Money += authoritySellAmount;
                    }
                }
                else
                {
                    Debug.Log("Selling is not correct. Abort!!");
                }

                // Runs whether or not the sale went through, so the grid always matches the
                // collection. Cards with a count of zero are removed, and the rest get their new
                // counts.
                DeckData newOne = MainGameRoot.s_playerData.CardCollection;
                List<Sprite_StaticCard> toRemoveList = new List<Sprite_StaticCard>();
                foreach (Sprite_StaticCard card in m_cardList)
                {
                    int id = card.m_propField.m_id;
                    int num = newOne.GetCount(id);
                    if (num > 0) 
                    {
                        card.SetCount(num);
                    }
                    else 
                    {
                        toRemoveList.Add(card);    
                    }
                }
                // The removals are collected first and done in a second loop, because removing
                // from m_cardList while iterating it with foreach would throw.
                foreach (Sprite_StaticCard card in toRemoveList)
                {
                    card.transform.parent = null;
                    Destroy(card.gameObject);
                    m_cardList.Remove(card);
                }
                if (toRemoveList.Count > 0) m_grid.Reposition();
                toRemoveList.Clear();
            }

            PlayerData playerData = MainGameRoot.s_playerData;
            DeckData deck = playerData.CardCollection;
            transform.parent.Find("C_Card/Options/Max").GetComponent<UILabel>().text = deck.m_count.ToString() + "/" + playerData.CardLimit.ToString();
            // Going back to TOSELL clears the queue, the seller and the per-card sell counts.
            ToMode(Mode.TOSELL);
        }
    }

    private void OnSellCancel(GameObject gameObj)
    {
        ToMode(Mode.TOSELL);
    }

    /// <summary>
    /// Queues every copy above the rarity limit from DB_Curve. For example, with 5 copies and a
    /// limit of 3, 2 are queued. Cards with no property entry are skipped.
    /// </summary>
    private void OnSellUseless(GameObject go)
    {
        // Calculate collection
        DeckData deck = MainGameRoot.s_playerData.CardCollection;
        DeckData uselessDeck = new DeckData();
        foreach (var pair in deck.m_cardIDMap)
        {
            PropertyField prop = DB_Card.GetPropertyFieldByID(pair.Key);
            if (prop != null)
            {
                int limit = DB_Curve.GetLimit(prop.m_rarity);
                if (pair.Value > limit) uselessDeck.AddID(pair.Key, pair.Value - limit);
            }
        }

        // to selling
        if (uselessDeck.m_count > 0)
        {
            foreach (Sprite_StaticCard card in m_cardList)
            {
                int num = uselessDeck.GetCount(card.m_propField.m_id);
                // Only raises a card's queued count up to its excess and adds just the difference
                // to the other two tallies, so copies the player already queued by tapping are not
                // counted twice.
                if (card.m_sellCount < num)
                {
                    int add = num - card.m_sellCount;
                    card.SetSellCount(num);
                    m_seller.AddByRarity(card.m_propField.m_rarity, add);
                    m_sellingCards.AddID(card.m_propField.m_id, add);
                }
            }
            ToMode(Mode.SELLING);

            // The sound is chosen by how many copies were queued: a single play under 10, and a
            // continuous play over 0.4 under 100 or over 0.8 beyond that.
            if (uselessDeck.m_count < 10) SoundPlayer.Play("03_Character/CardChange", 5);
            else if (uselessDeck.m_count < 100) SoundPlayer.PlayContinuous("03_Character/CardChange", false, 0.2f, 0.4f, 5);
            else SoundPlayer.PlayContinuous("03_Character/CardChange", false, 0.2f, 0.8f, 5);
        }
    }

    /// <summary>
    /// For card sell info.
    /// </summary>
    private void _ClearSellInfo()
    {
        m_sellingCards.Clear();
        m_seller.Clear();
        foreach (Sprite_StaticCard card in m_cardList)
        {
            card.SetSellCount(0);
        }
    }

    /// <summary>
    /// Events listened
    /// </summary>
    private void OnCardCollectionAdd()
    {
        m_dirty_Cards = true;
    }

    private void OnCardCollectionRemove()
    {
        m_dirty_Cards = true;
    }

    private void OnCharacterChanged()
    {
        m_dirty_Cards = true;
    }

    /// <summary>
    /// A limit change only affects the count label, so it is updated right away without a rebuild.
    /// </summary>
    private void OnCardLimitChanged()
    {
        PlayerData playerData = MainGameRoot.s_playerData;
        transform.parent.Find("C_Card/Options/Max").GetComponent<UILabel>().text = playerData.CardCollection.m_count.ToString() + "/" + playerData.CardLimit.ToString();
    }

    /// <summary>
    /// Names that match no element fall back to Fire.
    /// </summary>
    private CardElement ConvertToElement(string name)
    {
        CardElement element = CardElement.CE_Fire;
        if (name == "Nature") element = CardElement.CE_Nature;
        else if (name == "Fire") element = CardElement.CE_Fire;
        else if (name == "Earth") element = CardElement.CE_Earth;
        else if (name == "Water") element = CardElement.CE_Water;
        else if (name == "Dark") element = CardElement.CE_Dark;

        return element;
    }

    /// <summary>
    /// Names that match no type fall back to Sorcery.
    /// </summary>
    private CardType ConvertToType(string name)
    {
        CardType type = CardType.CT_Sorcery;
        if (name == "Creature") type = CardType.CT_Creature;
        else if (name == "Sorcery") type = CardType.CT_Sorcery;
        else if (name == "Enchantment") type = CardType.CT_Enchantment;
        else if (name == "Trap") type = CardType.CT_Trap;
        else if (name == "Ritual") type = CardType.CT_Ritual;

        return type;
    }

    /// <summary>
    /// Names that match no range return None.
    /// </summary>
    private CustomFlagDefinition.CardCostFlag ConvertToCost(string name)
    {
        CustomFlagDefinition.CardCostFlag cost = CustomFlagDefinition.CardCostFlag.None;
        if (name == "100") cost = CustomFlagDefinition.CardCostFlag.Below100;
        else if (name == "200") cost = CustomFlagDefinition.CardCostFlag.From101To200;
        else if (name == "300") cost = CustomFlagDefinition.CardCostFlag.From201To300;
        else if (name == "400") cost = CustomFlagDefinition.CardCostFlag.From301To400;
        else if (name == "500") cost = CustomFlagDefinition.CardCostFlag.Over400;

        return cost;
    }

    /// <summary>
    /// Names that match no rarity fall back to Common.
    /// </summary>
    private CardRarity ConvertToRarity(string name)
    {
        CardRarity rarity = CardRarity.CR_Common;
        if (name == "Common") rarity = CardRarity.CR_Common;
        else if (name == "Rare") rarity = CardRarity.CR_Rare;
        else if (name == "Miracle") rarity = CardRarity.CR_Miracle;
        else if (name == "Legendary") rarity = CardRarity.CR_Legendary;

        return rarity;
    }

    private CustomFlagDefinition.CardAbleFlag ConvertToAble(string name)
    {
        CustomFlagDefinition.CardAbleFlag able = CustomFlagDefinition.CardAbleFlag.None;
        if (name == "Cyclable") able = CustomFlagDefinition.CardAbleFlag.Cycle;
        else if (name == "Attackable") able = CustomFlagDefinition.CardAbleFlag.Attack;
        else if (name == "Castable") able = CustomFlagDefinition.CardAbleFlag.Cast;

        return able;
    }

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
                return CustomFlagDefinition.CardTypeFlag.None;
        }
    }

    /// <summary>
    /// Each boundary belongs to the lower range: 100 gives Below100, 100.5 gives From101To200, and
    /// 400.5 gives Over400.
    /// </summary>
    private CustomFlagDefinition.CardCostFlag ConvertToCost(float cost)
    {
        if (cost <= 100)
            return CustomFlagDefinition.CardCostFlag.Below100;
        else if (cost <= 200)
            return CustomFlagDefinition.CardCostFlag.From101To200;
        else if (cost <= 300)
            return CustomFlagDefinition.CardCostFlag.From201To300;
        else if (cost <= 400)
            return CustomFlagDefinition.CardCostFlag.From301To400;
        else
            return CustomFlagDefinition.CardCostFlag.Over400;
    }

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
                return CustomFlagDefinition.CardRarityFlag.None;
        }
    }

    /// <summary>
    /// Merges the three ability flags into one value, so a card that can cycle and attack gets
    /// Cycle|Attack.
    /// </summary>
    private CustomFlagDefinition.CardAbleFlag ConvertToAble(bool cycleable, bool attackable, bool castable)
    {
        CustomFlagDefinition.CardAbleFlag able = CustomFlagDefinition.CardAbleFlag.None;
        if (cycleable) able |= CustomFlagDefinition.CardAbleFlag.Cycle;
        if (attackable) able |= CustomFlagDefinition.CardAbleFlag.Attack;
        if (castable) able |= CustomFlagDefinition.CardAbleFlag.Cast;

        return able;
    }
}
