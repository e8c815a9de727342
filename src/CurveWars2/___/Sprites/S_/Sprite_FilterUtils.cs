/*
 * Keeps five separate filter masks (element, card type, cost band, rarity and ability) that change
 * when child buttons are clicked, and passes each change on to the button colours and to an
 * optional card viewer and deck. Awake binds each button's click to a small handler. That handler
 * passes one fixed flag to its category's toggle method: OnElement, OnType, OnCost, OnRarity or
 * OnAble. Each toggle method updates its mask and works out which buttons change look. It then
 * recolours those through the matching SetupRelatedGameObject overload, forwards both values to
 * m_viewer and m_deck, and plays a click sound. All masks start at All and live only in this
 * component.
 */
using System;
using UnityEngine;

public class Sprite_FilterUtils : MonoBehaviour {
    /// <summary>
    /// Optional receivers of every mask change; each toggle method skips a null one, so the filter
    /// still works with only one or neither assigned.
    /// </summary>
    public Sprite_CardViewer m_viewer;
    public Sprite_Deck m_deck;
    /// <summary>
    /// Each mask starts at All, so nothing is excluded at first. The toggle rules never leave a
    /// mask empty, because clicking the only remaining flag restores All instead of clearing it.
    /// </summary>
    CardElement m_currentElementMask = CardElement.CE_All;
    CustomFlagDefinition.CardTypeFlag m_currentTypeMask = CustomFlagDefinition.CardTypeFlag.All;
    CustomFlagDefinition.CardCostFlag m_currentCostMask = CustomFlagDefinition.CardCostFlag.All;
    CustomFlagDefinition.CardRarityFlag m_currentRarityMask = CustomFlagDefinition.CardRarityFlag.All;
    CustomFlagDefinition.CardAbleFlag m_currentAbleMask = CustomFlagDefinition.CardAbleFlag.All;
    /// <summary>
    /// Dark grey tint for buttons whose flag is excluded from the current mask; included buttons
    /// are set to Color.white.
    /// </summary>
    Color m_disableColor = new Color(0.2f, 0.2f, 0.2f);

    /// <summary>
    /// Wires clicks by child name. Transform.Find returns null for a missing child, so a renamed
    /// object makes the following GetComponent call throw, and the remaining bindings are skipped.
    /// </summary>
    void Awake() {
        //元素
        Transform scroll = transform.Find("Scroll");
        // The Scroll buttons and the Filter/Element buttons share the same handlers, so both sets
        // edit one mask and are recoloured together.
        scroll.Find("Nature").GetComponent<UIEventListener>().onClick = OnNature;
        scroll.Find("Fire").GetComponent<UIEventListener>().onClick = OnFire;
        scroll.Find("Earth").GetComponent<UIEventListener>().onClick = OnEarth;
        scroll.Find("Water").GetComponent<UIEventListener>().onClick = OnWater;
        scroll.Find("Dark").GetComponent<UIEventListener>().onClick = OnDark;

        //卡片類型
        scroll.Find("Creature").GetComponent<UIEventListener>().onClick = OnCreature;
        scroll.Find("Sorcery").GetComponent<UIEventListener>().onClick = OnSorcery;
        scroll.Find("Enchantment").GetComponent<UIEventListener>().onClick = OnEnchantment;
        scroll.Find("Trap").GetComponent<UIEventListener>().onClick = OnTrap;
        scroll.Find("Ritual").GetComponent<UIEventListener>().onClick = OnRitual;

        //元素
        Transform filter = transform.Find("Filter/Element");
        filter.Find("Nature").GetComponent<UIEventListener>().onClick = OnNature;
        filter.Find("Fire").GetComponent<UIEventListener>().onClick = OnFire;
        filter.Find("Earth").GetComponent<UIEventListener>().onClick = OnEarth;
        filter.Find("Water").GetComponent<UIEventListener>().onClick = OnWater;
        filter.Find("Dark").GetComponent<UIEventListener>().onClick = OnDark;

        //卡片類型
        filter = transform.Find("Filter/Type");
        filter.Find("Creature").GetComponent<UIEventListener>().onClick = OnCreature;
        filter.Find("Sorcery").GetComponent<UIEventListener>().onClick = OnSorcery;
        filter.Find("Enchantment").GetComponent<UIEventListener>().onClick = OnEnchantment;
        filter.Find("Trap").GetComponent<UIEventListener>().onClick = OnTrap;
        filter.Find("Ritual").GetComponent<UIEventListener>().onClick = OnRitual;

        //動力消耗
        filter = transform.Find("Filter/Cost");
        // Cost buttons are named after the upper end of their band; the "500" button maps to
        // Over400.
        filter.Find("100").GetComponent<UIEventListener>().onClick = On100;
        filter.Find("200").GetComponent<UIEventListener>().onClick = On200;
        filter.Find("300").GetComponent<UIEventListener>().onClick = On300;
        filter.Find("400").GetComponent<UIEventListener>().onClick = On400;
        filter.Find("500").GetComponent<UIEventListener>().onClick = On500;

        //稀有度
        filter = transform.Find("Filter/Rarity");
        filter.Find("Common").GetComponent<UIEventListener>().onClick = OnCommon;
        filter.Find("Rare").GetComponent<UIEventListener>().onClick = OnRare;
        filter.Find("Miracle").GetComponent<UIEventListener>().onClick = OnMiracle;
        filter.Find("Legendary").GetComponent<UIEventListener>().onClick = OnLegendary;

        //是否可採取其他動作
        filter = transform.Find("Filter");
        // The three ability toggles sit directly under Filter rather than in a subgroup, so their
        // paths are one level shallower than the other categories.
        filter.Find("Cyclable").GetComponent<UIEventListener>().onClick = OnCyclable;
        filter.Find("Attackable").GetComponent<UIEventListener>().onClick = OnAttackable;
        filter.Find("Castable").GetComponent<UIEventListener>().onClick = OnCastable;
    }

