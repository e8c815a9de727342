/*
 * Shows the player's reinforcement character with its level, current experience and collectable
 * experience, and lets the player replace it or spend the collected experience. Each time the
 * panel is enabled it reads the reinforcement data from the player data and draws either the
 * character or an empty slot. Buttons wired in Start open an ally selector, start a level-up or
 * show the rules. Choosing a character registers it with the server, after a confirm dialog where
 * needed, then redraws. Level-up asks the server for the gained experience, then a coroutine
 * animates the bars while user input is locked, and finally collects the experience and redraws.
 */
using UnityEngine;
using System;

public class Sprite_Reinforce : MonoBehaviour
{
	/// <summary>
	/// Selector opened from the portrait frame; it is kept so that it can be destroyed if this
	/// panel is disabled while it is open, and it is cleared once a result arrives.
	/// </summary>
	private Sprite_AllySelector m_selector = null;
	/// <summary>
	/// Character TID waiting on the confirm dialog; 0 means the reinforcement is being cleared.
	/// </summary>
	private uint charTID;
	private DateTime m_lastUpdateTime = TimeUtility.StandardDateTime;

	void Start()
	{
		transform.Find("LevelUp").GetComponent<UIEventListener>().onClick = OnLevelUp;
		transform.Find("Frame").GetComponent<UIEventListener>().onClick = OnCharacterSelecting;
		transform.Find("Rule").GetComponent<UIEventListener>().onClick = OnRule;
	}

	void OnEnable()
	{
		// Redraws on every enable, so changes made while the panel was hidden show up when it
		// reopens.
		RefreshAll();
	}

	void OnDisable()
	{
		if (m_selector != null)
		{
			Destroy(m_selector.gameObject);
			m_selector = null;
		}
	}

	private void RefreshAll()
	{
		CharacterData charData = MainGameRoot.s_playerData.ReinforceData;
		CharacterIDData idData = MainGameRoot.s_playerData.ReinforceIDData;
		// Both the character data and the ID data are needed; if either is missing, the slot is
		// drawn empty.
		if (charData != null && idData != null)
		{
			SetCharacter(idData, charData);
		}
		else
		{
			SetEmpty();
		}
	}

	private void RefreshExp()
	{
		if (MainGameRoot.s_playerData.SocialData.m_reinforceTID > 0 &&
			(DateTime.UtcNow + Settings.REINFORCE_COOLDOWN) > m_lastUpdateTime)
		{
			// 伺服器查詢援軍經驗值
			int exp = ServerFactory.GetServer().RequestReinforceExp(MainGameRoot.s_playerGuid);
			// A result of -1 marks a failed request; 0 or more replaces the stored collectable
			// experience, which SetCharacter then reads.
			if (exp > -1)
			{
				// 更新可收取經驗值
				MainGameRoot.s_playerData.SocialData.m_expGain = exp;
			}
			else
			{
				MainGameRoot.ShowServerError();
			}
		}
	}

	private void SetCharacter(CharacterIDData idData, CharacterData charData)
	{
		// 取出援軍經驗值
		RefreshExp();

		// 參數設定
		transform.Find("Name").GetComponent<UILabel>().text = charData.Nickname;
		transform.Find("Level").GetComponent<UILabel>().text = idData.Level.ToString();
		transform.Find("Select").gameObject.SetActive(false);

		transform.Find("Frame/Portrait").GetComponent<UISprite>().spriteName =
			DB_Character.CharacterMap[charData.ID].m_resourceName;

		int currentExp = idData.CurrentExp;
		int levelupExp = idData.LevelUpExp;
		int expGain = MainGameRoot.s_playerData.SocialData.m_expGain;

		transform.Find("CurrentExp").gameObject.SetActive(true);
		// For example, 30 of 120 experience gives a bar at 0.25.
		transform.Find("CurrentExp/ProgressBar").GetComponent<UIProgressBar>().value = (float)currentExp / (float)(levelupExp);
		transform.Find("CurrentExp/Number").GetComponent<UILabel>().text = currentExp + "/" + levelupExp;

		transform.Find("GainExp").gameObject.SetActive(true);
		// Here the gain bar is only full or empty; partial values appear only during the level-up
		// animation.
		transform.Find("GainExp/ProgressBar").GetComponent<UIProgressBar>().value = expGain > 0 ? 1f : 0f;
		transform.Find("GainExp/Number").GetComponent<UILabel>().text = expGain.ToString();

		transform.Find("LevelUp").gameObject.SetActive(expGain > 0);
	}

