/*
 * Drives the character creation screen: the player picks a login route (social or guest), browses
 * three characters, enters a name and an optional invite code, and is then sent to the main scene.
 * Social logins first ask the server for a player already bound to that ID, and otherwise the
 * creation panels slide in. m_bindingClickType records the chosen route and must be set before
 * creation, because RequestNewPlayer uses it to bind the new account. All panel state is reached
 * through child paths under this transform, so the names passed to Find must match the prefab
 * hierarchy.
 */
using UnityEngine;
using System.Collections.Generic;
using Soomla.Profile;

public class Sprite_CreateCharacter : MonoBehaviour {
	/// <summary>
	/// Intro and star data per character, indexed by character ID minus one, so the order of the
	/// three Add calls below must match IDs 1, 2 and 3.
	/// </summary>
	List<AdditionInfo> m_infos = new List<AdditionInfo>();
	public class AdditionInfo
	{
		public string m_intro;		
		public string m_element;
		public short m_hard;
		public short m_attack;
		public short m_defense;
		public short m_speed;
	};
	
	void Awake() {
		this.transform.Find("Bind/FB").GetComponent<UIEventListener>().onClick += this.OnFacebook;
		this.transform.Find("Bind/Twitter").GetComponent<UIEventListener>().onClick += this.OnTwitter;
		this.transform.Find("Bind/Guest").GetComponent<UIEventListener>().onClick += this.OnGuest;

		// The register Confirm and Cancel buttons are forced white here, because either choice
		// leads to RequestNewPlayer; the name Confirm button's look is switched by OnInputChange
		// instead.
		Transform tFrame = this.transform.Find("Register/InputCode/Confirm");
		tFrame.GetComponent<UIEventListener>().onClick += this.OnRegisterConfirm;
		tFrame.Find("Sprite").GetComponent<UISprite>().color = Color.white;
		tFrame = this.transform.Find("Register/InputCode/Cancel");
		tFrame.GetComponent<UIEventListener>().onClick += this.OnRegisterCancel;
		tFrame.Find("Sprite").GetComponent<UISprite>().color = Color.white;
		
		this.transform.Find("Character/ArrowL").GetComponent<UIEventListener>().onClick += this.OnShiftLeft;
		this.transform.Find("Character/ArrowR").GetComponent<UIEventListener>().onClick += this.OnShiftRight;
		this.transform.Find("Name/Confirm").GetComponent<UIEventListener>().onClick += this.OnConfirm;
		this.transform.Find("Name").GetComponent<UIInput>().onChange.Add(new EventDelegate(this.OnNameChanged));
		
		// Each stat is a count of filled stars out of the five drawn in SetID.
		m_infos.Add(new AdditionInfo(){
			m_intro = "費利斯主攻自然[nature]屬性的咒語，擅長使用生物進行攻擊，造成長時間的穩定攻擊輸出。\n\n自然屬性具有快速回復行動力的特性，使得玩家每回合可以出比其他玩家更多張的卡片！",
			m_element = "IconNature",
			m_hard = 3,
			m_attack = 2,
			m_defense = 3,
			m_speed = 5});
		
		m_infos.Add(new AdditionInfo(){
			m_intro = "猶尼亞主攻火焰[fire]屬性的咒語，擅長使用法術進行攻擊，造成破壞力強大的傷害。\n\n火焰咒語破壞力為所有屬性最高，上手容易，適合新手玩家使用。",
			m_element = "IconFire",
			m_hard = 1,
			m_attack = 5,
			m_defense = 1,
			m_speed = 3});
		
		m_infos.Add(new AdditionInfo(){
			m_intro = "圖米爾主攻大地[earth]屬性的咒語，擅長用結界輔助，搭配其他咒語進行攻擊。\n\n大地咒語可以幫助你抵禦敵人的攻擊，適合在團隊擔任先鋒，抵擋傷害。也因此上手難度偏高，適合喜歡坦克類型的玩家使用。",
			m_element = "IconEarth",
			m_hard = 5,
			m_attack = 2,
			m_defense = 5,
			m_speed = 2});
	}
	
	void Start () {
		// m_currentID starts at 0, so this call always passes the equality check in SetID and
		// fills the panels with character 2.
		this.SetID(2);
	}