    /// <summary>
    /// Called last in each toggle method, after the mask, the colours and both listeners have been
    /// updated.
    /// </summary>
    void PlaySound() {
        SoundPlayer.Play("00_System/Click");
    }

    /// <summary>
    /// Each element handler ignores the clicked GameObject and forwards a fixed flag; the handlers
    /// of the other categories work the same way.
    /// </summary>
    void OnNature(GameObject go) {
        OnElement(CardElement.CE_Nature);
    }

    void OnFire(GameObject go) {
        OnElement(CardElement.CE_Fire);
    }

    void OnEarth(GameObject go) {
        OnElement(CardElement.CE_Earth);
    }

    void OnWater(GameObject go) {
        OnElement(CardElement.CE_Water);
    }

    void OnDark(GameObject go) {
        OnElement(CardElement.CE_Dark);
    }

    /// <summary>
    /// Picks one of four cases. A flag not in the mask is added. Clicking any flag while all are
    /// selected narrows the mask to that flag alone. Clicking the only selected flag restores All.
    /// Otherwise the flag is removed. Example: from All, clicking Fire leaves only Fire; clicking
    /// Water gives Fire|Water; clicking Fire again leaves Water; clicking Water restores All.
    /// </summary>
    void OnElement(CardElement element) {
        CardElement relatedElement = CardElement.CE_None;
        // Checked first, so adding always wins; the All and single-flag cases below are only
        // reached when the flag is already selected.
        if ((m_currentElementMask & element) == CardElement.CE_None) {
            m_currentElementMask |= element;
            relatedElement = element;
        }
        else if (m_currentElementMask == CardElement.CE_All) {
            m_currentElementMask = element;
            // Narrowing changes the colour of every other button, so related is the complement of
            // the flag within the low five bits; for a flag value of 4, 31 & ~4 = 27.
            relatedElement = (CardElement)(31 & ~(int)element);
        }
        else if (m_currentElementMask == element) {
            m_currentElementMask = CardElement.CE_All;
            // Restoring All re-whitens all other buttons; the clicked one was already white, so it
            // is left out of related.
            relatedElement = (CardElement)(31 & ~(int)element);
        }
        else {
            m_currentElementMask &= ~element;
            // Only the removed flag changes colour, so it alone is related.
            relatedElement = element;
        }

        // Colours are updated before the listeners are told, and only buttons whose flag is in
        // related are touched; the rest keep their colour.
        SetupRelatedGameObject(relatedElement, m_currentElementMask);

        if (m_viewer != null) {
            // Listeners receive the changed flags as well as the whole new mask.
            m_viewer.ToggleElement(relatedElement, m_currentElementMask);
        }

        if (m_deck != null) {
            m_deck.ToggleElement(relatedElement, m_currentElementMask);
        }

        PlaySound();
    }