	private void SetEmpty()
	{
		transform.Find("Name").GetComponent<UILabel>().text = string.Empty;
		transform.Find("Level").GetComponent<UILabel>().text = string.Empty;
		transform.Find("Select").gameObject.SetActive(true);
		transform.Find("Frame/Portrait").GetComponent<UISprite>().spriteName = "Unknown";

		transform.Find("CurrentExp").gameObject.SetActive(false);
		transform.Find("GainExp").gameObject.SetActive(false);
		transform.Find("LevelUp").gameObject.SetActive(false);
	}

	private void OnLevelUp(GameObject go)
	{
		int expGain = ServerFactory.GetServer().GainReinforceExp(MainGameRoot.s_playerGuid);
		// Input stays locked until LevelingUp ends, so no other button can act during the
		// animation.
		if (expGain > -1)
		{
			MainGameRoot.LockUserControl();
			StartCoroutine(LevelingUp(expGain, 1f));
		}
		else
		{
			MainGameRoot.ShowServerError();
		}
	}

	private System.Collections.IEnumerator LevelingUp(int expGain, float timePerLevel)
	{
		CharacterIDData idData = MainGameRoot.s_playerData.ReinforceIDData;

		UIProgressBar currentExpBar = transform.Find("CurrentExp/ProgressBar").GetComponent<UIProgressBar>();
		UILabel currentExpLabel = transform.Find("CurrentExp/Number").GetComponent<UILabel>();
		UIProgressBar gainExpBar = transform.Find("GainExp/ProgressBar").GetComponent<UIProgressBar>();
		UILabel gainExpLabel = transform.Find("GainExp/Number").GetComponent<UILabel>();

		UILabel currentLevel = transform.Find("Level").GetComponent<UILabel>();
		Transform frame = transform.Find("Frame");

		float expLeft = (float)expGain;
		float currentExp = (float)idData.CurrentExp;
		float levelUpExp = (float)idData.LevelUpExp;
		int level = idData.Level;
		// The reinforcement cannot rise above the account level; experience still left when that
		// level is reached is discarded.
		int maxLevel = MainGameRoot.s_playerData.Level;

		int handle = SoundPlayer.PlayLoop("01_Main/Exp");

		while (expLeft > 0f && level < maxLevel)
		{
			// Each frame uses a share of the current level's requirement, so each level takes
			// about timePerLevel seconds: with levelUpExp 100, timePerLevel 1 and a 0.02 s frame,
			// 2 experience moves per frame.
			float usedExpThisFrame = levelUpExp * Time.deltaTime / timePerLevel;
			if (expLeft > usedExpThisFrame)
			{
				currentExp += usedExpThisFrame;
				expLeft -= usedExpThisFrame;
			}
			else
			{
				currentExp += expLeft;
				expLeft = 0f;
			}

			// Overflow carries into the next level: 105 against a requirement of 100 becomes the
			// next level with 5 experience, and the requirement is reloaded from the level curve.
			if (currentExp > levelUpExp)
			{
				currentExp -= levelUpExp;
				level++;
				currentLevel.text = level.ToString();
				levelUpExp = DB_Curve.GetLevelUpExp(level);
				UIParticle.Play("Prefabs/Effect/UI/UpgradeHead", frame);

				// At the cap the bar resets to empty and the loop ends on its next check.
				if (level == maxLevel)
				{
					expLeft = 0f;
					currentExp = 0f;
				}
			}

			currentExpBar.value = currentExp / levelUpExp;
			currentExpLabel.text = Utils.FloorToInt(currentExp) + "/" + Utils.FloorToInt(levelUpExp);
			gainExpBar.value = expLeft / expGain;
			gainExpLabel.text = Utils.FloorToInt(expLeft).ToString();

			yield return null;
		}

		// The animation only changes the display; the experience goes into the character here.
		// SetCharacter then redraws from the updated data and fetches the gain from the server
		// again.
		MainGameRoot.s_playerData.SocialData.CollectExp(MainGameRoot.s_playerData);
		SetCharacter(idData, MainGameRoot.s_playerData.ReinforceData);
		SoundPlayer.StopLoopByHandle(handle);
		MainGameRoot.UnlockUserControl();
	}

