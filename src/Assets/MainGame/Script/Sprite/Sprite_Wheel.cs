/*
 * Runs the lucky-wheel popup. Start slides the wheel in and fades in the background, and the spin
 * and leave clicks are wired up only once the wheel is in place. A spin polls the server for a
 * reward, turns the reward type into a stop angle and hands the rotation to WheelRotate.
 * WheelRotate's almost-there and finish callbacks swap effects and grant the reward. Leaving
 * reverses the slide and fade, then destroys the popup; m_wheeling blocks another spin, and
 * leaving, once a spin has started.
 */
using UnityEngine;
using System.Collections;

public class Sprite_Wheel : MonoBehaviour
{
	private WheelData m_reward;
    private bool m_wheeling;
    private UIParticle m_lionEffect;
    private UIParticle m_playingEffect;

	private void Start()
	{
        Vector3 initPos = new Vector3(0f, 790f, 0f);
		Translationer.Begin(transform.Find("Wheel").gameObject, initPos, Vector3.zero, 0.5f, TransitionMethod.TM_Damping02, OnWheelInPosition);
		Alphator.Begin(transform.Find("BG").gameObject, 0f, 0.69f, 0.5f, null);
		SoundPlayer.Play("CharacterDetail");
        transform.Find("Title").GetComponent<UILabel>().bitmapFont = MainGameRoot.s_ab_Fonts.LoadAsset<GameObject>("Description").GetComponent<UIFont>();
        // The cooldown is cut to whole hours for the title.
        transform.Find("Title").GetComponent<UILabel>().text = string.Format("每{0}小時可以進行一次幸運轉盤", (int)Settings.BONUSDATA_WHEEL_COOLDOWN.TotalHours);
	}

    private void OnWheelInPosition()
    {
        transform.Find("Wheel/Start/Button").GetComponent<UIEventListener>().onClick = OnBeginWheel;
        transform.Find("BG").GetComponent<UIEventListener>().onClick = OnLeaveWheel;
        transform.Find("Title").gameObject.SetActive(true);
        SwitchLionEffect("Prefabs/Effect/UI/Wheel/Brightest01");
    }

    private void OnBeginWheel(GameObject go)
    {
        if (!m_wheeling)
        {
            // A spin can start only once per popup, and the popup is destroyed afterwards through
            // LeaveWheel.
            m_wheeling = true;
		    StartCoroutine(CO_OnGetReward(go));
        }
    }

    private void OnLeaveWheel(GameObject go)
    {
        if (!m_wheeling)
        {
            LeaveWheel();
        }
    }

	private IEnumerator CO_OnGetReward(GameObject go)
	{
		Loading.Begin();
		m_reward = null;
		// Re-requests once per frame for as long as the server reports Pending.
		while (true)
		{
			m_reward = ServerFactory.GetServer().RequestWheelReward(MainGameRoot.s_playerGuid);
			if (ServerFactory.GetServer().m_lastReqestMessage == ServerReturnType.SRT_Pending)
			{
				yield return null;
			}
			else
			{
				break;
			}
		}
		
		if (m_reward != null)
		{
			Transform wheelTrans = transform.Find("Wheel/MainWheel");
            WheelData.Type type = m_reward.m_rewardType;
            // Each reward type maps to a 30-degree step. The start angle is about ten turns past
            // the target, scaled by a random 0.9 to 1.1. For a target of 60 it falls between about
            // 3294 and 4026 degrees, and WheelRotate turns it down to 60 over 8 s.
            float targetRot = 30f * (int)type;
            float initRot = (3600f + targetRot) * (0.9f + (float)MainGameRoot.s_rng.NextDouble() * 0.2f);
            float stopTime = 1f;
            WheelRotate.Begin(wheelTrans, Utils.Z_AXIS, initRot, targetRot, 8f, stopTime,
                OnAlmostThere, OnFinishWheel);
            SwitchLionEffect("Prefabs/Effect/UI/Wheel/Brightest02");
            StartCoroutine(PlayWheelEffect());
		}
		else
		{
			// With no reward, the server error is shown, and its callback leaves the wheel.
			MainGameRoot.ShowServerError(OnError);
		}
		// Runs on both branches.
		Loading.End();
	}

    /// <summary>
    /// Ends the current lion effect; a null name only stops it.
    /// </summary>
    private void SwitchLionEffect(string effectName)
    {
        if (m_lionEffect != null)
        {
            m_lionEffect.EndParticle();
            m_lionEffect = null;
        }
        if (effectName != null)
        {
            m_lionEffect = UIParticle.Play(effectName, transform.Find("Wheel/FixPart/Lion"), null);
        }
    }

    private IEnumerator PlayWheelEffect()
    {
        // The turntable effect starts 0.2 s into the spin, and OnAlmostThere swaps it only if it
        // has started.
        yield return new WaitForSeconds(0.2f);
        m_playingEffect = UIParticle.Play("Prefabs/Effect/UI/Wheel/Turntable02", transform.Find("Wheel/FixPart/Ref"), null);
    }

    private void OnError(bool val)
    {
        LeaveWheel();
    }

    private void OnAlmostThere(GameObject go)
    {
        if (m_playingEffect != null)
        {
            m_playingEffect.EndParticle();
            UIParticle.Play("Prefabs/Effect/UI/Wheel/Turntable03", transform.Find("Wheel/FixPart/Ref"), null);
        }
    }

	private void OnFinishWheel(GameObject go)
	{
        // Leaving waits until the reward dialog calls back. The item is granted locally, and the
        // wheel cooldown is reset from the current UTC time.
        RewardTeller.Show("恭喜你從幸運轉盤獲得", m_reward.m_attachment.m_type, m_reward.m_attachment.m_param, LeaveWheel);
		MainGameRoot.s_playerData.ReceiveItem(m_reward.m_attachment);
        MainGameRoot.s_playerData.m_bonusData.ResetWheelTime(System.DateTime.UtcNow);
        SwitchLionEffect(null);
	}
	
	private void LeaveWheel()
	{
		Translationer.Begin(transform.Find("Wheel").gameObject, Vector3.zero, new Vector3(0f, 790f, 0f), 0.3f, TransitionMethod.TM_ReverseDamping02, OnFinishLeaveWheel);
		Alphator.Begin(transform.Find("BG").gameObject, 0.69f, 0f, 0.3f, null);
		SoundPlayer.Play("CardDetailZoom");
        SwitchLionEffect(null);
	}

	private void OnFinishLeaveWheel()
	{
		// Destroys the whole popup once the slide-out ends.
		Destroy(this.gameObject);
	}
}