    /// <summary>
    /// Tests each of the five element flags separately. A button is recoloured only when its flag
    /// is in related: white if the flag is in current, grey otherwise. The scroll copy and the
    /// filter copy of a button always get the same colour.
    /// </summary>
    void SetupRelatedGameObject(CardElement related, CardElement current) {
        Color clr;
        if ((related & CardElement.CE_Nature) != CardElement.CE_None) {
            clr = (current & CardElement.CE_Nature) != CardElement.CE_None ? Color.white : m_disableColor;
            transform.Find("Scroll/Nature").GetComponent<UISprite>().color = clr;
            transform.Find("Filter/Element/Nature").GetComponent<UISprite>().color = clr;
        }

        if ((related & CardElement.CE_Fire) != CardElement.CE_None) {
            clr = (current & CardElement.CE_Fire) != CardElement.CE_None ? Color.white : m_disableColor;
            transform.Find("Scroll/Fire").GetComponent<UISprite>().color = clr;
            transform.Find("Filter/Element/Fire").GetComponent<UISprite>().color = clr;
        }

        if ((related & CardElement.CE_Earth) != CardElement.CE_None) {
            clr = (current & CardElement.CE_Earth) != CardElement.CE_None ? Color.white : m_disableColor;
            transform.Find("Scroll/Earth").GetComponent<UISprite>().color = clr;
            transform.Find("Filter/Element/Earth").GetComponent<UISprite>().color = clr;
        }

        if ((related & CardElement.CE_Water) != CardElement.CE_None) {
            clr = (current & CardElement.CE_Water) != CardElement.CE_None ? Color.white : m_disableColor;
            transform.Find("Scroll/Water").GetComponent<UISprite>().color = clr;
            transform.Find("Filter/Element/Water").GetComponent<UISprite>().color = clr;
        }

        if ((related & CardElement.CE_Dark) != CardElement.CE_None) {
            clr = (current & CardElement.CE_Dark) != CardElement.CE_None ? Color.white : m_disableColor;
            transform.Find("Scroll/Dark").GetComponent<UISprite>().color = clr;
            transform.Find("Filter/Element/Dark").GetComponent<UISprite>().color = clr;
        }
    }

    void OnCreature(GameObject go) {
        OnType(CustomFlagDefinition.CardTypeFlag.Creature);
    }

    void OnSorcery(GameObject go) {
        OnType(CustomFlagDefinition.CardTypeFlag.Sorcery);
    }

    void OnEnchantment(GameObject go) {
        OnType(CustomFlagDefinition.CardTypeFlag.Enchantment);
    }

    void OnTrap(GameObject go) {
        OnType(CustomFlagDefinition.CardTypeFlag.Trap);
    }

    void OnRitual(GameObject go) {
        OnType(CustomFlagDefinition.CardTypeFlag.Ritual);
    }

    /// <summary>
    /// Same four-case toggle as OnElement, applied to card types. The complement again uses the low
    /// five bits, and the matching SetupRelatedGameObject acts only on the five type flags.
    /// </summary>
    void OnType(CustomFlagDefinition.CardTypeFlag flag) {
        // The literal 0 stands for "no flags"; C# lets the constant 0 convert implicitly to any
        // enum.
        CustomFlagDefinition.CardTypeFlag relatedType = 0;
        if ((m_currentTypeMask & flag) == 0) {
            m_currentTypeMask |= flag;
            relatedType = flag;
        }
        else if (m_currentTypeMask == CustomFlagDefinition.CardTypeFlag.All) {
            m_currentTypeMask = flag;
            relatedType = (CustomFlagDefinition.CardTypeFlag)(31 & ~(int)flag);
        }
        else if (m_currentTypeMask == flag) {
            m_currentTypeMask = CustomFlagDefinition.CardTypeFlag.All;
            relatedType = (CustomFlagDefinition.CardTypeFlag)(31 & ~(int)flag);
        }
        else {
            m_currentTypeMask &= ~flag;
            relatedType = flag;
        }

        // Overload resolution picks the CardTypeFlag version from the argument types.
        SetupRelatedGameObject(relatedType, m_currentTypeMask);


        if (m_viewer != null) {
            m_viewer.OnToggleType(relatedType, m_currentTypeMask);
        }

        if (m_deck != null) {
            m_deck.OnToggleType(relatedType, m_currentTypeMask);
        }

        PlaySound();
    }

