/*
 * Shows one attribute row: a base bar and number, plus a second bar and a "+n" label for points
 * added but not yet confirmed. Values run 0 to 100, and the bars show value / 100. Pressing the
 * add button takes one point from the parent panel at once; holding it repeats the add at a rising
 * rate in Update until the button is released, the value reaches 100 or the pool runs out. The
 * parent calls Initialize before anything else, then SetValue, Confirm or Cancel to settle the
 * pending amount.
 */
using UnityEngine;

public class Sprite_SingleAttribute : MonoBehaviour
{
    // Prefabs
    UIProgressBar m_mainBar;
    UILabel m_mainNumber;
    UIProgressBar m_addBar;
    UILabel m_addNumber;
    GameObject m_addButton;

    // Data
    short m_value;
    short m_addValue;
    Sprite_Attribute m_attributeRoot;

    bool m_isPressed;
    float m_pressTime;
    /// <summary>
    /// Press time, in seconds, at which the next repeated add fires.
    /// </summary>
    float m_nextTimeToAdd;

    void Awake()
    {
        // Both Awake and Initialize look the button up only when it is unset, so whichever runs
        // first does the lookup.
        if (m_addButton == null)
        {
            m_addButton = transform.Find("Add").gameObject;
        }
        m_addButton.GetComponent<UIEventListener>().onPress += OnButtonPressed;
        m_isPressed = false;
    }

    void Update()
    {
        if (m_isPressed)
        {
            m_pressTime += Time.deltaTime;
            // Can add several times in one frame if the frame was long. The loop also stops when
            // an add clears m_isPressed.
            while (m_isPressed && m_pressTime > m_nextTimeToAdd)
            {
                // Each interval is 0.1 / (next + 0.4), so repeats speed up. Starting at 0.5 the
                // next adds fire at about 0.611 s, then 0.710 s, then 0.799 s.
                m_nextTimeToAdd += 0.1f / (m_nextTimeToAdd + 0.4f);
                _AddValue();
            }
        }
    }

    public void Initialize()
    {
        m_mainBar = transform.Find("ProgressBar").GetComponent<UIProgressBar>();
        m_mainNumber = transform.Find("ProgressBar/Number").GetComponent<UILabel>();
        m_addBar = transform.Find("ProgressBar/CurProgress").GetComponent<UIProgressBar>();
        m_addNumber = transform.Find("ProgressBar/Number/CurNumber").GetComponent<UILabel>();
        if (m_addButton == null)
        {
            m_addButton = transform.Find("Add").gameObject;
        }
        // The parent panel that owns the shared point pool.
        m_attributeRoot = GetComponentInParent<Sprite_Attribute>();
        m_mainBar.value = 0f;
        m_mainNumber.text = "0";
        m_value = 0;
        m_addValue = 0;
        m_addBar.gameObject.SetActive(false);
        m_addNumber.gameObject.SetActive(false);
    }

    public void SetIsRemainPoint(bool yes)
    {
        // Button
        if (m_value == 100)
        {
            m_addButton.SetActive(false);
        }
        else
        {
            m_addButton.SetActive(yes);
        }
        // Clearing the press here ends any held repeat whenever the parent changes button
        // availability.
        m_isPressed = false;
    }

    public void Confirm()
    {
        // Makes the pending addition part of the base value; SetValue then resets the addition to
        // zero.
        SetValue((short)(m_value + m_addValue));
    }

    public void Cancel()
    {
        SetValue(m_value);
    }

    public void SetValue(short val)
    {
        m_mainBar.value = val / 100f;
        m_mainNumber.text = val.ToString();
        m_value = val;
        m_addValue = 0;
        _SetAddValue();
    }

    public short GetValue()
    {
        return m_value;
    }

    public short GetTempValue()
    {
        return (short)(m_value + m_addValue);
    }

    public short GetAddValue()
    {
        return m_addValue;
    }

    void OnButtonPressed(GameObject gameObj, bool pressed)
    {
        if (pressed)
        {
            m_isPressed = true;
            m_pressTime = 0f;
            m_nextTimeToAdd = 0.5f;
            _AddValue();
        }
        else
        {
            m_isPressed = false;
        }
    }

    void _AddValue()
    {
        // The cap is checked before the pool is asked, so a full row never takes a point.
        if (m_value + m_addValue < 100 && m_attributeRoot.RequestRemainPoint())
        {
            m_addValue++;
            if (m_value + m_addValue == 100)
            {
                m_addButton.SetActive(false);
                m_isPressed = false;
            }
            _SetAddValue();
        }
    }

    void _SetAddValue()
    {
        if (m_addValue > 0)
        {
            m_addBar.gameObject.SetActive(true);
            m_addNumber.gameObject.SetActive(true);
            // The pending bar covers base plus addition, e.g. base 40 with +5 gives 0.45.
            m_addBar.value = (float)(m_value + m_addValue) / 100f;
            m_addNumber.text = "+" + m_addValue;
        }
        else
        {
            m_addBar.gameObject.SetActive(false);
            m_addNumber.gameObject.SetActive(false);
        }
    }

}
