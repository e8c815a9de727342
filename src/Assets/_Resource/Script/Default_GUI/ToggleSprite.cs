using UnityEngine;

[ RequireComponent(typeof(UIToggle), typeof(UISprite)) ]
public class ToggleSprite : MonoBehaviour 
{
	public string m_spriteOff;
	public string m_spriteOn;

	private UISprite m_sprite;

	// Awake
	void Awake()
	{
		//	init all listener callback
		UIToggle tog = GetComponent<UIToggle>();
		
		//	- active 隨著 選項的 變動顯示與否
		EventDelegate.Add( tog.onChange, new EventDelegate.Callback( Toggle ) );

		m_sprite = GetComponent<UISprite>();
	}

	/// <summary>
	/// Registered only on onChange, where UIToggle.current is the toggle that fired.
	/// </summary>
	void Toggle()
	{
		//	Get the value of the toggle.
		bool getToggleValue = UIToggle.current.value;

		// Checked shows m_spriteOn, unchecked shows m_spriteOff.
		m_sprite.spriteName = getToggleValue? m_spriteOn : m_spriteOff;
	}
}
