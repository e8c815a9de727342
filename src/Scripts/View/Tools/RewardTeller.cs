/*
 * Shows a reward popup that runs its own open and close animation instead of using a tween
 * component. A static Show spawns the prefab, sets the explanation text and the finish callback,
 * and turns on the child that matches the reward type. Update scales the content and fades the
 * blocker in over m_time seconds. Clicking the blocker flips m_forward, and Update then plays the
 * same curve backwards, calls the callback and destroys the popup.
 */
using UnityEngine;

public class RewardTeller : MonoBehaviour {

	void Awake(){
		transform.Find("Blocker").GetComponent<UIEventListener>().onClick += OnLeave;

		m_scaleRoot = transform.Find("Scalable");
		// The content starts at zero scale, so nothing is visible before the first Update grows
		// it.
		m_scaleRoot.localScale = Vector3.zero;

		m_blocker = transform.Find("Blocker").GetComponent<UIWidget>();

		SoundPlayer.Play("00_System/WindowPop");
	}
	void Update(){
		// When opening, m_t rises and is clamped to m_time (0.5). For example, at m_t = 0.25, v is
		// 0.5, the blocker alpha is 0.5 and the scale is DampCurve(0.5). Once m_t reaches m_time
		// with m_forward still true, neither branch runs and the popup stays still.
		if(m_t < m_time && m_forward){
			m_t += Time.deltaTime;
			m_t = Utils.Min(m_t, m_time);
			float v = m_t / m_time;
			float vv = Utils.DampCurve(v);
			
			m_scaleRoot.localScale = Utils.ToVector3(vv);
			m_blocker.alpha = v;
		}
		else if(!m_forward){
			m_t -= Time.deltaTime;
			float v = Utils.Max(m_t / m_time, 0f);
			float vv = Utils.DampCurve(v);
			
			m_scaleRoot.localScale = Utils.ToVector3(vv);
			m_blocker.alpha = v;
			if(m_t <= 0f){
				if(m_onFinish != null){
					// The callback runs before Destroy, in the same frame the scale reaches zero.
					m_onFinish();
				}
				Destroy(gameObject);
			}
		}
	}
	void OnLeave(GameObject go){
		// Only changes direction, and Update does the closing animation. Clicking again while
		// closing does not restart it.
		m_forward = false;

		SoundPlayer.Play("00_System/ClickButton");
	}
	
