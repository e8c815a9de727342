/*
 * Builds a tooltip from a prefab under a parent, sets its label and position, and can fade it out
 * and destroy it on a timer. Every Show overload forwards to the four-argument one. The defaults
 * are the "/UI Root" object as parent, a zero offset and 1.5 seconds. The parent-and-offset
 * overload instead passes -1, so that tooltip stays until it is destroyed.
 */
using UnityEngine;
using System;

public class Tooltips : MonoBehaviour 
{
	float m_t;
	/// <summary>
	/// A negative value, the default until SetTimer runs, turns off the countdown in Update.
	/// </summary>
	float m_timer = -1.0f;

	// Update is called once per frame
	void Update () 
	{
		if( m_timer >= 0.0f )
		{
			m_t -= Time.deltaTime;
			if( m_t < 0.0f )
			{
				Destroy( gameObject );
			}
			else
			{
				// Alpha stays at 1 for the first two thirds of the time and fades over the last
				// third. With 1.5 s, alpha is 0.5 when 0.25 s remain.
				GetComponent<UIPanel>().alpha = Math.Min( m_t * 3.0f / m_timer, 1.0f );
			}
		}
	}

	void SetTimer( float seconds )
	{
		m_timer = seconds;
		m_t = seconds;
	}

	public void Destroy()
	{
		Destroy( gameObject );
	}


	public UILabel GetUILabel()
	{
		return transform.Find("Label").GetComponent<UILabel>();
	}

	//	Static function to new a Tooltips class
	public static Tooltips Show( string text )
	{
		return Show( null, Vector3.zero, text, 1.5f );
	}
	public static Tooltips Show( Vector2 offset, string text )
	{
		return Show( null, offset, text, 1.5f );
	}
	public static Tooltips Show( Vector2 offset, string text, float seconds )
	{
		return Show( null, offset, text, seconds );
	}
	public static Tooltips Show( string text, float seconds )
	{
		return Show ( null, Vector3.zero, text, seconds );
	}

	public static Tooltips Show( GameObject parent, string text, float seconds )
	{
		return Show( parent, Vector2.zero, text, seconds );
	}
	public static Tooltips Show( GameObject parent, Vector2 offset, string text )
	{
		return Show( parent, offset, text, -1.0f );
	}
    public static Tooltips Show(GameObject parent, Vector2 offset, string text, float seconds)
    {
        GameObject parentGameObject = parent;
        if (parentGameObject == null)
            parentGameObject = GameObject.Find("/UI Root");

        GameObject pf = Resources.Load("Prefabs/Tool/Tooltips", typeof(GameObject)) as GameObject;
        GameObject obj = Instantiate(pf) as GameObject;
        Tooltips tips = obj.GetComponent<Tooltips>();

        //	new and set text content
        tips.GetUILabel().text = text;

        //	set parent
        tips.transform.SetParent(parentGameObject.transform, false);
        // Only x and y come from the offset; z keeps the prefab's value.
        tips.transform.localPosition = new Vector3(offset.x, offset.y, tips.transform.localPosition.z);

        tips.SetTimer(seconds);

        //	turn on the game object
        tips.gameObject.SetActive(true);

        return tips;
    }
}
