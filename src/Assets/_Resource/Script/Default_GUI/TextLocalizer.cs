/*
 * Sets the attached UILabel's text once in Awake. It tries StringTable.CText by ID first, then a
 * ConstString static field named by the symbol, and finally the symbol text itself.
 */
using UnityEngine;

[ RequireComponent(typeof(UILabel)) ]
public class TextLocalizer : MonoBehaviour
{
    [SerializeField]
    private int m_id = 0;
    [SerializeField]
    private string m_symbol = string.Empty;

    public string Symbol
    {
        set 
        {
            m_symbol = value;
        }
        get
        {
            return m_symbol;
        }
    }
    public int ID
    {
        set 
        {
            m_id = value;
        }
        get 
        {
            return m_id;
        }
    }

	// Awake is called when the script instance is being loaded.
	void Awake()
	{
        // ID 0, the default, always goes to the symbol lookup, and so does any ID at or past the
        // table's length.
        if (m_id > 0 && m_id < StringTable.CText.Length)
        {
            GetComponent<UILabel>().text = StringTable.CText[m_id];
        }
        else
        {
            System.Reflection.FieldInfo field = typeof(ConstString).GetField(m_symbol);
            if (field != null)
            {
                GetComponent<UILabel>().text = (string)field.GetValue(null);
            }
            else
            {
                GetComponent<UILabel>().text = m_symbol;
            }
        }
	}
}
