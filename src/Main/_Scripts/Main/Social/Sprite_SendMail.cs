/*
 * Mail-writing popup. Show creates it under the UI root and plays its opening tweens, Setup binds
 * the receiver and the buttons, and OnSend posts the typed title and text to the server. Leaving
 * and a successful send both play the tweens in reverse, and the popup destroys itself when they
 * finish.
 */
using UnityEngine;

public class Sprite_SendMail : MonoBehaviour 
{
	private CharacterPackData m_receiver;

	public void Setup(CharacterPackData receiver)
	{
		// Only a friend with character data can receive mail; for anyone else the popup destroys
		// itself.
		if (receiver.m_characterData != null && MainGameRoot.s_playerData.FriendList.Contains(receiver.m_playerID))
		{
			m_receiver = receiver;

			transform.Find("Receiver").GetComponent<UILabel>().text = "收件者: " + GetFormattedName(receiver);
			transform.Find("Leave").GetComponent<UIEventListener>().onClick += OnLeave;
			transform.Find("Send").GetComponent<UIEventListener>().onClick += OnSend;
		}
		else
		{
			Destroy(gameObject);
		}
	}

	private string GetFormattedName(CharacterPackData packData)
	{
		// Shows the nickname followed by the player ID in brackets.
		return packData.m_characterData.Nickname + "(" + packData.m_playerID + ")";
	}

	private void OnLeave(GameObject go)
	{
		UITools.PlayAllTweener(gameObject, false, this, "OnFinishTween");
	}

	private void OnFinishTween(UITweener tw)
	{
		Destroy(gameObject);
	}

	private void OnSend(GameObject go)
	{
		string text = transform.Find("Text").GetComponent<UILabel>().text;
		string title = transform.Find("Title").GetComponent<UILabel>().text;

		// If the send fails, the popup stays open and the typed text is kept.
		if (ServerFactory.GetServer().SendMail(MainGameRoot.s_playerGuid, m_receiver.m_playerID, text, title))
		{
			MessageDialog.ShowNoOpt("信件已寄出", AfterSent);
		}
		else
		{
			MainGameRoot.ShowServerError();
		}
	}

	private void AfterSent()
	{
		UITools.PlayAllTweener(gameObject, false, this, "OnFinishTween");
	}

	// 創建SendMail的Sprite
	public static Sprite_SendMail Show(CharacterPackData receiver)
	{
		GameObject prefab = Resources.Load<GameObject>("Prefabs/Main/Social/MailTo");

		// 對UI Root建構元件
		Transform parent = GameObject.Find("/UI Root").transform;
		GameObject inst = UITools.AddGameObject(prefab, parent);
		Sprite_SendMail spriteMail = inst.GetComponent<Sprite_SendMail>();

		// 開始加入SendMail
		spriteMail.Setup(receiver);
		UITools.ActiveAndPlayAllTweener(inst);	// 開啟新窗口

		return spriteMail;
	}
}
