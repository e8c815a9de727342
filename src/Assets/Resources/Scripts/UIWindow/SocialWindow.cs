using UnityEngine;
using System.Collections.Generic;

#pragma warning disable 108, 114
/// <summary>
/// Individual friend item script.
/// Use delegate and pass the script itself as parameter.
/// </summary>
public class Sprite_Friend : MonoBehaviour
{
#region InterfaceDefin
	/// <summary>
	/// Callbacks receive the node itself, so one handler can serve every node in a list.
	/// </summary>
	public delegate void FriendButtonDelegate(Sprite_Friend friendScript);

	/// <summary>
	/// Information about friend.
	/// </summary>
	/// <value>The m_char pack data.</value>
	public CharacterPackData m_charPackData
	{ get; private set; }
#endregion

#region Var defin
	FriendButtonDelegate m_leftDelegate;
	FriendButtonDelegate m_rightDelegate;
	FriendButtonDelegate m_additionalDelegate;
#endregion

#region UnityCallback
	void Awake()
	{
		// The portrait always opens the character detail, independent of which buttons are shown.
		transform.Find("PortraitFrame").GetComponent<UIEventListener>().onClick += OnPortraitClicked;
	}
#endregion

	/// <summary>
	/// Set information to this item.
	/// </summary>
	/// <param name="charPackData">Char pack data.</param>
	/// <param name="revengeTime">If true, the time label has no last online prefix.</param>
	public void SetInfo(CharacterPackData charPackData, bool revengeTime = false)
	{
		// Stored first because button callbacks and the portrait click read it from the node.
		m_charPackData = charPackData;

		//Info related.
		var element = Functions.GetElementalCapacity(charPackData.m_characterData.Deck);
		transform.Find("PortraitFrame/Portrait").GetComponent<UISprite>().spriteName = DB_Character.GetCharacterFieldByID(charPackData.m_characterData.ID).m_resourceName;
		transform.Find("Info/Level").GetComponent<UILabel>().text = charPackData.m_level.ToString();
		transform.Find("Info/Name").GetComponent<UILabel>().text = charPackData.m_characterData.Nickname;
		transform.Find("Info/ID").GetComponent<UILabel>().text = charPackData.m_playerID.ToString();
		transform.Find("Info/Element").GetComponent<UILabel>().text =
			"[nature]" + element.m_nature.ToString() +
			"[fire]" + element.m_fire.ToString() +
			"[earth]" + element.m_earth.ToString() +
			"[water]" + element.m_water.ToString() +
			"[dark]" + element.m_dark.ToString();

		// Others hides the type icon. Every other type uses the sprite named "CT" plus the enum
		// name.
		if(charPackData.m_type == CharacterPackData.CharacterType.Others)
		{
			transform.Find("Type").gameObject.SetActive(false);
		}
		else
		{
			transform.Find("Type").GetComponent<UISprite>().spriteName = "CT" + charPackData.m_type.ToString();
		}

		//Time
		System.TimeSpan lastPlay = System.DateTime.UtcNow - charPackData.m_lastTimeRegen;
		string timePrefix = revengeTime ? string.Empty : "最後上線 ";
		if(lastPlay.TotalDays >= 1)
		{
			transform.Find("Time").GetComponent<UILabel>().text =
				timePrefix + Utils.FloorToInt((float)lastPlay.TotalDays) + "日前";
		}
		else
		{
			transform.Find("Time").GetComponent<UILabel>().text =
				timePrefix + lastPlay.Hours + "小時前";
		}
	}

