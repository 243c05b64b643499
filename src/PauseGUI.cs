/*
 * Pause popup shown during a mission. It shows the current mission's name and description from
 * CGame.gameManager, offers resume, restart and menu, and has the same sound and voice toggles as
 * the options popup. Every exit path closes the popup and sets Time.timeScale back to 1; restart
 * and menu then change application level. The toggles save the User flag, ask the game manager to
 * refresh music when one exists, and swap the visible button of each pair.
 */
using UnityEngine;

public class PauseGUI : GUIPopup
{
	public UIButton btn_resume;
	public UIButton btn_restart;
	public UIButton btn_menu;

	public UIButton btn_sounds_on;
	public UIButton btn_sounds_off;
	
	public UIButton btn_voice_on;
	public UIButton btn_voice_off;	
	
	public SpriteText lbl_mission_name;
	public SpriteText lbl_mission_desc;
	
	public void Init()
	{
		InitLabels();
		InitButtons();
		RefreshSoundButtons();
		BlackGUIBehind();
		
		// The back key behaves like the resume button.
		InitBackButton(OnResume);
	}
	
	void InitLabels()
	{
		lbl_mission_name.borderColor = Color.black;
		lbl_mission_desc.borderColor = Color.black;
		
		// Unlike the mission-failed popup, the level number is always shown, even when it is 0.
		lbl_mission_name.SetText(CGame.gameManager.mission.Level + ". " + CGame.gameManager.mission.Name.ToUpper());
		lbl_mission_desc.SetText(CGame.gameManager.mission.Desc.ToUpper());
	}
	
	void 	InitButtons()
	{
		btn_resume.SetInputDelegate(OnBtn_Resume_Input);
		btn_menu.SetInputDelegate(OnBtn_Menu_Input);
		btn_restart.SetInputDelegate(OnBtn_Restart_Input);
		
		btn_sounds_on.SetInputDelegate(OnBtn_SoundsOn_Input);
		btn_sounds_off.SetInputDelegate(OnBtn_SoundsOff_Input);
		
		btn_voice_on.SetInputDelegate(OnBtn_VoiceOn_Input);
		btn_voice_off.SetInputDelegate(OnBtn_VoiceOff_Input);
		
	}
	
	void RefreshSoundButtons()
	{
		btn_sounds_on.gameObject.SetActive(User.IsSoundEnabled);
		btn_sounds_off.gameObject.SetActive(!User.IsSoundEnabled);
		
		btn_voice_on.gameObject.SetActive(User.IsVoiceEnabled);
		btn_voice_off.gameObject.SetActive(!User.IsVoiceEnabled);
	}
	
	/// <summary>
	/// Every handler below acts only on a release, inside or outside the button, while the button
	/// has release enabled.
	/// </summary>
	void OnBtn_Restart_Input(ref POINTER_INFO ptr)
	{
		switch (ptr.evt)
		{
		case POINTER_INFO.INPUT_EVENT.RELEASE:
		case POINTER_INFO.INPUT_EVENT.RELEASE_OUTSIDE:
			
			if (!((UIButton)ptr.targetObj).IsReleaseEnabled) return;
			
			OnRestart();
			break;
		}
	}
	
	void OnRestart()
	{
		SoundManager.Instance.PlayGUITap();
		
		CGame.popupLayer.ClosePauseGUI();
		
		// The popup closes first, then normal game speed is restored before the current scene is
		// reloaded.
		Time.timeScale = 1f;
		
		// Reloads the current scene by casting its build index to the level enum.
		CGame.Instance.ChangeApplicationLevel((CGame.eApplicationLevel)Application.loadedLevel);
	}
	
	void OnBtn_Menu_Input(ref POINTER_INFO ptr)
	{
		switch (ptr.evt)
		{
		case POINTER_INFO.INPUT_EVENT.RELEASE:
		case POINTER_INFO.INPUT_EVENT.RELEASE_OUTSIDE:
			if (!((UIButton)ptr.targetObj).IsReleaseEnabled) return;
			
			OnMenu();
			break;
		}
	}
	
