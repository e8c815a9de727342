/*
 * One slot in the reward grid. SetInfo fills its Anchor with either a card or a jewelry sprite and
 * toggles the first-clear marker. Show flips the Anchor with a rotation, plays a sound and enables
 * clicks that open the detail view for whichever field was stored.
 */
using UnityEngine;

public class Sprite_RewardItem : MonoBehaviour
{
	private PropertyField m_propField;
	private JewelryField m_jewelryField;
	
	private short m_level;
	
	private bool m_show;
	
	public void SetInfo( PropertyField propField, bool firstReward )
	{
		m_propField = propField;
		
		GameObject cardAsset = Resources.Load<GameObject>( "Prefabs/Main/Character/Card" );
		
		// The first-clear marker is turned on or off to match the flag on every call.
		transform.Find( "Anchor/FirstReward" ).gameObject.SetActive( firstReward );
		
		GameObject cardObj = UITools.AddGameObject( cardAsset, transform.Find( "Anchor" ) );
		
		Sprite_StaticCard card = cardObj.GetComponent<Sprite_StaticCard>();
		card.SetInfo( propField );
		card.HideAllCount();
	}
	
	public void SetInfo( JewelryField jewelryField, short level, bool firstReward )
	{
		m_jewelryField = jewelryField;
		m_level = level;
		
		GameObject jewelryAsset = Resources.Load<GameObject>( "Prefabs/Main/Character/Passive" );
		
		transform.Find( "Anchor/FirstReward" ).gameObject.SetActive( firstReward );
		
		GameObject jewelryObj = UITools.AddGameObject( jewelryAsset, transform.Find( "Anchor" ) );
		
		Sprite_Jewelry jewelry = jewelryObj.GetComponent<Sprite_Jewelry>();
		jewelry.SetInfo( jewelryField, level );
	}
	
	public void Show( GameObjectDelegate onFinish )
	{
		// The guard makes repeat calls do nothing, so the click handler is added once and onFinish
		// runs only for the first call.
		if( !m_show )
		{
			Rotate.Begin( transform.Find( "Anchor" ), new Vector3( 0, 1, 0 ), 180, 0, 0.5f, Rotate.Method.Damping_Type1, onFinish );
			
			SoundPlayer.Play( "ZoomIn" );
			
			GetComponent<UIEventListener>().onClick += OnItemClicked;
			
			m_show = true;
		}
	}
	
	private void OnItemClicked( GameObject go )
	{
		// The card field is checked first; the jewelry detail opens only if no card field was set.
		if( m_propField != null )
		{
			CardDetail.Show( m_propField );
		}
		else if( m_jewelryField != null )
		{
			PassiveDetail.Show( m_jewelryField, m_level );
		}
	}
}