	/// <summary>
	/// Show the button on the left. with selected sprite and callback.
	/// </summary>
	/// <param name="spriteName">Sprite name.</param>
	/// <param name="callback">Callback.</param>
	public void ShowButtonLeft(string spriteName, FriendButtonDelegate callback = null, Vector3 offset = new Vector3())
	{
		Transform objTamsform = transform.Find("Button1");
		objTamsform.GetComponent<UISprite>().spriteName = spriteName;
		// Assigning with = replaces any earlier handler, so repeated calls do not stack clicks.
		// The offset, however, is added to the current position and accumulates across calls.
		objTamsform.GetComponent<UIEventListener>().onClick = OnLeftClicked;
		objTamsform.gameObject.SetActive(true);
		objTamsform.localPosition += offset;

		// A callback must be supplied. OnLeftClicked invokes it without a null check.
		m_leftDelegate = callback;
	}

	/// <summary>
	/// Show the button on the right. with selected sprite and callback.
	/// </summary>
	/// <param name="spriteName">Sprite name.</param>
	/// <param name="callback">Callback.</param>
	public void ShowButtonRight(string spriteName, FriendButtonDelegate callback = null, Vector3 offset = new Vector3())
	{
		Transform objTamsform = transform.Find("Button2");
		objTamsform.GetComponent<UISprite>().spriteName = spriteName;
		objTamsform.GetComponent<UIEventListener>().onClick = OnRightClicked;
		objTamsform.gameObject.SetActive(true);
		objTamsform.localPosition += offset;

		m_rightDelegate = callback;
	}

	/// <summary>
	/// Show the additional button. with selected sprite and callback.
	/// </summary>
	/// <param name="spriteName">Sprite name.</param>
	/// <param name="callback">Callback.</param>
	public void ShowAdditionalButton(string spriteName, FriendButtonDelegate callback = null, Vector3 offset = new Vector3())
	{
		Transform objTamsform = transform.Find("Button3");
		objTamsform.GetComponent<UISprite>().spriteName = spriteName;
		objTamsform.GetComponent<UIEventListener>().onClick = OnAdditionalClicked;
		objTamsform.gameObject.SetActive(true);
		objTamsform.localPosition += offset;

		m_additionalDelegate = callback;
	}

	/// <summary>
	/// Show the additional text.
	/// </summary>
	/// <param name="text">Text.</param>
	public void ShowAdditionalText(string text)
	{
		Transform textTransform = transform.Find("Text");
		textTransform.gameObject.SetActive(true);
		textTransform.GetComponent<UILabel>().text = text;
	}

	/// <summary>
	/// Shows the other icon.
	/// </summary>
	/// <param name="spriteName">Sprite name.</param>
	public void ShowOtherIcon(string spriteName)
	{
		Transform textTransform = transform.Find("Other");
		textTransform.gameObject.SetActive(true);
		textTransform.GetComponent<UISprite>().spriteName = spriteName;   
	}

#region delegate
	public void OnLeftClicked (GameObject gameObj)
	{
		// Invoked without a null check; set by ShowButtonLeft.
		m_leftDelegate(this);
	}

	public void OnRightClicked (GameObject gameObj)
	{
		m_rightDelegate(this);
	}

	public void OnAdditionalClicked (GameObject gameObj)
	{
		m_additionalDelegate(this);
	}

	/// <summary>
	/// Portrait Events.
	/// </summary>
	void OnPortraitClicked(GameObject go)
	{
		CharacterDetail.Show(m_charPackData);
	}
#endregion
}

