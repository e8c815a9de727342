/*
 * Runs the post-battle reward screen. Start checks the static reward data and, for a won battle,
 * fills the Loot grid with one item per card and jewelry from the first-clear and battle rewards
 * and sets the gold, exp and level widgets to their pre-battle values; otherwise it clears the
 * reward data, restores player data from the server and loads Main. The first Update starts a
 * chain: gold counts up, then exp counts up with level rollovers, then the items flip one by one,
 * then first-clear and extra rewards pop up in turn, and finally Leave appears. The index and list
 * fields carry progress between these callbacks.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class Rewarder : MonoBehaviour
{
	private UILabel m_gold;
	private UILabel m_expLabel;
	
	private UIProgressBar m_accExpBar;
	private UILabel m_accLevelLabel;
	
	private UIProgressBar m_charExpBar;
	private UILabel m_charLevelLabel;
	
	/// <summary>
	/// Position of the next item in m_rewardScripts to reveal; ShowList advances it once per item.
	/// </summary>
	private int m_rewardShowingIndex = 0;
	private List<Sprite_RewardItem> m_rewardScripts = new List<Sprite_RewardItem>();
	
	private int m_expGain;
	private int m_goldGain;
	private int m_stoneGain;
	
	/// <summary>
	/// Set only at the end of a successful Start, so the first Update starts the reveal sequence
	/// exactly once.
	/// </summary>
	private bool m_firstTime;
	
	/// <summary>
	/// Holds Attachment or ActivityCoin objects; the show methods choose the popup call by runtime
	/// type.
	/// </summary>
	private List<object> m_firstRewardList = new List<object>();
	private List<object> m_specialRewardList = new List<object>();
	
	private int m_firstRewardShowingIndex = 0;
	private int m_specialRewardShowingIndex = 0;
	
	void Start()
	{
		// Unless all three static data objects exist, control falls through to the
		// restore-and-leave path below.
		if( MainGameRoot.s_playerData != null && MainGameRoot.s_gameData != null && MainGameRoot.s_generalRewardData != null )
		{
			GeneralRewardData rewardData = MainGameRoot.s_generalRewardData;
			
			// A lost battle or a missing battle reward also takes the leave path instead of
			// showing the screen.
			if( MainGameRoot.s_battleResult && MainGameRoot.s_generalRewardData.m_battleReward != null )
			{
				GameObject rewardItem = Resources.Load<GameObject>( "Prefabs/Reward/RewardItem" );
				
				Transform itemLootPanel = transform.Find( "Loot/Grid" );
				
				BattleReward battleReward = rewardData.m_battleReward;
				BattleReward firstReward = rewardData.m_firstReward;
				
				m_expGain = battleReward.m_expGain;
				m_goldGain = battleReward.m_goldGain;
				m_stoneGain = battleReward.m_stoneGain;
				
				// Reveal order is the order items are added: first-clear cards, battle cards,
				// first-clear jewelry, then battle jewelry.
				if( firstReward != null && firstReward.m_cardList != null )
				{
					foreach( int cardID in firstReward.m_cardList )
					{
						PropertyField cardProp = DB_Card.GetPropertyFieldByID( cardID );
						
						// Card IDs that DB_Card does not know get no item.
						if( cardProp != null )
						{
							GameObject item = UITools.AddGameObject( rewardItem, itemLootPanel );
							Sprite_RewardItem spr = item.GetComponent<Sprite_RewardItem>();
							
							spr.SetInfo( cardProp, true );
							
							m_rewardScripts.Add( spr );						
						}
					}
				}
				
				if( battleReward.m_cardList != null )
				{
					foreach( int cardID in battleReward.m_cardList )
					{
						PropertyField cardProp = DB_Card.GetPropertyFieldByID( cardID );
						
						if( cardProp != null )
						{
							GameObject item = UITools.AddGameObject( rewardItem, itemLootPanel );
							Sprite_RewardItem spr = item.GetComponent<Sprite_RewardItem>();
							
							spr.SetInfo( cardProp, false );
							
							m_rewardScripts.Add( spr );
						}
					}
				}
				
				if( firstReward != null && firstReward.m_jewelryList != null )
				{
					foreach( int key in firstReward.m_jewelryList )
					{
						short id;
						short level;
						
						// The key packs both an id and a level; ids missing from JewelryMap are
						// skipped.
						JewelryData.GetIDLevelFromKey( key, out id, out level );
						
						if( DB_Jewelry.JewelryMap.ContainsKey( id ) )
						{
							GameObject item = UITools.AddGameObject( rewardItem, itemLootPanel );
							Sprite_RewardItem spr = item.GetComponent<Sprite_RewardItem>();
							
							spr.SetInfo( DB_Jewelry.JewelryMap[ id ], level, true );
							
							m_rewardScripts.Add( spr );
						}
					}
				}
				
				if( battleReward.m_jewelryList != null )
				{
					foreach( int key in battleReward.m_jewelryList )
					{
						short id;
						short level;
						
						JewelryData.GetIDLevelFromKey( key, out id, out level );
						
						if( DB_Jewelry.JewelryMap.ContainsKey( id ) )
						{
							GameObject item = UITools.AddGameObject( rewardItem, itemLootPanel );
							Sprite_RewardItem spr = item.GetComponent<Sprite_RewardItem>();
							
							spr.SetInfo( DB_Jewelry.JewelryMap[id], level, false );
							
							m_rewardScripts.Add( spr );
						}
					}
				}
				
				// The grid is laid out once, after all items are added.
				itemLootPanel.GetComponent<UIGrid>().Reposition();
				
				transform.Find( "Leave" ).GetComponent<UIEventListener>().onClick += OnLeave;
				
				m_gold = transform.Find( "Info/Gold/Amount" ).GetComponent<UILabel>();
				m_expLabel = transform.Find( "Info/Exp/Progress/Amount" ).GetComponent<UILabel>();
				
				m_charExpBar = transform.Find( "Info/Frame/Progress" ).GetComponent<UIProgressBar>();
				m_charLevelLabel = transform.Find( "Info/Frame/Label" ).GetComponent<UILabel>();
				
				m_accExpBar = transform.Find( "Info/Exp/Progress" ).GetComponent<UIProgressBar>();
				m_accLevelLabel = transform.Find( "Info/Level" ).GetComponent<UILabel>();
				
				m_gold.text = "0";
				m_expLabel.text = "+0";
				
				// Bar fill is current exp over the exp needed for the current level, e.g. 30 of
				// 120 gives 0.25.
				m_charExpBar.value = (float)( rewardData.m_charExp ) / DB_Curve.GetLevelUpExp( rewardData.m_charLevel );
				m_charLevelLabel.text = rewardData.m_charLevel.ToString();
				
				m_accExpBar.value = (float)( rewardData.m_accExp ) / DB_Curve.GetLevelUpExp( rewardData.m_accLevel );
				m_accLevelLabel.text = "Lv " + rewardData.m_accLevel.ToString();
				
				short cid = MainGameRoot.s_playerData.CurrentCharacter.ID;
				
				transform.Find( "Info/Frame/Portrait" ).GetComponent<UISprite>().spriteName = DB_Character.GetCharacterFieldByID( cid ).m_resourceName;
				
				m_firstTime = true;
				
				// Returning here skips the fallback that leaves the scene.
				return;
			}
		}
		
		// Reward data is cleared before the old player data is requested and Main is loaded; a
		// null reply shows a server error but still loads Main.
		MainGameRoot.ClearRewardData();
		
		PlayerData oldPlayerData = ServerFactory.GetServer().RequestOldPlayerData( MainGameRoot.s_playerGuid, false );
		
		if( oldPlayerData != null )
			MainGameRoot.SetPlayerData( oldPlayerData );
		else
			MainGameRoot.ShowServerError( null );
		
		MainGameRoot.LoadScene( "Main" );
	}
	
	void Update()
	{
		if( m_firstTime )
		{
			StartCoroutine( WaitAMoment() );
			
			m_firstTime = false;
		}
	}
	
	private IEnumerator WaitAMoment()
	{
		yield return new WaitForSeconds( 1 );
		
		StartCoroutine( ShowGold( m_goldGain ) );
	}
	
	private IEnumerator ShowGold( int targetAmount )
	{
		// The gold sound runs for the whole count-up and is stopped by handle once it ends.
		int loopHandle = SoundPlayer.PlayContinuous( "01_Main/Gold", true, 0.05f, 0, SoundPlayer.Bus.SE );
		
		float t = 0;
		// t grows by frame time, so the count lasts about one second; with a target of 500, t =
		// 0.5 shows 250.
		while( t <= 1 )
		{
			m_gold.text = Macro.FormatInt( (int)( targetAmount * t ) );
			
			t += Time.deltaTime;
			
			yield return null;
		}
		
		// The loop can end with a truncated value shown, so the exact target is written after it.
		m_gold.text = Macro.FormatInt( targetAmount );
		
		if( MainGameRoot.s_generalRewardData.m_bonusGold > 0 )
		{
			transform.Find( "Info/GoldBonus" ).GetComponent<UILabel>().text = "合作獎勵 +" + MainGameRoot.s_generalRewardData.m_bonusGold;
		}
		
		SoundPlayer.StopContinuousByHandle( loopHandle );
		
		yield return new WaitForSeconds( 0.5f );
		
		StartCoroutine( ShowExp( m_expGain ) );
	}
	
	private IEnumerator ShowExp( int targetAmount )
	{
		GeneralRewardData rewardData = MainGameRoot.s_generalRewardData;
		
		float t = 0;
		
		short charLevel = rewardData.m_charLevel;
		short accLevel = rewardData.m_accLevel;
		
		int charExp = rewardData.m_charExp;
		int accExp = rewardData.m_accExp;
		
		// expPrev is the amount already applied, so each frame adds only the new part to both exp
		// totals.
		int expPrev = 0;
		
		int charLevelUpExp = DB_Curve.GetLevelUpExp( charLevel );
		int accLevelUpExp = DB_Curve.GetLevelUpExp( accLevel );
		
		int loopHandle = SoundPlayer.PlayLoop( "01_Main/Exp" );
		
		while( true )
		{
			int expCurr = (int)( targetAmount * t );
			
			bool last = false;
			
			// Once t passes 1 it is clamped and the full target is applied in one last pass before
			// the loop breaks.
			if( t > 1 )
			{
				t = 1;
				
				expCurr = targetAmount;
				last = true;
			}
			
			int expGain = expCurr - expPrev;
			
			charExp += expGain;
			accExp += expGain;
			
			// A while loop allows several level-ups in one frame: 100 of 120 plus 50 gives 150,
			// which becomes 30 at the next level, then is checked again against that level's
			// requirement.
			while( charExp >= charLevelUpExp )
			{
				charExp -= charLevelUpExp;
				
				charLevel++;
				
				m_charLevelLabel.text = charLevel.ToString();
				
				charLevelUpExp = DB_Curve.GetLevelUpExp( charLevel );
				
				UIParticle.Play( "Prefabs/Effect/UI/UpgradeHead", m_charLevelLabel.transform.parent );
			}
			
			while( accExp >= accLevelUpExp )
			{
				accExp -= accLevelUpExp;
				
				accLevel++;
				
				m_accLevelLabel.text = "Lv " + accLevel.ToString();

				accLevelUpExp = DB_Curve.GetLevelUpExp( accLevel );
				
				UIParticle.Play( "Prefabs/Effect/UI/UpgradeWord", m_accLevelLabel.transform );
			}
			
			m_expLabel.text = "+" + Macro.FormatInt( expCurr );
			
			// Bars are refreshed after rollovers, so they show exp within the new level.
			m_charExpBar.value = (float)( charExp ) / charLevelUpExp;
			m_accExpBar.value = (float)( accExp ) / accLevelUpExp;
			
			t += Time.deltaTime;
			
			expPrev = expCurr;
			
			if( last )
				break;
			
			yield return null;
		}
		
		if( rewardData.m_bonusExp > 0 )
		{
			transform.Find( "Info/ExpBonus" ).GetComponent<UILabel>().text = "援軍獎勵 +" + rewardData.m_bonusExp;
		}
		
		SoundPlayer.StopLoopByHandle( loopHandle );
		
		yield return new WaitForSeconds( 0.3f );
		
		// Input stays locked while items flip; ShowList unlocks it after the last one.
		MainGameRoot.LockUserControl();
		
		ShowList( null );
	}
	
	/// <summary>
	/// First called with null, then passed to each item's Show as its finish callback, so items
	/// reveal one after another.
	/// </summary>
	private void ShowList( GameObject go )
	{
		if( m_rewardShowingIndex < m_rewardScripts.Count )
		{
			Sprite_RewardItem item = m_rewardScripts[m_rewardShowingIndex];
			
			m_rewardShowingIndex++;
			
			item.Show( ShowList );
		}
		else
		{
			MainGameRoot.UnlockUserControl();
			
			PrepareFirstReward();
		}
	}
	
	/// <summary>
	/// Builds the popup queues. First-clear rewards queue cards, jewelry, gold, stone and coins;
	/// the battle reward queues only stone and coins, since its gold, exp and items were already
	/// shown above.
	/// </summary>
	private void PrepareFirstReward()
	{
		if( MainGameRoot.s_generalRewardData.m_firstReward != null )
		{
			m_firstRewardList.Clear();
			
			BattleReward firstReward = MainGameRoot.s_generalRewardData.m_firstReward;
			
			if( firstReward.m_cardList != null )
			foreach( int cid in firstReward.m_cardList )
			{
				m_firstRewardList.Add( new Attachment()
				{
					m_type = ItemType.Card,
					m_param = cid
				} );
			}
			
			if( firstReward.m_jewelryList != null )
			foreach( int jidKey in firstReward.m_jewelryList )
			{
				m_firstRewardList.Add( new Attachment()
				{
					m_type = ItemType.Jewelry,
					m_param = jidKey
				} );
			}
			
			if( firstReward.m_goldGain > 0 )
			{
				m_firstRewardList.Add( new Attachment()
				{
					m_type = ItemType.Money,
					m_param = firstReward.m_goldGain
				} );
			}
			
			if( firstReward.m_stoneGain > 0 )
			{
				m_firstRewardList.Add( new Attachment()
				{
					m_type = ItemType.Stone,
					m_param = firstReward.m_stoneGain
				} );					
			}
			
			// The coin object is queued as is and handled by the non-Attachment branch when shown.
			if( firstReward.m_coinGain != null && firstReward.m_coinGain.m_amount > 0 )
			{
				m_firstRewardList.Add( firstReward.m_coinGain );
			}
		}
		
		if( MainGameRoot.s_generalRewardData.m_battleReward != null )
		{
			m_specialRewardList.Clear();
			
			BattleReward specialReward = MainGameRoot.s_generalRewardData.m_battleReward;
			
			if( specialReward.m_stoneGain > 0 )
			{
				m_specialRewardList.Add( new Attachment()
				{
					m_type = ItemType.Stone,
					m_param = specialReward.m_stoneGain
				} );				
			}
			
			if( specialReward.m_coinGain != null && specialReward.m_coinGain.m_amount > 0 )
			{
				m_specialRewardList.Add( specialReward.m_coinGain );
			}
		}
		
		ShowFirstReward();
	}
	
	/// <summary>
	/// Each popup gets this method as its close callback, so popups chain until the list runs out,
	/// then the extra rewards follow.
	/// </summary>
	private void ShowFirstReward()
	{
		if( m_firstRewardShowingIndex < m_firstRewardList.Count )
		{
			object reward = m_firstRewardList[m_firstRewardShowingIndex];
			
			m_firstRewardShowingIndex++;
			
			if( reward is Attachment )
			{
				Attachment att = (Attachment)reward;

				RewardTeller.Show( "通關獎勵", att.m_type, att.m_param, ShowFirstReward );
			}
			else if( reward is ActivityCoin )
			{
				ActivityCoin coin = (ActivityCoin)reward;
				
				RewardTeller.Show( "通關獎勵", coin.m_coinType, coin.m_amount, ShowFirstReward );
			}
			
			SoundPlayer.Play( "00_System/WindowPop" );
		}
		else
		{
			m_firstRewardList.Clear();
			
			ShowSpecialReward();
		}
	}
	
	/// <summary>
	/// Same chaining as ShowFirstReward with a different title; when the list is exhausted, the
	/// Leave button is shown.
	/// </summary>
	private void ShowSpecialReward()
	{
		if( m_specialRewardShowingIndex < m_specialRewardList.Count )
		{
			object reward = m_specialRewardList[m_specialRewardShowingIndex];
			
			m_specialRewardShowingIndex++;
			
			if( reward is Attachment )
			{
				Attachment att = (Attachment)reward;

				RewardTeller.Show( "額外獎勵", att.m_type, att.m_param, ShowSpecialReward );
			}
			else if( reward is ActivityCoin )
			{
				ActivityCoin coin = (ActivityCoin)reward;
				
				RewardTeller.Show( "額外獎勵", coin.m_coinType, coin.m_amount, ShowFirstReward );
			}
		}
		else
		{
			m_specialRewardList.Clear();
			
			ShowLeaveButton( null );
		}
	}
	
	/// <summary>
	/// The tweener argument is not read; this only activates the Leave object, whose click was
	/// bound to OnLeave in Start.
	/// </summary>
	private void ShowLeaveButton( UITweener tw )
	{
		transform.Find( "Leave" ).gameObject.SetActive( true );
	}
	
	/// <summary>
	/// Opens the card detail only when the clicked object has a Sprite_StaticCard; other objects
	/// are ignored.
	/// </summary>
	private void OnCardClick( GameObject gameObj )
	{
		Sprite_StaticCard staticCard = gameObj.GetComponent<Sprite_StaticCard>();
		
		if( staticCard != null )
		{
			CardDetail.Show( staticCard.m_propField, 20f );
		}
	}
	
	private void OnJewelryClick( GameObject gameObj )
	{
		Sprite_Jewelry jewelry = gameObj.GetComponent<Sprite_Jewelry>();
		
		if( jewelry != null )
		{
			PassiveDetail.Show( jewelry.m_field, jewelry.m_level, 20f );
		}
	}
	
	/// <summary>
	/// Same exit as Start's fallback: clear reward data, restore player data or show a server
	/// error, then load Main.
	/// </summary>
	private void OnLeave( GameObject gameObj )
	{
		MainGameRoot.ClearRewardData();
		PlayerData oldPlayerData = ServerFactory.GetServer().RequestOldPlayerData( MainGameRoot.s_playerGuid, false );
		
		if( oldPlayerData != null )
			MainGameRoot.SetPlayerData( oldPlayerData );
		else
			MainGameRoot.ShowServerError( null );
		
		MainGameRoot.LoadScene( "Main" );
	}
}
