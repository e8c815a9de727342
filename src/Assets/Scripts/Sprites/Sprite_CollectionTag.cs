/*
 * A filter tab that holds either a card element or a card type and reports clicks to the handler
 * set for it. A click does not change the tab. It passes the tab's current state to the handler,
 * and the handler calls SetActive back with the result. SetActive animates only on a real change
 * of state.
 */
using UnityEngine;

public class Sprite_CollectionTag : MonoBehaviour
{
	public delegate void ElementChangeDelegate(CardElement ce, bool val);
	public delegate void TypeChangeDelegate(CardType ct, bool val);
	
	/// <summary>
	/// This is the resting position, captured in Awake. The off state sits 35 units to its left.
	/// </summary>
	private Vector3				m_initPos;
	private bool				m_active		= true;
	
	private CardElement			m_elem;
	private ElementChangeDelegate m_onEC;
	
	private CardType			m_type;
	private TypeChangeDelegate	m_onTC;

	public bool Active
	{ 
		get { return m_active; }
	}
	
	void Awake()
	{
		GetComponent<UIEventListener>().onClick = OnTagClicked;
		m_initPos = transform.localPosition;
	}

	private void OnTagClicked(GameObject go)
	{
		if (m_onEC != null)
		{
			// Both callbacks fire if both were set; Sprite_Collection sets only one per tag.
			m_onEC(m_elem, m_active);
		}
		
		if (m_onTC != null)
		{
			m_onTC(m_type, m_active);
		}
	}

	public void SetActive(bool active)
	{
		Vector3 offset = new Vector3(-35.0f, 0.0f, 0.0f);
		GameObject icon = transform.Find("Icon").gameObject;

		// Turning off slides left and fades to halfColor over 0.3 s; turning on reverses it.
		// Repeating the current state does nothing.
		if (m_active && !active)
		{
			// flip up
			Translationer.Begin(gameObject, m_initPos, m_initPos + offset, 0.3f, TransitionMethod.TM_Damping01);
			Colorizer.Begin(gameObject, UITools.whiteColor, UITools.halfColor, 0.3f);
			Colorizer.Begin(icon, UITools.whiteColor, UITools.halfColor, 0.3f);
			m_active = false;
		}
		else if (!m_active && active)
		{
			// flip down
			Translationer.Begin(gameObject, m_initPos + offset, m_initPos, 0.3f, TransitionMethod.TM_Damping01);
			Colorizer.Begin(gameObject, UITools.halfColor, UITools.whiteColor, 0.3f);
			Colorizer.Begin(icon, UITools.halfColor, UITools.whiteColor, 0.3f);
			m_active = true;
		}
	}

	public void SetOnChanged(CardElement elem, ElementChangeDelegate onEC)
	{
		m_elem = elem;
		m_onEC = onEC;
	}
	
	public void SetOnChanged(CardType type, TypeChangeDelegate onTC)
	{
		m_type = type;
		m_onTC = onTC;
	}
}
