/*
 * Shows a character detail window in one of two modes, picked by which static Show overload is
 * used. ShowCharacter is a read-only view with PvP stats, closed by clicking the blocker.
 * ShowUnlockInfo shows the unlock cost with Confirm and Cancel buttons, and reports the choice
 * through a bool callback. Both modes share the general panel, where the Ability and Deck buttons
 * switch tabs using m_viewingDeck, and the character image. The window tween's finish event
 * removes the object only after it has played in reverse.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharacterDetail : MonoBehaviour {
	void Awake(){
		m_tweener = GetComponent<UITweener>();
		m_tweener.onFinished.Add(new EventDelegate(OnFinishLeave));
	
		// Grows the portrait from 2 to 1 over 0.5 seconds, then OnFinishScale adds the bob.
		Scalator.Begin(transform.Find("Character").gameObject, 2f, 1f, 0.5f, OnFinishScale);
	
		transform.Find("General/AbilityButton").GetComponent<UIEventListener>().onClick += OnDetailPart;
		transform.Find("General/DeckButton").GetComponent<UIEventListener>().onClick += OnDeckPart;
	
		transform.Find("General/Deck/Shot").GetComponent<UIEventListener>().onClick += OnShot;

		SoundPlayer.Play("03_Character/CharacterDetail");
	}
	
	public void ShowCharacter(CharacterPackData charPackData){
		// Returns before any state is stored or the window is made active when the pack is null or
		// its ID is not in DB_Character.CharacterMap.
		if(charPackData == null){
			return;
		}

		CharacterData charData = charPackData.m_characterData;
		CharacterField charField = null;
		DB_Character.CharacterMap.TryGetValue(charData.ID, out charField);
		if(charField == null){
			return;
		}

		m_charPackData = charPackData;
		m_charField = charField;

		m_viewingDeck = false;
		RefreshDetail(charData, charPackData.m_level);
		RefreshPvP(charPackData.m_pvpData);
		RefreshImage(charField);
	
		transform.Find("Blocker").GetComponent<UIEventListener>().onClick += OnLeave;
	
		gameObject.SetActive(true);	
		m_tweener.PlayForward();

		// General slides in from the left (x -890 to -458.5) and PvP from the right (x 890 to
		// 458.5), each over 0.3 seconds.
		Translationer.Begin(transform.Find("General").gameObject, new Vector3(-890f, 0f, 1f), new Vector3(-458.5f, 0f, 1f), 0.3f);
		Translationer.Begin(transform.Find("PvP").gameObject, new Vector3(890f, 0f, 1f), new Vector3(458.5f, 0f, 1f), 0.3f);
	}
	public void ShowUnlockInfo(PlayerData playerData, CharacterData charData, short level, bool needUnlock, BoolDelegate onDecide){
		m_playerData = playerData;
		m_needUnlock = needUnlock;
		m_onDecide = onDecide;
		
		// Builds a pack with no PvP data, which is fine here because unlock mode calls
		// RefreshUnlock instead of RefreshPvP.
		m_charPackData = new CharacterPackData();
		m_charPackData.m_characterData = charData;
		m_charPackData.m_level = level;
		m_charPackData.m_playerID = playerData.PlayerID;
		m_charPackData.m_pvpData = null;
		
		CharacterField charField = null;

		DB_Character.CharacterMap.TryGetValue(charData.ID, out charField);

		m_charField = charField;
		
		m_viewingDeck = false;
		RefreshDetail(charData, level);
		RefreshUnlock(playerData, charField, charData.Slot, needUnlock);
		RefreshImage(charField);
		
		// Turns off the blocker's collider, so clicking outside does not close the window. Only
		// Confirm or Cancel can close it, which means m_onDecide is always called before the
		// window goes away.
		transform.Find("Blocker").GetComponent<BoxCollider2D>().enabled = false;
		transform.Find("Unlock/Confirm").GetComponent<UIEventListener>().onClick += OnConfirm;
		transform.Find("Unlock/Cancel").GetComponent<UIEventListener>().onClick += OnCancel;
		
		gameObject.SetActive(true);	
		m_tweener.PlayForward();
		
		Translationer.Begin(transform.Find("General").gameObject, new Vector3(-890f, 0f, 1f), new Vector3(-458.5f, 0f, 1f), 0.3f);
		Translationer.Begin(transform.Find("Unlock").gameObject, new Vector3(890f, 0f, 1f), new Vector3(458.5f, 0f, 1f), 0.3f);
	}
	
	void OnConfirm(GameObject go){
		if(m_needUnlock){
			// The cost text adds gold only when it is above zero and stone only when it is above
			// zero. A cost of 0 gold and 50 stone therefore shows just the stone part. The
			// dialog's answer goes to OnConfirmConfirm.
			Currency cost = m_charField.GetUnlockCost(m_charPackData.m_characterData.Slot);
			
			string text = "你確定要解鎖這個角色嗎？\n這將花費你\n";
			if(cost.m_gold > 0L){
				text += "[gold]" + cost.m_gold;
			}
			if(cost.m_stone > 0){
				text += "[stone]" + cost.m_stone;
			}
			
			MessageDialog.Show(text, OnConfirmConfirm);
		}
		else{
			// No currency is spent in this case, so it skips the dialog and acts as though the
			// player said yes.
			OnConfirmConfirm(true);
		}
	}
	void OnCancel(GameObject go){
		m_onDecide(false);
		m_tweener.PlayReverse();
	}
	
	/// <summary>
	/// A false answer from the dialog does nothing, so the window stays open and the player can
	/// still pick Confirm or Cancel.
	/// </summary>
	void OnConfirmConfirm(bool val){
		if(val){
			m_onDecide(true);
			m_tweener.PlayReverse();
		}
	}
	void RefreshDetail(CharacterData charData, short level){
		Transform genAnc = transform.Find("General");
		genAnc.Find("Ability").gameObject.SetActive(true);
		genAnc.Find("Deck").gameObject.SetActive(false);
		
		UITools.AdjustColor(genAnc.Find("AbilityButton").gameObject, UITools.whiteColor);
		UITools.AdjustColor(genAnc.Find("DeckButton").gameObject, UITools.grayColor);
		
		// A level of 0 shows an empty label instead of "Lv 0".
		genAnc.Find("Ability/Level").GetComponent<UILabel>().text = level == 0 ? string.Empty : "Lv " + level;
		genAnc.Find("Ability/Nickname").GetComponent<UILabel>().text = charData.Nickname;
		
		string ability = string.Empty;
		CharacterAttribute attr = charData.ConvertTalentToAttribute(null);
		// There is one value per line, and the extra blank line after actions-per-turn separates
		// the three general stats from the five element capacities.
		ability = attr.GetCarryLimit() + "\n" +
					 attr.GetLife() + "\n" +
					 attr.GetActionPerTurn() + "\n\n" +
					 attr.GetNatureCapacity() + "\n" +
					 attr.GetFireCapacity() + "\n" +
					 attr.GetEarthCapacity() + "\n" +
					 attr.GetWaterCapacity() + "\n" +
					 attr.GetDarkCapacity();
		genAnc.Find("Ability/RightLabel").GetComponent<UILabel>().text = ability;
		
		m_viewingDeck = false;
	}
	void RefreshDeck(DeckData deckData){
		Transform genAnc = transform.Find("General");
		genAnc.Find("Ability").gameObject.SetActive(false);
		genAnc.Find("Deck").gameObject.SetActive(true);
		
		UITools.AdjustColor(genAnc.Find("DeckButton").gameObject, UITools.whiteColor);
		UITools.AdjustColor(genAnc.Find("AbilityButton").gameObject, UITools.grayColor);
		
		// The deck grid is built only on the first switch to the Deck tab. Later switches just
		// show the existing cards, so the deck shown is the one from the first call.
		if(!m_initializedDeck){
			UIGrid deckGrid = genAnc.Find("Deck/Scroll/Grid").GetComponent<UIGrid>();
			
			GameObject cardPrefab = Resources.Load<GameObject>("Prefabs/Main/Character/Card");
		
			// Each entry maps a card ID (key) to the number of copies (value). Every card is shown
			// at 0.36 scale, and Reposition lays the grid out once they are all added.
			foreach(KeyValuePair<int, int> pair in deckData.m_cardIDMap){
				GameObject cardObj = UITools.AddGameObject(cardPrefab, deckGrid.transform);
			
				Sprite_StaticCard sprc = cardObj.GetComponent<Sprite_StaticCard>();
				sprc.SetInfo(pair.Key);
				sprc.SetCount(pair.Value);
				sprc.HideSubInfo();
				sprc.transform.localScale = Utils.ToVector3(0.36f);
			}		
			deckGrid.Reposition();
			m_initializedDeck = true;
		}
		
		m_viewingDeck = true;
	}

	void RefreshPvP(PvPData pvpData){
		Transform pvpAnc = transform.Find("PvP");
		pvpAnc.gameObject.SetActive(true);
		transform.Find("Unlock").gameObject.SetActive(false);

		// A FightCharTID of 0 means the character is not registered for PvP, so a fixed label
		// replaces the score-based title.
		pvpAnc.Find("Title").GetComponent<UILabel>().text = pvpData.FightCharTID == 0u ? "未註冊" : Functions.GetTitleFromScore(pvpData.m_score);
		pvpAnc.Find("Rank/Text").GetComponent<UILabel>().text = pvpData.m_score.ToString();
		pvpAnc.Find("Season/Win/Text").GetComponent<UILabel>().text = pvpData.m_seasonWin.ToString();
		pvpAnc.Find("Season/Lose/Text").GetComponent<UILabel>().text = pvpData.m_seasonLose.ToString();
		pvpAnc.Find("Total/Win/Text").GetComponent<UILabel>().text = pvpData.m_win.ToString();
		pvpAnc.Find("Total/Lose/Text").GetComponent<UILabel>().text = pvpData.m_lose.ToString();
		pvpAnc.Find("Medal/Text").GetComponent<UILabel>().text = pvpData.Honor.ToString();
	}

	void RefreshUnlock(PlayerData playerData, CharacterField charField, short slot, bool needUnlock){
		Transform unlockAnc = transform.Find("Unlock");
		unlockAnc.gameObject.SetActive(true);
		transform.Find("PvP").gameObject.SetActive(false);
		
		if(needUnlock){
			Currency playerOwns = playerData.CurrencyOwned;
			Currency cost = charField.GetUnlockCost(slot);
			unlockAnc.Find("Currency/Gold/Label").GetComponent<UILabel>().text = playerOwns.m_gold.ToString();
			unlockAnc.Find("Currency/Stone/Label").GetComponent<UILabel>().text = playerOwns.m_stone.ToString();
			unlockAnc.Find("Cost/Gold/Label").GetComponent<UILabel>().text = cost.m_gold.ToString();
			unlockAnc.Find("Cost/Stone/Label").GetComponent<UILabel>().text = cost.m_stone.ToString();
			
			// When the player cannot afford the cost, Confirm loses its collider and is tinted
			// dark grey (0.2) so it cannot be clicked. Cancel remains the only way out.
			if(!playerOwns.GreaterOrEqualThan(cost)){
				unlockAnc.Find("Confirm").GetComponent<BoxCollider2D>().enabled = false;
				unlockAnc.Find("Confirm").GetComponent<UISprite>().color = new Color(0.2f, 0.2f, 0.2f);
			}
		}
		else{
			// Free unlocks hide both currency rows.
			unlockAnc.Find("Currency").gameObject.SetActive(false);
			unlockAnc.Find("Cost").gameObject.SetActive(false);
		}
	}

	void RefreshImage(CharacterField charField){
		Transform charAnc = transform.Find("Character");
		charAnc.Find("Image").GetComponent<CharacterAtlasSelector>().SelectByField(charField);
		
		charAnc.Find("Name").GetComponent<UILabel>().text = charField.m_name;
		charAnc.Find("Race").GetComponent<UILabel>().text = DB_Character.ConvertRaceIDToString(charField.m_raceID);
	}
	
	void OnDetailPart(GameObject go){
		// Each tab handler refreshes only when it would actually switch tabs, so clicking the
		// active tab again does nothing.
		if(m_viewingDeck){
			RefreshDetail(m_charPackData.m_characterData, m_charPackData.m_level);
		}
	}
	void OnDeckPart(GameObject go){
		if(!m_viewingDeck){
			RefreshDeck(m_charPackData.m_characterData.Deck);
		}
	}
	void OnShot(GameObject go){
		// Passes this window's z so the deck view can place itself relative to it.
		Sprite_DeckShow.Show(m_charPackData.m_characterData, m_charPackData.m_level, transform.localPosition.z);
	}
	void OnFinishScale(){
		SineWave sw = transform.Find("Character").gameObject.AddComponent<SineWave>();
		sw.m_amplify = 5f;
		sw.m_frequency = 0.2f;
		sw.m_horizontal = false;
	}
	
	void OnLeave(GameObject gameObj){
		m_tweener.PlayReverse();
	}
	void OnFinishLeave(){
		// The forward (opening) finish needs no action here because the portrait scale-in is
		// started separately in Awake.
		if(m_tweener.direction == AnimationOrTween.Direction.Reverse){
			UITools.RemoveGameObject(gameObject);
		}
	}
	
	public static void Show(CharacterPackData charPackData){
		GameObject prefObj = Resources.Load<GameObject>("Prefabs/Main/Character/CharacterDetail");
		GameObject obj = UITools.AddGameObject(prefObj, GameObject.Find("/UI Root").transform);
		CharacterDetail detail = obj.GetComponent<CharacterDetail>();
		detail.ShowCharacter(charPackData);
	}
	
	public static void Show(PlayerData playerData, CharacterData charData, short level, bool needUnlock, BoolDelegate onDecide){
		GameObject prefObj = Resources.Load<GameObject>("Prefabs/Main/Character/CharacterDetail");
		GameObject obj = UITools.AddGameObject(prefObj, GameObject.Find("/UI Root").transform);
		CharacterDetail detail = obj.GetComponent<CharacterDetail>();
		detail.ShowUnlockInfo(playerData, charData, level, needUnlock, onDecide);
	}

	UITweener m_tweener;
	
	bool m_viewingDeck;
	bool m_initializedDeck;
	
	PlayerData m_playerData;
	CharacterPackData m_charPackData;
	CharacterField m_charField;
	
	bool m_needUnlock;
	BoolDelegate m_onDecide;
}
