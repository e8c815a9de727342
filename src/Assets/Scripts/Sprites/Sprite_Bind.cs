/*
 * Hooks two child buttons to third-party account binding. The first starts the social SDK helper
 * with a callback; that callback sends the returned account id to the server and shows one dialog
 * for each binding result. The second starts a provider login through a separate binding helper,
 * and this class handles no result from it.
 */
using UnityEngine;

public class Sprite_Bind : MonoBehaviour
{
	void Start()
	{
		transform.Find("Facebook").GetComponent<UIEventListener>().onClick += OnFacebook;
		transform.Find("Twitter").GetComponent<UIEventListener>().onClick += OnTwitter;
	}
	
	private void OnFacebook(GameObject go)
	{
		FacebookTools.GetInstance().InitTools(CheckFacebookBinding);
	}
	
	private void CheckFacebookBinding(BindingType type, string facebookID)
	{
		if (facebookID != null)
		{
			// The binding is always sent as the first provider type, with the player's guid. On
			// Fail, the server's last message tells a maintenance rest apart from a plain failure.
			ReturnBindingResult.BindingResult res = ServerFactory.GetServer().RequestBindingAccount(MainGameRoot.s_playerGuid, BindingType.Facebook, facebookID);
			
			switch (res)
			{
			case ReturnBindingResult.BindingResult.Succeed:
				MessageDialog.Show("帳號綁定成功", null);
				break;
			case ReturnBindingResult.BindingResult.Fail:
				if (ServerFactory.GetServer().m_lastReqestMessage == ServerReturnType.SRT_Resting)
				{
                    string resting = ServerFactory.GetServer().RequestServerRestString(Settings.Language.zhTW);
					MessageDialog.Show(resting, null);
				}
				else
				{
					MessageDialog.Show("伺服器綁定失敗", null);
				}
				break;
			case ReturnBindingResult.BindingResult.HasBinding:
				MessageDialog.Show("此帳號已經有綁定處理", null);
				break;
			}
		}
		else
		{
			MessageDialog.Show("無法取得第三方資料做綁定處理", null);
		}
	}
	
	private void OnTwitter(GameObject go)
	{
		SocialBindingTools.GetInstance().Login(Soomla.Profile.Provider.TWITTER, true);
	}
}
