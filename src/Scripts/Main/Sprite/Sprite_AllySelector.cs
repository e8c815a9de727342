/*
 * Shows a scrollable grid of character nodes for picking a character, drawn either from the
 * player's own character slots or from a friend list fetched from the server, and reports the pick
 * through a registered callback. SetMode stores the filters and always opens the owned page. The
 * Owned and Friend tabs switch pages, and each rebuild first destroys every node the previous page
 * created. A node click or OnLeave calls the callback and then plays the tweeners in reverse; when
 * they finish, the whole selector is destroyed. If no callback is registered, the selector still
 * closes but nothing is reported.
 */
using UnityEngine;
using System.Collections.Generic;

public class Sprite_AllySelector : MonoBehaviour
{
    // Delegate
    public delegate void CharacterDelegate(CharacterData charData, bool friend, uint playerID);
    /// <summary>
    /// All shows both tabs; OwnedOnly hides the Friend tab, and both OnFriendClicked and
    /// ToFriendPage refuse to switch to the friend page.
    /// </summary>
    public enum Mode
    {
        All,
        OwnedOnly,
    }

    private Mode m_mode = Mode.All;
    /// <summary>
    /// Nodes created for the current page, so the next page switch can remove them through UITools
    /// before building new ones.
    /// </summary>
    private List<GameObject> m_displayedObjects = new List<GameObject>();

    private bool m_includeEmpty;
    /// <summary>
    /// A null set means no filtering; owned characters are filtered by TID, and friend entries are
    /// filtered by player ID in the next set.
    /// </summary>
    private HashSet<uint> m_excludedTID;
    private HashSet<uint> m_excludedFriendID;
    private UIGrid m_grid;
    private UIScrollView m_scroll;
    private CharacterDelegate m_onSelected;
    /// <summary>
    /// Tracks the visible page so that clicking the tab already shown does not rebuild the grid.
    /// </summary>
    private bool m_friendPage;

    // ---------------------------------------------------------------------------------
    // MonoBehaviour interface(private)
    private void Awake()
    {
        // These child paths must exist in the prefab; Find returns null otherwise and GetComponent
        // then throws.
        m_grid = transform.Find("Background/Panel/Grid").GetComponent<UIGrid>();
        m_scroll = transform.Find("Background/Panel").GetComponent<UIScrollView>();
        UIEventListener event_listener2 = transform.Find("Owned").GetComponent<UIEventListener>();
        event_listener2.onClick = OnOwnedClicked;
        UIEventListener event_listener3 = transform.Find("Friend").GetComponent<UIEventListener>();
        event_listener3.onClick = OnFriendClicked;
    }

    /// <summary>
    /// The sets are kept by reference, so a caller that changes them afterwards affects the next
    /// page rebuild.
    /// </summary>
    public void SetMode(Mode mode, bool includeEmpty = false, HashSet<uint> excludedTID = null, HashSet<uint> excluedeFriendID = null)
    {
        m_mode = mode;
        m_includeEmpty = includeEmpty;
        m_excludedTID = excludedTID;
        m_excludedFriendID = excluedeFriendID;

        if(mode == Mode.OwnedOnly)
        {
            transform.Find("Friend").gameObject.SetActive(false);
            Transform tr = transform.Find("Owned");
            // With the Friend tab hidden, the Owned tab moves to x = 0 and keeps its height.
            tr.localPosition = new Vector3(0.0f, tr.localPosition.y, 0.0f);
        }
        else
        {
            transform.Find("Friend").gameObject.SetActive(true);
            transform.Find("Owned").gameObject.SetActive(true);
        }

        // Every SetMode call ends on a freshly built owned page, even if the friend page was
        // showing.
        ToOwnedPage();
    }

    private void ToOwnedPage()
    {
        m_friendPage = false;
        PlayerData player_data = MainGameRoot.s_playerData;
        Dictionary<short, CharacterIDData> data = player_data.CharacterIDData;

        foreach (GameObject go in m_displayedObjects)
        {
            UITools.RemoveGameObject(go);
        }
        m_displayedObjects.Clear();

        GameObject clone = Resources.Load<GameObject>("Prefabs/Main/Level/CharacterNode");
        uint tid = player_data.CurrentCharacterTID;
        foreach (KeyValuePair<short, CharacterIDData> p in data)
        {
            CharacterIDData cid_data = p.Value;
            // Slots are numbered from 1 to the slot count inclusive; a count of 3 visits slots 1,
            // 2 and 3.
            for (short i = 1, iend = (short)(cid_data.GetSlotCount() + 1); i < iend; ++i)
            {
                CharacterData d = cid_data.GetSlotData(i);
                if(m_excludedTID == null || !m_excludedTID.Contains(d.TID))
                {
                    GameObject copy = UITools.AddGameObject(clone, m_grid.transform);
                    Sprite_CharacterNode charNode = copy.GetComponent<Sprite_CharacterNode>();
                    // Own characters pass friend false, player ID 0 and type Others, so the node
                    // leaves the ID blank, hides the bonus and hides the type icon.
                    charNode.SetCharacterInfo(d, cid_data.Level, false, 0, CharacterPackData.CharacterType.Others, player_data.m_pvpData);
                    charNode.GetComponent<UIEventListener>().onClick = OnNodeClicked;
                    m_displayedObjects.Add(copy);
                }
            }
        }
        // The empty entry is appended after all characters, so it sits at the end of the grid.
        if(m_includeEmpty)
        {
            GameObject copy = UITools.AddGameObject(clone, m_grid.transform);
            Sprite_CharacterNode charNode = copy.GetComponent<Sprite_CharacterNode>();
            charNode.SetEmptyInfo();
            charNode.GetComponent<UIEventListener>().onClick = OnNodeClicked;
            m_displayedObjects.Add(copy);
        }

        // The grid is laid out again after its children change, and the scroll view returns to its
        // start position.
        m_grid.Reposition();
        m_scroll.ResetPosition();

        // Tab styling marks the inactive tab grey and the active tab white with an orange tint;
        // ToFriendPage applies the mirror image.
        transform.Find("Friend/Label").GetComponent<UILabel>().color = new Color(0.5f, 0.5f, 0.5f);
        transform.Find("Friend/Sprite").GetComponent<UISprite>().color = new Color(0.1f, 0.1f, 0.1f, 0.3f);
        transform.Find("Owned/Label").GetComponent<UILabel>().color = new Color(1, 1, 1);
        transform.Find("Owned/Sprite").GetComponent<UISprite>().color = new Color(1, 0.31f, 0.1f, 0.3f);
    }

