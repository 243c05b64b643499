/*
 * Shows the popup that ends the training mission, with fixed titles and the mission's name, and
 * plays the mission-completed sound when it opens. Both the next button and the back action run
 * OnNext, which loads either the menu or the first mission.
 */
using UnityEngine;

public class TutorialSuccessGUI : GUIPopup
{
	public UIButton btn_next;
	
	public SpriteText lbl_mission_name;
	
	public SpriteText lbl_title;
	
	public SpriteText lbl_title_2;

	private Result _result;

	/// <summary>
	/// _result is stored first because InitLabels reads the mission from it.
	/// </summary>
	public void Init(Result result)
	{
		_result = result;
		InitLabels();
		InitButtons();
		BlackGUIBehind();
		PositionThis();
		SoundManager.Instance.PlayGUIMissionCompleted();
		this.InitBackButton(OnNext);
	}

	private void InitLabels()
	{
		lbl_title.borderColor = Color.black;
		lbl_title_2.borderColor = Color.black;
		lbl_mission_name.borderColor = Color.black;
		lbl_title.SetText("Training over".ToUpper());
		lbl_title_2.SetText("Now you are qualified to be a Dustoff pilot.".ToUpper());
		// A level of 0 drops the number prefix so that only the name shows; level 2 would give "2.
		// " before the name.
		lbl_mission_name.SetText(((_result.mission.Level != 0) ? (_result.mission.Level + ". ") : string.Empty) + _result.mission.Name.ToUpper());
	}

	private void InitButtons()
	{
		this.btn_next.SetInputDelegate(OnBtn_Next_Input);
	}

	private void PositionThis()
	{
		this.btn_next.transform.localPosition = new Vector3(0f, -280f, -1f);
	}

	private void OnBtn_Next_Input(ref POINTER_INFO ptr)
	{
		switch (ptr.evt)
		{
		case POINTER_INFO.INPUT_EVENT.TAP:
		case POINTER_INFO.INPUT_EVENT.RELEASE:
			if (((UIButton)ptr.targetObj).IsReleaseEnabled)
			{
				this.OnNext();
			}
			break;
		}
	}

	private void OnNext()
	{
		SoundManager.Instance.PlayGUITap();
		// The flag picks where to go and is then cleared, so later completions go to the first
		// mission unless something sets the flag again.
		if (Tutorial.goBackToMenu)
		{
			CGame.Instance.ChangeApplicationLevel(CGame.eApplicationLevel.menu);
		}
		else
		{
			CGame.Instance.ChangeApplicationLevel(CGame.eApplicationLevel.mission1);
		}
		Tutorial.goBackToMenu = false;
	}
}
