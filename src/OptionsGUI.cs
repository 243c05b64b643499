/*
 * Options popup with sound and voice toggles and an auto-scrolling credits list. Init wires the
 * buttons, sets the title, builds the credits list, shows the toggle buttons that match the saved
 * User settings, and maps the back action to closing. Each toggle writes the User flag, saves it
 * and swaps which button of its pair is visible; the sound toggle also stops or starts the menu
 * music. LateUpdate keeps the credits scrolling by themselves while the mouse button is not held.
 */
using UnityEngine;
using System.Collections.Generic;

public class OptionsGUI : GUIPopup
{
	public UIButton btn_close;
	public SpriteText lbl_title;
	
	public UIButton btn_sounds_on;
	public UIButton btn_sounds_off;
	
	public UIButton btn_voice_on;
	public UIButton btn_voice_off;
	
	public UIScrollList gamecredits_scr_list;
	public GameCreditsTitle p_GameCreditsTitle;
	public GameCreditsName p_GameCreditsName;
	public GameObject p_GameCreditsStartEmpty;
	public GameObject p_GameCreditsEmpty;
	/// <summary>
	/// Target scroll position for the auto-scroll, as a 0–1 fraction of the list.
	/// </summary>
	private float gamecredits_scr_list_actualpos;
	/// <summary>
	/// Scroll speed in content units per second; dividing by ContentExtents turns it into a
	/// fraction of the list.
	/// </summary>
	private float speed = 700f;

	public void Init()
	{
		InitButtons();
		InitLabels();
		InitScrollList();
		RefreshSoundButtons();
		BlackGUIBehind();
		
		InitBackButton(OnClose);
	}
	
	void LateUpdate()
	{
		// When a drag ends, auto-scroll resumes from wherever the user left the list instead of
		// jumping back.
		if (Input.GetMouseButtonUp(0))
		{
			gamecredits_scr_list_actualpos = gamecredits_scr_list.ScrollPosition;
		}
		
		if (!Input.GetMouseButton(0))
		{
			// The list is moved to the stored position before it is advanced, so each frame shows
			// the previous frame's target. For example, with ContentExtents 3500 and deltaTime
			// 0.02, the position grows by 0.02*700/3500 = 0.004 per frame.
			gamecredits_scr_list.ScrollListTo(gamecredits_scr_list_actualpos);
			gamecredits_scr_list_actualpos = gamecredits_scr_list_actualpos + Time.deltaTime * speed / gamecredits_scr_list.ContentExtents;
			
			// The wrap test uses the list's real ScrollPosition, not the stored value. Once the
			// end is reached, scrolling restarts from the top.
			if (gamecredits_scr_list.ScrollPosition >= 1)
			{
				gamecredits_scr_list_actualpos = 0f;
			}
		}
			
	}
	
	void 	InitButtons()
	{
		btn_close.SetInputDelegate(OnBtn_Close_Input);
		btn_sounds_on.SetInputDelegate(OnBtn_SoundsOn_Input);
		btn_sounds_off.SetInputDelegate(OnBtn_SoundsOff_Input);
		btn_voice_on.SetInputDelegate(OnBtn_VoiceOn_Input);
		btn_voice_off.SetInputDelegate(OnBtn_VoiceOff_Input);
	}
	
	void 	InitLabels()
	{
		lbl_title.borderColor = Color.black;
		lbl_title.SetText("OPTIONS");
	}
	
	/// <summary>
	/// Exactly one button of each pair is active: the "on" button while the feature is enabled, the
	/// "off" button while it is disabled.
	/// </summary>
	void RefreshSoundButtons()
	{
		btn_sounds_on.gameObject.SetActive(User.IsSoundEnabled);
		btn_sounds_off.gameObject.SetActive(!User.IsSoundEnabled);
		
		btn_voice_on.gameObject.SetActive(User.IsVoiceEnabled);
		btn_voice_off.gameObject.SetActive(!User.IsVoiceEnabled);
	}
	
	/// <summary>
	/// The list is cleared and rebuilt on each Init. The order is a leading spacer, then for each
	/// non-null credit its title row, one row per name and a spacer, then a trailing spacer. The
	/// spacers let the content start and end off-screen while it scrolls.
	/// </summary>
	void InitScrollList()
	{
		if (gamecredits_scr_list != null)
		{
			gamecredits_scr_list.ClearList(true);
		}
		
		List<GameCredits> gamecredits =  GameCredits.GetGameCredits();
		// A null credits list leaves the scroll list empty, with no spacers.
		if (gamecredits != null)
		{
			GameObject emptyObj = (GameObject)Instantiate(p_GameCreditsStartEmpty);
			gamecredits_scr_list.AddItem(emptyObj.GetComponent<UIListItemContainer>());
			
			foreach (GameCredits gamecredit in gamecredits)
			{
				if (gamecredit != null)
				{
				
					GameCreditsTitle gamecreditsTitle = (GameCreditsTitle)Instantiate(p_GameCreditsTitle);
					gamecreditsTitle.Init(gamecredit.Title);
					gamecredits_scr_list.AddItem(gamecreditsTitle.GetComponent<UIListItemContainer>());
		
					if (gamecredit.Names != null)
					{
						foreach(string name in gamecredit.Names)
						{
							GameCreditsName gamecreditsName = (GameCreditsName)Instantiate(p_GameCreditsName);
							gamecreditsName.Init(name);
							gamecredits_scr_list.AddItem(gamecreditsName.GetComponent<UIListItemContainer>());
						}
					}
					
					GameObject empty = (GameObject)Instantiate(p_GameCreditsEmpty);
					gamecredits_scr_list.AddItem(empty.GetComponent<UIListItemContainer>());
				}
			}
			
			GameObject end_emptyObj = (GameObject)Instantiate(p_GameCreditsStartEmpty);
			gamecredits_scr_list.AddItem(end_emptyObj.GetComponent<UIListItemContainer>());
		}
	}
	
	/// <summary>
	/// Every handler below reacts only to a release, inside or outside the button, while the button
	/// has release enabled.
	/// </summary>
	void OnBtn_Close_Input(ref POINTER_INFO ptr)
	{
		switch (ptr.evt)
		{
		case POINTER_INFO.INPUT_EVENT.RELEASE:
		case POINTER_INFO.INPUT_EVENT.RELEASE_OUTSIDE:
			if (!((UIButton)ptr.targetObj).IsReleaseEnabled) return;
			
			OnClose();
			break;
		}
	}
	
	void OnClose()
	{
		SoundManager.Instance.PlayGUIBack();
		CGame.popupLayer.CloseOptionsGUI();
		// Closing returns to the main menu on the menu layer.
		CGame.menuLayer.ShowMainMenuGUI();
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
	/// The visible "on" button means sound is currently enabled, so tapping it turns sound off. The
	/// tap sound plays before the flag changes.
	/// </summary>
	void OnSoundsOn()
	{
		SoundManager.Instance.PlayGUITap();

		User.IsSoundEnabled = false;
		User.Save();
		
		RefreshSoundButtons();
		
		// The menu music is destroyed here and recreated in OnSoundsOff, so it follows the saved
		// flag.
		CGame.Instance.DestroyMenuMusic();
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
		
		RefreshSoundButtons();
		
		CGame.Instance.InitMenuMusic();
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
	/// Voice changes only the saved flag and the buttons; no music call is made here.
	/// </summary>
	void OnVoiceOn()
	{
		SoundManager.Instance.PlayGUITap();

		User.IsVoiceEnabled = false;
		User.Save();
		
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
		
		RefreshSoundButtons();
	}
}
