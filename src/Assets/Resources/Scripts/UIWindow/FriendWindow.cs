/*
 * Shows the player's pending friend requests as a grid of friend nodes, rebuilt each time the
 * panel is enabled and destroyed when it is disabled. OnEnable fetches request data from the
 * server only when the cooldown has passed or nothing is cached, then copies it into the shared
 * player data. Each node's buttons call back into the handlers here. These handlers ask the server
 * first, and only on success do they update player data, the cache, the node list and the grid
 * layout.
 */
using UnityEngine;
using System.Collections.Generic;

#pragma warning disable 108, 114
public class Sprite_FirendRequestList : MonoBehaviour
{
#region Var defin
	/// <summary>
	/// Stays null until the first successful fetch and is kept across disable, so reopening within
	/// the cooldown reuses it.
	/// </summary>
	List<CharacterPackData> m_friendDataCache;
	List<Sprite_Friend> m_friendNodeList = new List<Sprite_Friend>();
	/// <summary>
	/// Advanced only after a successful fetch, so a failed request leaves the cooldown expired and
	/// the next enable tries again.
	/// </summary>
	System.DateTime m_lastRequest = TimeUtility.StandardDateTime;
#endregion

#region UnityCallback
	void OnEnable()
	{
		PlayerData player = MainGameRoot.s_playerData;
		UIGrid grid = transform.Find("Scroll/Grid").GetComponent<UIGrid>();

		//Refresh friend request list from server if the cooldown has passed. or if it's invalid.
		if(System.DateTime.UtcNow - m_lastRequest > Settings.FRIEND_REQUEST_COOLDOWN ||
	   		m_friendDataCache == null)
		{
			List<CharacterPackData> pack;
			// A null result means failure; m_lastReqestMessage then tells a resting server apart
			// from other errors.
			pack = ServerFactory.GetServer().RequestFriendRequestData(MainGameRoot.s_playerGuid);
			if(pack != null)
			{
				m_friendDataCache = pack;
				player.RefreshFriendRequestListFromPack(m_friendDataCache);
				m_lastRequest = System.DateTime.UtcNow; //Cache time.
			}
			else
			{
				if(ServerFactory.GetServer().m_lastReqestMessage == ServerReturnType.SRT_Resting)
				{
					string restMessage = ServerFactory.GetServer().RequestServerRestString(Settings.Language.zhTW);
					MessageDialog.Show(restMessage);
				}
				else
				{
					MessageDialog.Show("無法取得好友資訊，\n請重新嘗試。");
				}
			}
		}

		// If a refresh failed but an earlier cache exists, the cached nodes are still built after
		// the error dialog.
		if(player.FriendRequestList != null && m_friendDataCache != null)
		{
			//Do the cache.
			GameObject nodePrefab = Resources.Load("Prefabs/Main/Social/FriendNode", typeof(GameObject)) as GameObject;
			foreach(var entry in m_friendDataCache)
			{
				GameObject obj = UITools.AddGameObject(nodePrefab, grid.transform);
				Sprite_Friend script = obj.GetComponent<Sprite_Friend>();
				script.SetInfo(entry);
				script.ShowAdditionalButton("View", OnDetailClicked);
				script.ShowButtonLeft("Yes", OnAcceptClicked);
				script.ShowButtonRight("No", OnDeclineClicked);

				// Tracked so that OnDisable can destroy every node and the handlers can drop a
				// single one.
				m_friendNodeList.Add(script);
			}
			grid.Reposition();
		}
		else
		{
			if(ServerFactory.GetServer().m_lastReqestMessage == ServerReturnType.SRT_Resting)
			{
				string restMessage = ServerFactory.GetServer().RequestServerRestString(Settings.Language.zhTW);
				MessageDialog.Show(restMessage);
			}
			else
			{
				MessageDialog.Show("取得好友列表失敗。");
			}
		}

        if (m_friendNodeList.Count == 0)
        {
            UITools.AddLabel(transform, "你尚無任何好友請求", 10);
        }
	}

	void OnDisable()
	{
        // Only the nodes and the label are removed; the data cache and timestamp survive for the
        // next enable.
        foreach (Sprite_Friend script in m_friendNodeList) { UITools.RemoveGameObject(script.gameObject); }
        m_friendNodeList.Clear();

        UITools.RemoveLabel(transform);
	}
#endregion

#region SelfDefin
	void OnDetailClicked(Sprite_Friend friendScript)
	{
		CharacterDetail.Show(friendScript.m_charPackData);
	}

	void OnAcceptClicked(Sprite_Friend friendScript)
	{
		PlayerData player = MainGameRoot.s_playerData;
		var targetFriend = friendScript.m_charPackData.m_playerID;

		// The limit is checked before any server call; when the list is full, the dialog routes
		// the player's answer to OnAddFriendLimit.
		if(player.FriendList.Count >= player.FriendLimit)
		{
			MessageDialog.Show("你的好友數量已達上限。\n是否要花[stone]5來擴充5個好友欄位呢？", OnAddFriendLimit);
			return;
		}
		else if(player.FriendList.Contains(targetFriend))
		{
			MessageDialog.Show("你已經加入此好友。");
			return;
		}

		// Ask server to accept
		if(ServerFactory.GetServer().AcceptFriendRequest(MainGameRoot.s_playerGuid, friendScript.m_charPackData.m_playerID))
		{
			// Local state changes only after the server accepted, so a refused request leaves the
			// node in place.
			player.AddFriend(targetFriend);
			player.RemoveFriendRequestList(targetFriend);

			m_friendNodeList.Remove(friendScript);
			// Removing the entry from the cache keeps a reopen within the cooldown from rebuilding
			// an already handled request.
			m_friendDataCache.Remove(friendScript.m_charPackData);
			UITools.RemoveGameObject(friendScript.gameObject);
			UIGrid grid = transform.Find("Scroll/Grid").GetComponent<UIGrid>();
			grid.Reposition();
		}
		else
		{
			Tooltips.Show("刪除好友失敗。");
		}
	}

	void OnDeclineClicked(Sprite_Friend friendScript)
	{
		if(ServerFactory.GetServer().RemoveRequest(MainGameRoot.s_playerGuid, friendScript.m_charPackData.m_playerID))
		{
			MainGameRoot.s_playerData.RemoveFriendRequestList(friendScript.m_charPackData.m_playerID);

			m_friendNodeList.Remove(friendScript);
			m_friendDataCache.Remove(friendScript.m_charPackData);
			UITools.RemoveGameObject(friendScript.gameObject);
			UIGrid grid = transform.Find("Scroll/Grid").GetComponent<UIGrid>();
			grid.Reposition();
		}
	}

	///<summary>Friend limit related callback
    ///</summary>
    void OnAddFriendLimit(bool value)
    {
        PlayerData player = MainGameRoot.s_playerData;
		if(value)
		{
			// At least one diamond is required; one is deducted and the limit is raised only if
			// the server call succeeds.
			if(player.Diamond > 0)
			{
				if(ServerFactory.GetServer().AddFriendLimit(MainGameRoot.s_playerGuid))
				{
					--player.Diamond;
					player.AddFriendLimit(DB_Curve.GetFriendLimitSpacePerDiamond());
				}
			}
			else
			{
				MessageDialog.Show("你的[stone]不足。");
			}
		}
    }
    #endregion
}
#pragma warning restore 108, 114
