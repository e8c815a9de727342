/*
 * Drives the arena result screen. Start reads the pending RankRewardData and fills labels with the
 * pre-match values, and the first Update begins the animation chain. Each coroutine starts the
 * next when done: WaitAMoment, UpdateLabel, ShowRank, ShowExp, then an honor reward or the Leave
 * button. Without player, game or reward data it clears the reward data and returns to the Main
 * scene. Leaving also reloads player data from the server.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Ranker : MonoBehaviour {
	UILabel m_expLabel;

	UIProgressBar m_accExpBar;
	UILabel m_accLevelLabel;

	UIProgressBar m_charExpBar;
	UILabel m_charLevelLabel;

	UILabel m_charRankLabel;
	UILabel m_charRankGain;

	UILabel m_targetRankLabel;
	UILabel m_targetRankGain;

	UILabel m_winLabel;
	UILabel m_loseLabel;

	int m_expGain;

	void Start () {
		if (MainGameRoot.s_playerData != null && MainGameRoot.s_gameData != null && MainGameRoot.s_rankRewardData != null)
		{
			RankRewardData rewardData = MainGameRoot.s_rankRewardData;

			// Player data is refreshed before CurrentCharacter is read below; a null reply keeps
			// the current data.
			PlayerData data = ServerFactory.GetServer().RequestOldPlayerData(MainGameRoot.s_playerGuid, false);
			if(data != null)
			{
				MainGameRoot.SetPlayerData(data);
			}

			m_expGain = rewardData.m_expGain;

			transform.Find("Leave").GetComponent<UIEventListener>().onClick += OnLeave;

			m_expLabel = transform.Find("MyInfo/Exp/Progress/Amount").GetComponent<UILabel>();

			m_accExpBar = transform.Find("MyInfo/Exp/Progress").GetComponent<UIProgressBar>();
			m_accLevelLabel = transform.Find("MyInfo/Level").GetComponent<UILabel>();

			m_charExpBar = transform.Find("MyInfo/Frame/Progress").GetComponent<UIProgressBar>();
			m_charLevelLabel = transform.Find("MyInfo/Frame/Label").GetComponent<UILabel>();

			m_charRankLabel = transform.Find("MyInfo/Rank/Current").GetComponent<UILabel>();
			m_charRankGain = transform.Find("MyInfo/Rank/Gain").GetComponent<UILabel>();

			m_targetRankLabel = transform.Find("HisInfo/Rank/Current").GetComponent<UILabel>();
			m_targetRankGain = transform.Find("HisInfo/Rank/Gain").GetComponent<UILabel>();

			m_winLabel = transform.Find("Statistics/Win/Panel/Label").GetComponent<UILabel>();
			m_loseLabel = transform.Find("Statistics/Lose/Panel/Label").GetComponent<UILabel>();

			m_expLabel.text = "+0";

			// Bars show progress within the current level, as experience over that level's
			// threshold.
			m_accExpBar.value = (float)rewardData.m_accExp / DB_Curve.GetLevelUpExp(rewardData.m_accLevel);
			m_accLevelLabel.text = rewardData.m_accLevel.ToString();

			m_charExpBar.value = (float)rewardData.m_charExp / DB_Curve.GetLevelUpExp(rewardData.m_charLevel);
			m_charLevelLabel.text = rewardData.m_charLevel.ToString();

			m_charRankLabel.text = rewardData.m_charRank.ToString();
			m_charRankGain.text = "0";

			m_targetRankLabel.text = rewardData.m_targetRank.ToString();
			m_targetRankGain.text = "0";

			m_winLabel.text = rewardData.m_win.ToString();
			// Each counter has a child Next label holding the count plus one; UpdateLabel slides
			// whichever label matches the result.
			m_winLabel.transform.Find("Next").GetComponent<UILabel>().text = (rewardData.m_win + 1).ToString();
			m_loseLabel.text = rewardData.m_lose.ToString();
			m_loseLabel.transform.Find("Next").GetComponent<UILabel>().text = (rewardData.m_lose + 1).ToString();

			transform.Find("Frame/Victory").gameObject.SetActive(MainGameRoot.s_battleResult);
			transform.Find("Frame/Lose").gameObject.SetActive(!MainGameRoot.s_battleResult);

			short myChar = MainGameRoot.s_playerData.CurrentCharacter.ID;

			transform.Find("MyInfo/Frame/Portrait").GetComponent<UISprite>().spriteName = DB_Character.GetCharacterFieldByID(myChar).m_resourceName;

			transform.Find("MyInfo/Frame/Name").GetComponent<UILabel>().text = MainGameRoot.s_playerData.CurrentCharacter.Nickname;

			transform.Find("HisInfo/Frame/Portrait").GetComponent<UISprite>().spriteName = DB_Character.GetCharacterFieldByID(rewardData.m_targetID).m_resourceName;

			transform.Find("HisInfo/Frame/Name").GetComponent<UILabel>().text = rewardData.m_targetName;

			m_firstTime = true;
		}
		else
		{
			// Leave scene
			MainGameRoot.ClearRewardData();
			PlayerData data = ServerFactory.GetServer().RequestOldPlayerData(MainGameRoot.s_playerGuid, false);
			if(data != null)
			{
				MainGameRoot.SetPlayerData(data);
			}
			else
			{
				MainGameRoot.ShowServerError(null);
			}
			MainGameRoot.LoadScene("Main");
		}
	}
	/// <summary>
	/// Set only when Start filled the screen, so the leave path never starts the animations.
	/// </summary>
	bool m_firstTime = false;
	void Update () {
		// Influenced by loading, the first period the animation always ignored
		if(m_firstTime)
		{
			StartCoroutine(WaitAMoment());
			m_firstTime = false;
		}
	}
	void OnLeave(GameObject go)
	{
		// Reward data is cleared before the scene change, as in Start's fallback.
		MainGameRoot.ClearRewardData();

		PlayerData data = ServerFactory.GetServer().RequestOldPlayerData(MainGameRoot.s_playerGuid, false);
		if(data != null)
		{
			MainGameRoot.SetPlayerData(data);
		}
		else
		{
			MainGameRoot.ShowServerError(null);
		}
		MainGameRoot.LoadScene("Main");
	}
	IEnumerator WaitAMoment()
	{
		yield return new WaitForSeconds(1);
		StartCoroutine(UpdateLabel(MainGameRoot.s_battleResult));
	}
	IEnumerator UpdateLabel(bool win)
	{
		float currentPos = 0;
		float timeLimit = 0.5f;
		float time = 0;
		float t = 0;

		UILabel label = win? m_winLabel : m_loseLabel;

		SoundPlayer.Play("01_Main/WinLose");

		while(true)
		{
			// The label rises 90 units over 0.5 seconds along the damped curve. Progress is
			// clamped to 1, and the position is set once more after time reaches the limit, so the
			// label ends at full travel.
			t = (time/timeLimit).Min(1).DampCurve();

			currentPos = 90f * t;
			label.transform.localPosition = new Vector3(0, currentPos, 0);
			
			if(time >= timeLimit)
			{
				break;
			}
			else
			{
				time += Time.deltaTime;
			}

			yield return null;
		}

		yield return new WaitForSeconds(0.3f);

		StartCoroutine(ShowRank());
	}
	string FormatRankStr(int score)
	{
		// Only positive values get a plus sign; zero shows with none.
		return (score > 0? "+" : string.Empty) + Macro.FormatInt(score);
	}
	/// <summary>
	/// Counts both rank gains up over about one second of t. Only the per-frame difference of
	/// truncated cumulative values is added, so totals end exactly at rank plus gain. For example,
	/// a gain of 25 shows 12 at t 0.5 and 17 at t 0.7, adding 5 that frame.
	/// </summary>
	IEnumerator ShowRank()
	{
		RankRewardData rewardData = MainGameRoot.s_rankRewardData;

		float t = 0;
		
		int myRank = rewardData.m_charRank;
		int myRankGain = rewardData.m_charRankGain;
		
		int hisRank = rewardData.m_targetRank;
		int hisRankGain = rewardData.m_targetRankGain;

		int myRankPrev = 0;
		int hisRankPrev = 0;

		// SoundEffect
		int handle = SoundPlayer.PlayLoop("01_Main/Honor");

		while(true)
		{
			int myRankCurr = (int)(myRankGain * t);
			int hisRankCurr = (int)(hisRankGain * t);
			
			// t may over than 1 now but need to set limit
			
			bool last = false;
			// Once t passes 1, the full gain is forced and this frame is the last.
			if(t > 1)
			{
				t = 1;
				last = true;
				myRankCurr = myRankGain;
				hisRankCurr = hisRankGain;
			}

			int myRankGainFrame = myRankCurr - myRankPrev;
			int hisRankGainFrame = hisRankCurr - hisRankPrev;

			myRank += myRankGainFrame;
			hisRank += hisRankGainFrame;
			
			m_charRankGain.text = FormatRankStr(myRankCurr);
			m_charRankLabel.text = Macro.FormatInt(myRank);
			
			m_targetRankGain.text = FormatRankStr(hisRankCurr);
			m_targetRankLabel.text = Macro.FormatInt(hisRank);
			
			t += Time.deltaTime;

			myRankPrev = myRankCurr;
			hisRankPrev = hisRankCurr;

			if(last)
			{
				break;
			}
			
			yield return null;
		}

		SoundPlayer.StopLoopByHandle(handle);

		yield return new WaitForSeconds(0.3f);

		StartCoroutine(ShowExp(m_expGain));
	}
	/// <summary>
	/// Adds the same experience to character and account, rolling over levels. With charExp 90, a
	/// threshold of 100 and a gain of 30, exp becomes 120, the level rises by one and 20 carries
	/// over.
	/// </summary>
	IEnumerator ShowExp(int targetAmount)
	{
		RankRewardData rewardData = MainGameRoot.s_rankRewardData;

		GameObject go = GameObject.Find("UI Root");

		float t = 0;

		short charLevel = rewardData.m_charLevel;
		short accLevel = rewardData.m_accLevel;

		int charExp = rewardData.m_charExp;
		int accExp = rewardData.m_accExp;

		int expPrev = 0;

		int charLevelUpExp = DB_Curve.GetLevelUpExp(charLevel);
		int accLevelUpExp = DB_Curve.GetLevelUpExp(accLevel);

		// SoundEffect
		int handle = SoundPlayer.PlayLoop("01_Main/Exp");

		while(true)
		{
			int expCurr = (int)(targetAmount * t);

			// t may over than 1 now but need to set limit

			bool last = false;
			if(t > 1)
			{
				t = 1;
				last = true;
				expCurr = targetAmount;
			}

			int expGain = expCurr - expPrev;

			charExp += expGain;
			accExp += expGain;

			// Looping, not a single check, handles several level-ups when one frame's gain spans
			// more than one threshold.
			while(charExp >= charLevelUpExp)
			{
				charExp -= charLevelUpExp;
				charLevel++;
				m_charLevelLabel.text = charLevel.ToString();
				charLevelUpExp = DB_Curve.GetLevelUpExp(charLevel);
				UIParticle.Play("Prefabs/Effect/UI/UpgradeHead", m_charLevelLabel.transform.parent);
			}

			while(accExp >= accLevelUpExp)
			{
				accExp -= accLevelUpExp;
				accLevel++;
				m_accLevelLabel.text = "Lv " + accLevel.ToString();
				accLevelUpExp = DB_Curve.GetLevelUpExp(accLevel);
				UIParticle.Play("Prefabs/Effect/UI/UpgradeWord", m_accLevelLabel.transform);
			}

			m_expLabel.text = "+" + Macro.FormatInt(expCurr);
			m_charExpBar.value = (float)charExp/charLevelUpExp;
			m_accExpBar.value = (float)accExp/accLevelUpExp;

			t += Time.deltaTime;

			expPrev = expCurr;

			if(last)
			{
				break;
			}
			
			yield return null;
		}

		SoundPlayer.StopLoopByHandle(handle);

		yield return new WaitForSeconds(0.3f);

		// Only a win can grant honor, computed from the rank after the gain; ShowLeaveButton is
		// passed to RewardTeller as its callback.
		if(MainGameRoot.s_battleResult)
		{
			// 反映取得的榮譽點數
			int honorGain = DB_Curve.GetHonorWhenWin(rewardData.m_charRank + rewardData.m_charRankGain);

			if(honorGain > 0)
			{
				RewardTeller.Show("競技場勝利獎勵", ItemType.Honor, honorGain, ShowLeaveButton);
			}
			else
			{
				ShowLeaveButton();
			}
		}
		else
		{
			ShowLeaveButton();
		}
	}
	/// <summary>
	/// Both overloads only activate the Leave button, which ends the sequence.
	/// </summary>
	void ShowLeaveButton()
	{
		ShowLeaveButton(null);
	}
	void ShowLeaveButton(UITweener tw)
	{
		transform.Find("Leave").gameObject.SetActive(true);
	}
}