	void OnFacebook(GameObject go)
    {
		if (!SocialBindingTools.GetInstance().IsProcess())
		{
			// Route 1 later makes RequestNewPlayer bind the Facebook ID to a newly created player.
			m_bindingClickType = 1;
			FacebookTools.GetInstance().InitTools(this.CheckFacebookBinding);
		}
    }
	
	void OnTwitter(GameObject go)
    {
		if (!FacebookTools.GetInstance().IsProcess())
		{
			m_bindingClickType = 2;
			SocialBindingTools.GetInstance().Login(Provider.TWITTER, false, this.CheckFacebookBinding);
		}
    }
	
	void OnGuest(GameObject go)
    {
		if (!FacebookTools.GetInstance().IsProcess() && !SocialBindingTools.GetInstance().IsProcess())
		{
			// Route 0 means no social account is bound when the player is created.
			m_bindingClickType = 0;
			this.ShowCreatePanel();
		}
	}
	
	/// <summary>
	/// Shared result callback for both social logins. With a social ID, the server is asked for a
	/// player bound to it: if one exists the player goes straight to the main scene, otherwise the
	/// creation panels are shown. A null or empty ID also falls back to the creation panels, and
	/// m_bindingClickType is kept either way.
	/// </summary>
	void CheckFacebookBinding(BindingType type, string socialID = null)
	{
		if (!string.IsNullOrEmpty(socialID))
		{
			PlayerData playerData = ServerFactory.GetServer().RequestBindingPlayerData(type, socialID);
			if (null != playerData)
			{
				this.CommonLoadMainScene(playerData);
			}
			else
			{
				this.ShowCreatePanel();
			}
		}
		else
		{
			this.ShowCreatePanel();
		}
	}
	
	void ShowCreatePanel()
	{
		// Slides the character, intro and name panels into place and fades the Bind panel out;
		// OnFinishAlphaOut then deactivates it so its buttons take no more clicks.
		TTPosition.Begin(this.transform.Find("Character").gameObject, new Vector3(-359f, 0f, 0f), null, false);
		TTPosition.Begin(this.transform.Find("Intro").gameObject, new Vector3(282f, 0f, 0f), null, false);
		TTPosition.Begin(this.transform.Find("Name").gameObject, new Vector3(252f, -327f, 0f), null, false);
		Alphator.Begin(this.transform.Find("Bind").gameObject, 1f, 0f, 0.4f, this.OnFinishAlphaOut);
	}
	
