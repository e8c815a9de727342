/*
 * Base component for an on-screen card area bound to a Place model. It keeps child transforms in
 * the model's card order and tweens each child to the slot ComputePosition gives for its sibling
 * index, at the scale from GetChildScale. Subclasses override those two methods plus the add,
 * remove, press and drag hooks. IsEnable combines the place's own flag with its owning caster's
 * flags, and RefreshState shows or hides the children when that result changes.
 */
using UnityEngine;
using System.Collections.Generic;

public class Sprite_Place : MonoBehaviour
{
    public Place m_place { get; private set; }
    public Sprite_Caster m_casterScript { get; private set; }

    public int m_containWidth;
    public int m_containHeight;
    public bool m_isHand;

    public bool m_isAlly;

    public bool m_enable;
    /// <summary>
    /// Cached IsEnable result last applied to the children; RefreshState compares against it so
    /// children are toggled only on a change.
    /// </summary>
    public bool m_globalEnable;

    public bool m_frontSide = true;

    protected int m_placeHolder;

    /// <summary>
    /// Needed before the reorder and enable methods, which read m_place and m_casterScript.
    /// </summary>
    public void Setup(Place place, Sprite_Caster parent, bool enable)
    {
        m_place = place;
        m_casterScript = parent;
        m_enable = enable;
        m_globalEnable = this.IsEnable();

        RefreshState();
    }

    public void AddPlaceHolder()
    {
        ++m_placeHolder;
    }

    public virtual void SetEnable(bool enable)
    {
        if (m_enable != enable)
        {
            m_enable = enable;
            RefreshState();

            // The drop sound plays only on a change to enabled, not on repeats or on disabling.
            if (enable)
            {
                SoundPlayer.Play("03_Character/Drop");
            }
        }
    }

    public bool IsEnable()
    {
        // Without a caster, only m_enable counts. With one, the caster must also be enabled, and
        // its hand flag or its other-place flag must be set, matching m_isHand.
        return m_casterScript == null
            ? m_enable
            : m_enable && m_casterScript.m_enable && ((!m_isHand && m_casterScript.m_gpnEnable) || (m_isHand && m_casterScript.m_handEnable));
    }

    public bool IsFrontSide()
    {
        return m_frontSide;
    }

    public virtual void ReorderPosition(GameObjectDelegate onFinish)
    {
        // Children are detached and reparented in m_place.m_cards order so that sibling indices,
        // and thus slots, follow the model. Passing true to SetParent keeps each card's world
        // position, so tweens start from where the card was.
        transform.DetachChildren();

        foreach (var card in m_place.m_cards)
        {
            BattleRoot.GetScript(card).transform.SetParent(transform, true);
        }

        RefreshPosition(onFinish);
    }

    public virtual void InsertAndReorderPosition(Sprite_Card cardScript, int param, GameObjectDelegate onFinish)
    {
        transform.DetachChildren();

        // Works on a copy of the card list, so the card is placed at index param on screen without
        // changing m_place.m_cards.
        var list = new LinkedList<Card>(m_place.m_cards);
        list.InsertAt(cardScript.m_card, param);
        foreach (var card in list)
        {
            BattleRoot.GetScript(card).transform.SetParent(transform, true);
        }
        cardScript.TweenSide(IsFrontSide());

        RefreshPosition(onFinish);
    }

    public void UpdateChildIndex()
    {
        int index = 0;
        foreach (var card in m_place.m_cards)
        {
            var cardScript = BattleRoot.GetScript(card);
            // Sibling order and tween target both come from the model order, with one position
            // tween per card and no callback.
            cardScript.SetSiblingIndex(index);
            
            Vector3 pos = ComputePosition(index);
            TTPosition.Begin(cardScript.gameObject, pos, null, false);
            ++index;
        }
    }

    public virtual void ActivePlace(VoidDelegate onFinish)
    {
        if (onFinish != null)
        {
            onFinish();
        }
    }

    public virtual void RefreshState()
    {
        bool showState = IsEnable();
        if (m_globalEnable != showState)
        {
            foreach (Transform child in transform)
            {
                child.gameObject.SetActive(showState);
            }
            m_globalEnable = showState;
        }
    }

