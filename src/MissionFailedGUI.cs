/*
 * Mission-failed popup. Init closes any tutorial popup, fills the labels from the given Result,
 * wires the restart and menu buttons, dims the screen behind and plays the failure sound. It also
 * starts the staggered medal animation and, for non-premium users, shows an AdMob fullscreen ad.
 * Both buttons close this popup and then change application level: restart reloads the current
 * scene and menu goes to the menu level.
 */
using UnityEngine;
using System.Collections;

public class MissionFailedGUI : GUIPopup
{
	public UIButton btn_restart;
	public UIButton btn_menu;
	
	public SpriteText lbl_mission_name;
	public SpriteText lbl_hint;
	public SpriteText lbl_title;
	public SpriteText lbl_deathType;
	
	/// <summary>
	/// The three time labels show the mission's Time1, Time2 and Time3, matched to the gold, silver
	/// and bronze medals.
	/// </summary>
	public SpriteText lbl_mission_time_1;
	public SpriteText lbl_mission_time_2;
	public SpriteText lbl_mission_time_3;
	
	public PackedSprite ps_medal_gold;
	public PackedSprite ps_medal_silver;
	public PackedSprite ps_medal_bronze;
	
	private Result _result;
	
	/// <summary>
	/// InitLabels and InitButtons read _result, so it is stored first.
	/// </summary>
	public void Init(Result result)
	{
		CGame.popupLayer.CloseTutorialGUI();
		_result = result;
		
		InitLabels();
		InitButtons();
		BlackGUIBehind();
		
		SoundManager.Instance.PlayGUIMissionFailed();

		StartCoroutine(PlayMedalFall());		

		if (!User.IsPremium())
		{
			PluginManager.ads.ShowFullscreenAd(eAdNetwork.AdMob);
		}
	}
	
	void 	InitLabels()
	{
		lbl_title.borderColor = Color.black;
		lbl_hint.borderColor = Color.black;
		lbl_mission_name.borderColor = Color.black;
		
		lbl_deathType.borderColor = Color.black;
		lbl_mission_time_1.borderColor = Color.black;
		lbl_mission_time_2.borderColor = Color.black;
		lbl_mission_time_3.borderColor = Color.black;
		
		lbl_title.SetText("Mission\nfailed!".ToUpper());
		lbl_hint.SetText(HintSystem.GetRandomHint().ToUpper());
		
		// A Level of 0 drops the number prefix. For example, Level 3 and Name "Bridge" give "3.
		// BRIDGE", while Level 0 gives just "BRIDGE".
		lbl_mission_name.SetText((_result.mission.Level != 0 ? _result.mission.Level + ". " : string.Empty) + _result.mission.Name.ToUpper());
		
		switch (_result.deathType)
		{
		case GameManager.eDeathType.collideWithJeep:
			lbl_deathType.SetText("Rammed by\nenemy jeep!");
			break;
		case GameManager.eDeathType.collideWithTank:
			lbl_deathType.SetText("Rammed by\nenemy tank!");
			break;
		case GameManager.eDeathType.crash:
			lbl_deathType.SetText("You hit the ground\ntoo hard!");
			break;
		case GameManager.eDeathType.hostages:
			lbl_deathType.SetText("Convoy escaped\nwith hostages!");
			break;
		case GameManager.eDeathType.shotDown:
			lbl_deathType.SetText("Avoid enemy fire!");
			break;
		case GameManager.eDeathType.tree:
			lbl_deathType.SetText("Watch out\nfor the trees!");
			break;
		case GameManager.eDeathType.water:
			lbl_deathType.SetText("Engine overheat\ncaused by water!");
			break;
		// Any death type not listed above leaves the label empty.
		default:
			lbl_deathType.SetText(string.Empty);
			break;
		}
	}
	
	void 	InitButtons()
	{
		btn_menu.SetInputDelegate(OnBtn_Menu_Input);
		btn_restart.SetInputDelegate(OnBtn_Restart_Input);
		// float.MaxValue marks a missing target time and gives an empty label instead of a
		// formatted time.
		lbl_mission_time_1.SetText(_result.mission.Time1 == float.MaxValue ? string.Empty : Util.TimeToStr(_result.mission.Time1));
		lbl_mission_time_2.SetText(_result.mission.Time2 == float.MaxValue ? string.Empty : Util.TimeToStr(_result.mission.Time2));
		lbl_mission_time_3.SetText(_result.mission.Time3 == float.MaxValue ? string.Empty : Util.TimeToStr(_result.mission.Time3));
	}
	
	/// <summary>
	/// The medals fall at 0.5 s, 0.7 s and 0.9 s after Init, using Unity's scaled time. The back
	/// action is bound to OnRestart only after the bronze medal starts, so the back key does
	/// nothing during the animation.
	/// </summary>
	IEnumerator PlayMedalFall()
	{
		yield return new WaitForSeconds(0.5f);
		
		ps_medal_gold.animation.Play("medal_fall");
		
		yield return new WaitForSeconds(0.2f);
		
		ps_medal_silver.animation.Play("medal_fall");
		
		yield return new WaitForSeconds(0.2f);
		
		ps_medal_bronze.animation.Play("medal_fall");
		
		InitBackButton(OnRestart);
	}
	
	/// <summary>
	/// Acts only on a release, inside or outside the button, and only when the button has release
	/// enabled; all other pointer events are ignored.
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
		CGame.popupLayer.CloseMissionFailedGUI();
		// Application.loadedLevel is the current scene's build index, cast to the level enum so
		// the same scene is reloaded. This assumes the enum values match scene indices.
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
		CGame.popupLayer.CloseMissionFailedGUI();
		CGame.Instance.ChangeApplicationLevel(CGame.eApplicationLevel.menu);
	}
}
