/*
 * Runs the settings panel for frame rate, music, sound and account reset. Each Setup method
 * colours the label of the current choice whiteColor and the rest halfColor. Handlers write the
 * setting, refresh the labels and play the click sound. Reset needs two confirmations before the
 * app restarts and its data directory is deleted.
 */
using UnityEngine;
using System;

public class Sprite_FPS : MonoBehaviour
{
	void Start()
	{
		SetupPerformance(true);
		SetupMusic(true);
		SetupSound(true);
		
		transform.Find("ResetAccount").GetComponent<UIEventListener>().onClick += OnReset;
	}

	/// <summary>
	/// Only Start passes first = true, so click handlers attach once. The refresh calls from the
	/// handlers do not stack duplicate handlers.
	/// </summary>
	private void SetupPerformance(bool first = false)
	{
		PlayerSettings ps = MainGameRoot.s_playerSettings;
		
		Transform tb = transform.Find("Performance/60");
		tb.GetComponent<UILabel>().color = (ps.m_performance == PlayerSettings.Performance.FPS60) ? UITools.whiteColor : UITools.halfColor;
		
		if (first)
			tb.GetComponent<UIEventListener>().onClick += On60;
		
		tb = transform.Find("Performance/30");
		tb.GetComponent<UILabel>().color = (ps.m_performance == PlayerSettings.Performance.FPS30) ? UITools.whiteColor : UITools.halfColor;
		
		if (first)
			tb.GetComponent<UIEventListener>().onClick += On30;
		
		tb = transform.Find("Performance/15");
		tb.GetComponent<UILabel>().color = (ps.m_performance == PlayerSettings.Performance.FPS15) ? UITools.whiteColor : UITools.halfColor;
		
		if (first)
			tb.GetComponent<UIEventListener>().onClick += On15;
	}
	
	private void SetupMusic(bool first = false)
	{
		PlayerSettings ps = MainGameRoot.s_playerSettings;

		Transform tb = transform.Find("Music/On");
		tb.GetComponent<UILabel>().color = (ps.Music) ? UITools.whiteColor : UITools.halfColor;

		if (first)
			tb.GetComponent<UIEventListener>().onClick += OnMusicOn;

		tb = transform.Find("Music/Off");
		tb.GetComponent<UILabel>().color = (!ps.Music) ? UITools.whiteColor : UITools.halfColor;

		if (first)
			tb.GetComponent<UIEventListener>().onClick += OnMusicOff;
	}

	private void SetupSound(bool first = false)
	{
		PlayerSettings ps = MainGameRoot.s_playerSettings;
		
		Transform tb = transform.Find("Sound/On");
		tb.GetComponent<UILabel>().color = (ps.Sound) ? UITools.whiteColor : UITools.halfColor;

		if (first)
			tb.GetComponent<UIEventListener>().onClick += OnSoundOn;
		
		tb = transform.Find("Sound/Off");
		tb.GetComponent<UILabel>().color = (!ps.Sound) ? UITools.whiteColor : UITools.halfColor;

		if (first)
			tb.GetComponent<UIEventListener>().onClick += OnSoundOff;
	}

	public void On60(GameObject go)
	{
		// The choice is saved through MainGameRoot first, so the labels then recolour from the new
		// m_performance.
		MainGameRoot.SetPerformance(PlayerSettings.Performance.FPS60);
		SetupPerformance();
		
		SoundPlayer.Play("00_System/ClickButton");
	}
	
	public void On30(GameObject go)
	{
		MainGameRoot.SetPerformance(PlayerSettings.Performance.FPS30);
		SetupPerformance();
		
		SoundPlayer.Play("00_System/ClickButton");
	}
	
	public void On15(GameObject go)
	{
		MainGameRoot.SetPerformance(PlayerSettings.Performance.FPS15);
		SetupPerformance();
		
		SoundPlayer.Play("00_System/ClickButton");
	}

	public void OnMusicOn(GameObject go)
	{
		// The setting is written before SetupMusic, which reads ps.Music to colour the labels.
		MainGameRoot.s_playerSettings.Music = true;
		SetupMusic();
		
		SoundPlayer.Play("00_System/ClickButton");
	}
	
	public void OnMusicOff(GameObject go)
	{
		MainGameRoot.s_playerSettings.Music = false;
		SetupMusic();
		
		SoundPlayer.Play("00_System/ClickButton");
	}
	
	public void OnSoundOn(GameObject go)
	{
		MainGameRoot.s_playerSettings.Sound = true;
		SetupSound();
		
		SoundPlayer.Play("00_System/ClickButton");
	}
	
	public void OnSoundOff(GameObject go)
	{
		MainGameRoot.s_playerSettings.Sound = false;
		SetupSound();
		
		SoundPlayer.Play("00_System/ClickButton");
	}

	private void OnReset(GameObject go)
	{
		// The first dialog only leads to a second one; nothing is reset until OnConfirmResetAgain
		// gets true.
		MessageDialog.Show("你確定要重置帳號嗎？\n所有目前的遊戲相關進度都會重來喔！", OnConfirmReset);
		SoundPlayer.Play("00_System/ClickButton");
	}

	private void OnConfirmReset(bool value)
	{
		if (value)
		{
			// check if has binding
			if (MainGameRoot.s_playerData.HasFlag(PlayerData.Flags.PF_HasBinding))
			{
				// The wording depends on the binding flag, but both paths lead to the same
				// confirmation handler.
				MessageDialog.Show("確認帳號重置。\n請注意:\n[ff0000]不會解除平台的綁定[ffffff]", OnConfirmResetAgain);
			}
			else
			{
				MessageDialog.Show("確認帳號重置。\n請注意:\n[ff0000]此動作無法還原！[ffffff]", OnConfirmResetAgain);
			}
		}
	}
	
	private void OnConfirmResetAgain(bool value)
	{
		if (value)
		{
			// The restart is requested before the data directory is deleted; the deletion runs
			// once RestartApplication returns.
			MainGameRoot.RestartApplication();
			IOExtensions.DeleteDirectory(MainGameRoot.GetDataDirectory(), false);
		}
	}
}
