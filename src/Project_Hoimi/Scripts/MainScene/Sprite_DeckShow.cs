/*
 * A popup that shows a character's deck, one page at a time, next to its portrait, name, level,
 * attributes and equipped jewelry. Show creates it under the UI root and calls ShowDeck. ShowDeck
 * fills the fixed parts once and copies the deck into an indexable list, which _ShowPage then
 * slices into pages of 27 cards. The arrows change m_currentPage and redraw, and clicking the
 * background tweens the popup out and then destroys it.
 */
using UnityEngine;
using System.Collections.Generic;

public class Sprite_DeckShow : MonoBehaviour
{
    /// <summary>
    /// Cards per page. Page p holds entries from p * 27 up to, but not including, (p + 1) * 27.
    /// </summary>
    private const int c_itemPerPage = 27;
    private List<Sprite_DeckShowObj> m_deckShowObjList = new List<Sprite_DeckShowObj>();
    private int m_currentPage = 0;
    private CharacterData m_charData;
    private int m_level;
    /// <summary>
    /// The deck copied out of the character's card map as (card ID, amount) pairs, so pages can
    /// reach them by index.
    /// </summary>
    private List<KeyValuePair<int, int>> m_deckData;

    private void Awake()
    {
        transform.Find("BG").GetComponent<UIEventListener>().onClick += OnLeaveThis;
        transform.Find("ArrowL").GetComponent<UIEventListener>().onClick += OnPreviousPage;
        transform.Find("ArrowR").GetComponent<UIEventListener>().onClick += OnNextPage;
        transform.Find("Shot").GetComponent<UIEventListener>().onClick += OnShot;
    }

    private void DestroyAllObject()
    {
        foreach( var obj in m_deckShowObjList )
        {
            Destroy( obj.gameObject );
        }
        m_deckShowObjList.Clear();
    }

    private void OnLeaveThis( GameObject go )
    {
        UITools.PlayAllTweener( gameObject, false, this, "OnFinishLeave", true );
    }

    /// <summary>
    /// The arrows are shown only when a page exists on that side (see _ShowPage), which keeps
    /// m_currentPage within range.
    /// </summary>
    private void OnPreviousPage( GameObject go )
    {
        m_currentPage--;
        _ShowPage( m_currentPage );
    }

    private void OnNextPage( GameObject go )
    {
        m_currentPage++;
        _ShowPage( m_currentPage );
    }

    private void OnShot( GameObject go )
    {
        Application.CaptureScreenshot( "ScreenShot_" + System.DateTime.UtcNow.ToLongTimeString() + ".png" );
    }

    private void OnFinishLeave( UITweener tw )
    {
        Destroy( gameObject );
    }

