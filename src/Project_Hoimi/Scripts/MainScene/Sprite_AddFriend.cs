/*
 * Shows the player's own ID and a list of suggested strangers to befriend, and sends friend
 * requests either from that list or from an ID typed in by hand. OnEnable fetches strangers from
 * the server into a cache, at most once per cooldown, and builds one Sprite_Friend node per cached
 * entry; OnDisable destroys those nodes again. AddFriend is shared by the list's add button and by
 * OnConfirm. On success it removes the matching node and cache entry, so that person does not come
 * back while the cache is still reused. When the friend list is full, OnConfirm offers to buy more
 * slots, which is handled in OnAddFriendLimit.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class Sprite_AddFriend : MonoBehaviour
{
    /// <summary>
    /// Nodes built by the current OnEnable; OnDisable and AddFriend remove them from here and from
    /// the scene.
    /// </summary>
    private List<Sprite_Friend> m_strangerNodeList = new List<Sprite_Friend>();
    /// <summary>
    /// Strangers from the last successful request. It is null until one succeeds, and while it
    /// stays null every OnEnable asks the server again.
    /// </summary>
    private List<CharacterPackData> m_strangerDataCache = null;
    /// <summary>
    /// Time of the last successful stranger request, compared against the cooldown in OnEnable.
    /// </summary>
    private DateTime m_lastRequest = TimeUtility.StandardDateTime;

    private void Start()
    {
        transform.Find("YourID/Label").GetComponent<UILabel>().text = MainGameRoot.s_playerData.PlayerID.ToString();
    }

    private void OnEnable()
    {
        var playerData     = MainGameRoot.s_playerData;
        var strangerObject = transform.Find("Scroll/Grid").GetComponent<UIGrid>();

        // Asks the server only when the cooldown has passed or nothing is cached yet, so reopening
        // the panel soon after reuses the old list. A failed request leaves both the cache and the
        // timestamp as they were.
        if( DateTime.UtcNow - m_lastRequest > Settings.STRANGER_REQUEST_COOLDOWN
         || m_strangerDataCache == null )
        {
            var strangerDataCache = ServerFactory.GetServer().RequestStrangerData( MainGameRoot.s_playerGuid, 10 );
            if( strangerDataCache != null )
            {
                m_strangerDataCache = strangerDataCache;
                m_lastRequest       = DateTime.UtcNow;
            }
            else if( ServerFactory.GetServer().m_lastReqestMessage == ServerReturnType.SRT_Resting )
            {
                var strReturn = ServerFactory.GetServer().RequestServerRestString( Settings.Language.zhTW );
                MessageDialog.Show( strReturn, null );
            }
            else
            {
                MessageDialog.Show( "無法向伺服器取得資訊，\n請重新嘗試。" );
            }
        }

        // Nodes are built from the cache even when this enable did not ask the server, so the list
        // reappears on every enable.
        if( playerData.FriendList != null
         && m_strangerDataCache   != null )
        {
            GameObject resource = Resources.Load<GameObject>("Prefabs/Main/Social/FriendNode");

            foreach( var friend in m_strangerDataCache )
            {
                GameObject go        = UITools.AddGameObject( resource, strangerObject.transform );
                Sprite_Friend script = go.GetComponent<Sprite_Friend>();

                script.SetInfo( friend, false );
                script.ShowButtonLeft( "View",      OnDetailClicked );
                script.ShowButtonRight( "FriendAdd", OnAddClicked );

                m_strangerNodeList.Add( script );
            }

            strangerObject.Reposition();
        }
        else if (ServerFactory.GetServer().m_lastReqestMessage == ServerReturnType.SRT_Resting)
        {
            var strReturn = ServerFactory.GetServer().RequestServerRestString(Settings.Language.zhTW);
            MessageDialog.Show(strReturn, null);
        }
        else
        {
            MessageDialog.Show("取得好友列表失敗。");
        }
    }

    private void OnDisable()
    {
        foreach( var node in m_strangerNodeList )
        {
            UITools.RemoveGameObject(node.gameObject);
        }
        m_strangerNodeList.Clear();
    }

    private void OnDetailClicked( Sprite_Friend friendScript )
    {
        CharacterDetail.Show( friendScript.m_charPackData );
    }

    private void OnAddClicked( Sprite_Friend friendScript )
    {
        AddFriend( friendScript.m_charPackData.m_playerID );
    }

    /// <summary>
    /// Request first, local bookkeeping second. Only after the server accepts, and only if the
    /// other player had already sent us a request, are they moved straight from the request list
    /// into the friend list.
    /// </summary>
    private void AddFriend( uint friendID )
    {
        var playerData = MainGameRoot.s_playerData;

        if (ServerFactory.GetServer().AddFriendRequest(MainGameRoot.s_playerGuid, friendID))
        {
            if( playerData.FriendRequestList.Contains( friendID ))
            {
                playerData.AddFriend( friendID );         // 是基於我們接受了對方好友請求
                playerData.RemoveFriendRequestList( friendID );
            }

            MessageDialog.Show("已加入對方的好友請求名單。");
        }
        else
        {
            MessageDialog.Show( "這個ID無人使用，\n或是已經請求過對方。" );
        }

        // Each loop stops right after its one RemoveAt, so the stored count and index never run
        // past the shortened list. An ID typed by hand that is not in the list matches nothing
        // here.
        for( int i = 0, cnt = m_strangerNodeList.Count; i < cnt; ++i )
        {
            var node = m_strangerNodeList[i];

            if( node.m_charPackData.m_playerID == friendID )
            {
                m_strangerNodeList.RemoveAt(i);
                UITools.RemoveGameObject(node.gameObject);

                for (int j = 0, cnt2 = m_strangerDataCache.Count; j < cnt2; ++j)
                {
                    if (m_strangerDataCache[j].m_playerID == friendID)
                    {
                        m_strangerDataCache.RemoveAt(j);
                        break;
                    }
                }
                break;
            }
        }

        transform.Find( "Scroll/Grid" ).GetComponent<UIGrid>().Reposition();
    }

    public void OnConfirm()
    {
        var playerData = MainGameRoot.s_playerData;
        // The friend limit is checked before parsing. Text that does not parse as a uint does
        // nothing at all, and no dialog is shown.
        if( playerData.FriendList.Count < playerData.FriendLimit )
        {
            uint friendID;
            if( uint.TryParse (transform.Find("TextBox/Label").GetComponent<UILabel>().text, out friendID ))
            {
                if( friendID == playerData.PlayerID )
                {
                    MessageDialog.Show("你無法將自己加入好友。");
                }
                else if( playerData.FriendList.Contains( friendID ))
                {
                    MessageDialog.Show("你已經加入此好友。");
                }
                else
                {
                    AddFriend( friendID );
                }
            }
        }
        else
        {
            MessageDialog.Show("你的好友數量已達上限。\n是否要花[stone]5來擴充5個好友欄位呢？", OnAddFriendLimit);
        }
    }

    /// <summary>
    /// Callback of the limit dialog, where value is the player's choice. The diamond count is
    /// checked locally, and the local count is lowered by one only after the server confirms; the
    /// slot gain comes from DB_Curve.
    /// </summary>
    private void OnAddFriendLimit( bool value )
    {
        var playerData = MainGameRoot.s_playerData;
        if( value )
        {
            if( playerData.Diamond > 0 )
            {
                if( ServerFactory.GetServer().AddFriendLimit( MainGameRoot.s_playerGuid ))
                {
                    playerData.Diamond--;
                    playerData.AddFriendLimit( DB_Curve.GetFriendLimitSpacePerDiamond() );
                }
            }
            else
            {
                MessageDialog.Show("你的[stone]不足。");
            }
        }
    }
}
