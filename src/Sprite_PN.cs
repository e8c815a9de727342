/*
 * Lays out a place's cards as a horizontally scrollable row, with touch dragging, inertia and a
 * rubber-band pull-back at either end. m_groupPositionCoe is the scroll position in card-index
 * units. Drags and the per-frame Update change it; ComputeCurrentArrangement then refreshes the
 * visible index range and the warp exponent m_power, and ComputePosition turns each index into a
 * local position. While a drag is in progress, OnChildDrag moves the cards directly. After
 * release, Update keeps applying the last drag speed and eases any overshoot back, and cards
 * outside the visible range are deactivated.
 */
using UnityEngine;

public class Sprite_PN : Sprite_Place
{
    /// <summary>
    /// Number of card slots spread across m_containWidth, and also the minimum slot count used when
    /// there are fewer children.
    /// </summary>
    public int m_baseRowCount = 8;

    private float m_baseScale = 0.3f;
    /// <summary>
    /// Width of the visible window in index units: cards whose index lies between the scroll
    /// position and the scroll position plus this value are spread across the row.
    /// </summary>
    private float m_groupWidth = 7.0f;

    /// <summary>
    /// Exponent applied to each card's normalized position. It is 1 within bounds and is set by
    /// ComputePower when the row is scrolled past an end.
    /// </summary>
    private float m_power = 1.0f;

    private const float m_fraction = 100.0f;

    private float m_groupPositionCoe;
    private float m_screenUnitMul;
    private int m_maxChildCount;
    private int m_visibleIndexBegin;
    private int m_visibleIndexEnd;

    private float m_prevDragPoint;
    private bool m_overScreen = false;
    private bool m_dragging = false;

    /// <summary>
    /// Scroll velocity in index units per second, set by OnChildDrag and decayed by Update.
    /// </summary>
    private float m_currentSpeed;

    class DelegateObject
    {
        public Sprite_Card m_child;
        public GameObjectDelegate m_onFinish;
    }

    void Awake()
    {
        // Converts touch pixels to index units. With m_baseRowCount 8 and m_containWidth 800 this
        // is 0.01, so a 100-pixel drag scrolls one card; the float cast avoids integer division.
        m_screenUnitMul = (float)m_baseRowCount / m_containWidth;
    }

    void Update()
    {
        if (!m_dragging)
        {
            bool flag = false;

            // Inertia: the speed shrinks by 15% each frame regardless of frame time, and it stops
            // moving the row once it is within ±0.01.
            if (m_currentSpeed > 0.01f || m_currentSpeed < -0.01f)
            {
                m_groupPositionCoe += m_currentSpeed * Time.deltaTime;
                m_currentSpeed *= 0.85f;
    
                ComputeVisibleRange();

                flag = true;
            }
            
            // Rubber band: the overshoot is cut by 20% per frame. With 8 slots and a window of 7,
            // position 1 gives an overshoot of 1+7-7 = 1, and the new position is 7+0.8-7 = 0.8.
            // m_overScreen clears only once both ends are within 0.01.
            if (m_overScreen)
            {
                if (m_groupPositionCoe < -0.01f)
                {
                    m_groupPositionCoe *= 0.8f;

                    flag = true;
                }
                else
                {
                    float righttestPosition = m_groupPositionCoe + m_groupWidth - (m_maxChildCount - 1);
                    if (righttestPosition > 0.01f)
                    {
                        m_groupPositionCoe = m_maxChildCount - 1 + righttestPosition * 0.8f - m_groupWidth;

                        flag = true;
                    }
                    else
                    {
                        m_overScreen = false;
                    }
                }
            }

            // Positions are rewritten only on frames where something moved.
            if (flag)
            {
                ComputePower();
                RearrangeAllChildrenPosition();
            }
        }
    }
    
    public override void SetEnable(bool enable)
    {
        // Runs before base.SetEnable changes m_enable, so IsEnable is still false here and
        // ToTarget takes its disabled branch.
        if (!m_enable && enable)
        {
            RefreshPosition(null);
        }
        base.SetEnable(enable);
    }
    
    public override void RefreshState()
    {
        bool showState = IsEnable();
        if (m_globalEnable != showState)
        {
            // Only children in the visible index range are toggled; the others stay inactive as
            // RearrangeAllChildrenPosition left them.
            int after = Utils.Max(m_visibleIndexBegin, 0);
            int before = Utils.Min(transform.childCount, m_visibleIndexEnd + 1);

            for (int i = after; i < before; i++)
            {
                Transform child = transform.GetChild(i);
                child.gameObject.SetActive(showState);
            }

            m_globalEnable = showState;
        }
    }

    public override void OnAddChild(Sprite_Card childScript, GameObjectDelegate onFinish)
    {
        // Recomputed first because the child count, and with it the slot count and visible range,
        // may have changed.
        ComputeCurrentArrangement();

        childScript.TweenSide(IsFrontSide());

        if (IsEnable())
        {
            RefreshPosition(onFinish);
        }
        else
        {
            // Bundles the card and its callback into the single object argument that Disappear
            // hands back to AfterDisappear.
            DelegateObject delegateObject = new DelegateObject() { m_child = childScript, m_onFinish = onFinish };
            childScript.Disappear(AfterDisappear, delegateObject);
        }
    }

