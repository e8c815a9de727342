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

    public bool RequestRemainPoint()
    {
        if (m_tempRemainPoint > 0)
        {
            m_tempRemainPoint--;
            m_buttonConfirm.SetActive(true);
            m_remainPointLabel.text = m_tempRemainPoint.ToString();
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
    }

    void OnConfirm(GameObject gameObj)
    {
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
