/*
 * Displays one battle card and animates it. SetInfo fills the front face from the card's property,
 * caches the stat labels and registers a status-changed handler. That handler only raises a flag,
 * and Update then redraws the stat labels through UpdateInfo. Press and drag input goes to the
 * Sprite_Place assigned by SetParent, and flip, attack, death and shake animations all act on the
 * "Anchor" child. When a trap, ritual or ability triggers on a place that is not enabled, the pool
 * script first switches to this card's caster, then the card shakes, then SetBack restores the
 * cached caster and runs the cached callback.
 */
using System;
using UnityEngine;

public class Sprite_Card : MonoBehaviour
{
    /// <summary>
    /// The card this sprite shows. SetInfo assigns it, and every other method reads stats and
    /// caster from it.
    /// </summary>
    [HideInInspector]
    public Card m_card;
    /// <summary>
    /// Changed only by SetParent. While it is null, IsEnable returns false and press and drag input
    /// is ignored.
    /// </summary>
    public Sprite_Place m_parent { get; private set; }
    public int m_siblingIndex { get; private set; }
    /// <summary>
    /// Returns true only when the index actually changes, so callers can skip reordering when it
    /// does not.
    /// </summary>
    public bool SetSiblingIndex(int index)
    {
        if (m_siblingIndex != index)
        {
            m_siblingIndex = index;
            return true;
        }
        return false;
    }
    /// <summary>
    /// The same delegate instance is kept so OnDestroy can unregister exactly what SetInfo
    /// registered.
    /// </summary>
    Card.StatusChangedHandler m_handler;
    /// <summary>
    /// These four labels are cached by SetInfo for the stats the card shows. UpdateInfo skips any
    /// that are null.
    /// </summary>
    UILabel m_costText = null;
    UILabel m_valueText = null;
    UILabel m_attackText = null;
    UILabel m_lifeText = null;
    /// <summary>
    /// Set by OnStatusChanged and cleared by Update, so several notifications in one frame cause
    /// only one redraw.
    /// </summary>
    bool m_statusChanged = false;
    bool m_front = true;
    public bool FrontSide { get { return m_front; } }
    /// <summary>
    /// When false, OnPress and OnDrag forward nothing to the parent place.
    /// </summary>
    public bool m_dragEnabled = true;
    /// <summary>
    /// True while SetTrap has concealed an enemy card's face. CancelTrap reads it and resets it.
    /// </summary>
    bool m_hidden = false;
    public bool Hidden { get { return m_hidden; } }
    /// <summary>
    /// These two caches keep state between a trigger on a place that is not enabled and its
    /// SetBack. Only one such round trip can be pending, because a second trigger would overwrite
    /// them.
    /// </summary>
    VoidDelegate onFinishCache = null;
    Sprite_Caster casterSpriteCache = null;

    void Update()
    {
        // The flag is cleared before UpdateInfo runs. A notification raised during the redraw is
        // therefore picked up next frame rather than lost.
        if (m_statusChanged)
        {
            m_statusChanged = false;
            UpdateInfo();
        }
    }

    void OnDestroy()
    {
        // The handler is unregistered only while a battle handler exists and the battle is not yet
        // destroyed.
        if (m_card != null && BattleRoot.s_battleHandler != null && BattleRoot.s_battleHandler.m_battleState != BattleHandler.BattleState.BS_DESTROYED)
        {
            m_card.UnregisterStatusChangedHandler(m_handler);
        }
    }

    void OnPress(bool pressed)
    {
        if (m_dragEnabled && m_parent != null)
        {
            m_parent.OnChildPress(this, pressed);
        }
    }

    void OnDrag(Vector2 delta)
    {
        if (m_dragEnabled && m_parent != null)
        {
            m_parent.OnChildDrag(this, delta);
        }
    }