	void OnMenu()
	{
		SoundManager.Instance.PlayGUIBack();
		
		CGame.popupLayer.ClosePauseGUI();
		
		Time.timeScale = 1f;
		
		CGame.Instance.ChangeApplicationLevel(CGame.eApplicationLevel.menu);
	}
	
	void OnBtn_Resume_Input(ref POINTER_INFO ptr)
	{
		switch (ptr.evt)
		{
		case POINTER_INFO.INPUT_EVENT.RELEASE:
		case POINTER_INFO.INPUT_EVENT.RELEASE_OUTSIDE:
			if (!((UIButton)ptr.targetObj).IsReleaseEnabled) return;
			
			OnResume();
			break;
		}
	}
	
	void OnResume()
	{
		SoundManager.Instance.PlayGUITap();
	
		CGame.popupLayer.ClosePauseGUI();
		// Resume only closes the popup and restores normal speed; the mission continues where it
		// was.
		Time.timeScale = 1f;
	}
	
	void OnBtn_SoundsOn_Input(ref POINTER_INFO ptr)
	{
		switch (ptr.evt)
		{
		case POINTER_INFO.INPUT_EVENT.RELEASE:
		case POINTER_INFO.INPUT_EVENT.RELEASE_OUTSIDE:
			if (!((UIButton)ptr.targetObj).IsReleaseEnabled) return;
			
			OnSoundsOn();
			break;
		}
	}
	
	/// <summary>
	/// The "on" button is visible while sound is enabled, so tapping it disables sound.
	/// </summary>
	void OnSoundsOn()
	{
		SoundManager.Instance.PlayGUITap();

		User.IsSoundEnabled = false;
		User.Save();
		// RefreshMusic runs only when a game manager exists, so the toggles still work without
		// one.
		if(CGame.gameManager != null)
		{
			CGame.gameManager.RefreshMusic();
		}
		RefreshSoundButtons();
	}
	
	void OnBtn_SoundsOff_Input(ref POINTER_INFO ptr)
	{
		switch (ptr.evt)
		{
		case POINTER_INFO.INPUT_EVENT.RELEASE:
		case POINTER_INFO.INPUT_EVENT.RELEASE_OUTSIDE:
			if (!((UIButton)ptr.targetObj).IsReleaseEnabled) return;
			
			OnSoundsOff();
			break;
		}
	}
	
	void OnSoundsOff()
	{
		SoundManager.Instance.PlayGUITap();
		
		User.IsSoundEnabled = true;
		User.Save();
		if(CGame.gameManager != null)
		{
			CGame.gameManager.RefreshMusic();
		}
		RefreshSoundButtons();
	}
	
	
	void OnBtn_VoiceOn_Input(ref POINTER_INFO ptr)
	{
		switch (ptr.evt)
		{
		case POINTER_INFO.INPUT_EVENT.RELEASE:
		case POINTER_INFO.INPUT_EVENT.RELEASE_OUTSIDE:
			if (!((UIButton)ptr.targetObj).IsReleaseEnabled) return;
			
			OnVoiceOn();
			break;
		}
	}
	
	/// <summary>
	/// The voice toggles also call RefreshMusic, unlike the options popup, where voice changes only
	/// the flag.
	/// </summary>
	void OnVoiceOn()
	{
		SoundManager.Instance.PlayGUITap();
		
		User.IsVoiceEnabled = false;
		User.Save();
		
		if(CGame.gameManager != null)
		{
			CGame.gameManager.RefreshMusic();
		}
		
		RefreshSoundButtons();
	}
	
	void OnBtn_VoiceOff_Input(ref POINTER_INFO ptr)
	{
		switch (ptr.evt)
		{
		case POINTER_INFO.INPUT_EVENT.RELEASE:
		case POINTER_INFO.INPUT_EVENT.RELEASE_OUTSIDE:
			if (!((UIButton)ptr.targetObj).IsReleaseEnabled) return;
			
			OnVoiceOff();
			break;
		}
	}
	
	void OnVoiceOff()
	{
		SoundManager.Instance.PlayGUITap();
		
		User.IsVoiceEnabled = true;
		User.Save();
		
		if(CGame.gameManager != null)
		{
			CGame.gameManager.RefreshMusic();
		}
		
		RefreshSoundButtons();
	}
}