    public void ShowDeck( CharacterData charData, int level )
    {
        m_charData = charData;
        m_level    = level;
        // Copying into a list fixes one order for paging; later changes to the character's deck do
        // not show here.
        m_deckData = new List<KeyValuePair<int, int>>( charData.Deck.m_cardIDMap );

        var charField = DB_Character.GetCharacterFieldByID( charData.ID );
        if ( charField != null )
        {
            var charImage = transform.Find("Frame/CharPanel/Image");
            charImage.GetComponent<CharacterAtlasSelector>().SelectByField( charField );
            charImage.localPosition = new Vector3( 0f, charField.m_portraitOffset, 0f );
        }

        transform.Find("Frame/CharPanel/Name").        GetComponent<UILabel>().text = charData.Nickname;
        transform.Find("Frame/CharPanel/Level/Label"). GetComponent<UILabel>().text = level.ToString();
        var attribute = charData.ConvertTalentToAttribute( null );
        // The bracketed tags go into the label text as they are, one before each value.
        transform.Find("Frame/Attribute").GetComponent<UILabel>().text = string.Format( "[strength]{0} [life]{1} [dexterity]{2} [nature]{3} [fire]{4} [earth]{5} [water]{6} [dark]{7}", attribute.GetCarryLimit(), attribute.GetLife(), attribute.GetActionPerTurn(), attribute.GetNatureCapacity(), attribute.GetFireCapacity(), attribute.GetEarthCapacity(), attribute.GetWaterCapacity(), attribute.GetDarkCapacity() );

        var jewelryList = charData.EquippedJewelry;
        var jewelerySlotRes = Resources.Load<GameObject>( "Prefabs/Main/Character/SlotObject" );
        // Jewelry slots are child objects named by number: rings start at 0, bracers at 4,
        // necklaces at 6. Each list fills its slots from its own start number.
        var ringIDList = jewelryList.SelectList( PassiveSlot.PS_Ring );
        for( int i = 0, cnt = ringIDList.Count; i < cnt; ++i )
        {
            var slot = UITools.AddGameObject( jewelerySlotRes, transform.Find("Frame/Jewelry/" + i) );
            slot.GetComponent<Sprite_JewelrySlot>().SetInfo( ringIDList[i] );
        }
        var bracerIDList = jewelryList.SelectList( PassiveSlot.PS_Bracer );
        for( int i = 0, cnt = bracerIDList.Count; i < cnt; ++i )
        {
            var slot = UITools.AddGameObject( jewelerySlotRes, transform.Find("Frame/Jewelry/" + (i + 4)) );
            slot.GetComponent<Sprite_JewelrySlot>().SetInfo( bracerIDList[i] );
        }
        var necklaceIDList = jewelryList.SelectList( PassiveSlot.PS_Necklace );
        for( int i = 0, cnt = necklaceIDList.Count; i < cnt; ++i )
        {
            var slot = UITools.AddGameObject( jewelerySlotRes, transform.Find("Frame/Jewelry/" + (i + 6)) );
            slot.GetComponent<Sprite_JewelrySlot>().SetInfo( necklaceIDList[i] );
        }

        _ShowPage( m_currentPage );
    }

    private void _ShowPage( int pageIndex )
    {
        DestroyAllObject();
        var grid = transform.Find("Grid").GetComponent<UIGrid>();
        var deckShowObjRes = Resources.Load<GameObject>("Prefabs/Main/Social/DeckShowObj");

        // Also clears grid children that m_deckShowObjList does not track, so only the new page's
        // cards stay under the grid.
        NGUITools.DestroyChildren( grid.transform );

        int startIndex = pageIndex * c_itemPerPage;
        // Example with 60 entries: page 1 shows indices 27 to 53; page 2 shows 54 to 59, six
        // cards.
        for( int i = startIndex, cnt = Utils.Min( m_deckData.Count, c_itemPerPage * (pageIndex + 1) ); i < cnt; ++i )
        {
            var data = m_deckData[i];
            var go = UITools.AddGameObject( deckShowObjRes, grid.transform );
            var script = go.GetComponent<Sprite_DeckShowObj>();
            script.SetCardInfo( data.Key, data.Value );
            m_deckShowObjList.Add( script );
        }
        grid.Reposition();

        transform.Find("ArrowL").gameObject.SetActive( pageIndex > 0 );
        // Shown only when more entries follow this page. With 60 entries, page 1 shows it (60 >
        // 54) and page 2 hides it (60 > 81 is false).
        transform.Find("ArrowR").gameObject.SetActive( m_deckData.Count > c_itemPerPage * (pageIndex + 1) );
    }

    public static void Show( CharacterData charData, int level, float offset = 0f )
    {
        var resource = Resources.Load<GameObject>( "Prefabs/Main/Social/DeckShow" );
        var rootUI = GameObject.Find("/UI Root").transform;
        var go = UITools.AddGameObject( resource, rootUI );
        var script = go.GetComponent<Sprite_DeckShow>();

        script.ShowDeck( charData, level );
        UITools.ActiveAndPlayAllTweener( go );
        // Puts the popup at z = offset - 10; with the default offset of 0 that is -10.
        go.transform.localPosition = new Vector3( 0f, 0f, offset - 10f );
    }
}