    /// <summary>
    /// The prefab must contain every child looked up below under Anchor/CardFront. Transform.Find
    /// returns null for a missing child, and the next member access then throws. Each stat hides
    /// its text and icon when it does not apply to the card's type or flags.
    /// </summary>
    public void SetInfo(Card card)
    {
        m_card = card;
        // Invalidated before any of the Current* values below are read.
        m_card.InvalidateCurrentValue();

        Transform anchor = transform.Find("Anchor/CardFront");
        Transform trans = null;
        //Name
        trans = anchor.Find("Name");
        trans.GetComponent<UILabel>().text = card.GetProperty().m_name;
        //Race
        trans = anchor.Find("Race");
        trans.GetComponent<UILabel>().text = card.GetProperty().m_race;
        //Element
        trans = anchor.Find("ElementLayer");
        trans.GetComponent<UISprite>().spriteName = SelectElement(card.GetProperty().m_element);
        //Type
        trans = anchor.Find("TypeLayer");
        trans.GetComponent<UISprite>().spriteName = SelectType(card.GetProperty().m_type);
        //Icon Image
        trans = anchor.Find("Image");
        trans.GetComponent<UI2DSprite>().sprite2D = MainGameRoot.s_ab_Cards.LoadAsset<Sprite>(card.GetProperty().m_className);
        //Cost
        trans = anchor.Find("CostText");
        // Only castable cards show a cost. Other cards deactivate the cost label.
        if (card.GetProperty().m_castable)
        {
            m_costText = trans.GetComponent<UILabel>();
            m_costText.text = Utils.FloorToInt(card.CurrentCost()).ToString();
        }
        else
        {
            trans.gameObject.SetActive(false);
        }
        //Value
        trans = anchor.Find("ValueText");
        if (card.GetProperty().m_cyclable)
        {
            m_valueText = trans.GetComponent<UILabel>();
            m_valueText.text = Utils.FloorToInt(card.CurrentValue()).ToString();
        }
        else
        {
            m_valueText = null;
            trans.gameObject.SetActive(false);
        }

        trans = anchor.Find("ValueIcon");
        if (card.GetProperty().m_cyclable)
        {
            // The icon compares the base value with 100, using a 0.5 margin for float noise. For
            // example, 120 gives "ValueB", 80 gives "ValueA", and 100.2 gives "Value".
            if (card.GetProperty().m_value > 100.5f)
            {
                trans.GetComponent<UISprite>().spriteName = "ValueB";
            }
            else if (card.GetProperty().m_value < 99.5f)
            {
                trans.GetComponent<UISprite>().spriteName = "ValueA";
            }
            else
            {
                trans.GetComponent<UISprite>().spriteName = "Value";
            }
        }
        else
        {
            trans.gameObject.SetActive(false);
        }
        //Life
        trans = anchor.Find("LifeText");
        // Sorceries have no life, so both the life text and the life icon are hidden for them.
        if (card.GetProperty().m_type != CardType.CT_Sorcery)
        {
            m_lifeText = trans.GetComponent<UILabel>();
            m_lifeText.text = Utils.FloorToInt(card.GetRealLife()).ToString();
        }
        else
        {
            m_lifeText = null;
            trans.gameObject.SetActive(false);
        }

        trans = anchor.Find("LifeIcon");
        if (card.GetProperty().m_type != CardType.CT_Sorcery)
        {
            trans.GetComponent<UISprite>().spriteName = "Life";
        }
        else
        {
            trans.gameObject.SetActive(false);
        }
        //Attack
        trans = anchor.Find("AttackText");
        // Rituals reuse the attack label to show progress over goal, with each number floored. For
        // example, progress 2.7 and goal 5 show as "2\n5". The cast assumes that a card of type
        // CT_Ritual is a Ritual instance.
        if (card.GetProperty().m_type == CardType.CT_Ritual)
        {
            m_attackText = trans.GetComponent<UILabel>();
            m_attackText.text = Utils.FloorToInt(((Ritual)card).m_progress).ToString() + "\n" + Utils.FloorToInt(card.GetProperty().m_goal).ToString();
        }
        else if (card.GetProperty().m_attackable)
        {
            m_attackText = trans.GetComponent<UILabel>();
            m_attackText.text = Utils.FloorToInt(card.CurrentAttack()).ToString();
        }
        else
        {
            m_attackText = null;
            trans.gameObject.SetActive(false);
        }

        trans = anchor.Find("AttackIcon");
        if (card.GetProperty().m_type == CardType.CT_Ritual)
        {
            trans.GetComponent<UISprite>().spriteName = "Progress";
        }
        else if (card.GetProperty().m_attackable)
        {
            trans.GetComponent<UISprite>().spriteName = "Attack";
        }
        else
        {
            trans.gameObject.SetActive(false);
        }
        //Gem
        trans = anchor.Find("Gem");
        trans.GetComponent<UISprite>().spriteName = SelectElement(card.GetProperty().m_element) + "Gem";
        //Description
        bool activeRelated = card.GetProperty().m_type == CardType.CT_Ritual || card.GetProperty().m_type == CardType.CT_Trap;
        trans = anchor.Find("Description");
        UILabel description = trans.GetComponent<UILabel>();
        description.text = card.GetProperty().m_description;
        if (activeRelated) 
        {
            description.height = 80;
        }
        else
        {
            description.height = 170;
        }
        //Condition
        trans = anchor.Find("Condition");
        if (activeRelated)
        {
            trans.GetComponent<UILabel>().text = card.GetProperty().m_condition;
        }
        else
        {
            trans.gameObject.SetActive(false);
        }
        //Rarity
        trans = anchor.Find("Rarity");
        UISprite rarity = trans.GetComponent<UISprite>();
        rarity.spriteName = SelectRarity(card.GetProperty().m_rarity);
        int width, height;
        // The rarity sprite's size depends on the rarity. An unknown rarity also moves the sprite
        // and gives it zero size (see ResizeByRarity).
        ResizeByRarity(trans, card.GetProperty().m_rarity, out width, out height);
        rarity.width = width;
        rarity.height = height;
        //Summoned
        anchor.Find("Summoned").gameObject.SetActive(card.IsSummoned());
        // Registration comes last, so the first notification finds the labels already cached.
        m_handler = new Card.StatusChangedHandler(OnStatusChanged);
        m_card.RegisterStatusChangedHandler(m_handler);
    }

