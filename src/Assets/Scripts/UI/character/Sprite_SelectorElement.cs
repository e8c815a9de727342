/*
 * Runs one character entry in the selector list. Toggling it shows per-slot icons for that
 * character's unlocked slots, the next slot that can be unlocked or is locked, and hides the rest.
 * Clicking a slot opens the selector's detail dialog. The chosen slot is remembered until the
 * dialog answers, and Confirm then unlocks the slot if needed and makes it the current character
 * through the server. Its state fields are filled by SetInfo, which the selector calls right after
 * creating the element.
 */
using UnityEngine;

[RequireComponent(typeof(UIToggle))]
public class Sprite_SelectorElement : MonoBehaviour
{

    void Awake()
    {
        var toggle = GetComponent<UIToggle>();
        EventDelegate.Add(toggle.onChange, Toggle);
    }

    void OnDisable()
    {
        // On disable the toggle falls back to marking only the current character's entry.
        GetComponent<UIToggle>().value = m_field.m_id == m_playerData.CurrentCharacter.ID;
    }

    void Toggle()
    {
        // The toggle passed to the change callback is read through UIToggle.current.
        bool val = UIToggle.current.value;
        m_selected = val;
        RefreshInfo();
    }

    public void RefreshInfo()
    {
        _SetInfo(m_selector, m_field, m_playerData, m_selected);
    }

    public CharacterField GetField()
    {
        return m_field;
    }

    public void SetInfo(Sprite_Selector selector, CharacterField field, PlayerData playerData, bool selected)
    {
        this.transform.Find("Image").GetComponent<CharacterAtlasSelector>().SelectByField(field);
        this.transform.Find("Name").GetComponent<UILabel>().text = field.m_name;
        this.transform.Find("Race").GetComponent<UILabel>().text = DB_Character.ConvertRaceIDToString(field.m_raceID);
        if (selected)
        {
            // Only a true value is pushed to the toggle; an unselected entry leaves it as it is.
            GetComponent<UIToggle>().value = true;
        }
        _SetInfo(selector, field, playerData, selected);
    }

    void _SetInfo(Sprite_Selector selector, CharacterField field, PlayerData playerData, bool selected)
    {
        // The character currently in use, compared by reference below to mark its slot.
        var charData = playerData.CurrentCharacter;
        var idData = playerData.GetCharacterIDData(field.m_id);
        var selectObject = this.transform.Find("Select").gameObject;
        var levelObject = this.transform.Find("Level").gameObject;
        bool isCurrent = field.m_id == playerData.CurrentCharacter.ID;

        // Set char id's level
        if (idData != null)
        {
            levelObject.GetComponent<UILabel>().text = "Lv " + idData.Level;
            levelObject.SetActive(true);
        }
        else
        {
            levelObject.SetActive(false);
        }

        if (selected)
        {
            selectObject.SetActive(true);
            int playerLevel = playerData.Level;
            short baseLevel = field.m_unlockedLevel;
            // Counts slots in order: it stays 1 while slots are unlocked and drops by one for each
            // missing slot. E.g. with slots 1 and 2 unlocked, slots 1 and 2 show, slot 3 is the
            // unlock candidate (0), and slots 4 and 5 (-1, -2) are hidden.
            int counter = 1;
            for (short i = 1; i < 6; i++)
            {
                // Get inside data
                var innerData = playerData.GetUnlockedCharacterData(field.m_id, i);
                // A slot cannot unlock before the character's own unlock level, whichever of the
                // two is higher.
                short unlockLevel = (short)Mathf.Max(DB_Curve.GetUnlockLevel(i), baseLevel);
                if (innerData != null)
                {
                    // Ends as the highest slot number that has data; HandleClickOfSlot and Confirm
                    // compare against it.
                    m_unlockedSlot = i;
                }
                else
                {
                    counter--;
                }

                // Decide
                var sprite = selectObject.transform.Find("C" + i).GetComponent<UISprite>();
                var label = sprite.transform.Find("Label").GetComponent<UILabel>();

                if (counter >= 1)
                {
                    sprite.gameObject.SetActive(true);
                    // The in-use slot shows as on; otherwise the slot is flagged if its data is
                    // the one set as reinforcement.
                    sprite.spriteName = innerData == charData ? "CharOn" : (innerData.TID == playerData.SocialData.m_reinforceTID ? "ReinforceFlag" : "CharOff");

                    label.gameObject.SetActive(false);
                    sprite.GetComponent<BoxCollider2D>().enabled = true;
                }
                else if (counter == 0)
                {
                    // Only the first missing slot can be unlocked, and only once the player's
                    // level reaches its unlock level; otherwise it shows a lock with that level
                    // and ignores clicks.
                    if (playerLevel >= unlockLevel)
                    {
                        sprite.gameObject.SetActive(true);
                        sprite.spriteName = "Add";
                        label.gameObject.SetActive(false);
                        sprite.GetComponent<BoxCollider2D>().enabled = true;
                    }
                    else
                    { 
                        sprite.gameObject.SetActive(true);
                        sprite.spriteName = "Lock";
                        label.gameObject.SetActive(true);
                        label.text = unlockLevel.ToString();
                        sprite.GetComponent<BoxCollider2D>().enabled = false;
                    }
                }
                else
                {
                    sprite.gameObject.SetActive(false);
                    label.gameObject.SetActive(false);
                }
            }
            this.transform.Find("Image").GetComponent<UISprite>().color = Color.white;
        }
        else
        {
            selectObject.SetActive(false);
            // Unselected entries are greyed out, except the one holding the current character.
            this.transform.Find("Image").GetComponent<UISprite>().color = isCurrent ? Color.white : Color.gray;
        }

        m_selected = selected;
        m_selector = selector;
        m_field = field;
        m_playerData = playerData;
    }

