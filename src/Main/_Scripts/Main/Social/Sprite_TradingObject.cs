/*
 * One trading slot that shows a card. Setup with only a property field shows just the card; the
 * overload that also takes character data adds a confirm button and the character's nickname.
 * Clicks on the card and on the confirm button both go to OnCardClicked, which passes this slot to
 * the handler set by RegisterHandler, if there is one.
 */
using UnityEngine;

public class Sprite_TradingObject : MonoBehaviour 
{
	public PropertyField m_propField;
	public CharacterPackData m_packData;
	public Sprite_StaticCard m_cardSprite;
	private ObjectDelegate m_onClicked;

	public void Setup(PropertyField propField)
	{
		m_propField = propField;
		// A null pack marks this as a plain card slot; callers can tell the two kinds apart
		// through m_packData.
		m_packData = null;

		gameObject.SetActive(true);

		Transform confirm = transform.Find("Confirm");
		confirm.gameObject.SetActive(false);

		Transform label = transform.Find("Label");
		label.gameObject.SetActive(false);

		m_cardSprite = transform.Find("CardAnchor/Card").GetComponent<Sprite_StaticCard>();
		m_cardSprite.SetInfo(propField);
		m_cardSprite.HideAllCount();
		transform.Find("CardAnchor/Card").GetComponent<LongPressListener>().m_onClick += OnCardClicked;
	}

	public void Setup(PropertyField propField, CharacterPackData packData)
	{
		m_propField = propField;
		m_packData = packData;

		// 角色用
		gameObject.SetActive(true);

		Transform confirm = transform.Find("Confirm");
		confirm.gameObject.SetActive(true);
		confirm.GetComponent<UIEventListener>().onClick += OnCardClicked;

		Transform label = transform.Find("Label");
		label.gameObject.SetActive(true);
		label.GetComponent<UILabel>().text = packData.m_characterData.Nickname;

		m_cardSprite = transform.Find("CardAnchor/Card").GetComponent<Sprite_StaticCard>();
		m_cardSprite.SetInfo(propField);
		m_cardSprite.HideAllCount();
		transform.Find("CardAnchor/Card").GetComponent<LongPressListener>().m_onClick += OnCardClicked;
	}

	public void RegisterHandler(ObjectDelegate onClicked)
	{
		m_onClicked = onClicked;
	}

	public void UnregisterHandler()
	{
		m_onClicked = null;
	}

	private void OnCardClicked(GameObject go)
	{
		// With no handler registered, clicks are ignored.
		if (m_onClicked != null) m_onClicked(this);
	}
}