    /// <summary>
    /// The "Glow" child is created from the Resources prefab on first use and reused after that.
    /// Cast glow takes priority over cycle glow. If neither applies, the glow is removed, even if
    /// it was just created.
    /// </summary>
    public void SetGlow(bool glow)
    {
        Transform anchor = transform.Find("Anchor");
        if (glow)
        {
            Transform glowTrans = anchor.Find("Glow");
            GameObject glowObject;
            if (glowTrans == null)
            {
                GameObject glowPrefab = Resources.Load("Prefabs/Battle/Glow", typeof(GameObject)) as GameObject;
                glowObject = UITools.AddGameObject(glowPrefab, anchor);
                glowObject.name = "Glow";
            }
            else
            {
                glowObject = glowTrans.gameObject;
            }

            // Cast glow needs three things: the card is castable, its calculated cost is at most
            // the caster's mana, and the additional-cost check succeeds. For example, cost 3 with
            // 3 mana qualifies, and cost 4 with 3 mana does not.
            if (m_card.IsCastable() && m_card.CalcCost() <= m_card.GetCaster().m_mana && Macro.IsResponseOK(m_card.CheckCastAdditionalCost()))
            {
                glowObject.GetComponent<UISprite>().spriteName = "CardCast";
            }
            else if (m_card.IsCyclable() && Macro.IsResponseOK(m_card.CheckCycleAdditionalCost()))
            {
                glowObject.GetComponent<UISprite>().spriteName = "CardCycle";
            }
            else
            {
                UITools.RemoveGameObject(glowObject);
            }
        }
        else
        {
            Transform glowTrans = anchor.Find("Glow");
            if (glowTrans != null) UITools.RemoveGameObject(glowTrans.gameObject);
        }
    }

    /// <summary>
    /// Switches sides instantly, with no animation. Anchor is rotated 0° for the front or 180°
    /// about Y for the back, and only the matching face is active. The call does nothing when the
    /// card is already on that side.
    /// </summary>
    public void SetSide(bool front)
    {
        if (m_front != front)
        {

            Transform anchor = transform.Find("Anchor");
            anchor.localRotation = Quaternion.AngleAxis(front ? 0.0f : 180.0f, new Vector3(0.0f, 1.0f, 0.0f));
            if (front)
            {
                anchor.Find("CardFront").gameObject.SetActive(true);
                anchor.Find("CardBack").gameObject.SetActive(false);
            }
            else
            {
                anchor.Find("CardFront").gameObject.SetActive(false);
                anchor.Find("CardBack").gameObject.SetActive(true);
            }
            m_front = front;
        }
    }

