/*
 * Draws one attachment under this object by instantiating a card, jewelry or common item prefab
 * chosen by its type. The two-argument SetItem also shows the gain over a baseline amount as a
 * bonus. Stones additionally play a particle effect and pick a sprite, both tiered by count. Cards
 * and jewelry set this object to half scale, and common items reset it to one.
 */
using UnityEngine;


public class Sprite_Item : MonoBehaviour
{

    /// <summary>
    /// Holds the attachment from the most recent SetItem call of either overload.
    /// </summary>
    public Attachment m_item { get; private set; }
    /// <summary>
    /// Each call adds a new child prefab and does not remove earlier ones.
    /// </summary>
    public void SetItem(Attachment item)
    {
        m_item = item;
        
        switch ( item.m_type )
        {
        case ItemType.Card: SetCardByID( item.m_param ); break;
        case ItemType.Jewelry: SetJewelryByID( item.m_param ); break;
        case ItemType.Stone:
            AddOnStoneEffect( transform, item.m_param );
            SetCommonItem(GetStoneItemNameFromCount(item.m_param), "能量石", item.m_param); break;
        case ItemType.Backpack: SetCommonItem("ItemBackpack", "背包空間", item.m_param); break;
        // Energy ignores m_param and goes through the text overload, which hides the numeric
        // amount and shows "Full" instead.
        case ItemType.Energy: SetCommonItem("ItemEnergy", "精力藥水", "Full"); break;
        case ItemType.Friend: SetCommonItem("ItemFriend", "好友空間", item.m_param); break;
        case ItemType.Exp: SetCommonItem("ItemExp", "智慧藥劑", item.m_param); break;
        case ItemType.Power: SetCommonItem("ItemPower", "精力回復", item.m_param); break;
        }
    }

    /// <summary>
    /// Same dispatch as SetItem(Attachment), but stackable types also get m_param minus origParam
    /// as the bonus. Card, Jewelry and Energy ignore origParam.
    /// </summary>
    public void SetItem(Attachment item, int origParam)
    {
        m_item = item;

        switch (item.m_type)
        {
        case ItemType.Card: SetCardByID(item.m_param); break;
        case ItemType.Jewelry: SetJewelryByID(item.m_param); break;
        case ItemType.Stone:
                        AddOnStoneEffect(transform, item.m_param);
                        SetCommonItem(GetStoneItemNameFromCount(item.m_param), "能量石", item.m_param, item.m_param - origParam); break;
        case ItemType.Backpack: SetCommonItem("ItemBackpack", "背包空間", item.m_param, item.m_param - origParam); break;
        case ItemType.Energy: SetCommonItem("ItemEnergy", "精力藥水", "Full"); break;
        case ItemType.Friend: SetCommonItem("ItemFriend", "好友空間", item.m_param, item.m_param - origParam); break;
        case ItemType.Exp: SetCommonItem("ItemExp", "智慧藥劑", item.m_param, item.m_param - origParam); break;
        case ItemType.Power: SetCommonItem("ItemPower", "精力回復", item.m_param - origParam); break;
        }
    }

    /// <summary>
    /// Suffix tiers use strict thresholds at 10, 70 and 150. For example, 80 gives "03", while
    /// exactly 10 stays at "01".
    /// </summary>
    void AddOnStoneEffect( Transform trans, int count )
    {
        string prefabName = "Prefabs/Effect/UI/CrystalMallEffects";
        if (count > 150)
        {
            prefabName += "04";
        }
        else if (count > 70)
        {
            prefabName += "03";
        }
        else if (count > 10)
        {
            prefabName += "02";
        }
        else
        {
            prefabName += "01";
        }

        UIParticle.Play(prefabName, transform, null);
    }

    /// <summary>
    /// The six thresholds are strict, so boundary counts fall to the lower tier. For example, 1
    /// gives "ItemStone", 26 gives "ItemStone03", 100 gives "ItemStone04", and 151 gives
    /// "ItemStone06".
    /// </summary>
    string GetStoneItemNameFromCount( int count )
    {
        if (count > 150)
        {
            return "ItemStone06";
        }
        else if (count > 100)
        {
            return "ItemStone05";
        }
        else if (count > 70)
        {
            return "ItemStone04";
        }
        else if (count > 25)
        {
            return "ItemStone03";
        }
        else if (count > 10)
        {
            return "ItemStone02";
        }
        else if (count > 1)
        {
            return "ItemStone01";
        }
        else
        {
            return "ItemStone";
        }

    }

