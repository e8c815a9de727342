/*
 * Fills one character cell for the ally selector, either from a CharacterPackData or, through the
 * second overload, from loose values wrapped into one. SetEmptyInfo turns the cell into a
 * clear-selection entry with no pack. m_packData and m_friend are what the selector reads when the
 * cell is clicked. Clicking the portrait opens the detail view for the stored pack.
 */
using UnityEngine;
using System;

public class Sprite_CharacterNode : MonoBehaviour
{
    /// <summary>
    /// Set only through the SetCharacterInfo overloads and SetEmptyInfo.
    /// </summary>
    public bool m_friend { get; private set; }
    public CharacterPackData m_packData { get; private set; }

    public void SetEmptyInfo()
    {
        // A null pack marks the empty entry; the selector reports it as null data, and SetTimeInfo
        // does nothing for it.
        m_packData = null;
        m_friend = false;
        transform.Find("Level").GetComponent<UILabel>().text = string.Empty;
        transform.Find("Name").GetComponent<UILabel>().text = "<清除已選取角色>";
        transform.Find("Bonus").gameObject.SetActive(false);
        transform.Find("Attribute").gameObject.SetActive(false);
        transform.Find("PortraitFrame/Portrait").GetComponent<UISprite>().spriteName = "Unknown";
    }

    public void SetCharacterInfo(CharacterPackData charPackData, bool friend)
    {
        m_packData = charPackData;
        m_friend = friend;
        CharacterData character_data = charPackData.m_characterData;
        // Life and actions per turn come from ConvertTalentToAttribute with a null argument, and
        // the elemental figures come from the deck's elemental capacity.
        CharacterAttribute default_attr = character_data.ConvertTalentToAttribute(null);
        Elemental max_elem = Functions.GetElementalCapacity(character_data.Deck);
        transform.Find("Level").GetComponent<UILabel>().text = charPackData.m_level.ToString();
        transform.Find("Name").GetComponent<UILabel>().text = character_data.Nickname;
        // The player ID and the bonus marker appear only for friend cells; own characters leave
        // the ID blank and hide the bonus.
        transform.Find("ID").GetComponent<UILabel>().text = friend ? charPackData.m_playerID.ToString() : string.Empty;
        transform.Find("Bonus").gameObject.SetActive(friend ? MainGameRoot.s_playerData.HasBonus(charPackData.m_playerID) : false);
        // NOTE: Shows deck count here to test.
        transform.Find("Attribute").GetComponent<UILabel>().text =
            "[strength]" + character_data.Deck.m_count +
            " [life]" + default_attr.GetLife() +
            " [dexterity]" + default_attr.GetActionPerTurn() +
            "\n[nature]" + max_elem.m_nature +
            " [fire]" + max_elem.m_fire +
            " [earth]" + max_elem.m_earth +
            " [water]" + max_elem.m_water +
            " [dark]" + max_elem.m_dark;
        // The portrait sprite is the resource name stored in the character database entry for this
        // character's ID.
        transform.Find("PortraitFrame/Portrait").GetComponent<UISprite>().spriteName =
            DB_Character.GetCharacterFieldByID(character_data.ID).m_resourceName;
        if (charPackData.m_type == CharacterPackData.CharacterType.Others)
        {
            // NOTE: hide the type info to emphsize the tag.
            transform.Find("Type").gameObject.SetActive(false);
        }
        else
        {
            // The sprite name is CT followed by the enum member's name, so a type named Foo uses
            // the sprite CTFoo.
            transform.Find("Type").GetComponent<UISprite>().spriteName =
                "CT" + charPackData.m_type.ToString();
        }
    }

    public void SetCharacterInfo(CharacterData charData, short level, bool friend, uint playerID, CharacterPackData.CharacterType type, PvPData pvpData)
    {
        // Wraps loose values into a new pack so both overloads share one display path and
        // m_packData is always set.
        SetCharacterInfo(new CharacterPackData()
                            {
                                m_characterData = charData,
                                m_level = level,
                                m_playerID = playerID,
                                m_type = type,
                                m_pvpData = pvpData
                            }, friend);
    }

    public void SetTimeInfo(DateTime lastTime)
    {
        // Runs only after SetCharacterInfo has stored a pack; on the empty entry the Time label
        // stays as it was.
        if(m_packData != null)
        {
            Transform tr = transform.Find("Time");
            tr.gameObject.SetActive(true);
            TimeSpan ts = DateTime.UtcNow - lastTime;
            // The time is measured from UtcNow, so lastTime must be in UTC. At one day or more,
            // whole days are floored, so 30 hours shows 1 day; below a day the hour component is
            // shown, so 5h40m shows 5 hours.
            if (ts.TotalDays >= 1.0)
            {
                tr.GetComponent<UILabel>().text = "最後上線 " + Utils.FloorToInt((float)ts.TotalDays) + "日前";
            }
            else
            {
                tr.GetComponent<UILabel>().text = "最後上線 " + ts.Hours + "小時前";
            }
        }
    }

    // ---------------------------------------------------------------------------------
	// EasyTouch event handler(private)
    void Awake()
    {
        transform.Find("PortraitFrame").GetComponent<UIEventListener>().onClick += OnPortraitClicked;
    }

    void OnPortraitClicked(GameObject go)
    {
        CharacterDetail.Show(m_packData);
    }
}