    public void TweenSide(bool front)
    {
        if (m_front != front)
        {
            // An inactive object cannot run the tween, so it snaps to the new side instead.
            if (!gameObject.activeInHierarchy)
            {
                SetSide(front);
                return;
            }

            Transform anchor = transform.Find("Anchor");
            // Both faces stay active during the 0.4 s spin. The finish callback then hides the
            // face that ends up turned away.
            anchor.Find("CardFront").gameObject.SetActive(true);
            anchor.Find("CardBack").gameObject.SetActive(true);
            if (front)
            {
                // Turning to the front spins from 180° to 360°, which visually ends where 0° does.
                Rotate.Begin(anchor, new Vector3(0.0f, 1.0f, 0.0f), 180.0f, 360.0f, 0.4f, Rotate.Method.Linear, OnFinishTweenFront);
            }
            else
            {
                Rotate.Begin(anchor, new Vector3(0.0f, 1.0f, 0.0f), 0.0f, 180.0f, 0.4f, Rotate.Method.Linear, OnFinishTweenBack);
            }
            // m_front is updated at once, not when the tween ends, so FrontSide already reports
            // the target side while the card is still spinning.
            m_front = front;
            SoundPlayer.Play("01_Main/Flip");
        }
    }

    /// <summary>
    /// Picks a projectile animation when ranged and a lunge animation otherwise. Both run on Anchor
    /// and pass the hit and finish callbacks through.
    /// </summary>
    public void Attack(Transform target, bool ranged, ObjectDelegate hitCallBack, object obj, GameObjectDelegate finishCallBack)
    {
        Transform anchor = transform.Find("Anchor");
        if (ranged)
        {
            RangedAttack.Begin(anchor, target, hitCallBack, obj, finishCallBack);
        }
        else
        {
            CreatureAttack.Begin(anchor, target, hitCallBack, obj, finishCallBack);
        }
    }

    /// <summary>
    /// Runs the death animation on Anchor. onFinish receives obj when the animation completes.
    /// </summary>
    public void Disappear(ObjectDelegate onFinish, object obj)
    {
        Transform anchor = transform.Find("Anchor");
        GoDead.Begin(anchor, onFinish, obj);
    }
    
    void OnFinishTweenFront(GameObject go)
    {
        transform.Find("Anchor/CardBack").gameObject.SetActive(false);
    }

    void OnFinishTweenBack(GameObject go)
    {
        transform.Find("Anchor/CardFront").gameObject.SetActive(false);
    }

    /// <summary>
    /// Returns false when there is no parent. Otherwise the parent place decides.
    /// </summary>
    public bool IsEnable()
    {
        return m_parent == null ? false : m_parent.IsEnable();
    }

    /// <summary>
    /// True only for a trap that is activated but not yet triggered. Every non-trap card returns
    /// false.
    /// </summary>
    public bool IsCoveredTrap()
    {
        if (m_card is Trap)
        {
            Trap trap = (Trap)m_card;
            return trap.GetActivated() && !trap.m_isTriggered;
        }
        return false;
    }

    /// <summary>
    /// Each label is coloured from the difference between its current and base stat. Cost uses base
    /// minus current, so a cheaper card gets the same sign as a stronger one. For example, base
    /// cost 5 and current 3 give GetColor(2), and base attack 4 and current 6 also give
    /// GetColor(2).
    /// </summary>
    public void UpdateInfo()
    {
        Card card = m_card;
        if (m_costText)
        {
            // Despite its name, this variable holds the current cost, floored.
            int oldCost = Utils.FloorToInt(card.CurrentCost());
            m_costText.text = Utils.FloorToInt(card.CurrentCost()).ToString();
            m_costText.color = UITools.GetColor(Utils.FloorToInt(card.GetProperty().m_cost) - oldCost);
        }
        if (m_valueText)
        {
            int value = Utils.FloorToInt(card.CurrentValue());
            m_valueText.text = value.ToString();
            m_valueText.color = UITools.GetColor(value - Utils.FloorToInt(card.GetProperty().m_value));
        }
        if (m_lifeText)
        {
            int life = Utils.FloorToInt(card.GetRealLife());
            m_lifeText.text = life.ToString();
            m_lifeText.color = UITools.GetColor(life - Utils.FloorToInt(card.GetProperty().m_life));
        }
        if (m_attackText)
        {
            // The ritual progress text is rewritten without changing the label's colour.
            if (card is Ritual)
            {

                m_attackText.text = Utils.FloorToInt(((Ritual)card).m_progress).ToString() + "\n" + Utils.FloorToInt(card.GetProperty().m_goal).ToString();
            }
            else
            {
                int attack = Utils.FloorToInt(card.CurrentAttack());
                m_attackText.text = attack.ToString();
                m_attackText.color = UITools.GetColor(attack - Utils.FloorToInt(card.GetProperty().m_attack));
            }
        }
    }