    /// <summary>
    /// Recolours type buttons in both the scroll and the filter panel, using the same white-or-grey
    /// rule as the element overload.
    /// </summary>
    void SetupRelatedGameObject(CustomFlagDefinition.CardTypeFlag related, CustomFlagDefinition.CardTypeFlag current) {
        Color clr;
        if ((related & CustomFlagDefinition.CardTypeFlag.Creature) != 0) {
            clr = (current & CustomFlagDefinition.CardTypeFlag.Creature) != 0 ? Color.white : m_disableColor;
            transform.Find("Scroll/Creature").GetComponent<UISprite>().color = clr;
            transform.Find("Filter/Type/Creature").GetComponent<UISprite>().color = clr;
        }

        if ((related & CustomFlagDefinition.CardTypeFlag.Sorcery) != 0) {
            clr = (current & CustomFlagDefinition.CardTypeFlag.Sorcery) != 0 ? Color.white : m_disableColor;
            transform.Find("Scroll/Sorcery").GetComponent<UISprite>().color = clr;
            transform.Find("Filter/Type/Sorcery").GetComponent<UISprite>().color = clr;
        }

        if ((related & CustomFlagDefinition.CardTypeFlag.Enchantment) != 0) {
            clr = (current & CustomFlagDefinition.CardTypeFlag.Enchantment) != 0 ? Color.white : m_disableColor;
            transform.Find("Scroll/Enchantment").GetComponent<UISprite>().color = clr;
            transform.Find("Filter/Type/Enchantment").GetComponent<UISprite>().color = clr;
        }

        if ((related & CustomFlagDefinition.CardTypeFlag.Trap) != 0) {
            clr = (current & CustomFlagDefinition.CardTypeFlag.Trap) != 0 ? Color.white : m_disableColor;
            transform.Find("Scroll/Trap").GetComponent<UISprite>().color = clr;
            transform.Find("Filter/Type/Trap").GetComponent<UISprite>().color = clr;
        }

        if ((related & CustomFlagDefinition.CardTypeFlag.Ritual) != 0) {
            clr = (current & CustomFlagDefinition.CardTypeFlag.Ritual) != 0 ? Color.white : m_disableColor;
            transform.Find("Scroll/Ritual").GetComponent<UISprite>().color = clr;
            transform.Find("Filter/Type/Ritual").GetComponent<UISprite>().color = clr;
        }
    }

    /// <summary>
    /// On100 maps to Below100, each middle handler to the band ending at its number, and On500 to
    /// Over400.
    /// </summary>
    void On100(GameObject go) {
        OnCost(CustomFlagDefinition.CardCostFlag.Below100);
    }

    void On200(GameObject go) {
        OnCost(CustomFlagDefinition.CardCostFlag.From101To200);
    }

    void On300(GameObject go) {
        OnCost(CustomFlagDefinition.CardCostFlag.From201To300);
    }

    void On400(GameObject go) {
        OnCost(CustomFlagDefinition.CardCostFlag.From301To400);
    }

    void On500(GameObject go) {
        OnCost(CustomFlagDefinition.CardCostFlag.Over400);
    }

    /// <summary>
    /// Same four-case toggle for cost bands, with the complement taken over the low five bits; from
    /// All, clicking the 300 button keeps only From201To300 and greys the other four labels.
    /// </summary>
    void OnCost(CustomFlagDefinition.CardCostFlag flag) {
        CustomFlagDefinition.CardCostFlag relatedCost = 0;
        if ((m_currentCostMask & flag) == 0) {
            m_currentCostMask |= flag;
            relatedCost = flag;
        }
        else if (m_currentCostMask == CustomFlagDefinition.CardCostFlag.All) {
            m_currentCostMask = flag;
            relatedCost = (CustomFlagDefinition.CardCostFlag)(31 & ~(int)flag);
        }
        else if (m_currentCostMask == flag) {
            m_currentCostMask = CustomFlagDefinition.CardCostFlag.All;
            relatedCost = (CustomFlagDefinition.CardCostFlag)(31 & ~(int)flag);
        }
        else {
            m_currentCostMask &= ~flag;
            relatedCost = flag;
        }

        // Overload resolution picks the CardCostFlag version, which recolours labels rather than
        // sprites.
        SetupRelatedGameObject(relatedCost, m_currentCostMask);

        if (m_viewer != null) {
            m_viewer.OnToggleCost(relatedCost, m_currentCostMask);
        }

        if (m_deck != null) {
            m_deck.OnToggleCost(relatedCost, m_currentCostMask);
        }

        PlaySound();
    }

