/*
 * Builds the character-selection list and routes choices to a detail dialog. On enable it creates
 * one element per character that is not hidden or that the player already has, and on disable it
 * destroys them all. ShowSelector and HideSelector play this object's tween forward or in reverse
 * and attach a one-shot finish callback. Elements report slot clicks, which open the detail dialog
 * through ShowConfirmPanel. The player's decision comes back to OnDecide, which confirms or
 * cancels on the clicked element and then runs the finish callback stored by ShowSelector.
 */
using System.Collections.Generic;
using UnityEngine;

public class Sprite_Selector : MonoBehaviour
{
    public delegate void VoidDelegate();
    private List<Sprite_SelectorElement> m_elements;
    private Sprite_SelectorElement m_currentElement;
    /// <summary>
    /// Set by ShowSelector and cleared after it is invoked, so one show leads to one finish call.
    /// </summary>
    private VoidDelegate m_onFinish;

    void Awake()
    {
        m_elements = new List<Sprite_SelectorElement>();
        this.transform.Find("Panel/Cancel").GetComponent<UIEventListener>().onClick += OnLeave;
    }

    void OnEnable()
    {
        var playerData = MainGameRoot.s_playerData;
        short currentChar = playerData.CurrentCharacter.ID;
        var prefab = Resources.Load<GameObject>("Prefabs/Main/Character/Character");
        var grid = this.transform.Find("Scroll/Grid").GetComponent<UIGrid>();
        foreach (var characterMapElement in DB_Character.CharacterMap)
        {
            var charField = characterMapElement.Value;
            // Hidden characters are listed only once the player holds their ID.
            if (!charField.m_hidden || playerData.CharacterIDData.ContainsKey(charField.m_id))
            {
                var spriteObject = UITools.AddGameObject(prefab, grid.transform);
                var sprite = spriteObject.GetComponent<Sprite_SelectorElement>();
                sprite.SetInfo(this, charField, playerData, currentChar == charField.m_id);
                m_elements.Add(sprite);
            }
        }
        grid.Reposition();
        SoundPlayer.Play("02_Dungeon/TweenUI");
    }

    void OnDisable()
    {
        foreach (var element in m_elements)
        {
            Destroy(element.gameObject);
        }
        m_elements.Clear();
    }

    public void ShowSelector(EventDelegate eventDelegate, VoidDelegate onFinish)
    {
        var tween = GetComponent<UITweener>();
        tween.PlayForward();
        if (eventDelegate != null)
        {
            // Added as one-shot, so the callback fires on the next finish of this tween only.
            EventDelegate.Add(tween.onFinished, eventDelegate, true);
        }
        m_onFinish = onFinish;
        foreach (var element in m_elements)
        {
            element.RefreshInfo();
        }
    }

    public void HideSelector(EventDelegate eventDelegate)
    {
        var tween = GetComponent<UITweener>();
        tween.PlayReverse();
        if (eventDelegate != null)
        {
            EventDelegate.Add(tween.onFinished, eventDelegate, true);
        }
    }

    /// <summary>
    /// Unlocking and showing both record the clicked element and open the same dialog; the element
    /// itself later decides what to commit.
    /// </summary>
    public void UnlockCharacter(Sprite_SelectorElement element, short id, short slot)
    {
        m_currentElement = element;
        ShowConfirmPanel(id, slot);
    }

    public void ShowCharacter(Sprite_SelectorElement element, short id, short slot)
    {
        m_currentElement = element;
        ShowConfirmPanel(id, slot);
    }

    void ShowConfirmPanel(short id, short slot)
    {
        var playerData = MainGameRoot.s_playerData;
        var charField = DB_Character.GetCharacterFieldByID(id);
        var charData = playerData.GetUnlockedCharacterData(id, slot);
        var idData = playerData.GetCharacterIDData(id);
        // No stored data means this slot is not unlocked yet, so a preview character is built for
        // the dialog.
        bool isNew = charData == null;
        if (isNew)
        {
            charData = new CharacterData(id, slot);
            // A character ID the player already has starts its new slot with an empty deck; a
            // brand-new ID uses the initial deck from the character table.
            charData.Deck = idData != null ? new DeckData() : DB_Character.CharacterMap[id].m_initDeck;
        }
        // A level of 0 is passed when the player does not hold the ID at all.
        CharacterDetail.Show(playerData, charData, idData == null ? (short)0 : idData.Level, isNew, OnDecide);
    }

    public void RefreshDetail(CharacterAttribute attr)
    {
        string detail = string.Empty;
        // One value per line in a fixed order, with a blank line between the first three values
        // and the five capacities.
        detail += attr.GetCarryLimit().ToString() + "\n"
            + attr.GetLife() + "\n"
            + attr.GetActionPerTurn() + "\n\n"
            + attr.GetNatureCapacity() + "\n"
            + attr.GetFireCapacity() + "\n"
            + attr.GetEarthCapacity() + "\n"
            + attr.GetWaterCapacity() + "\n"
            + attr.GetDarkCapacity();
        this.transform.Find("ConfirmPanel/Widget/Contain/RightLabel").GetComponent<UILabel>().text = detail;
    }

    void OnDecide(bool val)
    {
        if (val)
        {
            m_currentElement.Confirm();
            foreach (var element in m_elements)
            {
                element.RefreshInfo();
            }
            // The finish callback is cleared after use, so it must be set again by ShowSelector
            // before the next decision or leave.
            m_onFinish();
            m_onFinish = null;
        }
        else
        {
            // A refusal only clears the element's pending state; the selector stays open.
            m_currentElement.Cancel();
        }
    }

    void OnLeave(GameObject gameObj)
    {
        m_onFinish();
        m_onFinish = null;
    }

}