	public static void Show(string text, Attachment item, VoidDelegate onFinish = null){
		// Passes the attachment's type and parameter to the main overload.
		Show(text, item.m_type, item.m_param, onFinish);
	}
	public static void Show(string text, ItemType type, int param, VoidDelegate onFinish = null){
		GameObject prefab = Resources.Load("Prefabs/Tool/RewardTeller", typeof(GameObject)) as GameObject;
		GameObject obj = UITools.AddGameObject(prefab, GameObject.Find("/UI Root").transform);
		
		UILabel explLabel = obj.transform.Find("Scalable/Explanation").GetComponent<UILabel>();
		explLabel.text = text;
		
		RewardTeller tell = obj.GetComponent<RewardTeller>();
		// Setting this after AddGameObject is fine because m_onFinish is read only in Update when
		// the close finishes.
		tell.m_onFinish = onFinish;
		
		// What param means depends on type. It is a card ID for Card, an amount for Money, Stone,
		// Honor, Exp, Power, Backpack and Friend, an encoded ID-and-level key for Jewelry, and a
		// character ID for Character. Energy ignores it. Any type without a case shows only the
		// explanation text.
		switch(type){
		case ItemType.Card: {
			GameObject pref = Resources.Load<GameObject>("Prefabs/Main/Character/Card");
			GameObject ro = UITools.AddGameObject(pref, obj.transform.Find("Scalable"), new Vector3(0f, -31, 0), new Vector3(0.35f, 0.35f, 0.35f));
			
			Sprite_StaticCard sc = ro.GetComponent<Sprite_StaticCard>();
			sc.gameObject.SetActive(true);
			sc.SetInfo(param);
			sc.HideAllCount();
		} break;
		case ItemType.Money: {
			obj.transform.Find("Scalable/Gold").gameObject.SetActive(true);
			obj.transform.Find("Scalable/Gold/Count").GetComponent<UILabel>().text = param.ToString();
		} break;
		case ItemType.Stone: {
			obj.transform.Find("Scalable/Stone").gameObject.SetActive(true);
			obj.transform.Find("Scalable/Stone/Count").GetComponent<UILabel>().text = param.ToString();
		} break;
		case ItemType.Honor: {
			obj.transform.Find("Scalable/Medal").gameObject.SetActive(true);
			obj.transform.Find("Scalable/Medal/Count").GetComponent<UILabel>().text = param.ToString();
		} break;
		case ItemType.Jewelry: {
			GameObject pref = Resources.Load<GameObject>("Prefabs/Main/Character/Passive");
			GameObject ro = UITools.AddGameObject(pref, obj.transform.Find("Scalable"), new Vector3(0f, -31, 0), new Vector3(0.35f, 0.35f, 0.35f));
			
			Sprite_StaticCard sc = ro.GetComponent<Sprite_StaticCard>();
			Sprite_Jewelry sj = ro.GetComponent<Sprite_Jewelry>();
			sj.gameObject.SetActive(true);
			
			short id, level;
			// The reverse of JewelryData.GetKeyFromIDLevel, used in PassiveDetail, and it splits
			// param back into ID and level.
			JewelryData.GetIDLevelFromKey(param, out id, out level);
			sj.SetInfo(id, level);
		} break;
		case ItemType.Energy: {
			Transform textAnchor = obj.transform.Find("Scalable/Text");
			textAnchor.gameObject.SetActive(true);
			textAnchor.GetComponent<UILabel>().text = "你喝下\n[ffef00]精力藥水[ffffff]\n你的精力[energy]完全回復了。";
		} break;
		case ItemType.Backpack: {
			Transform textAnchor = obj.transform.Find("Scalable/Text");
			textAnchor.gameObject.SetActive(true);
			textAnchor.GetComponent<UILabel>().text = "背包空間 x " + param;
		} break;
		case ItemType.Friend: {
			Transform textAnchor = obj.transform.Find("Scalable/Text");
			textAnchor.gameObject.SetActive(true);
			textAnchor.GetComponent<UILabel>().text = "好友空間 x " + param;
		} break;
		case ItemType.Character: {
			// param is cast to short to use as the character ID.
			CharacterField charField  = DB_Character.GetCharacterFieldByID((short)param);
			Transform textAnchor = obj.transform.Find("Scalable/Text");
			textAnchor.gameObject.SetActive(true);
			textAnchor.GetComponent<UILabel>().text = "新角色\n[ffef00]" + charField.m_name + "[ffffff]\n現在可以使用囉！";
		} break;
		case ItemType.Exp: {
			Transform textAnchor = obj.transform.Find("Scalable/Text");
			textAnchor.gameObject.SetActive(true);
			textAnchor.GetComponent<UILabel>().text = "經驗值 + " + param;
		} break;
		case ItemType.Power: {
			Transform textAnchor = obj.transform.Find("Scalable/Text");
			textAnchor.gameObject.SetActive(true);
			textAnchor.GetComponent<UILabel>().text = "你獲得[energy]" + param;
		} break;
		}
	}

	public static void Show(string text, ActivityCoinSet.CoinType coinType, int param, VoidDelegate onFinish){
		GameObject prefab = Resources.Load("Prefabs/Tool/RewardTeller", typeof(GameObject)) as GameObject;
		GameObject obj = UITools.AddGameObject(prefab, GameObject.Find("/UI Root").transform);

		UILabel explLabel = obj.transform.Find("Scalable/Explanation").GetComponent<UILabel>();
		explLabel.text = text;

		obj.transform.Find("Scalable/Coin").gameObject.SetActive(true);
		// The coin overload uses its own Coin child, with the icon picked from the coin type, and
		// does not go through the ItemType switch.
		obj.transform.Find("Scalable/Coin").GetComponent<UISprite>().spriteName = ActivityCoinSet.ConvertCoinTypeToIconName(coinType);
		obj.transform.Find("Scalable/Coin/Count").GetComponent<UILabel>().text = param.ToString();

		RewardTeller tell = obj.GetComponent<RewardTeller>();
		tell.m_onFinish = onFinish;
	}
	
	VoidDelegate m_onFinish;
		
	/// <summary>
	/// m_time is the open and close duration in seconds. m_t is the time elapsed along it, and
	/// m_forward is true while opening or fully open.
	/// </summary>
	float m_time = 0.5f;
	float m_t = 0f;
	bool m_forward = true;
	Transform m_scaleRoot;
	UIWidget m_blocker;
}