    /// <summary>
    /// Cost buttons are text labels, so this sets the UILabel colour instead of a UISprite colour,
    /// and only the Filter/Cost copy is recoloured.
    /// </summary>
    void SetupRelatedGameObject(CustomFlagDefinition.CardCostFlag related, CustomFlagDefinition.CardCostFlag current) {
        Color clr;
        if ((related & CustomFlagDefinition.CardCostFlag.Below100) != 0) {
            clr = (current & CustomFlagDefinition.CardCostFlag.Below100) != 0 ? Color.white : m_disableColor;
            transform.Find("Filter/Cost/100").GetComponent<UILabel>().color = clr;
        }

        if ((related & CustomFlagDefinition.CardCostFlag.From101To200) != 0) {
            clr = (current & CustomFlagDefinition.CardCostFlag.From101To200) != 0 ? Color.white : m_disableColor;
            transform.Find("Filter/Cost/200").GetComponent<UILabel>().color = clr;
        }

        if ((related & CustomFlagDefinition.CardCostFlag.From201To300) != 0) {
            clr = (current & CustomFlagDefinition.CardCostFlag.From201To300) != 0 ? Color.white : m_disableColor;
            transform.Find("Filter/Cost/300").GetComponent<UILabel>().color = clr;
        }

        if ((related & CustomFlagDefinition.CardCostFlag.From301To400) != 0) {
            clr = (current & CustomFlagDefinition.CardCostFlag.From301To400) != 0 ? Color.white : m_disableColor;
            transform.Find("Filter/Cost/400").GetComponent<UILabel>().color = clr;
        }

        if ((related & CustomFlagDefinition.CardCostFlag.Over400) != 0) {
            clr = (current & CustomFlagDefinition.CardCostFlag.Over400) != 0 ? Color.white : m_disableColor;
            transform.Find("Filter/Cost/500").GetComponent<UILabel>().color = clr;
        }
    }

    void OnCommon(GameObject go) {
        OnRarity(CustomFlagDefinition.CardRarityFlag.Common);
    }

    void OnRare(GameObject go) {
        OnRarity(CustomFlagDefinition.CardRarityFlag.Rare);
    }

    void OnMiracle(GameObject go) {
        OnRarity(CustomFlagDefinition.CardRarityFlag.Miracle);
    }

    void OnLegendary(GameObject go) {
        OnRarity(CustomFlagDefinition.CardRarityFlag.Legendary);
    }

    /// <summary>
    /// Rarity has four buttons, so the complement uses 15, the low four bits. Example: from All,
    /// clicking Rare keeps only Rare, and related covers the other three, so Common, Miracle and
    /// Legendary turn grey.
    /// </summary>
    void OnRarity(CustomFlagDefinition.CardRarityFlag flag) {
        CustomFlagDefinition.CardRarityFlag relatedElement = 0;
        if ((m_currentRarityMask & flag) == 0) {
            m_currentRarityMask |= flag;
            relatedElement = flag;
        }
        else if (m_currentRarityMask == CustomFlagDefinition.CardRarityFlag.All) {
            m_currentRarityMask = flag;
            relatedElement = (CustomFlagDefinition.CardRarityFlag)(15 & ~(int)flag);
        }
        else if (m_currentRarityMask == flag) {
            m_currentRarityMask = CustomFlagDefinition.CardRarityFlag.All;
            relatedElement = (CustomFlagDefinition.CardRarityFlag)(15 & ~(int)flag);
        }
        else {
            m_currentRarityMask &= ~flag;
            relatedElement = flag;
        }

        // Only the flags in related are recoloured; for an add or remove this is the single
        // clicked rarity.
        SetupRelatedGameObject(relatedElement, m_currentRarityMask);

        if (m_viewer != null) {
            m_viewer.OnToggleRarity(relatedElement, m_currentRarityMask);
        }

        if (m_deck != null) {
            m_deck.OnToggleRarity(relatedElement, m_currentRarityMask);
        }

        PlaySound();
    }