    private void AfterDisappear(object obj)
    {
        DelegateObject delegateObject = (DelegateObject)obj;

        GameObject childObj = delegateObject.m_child.gameObject;
        // Index transform.childCount is one past the last child, so the hidden card waits just
        // beyond the current row, at the place's scale and with no rotation, before it is
        // deactivated.
        childObj.transform.localPosition = ComputePosition(transform.childCount);
        childObj.transform.localScale = GetChildScale().ToVector3();
        childObj.transform.localRotation = Quaternion.identity;
        childObj.SetActive(false);

        if (delegateObject.m_onFinish != null)
        {
            delegateObject.m_onFinish(childObj);
        }
    }

    public override void AfterRemoveChild()
    {
        ComputeCurrentArrangement();
        RefreshPosition(null);
    }

    protected override  Vector3 ComputePosition(int index)
    {
        float width = m_containWidth;
        float height = m_containHeight;

        // Maps the index into 0..1 across the window, then warps it by m_power. Width 800 and 8
        // slots give unit2size 100, so x runs from -350 at distance 0 to 350 at distance 1. With 8
        // children at position 0, index 3 maps to 3/7 ≈ 0.43, giving x ≈ -50.
        float groupPositionCoe = Utils.Clamp(m_groupPositionCoe, 0.0f, m_maxChildCount - 1 - m_groupWidth);

        float distance = Utils.Saturate((index - groupPositionCoe) / m_groupWidth);
        distance = Utils.Pow(distance, m_power);

        const float delta = 25.0f;

        float unit2size = width / m_baseRowCount;

        // temp ramps up over the first and last tenth of the row and stays at 0.1 in between.
        // Middle cards therefore get z = 7.5 + 3 = 10.5, cards at the exact ends get 0, and the
        // negated value becomes local z.
        float temp = (distance > 0.9f ? 1.0f - distance : (distance > 0.1f ? 0.1f : distance));
        float z = ((-m_fraction) * temp + delta) * 5.0f * temp + (distance < 0.001f || distance > 0.999f ? 0.0f : 3.0f);
        return new Vector3(Utils.Lerp((unit2size - width) * 0.5f, (width - unit2size) * 0.5f, distance), 0.0f, -z);
    }

    protected override float GetChildScale()
    {
        return m_baseScale;
    }

    private void ComputeCurrentArrangement()
    {
        ComputeVisibleRange();
        ComputePower();
    }

    private void ComputeVisibleRange()
    {
        // At least m_baseRowCount slots are used, so a smaller number of cards keeps the same
        // spacing and fills from the left.
        m_maxChildCount = Utils.Max(transform.childCount, m_baseRowCount);
        float groupPositionCoe = Utils.Clamp(m_groupPositionCoe, 0.0f, m_maxChildCount - m_groupWidth - 1.0f);
        // Example: position 2.5 with width 7 gives indices 2 through ceil(9.5) = 10.
        m_visibleIndexBegin = Utils.FloorToInt(groupPositionCoe);
        m_visibleIndexEnd = Utils.CeilToInt(groupPositionCoe + m_groupWidth);
    }

    private void ComputePower()
    {
        // Past the left end the exponent drops below 1: position -1 gives 2/2.5 = 0.8. Past the
        // right end it rises above 1: an overshoot of 2 gives 4/3 ≈ 1.33. Either case flags
        // m_overScreen for Update's pull-back.
        if (m_groupPositionCoe < 0.0f)
        {
            m_power = (1.0f - m_groupPositionCoe) / (1.0f - m_groupPositionCoe * 1.5f);
            m_overScreen = true;
        }
        else if (m_groupPositionCoe + m_groupWidth > m_maxChildCount - 1)
        {
            float max = m_groupPositionCoe + m_groupWidth - (m_maxChildCount - 1);
            m_power = (1.0f + max * 1.5f) / (1.0f + max);
            m_overScreen = true;
        }
        else
        {
            m_power = 1.0f;
        }
    }

    private void RearrangeAllChildrenPosition()
    {
        // Sets positions directly with no tween. A child is activated only when the place is shown
        // and its index is within the visible range.
        for (int i = 0, size = transform.childCount; i < size; i++)
        {
            Transform child = transform.GetChild(i);
            child.transform.localPosition = ComputePosition(i);
            child.gameObject.SetActive(m_globalEnable && !(i < m_visibleIndexBegin || i > m_visibleIndexEnd));
        }
    }

    public override void OnChildPress(Sprite_Card cardSprite, bool pressed)
    {
        if (pressed)
        {
            // A press records the touch x and cancels inertia; after release, Update resumes with
            // the speed from the last drag event.
            m_prevDragPoint = UICamera.currentTouch.pos.x;
            m_currentSpeed = 0.0f;
        }

        m_dragging = pressed;
    }

    public override void OnChildDrag(Sprite_Card cardSprite, Vector2 delta)
    {
        // Moving the finger left gives a positive difference and scrolls toward higher indices.
        // Time.deltaTime is floored at 0.001 so the speed stays finite.
        float diff = m_prevDragPoint - UICamera.currentTouch.pos.x;
        m_currentSpeed = diff * m_screenUnitMul / Utils.Max(Time.deltaTime, 0.001f);
        m_groupPositionCoe += diff * m_screenUnitMul;
        ComputeCurrentArrangement();
        RearrangeAllChildrenPosition();
        m_prevDragPoint = UICamera.currentTouch.pos.x;
    }
}
