/*
 * Runs the battle control panel: auto combat, battle speed through Time.timeScale, pause, and a
 * surrender confirmation. Start reads the saved player settings, applies them and hooks up the
 * click listeners. Update plays the player's cards automatically while auto combat is on, spacing
 * the clicks with a timer. Speed and auto-combat changes are written back to the player settings,
 * and the input manager is locked while auto combat runs or the battle is paused. OnDestroy puts
 * the time scale and the screen sleep timeout back to normal.
 */
using UnityEngine;

/// <summary>
/// Battle control options: auto combat, battle speed, pause and surrender.
/// </summary>
public class ControlOption : MonoBehaviour
{
	/// <summary>
	/// Values 0 to 2 are cast to and from PlayerSettings.BattleSpeed by their integer value, so
	/// their order has to match it; Paused is saved as 0.
	/// </summary>
	enum SpeedType
	{
		x1 = 0,
		x2 = 1,
		x4 = 2,
		Paused = 3,
	}

	bool m_aiEnabled;
	SpeedType m_speedType;
	bool m_paused;
	/// <summary>
	/// Counts down by Time.deltaTime, which is scaled by Time.timeScale, so at x2 the 0.5 interval
	/// passes in about 0.25 real seconds.
	/// </summary>
	float m_timer;
	float m_minTimeInterval = 0.5f;
	/// <summary>
	/// Tracks whether the Option panel is expanded, and OnToggle flips it.
	/// </summary>
	bool m_showing;

	void Start()
	{
		m_speedType = (SpeedType)MainGameRoot.s_playerSettings.m_battleSpeed;

		// Lock the Auto Combat if necessary
		transform.Find("Option/AI/Lock").gameObject.SetActive(MainGameRoot.s_lockAutoCombat);


		// In review mode the panel is deactivated, but Start still goes on to apply x1 speed and
		// wire the listeners.
		if (MainGameRoot.s_gameData != null && MainGameRoot.s_gameData.m_module != null) // When reviewing combat, force user setting to x1, ai off
		{
			m_aiEnabled = false;
			m_speedType = SpeedType.x1;
			gameObject.SetActive(false);
		}
		else
		{
			if (MainGameRoot.s_lockAutoCombat)
			{
				m_aiEnabled = false;
			}
			else
			{
				// ToggleAI does nothing when the value equals m_aiEnabled, which starts false, so
				// a saved setting of false leaves the input and the AI sprite as they are.
				ToggleAI(MainGameRoot.s_playerSettings.m_autoPlay);
			}
		}
        
		// Here speed equals m_speedType, so neither Lock nor Unlock runs, but the sprite colours
		// and the saved setting are refreshed.
		ToSpeed(m_speedType);

		// Buttons in Board part
		GetComponent<UIEventListener>().onClick += OnToggle;

		// Buttons in Option part
		transform.Find("Board").GetComponent<UIEventListener>().onClick += OnToggle;
		// These listeners are assigned with = and replace any earlier handlers, while the two
		// above are added with +=.
		transform.Find("Option/AI").GetComponent<UIEventListener>().onClick = OnAIClicked;
		transform.Find("Option/Acc0").GetComponent<UIEventListener>().onClick = OnAcc0Clicked;
		transform.Find("Option/Acc2").GetComponent<UIEventListener>().onClick = OnAcc2Clicked;
		transform.Find("Option/Acc4").GetComponent<UIEventListener>().onClick = OnAcc4Clicked;
		transform.Find("Option/Pause").GetComponent<UIEventListener>().onClick = OnPauseClicked;
	}

	void Update()
	{
		if (!m_aiEnabled) return;

		BattleController battleController = BattleRoot.s_battleHandler.m_battleController;
		InputManager inputManager = BattleRoot.s_battleRoot.m_inputManager;

		// Outside the playing state the timer is frozen as well as the auto play.
		if (BattleRoot.s_battleHandler.m_battleState == BattleHandler.BattleState.BS_PLAYING)
		{
			Caster caster = battleController.GetActiveCaster();
			// Only acts for a living, non-AI caster that is waiting, and only once the timer has
			// gone below zero.
			if (caster.m_state == Caster.State.Waiting && 
				!caster.m_isAI && !caster.m_dead && 
				m_timer < 0.0f)
			{

                Sprite_Caster csScript = BattleRoot.GetScript(caster);

                // If the caster's sprite is disabled, auto play is paused and input is locked
                // while the ground is refreshed, and OnFinishSetToCaster turns it back on.
                if(csScript.m_enable == false)
                {
                    Sprite_Pool poolScript = BattleRoot.GetScript(caster.m_team);

                    // Turn off AI.
                    m_aiEnabled = false;
                    inputManager.Lock(false);

                    // Set to last caster with all spells showed on cards.
                    BattleRoot.s_battleRoot.RefreshGround(OnFinishSetToCaster);
                }
                else
                {
                    // An exposed card is preferred; otherwise the highest priority card in hand is
                    // used, and if there is none the timer is not reset, so the check repeats on
                    // the next frame.
                    Sprite_Card target = inputManager.GetExposedCard();
                    if (target == null)
                    {
                        Card card = caster.GetHighestPriorityCardInHand();
                        if (card != null)
                        {
                            target = BattleRoot.GetScript(card);
                            m_timer = m_minTimeInterval;
                            inputManager.ClickCard(target, false);
                        }
                    }
                    else
                    {
                        m_timer = m_minTimeInterval;
                        inputManager.ClickCard(target, false);
                    }
                }
			}
			m_timer -= Time.deltaTime;
		}
	}
    
