/*
 * Shows the player's own code, hashed from the player ID, and redeems a typed code through the
 * server. A failure with SRT_DataExamFalse means the code is invalid, and any other failure shows
 * the generic server error.
 */
using UnityEngine;

public class Sprite_Invitation : MonoBehaviour
{
	void Awake()
	{
		transform.Find("Redeem/Send").GetComponent<UIEventListener>().onClick += OnSend;

		transform.Find("Code/Frame/Label").GetComponent<UILabel>().text = MyHash.HashIntToString((int)MainGameRoot.s_playerData.PlayerID);
	}
	
	private void OnSend(GameObject go)
	{
		string code = transform.Find("Redeem/TextBox/Label").GetComponent<UILabel>().text;
		
		if (ServerFactory.GetServer().RequestRewardFromCode(MainGameRoot.s_playerGuid, code))
		{
			MessageDialog.Show("兌換碼正確！\n稍後請至信箱中領取獎勵喔。", null);
		}
		else
		{
            if (ServerFactory.GetServer().m_lastReqestMessage == ServerReturnType.SRT_DataExamFalse) {
                MessageDialog.Show("無效的兌換碼！\n請檢查是否輸入正確。", null);
            }
            else {
                MainGameRoot.ShowServerError();
            }
		}
	}
}
