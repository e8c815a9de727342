/*
 * Fills a jewelry card widget from a JewelryField and a level, writing name, race, element art,
 * image, stars, level, passive list, race restriction and rarity badge into named child objects. A
 * card can mirror another card: SetInfo with a source copies its field and level and remembers the
 * source, so RefreshInfo can copy again later. The Equipped and Using flags only change visuals,
 * and a long press opens PassiveDetail for the stored field and level.
 */
using UnityEngine;

public class Sprite_Jewelry : MonoBehaviour
{
    private bool m_equipped = false;
    public bool Equipped
    {
        get { return m_equipped; }
        set
        {
            m_equipped = value;
            // Shows or hides the child named "Equipped" to match the flag.
            transform.Find("Equipped").gameObject.SetActive(value);
        }
    }

    private bool m_using = false;
    public bool Using
    {
        get { return m_using; }
        set
        {
            m_using = value;
            // A card in use is drawn at half opacity; clearing the flag restores full opacity.
            if (value == true) transform.GetComponent<UIWidget>().alpha = 0.5f;
            else transform.GetComponent<UIWidget>().alpha = 1.0f;
        }
    }
    /// <summary>
    /// Set only by SetInfo(Sprite_Jewelry); cleared by every other SetInfo path, so RefreshInfo
    /// does nothing unless the card was last filled from another card.
    /// </summary>
    public Sprite_Jewelry m_source { get; private set; }

    public JewelryField m_field { get; private set; }
    public short m_level { get; private set; }

    void Start()
    {
        LongPressListener lpl = GetComponent<LongPressListener>();
        // Cards without a LongPressListener simply get no detail popup.
        if (lpl != null) lpl.m_onLongPress += OnLongPressed;
    }

    void OnLongPressed(GameObject go)
    {
        PassiveDetail.Show(m_field, m_level);
    }

    public void RefreshInfo()
    {
        if (m_source != null) SetInfo(m_source);
    }

    public void SetInfo(short jewelryID, short level)
    {
        // An unknown ID is ignored, leaving the previous display, field and source as they were.
        if (DB_Jewelry.JewelryMap.ContainsKey(jewelryID)) SetInfo(DB_Jewelry.JewelryMap[jewelryID], level);
    }

    public void SetInfo(Sprite_Jewelry source)
    {
        SetInfo(source.m_field, source.m_level);
        // Must come after the inner SetInfo call, because that call resets m_source to null.
        m_source = source;
    }

    public void SetInfo(JewelryField field, short level)
    {
        m_source = null;

        m_field = field;
        m_level = level;
        Transform t = null;
        t = transform.Find("Name");
        t.GetComponent<UILabel>().text = field.m_name;

        t = transform.Find("Race");
        t.GetComponent<UILabel>().text = JewelryField.ConvertJewelryIDToString(field.m_raceID);

        t = transform.Find("ElementLayer");
        t.GetComponent<UISprite>().spriteName = SelectElement(field.m_element);

        t = transform.Find("Image");
        t.GetComponent<UI2DSprite>().sprite2D = MainGameRoot.s_ab_Jewelry.LoadAsset<Sprite>(field.m_resourceName);

        t = transform.Find("Star");
        // Star counts of 1 or less use Star1, exactly 2 uses Star2, and anything above uses Star3.
        if (field.m_star <= 1)
            t.GetComponent<UISprite>().spriteName = "Star1";
        else if (field.m_star == 2)
            t.GetComponent<UISprite>().spriteName = "Star2";
        else
            t.GetComponent<UISprite>().spriteName = "Star3";

        t = transform.Find("LevelText");
        // Non-levelable jewelry hides the level label entirely rather than showing a level.
        if (field.m_levelable == true)
        {
            t.GetComponent<UILabel>().text = "Lv " + level;
            t.gameObject.SetActive(true);
        }
        else
        {
            t.gameObject.SetActive(false);
        }
        
        t = transform.Find("Gem");
        // The gem sprite name is the element name plus "Gem", so an unmapped element yields just
        // "Gem".
        t.GetComponent<UISprite>().spriteName = SelectElement(field.m_element) + "Gem";

        string description = string.Empty;
        // One passive level, derived from jewelry level and star count, is shared by every
        // attribute line below.
        float passiveLevel = DB_Curve.GetPassiveLevelFromJewelry(level, field.m_star);
        PassiveField ef;
        int value;
        foreach (JewelryField.Attribute attr in field.m_attrList)
        {
            // Attributes whose passive ID is missing from DB_Passive are skipped, producing no
            // line.
            if (DB_Passive.PassiveMap.ContainsKey(attr.m_passiveID))
            {
                ef = DB_Passive.PassiveMap[attr.m_passiveID];
                // Each attribute's strength is the passive level scaled by its multiplier and
                // rounded, but never below 1: if the product rounds to 0, 1 is shown.
                value = Utils.Max(Utils.RoundToInt(passiveLevel * attr.m_mul), 1);
                description += Functions.ConvertToElementBBCode(ef.m_element) + " " + ef.m_name + " " + value.ToString() +"\n";
            }
        }
        t = transform.Find("Description");
        t.GetComponent<UILabel>().text = description;

        // Only jewelry whose race mask differs from the all-races mask gets a restriction line;
        // this path turns the Condition label on but nothing here turns it off.
        if (m_field.m_raceMask != DB_Character.RaceIDMask)
        {
            string conditionText = "[330000]種族限制[8b1414] ";
            bool comma = false;
            // Walks every race ID in order and joins the matching race names with commas after a
            // colored header, then resets the color to white.
            for (int i = 0, imax = DB_Character.RaceIDToRace.Count; i < imax; i++)
            {
                if (m_field.CheckRaceMatching((short)i))
                {
                    if (comma) conditionText += ",";
                    conditionText += DB_Character.RaceIDToRace[i];
                    comma = true;
                }
            }
            conditionText += "[ffffff]";
            t = transform.Find("Condition");
            t.gameObject.SetActive(true);
            t.GetComponent<UILabel>().text = conditionText;
        }
        
        t = transform.Find("Rarity");
        UISprite rarity = t.GetComponent<UISprite>();
        rarity.spriteName = SelectRarity(field.m_rarity);
        int width, height;
        ResizeByRarity(field.m_rarity, out width, out height);
        rarity.width = width;
        rarity.height = height;
    }

