/*
 * Runs the mode-selection screen and does three things. It rotates an advert image among the
 * active roll activities. It keeps the lucky-wheel button and its countdown in step with wheel
 * availability. It sends Campaign, Activity and PvP clicks to child data nodes after checking the
 * backpack and deck. Awake wires the advert and wheel controls, and SetData wires the mode buttons
 * once. Update polls every frame. The first advert pick comes after 2 seconds, then one every 7.5
 * seconds, and a new swap never starts while the previous one is still running.
 */
using UnityEngine;
using System.Collections;

public class Sprite_Mode : Sprite_LevelNode
{	
	/// <summary>
	/// Set once by SetData; later SetData calls are ignored, so the mode buttons never get their
	/// listeners twice.
	/// </summary>
	DataNodeMode m_dataNode = null;
	/// <summary>
	/// Activity whose advert is shown; null while the "Default" advert is shown, which also makes
	/// OnDetailClicked do nothing.
	/// </summary>
	ActivityField m_currentActivity;
	/// <summary>
	/// True while an ImageSwapper transition runs; only OnFinishRoll clears it.
	/// </summary>
	bool m_rolling = false;
	/// <summary>
	/// Cached wheel state; Update restyles the wheel UI only when a fresh check differs from this.
	/// </summary>
	bool m_allowWheel;
	
	/// <summary>
	/// Seconds until the next advert pick; it starts at 2 and is reset to 7.5 after each pick.
	/// </summary>
	float m_timer = 2.0f;
	
	// Use this for initialization
	void Awake() 
	{
		//Advert
		transform.Find ("Advert").GetComponent<LongPressListener>().m_onClick += OnAdvertClicked;
		// A long press on the advert and its Button both open the activity details.
		transform.Find ("Advert").GetComponent<LongPressListener>().m_onLongPress += OnDetailClicked;
		transform.Find ("Advert/Button").GetComponent<UIEventListener>().onClick += OnDetailClicked;
		transform.Find ("Advert/Panel/Image").GetComponent<UI2DSprite>().sprite2D 
			= ExternalLoader.LoadSprite("Advert", "Default", 512, 512, ExternalLoader.ImageType.JPG);
		
		//Wheel
		transform.Find ("Wheel/Node/Button").GetComponent<UIEventListener>().onClick = OnBeginWheel;
		// Stored inverted on purpose, so the first Update sees a mismatch and applies the right
		// colour, animation and countdown visibility.
		m_allowWheel = !MainGameRoot.s_playerData.m_bonusData.CheckAllowWheel(System.DateTime.UtcNow);
	}
	
	void Update()
	{
		// The timer keeps counting during a roll, so it stays negative and the pick happens on the
		// first frame after OnFinishRoll.
		m_timer -= Time.deltaTime;
		
		//Advert
		if (m_timer < 0 && !m_rolling)
		{
			//Get a random activity advert.
			System.Collections.Generic.List<ActivityField> actives = DB_Activity.GetActiveActivities(System.DateTime.UtcNow, ActivityField.ActivityType.Roll);
			string result = "Default";
			ActivityField target = null;
			if (actives.Count > 0)
			{
				// Example: with 3 active activities and Next() returning 10, the index is 10 % 3 =
				// 1.
				int index = MainGameRoot.s_rng.Next() % actives.Count;
				target = actives[index];
				result = target.m_activityName;
			}
			
			//Proceed if actual change is required.
			if (m_currentActivity == null || !result.Equals(m_currentActivity.m_activityName))
			{
				// The remainder picks one of the Style values 0 to 3.
				ImageSwapper.Style style = (ImageSwapper.Style)(MainGameRoot.s_rng.Next() % 4);
				
				ImageSwapper.Begin(transform.Find ("Advert/Panel/Image").gameObject, result, style, 1.0f, OnFinishRoll);
				m_currentActivity = target;
				m_rolling = true;
			}
			
			// Reset whether or not a swap started.
			m_timer = 7.5f;
		}
		
		//Wheel
		bool currentWheelStatus = MainGameRoot.s_playerData.m_bonusData.CheckAllowWheel(System.DateTime.UtcNow);
		if (m_allowWheel != currentWheelStatus)
		{
			if (currentWheelStatus)
			{
				transform.Find ("Wheel/Node/Button").GetComponent<UISprite>().color = UITools.whiteColor;
				transform.Find ("Wheel/Node").GetComponent<Animation>().Play();
				transform.Find ("Wheel/Time").gameObject.SetActive(false);
				m_allowWheel = true;
			}
			else
			{
				transform.Find ("Wheel/Node/Button").GetComponent<UISprite>().color = UITools.grayColor;
				transform.Find ("Wheel/Node").GetComponent<Animation>().Stop();
				transform.Find ("Wheel/Time").gameObject.SetActive(true);
				m_allowWheel = false;
			}
		}
		
		if (!m_allowWheel)
		{
			// Remaining cooldown is the last spin plus the cooldown minus now. Only the Hours,
			// Minutes and Seconds parts are printed, so 1 day 2 h 3 m 4 s shows as 02:03:04.
			System.TimeSpan time = MainGameRoot.s_playerData.m_bonusData.LastWheelTime + Settings.BONUSDATA_WHEEL_COOLDOWN - System.DateTime.UtcNow;
			string text = string.Format ("{0:00}:{1:00}:{2:00}", time.Hours, time.Minutes, time.Seconds);
			transform.Find ("Wheel/Time").GetComponent<UILabel>().text = text;
		}
	}
	