    /// <summary>
    /// The old parent is told before reparenting. When the destination is the BP_Parallel place,
    /// the old parent also gets a placeholder. The parent argument must be non-null, because its
    /// m_place is read.
    /// </summary>
    public void SetParent(Sprite_Place parent, GameObjectDelegate handler = null, PlaceMethod method = PlaceMethod.PM_Normal, int param = 0)
    {
        if (m_parent != null)
        {
            m_parent.BeforeRemoveChild(this);
            if (parent.m_place.m_placeID == BattlePlace.BP_Parallel)
            {
                m_parent.AddPlaceHolder();
            }
        }
        // worldPositionStays is true, so the card keeps its on-screen position and the new place
        // can move it from there.
        transform.SetParent(parent.transform, true);
        m_parent = parent;
        // PM_Normal and PM_Pop append through OnAddChild. Any other method inserts at param and
        // reorders.
        if (method != PlaceMethod.PM_Normal && method != PlaceMethod.PM_Pop)
        {
            parent.InsertAndReorderPosition(this, param, handler);
        }
        else
        {
            parent.OnAddChild(this, handler);
        }
    }

    public bool Play()
    {
        return BattleRoot.s_battleHandler.PlayCard(m_card);
    }

    /// <summary>
    /// Only cards whose caster is the enemy get concealed. The card's face then shows the "Unknown"
    /// image with no name, race, stats, description or condition, and a Common-style rarity gem.
    /// Returns whether the card is now hidden.
    /// </summary>
    public bool SetTrap()
    {
        BattleController battleController = BattleRoot.s_battleHandler.m_battleController;
        if (battleController.IsEnemy(m_card.GetCaster()))
        {
            Transform anchor = transform.Find("Anchor/CardFront");
            anchor.Find("Name").gameObject.SetActive(false);
            anchor.Find("Race").gameObject.SetActive(false);
            anchor.Find("Image").GetComponent<UI2DSprite>().sprite2D = MainGameRoot.s_ab_Cards.LoadAsset<Sprite>("Unknown");
            anchor.Find("ValueText").gameObject.SetActive(false);
            anchor.Find("ValueIcon").gameObject.SetActive(false);
            anchor.Find("AttackText").gameObject.SetActive(false);
            anchor.Find("AttackIcon").gameObject.SetActive(false);
            anchor.Find("Description").gameObject.SetActive(false);
            anchor.Find("Condition").gameObject.SetActive(false);

            Transform rarityTrans = anchor.Find("Rarity");
            UISprite rarity = rarityTrans.GetComponent<UISprite>();
            rarity.spriteName = "Common";
            int width, height;
            // The rarity sprite is forced to Common size, so it matches the "Common" sprite name
            // set above.
            ResizeByRarity(rarityTrans, CardRarity.CR_Common, out width, out height);
            rarity.width = width;
            rarity.height = height;

            m_hidden = true;
        }
        else
        {
            m_hidden = false;
        }
        return m_hidden;
    }

    /// <summary>
    /// Reactivates every child SetTrap hid. SetInfo then re-hides whatever does not apply to this
    /// card and restores the image, texts and rarity. Returns false when the card was not hidden.
    /// </summary>
    public bool CancelTrap()
    {
        if (m_hidden)
        {
            Transform anchor = transform.Find("Anchor/CardFront");
            anchor.Find("Name").gameObject.SetActive(true);
            anchor.Find("Race").gameObject.SetActive(true);
            anchor.Find("ValueText").gameObject.SetActive(true);
            anchor.Find("ValueIcon").gameObject.SetActive(true);
            anchor.Find("AttackText").gameObject.SetActive(true);
            anchor.Find("AttackIcon").gameObject.SetActive(true);
            anchor.Find("Description").gameObject.SetActive(true);
            anchor.Find("Condition").gameObject.SetActive(true);
            SetInfo(m_card);
            m_hidden = false;
            return true;
        }
        return false;
    }