    public virtual void OnAddChild(Sprite_Card childScript, GameObjectDelegate onFinish)
    {
        GameObject gameObject = childScript.gameObject;

        childScript.TweenSide(IsFrontSide());

        // The new card is taken to be the last child.
        int index = transform.childCount - 1;
        Vector3 pos = ComputePosition(index);
        ToTarget(childScript.gameObject, pos, GetChildScale(), onFinish);
    }

    public virtual void BeforeRemoveChild(Sprite_Card childScript)
    {
    }

    public virtual void AfterRemoveChild()
    {
        UpdateChildIndex();
    }

    public virtual void PutBack(GameObject go, GameObjectDelegate onFinish = null, float scaleMultiplier = 1f, Vector3 offset = default(Vector3))
    {
        // A card not found among the children gets its callback at once, with no tween.
        int index = FindChildIndex(go.transform);
        if (index > -1)
        {
            ToTarget(go, ComputePosition(index) + offset, GetChildScale() * scaleMultiplier, onFinish);
        }
        else
        {
            if (onFinish != null)
            {
                onFinish(go);
            }
        }
    }

    protected virtual void RefreshPosition(GameObjectDelegate onFinish)
    {
        int size = transform.childCount;
        if (size > 0)
        {
            float size_float = GetChildScale();
            for (int i = 0; i < size; i++)
            {
                var child = transform.GetChild(i).gameObject;
                // Only the first child's tween carries onFinish, so the callback fires once. With
                // no children it is called immediately with null.
                ToTarget(child, ComputePosition(i), size_float, i == 0 ? onFinish : null);
            }
        }
        else
        {
            if (onFinish != null) onFinish(null);
        }
    }

    protected void RefreshPosition(GameObjectDelegate onFinish, float time)
    {
        int size = transform.childCount;
        if (size > 0)
        {
            float size_float = GetChildScale();
            for (int i = 0; i < size; i++)
            {
                var child = transform.GetChild(i).gameObject;
                // Same as the other overload, but an explicit tween time is passed to every tween.
                ToTarget(child, ComputePosition(i), size_float, time, i == 0 ? onFinish : null);
            }
        }
        else
        {
            if (onFinish != null) onFinish(null);
        }
    }

    /// <summary>
    /// The defaults put every child at the origin with scale 0; subclasses supply the real layout.
    /// </summary>
    protected virtual Vector3 ComputePosition(int index)
    {
        return Vector3.zero;
    }

    protected virtual float GetChildScale()
    {
        return 0.0f;
    }

    public virtual void OnChildPress(Sprite_Card cardSprite, bool pressed)
    {
    }
    
    public virtual void OnChildDrag(Sprite_Card cardSprite, Vector2 delta)
    {
    }
    protected void ToTarget(GameObject go, Vector3 pos, float scale, GameObjectDelegate onFinish)
    {
        // When shown, the object is activated before tweening; otherwise it is left as is and
        // TTPosition receives true as its last argument. Only the position tween reports
        // completion.
        if (IsEnable())
        {
            go.SetActive(true);
            TTPosition.Begin(go, pos, onFinish, false);
            TTScale.Begin(go, scale, null, false);
            TTRotation.Begin(go, Quaternion.identity, null, false);
        }
        else
        {
            TTPosition.Begin(go, pos, onFinish, true);
            TTScale.Begin(go, scale, null, false);
            TTRotation.Begin(go, Quaternion.identity, null, false);
        }
    }

    protected void ToTarget(GameObject go, Vector3 pos, float scale, float time, GameObjectDelegate onFinish)
    {
        if (IsEnable())
        {
            go.SetActive(true);
            TTPosition.Begin(go, pos, time, onFinish, false);
            TTScale.Begin(go, scale, time, null, false);
            TTRotation.Begin(go, Quaternion.identity, time, null, false);
        }
        else
        {
            TTPosition.Begin(go, pos, time, onFinish, true);
            TTScale.Begin(go, scale, time, null, false);
            TTRotation.Begin(go, Quaternion.identity, time, null, false);
        }
    }

    protected int FindChildIndex(Transform child)
    {
        // Linear scan over direct children; returns -1 when the transform is not one of them.
        for (int i = 0, size = transform.childCount; i < size; i++)
        {
            if (transform.GetChild(i) == child)
            {
                return i;
            }
        }
        return -1;
    }
}