	void OnBeginWheel(GameObject go)
	{
		// Checks again at click time instead of trusting m_allowWheel, which is refreshed only in
		// Update.
		if (MainGameRoot.s_playerData.m_bonusData.CheckAllowWheel(System.DateTime.UtcNow))
		{
			GameObject rouletteMenu = MainGameRoot.s_ab_Widget.LoadAsset<GameObject>("LuckyWheel");
			UITools.AddGameObject(rouletteMenu, GameObject.Find("/UI Root").transform);
		}
	}
	
	void OnFinishRoll()
	{
		m_rolling = false;
	}
	
	public override void SetData(DataNodeBase dataNode)
	{
		if (m_dataNode != null)
	        return;

	    m_dataNode = (DataNodeMode)dataNode;
		
		transform.Find ("Campaign").GetComponent<UIEventListener>().onClick += OnCampaignClicked;
		transform.Find ("Activity").GetComponent<UIEventListener>().onClick += OnActivityClicked;
		transform.Find ("PvP").GetComponent<UIEventListener>().onClick += OnPvPClicked;	
		
		// A FightCharTID of 0 puts an exclamation mark on the PvP button.
		if (MainGameRoot.s_playerData.m_pvpData.FightCharTID == 0)
		{
			Exclamation.AttachTo(transform.Find("PvP").gameObject, 14);
		}
	}

	public override DataNodeBase GetData()
	{
		return m_dataNode;
	}
	
	/// <summary>
	/// Runs the checks in order, shows the message for the first one that fails and returns false.
	/// A count equal to its limit passes, and a deck of exactly 10 cards passes.
	/// </summary>
	bool CheckBackpack()
	{
		PlayerData playerData = MainGameRoot.s_playerData;
		
		if (playerData.CardCollection.m_count > playerData.CardLimit)
		{
			MessageDialog.Show("你的卡片背包已滿(" + playerData.CardCollection.m_count + "/" + playerData.CardLimit + ")。\n是否要進行背包擴充？", OnCardCollectionFull);
			return false;
		}
		
		if (playerData.JewelryCollection.m_count > playerData.JewelryLimit)
		{
			MessageDialog.Show("你的飾品背包已滿。\n請賣出不要的飾品或是合成它們以節省空間。\n(飾品背包的容量將隨著帳號的等級提升。)", null);
			return false;
		}
		
		if (playerData.CurrentCharacter.Deck.m_count < 10)
		{
			MessageDialog.Show("進入戰鬥需求牌組張數至少10張，是否轉到牌組編輯畫面？", OnDeckTooSmall);
			return false;
		}
			
		if (playerData.CurrentCharacter.m_invalidDeck)
		{
			// An invalid deck uses the same callback as a small deck, so confirming opens the deck
			// editor.
			MessageDialog.Show("你的牌組設定不正確喔，可能是牌張超過上限。\n請重新調整。", OnDeckTooSmall);
			return false;
		}
		
		return true;
	}
	void OnCardCollectionFull(bool val)
	{
		//Let player go to store
		if (val)
		{
			Transform UIRoot = GameObject.Find("/UI Root").transform;
			// Sets the store to general goods before selecting the store tab.
			UIRoot.Find("MainPanel/III_Store").GetComponent<Sprite_Store>().Setup(DB_Goods.GoodsType.General);
			UIRoot.Find("MainOptions/Option03").GetComponent<UIToggle>().value = true;
		}
	}
	void OnDeckTooSmall(bool val)
	{
		//Send him to deck edit
		if (val)
		{
			Transform UIRoot = GameObject.Find("/UI Root").transform;
			UIRoot.Find("MainOptions/Option02").GetComponent<UIToggle>().value = true;
			// Selects the Option02 tab now and the Deck sub-toggle 0.1 seconds later, through
			// OnDeckTooSmall2.
			StartCoroutine(WaitForSecondAndDo(0.1f, OnDeckTooSmall2));
		}
	}
	void OnDeckTooSmall2()
	{
		Transform UIRoot = GameObject.Find("/UI Root").transform;
		UIRoot.Find ("MainPanel/II_Character/Options/Deck").GetComponent<UIToggle>().value = true;
	}
	protected IEnumerator     WaitForSecondAndDo(float seconds, VoidDelegate something)
    {
       yield return new WaitForSeconds(seconds);
       something();
    }
	
	
	public void OnCampaignClicked(GameObject gameObj)
	{
		if (!CheckBackpack())
			return;
		
		DataNodeBase dataNode = m_dataNode.FindChild(DataNodeMode.ModeType.CAMPAIGN);
		// This node turns off only if the child turned on, so a failed switch leaves the mode
		// screen active.
		if (dataNode.TurnOn())
		{
			m_dataNode.TurnOff();
		}
	}
	public void OnActivityClicked(GameObject gameObj)
	{
		if (!CheckBackpack())
			return;
		
		DataNodeBase dataNode = m_dataNode.FindChild(DataNodeMode.ModeType.ACTIVITY);
		if (dataNode.TurnOn())
		{
			m_dataNode.TurnOff();
		}
	}
	public void OnPvPClicked(GameObject gameObj)
	{
		if (!CheckBackpack())
			return;
		
		DataNodeBase dataNode = m_dataNode.FindChild(DataNodeMode.ModeType.PVP);
		if (dataNode.TurnOn())
		{
			m_dataNode.TurnOff();
		}
	}
	
	void OnAdvertClicked(GameObject go)
	{
		// Zeroing the timer makes the next Update pick a new advert at once, unless a swap is
		// still running.
		m_timer = 0;
	}
	
	void OnDetailClicked(GameObject go)
	{
		if (m_currentActivity != null)
		{
			HintDialog.Show(m_currentActivity.m_title + "\n\n" + m_currentActivity.m_description, null);
		}
	}
}
