using UnityEngine;

/// <summary>
/// Popup naming the helicopter or weapon that the last level-up unlocked.
/// </summary>
public class UnlockPopupGUI : GUIPopup
{
	public UIButton btn_ok;

	public SpriteText lbl_title;
	public SpriteText lbl_name;

	/// <summary>
	/// One of heliInfo and weaponInfo is given; the helicopter's name wins when both are.
	/// </summary>
	public void Init(string title, HelicopterInfo heliInfo, WeaponInfo weaponInfo)
	{
		InitLabels(title, heliInfo, weaponInfo);
		InitButtons();
		BlackGUIBehind();

		InitBackButton(OnOk);
	}

	private void InitLabels(string title, HelicopterInfo heliInfo, WeaponInfo weaponInfo)
	{
		lbl_title.borderColor = Color.black;
		lbl_name.borderColor = Color.black;

		lbl_title.SetText(title);

		string name = string.Empty;
		if (heliInfo != null)
		{
			name = heliInfo.Name;
		}
		else if (weaponInfo != null)
		{
			name = weaponInfo.Name;
		}
		lbl_name.SetText(name.ToUpper());
	}

	private void InitButtons()
	{
		btn_ok.SetInputDelegate(OnBtn_Ok_Input);
	}

	private void OnBtn_Ok_Input(ref POINTER_INFO ptr)
	{
		switch (ptr.evt)
		{
		case POINTER_INFO.INPUT_EVENT.TAP:
		case POINTER_INFO.INPUT_EVENT.RELEASE:
			if (!((UIButton)ptr.targetObj).IsReleaseEnabled)
				return;
			OnOk();
			break;
		}
	}

	private void OnOk()
	{
		SoundManager.Instance.PlayGUITap();
		CGame.popupLayer.CloseUnlockPopupGUI();
	}
}
