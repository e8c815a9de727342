/*
 * Switches the social screen between an option menu and its sub-panels, showing one at a time.
 * m_current tracks the visible panel. ToState plays that panel out in reverse, and OnFinish
 * deactivates it when the reverse tween ends, while the target plays in. Disabling the screen
 * resets everything back to the menu. The exchange option passes control to a separate trading
 * room, which calls OnBack to restore the menu and the shared header widgets.
 */
using UnityEngine;

public class Sprite_Social : MonoBehaviour 
{
	private GameObject m_options;

	// 目前已開啟的面板
	private GameObject m_current;

	private void Awake()
	{
		m_options = transform.Find("Options").gameObject;
		m_options.SetActive(true);

		transform.Find("A_Friends").gameObject.SetActive(false);
		transform.Find("B_AddFriend").gameObject.SetActive(false);
		transform.Find("C_FriendRequest").gameObject.SetActive(false);
		transform.Find("D_MailBox").gameObject.SetActive(false);
		transform.Find("E_Reinforce").gameObject.SetActive(false);
		transform.Find("F_Chat").gameObject.SetActive(false);

		m_current = m_options;
	}

	public void OnEnable()
	{
		if (m_options != null)
		{
			// Replays the menu's opening tweens each time the screen is shown.
			UITools.ActiveAndPlayAllTweener(m_options);
		}
	}

	public void OnDisable()
	{
		UITools.ResetToBegin(m_options);
		m_options.SetActive(false);

		// A sub-panel left open is reset as well, so the next enable starts at the menu.
		if (m_current != m_options)
		{
			UITools.ResetToBegin(m_current);
			m_current.SetActive(false);
			m_current = m_options;
		}
	}

	public void OnFriend()
	{
		ToState(transform.Find("A_Friends").gameObject);
	}

	public void OnAddFriend()
	{
		ToState(transform.Find("B_AddFriend").gameObject);
	}

	public void OnFriendRequest()
	{
		ToState(transform.Find("C_FriendRequest").gameObject);
	}

	public void OnMailBox()
	{
		ToState(transform.Find("D_MailBox").gameObject);
	}

	public void OnReinforce()
	{
		ToState(transform.Find("E_Reinforce").gameObject);
	}

	public void OnChat()
	{
		ToState(transform.Find("F_Chat").gameObject);
	}

	public void OnExchange()
	{
		// Trading opens only from the menu itself, not from a sub-panel.
		if (m_current == m_options)
		{
			// 開啟交易的功能
			GameObject prefab = Resources.Load<GameObject>("Prefabs/Main/Social/TradingRoom");
			Transform parent = GameObject.Find("/UI Root").transform;
			GameObject inst = UITools.AddGameObject(prefab, parent);

			inst.GetComponent<Sprite_TradingRoom>().Begin(MainGameRoot.s_playerData.SocialData, OnBack);

			// 關閉所有
			UITools.PlayAllTweener(m_current, false, this, "OnFinish");
			UITools.PlayAllTweener(parent.Find("PlayerInfo").gameObject, false);
			UITools.PlayAllTweener(parent.Find("MainOptions").gameObject, false);
		}
	}

	public void OnLeave()
	{
		ToState(m_options);
	}

	private void ToState(GameObject go)
	{
		if (m_current != go)
		{
			UITools.PlayAllTweener(m_current, false, this, "OnFinish");
			UITools.ActiveAndPlayAllTweener(go);
			m_current = go;
		}
	}

	private void OnFinish(UITweener tw)
	{
		// Forward tweens call back here too; only a finished reverse tween hides its object.
		if (tw.direction == AnimationOrTween.Direction.Reverse)
		{
			tw.gameObject.SetActive(false);
		}
	}


	private void OnBack()
	{
		UITools.ActiveAndPlayAllTweener(m_options);

		Transform parent = GameObject.Find("/UI Root").transform;
		UITools.PlayAllTweener(parent.Find("PlayerInfo").gameObject, true);
		UITools.PlayAllTweener(parent.Find("MainOptions").gameObject, true);
	}
}