    void SetCardByID( int id )
    {
        GameObject card_prefab = Resources.Load( "Prefabs/Main/Character/Card", typeof(GameObject) ) as GameObject;
        Sprite_StaticCard card = UITools.AddGameObject( card_prefab, this.transform ).GetComponent<Sprite_StaticCard>();
        
        card.SetInfo( id );
        card.HideAllCount();
        // Scale is set on this object, not on the child, so the last SetItem call decides the size
        // of everything under it.
        this.transform.localScale = Utils.ToVector3( 0.5f );        
    }

    void SetJewelryByID( int key )
    {
        GameObject jewelry_prefab = Resources.Load( "Prefabs/Main/Character/Passive", typeof(GameObject) ) as GameObject;
        Sprite_Jewelry jewelry = UITools.AddGameObject( jewelry_prefab, this.transform ).GetComponent<Sprite_Jewelry>();
        
        short jID, jLevel;
        // The key packs an ID and a level, which JewelryData splits before SetInfo.
        JewelryData.GetIDLevelFromKey(key, out jID, out jLevel);
        jewelry.SetInfo( jID, jLevel );
        jewelry.Equipped = false;
        this.transform.localScale = Utils.ToVector3( 0.5f );
    }

    void SetCommonItem( string itemName, string text, int amount )
    {
        GameObject item_prefab = Resources.Load( "Prefabs/Main/Common/ItemSprite", typeof(GameObject) ) as GameObject;
        UISprite item = UITools.AddGameObject( item_prefab, this.transform ).GetComponent<UISprite>();
        item.spriteName = itemName;
        
        // The "+" is prepended as text, so the amount is shown unformatted, e.g. 120 becomes
        // "+120".
        item.transform.Find("Amount").GetComponent<UILabel>().text = "+" + amount;
        item.transform.Find("Label").GetComponent<UILabel>().text = text;
        
        this.transform.localScale = Vector3.one;  
    }

    void SetCommonItem(string itemName, string text, int amount, int bonus)
    {
        GameObject item_prefab = Resources.Load("Prefabs/Main/Common/ItemSprite", typeof(GameObject)) as GameObject;
        UISprite item = UITools.AddGameObject(item_prefab, this.transform).GetComponent<UISprite>();
        item.spriteName = itemName;

        item.transform.Find("Amount").GetComponent<UILabel>().text = "+" + amount;
        item.transform.Find("Label").GetComponent<UILabel>().text = text;
        // The Bonus label is activated and wrapped as "(+n)". For example, a bonus of 20 shows
        // "(+20)".
        item.transform.Find("Bonus").gameObject.SetActive(true);
        item.transform.Find("Bonus").GetComponent<UILabel>().text = "(+" + bonus + ")";
            
        this.transform.localScale = Vector3.one;
    }

    /// <summary>
    /// Shows only the item name and hides the amount.
    /// </summary>
    void SetCommonItem( string itemName, string text )
    {
        GameObject item_prefab = Resources.Load( "Prefabs/Main/Common/ItemSprite", typeof(GameObject) ) as GameObject;
        UISprite item = UITools.AddGameObject( item_prefab, this.transform ).GetComponent<UISprite>();
        item.spriteName = itemName;
        
        item.transform.Find("Amount").gameObject.SetActive( false );
        item.transform.Find("Label").GetComponent<UILabel>().text = text;
        
        this.transform.localScale = Vector3.one;
    }
    
    /// <summary>
    /// Replaces the numeric amount with a second free-text line, which is how Energy shows "Full".
    /// </summary>
    void SetCommonItem( string itemName, string text, string text2 )
    {
        GameObject item_prefab = Resources.Load( "Prefabs/Main/Common/ItemSprite", typeof(GameObject) ) as GameObject;
        UISprite item = UITools.AddGameObject( item_prefab, this.transform ).GetComponent<UISprite>();
        item.spriteName = itemName;
        
        item.transform.Find("Amount").gameObject.SetActive( false );
        item.transform.Find("Text").gameObject.SetActive( true );
        item.transform.Find("Label").GetComponent<UILabel>().text = text;
        item.transform.Find("Text").GetComponent<UILabel>().text = text2;
        
        this.transform.localScale = Vector3.one;  
    }
}
