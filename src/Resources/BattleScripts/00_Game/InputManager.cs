/*
 * Manages battle input and card inspection. It gates UI input by rewriting the UI camera's event
 * mask from a nested lock counter, and gates card clicks with a second counter. Clicking a face-up
 * card tweens it to the manager's position, raises its widget depths above a dimming mask and
 * shows its story and explanation in a frame. A later click, a click on the blocker or a play
 * returns cards to their zones. Widget depths are only lowered once the mask's reverse tween
 * finishes. A card sent to play stays pending, blocking further clicks, until the battle's
 * end-process event names its card.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(BoxCollider), typeof(UIEventListener))]
public class InputManager : SilentBehaviour
{
    private enum BlockState
    {
        Normal,
        Blocking,
        Disable,
    }

    /// <summary>
    /// Duration in seconds of the scale and position tweens that bring a clicked card forward.
    /// </summary>
    private static float s_transitionTime = 0.175f;
    public static float TransitionTime { get { return s_transitionTime; } }

    private BoxCollider m_blocker;
    private TweenAlpha m_maskTweener;
    /// <summary>
    /// Nesting count of Lock calls; input is only restored when every Lock has been matched by an
    /// Unlock.
    /// </summary>
    private int m_lockStack;
    private UICamera m_uiCamera;
    private int m_defaultLayer;
    private int m_controlLayer;
    /// <summary>
    /// Added to every widget depth of an exposed card so it draws above the mask; for example,
    /// depth 5 becomes 205 and goes back to 5 after hiding.
    /// </summary>
    public int m_activatedDepthDiff = 200;

    private List<Sprite_Card> m_exposedObjects;
    private List<Sprite_Card> m_unexposedObjects;

    /// <summary>
    /// Separate nesting count for Lock(true) and Unlock(true); while positive, ClickCard ignores
    /// clicks.
    /// </summary>
    private int m_clickLock;
    private bool m_enableClick = true;
    /// <summary>
    /// Card whose play is pending; while set, ClickCard ignores clicks and UnexposeObjectAndPlay
    /// does nothing.
    /// </summary>
    private Sprite_Card m_cardToPlay;

    private UITweener m_frameTweener;
    private UILabel m_story;
    private UILabel m_explanation;

    void Awake()
    {
        m_blocker = GetComponent<BoxCollider>();
        // The full-screen blocker collider is only enabled while a card is exposed, so clicks
        // outside it reach BlockerClicked.
        m_blocker.enabled = false;

        m_maskTweener = transform.Find("Mask").GetComponent<TweenAlpha>();
        m_maskTweener.gameObject.SetActive(false);

        m_lockStack = 0;

        m_uiCamera = GameObject.Find("/UI Root/Camera").GetComponent<UICamera>();
        int layerIndex = LayerMask.NameToLayer("NGUI");
        m_defaultLayer = 1 << layerIndex;

        layerIndex = LayerMask.NameToLayer("ControlUI");
        m_controlLayer = 1 << layerIndex;

        // Both layers start enabled; Lock, DeepLock and their unlocks remove and restore each
        // layer bit.
        m_uiCamera.eventReceiverMask.value = m_defaultLayer | m_controlLayer;

        m_exposedObjects = new List<Sprite_Card>();
        m_unexposedObjects = new List<Sprite_Card>();

        m_frameTweener = transform.Find("Frame").GetComponent<UITweener>();

        m_story = transform.Find("Frame/Story").GetComponent<UILabel>();
        m_explanation = transform.Find("Frame/Explanation").GetComponent<UILabel>();

        GetComponent<UIEventListener>().onClick += BlockerClicked;

        SilentEventHandler handler = OnEndProcess;
        // Clears the pending card once its end-process event arrives.
        BattleRoot.s_battleHandler.RegisterSilentEvent(BattleEventType.BE_EndProcess, this, handler);
    }

    public void RegisterEvent(Sprite_Card cardScript)
    {
        cardScript.GetComponent<UIEventListener>().onClick += CardClicked;
    }

    public void UnregisterEvent(Sprite_Card cardScript)
    {
        cardScript.GetComponent<UIEventListener>().onClick -= CardClicked;
    }

    public void LockAfter(float second)
    {
        StartCoroutine("WaitAndLock", second);
    }

    /// <summary>
    /// Locks at once and schedules the matching Unlock, so the counter stays balanced.
    /// </summary>
    public void LockFor(float second)
    {
        Lock();
        StartCoroutine("WaitAndUnlock", second);
    }

    public void UnlockAfter(float second)
    {
        StartCoroutine("WaitAndUnlock", second);
    }

    public void Lock(bool lockClick = false)
    {
        m_lockStack++;

        if (m_lockStack > 0)
        {
            // Keeps only the ControlUI bit, so ordinary NGUI widgets stop receiving events while
            // control widgets still work. For example, Lock, Lock, Unlock leaves the counter at 1
            // and the mask still reduced.
            m_uiCamera.eventReceiverMask.value &= m_controlLayer;
        }
        if (lockClick)
        {
            if (++m_clickLock > 0)
                m_enableClick = false;
        }

        BattleRoot.BattleLog("++[Lock] :" + m_lockStack);
    }

    public void DeepLock()
    {
        Lock();

        // After Lock left only the control bit, masking with the default bit also clears the
        // control bit when the two layers differ, so no UI layer receives events.
        m_uiCamera.eventReceiverMask.value &= m_defaultLayer;
        BattleRoot.BattleLog("++[DeepUnlock] :");
    }


    public void Unlock(bool lockClick = false)
    {
        m_lockStack--;

        if (m_lockStack < 1)
        {
            // The default layer is restored only when the counter drops below 1; the control layer
            // is not touched here.
            m_uiCamera.eventReceiverMask.value |= m_defaultLayer;
        }
        if (lockClick)
        {
            if (--m_clickLock < 1)
                m_enableClick = true;
        }
        BattleRoot.BattleLog("--[Unlock] :" + m_lockStack);
    }

    public void DeepUnlock()
    {
        Unlock();

        // Re-adds the control layer unconditionally, undoing the extra bit DeepLock cleared.
        m_uiCamera.eventReceiverMask.value |= m_controlLayer;

        BattleRoot.BattleLog("--[DeepUnlock] :");
    }

    public void ExposeObject(Sprite_Card cardScript, bool showMask = true)
    {
        var widgets = cardScript.GetComponentsInChildren<UIWidget>();
        foreach (var widget in widgets)
        {
            widget.depth += m_activatedDepthDiff;
        }

        m_exposedObjects.Add(cardScript);
        cardScript.m_dragEnabled = false;

        // When the card is not hidden, the texts come from the first exposed card, which can
        // differ from cardScript if several cards are exposed.
        if (m_exposedObjects.Count > 0)
        {
            if (cardScript.Hidden)
            {
                // A hidden card's own property is not read; fixed text is shown instead.
                m_story.text = "陷阱早期廣泛應用於水之國，用於大海的捕獵，後來慢慢被應用在戰爭的用途。其他國家隨後也慢慢研究出一些適合他們使用的各式陷阱。";
                m_explanation.text = "這是一張陷阱([trap])卡，你無法得知這張卡的詳細內容，但是你可以根據屬性猜測這是什麼陷阱。";
            }
            else
            {
                var pfield = m_exposedObjects[0].m_card.GetProperty();

                m_story.text = pfield.m_story;
                m_explanation.text = pfield.GetFullExplanation();
            }
        }

        m_blocker.enabled = true;

        if (showMask)
        {
            ShowMask();
        }

        SoundPlayer.Play("01_Main/ZoomIn");
    }

    void OnFinishOperation(GameObject gameObj)
    {
        // Called by the zone once PutBack finishes moving the card; m_cardToPlay must still be set
        // at that point.
        m_cardToPlay.Play();
        BattleRoot.BattleLog("Play");
    }

    private void OnEndProcess(BattleObject invoker, BattleEventDesc eventDesc, Response response, object data)
    {
        if (m_cardToPlay != null && invoker == m_cardToPlay.m_card)
        {
            m_cardToPlay = null;
            BattleRoot.BattleLog("Release");
        }
    }

    public void UnexposeObject(Sprite_Card cardScript)
    {
        // Cards are only moved to the unexposed list if they were exposed; their depths stay
        // raised until the mask's reverse tween finishes.
        if (m_exposedObjects.Remove(cardScript))
        {
            m_unexposedObjects.Add(cardScript);
            cardScript.m_dragEnabled = true;

            var card = cardScript.m_card;
            var zone = BattleRoot.GetScript(card.GetPlace());
            zone.PutBack(cardScript.gameObject);
        }

        // The mask and blocker stay up while any other card is still exposed.
        if (m_exposedObjects.Count == 0)
        {
            m_blocker.enabled = false;

            HideMask();
        }      
    }

    public void UnexposeObjectAndPlay(Sprite_Card cardScript)
    {
        if (m_cardToPlay == null)
        {
            m_cardToPlay = cardScript;

            // PutBack and the ground refresh run even when the card was not in the exposed list.
            if (m_exposedObjects.Remove(cardScript))
            {
                m_unexposedObjects.Add(cardScript);
                cardScript.m_dragEnabled = true;
            }

            var card = cardScript.m_card;
            var zone = BattleRoot.GetScript(card.GetPlace());
            // Returns the card with a 1.2 second operation and a z offset of -20, then
            // OnFinishOperation plays it.
            zone.PutBack(cardScript.gameObject, OnFinishOperation, 1.2f, new Vector3(0, 0, -20));
            BattleRoot.s_battleRoot.RefreshGround();

            if (m_exposedObjects.Count == 0)
            {
                m_blocker.enabled = false;

                HideMask();
            }
        }
    }

    public void UnexposeAllObjects()
    {
        // Depths are not lowered here; OnFinishTweenMask does that for every card collected in
        // m_unexposedObjects.
        foreach (var cardScript in m_exposedObjects)
        {
            m_unexposedObjects.Add(cardScript);
            cardScript.m_dragEnabled = true;

            var card = cardScript.m_card;
            var zone = BattleRoot.GetScript(card.GetPlace());
            zone.PutBack(cardScript.gameObject);
        }
        m_exposedObjects.Clear();

        m_blocker.enabled = false;

        HideMask();
    }

    public void ShowMask()
    {
        m_maskTweener.gameObject.SetActive(true);
        m_maskTweener.PlayForward();

        m_frameTweener.gameObject.SetActive(true);
        m_frameTweener.PlayForward();
    }

    public void HideMask()
    {
        // One-shot callback, so each HideMask call triggers a single finish handler.
        EventDelegate.Add(m_maskTweener.onFinished, OnFinishTweenMask, true);
        m_maskTweener.PlayReverse();

        m_frameTweener.PlayReverse();
    }

    private void OnFinishTweenMask()
    {
        // If the mask was replayed forward before finishing, it and the frame are left active.
        if (m_maskTweener.direction == AnimationOrTween.Direction.Reverse)
        {
            m_maskTweener.gameObject.SetActive(false);

            m_frameTweener.gameObject.SetActive(false);
        }

        foreach (var cardScript in m_unexposedObjects)
        {
            var widgets = cardScript.GetComponentsInChildren<UIWidget>();
            foreach (var widget in widgets)
            {
                // The threshold keeps widgets that were never raised from being lowered.
                if (widget.depth > m_activatedDepthDiff)
                {
                    widget.depth -= m_activatedDepthDiff;
                }
            }
        }
        m_unexposedObjects.Clear();
    }

    public void ClickCard(Sprite_Card cardScript, bool showMask = true)
    {
        if (!m_enableClick || m_cardToPlay != null)
        {
            return;
        }
        

        if (!cardScript.FrontSide)
        {
            return;
        }

        Card card = cardScript.m_card;
        var gameObj = cardScript.gameObject;

        // Clicking an exposed card plays it only if its caster is waiting and it is in the hand;
        // otherwise every exposed card is put back.
        if (IsExposed(cardScript))
        {
            if (card.GetCaster().m_state == Caster.State.Waiting
                && card.GetPlace().m_placeID == BattlePlace.BP_Hand)
            {
                UnexposeObjectAndPlay(cardScript);
            }
            else
            {
                UnexposeAllObjects();
            }
        }
        else
        {
            float scaleFromCenter = 1f;

            var oldParent = gameObj.transform.parent;

            // Vector from the card's parent to this manager, turned into the parent's local axes,
            // so tweening the card's local position to it centres the card on the manager.
            var parentCenter = transform.position - oldParent.position;
            parentCenter = oldParent.worldToLocalMatrix.MultiplyVector(parentCenter);

            TTScale.Begin(gameObj, scaleFromCenter, s_transitionTime);
            TTPosition.Begin(gameObj, parentCenter, s_transitionTime);


            ExposeObject(cardScript, showMask);
        }

    }

    void CardClicked(GameObject gameObj)
    {
        var cardScript = gameObj.GetComponent<Sprite_Card>();

        // Routes through ClickCard with the mask shown, so the click and pending-play checks
        // apply.
        ClickCard(cardScript);
    }

    void BlockerClicked(GameObject gameObj)
    {
        UnexposeAllObjects();
    }

    IEnumerator WaitAndLock(float time)
    {
        yield return new WaitForSeconds(time);
        Lock();
    }

    IEnumerator WaitAndUnlock(float time)
    {
        yield return new WaitForSeconds(time);
        Unlock();
    }

    public bool IsExposed(Sprite_Card cardScript)
    {
        return m_exposedObjects.Contains(cardScript);
    }

    public Sprite_Card GetExposedCard()
    {
        if (m_exposedObjects.Count > 0)
        {
            // Only the first exposed card is returned; null when none is exposed.
            return m_exposedObjects[0];
        }
        return null;
    }
}
