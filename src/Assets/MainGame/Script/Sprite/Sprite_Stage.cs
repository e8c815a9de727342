/*
 * Builds and runs a stage's pre-battle screen. SetData fills team slots from the stage's slot
 * descriptors, lays them out, animates them in with staggered coroutines, links each slot's target
 * arrow and lists the stage's loot. The confirm handler checks bag space, deck, energy and that
 * every slot is filled, then registers the battle with the server and loads the Battle scene.
 * Leaving, a rival-data failure and disabling the component all back out the same way: the parent
 * node is turned on and, if that succeeds, this node is turned off. Dialog callbacks send the
 * player to store or deck tabs, or buy an energy potion.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Sprite_Stage : Sprite_LevelNode
{
	/// <summary>
	/// Set by OnDisable and acted on by the next Update, which only runs once the component is
	/// enabled again.
	/// </summary>
	private bool m_disabled = false;
	private bool m_stageCompleted = false;
	/// <summary>
	/// Slots filled by SetData, in slot-descriptor order. Their indexes match m_targetsMap and the
	/// order of slot data sent to the server.
	/// </summary>
	private List<Sprite_Slot> m_usedSlotScripts = new List<Sprite_Slot>();
    public HashSet<uint> m_usedTID = new HashSet<uint>();
    public HashSet<uint> m_usedFriendID = new HashSet<uint>();
	
	/// <summary>
	/// Assigned once by SetData; a non-null value makes later SetData calls do nothing.
	/// </summary>
	public DataNodeStage m_dataNode { get; private set; }
	
	public void OnDisable()
	{
		if (m_dataNode != null)
		{
			m_disabled = true;
		}
	}

	private void Update()
	{
		if (m_disabled && m_dataNode != null)
		{
            DataNodeBase parentNode = m_dataNode.m_parent;
			// Back out to the parent node. This node is turned off only if the parent accepted
			// TurnOn, and the flag is cleared either way.
			if (parentNode != null && parentNode.TurnOn())
			{
				m_dataNode.TurnOff();
			}
			m_disabled = false;
		}
	}
	
	public override void SetData(DataNodeBase dataNode)
	{
		// Only the first call sets up the stage; later calls keep the existing slots and loot
		// icons.
		if (m_dataNode != null)
		{
			return;
		}
        m_dataNode = dataNode as DataNodeStage;
		StageData stageData = m_dataNode.m_stageData;
		// Decides whether auto play is unlocked and whether the stage dialog plays before battle.
		m_stageCompleted = stageData.GetCompleted(MainGameRoot.s_playerData, true);
        m_usedTID.Add(MainGameRoot.s_playerData.CurrentCharacterTID);
		transform.Find("Title/Description").GetComponent<UILabel>().text = stageData.m_description;
		
		List<string> targetList = new List<string>();
		int t1Cnt = 0;
		int t2Cnt = 0;
		int fixDataIndex = 0;
		bool playerUsed = false;
		List<Sprite_Slot> team1List = new List<Sprite_Slot>();
		List<Sprite_Slot> team2List = new List<Sprite_Slot>();
		for (int i = 0, imax = stageData.m_slotDescriptors.Count; i < imax; i++)
		{
			CasterSlotType type = stageData.m_slotDescriptors[i];
			int target = stageData.m_targetsMap[i];
			
			FixData fixData = null;
			CharacterData characterData = null;
			object useData = null;
			bool isRival = false;
			// For PvP slots that are not the player's own, a rival handed over by the rank screen
			// is used once and cleared; otherwise one is requested from the server. Only
			// server-fetched rivals are flagged isRival.
			if ((type & CasterSlotType.CST_PvP) != 0 &&
				(type & CasterSlotType.CST_PLAYER) == 0)
			{
				if (Sprite_Rank.s_candidateOpponent != null)
				{
					useData = Sprite_Rank.s_candidateOpponent;
					Sprite_Rank.s_candidateOpponent = null;
				}
				else
				{
					CharacterPackData pvpData = ServerFactory.GetServer().RequestRivalData(MainGameRoot.s_playerGuid);
					if (pvpData == null)
					{
						if (ServerFactory.GetServer().m_lastReqestMessage == ServerReturnType.SRT_Resting)
						{
							string message = ServerFactory.GetServer().RequestServerRestString(Settings.Language.zhTW);
							MessageDialog.Show(message, null);
						}
						else
						{
							MessageDialog.ShowNoOpt("無法取得對戰資訊，\n請重新嘗試。", HandleRivalError);
						}
						// A failed rival request aborts setup. Slots filled before this index stay
						// filled, and no layout, targets or loot are built.
						return;
					}
					useData = pvpData;
					isRival = true;
				}
			}
			else if ((type & CasterSlotType.CST_FIX) != 0)
			{
				// Fixed slots take m_fixDataList entries in order, so the list needs one entry per
				// CST_FIX slot.
				fixData = stageData.m_fixDataList[fixDataIndex];
				useData = fixData;
				fixDataIndex++;
			}
			else if (!playerUsed &&
					 (type & CasterSlotType.CST_PLAYER) != 0)
			{
				// Only the first CST_PLAYER slot gets the current character; any later one gets
				// null data.
				characterData = MainGameRoot.s_playerData.CurrentCharacter;
				useData = characterData;
				playerUsed = true;
			}
			
			Sprite_Slot script = null;
			string targetStr = string.Empty;
			// Slots without CST_TEAM2 go to team 1. Each team's slots are found by running count
			// (T1S0, T1S1, ... or T2S0, ...), so the prefab needs one child per slot.
			if ((type & CasterSlotType.CST_TEAM2) == 0)
			{
				targetStr = "T1S" + t1Cnt;
				script = transform.Find(targetStr).GetComponent<Sprite_Slot>();
				t1Cnt++;
				team1List.Add(script);
			}
			else
			{
				targetStr = "T2S" + t2Cnt;
				script = transform.Find(targetStr).GetComponent<Sprite_Slot>();
				t2Cnt++;
				team2List.Add(script);
			}
			script.SetData(this, i, type, useData, isRival);
			m_usedSlotScripts.Add(script);
			targetList.Add(targetStr);
		}
		// Layout order for up to five slots per team: centre first, then alternating right and
		// left, one step further out each pair.
		List<int> poseList = new List<int>{0, 1, -1, 2, -2};
		float timeWait = 0f;
		int t1Div2 = (t1Cnt - 1) / 2;
		for (int i = 0, imax = team1List.Count; i < imax; i++)
		{
			Transform slot = team1List[i].transform;
			Vector3 pos = slot.localPosition;
			float t1X = 1000f / t1Cnt;
			// Spreads the team over 1000 units starting at -520. With three slots, t1X is about
			// 333.3 and t1Div2 is 1, so slots 0, 1 and 2 land at about -20, 313.3 and -353.3. With
			// two slots they land at -270 and 230.
			slot.localPosition = new Vector3(t1X * 0.5f - 520 + t1X * (poseList[i] + t1Div2), pos.y, pos.z);
			// Each slot starts 0.2 s after the previous one, and timeWait keeps running into team
			// 2 so that team follows team 1.
			StartCoroutine(WaitForSecondsAndGo(timeWait, slot));
			timeWait += 0.2f;
		}
		int t2Div2 = (t2Cnt - 1) / 2;
		for (int i = 0, imax = team2List.Count; i < imax; i++)
		{
			Transform slot = team2List[i].transform;
			Vector3 pos = slot.localPosition;
			float t2X = 1000f / t2Cnt;
			slot.localPosition = new Vector3(t2X * 0.5f - 520 + t2X * (poseList[i] + t2Div2), pos.y, pos.z);
			// Team 2 slots stay hidden until their pop-in coroutine re-activates them.
			slot.gameObject.SetActive(false);
			StartCoroutine(WaitForSecondsAndGo(timeWait, slot));
			timeWait += 0.2f;
		}
		
		for (int i = 0, imax = m_usedSlotScripts.Count; i < imax; i++)
		{
			Sprite_Slot script = m_usedSlotScripts[i];
			int target = stageData.m_targetsMap[i];
			// For each slot, m_targetsMap holds the index of the slot it targets, which is turned
			// into that slot's child name here.
			script.SetTarget(transform.Find(targetList[target]));
			// Arrows stay hidden until WaitForSecondsAndPlayEffect02 shows them, after every slot
			// has started appearing.
			script.SetArrowVisible(false);
		}
		
		UIGrid grid = transform.Find("LootFrame/Grid").GetComponent<UIGrid>();
		GameObject cardPrefab = Resources.Load<GameObject>("Prefabs/Main/Character/Card");
		// A loot table may repeat an id, but each id gets only one icon per table.
		HashSet<int> usedHash = new HashSet<int>();
		foreach (LootTable.TableElement ele in stageData.m_lootTable.m_cardTable)
		{
			if (!usedHash.Contains(ele.m_id))
			{
				GameObject cardIns = UITools.AddGameObject(cardPrefab, grid.transform);
				cardIns.transform.localScale = Utils.ToVector3(0.45f);
				Sprite_StaticCard script = cardIns.GetComponent<Sprite_StaticCard>();
				script.SetInfo(ele.m_id);
				script.HideAllCount();
				// Entries with a drop chance under 10% get the rare-drop effect.
				if (ele.m_probability < 0.1f)
				{
                    GameObject fxObj = Resources.Load<GameObject>("Prefabs/Main/Level/RareDrop");
					UITools.AddGameObject(fxObj, script.transform);
				}
				usedHash.Add(ele.m_id);
			}
		}
		// Cleared so jewelry keys are de-duplicated separately from card ids.
		usedHash.Clear();
		GameObject jewelryPrefab = Resources.Load<GameObject>("Prefabs/Main/Character/Passive");
		foreach (LootTable.TableElement ele in stageData.m_lootTable.m_jewelryTable)
		{
			if (!usedHash.Contains(ele.m_id))
			{
				GameObject jewelryIns = UITools.AddGameObject(jewelryPrefab, grid.transform);
				jewelryIns.transform.localScale = Utils.ToVector3(0.45f);
				Sprite_Jewelry script = jewelryIns.GetComponent<Sprite_Jewelry>();
                // Jewelry loot ids are keys that combine a jewelry id and a level.
                script.SetInfo(JewelryData.GetIDFromKey(ele.m_id), JewelryData.GetLevelFromKey(ele.m_id));
				if (ele.m_probability < 0.1f)
				{
                    GameObject fxObj = Resources.Load<GameObject>("Prefabs/Main/Level/RareDrop");
					UITools.AddGameObject(fxObj, script.transform);
				}
				usedHash.Add(ele.m_id);
			}
		}
		grid.Reposition();
		transform.Find("Loot").GetComponent<UIEventListener>().onPress += OnLootPressed;
		// Fires 0.5 s after the last slot's pop-in is scheduled.
		StartCoroutine(WaitForSecondsAndPlayEffect02(timeWait + 0.5f, transform));
		
		// Auto play is shown locked until the stage has been completed once.
		SetupAutoPlay(MainGameRoot.s_playerSettings.m_autoPlay, !m_stageCompleted);
	}

	/// <summary>
	/// Pops one slot in after its delay, then 0.4 s later plays the impact effect and shakes the
	/// camera.
	/// </summary>
	IEnumerator WaitForSecondsAndGo(float seconds, Transform trans)
	{
		yield return new WaitForSeconds(seconds);
		trans.gameObject.SetActive(true);
		Scalator.Begin(trans.gameObject, 2.5f, 1f, 0.5f, null);
		StartCoroutine(WaitForSecondsAndPlayEffect01(0.4f, trans));
	}
	
	IEnumerator WaitForSecondsAndPlayEffect01(float seconds, Transform trans)
	{
		yield return new WaitForSeconds(seconds);
		UIParticle.Play("Prefabs/Effect/UI/FightingEffects01", trans, null);
		MainGameRoot.ShakeCamera(50.0f, 7.0f, 0.5f, null);
	}
	
	IEnumerator WaitForSecondsAndPlayEffect02(float seconds, Transform trans)
	{
		yield return new WaitForSeconds(seconds);
		foreach (Sprite_Slot slotScript in m_usedSlotScripts)
		{
			slotScript.SetArrowVisible(true);
		}
	}

	/// <summary>
	/// Callback of the rival-error dialog; it backs out to the parent node in the same way as
	/// leaving.
	/// </summary>
	private void HandleRivalError()
	{
        DataNodeBase parentNode = m_dataNode.m_parent;
		if (parentNode != null && parentNode.TurnOn())
		{
			m_dataNode.TurnOff();
		}
	}
	
	public override DataNodeBase GetData()
	{
		return m_dataNode;
	}
	
	/// <summary>
	/// Used to suppress slot effects while the loot frame covers the slots.
	/// </summary>
	public void SetEnableSlotEffects(bool enable)
	{
		foreach (Sprite_Slot script in m_usedSlotScripts)
		{
			script.FXEnable = enable;
		}
	}
	
	/// <summary>
	/// Press-and-hold: the loot frame shows while Loot is pressed and hides on release, and the
	/// grid is re-laid out each time it opens.
	/// </summary>
	private void OnLootPressed(GameObject go, bool val)
	{
		if (val)
		{
			transform.Find("LootFrame/Grid").GetComponent<UIGrid>().Reposition();
		}
		transform.Find("LootFrame").gameObject.SetActive(val);
		SetEnableSlotEffects(!val);
		SoundPlayer.Play(val ? "00_System/On" : "00_System/Off");
	}
	
	/// <summary>
	/// Toggles and saves the auto-play setting, but only for completed stages; otherwise it shows a
	/// hint.
	/// </summary>
	public void OnAutoClicked(GameObject go)
	{
		if (m_stageCompleted)
		{
			MainGameRoot.s_playerSettings.m_autoPlay = !MainGameRoot.s_playerSettings.m_autoPlay;
			MainGameRoot.s_playerSettings.Invalidate();
			SetupAutoPlay(MainGameRoot.s_playerSettings.m_autoPlay, false);
			SoundPlayer.Play(MainGameRoot.s_playerSettings.m_autoPlay ? "00_System/On" : "00_System/Off");
		}
		else
		{
			HintDialog.Show("你需要通關一次才能使用自動戰鬥喔！", null);
		}
	}
	
	private void SetupAutoPlay(bool auto, bool locked)
	{
		// Full colour only when auto play is on and unlocked; otherwise half colour. The lock icon
		// shows while locked.
		transform.Find("Auto").GetComponent<UISprite>().color = (auto && !locked) ? UITools.whiteColor : UITools.halfColor;
		transform.Find("Auto/Lock").gameObject.SetActive(locked);
	}
	
	public void OnLeaveButtonClicked(GameObject gameObj)
	{
		// Clicks are ignored while the node is tweening.
		if (m_tweening)
		{
			return;
		}
        DataNodeBase parentNode = m_dataNode.m_parent;
		if (parentNode != null && parentNode.TurnOn())
		{
			m_dataNode.TurnOff();
		}
	}
	
	public void OnConfirmClicked(GameObject gameObj)
	{
		PlayerData playerData = MainGameRoot.s_playerData;
		// The pre-battle checks run in this order, and the first one that fails shows its dialog
		// and stops. The bag checks use >, so a bag exactly at its limit passes.
		if (playerData.CardCollection.m_count > playerData.CardLimit)
		{
			MessageDialog.Show("你的卡片背包已滿(" + playerData.CardCollection.m_count + "/" + playerData.CardLimit + ")。\n是否要進行背包擴充？",
				OnCardCollectionFull);
			return;
		}
		if (playerData.JewelryCollection.m_count > playerData.JewelryLimit)
		{
			MessageDialog.Show("你的飾品背包已滿。\n請賣出不要的飾品或是合成它們以節省空間。\n(飾品背包的容量將隨著帳號的等級提升。)",
				null);
			return;
		}
		
		// The current character's deck needs at least 10 cards.
		if (playerData.CurrentCharacter.Deck.m_count < 10)
		{
			MessageDialog.Show("進入戰鬥需求牌組張數至少10張，是否轉到牌組編輯畫面？",
				OnDeckTooSmall);
			return;
		}
		if (playerData.CurrentCharacter.m_invalidDeck)
		{
			MessageDialog.Show("你的牌組設定不正確喔，可能是牌張超過上限。\n請重新調整。",
				OnDeckTooSmall);
			return;
		}
		if (playerData.CurrentEnergy < m_dataNode.m_stageData.GetEnergyCost())
		{
			MessageDialog.Show("你的[energy]不足，\n是否要立即花費[stone]1購買能量藥劑？", OnEnergyNotEnough);
			return;
		}
		
		// Every slot must have a portrait assigned; any empty one blocks the battle.
		bool allFilled = true;
		foreach (Sprite_Slot script in m_usedSlotScripts)
		{
			if (script.PortraitScript.m_isEmpty)
			{
				allFilled = false;
			}
		}
		if (allFilled)
		{
			GameData gameData = new GameData();
			gameData.m_stageID = m_dataNode.m_stageData.m_id;
			for (int i = 0, imax = m_usedSlotScripts.Count; i < imax; i++)
			{
				// Slot data is sent in slot order, matching the stage's descriptor indexes.
				gameData.m_slotDataList.Add(m_usedSlotScripts[i].PortraitScript.CreateSlotData());
			}
			GameData registeredGameData = ServerFactory.GetServer().RegisterBattle(MainGameRoot.s_playerGuid, gameData);
			// Registration counts as successful only with a returned game and a seed of 0 or more.
			if (registeredGameData != null &&
				registeredGameData.m_seed > -1)
			{
				SoundPlayer.Play("02_Dungeon/Fight");
				StageData stageData = DB_Level.s_stageDataMap[gameData.m_stageID];
				// Local energy is reduced by the stage cost before the Battle scene loads.
				MainGameRoot.s_playerData.CurrentEnergy -= stageData.GetEnergyCost();
				MainGameRoot.s_gameData = registeredGameData;
				MainGameRoot.s_recoverStep = null;
				// The stage dialog plays, and auto combat stays locked, only until the stage has
				// been cleared once.
				MainGameRoot.s_gameData.m_dialog = m_stageCompleted ? null : m_dataNode.m_stageData.m_dialog;
				MainGameRoot.s_lockAutoCombat = !m_stageCompleted;
				MainGameRoot.LoadScene("Battle");
			}
			else
			{
				// Failure messages depend on the server's last status; any other status shows no
				// dialog.
				ServerReturnType msgType = ServerFactory.GetServer().m_lastReqestMessage;
				if (msgType == ServerReturnType.SRT_TimeOut)
				{
					MessageDialog.Show("連接伺服器逾時，\n請重新嘗試。", null);
				}
				else if (msgType == ServerReturnType.SRT_DataExamFalse)
				{
					MessageDialog.Show("角色資訊驗證失敗。\n是否要重新開啟遊戲？", OnCheckRestart);
				}
				else if (msgType == ServerReturnType.SRT_VersionError)
				{
					MessageDialog.ShowNoOpt("遊戲版本驗證失敗，\n遊戲將重新啟動以進行更新。", OnRestart);
				}
				else if (ServerFactory.GetServer().m_lastReqestMessage == ServerReturnType.SRT_Resting)
				{
					string message = ServerFactory.GetServer().RequestServerRestString(Settings.Language.zhTW);
					MessageDialog.Show(message, null);
				}
			}
		}
		else
		{
			MessageDialog.Show("請於空的欄位中選擇你的隊友", null);
		}
	}

	private void OnCheckRestart(bool value)
	{
		if (value)
		{
			OnRestart();
		}
	}
	
	private void OnRestart()
	{
		MainGameRoot.RestartApplication();
	}

	private void OnCardCollectionFull(bool val) // val: true is OK, false is cancel.
	{
		if (val)
		{
            // On OK, sets the store page to general goods and selects the store's main tab.
            Transform uiTrans = GameObject.Find("/UI Root").transform;
            uiTrans.Find("MainPanel/III_Store").GetComponent<Sprite_Store>().Setup(DB_Goods.GoodsType.General);
            uiTrans.Find("MainOptions/Option03").GetComponent<UIToggle>().value = true;
		}
	}
	
	private void OnDeckTooSmall(bool val) // val: true is OK, false is cancel.
	{
		if (val)
		{
			Transform uiTrans = GameObject.Find("/UI Root").transform;
			uiTrans.Find("MainOptions/Option02").GetComponent<UIToggle>().value = true;
			// Selects the main tab first, then sets the Deck toggle under the character panel 0.1
			// s later.
			StartCoroutine(WaitForSecondAndDo(0.1f, OnDeckTooSmall2));
		}
	}
	
	private void OnDeckTooSmall2()
	{
		Transform uiTrans = GameObject.Find("/UI Root").transform;
		uiTrans.Find("MainPanel/II_Character/Options/Deck").GetComponent<UIToggle>().value = true;
	}

	private void OnEnergyNotEnough(bool val)
	{
		if (val)
		{
			// An energy potion costs one Diamond; with none, the store is offered instead.
			if (MainGameRoot.s_playerData.Diamond < 1)
			{
				MessageDialog.Show("你的[stone]不足，\n是否要立即購買？", OnStoneNotEnough);
				return;
			}
			// Diamond and energy change locally only after the server confirms the purchase; a
			// refusal goes to ServerAccessDeny.
			if (ServerFactory.GetServer().BuyEnergyPotion(MainGameRoot.s_playerGuid))
			{
				MainGameRoot.s_playerData.Diamond--;
				MainGameRoot.s_playerData.FillEnergy();
				MessageDialog.Show("購買成功！", null);
			}
			else
			{
				MainGameRoot.ServerAccessDeny();
			}
		}
	}
	
	private void OnStoneNotEnough(bool val)
	{
		if (val)
		{
			Transform uiTrans = GameObject.Find("/UI Root").transform;
			uiTrans.Find("MainOptions/Option03").GetComponent<UIToggle>().value = true;
		}
	}
	
    /// <summary>
    /// Runs the delegate once after the given delay.
    /// </summary>
    protected IEnumerator WaitForSecondAndDo(float seconds, VoidDelegate something)
    {
        yield return new WaitForSeconds(seconds);
		something();
    }
}