    public void TriggerTrap(VoidDelegate onFinish)
    {
        // On a place that is not enabled, the pool first switches to this card's caster without
        // enabling it. DoTriggerTrapAndBack then shakes the card, and SetBack returns to the
        // cached caster before onFinish runs.
        if (!IsEnable())
        {
            //to flash caster's sprite...
            onFinishCache = onFinish;
            casterSpriteCache = m_parent.m_casterScript.m_poolScript.m_currentCaster;
            m_parent.m_casterScript.m_poolScript.SetToCasterNoEnable(m_parent.m_casterScript, false, false, DoTriggerTrapAndBack);
        }
        else if (!gameObject.activeInHierarchy)
        {
            Debug.Log("Something error when trap is triggered!!");
            onFinish();
        }
        else
        {
            DoTriggerTrap(onFinish);
        }
    }

    /// <summary>
    /// Shakes Anchor in place and calls onFinish when done. Abilities use the same shake, while
    /// rituals use different shake parameters.
    /// </summary>
    void DoTriggerTrap(VoidDelegate onFinish)
    {
        Transform anchor = transform.Find("Anchor");
        Shaker.Begin(anchor.gameObject, anchor.localPosition, Utils.XYToFloat(anchor.localScale), 100.0f, 1.5f, 8.0f, true, 1.2f, onFinish);
    }

    /// <summary>
    /// Same shake as DoTriggerTrap, but it finishes through SetBack, which restores the caster view
    /// first.
    /// </summary>
    void DoTriggerTrapAndBack()
    {
        Transform anchor = transform.Find("Anchor");
        Shaker.Begin(anchor.gameObject, anchor.localPosition, Utils.XYToFloat(anchor.localScale), 100.0f, 1.5f, 8.0f, true, 1.2f, SetBack);
    }

    /// <summary>
    /// Follows the same three-way flow as TriggerTrap, but with the ritual shake.
    /// </summary>
    public void TriggerRitual(VoidDelegate onFinish)
    {
        if (!IsEnable())
        {
            //to flash caster's sprite...
            onFinishCache = onFinish;
            casterSpriteCache = m_parent.m_casterScript.m_poolScript.m_currentCaster;
            m_parent.m_casterScript.m_poolScript.SetToCasterNoEnable(m_parent.m_casterScript, false, false, DoTriggerRitualAndBack);
        }
        else if (!gameObject.activeInHierarchy)
        {
            Debug.Log("Something error when ritual is triggered!!");
            onFinish();
        }
        else
        {
            DoTriggerRitual(onFinish);
        }
    }

    void DoTriggerRitual(VoidDelegate onFinish)
    {
        Transform anchor = transform.Find("Anchor");
        Shaker.Begin(anchor.gameObject, anchor.localPosition, Utils.XYToFloat(anchor.localScale), 200.0f, 1.2f, 8.0f, false, 1.2f, onFinish);
    }

    void DoTriggerRitualAndBack()
    {
        Transform anchor = transform.Find("Anchor");
        Shaker.Begin(anchor.gameObject, anchor.localPosition, Utils.XYToFloat(anchor.localScale), 200.0f, 1.2f, 8.0f, false, 1.2f, SetBack);
    }

    /// <summary>
    /// Follows the same three-way flow as TriggerTrap, using the same shake parameters as the trap.
    /// </summary>
    public void TriggerAbility(VoidDelegate onFinish)
    {
        if (!IsEnable())
        {
            //to flash caster's sprite...
            onFinishCache = onFinish;
            casterSpriteCache = m_parent.m_casterScript.m_poolScript.m_currentCaster;
            m_parent.m_casterScript.m_poolScript.SetToCasterNoEnable(m_parent.m_casterScript, false, false, DoTriggerAbilityAndBack);
        }
        else if (!gameObject.activeInHierarchy)
        {
            Debug.Log("Something error when ritual is triggered!!");
            onFinish();
        }
        else
        {
            DoTriggerAbility(onFinish);
        }
    }

    void DoTriggerAbility(VoidDelegate onFinish)
    {
        Transform anchor = transform.Find("Anchor");
        Shaker.Begin(anchor.gameObject, anchor.localPosition, Utils.XYToFloat(anchor.localScale), 100.0f, 1.5f, 8.0f, true, 1.2f, onFinish);
    }

