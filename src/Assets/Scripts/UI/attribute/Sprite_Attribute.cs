/*
 * Drives a talent-point allocation panel made of nine child attribute rows that share one pool of
 * unspent points. Each row asks RequestRemainPoint for a point before raising its pending
 * addition, and the panel keeps a temporary count that only becomes real on confirm. Confirm sends
 * the summed pending additions to the server and, on success, folds them into each row's base
 * value. InvalidateData rebuilds everything from the current character's data; it runs on enable,
 * on cancel, on a failed confirm and whenever the character's attributes change, so any pending
 * additions are discarded.
 */
using UnityEngine;

public class Sprite_Attribute : MonoBehaviour
{

    Sprite_SingleAttribute m_strength;
    Sprite_SingleAttribute m_vitality;
    Sprite_SingleAttribute m_dexterity;
    Sprite_SingleAttribute m_intellect;
    Sprite_SingleAttribute m_nature;
    Sprite_SingleAttribute m_fire;
    Sprite_SingleAttribute m_earth;
    Sprite_SingleAttribute m_water;
    Sprite_SingleAttribute m_dark;
    UILabel m_remainPointLabel;
    /// <summary>
    /// Working copy of the character's unspent points; it drops as rows take points and is written
    /// back to the character only after a successful confirm.
    /// </summary>
    int m_tempRemainPoint = 0;
    GameObject m_buttonConfirm;

    void Awake()
    {
        m_strength = transform.Find("Strength").GetComponent<Sprite_SingleAttribute>();
        m_vitality = transform.Find("Vitality").GetComponent<Sprite_SingleAttribute>();
        m_dexterity = transform.Find("Dexterity").GetComponent<Sprite_SingleAttribute>();
        m_intellect = transform.Find("Intellect").GetComponent<Sprite_SingleAttribute>();
        m_nature = transform.Find("Nature").GetComponent<Sprite_SingleAttribute>();
        m_fire = transform.Find("Fire").GetComponent<Sprite_SingleAttribute>();
        m_earth = transform.Find("Earth").GetComponent<Sprite_SingleAttribute>();
        m_water = transform.Find("Water").GetComponent<Sprite_SingleAttribute>();
        m_dark = transform.Find("Dark").GetComponent<Sprite_SingleAttribute>();

        // The rows are initialized here, not in their own lifecycle, so their widgets and parent
        // link exist before OnEnable calls InvalidateData in this same frame.
        m_strength.Initialize();
        m_vitality.Initialize();
        m_dexterity.Initialize();
        m_intellect.Initialize();
        m_nature.Initialize();
        m_fire.Initialize();
        m_earth.Initialize();
        m_water.Initialize();
        m_dark.Initialize();

        m_remainPointLabel = transform.Find("RemainPoint/Number").GetComponent<UILabel>();
        m_buttonConfirm = transform.Find("Confirm").gameObject;
        // Hidden until a point is actually spent; RequestRemainPoint shows it and InvalidateData
        // and a successful confirm hide it again.
        m_buttonConfirm.SetActive(false);

        transform.Find("Confirm/OK").GetComponent<UIEventListener>().onClick += OnConfirm;
        transform.Find("Confirm/Cancel").GetComponent<UIEventListener>().onClick += OnCancel;
    }

    void Start()
    {
        MainGameRoot.s_playerData.CurrentCharacter.m_evt_AttributeChanged += OnAttributeChanged;
    }

    void OnEnable()
    {
        InvalidateData();
    }

    void OnDestroy()
    {
        MainGameRoot.s_playerData.CurrentCharacter.m_evt_AttributeChanged -= OnAttributeChanged;
    }

