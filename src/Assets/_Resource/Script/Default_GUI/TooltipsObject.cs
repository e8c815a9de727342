/*
 * Shows a tooltip while this object is pressed and destroys it on release, through the onPress
 * hook added in Awake. The text is either a string given to SetText, or the ConstString field
 * named by m_textFieldName, or that name itself.
 */
using UnityEngine;

[RequireComponent(typeof(UIEventListener))]
public class TooltipsObject : MonoBehaviour {
	public string m_textFieldName;
	public GameObject m_refPos;
	public Vector2 m_offset;

	private Tooltips m_tooltips;

    private bool m_directString;
    private int m_width;

    // Awake is called when the script instance is being loaded.
    void Awake()
	{
		GetComponent<UIEventListener>().onPress += OnObjectPress;

		m_tooltips = null; 
	}

	//  When pressed on an object which either has a collider or is part of a panel.
	void OnObjectPress( GameObject go, bool isPressed )
	{
		if( isPressed )
		{
            string content;
            if (m_directString)
            {
                content = m_textFieldName;
            }
            else
            {
                System.Reflection.FieldInfo field = typeof(ConstString).GetField(m_textFieldName);
                if (field != null)
                {
                    content = (string)field.GetValue(null);
                }
                else
                {
                    content = m_textFieldName;
                }
            }
            
			// No timer is passed, so the tooltip lasts until the release branch removes it. It is
			// parented to the pressed object unless m_refPos is set.
			if( m_refPos == null )
				m_tooltips = Tooltips.Show( go, m_offset, content );
			else
				m_tooltips = Tooltips.Show( m_refPos, m_offset, content );

            // A width set through SetFixWidth fixes the label width and lets its height grow; 0
            // keeps the prefab's sizing.
            if (m_width > 0)
            {
                UILabel label = this.m_tooltips.GetUILabel();
                label.overflowMethod = UILabel.Overflow.ResizeHeight;
                label.width = m_width;
            }
		}
		else if( m_tooltips != null )
		{
			Destroy( this.m_tooltips.gameObject );

			m_tooltips = null;
		}
	}

    public void SetText(string text)
    {
        m_directString = true;
        m_textFieldName = text;
    }

    public void SetFixWidth(int width)
    {
        m_width = width;
    }
}
