/*
 * Shows one line of text, upper-cased with a black border, over a dark backdrop; the OK button and
 * the back button both go through OnOk, which plays a tap and has the popup layer close it.
 */
using UnityEngine;

/// <summary>
/// Popup with one line of information and an OK button.
/// </summary>
public class InfoPopupGUI : GUIPopup
{
	public UIButton btn_ok;

	public SpriteText lbl_text;

	public void Init(string text)
	{
		lbl_text.borderColor = Color.black;
		lbl_text.SetText(text.ToUpper());

		btn_ok.SetInputDelegate(OnBtn_Ok_Input);
		BlackGUIBehind();

		InitBackButton(OnOk);
	}

	private void OnBtn_Ok_Input(ref POINTER_INFO ptr)
	{
		switch (ptr.evt)
		{
		case POINTER_INFO.INPUT_EVENT.TAP:
		case POINTER_INFO.INPUT_EVENT.RELEASE:
			// A release on a disabled button is ignored.
			if (!((UIButton)ptr.targetObj).IsReleaseEnabled)
				return;
			OnOk();
			break;
		}
	}

	private void OnOk()
	{
		SoundManager.Instance.PlayGUITap();
		CGame.popupLayer.CloseInfoPopupGUI();
	}
}
