using UnityEngine;

/// <summary>
/// A tutorial step's popup: title, description and what to do on each side of the screen. It has
/// no buttons; Tutorial closes it.
/// </summary>
public class TutorialGUI : GUIPopup
{
	public SpriteText lbl_title;
	public SpriteText lbl_desc;
	public SpriteText lbl_left_hint;
	public SpriteText lbl_right_hint;

	/// <summary>
	/// leftTouch and rightTouch: 0 nothing to do on that side, 1 hold it, 2 tap it a few times.
	/// </summary>
	public void Init(string title, string desc, int leftTouch, int rightTouch)
	{
		lbl_title.borderColor = Color.black;
		lbl_desc.borderColor = Color.black;
		lbl_left_hint.borderColor = Color.black;
		lbl_right_hint.borderColor = Color.black;

		lbl_title.SetText(title.ToUpper());
		lbl_desc.SetText(desc.ToUpper());

		SetTouchHint(lbl_left_hint, leftTouch);
		SetTouchHint(lbl_right_hint, rightTouch);
	}

	private void SetTouchHint(SpriteText label, int touch)
	{
		switch (touch)
		{
		case 1:
			label.gameObject.SetActive(true);
			label.SetText("HOLD");
			break;
		case 2:
			label.gameObject.SetActive(true);
			label.SetText("TAP A FEW TIMES");
			break;
		default:
			label.gameObject.SetActive(false);
			break;
		}
	}
}
