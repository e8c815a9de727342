/*
 * Fills one deck-list entry with a card's element gem and type hint icons, its name, its rarity
 * icon and how many copies the deck holds. Sprite names are built by adding a fixed prefix or
 * suffix to the strings that Functions converts, for example the element string plus "Gem".
 */
using UnityEngine;

public class Sprite_DeckShowObj : MonoBehaviour
{
    public void SetCardInfo( int cardID, int amount )
    {
        var propField = DB_Card.GetPropertyFieldByID( cardID );

        transform.Find( "Element" ).       GetComponent<UISprite>().spriteName    = Functions.ConvertToElementString( propField.m_element ) + "Gem";
        transform.Find( "Element/Hint" ).  GetComponent<UISprite>().spriteName    = "Hint" + Functions.ConvertToTypeString( propField.m_type );
        transform.Find( "Name/Text" ).     GetComponent<UILabel>().text           = propField.m_name;
        transform.Find( "Amount" ).        GetComponent<UILabel>().text           = amount.ToString();
        transform.Find( "Rarity" ).        GetComponent<UISprite>().spriteName    = "Icon" + Functions.ConvertToRarityString( propField.m_rarity );
    }
}