    private void ToFriendPage()
    {
        if(m_mode != Mode.All)
        {
            return;
        }
        m_friendPage = true;
        foreach(GameObject go in m_displayedObjects)
        {
            UITools.RemoveGameObject(go);
        }
        m_displayedObjects.Clear();

        // A synchronous request; a null result means it failed, and m_lastReqestMessage tells why.
        List<CharacterPackData> data = ServerFactory.GetServer().RequestFriendData(MainGameRoot.s_playerGuid);
        if(data == null)
        {
            if(ServerFactory.GetServer().m_lastReqestMessage == ServerReturnType.SRT_Resting)
            {
                string rest_map = ServerFactory.GetServer().RequestServerRestString(Settings.Language.zhTW);
                MessageDialog.Show(rest_map, null);
            }
            else
            {
                MessageDialog.Show("無法取得好友資訊，\n請重新嘗試。", null);
            }
            // After the error dialog the page still rebuilds from an empty list, so the grid shows
            // no friends and the friend list is refreshed from that empty list.
            data = new List<CharacterPackData>();
        }
        MainGameRoot.s_playerData.RefreshFriendListFromPack(data);
        GameObject clone = Resources.Load<GameObject>("Prefabs/Main/Level/CharacterNode");
        foreach (CharacterPackData p in data)
        {
            if(m_excludedFriendID == null || !m_excludedFriendID.Contains(p.m_playerID))
            {
                CharacterData d = p.m_characterData;
                GameObject copy = UITools.AddGameObject(clone, m_grid.transform);
                Sprite_CharacterNode charNode = copy.GetComponent<Sprite_CharacterNode>();
                // Friend nodes pass friend true, which shows the player ID and makes the bonus
                // marker depend on HasBonus.
                charNode.SetCharacterInfo(p, true);
                charNode.SetTimeInfo(p.m_lastTimeRegen);
                charNode.GetComponent<UIEventListener>().onClick = OnNodeClicked;
                m_displayedObjects.Add(copy);
            }
        }
        m_grid.Reposition();
        m_scroll.ResetPosition();

        transform.Find("Owned/Label").GetComponent<UILabel>().color = new Color(0.5f, 0.5f, 0.5f);
        transform.Find("Owned/Sprite").GetComponent<UISprite>().color = new Color(0.1f, 0.1f, 0.1f, 0.3f);
        transform.Find("Friend/Label").GetComponent<UILabel>().color = new Color(1, 1, 1);
        transform.Find("Friend/Sprite").GetComponent<UISprite>().color = new Color(1, 0.31f, 0.1f, 0.3f);
    }

    /// <summary>
    /// Only one callback is held; a second call replaces the first.
    /// </summary>
    public void RegisterResult(CharacterDelegate onSelected)
    {
        m_onSelected = onSelected;
    }

    public void OnLeave()
    {
        if (m_onSelected != null)
        {
            // Leaving reports no character, with friend false and ID 0.
            m_onSelected(null, false, 0);
        }
        UITools.PlayAllTweener(gameObject, false, this, "OnFinishTween", true);
    }

    // UIEvent handler(private)
    private void OnNodeClicked(GameObject go)
    {
        if (m_onSelected != null)
        {
            Sprite_CharacterNode charNode = go.GetComponent<Sprite_CharacterNode>();
            // The pack is null only on the empty entry built by SetEmptyInfo.
            if(charNode.m_packData != null)
            {
                m_onSelected(charNode.m_packData.m_characterData, charNode.m_friend, charNode.m_packData.m_playerID);
            }
            else
            {
                // The empty entry reports null data with friend true, which tells it apart from
                // OnLeave.
                m_onSelected(null, true, 0);
            }
        }
        // The selector closes after any node click; OnFinishTween runs when the reverse tween ends
        // and destroys this object.
        UITools.PlayAllTweener(gameObject, false, this, "OnFinishTween", true);
    }

    private void OnOwnedClicked(GameObject go)
    {
        if (m_friendPage)
        {
            ToOwnedPage();
        }
    }

    private void OnFriendClicked(GameObject go)
    {
        if (!m_friendPage && m_mode == Mode.All)
        {
            ToFriendPage();
        }
    }

    private void OnFinishTween(UITweener tw)
    {
        Destroy(gameObject);
    }
}