    /// <summary>
    /// Maps single elements and the listed two-element pairs to sprite name prefixes; any other
    /// combination returns an empty string.
    /// </summary>
    private string SelectElement(CardElement ce)
    {
        switch (ce)
        {
            case CardElement.CE_None:
                return "None";
            case CardElement.CE_Nature:
                return "Nature";
            case CardElement.CE_Fire:
                return "Fire";
            case CardElement.CE_Earth:
                return "Earth";
            case CardElement.CE_Water:
                return "Water";
            case CardElement.CE_Dark:
                return "Dark";
            case CardElement.CE_Nature | CardElement.CE_Fire:
                return "NatureFire";
            case CardElement.CE_Fire | CardElement.CE_Earth:
                return "FireEarth";
            case CardElement.CE_Earth | CardElement.CE_Water:
                return "EarthWater";
            case CardElement.CE_Water | CardElement.CE_Dark:
                return "WaterDark";
            case CardElement.CE_Nature | CardElement.CE_Dark:
                return "DarkNature";
            case CardElement.CE_All:
                return "AllElement";
            default:
                return string.Empty;
        }
    }

    private string SelectType(CardType ct)
    {
        switch (ct)
        {
            case CardType.CT_Creature:
                return "Creature";
            case CardType.CT_Sorcery:
                return "Sorcery";
            case CardType.CT_Enchantment:
                return "Enchantment";
            case CardType.CT_Trap:
                return "Trap";
            case CardType.CT_Ritual:
                return "Ritual";
            default:
                return string.Empty;
        }
    }

    private string SelectRarity(CardRarity cr)
    {
        switch (cr)
        {
            case CardRarity.CR_Common:
                return "Common";
            case CardRarity.CR_Rare:
                return "Rare";
            case CardRarity.CR_Miracle:
                return "Miracle";
            case CardRarity.CR_Legendary:
                return "Legendary";
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Common badges are 52x45, Rare and Miracle share 95x52, Legendary is 189x52, and unknown
    /// rarities get 0x0, matching the empty sprite name SelectRarity returns for them.
    /// </summary>
    private void ResizeByRarity(CardRarity cr, out int width, out int height)
    {
        switch (cr)
        {
            case CardRarity.CR_Common:
                width = 52;
                height = 45;
                break;
            case CardRarity.CR_Rare:
                width = 95;
                height = 52;
                break;
            case CardRarity.CR_Miracle:
                width = 95;
                height = 52;
                break;
            case CardRarity.CR_Legendary:
                width = 189;
                height = 52;
                break;
            default:
                width = 0;
                height = 0;
                break;
        }
    }
}