/// <summary>
/// List of friends.
/// </summary>
public class Sprite_FriendList : MonoBehaviour
{
#region Var defin
	List<CharacterPackData> m_friendDataCache;
	List<Sprite_Friend> m_friendNodeList = new List<Sprite_Friend>();
	System.DateTime m_lastRequest = TimeUtility.StandardDateTime;
#endregion

#region UnityCallback
	void OnEnable()
	{
		PlayerData player = MainGameRoot.s_playerData;
		// Shows the locally known count against the limit, e.g. "(3/20)", before any refresh from
		// the server.
		transform.Find("Limit").GetComponent<UILabel>().text = "(" + player.FriendList.Count + "/" + player.FriendLimit + ")";
		UIGrid grid = transform.Find("Scroll/Grid").GetComponent<UIGrid>();

		//Refresh friend list from server if the cooldown has passed. or if it's invalid.
		if(System.DateTime.UtcNow - m_lastRequest > Settings.FRIEND_REQUEST_COOLDOWN ||
	   		m_friendDataCache == null ||
		   player.FriendList.Count != m_friendDataCache.Count)
		{
			// A refetch also happens when FriendList and the cache differ in size, e.g. after a
			// request was accepted in the request list. The null test runs first, so Count is
			// never read on a null cache.
			List<CharacterPackData> pack;
			pack = ServerFactory.GetServer().RequestFriendData(MainGameRoot.s_playerGuid);
			if(pack != null)
			{
				m_friendDataCache = pack;
				player.RefreshFriendListFromPack(m_friendDataCache);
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
		
		if(player.FriendList != null && m_friendDataCache != null)
		{
			//Do the cache.
			GameObject nodePrefab = Resources.Load<GameObject>("Prefabs/Main/Social/FriendNode");
			foreach(var entry in m_friendDataCache)
			{
				GameObject obj = UITools.AddGameObject(nodePrefab, grid.transform);
				Sprite_Friend script = obj.GetComponent<Sprite_Friend>();
				script.SetInfo(entry);
				script.ShowButtonLeft("View", OnDetailClicked);
				script.ShowButtonRight("No", OnRemoveClicked);
				script.ShowAdditionalButton("MailTo", OnSendMailClicked);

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
            UITools.AddLabel(transform, "你尚無任何好友", 10);
        }
	}

	void OnDisable()
	{
        foreach (Sprite_Friend script in m_friendNodeList) { UITools.RemoveGameObject(script.gameObject); }
        m_friendNodeList.Clear();

        UITools.RemoveLabel(transform);
	}
#endregion
	/// <summary>
	/// Show the friend's detail.
	/// </summary>
	void OnDetailClicked(Sprite_Friend friendScript)
	{
		CharacterDetail.Show(friendScript.m_charPackData);
	}

	/// <summary>
	/// Ask the player to confirm deleting the friend.
	/// </summary>
	void OnRemoveClicked(Sprite_Friend friendScript)
	{
		// The node is passed as dialog data and returned to OnConfirmRemove.
		MessageDialog.Show("確定要刪除這個好友嗎？", OnConfirmRemove, friendScript);
	}

	/// <summary>
	/// Open the mail window addressed to the friend.
	/// </summary>
	void OnSendMailClicked(Sprite_Friend friendScript)
	{
		Sprite_SendMail.Show(friendScript.m_charPackData);
	}

	void OnConfirmRemove(bool value, object data)
	{
		if(value)
		{
			// This cast relies on the node passed in OnRemoveClicked.
			var friendScript = (Sprite_Friend)data;
			// Ask server to remove
			if(ServerFactory.GetServer().RemoveFriend(MainGameRoot.s_playerGuid, friendScript.m_charPackData.m_playerID))
			{
				MainGameRoot.s_playerData.RemoveFriend(friendScript.m_charPackData.m_playerID);

				m_friendNodeList.Remove(friendScript);
				// Keeps the cache count equal to FriendList, so the next enable does not refetch
				// just because of this removal.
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
	}
}

/// <summary>
/// Mail item script.
/// </summary>
public class Sprite_Mail : MonoBehaviour
{
#region InterfaceDefin
	/// <summary>
	/// Reference to mail node that holds this instance.
	/// </summary>
	/// <value>The m_parent.</value>
	public Sprite_MailNode m_parent
	{ get; private set; }

	/// <summary>
	/// Holden mail instance.
	/// </summary>
	/// <value>The m_mail.</value>
	public Mail m_mail
	{ get; private set; }
#endregion

#region UnityCallback
	/// <summary>
	/// A disabled mail view unregisters and destroys itself, so the mailbox deactivating its
	/// children closes any open mail.
	/// </summary>
	void OnDisable()
	{
		m_parent.m_parent.RemoveChildObject(gameObject);
		Object.Destroy(gameObject);
	}
#endregion

	/// <summary>
	/// Sets the mail content to this item.
	/// </summary>
	/// <param name="parent">Parent object.</param>
	/// <param name="mail">Mail object to be set.</param>
	public void SetContent(Sprite_MailNode parent, Mail mail)
	{
		m_parent = parent;
		m_mail = mail;
		// Registration lets the mailbox deactivate this view when the mailbox itself is disabled.
		m_parent.m_parent.AddChildObject(gameObject);

		transform.Find("Title").GetComponent<UILabel>().text = mail.m_title;
		transform.Find("Content").GetComponent<UILabel>().text = mail.m_info;

		//Attachment stuff.
		if(mail.m_attachment != null)
		{
			Transform itemprefab = transform.Find("Attachment/Item");
			itemprefab.gameObject.SetActive(true);
			SetupSpriteLabel(itemprefab.GetComponent<UISprite>(), itemprefab.Find("Label").GetComponent<UILabel>(), mail.m_attachment);

			// Each click on a node instantiates a new view, so these += subscriptions are made
			// once per instance.
			itemprefab.GetComponent<UIEventListener>().onClick += OnAttachmentClicked;
		}
		else
		{
			transform.Find("Attachment/Item").gameObject.SetActive(false);
		}

		transform.Find("LeaveButton").GetComponent<UIEventListener>().onClick += OnLeave;
		transform.Find("Blocker").GetComponent<UIEventListener>().onClick += OnLeave;

		//Play the tweener.
		UITools.ActiveAndPlayAllTweener(gameObject);
		UITools.PlayAllTweener(parent.m_parent.gameObject, false);
	}

	/// <summary>
	/// Closes the mail.
	/// </summary>
	/// <param name="go">Go.</param>
	void OnLeave(GameObject go)
	{
		UITools.PlayAllTweener(m_parent.m_parent.gameObject, true);
		// The completion handler is looked up by the name "OnFinishLeave", so renaming that method
		// breaks the close.
		UITools.PlayAllTweener(gameObject, false, this, "OnFinishLeave", true);
	}

	/// <summary>
	/// De-instantiate self after tweening.
	/// </summary>
	/// <param name="tw">Tw.</param>
	void OnFinishLeave(UITweener tw)
	{
		// Only completion of the reverse play destroys the view. A forward completion is ignored.
		if(tw.direction == AnimationOrTween.Direction.Reverse)
		{
			m_parent.m_parent.RemoveChildObject(gameObject);
			Object.Destroy(gameObject);
		}
	}

	/// <summary>
	/// Callback of attachment button.
	/// </summary>
	/// <param name="go">Go.</param>
	void OnAttachmentClicked(GameObject go)
	{
		// The attachment is set to null once it is received, so later clicks do nothing.
		if(m_mail.m_attachment != null)
		{
			if(m_mail.m_attachment.m_type == ItemType.Energy)  //Energy art
			{
				MessageDialog.Show("確定使用精力藥水？\n使用後精力[energy]將回復至全滿。", ConfirmItem);
			}
			else if(m_mail.m_attachment.m_type == ItemType.Exp) //Exp Drug
			{
				MessageDialog.Show("確定使用智慧藥劑？\n你當前使用的角色將會獲得經驗值。", ConfirmItem);
			}
			else
			{
				ReceiveMail(m_mail);
			}
		}
	}

	void ConfirmItem(bool val)
	{
		if(val)
		{
			ReceiveMail(m_mail);
		}
	}
    void ReceiveMail(Mail mail)
    {
        // Add a filter to double check this attachment hasn't been taken.
        int mailID = MainGameRoot.s_playerData.MailList.IndexOf(mail);

        if (mailID > -1)
        {
            if (ServerFactory.GetServer().GetAttachment(MainGameRoot.s_playerGuid, mailID))
            {
                Attachment tempAttachmentPointer = m_mail.m_attachment;
                // Cleared before the item is granted, so a repeat click finds no attachment.
                m_mail.m_attachment = null;
                MainGameRoot.s_playerData.ReceiveItem(tempAttachmentPointer);

                //Get new equipment then track it.
                if (tempAttachmentPointer.m_type == ItemType.Jewelry)
                {
                    // For jewelry, m_param is a key converted to the ID used by DB_Jewelry. The
                    // dictionary indexer throws if the ID is absent.
                    var jid = JewelryData.GetIDFromKey(tempAttachmentPointer.m_param);
                    var field = DB_Jewelry.JewelryMap[jid];
                    UniCloudTools.Track(UniCloudType.get_equipment, new string[] { tempAttachmentPointer.m_param.ToString(), field.m_equipSlot.ToString() });
                }

                RewardTeller.Show("你從信件中獲得", tempAttachmentPointer);
                transform.Find("Attachment/Item").gameObject.SetActive(false);

                //Inform mailbox the change.
                m_parent.SetAttachment(false);
            }
            else
            {
                MainGameRoot.ShowServerError();
            }
        }
    }

	/// <summary>
	/// Types without a shown quantity hide the label. Types not listed leave the sprite and label
	/// as set in the prefab.
	/// </summary>
	public void SetupSpriteLabel(UISprite sprite, UILabel label, Attachment att)
	{
		switch(att.m_type)
		{
		case ItemType.Card:
			sprite.spriteName = "ItemCard";
			label.gameObject.SetActive(false);
			break;
		case ItemType.Money:
			sprite.spriteName = "ItemGold";
			label.text = att.m_param.ToString();
			break;
		case ItemType.Stone:
			sprite.spriteName = "ItemStone";
			label.text = att.m_param.ToString();
			break;
		case ItemType.Honor:
			sprite.spriteName = "ItemHonor";
			label.text = att.m_param.ToString();
			break;
		case ItemType.Jewelry:
			sprite.spriteName = "ItemJewelry";
			label.gameObject.SetActive(false);
			break;
		case ItemType.Energy:
			sprite.spriteName = "ItemEnergy";
			label.gameObject.SetActive(false);
			break;
		case ItemType.Backpack:
			sprite.spriteName = "ItemBackpack";
			label.text = att.m_param.ToString();
			break;
		case ItemType.Friend:
			sprite.spriteName = "ItemFriend";
			label.text = att.m_param.ToString();
			break;
		case ItemType.Character:
			// For characters, m_param is the character ID. An unknown ID leaves the sprite
			// unchanged.
			CharacterField field = DB_Character.GetCharacterFieldByID((short)att.m_param);
			if(field != null)
			{
				// Character portraits live in a different atlas, taken from the AtlasRef child.
				sprite.atlas = sprite.transform.Find("AtlasRef").GetComponent<UISprite>().atlas;
				sprite.spriteName = field.m_resourceName;
				label.gameObject.SetActive(false);
			}
			break;
		case ItemType.Exp:
			sprite.spriteName = "ItemExp";
			label.text = att.m_param.ToString();
			break;
		case ItemType.Power:
			sprite.spriteName = "ItemPower";
			label.text = att.m_param.ToString();
			break;
		}
	}
}

/// <summary>
/// Mail box list.
/// </summary>
public class Sprite_MailBox : MonoBehaviour
{
#region Var defin
	List<Mail> m_mailListCache;
	List<Sprite_MailNode> m_mailNodeList = new List<Sprite_MailNode>();
	System.DateTime m_lastRequest = TimeUtility.StandardDateTime;
	List<GameObject> m_childObjs = new List<GameObject>();
#endregion

#region UnityCallback
	void OnEnable()
	{
		RefreshList();
	}
	
	void OnDisable()
	{
        ClearList();

        // Deactivating a mail view runs its OnDisable, which removes it from m_childObjs.
        // Iterating a copy avoids modifying the list while enumerating it.
        GameObject[] clone = m_childObjs.ToArray();
        foreach (var entry in clone) { entry.SetActive(false); }
        m_childObjs.Clear();
    }
#endregion

#region SelfDefin
	public void AddChildObject(GameObject go)
	{
		m_childObjs.Add(go);
	}

	public void RemoveChildObject(GameObject go)
	{
		m_childObjs.Remove(go);
	}

    public void ClearList()
    {
        if (m_mailNodeList.Count > 0)
        {
            foreach (Sprite_MailNode script in m_mailNodeList) { UITools.RemoveGameObject(script.gameObject); }
            m_mailNodeList.Clear();
        }
        UITools.RemoveLabel(transform);
    }

	public void RefreshList()
	{
        // Cleared first so repeated refreshes do not duplicate nodes or the empty label.
        ClearList();

		PlayerData player = MainGameRoot.s_playerData;

		//Refresh from server if the cooldown has passed. or if it's invalid.
		if(System.DateTime.UtcNow - m_lastRequest > Settings.MAIL_REQUEST_COOLDOWN ||
	   		m_mailListCache == null ||
		   player.MailList.Count != m_mailListCache.Count)
		{
			List<Mail> mailList;
			mailList = ServerFactory.GetServer().RequestMail(MainGameRoot.s_playerGuid);
			if(mailList != null)    //Server response, so we store it.
			{
				m_mailListCache = mailList;
				// Cache and MailList are the same list object. Deletions through MailList also
				// shrink the cache, so they do not trigger a refetch by count.
				player.MailList = mailList;
				m_lastRequest = System.DateTime.UtcNow; //Cache time.
			}
			else    //Server didn't respond, so we get an error msg.
			{
				if(ServerFactory.GetServer().m_lastReqestMessage == ServerReturnType.SRT_Resting)
				{
					string restMessage = ServerFactory.GetServer().RequestServerRestString(Settings.Language.zhTW);
					MessageDialog.Show(restMessage);
				}
				else
				{
					MessageDialog.Show("無法取得信件資訊，\n請重新嘗試。");
				}
			}
		}

		GameObject nodePrefab = Resources.Load("Prefabs/Main/Social/MailNode", typeof(GameObject)) as GameObject;
		Transform gridTransform = transform.Find("Scroll/Grid");
		var current = System.DateTime.UtcNow;
		// Iterating backwards adds the last entries of MailList to the grid first.
		for(int i = player.MailList.Count - 1; i >= 0; i--)
		{
			var entry = player.MailList[i];
			// A zero limit means the mail never expires. Otherwise it is shown while the time
			// since receipt is under the limit, e.g. a 7-day limit received 3 days ago. Expired
			// mail stays in MailList but gets no node.
			if(entry.m_limitTime == System.TimeSpan.Zero || entry.m_limitTime > current - entry.m_reveiveDate)
			{
				GameObject nodeObj = UITools.AddGameObject(nodePrefab, gridTransform);
				Sprite_MailNode script = nodeObj.GetComponent<Sprite_MailNode>();
				script.SetContent(this, entry);
				m_mailNodeList.Add(script);
			}
		}
		gridTransform.GetComponent<UIGrid>().Reposition();

        if (m_mailNodeList.Count == 0)
        {
            UITools.AddLabel(transform, "你尚無任何信件", 10);
        }
	}

	/// <summary>
	/// On mail action complete (delete).
	/// </summary>
	/// <param name="mail">Mail node.</param>
	public void RemoveMail(Sprite_MailNode mail)
	{
		m_mailNodeList.Remove(mail);
		UITools.RemoveGameObject(mail.gameObject);
		transform.Find("Scroll/Grid").GetComponent<UIGrid>().Reposition();
	}
#endregion
}

/// <summary>
/// Mail node.
/// </summary>
public class Sprite_MailNode : MonoBehaviour
{
#region InterfaceDefin
	/// <summary>
	/// Reference to mailbox that holds this node.
	/// </summary>
	/// <value>The m_parent.</value>
	public Sprite_MailBox m_parent
	{ get; private set; }

	/// <summary>
	/// Reference to the mail that this node holds.
	/// </summary>
	/// <value>The m_mail.</value>
	public Mail m_mail
	{ get; private set; }
#endregion

	/// <summary>
	/// Based on mail, set to given values and show stuff.
	/// </summary>
	/// <param name="parent">Parent.</param>
	/// <param name="mail">Mail.</param>
	public void SetContent(Sprite_MailBox parent, Mail mail)
	{
		m_parent = parent;
		m_mail = mail;

		//Gathering info and setiing.
		transform.Find("Title").GetComponent<UILabel>().text = mail.m_title;

		SetAttachment(mail.m_attachment != null);

		//Limit Time
		GameObject remainingLimitObj = transform.Find("Remain").gameObject;
		if(mail.m_limitTime == System.TimeSpan.Zero)
		{
			remainingLimitObj.SetActive(false);
		}
		else
		{
			// Remaining equals the limit minus the time since receipt. A 3-day limit with 1 day 5
			// hours elapsed gives 1 day 19 hours, shown as 1 day. Under a day, only the Hours
			// component is shown.
			System.TimeSpan remainingTime = mail.m_limitTime - (System.DateTime.UtcNow - mail.m_reveiveDate);
			remainingLimitObj.SetActive(true);
			if(remainingTime.Days > 0)
			{
				remainingLimitObj.GetComponent<UILabel>().text = "剩餘" + remainingTime.Days + "天";
			}
			else
			{
				remainingLimitObj.GetComponent<UILabel>().text = "剩餘" + remainingTime.Hours + "小時";
			}
		}

		// The box rebuilds nodes instead of reusing them, so these subscriptions happen once per
		// node.
		transform.GetComponent<UIEventListener>().onClick += OnNodeClicked;
		transform.Find("Delete").GetComponent<UIEventListener>().onClick += OnNodeDelete;
	}

	public void SetAttachment(bool val)
	{
		transform.Find("Attachment").gameObject.SetActive(val);

		GameObject deleteBtn = transform.Find("Delete").gameObject;
        // Mail with an unclaimed attachment cannot be deleted. The button is greyed out and its
        // collider disabled.
        deleteBtn.GetComponent<UnityEngine.Collider2D>().enabled = !val;
		deleteBtn.GetComponent<UISprite>().color = val ? new Color(0.2f, 0.2f, 0.2f) : Color.white;
	}

	void OnNodeClicked(GameObject gameObj)
	{
		// Show detail and attachment
		GameObject mailPrefab = Resources.Load("Prefabs/Main/Social/Mail", typeof(GameObject)) as GameObject;
		// The view is parented to the mailbox's parent, outside the scrolled grid.
		GameObject mailObj = UITools.AddGameObject(mailPrefab, m_parent.transform.parent);
		mailObj.GetComponent<Sprite_Mail>().SetContent(this, m_mail);
	}

	void OnNodeDelete(GameObject gameObj)
	{
		//Find this mail in original list, and delete. Then remove node and reposition.
		//Ought to ask server to delete then remove.
		int mailID = MainGameRoot.s_playerData.MailList.IndexOf(m_mail);

		if(mailID > -1)
		{
			// The index must match the server's mail order. Local removal happens only after the
			// server confirms, and a failure shows nothing.
			if(ServerFactory.GetServer().DeleteMail(MainGameRoot.s_playerGuid, mailID))
			{
				MainGameRoot.s_playerData.MailList.RemoveAt(mailID);
				m_parent.RemoveMail(this);
			}
		}
	}
}
#pragma warning restore 108, 114