	private void OnCharacterSelecting(GameObject go)
	{
		// The selector is parented beside this panel rather than under it, and lists only owned
		// characters.
		GameObject obj = Resources.Load("Prefabs/Main/Level/AllySelector", typeof(GameObject)) as GameObject;
		GameObject inst = UITools.AddGameObject(obj, transform.parent);
		m_selector = inst.GetComponent<Sprite_AllySelector>();
		m_selector.RegisterResult(OnFinishSelectCharacter);
		m_selector.SetMode(Sprite_AllySelector.Mode.OwnedOnly, true, null);
	}

	private void OnFinishSelectCharacter(CharacterData charData, bool friend, uint playerID)
	{
		uint currentTID = MainGameRoot.s_playerData.SocialData.m_reinforceTID;
		if (charData != null)
		{
			if (charData.m_invalidDeck)
			{
				MessageDialog.Show("該角色牌組空間有誤，請選擇其他角色。");
			}
			else
			{
				// Picking one of the player's own characters that differs from the current one:
				// replacing an existing reinforcement needs confirmation because gathered
				// experience is reset, while an empty slot is registered at once.
				if (friend == false && currentTID != charData.TID)
				{
					if (currentTID > 0)
					{
						// 如果重複選擇相同角色，則不詢問
						charTID = charData.TID;
						MessageDialog.Show("你確定要更換嗎？\n更換角色會重置已獲得的經驗值喔！", OnFinishSelectCharacter_Confirm);
					}
					else if (currentTID == 0)
					{
						RegisterReinforce(charData.TID);
					}
				}
			}
		}
		else
		{
			// A null character with the friend flag set asks to clear the current reinforcement,
			// which registers TID 0 once confirmed.
			if (friend && currentTID != 0)
			{
				charTID = 0;
				MessageDialog.Show("你確定要更換嗎？\n更換角色會重置已獲得的經驗值喔！", OnFinishSelectCharacter_Confirm);
			}
		}

		// This callback releases the selector reference without destroying the selector.
		m_selector = null;
	}

	private void OnFinishSelectCharacter_Confirm(bool val)
	{
		if (val) RegisterReinforce(charTID);
	}

	private void RegisterReinforce(uint charTID)
	{
		// Local social data changes only after the server accepts the choice, and then the whole
		// panel redraws.
		if (ServerFactory.GetServer().RegisterReinforce(MainGameRoot.s_playerGuid, charTID))
		{
			MainGameRoot.s_playerData.SocialData.SetReinForce(charTID);
			RefreshAll();
		}
		else
		{
			MainGameRoot.ShowServerError();
		}
	}

	private void OnRule(GameObject go)
	{
		HintDialog.Show("-每個玩家可以選擇一個角色，支援其他好友作戰，稱為援軍。\n\n" +
		                "-設定的援軍不能是當下正在遊玩的角色。\n\n" +
		                "-當好友與你設定的援軍一同出戰時，援軍可獲得同樣的經驗值。\n\n" +
		                "-援軍不影響原本的好友金幣獎勵！\n\n" +
		                "-援軍等級不得高於帳號等級，多餘的經驗值直接無效。\n\n" +
						"-切換援軍會將獲取經驗清空。所以切換前請先使用掉獲取的經驗值。");
	}
}
