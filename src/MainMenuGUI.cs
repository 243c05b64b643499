using UnityEngine;

/// <summary>
/// First screen of the menu scene; leads to mission select, options, the tutorial and, in the free
/// build, the buy-full-version popup.
/// </summary>
public class MainMenuGUI : GUIMenu
{
	public UIButton btn_play;
	public UIButton btn_options;
	public UIButton btn_tutorial;
	public UIButton btn_buy;

	public void Init()
	{
		InitButtons();
		RefreshBuyButton();

		InitBackButton(OnBack);
	}

	private void InitButtons()
	{
		btn_play.SetInputDelegate(OnBtn_Play_Input);
		btn_options.SetInputDelegate(OnBtn_Options_Input);
		btn_tutorial.SetInputDelegate(OnBtn_Tutorial_Input);
		btn_buy.SetInputDelegate(OnBtn_Buy_Input);
	}

	/// <summary>
	/// A purchase can be answered while this screen is open, so the buy button follows the
	/// purchases every frame.
	/// </summary>
	protected override void Update()
	{
		base.Update();
		RefreshBuyButton();
	}

	/// <summary>
	/// Same rule as SelectMissionGUI: never in the paid build, and in the free build only while
	/// neither purchase is owned.
	/// </summary>
	public void RefreshBuyButton()
	{
		btn_buy.gameObject.SetActive(CGame.IsFree && !User.HasIAP_FullVersion && !User.HasIAP_RemoveAds);
	}

	private void OnBtn_Play_Input(ref POINTER_INFO ptr)
	{
		switch (ptr.evt)
		{
		case POINTER_INFO.INPUT_EVENT.TAP:
		case POINTER_INFO.INPUT_EVENT.RELEASE:
			if (!((UIButton)ptr.targetObj).IsReleaseEnabled)
				return;
			OnPlay();
			break;
		}
	}

	/// <summary>
	/// A player who never finished the tutorial is taken through it first; training then goes on
	/// to mission 1.
	/// </summary>
	private void OnPlay()
	{
		SoundManager.Instance.PlayGUITap();

		if (PlayerPrefs.GetInt("TUTORIAL_PLAYED") != 1)
		{
			Tutorial.goBackToMenu = false;
			CGame.Instance.ChangeApplicationLevel(CGame.eApplicationLevel.tutorial);
		}
		else
		{
			CGame.menuLayer.CloseMainMenuGUI();
			CGame.menuLayer.ShowSelectMissionGUI();
		}
	}

	private void OnBtn_Options_Input(ref POINTER_INFO ptr)
	{
		switch (ptr.evt)
		{
		case POINTER_INFO.INPUT_EVENT.TAP:
		case POINTER_INFO.INPUT_EVENT.RELEASE:
			if (!((UIButton)ptr.targetObj).IsReleaseEnabled)
				return;
			OnOptions();
			break;
		}
	}

	/// <summary>
	/// OptionsGUI shows the main menu again when it closes.
	/// </summary>
	private void OnOptions()
	{
		SoundManager.Instance.PlayGUITap();
		CGame.menuLayer.CloseMainMenuGUI();
		CGame.popupLayer.ShowOptionsGUI();
	}

	private void OnBtn_Tutorial_Input(ref POINTER_INFO ptr)
	{
		switch (ptr.evt)
		{
		case POINTER_INFO.INPUT_EVENT.TAP:
		case POINTER_INFO.INPUT_EVENT.RELEASE:
			if (!((UIButton)ptr.targetObj).IsReleaseEnabled)
				return;
			OnTutorial();
			break;
		}
	}

	/// <summary>
	/// Training asked for from the menu returns to the menu.
	/// </summary>
	private void OnTutorial()
	{
		SoundManager.Instance.PlayGUITap();
		Tutorial.goBackToMenu = true;
		CGame.Instance.ChangeApplicationLevel(CGame.eApplicationLevel.tutorial);
	}

	private void OnBtn_Buy_Input(ref POINTER_INFO ptr)
	{
		switch (ptr.evt)
		{
		case POINTER_INFO.INPUT_EVENT.TAP:
		case POINTER_INFO.INPUT_EVENT.RELEASE:
			if (!((UIButton)ptr.targetObj).IsReleaseEnabled)
				return;
			OnBuy();
			break;
		}
	}

	private void OnBuy()
	{
		SoundManager.Instance.PlayGUITap();
		CGame.popupLayer.ShowBuyFullVersionGUI();
	}

	private void OnBack()
	{
		SoundManager.Instance.PlayGUIBack();
		Application.Quit();
	}
}