    void DoTriggerAbilityAndBack()
    {
        Transform anchor = transform.Find("Anchor");
        Shaker.Begin(anchor.gameObject, anchor.localPosition, Utils.XYToFloat(anchor.localScale), 100.0f, 1.5f, 8.0f, true, 1.2f, SetBack);
    }

    /// <summary>
    /// Returns the pool to the caster cached before the switch and passes it the cached onFinish.
    /// It depends on the trigger having filled both caches first.
    /// </summary>
    void SetBack()
    {
        casterSpriteCache.m_poolScript.SetToCaster(casterSpriteCache.m_caster, false, false, onFinishCache);
    }

    /// <summary>
    /// Activates the parent place with a null argument, so m_parent must be set before this is
    /// called.
    /// </summary>
    public void SetAsEffectTarget()
    {
        m_parent.ActivePlace(null);
    }

    /// <summary>
    /// Only raises the flag. The label work waits for the next Update.
    /// </summary>
    void OnStatusChanged(Card card)
    {
        m_statusChanged = true;
    }

    /// <summary>
    /// Maps the element flags to sprite-name stems. Single elements and the five listed pairs have
    /// names, and CE_All maps to "AllElement". Any other combination returns String.Empty. SetInfo
    /// appends "Gem" to the result for the gem sprite.
    /// </summary>
    string SelectElement(CardElement ce)
    {
        switch (ce)
        {
            case CardElement.CE_None:
                return "None";
            case CardElement.CE_Nature:
                return "Nature";
            case CardElement.CE_Fire:
                return "Fire";
            case CardElement.CE_Earth:
                return "Earth";
            case CardElement.CE_Water:
                return "Water";
            case CardElement.CE_Dark:
                return "Dark";
            case CardElement.CE_Nature | CardElement.CE_Fire:
                return "NatureFire";
            case CardElement.CE_Fire | CardElement.CE_Earth:
                return "FireEarth";
            case CardElement.CE_Earth | CardElement.CE_Water:
                return "EarthWater";
            case CardElement.CE_Water | CardElement.CE_Dark:
                return "WaterDark";
            case CardElement.CE_Nature | CardElement.CE_Dark:
                return "DarkNature";
            case CardElement.CE_All:
                return "AllElement";
            default:
                return String.Empty;
        }
    }

    /// <summary>
    /// Maps the card type to the name of its type-layer sprite. Unlisted types return String.Empty.
    /// </summary>
    string SelectType(CardType ct)
    {
        switch (ct)
        {
            case CardType.CT_Creature:
                return "Creature";
            case CardType.CT_Sorcery:
                return "Sorcery";
            case CardType.CT_Enchantment:
                return "Enchantment";
            case CardType.CT_Trap:
                return "Trap";
            case CardType.CT_Ritual:
                return "Ritual";
            default:
                return String.Empty;
        }
    }

    /// <summary>
    /// Maps the rarity to its sprite name. It returns names SetInfo uses alongside ResizeByRarity,
    /// which covers the same four rarities.
    /// </summary>
    string SelectRarity(CardRarity cr)
    {
        switch (cr)
        {
            case CardRarity.CR_Common:
                return "Common";
            case CardRarity.CR_Rare:
                return "Rare";
            case CardRarity.CR_Miracle:
                return "Miracle";
            case CardRarity.CR_Legendary:
                return "Legendary";
            default:
                return String.Empty;
        }
    }

    /// <summary>
    /// Rare and Miracle share a size. trans is touched only for an unknown rarity, which is moved
    /// down and given zero width and height.
    /// </summary>
    void ResizeByRarity(Transform trans, CardRarity cr, out int width, out int height)
    {
        switch (cr)
        {
            case CardRarity.CR_Common:
                width = 52;
                height = 45;
                break;
            case CardRarity.CR_Rare:
                width = 95;
                height = 52;
                break;
            case CardRarity.CR_Miracle:
                width = 95;
                height = 52;
                break;
            case CardRarity.CR_Legendary:
                width = 182;
                height = 65;
                break;
            default:
                trans.localPosition = new Vector3(0.0f, -297.0f, -6.0f);

                width = 0;
                height = 0;
                break;
        }
    }
}