    // After the sequence of events caused by backing to the last caster, set AI enable back to True.
    // And unlock inputmanager.
    public void OnFinishSetToCaster()
    {
        // Sets the flag directly rather than through ToggleAI, so the saved setting and the sleep
        // timeout stay unchanged.
        m_aiEnabled = true;

        BattleRoot.s_battleRoot.m_inputManager.Unlock(false);
    }

	/// <summary>
	/// Time.timeScale is global, so a speed-up or pause would otherwise outlive this panel.
	/// </summary>
	void OnDestroy()
	{
		// Restore normal time scale
		Time.timeScale = 1.0f;

		// Restore device to normal sleeping behavior
		Screen.sleepTimeout = SleepTimeout.SystemSetting;
	}

	/// <summary>
	/// Hiding plays the tweens in reverse with OnFinishToggle as the callback, which deactivates
	/// Option once the reverse play ends.
	/// </summary>
	void OnToggle(GameObject go)
	{
		if (m_showing)
		{
			UITools.PlayAllTweener(transform.Find("Option").gameObject, false, this, "OnFinishToggle", true);
			UITools.PlayAllTweener(transform.Find("Board").gameObject, false);
			m_showing = false;
			SoundPlayer.Play("00_System/On");
		}
		else
		{
			UITools.ActiveAndPlayAllTweener(transform.Find("Option").gameObject);
			UITools.PlayAllTweener(transform.Find("Board").gameObject, true);
			m_showing = true;
			SoundPlayer.Play("00_System/Off");
		}
	}

	void OnFinishToggle(UITweener tw)
	{
		if (tw.direction == AnimationOrTween.Direction.Reverse)
		{
			tw.gameObject.SetActive(false);
		}
	}

	void OnAIClicked(GameObject go)
	{
		// Cannot toggle it when auto combat is locked
		if (MainGameRoot.s_lockAutoCombat) return;

		ToggleAI(!m_aiEnabled);
	}

	/// <summary>
	/// Unlike the GameObject overload, this one takes the toggle's value instead of flipping the
	/// current state.
	/// </summary>
	public void OnAIClicked(UIToggle toggle)
	{
		// Cannot toggle it when auto combat is locked
		if (MainGameRoot.s_lockAutoCombat) return;

		ToggleAI(toggle.value);
	}

	/// <summary>
	/// Turning auto combat on locks input and keeps the screen awake; turning it off unlocks input
	/// and restores system sleep.
	/// </summary>
	void ToggleAI(bool val)
	{
		if (!MainGameRoot.s_lockAutoCombat && m_aiEnabled != val)
		{
			InputManager inputManager = BattleRoot.s_battleRoot.m_inputManager;
			transform.Find("Option/AI").GetComponent<UISprite>().color = val ? Color.white : Color.gray;
			m_aiEnabled = val;

			// Remember user settings
			MainGameRoot.s_playerSettings.m_autoPlay = val;
			MainGameRoot.s_playerSettings.Invalidate();

			if (m_aiEnabled)
			{
				inputManager.Lock(false);
				Screen.sleepTimeout = SleepTimeout.NeverSleep;
			}
			else
			{
				inputManager.Unlock(false);
				Screen.sleepTimeout = SleepTimeout.SystemSetting;
			}
		}
	}

	/// <summary>
	/// These UIToggle handlers change the time scale and the setting only when the toggle turns on,
	/// but they recolour it in both cases, and they do not touch m_speedType or the input lock.
	/// </summary>
	public void OnAcc0Clicked(UIToggle toggle)
	{
		if (toggle.value)
		{
			Time.timeScale = 1.0f;
			MainGameRoot.s_playerSettings.m_battleSpeed = PlayerSettings.BattleSpeed.Speed1x;
			MainGameRoot.s_playerSettings.Invalidate();
		}

		toggle.GetComponent<UISprite>().color = toggle.value ? Color.white : Color.gray;
	}