    public void OnClick01()
    {
        HandleClickOfSlot(1);
    }

    public void OnClick02()
    {
        HandleClickOfSlot(2);
    }

    public void OnClick03()
    {
        HandleClickOfSlot(3);
    }

    public void OnClick04()
    {
        HandleClickOfSlot(4);
    }

    public void OnClick05()
    {
        HandleClickOfSlot(5);
    }

    void HandleClickOfSlot(short i)
    {
        // Clicking an unlocked slot shows it, and clicking the slot right after the last unlocked
        // one starts an unlock. Both open the detail dialog.
        if (m_unlockedSlot >= i)
        {
            m_selector.ShowCharacter(this, m_field.m_id, i);
        }
        else if (m_unlockedSlot == i - 1)
        {
            m_selector.UnlockCharacter(this, m_field.m_id, i);
        }
        else
        {
            Debug.LogError("WTF... Please check the selector");
        }
        // Marks that the dialog's answer belongs to this element and slot.
        m_waitForResult = true;
        m_selectedSlot = i;
    }

    public void Confirm()
    {
        // Check if this charData is unlocked
        if (m_waitForResult)
        {
            m_waitForResult = false;
            // Unlocking is needed only when the chosen slot is past the highest unlocked one.
            if (m_unlockedSlot < m_selectedSlot)
            {
                var server = ServerFactory.GetServer();
                Currency cost = m_field.GetUnlockCost(m_selectedSlot);
                if (m_playerData.CurrencyOwned.GreaterOrEqualThan(cost))
                {
                    // Slot 1 buys the character ID itself; later slots buy an extra slot of an ID
                    // already held.
                    if (m_selectedSlot == 1)
                    {
                        if (server.UnlockCharacterID(MainGameRoot.s_playerGuid, m_field.m_id, cost))
                        {
                            m_playerData.UnlockCharacterIDBySpend(m_field.m_id, cost);
                        }
                    }
                    else
                    {
                        if (server.UnlockCharacterSlot(MainGameRoot.s_playerGuid, m_field.m_id, m_selectedSlot, cost))
                        {
                            m_playerData.UnlockCharacterSlotBySpend(m_field.m_id, m_selectedSlot, cost);
                        }
                    }
                    m_unlockedSlot = m_selectedSlot;
                }
            }
            // After any unlock the chosen ID and slot become the current character, locally only
            // if the server accepts.
            var server2 = ServerFactory.GetServer();
            if (server2.SetCurrentCharacterByIDSlot(MainGameRoot.s_playerGuid, m_field.m_id, m_selectedSlot))
            {
                m_playerData.SetCurrentCharacterByIDSlot(m_field.m_id, m_selectedSlot);
            }
        }
    }

    public void Cancel()
    {
        if (m_waitForResult)
        {
            m_waitForResult = false;
        }
    }

    private Sprite_Selector m_selector;
    private CharacterField m_field;
    private PlayerData m_playerData;
    /// <summary>
    /// Highest unlocked slot number, 0 until _SetInfo has run with the entry selected.
    /// </summary>
    private int m_unlockedSlot;
    private bool m_selected;
    private bool m_waitForResult = false;
    private short m_selectedSlot;

}
