using UnityEngine;
using System.Collections.Generic;

public class ToggleObject : MonoBehaviour 
{
	public List<UIToggle> m_toggles = new List<UIToggle>();

	// Awake is called when the script instance is being loaded.
	void Awake()
	{
	}

	// Use this for initialization
	void Start () 
	{
		foreach( UIToggle toggle in m_toggles )
		{
			// Each delegate carries its own toggle, so the handler knows which one changed.
			EventDelegate evt = new EventDelegate( this, "OnToggleChanged");
			
			evt.parameters[0].value = toggle;
			
			EventDelegate.Add( toggle.onChange, evt);
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
	}

	void OnToggleChanged( UIToggle toggle )
	{
		if( toggle.value )
		{
			// Moves this object under the checked toggle and keeps its local transform. Unchecking
			// does nothing.
			transform.SetParent( toggle.transform, false );
		}
	}

}