    /// <summary>
    /// Rarity buttons exist only in the filter panel, so each flag in related recolours one sprite.
    /// </summary>
    void SetupRelatedGameObject(CustomFlagDefinition.CardRarityFlag related, CustomFlagDefinition.CardRarityFlag current) {
        Color clr;
        if ((related & CustomFlagDefinition.CardRarityFlag.Common) != 0) {
            clr = (current & CustomFlagDefinition.CardRarityFlag.Common) != 0 ? Color.white : m_disableColor;
            transform.Find("Filter/Rarity/Common").GetComponent<UISprite>().color = clr;
        }

        if ((related & CustomFlagDefinition.CardRarityFlag.Rare) != 0) {
            clr = (current & CustomFlagDefinition.CardRarityFlag.Rare) != 0 ? Color.white : m_disableColor;
            transform.Find("Filter/Rarity/Rare").GetComponent<UISprite>().color = clr;
        }

        if ((related & CustomFlagDefinition.CardRarityFlag.Miracle) != 0) {
            clr = (current & CustomFlagDefinition.CardRarityFlag.Miracle) != 0 ? Color.white : m_disableColor;
            transform.Find("Filter/Rarity/Miracle").GetComponent<UISprite>().color = clr;
        }

        if ((related & CustomFlagDefinition.CardRarityFlag.Legendary) != 0) {
            clr = (current & CustomFlagDefinition.CardRarityFlag.Legendary) != 0 ? Color.white : m_disableColor;
            transform.Find("Filter/Rarity/Legendary").GetComponent<UISprite>().color = clr;
        }
    }

    void OnCyclable(GameObject go) {
        OnAble(CustomFlagDefinition.CardAbleFlag.Cycle);
    }

    void OnAttackable(GameObject go) {
        OnAble(CustomFlagDefinition.CardAbleFlag.Attack);
    }

    void OnCastable(GameObject go) {
        OnAble(CustomFlagDefinition.CardAbleFlag.Cast);
    }

    /// <summary>
    /// Ability toggles follow the same rules, with 7 (the low three bits) for the three buttons.
    /// Example: with all on, clicking Attackable leaves only Attack and greys Cyclable and
    /// Castable; clicking it again restores all three.
    /// </summary>
    void OnAble(CustomFlagDefinition.CardAbleFlag flag) {
        CustomFlagDefinition.CardAbleFlag relatedElement = 0;
        if ((m_currentAbleMask & flag) == 0) {
            m_currentAbleMask |= flag;
            relatedElement = flag;
        }
        else if (m_currentAbleMask == CustomFlagDefinition.CardAbleFlag.All) {
            m_currentAbleMask = flag;
            relatedElement = (CustomFlagDefinition.CardAbleFlag)(7 & ~(int)flag);
        }
        else if (m_currentAbleMask == flag) {
            m_currentAbleMask = CustomFlagDefinition.CardAbleFlag.All;
            relatedElement = (CustomFlagDefinition.CardAbleFlag)(7 & ~(int)flag);
        }
        else {
            m_currentAbleMask &= ~flag;
            relatedElement = flag;
        }

        // Overload resolution picks the CardAbleFlag version from the argument types.
        SetupRelatedGameObject(relatedElement, m_currentAbleMask);

        if (m_viewer != null) {
            m_viewer.OnToggleAble(relatedElement, m_currentAbleMask);
        }

        if (m_deck != null) {
            m_deck.OnToggleAble(relatedElement, m_currentAbleMask);
        }

        PlaySound();
    }

    /// <summary>
    /// Tints the sprite on each toggle object itself rather than on its Label child, which keeps
    /// its own colour.
    /// </summary>
    void SetupRelatedGameObject(CustomFlagDefinition.CardAbleFlag related, CustomFlagDefinition.CardAbleFlag current) {
        Color clr;
        if ((related & CustomFlagDefinition.CardAbleFlag.Cycle) != 0) {
            clr = (current & CustomFlagDefinition.CardAbleFlag.Cycle) != 0 ? Color.white : m_disableColor;
            transform.Find("Filter/Cyclable").GetComponent<UISprite>().color = clr;
        }

        if ((related & CustomFlagDefinition.CardAbleFlag.Attack) != 0) {
            clr = (current & CustomFlagDefinition.CardAbleFlag.Attack) != 0 ? Color.white : m_disableColor;
            transform.Find("Filter/Attackable").GetComponent<UISprite>().color = clr;
        }

        if ((related & CustomFlagDefinition.CardAbleFlag.Cast) != 0) {
            clr = (current & CustomFlagDefinition.CardAbleFlag.Cast) != 0 ? Color.white : m_disableColor;
            transform.Find("Filter/Castable").GetComponent<UISprite>().color = clr;
        }
    }
}
