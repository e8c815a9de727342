/*
 * Builds the card-collection book and lets the player browse, filter and claim first-collection
 * rewards. Start creates one grid card per card in the database below id 10000. It dims
 * uncollected cards, makes collected ones clickable, and adds a glow to those whose reward is
 * unclaimed. The element and type tag handlers share two bitmask filters and switch each card's
 * ActiveControl.Layer_0. SetSelected copies a card into the preview panel. A second tap on an
 * unclaimed card runs a coroutine that asks the server for the reward. On success it credits the
 * money, clears the glow and plays the lock-breaking effect.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Timers;

public class Sprite_Collection : MonoBehaviour
{
	/// <summary>
	/// Each card's CardType is turned into one of these bits as 1 &lt;&lt; (int)type, so CardType
	/// values 0 to 4 must follow this order. For example, type 3 maps to 8 (Trap).
	/// </summary>
	[Flags]
	public enum CardTypeFlag
	{
		Creature	= 1,
		Sorcery		= 2,
		Enchantment	= 4,
		Trap		= 8,
		Ritual		= 16,
		All			= Creature | Sorcery | Enchantment | Trap | Ritual
	}

	/// <summary>
	/// The large preview card; its click is set to OnGetReward only while the shown card's reward
	/// is unclaimed.
	/// </summary>
	private Sprite_StaticCard			m_selectedCard				= null;			// 選定的卡片
	/// <summary>
	/// The grid card now shown in the preview. Start auto-selects only while this is still null, so
	/// the first collected card in database order is picked.
	/// </summary>
	private Sprite_StaticCard			m_selectedCardRef			= null;			// 選定的卡片
	private Sprite_CollectionGem		m_gem_Nature				= null;
	private Sprite_CollectionGem		m_gem_Fire					= null;
	private Sprite_CollectionGem		m_gem_Earth					= null;
	private Sprite_CollectionGem		m_gem_Water					= null;
	private Sprite_CollectionGem		m_gem_Dark					= null;

	private Sprite_CollectionTag		m_tag_Nature				= null;
	private Sprite_CollectionTag		m_tag_Fire					= null;
	private Sprite_CollectionTag		m_tag_Earth					= null;
	private Sprite_CollectionTag		m_tag_Water					= null;
	private Sprite_CollectionTag		m_tag_Dark					= null;
	
	private Sprite_CollectionTag		m_tag_Creature				= null;
	private Sprite_CollectionTag		m_tag_Sorcery				= null;
	private Sprite_CollectionTag		m_tag_Enchantment			= null;
	private Sprite_CollectionTag		m_tag_Trap					= null;
	private Sprite_CollectionTag		m_tag_Ritual				= null;

	private List<Sprite_StaticCard>		m_cardList					= new List<Sprite_StaticCard>();			// 角色資料
	
	/// <summary>
	/// A set of element bits that are currently shown; CE_All means no element filter.
	/// </summary>
	private CardElement					m_currentElement			= CardElement.CE_All;							// 目前的屬性
	/// <summary>
	/// A set of type bits that are currently shown; All means no type filter.
	/// </summary>
	private CardTypeFlag				m_currentType				= CardTypeFlag.All;							// 目前的種類

	// ========================================
	// MonoBehaviour

	void Awake()
	{
		m_selectedCard = transform.Find("Selected/Card").GetComponent<Sprite_StaticCard>();
		m_selectedCard.HideAllCount();

		// The same reset runs again in OnFinishBreakingLock, so the lock halves start from this
		// pose on every selection.
		UITools.ResetToEnd(transform.Find("Lock/L").gameObject);
		UITools.ResetToEnd(transform.Find("Lock/R").gameObject);

		Transform bookGem = transform.Find("Book");

		m_gem_Nature = bookGem.Find("Nature").GetComponent<Sprite_CollectionGem>();
		m_gem_Fire = bookGem.Find("Fire").GetComponent<Sprite_CollectionGem>();
		m_gem_Earth = bookGem.Find("Earth").GetComponent<Sprite_CollectionGem>();
		m_gem_Water = bookGem.Find("Water").GetComponent<Sprite_CollectionGem>();
		m_gem_Dark = bookGem.Find("Dark").GetComponent<Sprite_CollectionGem>();

		m_tag_Nature = transform.Find("Tags/Nature").GetComponent<Sprite_CollectionTag>();
		m_tag_Fire = transform.Find("Tags/Fire").GetComponent<Sprite_CollectionTag>();
		m_tag_Earth = transform.Find("Tags/Earth").GetComponent<Sprite_CollectionTag>();
		m_tag_Water = transform.Find("Tags/Water").GetComponent<Sprite_CollectionTag>();
		m_tag_Dark = transform.Find("Tags/Dark").GetComponent<Sprite_CollectionTag>();
		
		// Each tag keeps its element and reports it, with its own active state, to the shared
		// handler when clicked.
		m_tag_Nature.SetOnChanged(CardElement.CE_Nature, OnElementChanged);
		m_tag_Fire.SetOnChanged(CardElement.CE_Fire, OnElementChanged);
		m_tag_Earth.SetOnChanged(CardElement.CE_Earth, OnElementChanged);
		m_tag_Water.SetOnChanged(CardElement.CE_Water, OnElementChanged);
		m_tag_Dark.SetOnChanged(CardElement.CE_Dark, OnElementChanged);
		
		m_tag_Creature = transform.Find("Tags/Creature").GetComponent<Sprite_CollectionTag>();
		m_tag_Sorcery = transform.Find("Tags/Sorcery").GetComponent<Sprite_CollectionTag>();
		m_tag_Enchantment = transform.Find("Tags/Enchantment").GetComponent<Sprite_CollectionTag>();
		m_tag_Trap = transform.Find("Tags/Trap").GetComponent<Sprite_CollectionTag>();
		m_tag_Ritual = transform.Find("Tags/Ritual").GetComponent<Sprite_CollectionTag>();
		
		m_tag_Creature.SetOnChanged(CardType.CT_Creature, OnTypeChanged);
		m_tag_Sorcery.SetOnChanged(CardType.CT_Sorcery, OnTypeChanged);
		m_tag_Enchantment.SetOnChanged(CardType.CT_Enchantment, OnTypeChanged);
		m_tag_Trap.SetOnChanged(CardType.CT_Trap, OnTypeChanged);
		m_tag_Ritual.SetOnChanged(CardType.CT_Ritual, OnTypeChanged);
	}

	void Start()
	{
		PlayerData playerData = MainGameRoot.s_playerData;
		CollectionData collectedData = playerData.m_collectedCards;
		CollectionData rewardedData = playerData.m_rewardedCards;

		Transform grid = transform.Find("ScrollView/Grid");
		GameObject pCard = Resources.Load("Prefabs/Main/Character/Card", typeof(GameObject)) as GameObject;
		GameObject pCardBack = Resources.Load("Prefabs/Main/Character/CardBack", typeof(GameObject)) as GameObject;
		GameObject pTag = Resources.Load("Prefabs/Main/Settings/Tag", typeof(GameObject)) as GameObject;
		GameObject pGlow = Resources.Load("Prefabs/Main/Settings/Glow", typeof(GameObject)) as GameObject;

		foreach (PropertyField prop in DB_Card.GetCardList())
		{
			int id = prop.m_id;

			// Cards with id 10000 or more never enter m_cardList, so the filters never touch them.
			if (id >= 10000)
				continue;

			bool collected = collectedData.ContainsKey(id);
			
			// 作卡片
			GameObject card = UITools.AddGameObject(pCard, grid);
			GameObject tag = UITools.AddGameObject(pTag, card.transform);
			tag.GetComponent<UILabel>().text = "#" + id;
			ActiveControl ac =  card.GetComponent<ActiveControl>();
			// Every card starts visible, which matches the no-filter starting values of both
			// masks.
			ac.Layer_0 = true;

			// 以1280為基準做縮放
			card.transform.localScale = new Vector3(0.31f, 0.31f, 0.31f);

			// 以角色是否收集來做調整
			if (collected)
			{
				// 已收集者可增加預覽功能
				card.GetComponent<LongPressListener>().m_onClick += OnSelecting;
			}
			else 
			{
				// 未收集者換色
				UITools.MultiplyColor(card, UITools.halfColor);
			}

			bool rewarded = rewardedData.ContainsKey(id);

			// The glow is named so CO_OnGetReward can find it by "Glow" and remove it after the
			// claim.
			if (collected && !rewarded)
			{
				// 未領獎勵者換發光
				GameObject glow = UITools.AddGameObject(pGlow, card.transform);
				glow.name = "Glow";
			}
			
			// 增加資訊
			Sprite_StaticCard scard = card.GetComponent<Sprite_StaticCard>();
			
			scard.SetInfo(prop);
			scard.HideSubInfo();
			scard.HideAllCount();
			// m_usedCount acts as the claimed marker: 0 means the reward is still open, which is
			// what OnSelecting and SetSelected test.
			scard.SetUsedCount(rewarded ? 1 : 0);
			
			if (collected)
			{
				// 做自動選取
				if (m_selectedCardRef == null)
				{
					SetSelected(scard);
				}
			}
			
			// 放入列表
			m_cardList.Add(scard);
			
		}
		
		// Positions are laid out once, after every card has been added.
		grid.GetComponent<UIGrid>().Reposition();
	}

	// ========================================
	// Button Event

	private void OnElementChanged(CardElement ce, bool val)
	{
		// val is the clicked tag's state before the click. If every element is shown, the filter
		// narrows to the clicked element alone and the other four tags turn off. If only this
		// element is shown, everything is shown again and the other four tags turn back on.
		// Otherwise, the clicked element is dropped and only its tag turns off.
		if (val)
		{
			if ((m_currentElement & CardElement.CE_All) == CardElement.CE_All)
			{
				m_currentElement = ce;
				// ce now holds the bits whose tags and cards must be updated. For example,
				// clicking Fire with all shown leaves m_currentElement as Fire and ce as the other
				// four.
				ce = CardElement.CE_All & ~ce;
				val = false;
			}
			else if ((m_currentElement & CardElement.CE_All) == ce)
			{
				m_currentElement = CardElement.CE_All;
				ce = CardElement.CE_All & ~ce;
			}
			else
			{
				m_currentElement &= ~ce;
				val = false;
			}
		}
		else
		{
			// An inactive tag adds its element back to the filter and turns itself on.
			m_currentElement |= ce;
			val = true;
		}

		if ((ce & CardElement.CE_Nature) != 0)
			m_tag_Nature.SetActive(val);

		if ((ce & CardElement.CE_Fire) != 0)
			m_tag_Fire.SetActive(val);

		if ((ce & CardElement.CE_Earth) != 0)
			m_tag_Earth.SetActive(val);

		if ((ce & CardElement.CE_Water) != 0)
			m_tag_Water.SetActive(val);

		if ((ce & CardElement.CE_Dark) != 0)
			m_tag_Dark.SetActive(val);

		foreach (Sprite_StaticCard scard in m_cardList)
		{
			CardElement _ce = scard.m_propField.m_element;
			
			// Only cards that share a changed bit are re-evaluated, and the rest keep their state.
			// A card with no element bits never matches here. The _ce == 0 term keeps such a card
			// visible under any element filter.
			if ((_ce & ce) != 0)
			{
				CardTypeFlag ctf = (CardTypeFlag)(1 << (int)scard.m_propField.m_type);
				
				scard.GetComponent<ActiveControl>().Layer_0 = ((((_ce & m_currentElement) != 0) || _ce == 0) && ((ctf & m_currentType) != 0));
			}
		}

		// refresh positions
		Transform view = transform.Find("ScrollView");
		view.Find("Grid").GetComponent<UIGrid>().Reposition();
		view.GetComponent<UIScrollView>().ResetPosition();

		Vector3 endPos = new Vector3(view.localPosition.x, 0.0f, 0.0f);
		// Once the grid is relaid and the scroll view reset, the panel springs to y = 0, keeping
		// its x.
		SpringPanel.Begin(view.gameObject, endPos, 13.0f).strength = 8.0f;
	}

	private void OnTypeChanged(CardType ct, bool val)
	{
		CardTypeFlag ctf = (CardTypeFlag)(1 << (int)ct);

		// This uses the same three-way logic as OnElementChanged, applied to types. For example,
		// with all types shown, tapping Trap sets m_currentType to 8 and ctf to All & ~8 (23),
		// which turns four tags off. Tapping Trap again restores All and turns them back on.
		if (val)
		{
			if ((m_currentType & CardTypeFlag.All) == CardTypeFlag.All)
			{
				m_currentType = ctf;
				ctf = CardTypeFlag.All & ~ctf;
				val = false;
			}
			else if ((m_currentType & CardTypeFlag.All) == ctf)
			{
				m_currentType = CardTypeFlag.All;
				ctf = CardTypeFlag.All & ~ctf;
			}
			else
			{
				m_currentType &= ~ctf;
				val = false;
			}
		}
		else
		{
			m_currentType |= ctf;
			val = true;
		}
		
		if ((ctf & CardTypeFlag.Creature) != 0)
			m_tag_Creature.SetActive(val);

		if ((ctf & CardTypeFlag.Sorcery) != 0)
			m_tag_Sorcery.SetActive(val);

		if ((ctf & CardTypeFlag.Enchantment) != 0)
			m_tag_Enchantment.SetActive(val);

		if ((ctf & CardTypeFlag.Trap) != 0)
			m_tag_Trap.SetActive(val);

		if ((ctf & CardTypeFlag.Ritual) != 0)
			m_tag_Ritual.SetActive(val);

		foreach (Sprite_StaticCard scard in m_cardList)
		{
			CardTypeFlag _ctf = (CardTypeFlag)(1 << (int)scard.m_propField.m_type);

			// Only cards whose type bit changed are re-evaluated; the element test is repeated so
			// both filters still apply.
			if ((ctf & _ctf) != 0)
			{
				CardElement ce = scard.m_propField.m_element;

				scard.GetComponent<ActiveControl>().Layer_0 = ((((ce & m_currentElement) != 0) || ce == 0) && ((_ctf & m_currentType) != 0));
			}
		}

		// refresh positions
		Transform view = transform.Find("ScrollView");
		view.Find("Grid").GetComponent<UIGrid>().Reposition();
		view.GetComponent<UIScrollView>().ResetPosition();

		Vector3 endPos = new Vector3(view.localPosition.x, 0.0f, 0.0f);
		SpringPanel.Begin(view.gameObject, endPos, 13.0f).strength = 8.0f;
	}

	// 想試看卡片
	private void OnSelecting(GameObject go)
	{
		Sprite_StaticCard card = go.GetComponent<Sprite_StaticCard>();
		
		// Only collected cards reach here, since only they get this listener. A second tap on the
		// card already in the preview claims its reward if unclaimed. Any other tap moves the
		// preview.
		if (m_selectedCardRef == card)
		{
			if (card.m_usedCount == 0)
			{
				// 跳出獎勵
				OnGetReward( m_selectedCard.gameObject );
			}
		}
		else
		{
			// 設定看程
			SetSelected(card);
		}
	}

	private void OnGetReward(GameObject go)
	{
		StartCoroutine(CO_OnGetReward(go));
	}
	
	private IEnumerator CO_OnGetReward(GameObject go)
	{
		Loading.Begin();
		
		Sprite_StaticCard cardScript = go.GetComponent<Sprite_StaticCard>();
		
		if (cardScript != null)
		{
			bool res = false;
			
			// While the server's last message is SRT_Pending, the request is sent again on the
			// next frame. Any other message ends the loop, with res from the last call.
			while (true) 
			{
				res = ServerFactory.GetServer().RequestCollectionRewardBT(MainGameRoot.s_playerGuid, cardScript.m_propField.m_id);
				
				if (ServerFactory.GetServer().m_lastReqestMessage == ServerReturnType.SRT_Pending)
				{
					yield return null;
				}
				else
				{
					break;
				}
			}
			
			if (res)
			{
				// The money gained depends only on the card's rarity, through the reward curve.
				int gain = DB_Curve.GetCollectedReward(cardScript.m_propField.m_rarity);
				
				MainGameRoot.s_playerData.Money += gain;
				MainGameRoot.s_playerData.m_rewardedCards.AddKey(cardScript.m_propField.m_id);

				RewardTeller.Show("開啟圖鑑獎勵", ItemType.Money, gain);
				
				if (m_selectedCardRef != null)
				{
					UITools.RemoveGameObject(m_selectedCardRef.transform.Find("Glow").gameObject);
					m_selectedCardRef.SetUsedCount(1);
				}
				
				// Clearing the preview click stops the same reward from being claimed twice from
				// the preview.
				m_selectedCard.GetComponent<LongPressListener>().m_onClick = null;
				
				Transform lockRoot = transform.Find("Lock");
				UITools.PlayAllTweener(lockRoot.Find("L").gameObject, false);
				UITools.PlayAllTweener(lockRoot.Find("R").gameObject, false);
				
				// The lock tweens play in reverse with the crack effect; OnFinishBreakingLock
				// hides the lock when the effect ends.
				UIParticle.Play("Prefabs/Effect/UI/CracksCard", lockRoot, OnFinishBreakingLock);
			}
			else
			{
				MainGameRoot.ShowServerError();
			}
		}
		
		// Loading.End pairs with Loading.Begin on every path, including when go has no
		// Sprite_StaticCard.
		Loading.End();
	}

	private void OnFinishBreakingLock()
	{
		UITools.ResetToEnd(transform.Find("Lock/L").gameObject);
		UITools.ResetToEnd(transform.Find("Lock/R").gameObject);
		transform.Find("Lock").gameObject.SetActive(false);
	}

	// ========================================
	// Local

	private void SetSelected(Sprite_StaticCard cardSprite)
	{
		// cardUsed is true when m_usedCount is 0, meaning the reward is unclaimed. In that case
		// the lock shows and the preview click claims the reward.
		bool cardUsed = (cardSprite.m_usedCount == 0);
		PropertyField prop = cardSprite.m_propField;

		m_selectedCard.SetInfo(prop);
		transform.Find("Lock").gameObject.SetActive(cardUsed);
		transform.Find("Book/Story").GetComponent<UILabel>().text = prop.m_story;
		transform.Find("Book/Number").GetComponent<UILabel>().text = string.Format("#{0}", prop.m_id);

		if (cardUsed)
		{
			m_selectedCard.GetComponent<LongPressListener>().m_onClick = OnGetReward;
		}
		else
		{
			m_selectedCard.GetComponent<LongPressListener>().m_onClick = null;
		}

		m_selectedCardRef = cardSprite;

		// A card with several element bits lights several gems; an elementless card lights none.
		m_gem_Nature.SetActive((prop.m_element & CardElement.CE_Nature) != 0);
		m_gem_Fire.SetActive((prop.m_element & CardElement.CE_Fire) != 0);
		m_gem_Earth.SetActive((prop.m_element & CardElement.CE_Earth) != 0);
		m_gem_Water.SetActive((prop.m_element & CardElement.CE_Water) != 0);
		m_gem_Dark.SetActive((prop.m_element & CardElement.CE_Dark) != 0);
	}
}