	public void OnAcc2Clicked(UIToggle toggle)
	{
		if (toggle.value)
		{
			Time.timeScale = 2.0f;
			MainGameRoot.s_playerSettings.m_battleSpeed = PlayerSettings.BattleSpeed.Speed2x;
			MainGameRoot.s_playerSettings.Invalidate();
		}

		toggle.GetComponent<UISprite>().color = toggle.value ? Color.white : Color.gray;
	}

	public void OnAcc4Clicked(UIToggle toggle)
	{
		if (toggle.value)
		{
			Time.timeScale = 4.0f;
			MainGameRoot.s_playerSettings.m_battleSpeed = PlayerSettings.BattleSpeed.Speed4x;
			MainGameRoot.s_playerSettings.Invalidate();
		}

		toggle.GetComponent<UISprite>().color = toggle.value ? Color.white : Color.gray;
	}

	public void OnPauseClicked(UIToggle toggle)
	{
		// Comparing with m_paused means Lock and Unlock run only when the paused state actually
		// changes.
		if (m_paused != toggle.value)
		{
			if (toggle.value)
			{
				Time.timeScale = 0.0f;
				BattleRoot.s_battleRoot.m_inputManager.Lock(false);
			}
			else
			{
				BattleRoot.s_battleRoot.m_inputManager.Unlock(false);
			}

			m_paused = toggle.value;
		}

		toggle.GetComponent<UISprite>().color = toggle.value ? Color.white : Color.gray;
	}
	/// <summary>
	/// The GameObject click handlers all go through ToSpeed.
	/// </summary>
	void OnAcc0Clicked(GameObject go)
	{
		ToSpeed(SpeedType.x1);
	}

	void OnAcc2Clicked(GameObject go)
	{
		ToSpeed(SpeedType.x2);
	}

	void OnAcc4Clicked(GameObject go)
	{
		ToSpeed(SpeedType.x4);
	}

	void OnPauseClicked(GameObject go)
	{
		ToSpeed(SpeedType.Paused);
	}

	void ToSpeed(SpeedType speed)
	{
		switch (speed)
		{
			case SpeedType.x1: Time.timeScale = 1.0f; break;
			case SpeedType.x2: Time.timeScale = 2.0f; break;
			case SpeedType.x4: Time.timeScale = 4.0f; break;
			case SpeedType.Paused: Time.timeScale = 0.0f; break;
		}

		// Locks only when entering Paused and unlocks only when leaving it, judged against the
		// previous m_speedType: x2 to Paused locks, Paused to x4 unlocks, and Paused to Paused
		// does nothing.
		if (m_speedType != SpeedType.Paused && speed == SpeedType.Paused)
		{
			BattleRoot.s_battleRoot.m_inputManager.Lock(false);
		}
		else if (m_speedType == SpeedType.Paused && speed != SpeedType.Paused)
		{
			BattleRoot.s_battleRoot.m_inputManager.Unlock(false);
		}

		transform.Find("Option/Acc0").GetComponent<UISprite>().color = ((int)speed == 0) ? Color.white : Color.gray;
		transform.Find("Option/Acc2").GetComponent<UISprite>().color = speed == SpeedType.x2 ? Color.white : Color.gray;
		transform.Find("Option/Acc4").GetComponent<UISprite>().color = speed == SpeedType.x4 ? Color.white : Color.gray;
		transform.Find("Option/Pause").GetComponent<UISprite>().color = speed == SpeedType.Paused ? Color.white : Color.gray;
		m_speedType = speed;

		// Remember user settings
		MainGameRoot.s_playerSettings.m_battleSpeed = (PlayerSettings.BattleSpeed)((speed == SpeedType.Paused) ? 0 : (int)speed);
		MainGameRoot.s_playerSettings.Invalidate();
	}

	public void OnSurrender()
	{
		// The Confirm panel stays shown until OK or Cancel plays its tweens back.
		UITools.ActiveAndPlayAllTweener(transform.Find("Confirm").gameObject);
	}

	public void OnSurrender_OK()
	{
		// The panel is hidden before the battle handler surrenders.
		UITools.PlayAllTweener(transform.Find("Confirm").gameObject, false, this, "OnFinishTween", true);
		BattleRoot.s_battleHandler.Surrender();
	}

	public void OnSurrender_Cancel()
	{
		UITools.PlayAllTweener(transform.Find("Confirm").gameObject, false, this, "OnFinishTween", true);
	}

	/// <summary>
	/// Same as OnFinishToggle, for the Confirm panel: only the end of a reverse play deactivates
	/// it.
	/// </summary>
	void OnFinishTween(UITweener tw)
	{
		if (tw.direction == AnimationOrTween.Direction.Reverse)
		{
			tw.gameObject.SetActive(false);
		}
	}
}