	void OnFinishAlphaOut() {
		this.transform.Find("Bind").gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Maps a character ID to its m_infos entry: ID 1 is index 0 (IconNature), ID 3 is index 2
	/// (IconEarth); IDs outside 1 to 3 throw.
	/// </summary>
	AdditionInfo GetAdditionInfo(int id) {
		return m_infos[id-1];
	}
	
	/// <summary>
	/// ID of the shown character: 0 until Start selects character 2; the arrow handlers keep it
	/// within 1 to 3 afterwards.
	/// </summary>
	short m_currentID;
	void SetID(short id) {
		// Selecting the same ID again skips all UI work.
		if (m_currentID != id) {			
			m_currentID = id;
			CharacterField field = DB_Character.CharacterMap[id];
			AdditionInfo additionInfo = this.GetAdditionInfo(id);
			
			this.transform.Find("Character/CharPanel/Shifter/CharImage").GetComponent<CharacterAtlasSelector>().SelectByField(field);
			
			// Set Intro
			this.transform.Find("Intro/Desc").GetComponent<UILabel>().text = additionInfo.m_intro;
			this.transform.Find("Intro/Name").GetComponent<UILabel>().text = field.m_name;
			this.transform.Find("Intro/Race").GetComponent<UILabel>().text =DB_Character.ConvertRaceIDToString(field.m_raceID);
			this.transform.Find("Intro/Element").GetComponent<UISprite>().spriteName = additionInfo.m_element;
			
			// Each stat row has five star sprites named 0 to 4, and slot i is lit when i is below
			// the stat: for m_hard 3, slots 0, 1 and 2 show StarOn and slots 3 and 4 show StarOff.
			for (int i=0; i<5; ++i) {
				this.transform.Find("Intro/Difficulty/"+i).GetComponent<UISprite>().spriteName = (i<additionInfo.m_hard) ? "StarOn" : "StarOff";
				this.transform.Find("Intro/Attack/"+i).GetComponent<UISprite>().spriteName = (i<additionInfo.m_attack) ? "StarOn" : "StarOff";
				this.transform.Find("Intro/Defense/"+i).GetComponent<UISprite>().spriteName = (i<additionInfo.m_defense) ? "StarOn" : "StarOff";
				this.transform.Find("Intro/Speed/"+i).GetComponent<UISprite>().spriteName = (i<additionInfo.m_speed) ? "StarOn" : "StarOff";
			}
		}
	}
	
	void OnShiftLeft(GameObject go) {
		// Wraps around: from ID 1, prev is 0, so it becomes 3.
		int prev = m_currentID - 1;
		if (prev<1)
			prev = 3;
		this.SetID((short)prev);
	}
	
	void OnShiftRight(GameObject go) {
		// Wraps around: from ID 3, next is 4, so it becomes 1.
		int next = m_currentID + 1;
		if (next>3)
			next = 1;
		this.SetID((short)next);
	}
	
	/// <summary>
	/// Whether the name Confirm button is currently enabled, so OnInputChange restyles it only when
	/// the label switches between empty and non-empty.
	/// </summary>
	bool m_nameChanged = false;
	void OnNameChanged() {
		this.OnInputChange("Name", ref m_nameChanged);
	}
	
	/// <summary>
	/// Works for any input whose children are laid out as source/Text and source/Confirm. The first
	/// non-empty text enables the Confirm collider, whitens its sprite and turns on its wave and
	/// glow; becoming empty again reverses all of them and greys the sprite to 76/255. Further
	/// typing changes nothing while checkChanged stays true.
	/// </summary>
	void OnInputChange(string source, ref bool checkChanged) {
		string text = this.transform.Find(source+"/Text").GetComponent<UILabel>().text;
		if (!checkChanged && text != string.Empty) {
			checkChanged = true;
			Transform tFrame = this.transform.Find(source+"/Confirm");
			tFrame.GetComponent<BoxCollider2D>().enabled = true;
			tFrame.Find("Sprite").GetComponent<UISprite>().color = Color.white;
			tFrame.Find("Sprite").GetComponent<SineWave>().enabled = true;
			tFrame.Find("Sprite/Glow").gameObject.SetActive(true);
		} else if (checkChanged && text == string.Empty) {
			checkChanged = false;
			Transform tFrame = this.transform.Find(source+"/Confirm");
			tFrame.GetComponent<BoxCollider2D>().enabled = false;
			tFrame.Find("Sprite").GetComponent<UISprite>().color = new Color(76f/255f, 76f/255f, 76f/255f);
			tFrame.Find("Sprite").GetComponent<SineWave>().enabled = false;
			tFrame.Find("Sprite/Glow").gameObject.SetActive(false);
		}
	}
	
	bool m_registerChanged = false;
	
	string m_currentName;
	string m_currRegister;
	
	/// <summary>
	/// Stores the name and opens the Register panel; no player is created until that panel's
	/// Confirm or Cancel is clicked.
	/// </summary>
	void OnConfirm(GameObject go) {
		m_currentName = this.transform.Find("Name/Text").GetComponent<UILabel>().text;
		this.transform.Find("Register").gameObject.SetActive(true);
	}
	
	void OnRegisterConfirm(GameObject go) {
		m_currRegister = this.transform.Find("Register/InputCode/Text").GetComponent<UILabel>().text;
		RequestNewPlayer();
	}
	
	/// <summary>
	/// Cancelling skips the invite code but still creates the player, passing a null code.
	/// </summary>
	void OnRegisterCancel(GameObject go) {
		m_currRegister = null;
		RequestNewPlayer();
	}
	
	/// <summary>
	/// Login route chosen on the Bind panel: 0 guest, 1 Facebook, 2 Twitter; any other non-zero
	/// value is treated as Google.
	/// </summary>
	int m_bindingClickType = 0;
	
	void RequestNewPlayer() {
		
		InviteType inviteType = InviteType.None;
		// A player already tied to this device's unique identifier is reused; then no new player
		// is requested and inviteType stays None.
		PlayerData playerData = ServerFactory.GetServer().RequestUniquePlayerData(SystemInfo.deviceUniqueIdentifier);
		if (null == playerData)
		{
			// inviteType is filled by the server call and reports how the invite code was handled.
			playerData = ServerFactory.GetServer().RequestNewPlayerData(m_currentID, m_currentName, ref inviteType, m_currRegister);
		
			switch(inviteType)
			{
			case InviteType.Fail:
				// A failed request while the server reports SRT_Resting shows the server's rest
				// message instead of the invalid-code message.
				if (ServerFactory.GetServer().m_lastReqestMessage == ServerReturnType.SRT_Resting)
				{
					string value = ServerFactory.GetServer().RequestServerRestString(Settings.Language.zhTW);
					MessageDialog.Show(value, null);
				}
				else
				{
					MessageDialog.Show("無效的邀請碼。", null);
				}
				break;
			case InviteType.Full:
				MessageDialog.Show("玩家的邀請上限已滿。", null);
				break;
			}
		}
		
		if (null != playerData)
		{			
			// Binding is tried only for social routes and only when a social ID is found; a failed
			// bind still lets the player into the game.
			if (m_bindingClickType != 0)
			{
				string socialID = null;
				if (m_bindingClickType == 1)
				{
					socialID = FacebookTools.FBID;
				}
				else if (m_bindingClickType != 0)
				{
					UserProfile userProfile = SoomlaProfile.GetStoredUserProfile(m_bindingClickType == 2 ? Provider.TWITTER : Provider.GOOGLE);
					if (null != userProfile)
					{
						socialID = userProfile.ProfileId;
					}
				}
			
				if (!string.IsNullOrEmpty(socialID))
				{
					int result = (int)ServerFactory.GetServer().RequestBindingAccount(playerData.PlayerGuid,
						m_bindingClickType == 1 ? BindingType.BT_Facebook : m_bindingClickType == 2 ? BindingType.BT_Twitter : BindingType.BT_Google,
						socialID);
					// A non-zero result from the binding request is taken as success and marks the
					// player as bound.
					if (result != 0)
					{
						playerData.SetFlag(PlayerData.Flags.PF_HasBinding);
					}
				}
			}
			
			// Update device information
			PlatformInfo.Platform _platform = Macro.GetPlatformType();
			// Platform, model, OS and device identifier are written before being sent, so a reused
			// player also gets the current device details.
			playerData.SetPlatformInfo(_platform, SystemInfo.deviceModel, SystemInfo.operatingSystem, true, Settings.Language.zhTW);
			playerData.PlayerUid = SystemInfo.deviceUniqueIdentifier;
			
			ServerFactory.GetServer().UpdatePlatformInfo(playerData.PlayerGuid, playerData.PlatformInfo);
			
			this.CommonLoadMainScene(playerData);
		}
		else if (inviteType == InviteType.None)
		{
			MessageDialog.Show("無法向伺服器取得資訊，\n請重新嘗試。", null);
		}
	}
	
	/// <summary>
	/// Hands the player to MainGameRoot, clears pending social login state, syncs tutorial
	/// progress, saves the ID pair locally and loads the main scene. SetPlayerData runs before the
	/// tutorial step, which reads MainGameRoot's static player fields.
	/// </summary>
	void CommonLoadMainScene(PlayerData playerData) {
		MainGameRoot.SetPlayerData(playerData);
			
		SocialBindingTools.GetInstance().CleanUp();
		FacebookTools.GetInstance().FBCancelledLoginNotify();
			
		// Register guide flag to server
		if (null != MainGameRoot.s_playerSettings && MainGameRoot.s_playerSettings.m_tutorialFlag > 0)
		{
			// A stored tutorial flag is sent to the server and its low six bits are set as player
			// flags: a flag of 0x47 sets 0x07.
			ServerFactory.GetServer().RegisterTutorial(MainGameRoot.s_playerGuid, MainGameRoot.s_playerSettings.m_tutorialFlag);
			MainGameRoot.s_playerData.SetFlag((PlayerData.Flags)(MainGameRoot.s_playerSettings.m_tutorialFlag & 0x3F));
		}
			
		// Saves the version, player ID and GUID as JSON at the player data path before the scene
		// change.
		IDPair newIDPair = new IDPair();
		newIDPair.m_version = MainGameRoot.s_version;
		newIDPair.m_playerID = playerData.PlayerID;
		newIDPair.m_guid = playerData.PlayerGuid;
		IOExtensions.SaveJsonData<IDPair>(MainGameRoot.GetPlayerDataPath(), newIDPair);
		MainGameRoot.LoadScene("Main");
	}
}
