/*
 * Displays one jewelry icon with its star rank and, for levelable items, its level, and shows the
 * passive detail on a long press. Data arrives as a packed key, as an explicit field and level, or
 * from a source Sprite_Jewelry. Only the source form keeps a link that RefreshInfo can re-read,
 * and SetInfo with a field and level clears that link.
 */
using UnityEngine;

public class Sprite_JewelrySlot : MonoBehaviour
{

    public Sprite_Jewelry m_source
    {
        get;
        private set;
    }

    public JewelryField m_field
    {
        get;
        private set;
    }

    public short m_level
    {
        get;
        private set;
    }

    private bool m_hint = false;
    /// <summary>
    /// Tints the widget with the half color when set and restores white when cleared.
    /// </summary>
    public bool Hint
    {
        get
        {
            return m_hint;
        }
        set
        {
            m_hint = value;
            if (m_hint)
            {
                this.transform.GetComponent<UIWidget>().color = UITools.halfColor;
            }
            else
            {
                this.transform.GetComponent<UIWidget>().color = Color.white;
            }
        }
    }

    void Start()
    {
        // The long-press listener is optional; without it the slot shows no detail.
        var listener = this.GetComponent<LongPressListener>();
        if (listener != null)
        {
            listener.m_onLongPress += OnLongPressed;
        }
    }

    void OnLongPressed(GameObject go)
    {
        PassiveDetail.Show(m_field, m_level);
    }

    public void SetSource(Sprite_Jewelry source)
    {
        m_source = source;
    }

    public void RemoveSource()
    {
        m_source = null;
    }

    public void RefreshInfo()
    {
        // Does nothing for slots filled from a key or an explicit field and level, since those
        // leave no source.
        if (m_source != null)
        {
            _SetInfo(m_source.m_field, m_source.m_level);
        }
    }

    public void SetInfo(int key)
    {
        short ID;
        short level;
        // The key packs an ID and a level; the ID selects the field from the jewelry table.
        JewelryData.GetIDLevelFromKey(key, out ID, out level);
        SetInfo(DB_Jewelry.JewelryMap[ID], level);
    }

    public void SetInfo(Sprite_Jewelry source)
    {
        m_source = source;
        _SetInfo(source.m_field, source.m_level);
    }

    public void SetInfo(JewelryField field, short level)
    {
        m_source = null;
        _SetInfo(field, level);
    }

    void _SetInfo(JewelryField field, short level)
    {
        m_field = field;
        m_level = level;
        Transform trans = null;
        trans = transform;
        trans.GetComponent<UI2DSprite>().sprite2D = MainGameRoot.s_ab_Jewelry.LoadAsset<Sprite>(field.m_resourceName);
        trans = transform.Find("Star");
        // Star counts of 1 or less use the first sprite and 3 or more use the third.
        if (field.m_star <= 1)
        {
            trans.GetComponent<UISprite>().spriteName = "Star1";
        }
        else if (field.m_star == 2)
        {
            trans.GetComponent<UISprite>().spriteName = "Star2";
        }
        else
        {
            trans.GetComponent<UISprite>().spriteName = "Star3";
        }
        trans = transform.Find("LevelText");
        // Non-levelable jewelry hides the level text entirely.
        if (field.m_levelable)
        {
            trans.GetComponent<UILabel>().text = level.ToString();
            trans.gameObject.SetActive(true);
        }
        else
        {
            trans.gameObject.SetActive(false);
        }
    }

}