    /// <summary>
    /// Hands one point from the shared pool to a row. Returns false once the pool is empty, which
    /// makes the row's add step do nothing. For example, with 3 points a held button gets true
    /// three times, and on the third call every row's add button is turned off.
    /// </summary>
    public bool RequestRemainPoint()
    {
        if (m_tempRemainPoint > 0)
        {
            m_tempRemainPoint--;
            m_buttonConfirm.SetActive(true);
            m_remainPointLabel.text = m_tempRemainPoint.ToString();
            // Turning off every row also clears each row's pressed state, which stops a row's
            // held-button repeat loop at once.
            if (m_tempRemainPoint == 0)
            {
                m_strength.SetIsRemainPoint(false);
                m_vitality.SetIsRemainPoint(false);
                m_dexterity.SetIsRemainPoint(false);
                m_intellect.SetIsRemainPoint(false);
                m_nature.SetIsRemainPoint(false);
                m_fire.SetIsRemainPoint(false);
                m_earth.SetIsRemainPoint(false);
                m_water.SetIsRemainPoint(false);
                m_dark.SetIsRemainPoint(false);
            }
            return true;
        }
        return false;
    }

    void InvalidateData()
    {
        CharacterData charData = MainGameRoot.s_playerData.CurrentCharacter;
        // Talent points are converted to displayed attribute values here; SetValue also zeroes
        // each row's pending addition.
        CharacterAttribute attr = charData.ConvertTalentToAttribute();
        m_strength.SetValue(attr.m_strength);
        m_vitality.SetValue(attr.m_vitality);
        m_dexterity.SetValue(attr.m_dexterity);
        m_intellect.Cancel();
        m_nature.SetValue(attr.m_naturePower);
        m_fire.SetValue(attr.m_firePower);
        m_earth.SetValue(attr.m_earthPower);
        m_water.SetValue(attr.m_waterPower);
        m_dark.SetValue(attr.m_darkPower);

        m_tempRemainPoint = charData.RemainPoints;
        m_remainPointLabel.text = m_tempRemainPoint.ToString();
        // Add buttons are shown only while points remain; rows already at 100 keep theirs hidden
        // regardless.
        bool remain = m_tempRemainPoint > 0;
        m_strength.SetIsRemainPoint(remain);
        m_vitality.SetIsRemainPoint(remain);
        m_dexterity.SetIsRemainPoint(remain);
        m_intellect.SetIsRemainPoint(remain);
        m_nature.SetIsRemainPoint(remain);
        m_fire.SetIsRemainPoint(remain);
        m_earth.SetIsRemainPoint(remain);
        m_water.SetIsRemainPoint(remain);
        m_dark.SetIsRemainPoint(remain);
        m_buttonConfirm.SetActive(false);
    }

    void OnConfirm(GameObject gameObj)
    {
        // Only the pending additions are sent, not the totals; the trailing three fields are
        // always zero from this panel.
        CharacterAttribute added = new CharacterAttribute(m_strength.GetAddValue(), m_vitality.GetAddValue(), m_dexterity.GetAddValue(),
            m_nature.GetAddValue(), m_fire.GetAddValue(), m_earth.GetAddValue(), m_water.GetAddValue(), m_dark.GetAddValue(), 0, 0, 0);

        if (ServerFactory.GetServer().AddAttribute(MainGameRoot.s_playerGuid, added))
        {
            // Only after the server accepts is the reduced point count stored on the character, so
            // a rejected request leaves the real data untouched.
            MainGameRoot.s_playerData.CurrentCharacter.RemainPoints = m_tempRemainPoint;
            m_strength.Confirm();
            m_vitality.Confirm();
            m_dexterity.Confirm();
            m_intellect.Confirm();
            m_nature.Confirm();
            m_fire.Confirm();
            m_earth.Confirm();
            m_water.Confirm();
            m_dark.Confirm();
            m_buttonConfirm.SetActive(false);
        }
        else
        {
            // On failure the panel reloads from the character, throwing away the pending additions
            // the server refused.
            MainGameRoot.ShowServerError(null);
            InvalidateData();
        }
    }

    void OnCancel(GameObject gameObj)
    {
        InvalidateData();
    }

    void OnAttributeChanged()
    {
        InvalidateData();
    }

}
