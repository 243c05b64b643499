/*
 * Builds the mission selection menu. Init labels the panel, wires the buttons and lays out one
 * SelectMissionItemGUI per existing mission in a 4x4 grid. It starts with the item whose level
 * equals User.ActLevel selected, or the last item built if none matches. Selecting an item fills
 * the side panel with that mission's name, medal times, best time, picture and save target. Start
 * closes this menu, shows the loading popup and changes level 0.1 s later. Back returns to the
 * main menu. Buy opens the purchase popup and requests the RemoveAds product.
 */
using UnityEngine;
using System.Collections.Generic;

public class SelectMissionGUI : GUIMenu 
{
	public UIButton btn_back;
	public UIButton btn_start;
	public UIButton btn_buy;
	public SpriteText lbl_title;
	public SpriteText lbl_selected_mission_name;
	public SpriteText lbl_selected_mission_time_1;
	public SpriteText lbl_selected_mission_time_2;
	public SpriteText lbl_selected_mission_time_3;
	public SpriteText lbl_selected_mission_besttime;
	public SpriteText lbl_selected_mission_param;
	
	public PackedSprite ps_medal_gold;
	public PackedSprite ps_medal_silver;
	public PackedSprite ps_medal_bronze;
	public PackedSprite ps_save_box;
	public PackedSprite ps_save_people;
	
	public GameObject go_missions_parent;
	public SelectMissionItemGUI p_SelectMissionItemGUI;
	
	/// <summary>
	/// Assigned at runtime by InitMissions and SetSelectedMissionItemGUI, and read by the panel
	/// refresh and the delayed level change.
	/// </summary>
	[System.NonSerialized]
	public SelectMissionItemGUI selectedMissionItemGUI;
	
	public PackedSprite ps_mission_pic;
	
	/// <summary>
	/// Items in creation order, so the last entry is the highest-numbered mission that exists.
	/// </summary>
	private List<SelectMissionItemGUI> selectMissionItemGUIs = new List<SelectMissionItemGUI>();

	public void Init()
	{
		// Labels get their border colour before InitMissions, which may already fill them through
		// RefreshSelectedMissionPanel.
		InitLabels();
		InitButtons();
		InitMissions();
		
		BlackGUIBehind();
		RefreshBuyButton();
		
		InitBackButton(OnBack);
	}
	
	private void InitLabels()
	{
		lbl_title.borderColor = Color.black;
		lbl_selected_mission_name.borderColor = Color.black;
		lbl_selected_mission_time_1.borderColor = Color.black;
		lbl_selected_mission_time_2.borderColor = Color.black;
		lbl_selected_mission_time_3.borderColor = Color.black;
		lbl_selected_mission_besttime.borderColor = Color.black;
		lbl_selected_mission_param.borderColor = Color.black;
		
		lbl_title.SetText("SELECT MISSION");
	}
	
	private void InitButtons()
	{
		btn_start.SetInputDelegate(OnBtn_Start_Input);
		btn_back.SetInputDelegate(OnBtn_Back_Input);
		btn_buy.SetInputDelegate(OnBtn_Buy_Input);
	}
	
	public void RefreshBuyButton()
	{
		// In the full build the buy button is always hidden. In the free build it is visible only
		// while the user owns neither the full version nor the remove-ads purchase.
		if(!CGame.IsFree)
		{
			// full verzio
			btn_buy.gameObject.SetActive(false);
		}
		else
		{
			// Free verzio van
			btn_buy.gameObject.SetActive(!User.HasIAP_FullVersion && !User.HasIAP_RemoveAds);
		}
	}
	
	private void InitMissions()
	{
		selectMissionItemGUIs.Clear();
		// Grid trace: mission number is i*4+j+1, covering 1 to 16. For example, i=1, j=2 gives
		// mission 7 at x = -160 + 2*105 = 50 and y = 150 - 105 = 45, with z -1. A null mission
		// leaves its cell empty.
		float step_x = 105.0f;
		float x_first = -160.0f;
		float step_y = 105.0f;
		float y_first = 150.0f;
		for(int i = 0; i < 4; i++)
		{
			for(int j = 0; j < 4; j++)
			{
				Mission mission = Mission.GetMission(i*4+j+1);
				if(mission != null)
				{
					SelectMissionItemGUI go_selectMissionItemGUI = Instantiate(p_SelectMissionItemGUI) as SelectMissionItemGUI;
					go_selectMissionItemGUI.transform.parent = go_missions_parent.transform;
					go_selectMissionItemGUI.transform.localPosition = new Vector3(x_first + j*step_x, y_first -i*step_y, -1);
					go_selectMissionItemGUI.Init(mission);

					if(mission.Level == User.ActLevel)
					{
						// Elsoleg a legujabb palyat jelolje ki
						go_selectMissionItemGUI.SetSelected(true);
						selectedMissionItemGUI = go_selectMissionItemGUI;
						RefreshSelectedMissionPanel();
					}
					else
					{
						go_selectMissionItemGUI.SetSelected(false);
					}

					selectMissionItemGUIs.Add(go_selectMissionItemGUI);
				}
			}
		}
		
		// Reached when no mission level equals User.ActLevel. The last item built is then selected
		// instead.
		if(selectedMissionItemGUI == null)
		{
			// Mindegyiket lockoltak
			// Kiszelektaljuk a legutolsot
			SetSelectedMissionItemGUI(selectMissionItemGUIs[selectMissionItemGUIs.Count-1]);
		}
	}
	
	/// <summary>
	/// Marks as selected every item whose mission level matches smig's, skips destroyed entries,
	/// then refreshes the panel.
	/// </summary>
	public void SetSelectedMissionItemGUI(SelectMissionItemGUI smig)
	{
		selectedMissionItemGUI = smig;
		foreach(SelectMissionItemGUI item in selectMissionItemGUIs)
		{
			if(item  != null)
			{
				item.SetSelected(item._mission.Level == smig._mission.Level);
			}
		}
		
		RefreshSelectedMissionPanel();
	}
	
	private void RefreshSelectedMissionPanel()
	{
		lbl_selected_mission_name.SetText(selectedMissionItemGUI._mission.Name.ToUpper());
		lbl_selected_mission_time_1.SetText(Util.TimeToStr(selectedMissionItemGUI._mission.Time1));
		lbl_selected_mission_time_2.SetText(Util.TimeToStr(selectedMissionItemGUI._mission.Time2));
		lbl_selected_mission_time_3.SetText(Util.TimeToStr(selectedMissionItemGUI._mission.Time3));
		// A stored time of 0 or less counts as no best time, so the best-time label is hidden.
		float besttime = User.GetMissionTime(selectedMissionItemGUI._mission.Level);
		if(besttime > 0)
		{
			lbl_selected_mission_besttime.gameObject.SetActive(true);
			lbl_selected_mission_besttime.SetText("BEST TIME: " + Util.TimeToStr(besttime));
		} else {
			lbl_selected_mission_besttime.gameObject.SetActive(false);
		}
		
		// palya kep cserelese
		ps_mission_pic.renderer.material.mainTexture = (Texture2D)Resources.Load("mission_" + selectedMissionItemGUI._mission.Level + "_pic");
		
		// Soldier and Convoj missions count rescued people; every other mode shows the box icon
		// instead.
		bool people = false;
		if(selectedMissionItemGUI._mission.Mode == Mission.eMissionMode.Soldier ||
			selectedMissionItemGUI._mission.Mode == Mission.eMissionMode.Convoj)
		{
			people = true;
		}
		ps_save_box.gameObject.SetActive(!people);
		ps_save_people.gameObject.SetActive(people);
		
		// Concatenating with "" turns the numeric save target into text.
		lbl_selected_mission_param.SetText("" + selectedMissionItemGUI._mission.SaveParam);
	}
	
	private void OnBtn_Start_Input(ref POINTER_INFO ptr)
	{
		switch( ptr.evt )
		{
		case POINTER_INFO.INPUT_EVENT.TAP:
		case POINTER_INFO.INPUT_EVENT.RELEASE:
			// TAP and RELEASE are both handled. A button that does not allow release is ignored.
			if(!((UIButton)ptr.targetObj).IsReleaseEnabled)
				return;
			OnStart();
			break;
		}
	}
	
	private void OnStart()
	{
		SoundManager.Instance.PlayGUITap();
		
		// The menu is closed and the loading popup shown before the level change is scheduled.
		CGame.menuLayer.CloseSelectMissionGUI();
		CGame.popupLayer.ShowLoadingGUI();
		
		// hogy ne legyen azonnal bejatszasa, hanem a loading fade eleje utan 0.1 sec-cel
        Util.CallWithDelay(delegate() 
		{
			// The selection is read when the delay ends, not when Start is pressed.
			CGame.Instance.ChangeApplicationLevel(selectedMissionItemGUI._mission.AppLevel);
		}, 0.1f);
	}
	
	private void OnBtn_Back_Input(ref POINTER_INFO ptr)
	{
		switch(ptr.evt)
		{
		case POINTER_INFO.INPUT_EVENT.TAP:
		case POINTER_INFO.INPUT_EVENT.RELEASE:
			if(!((UIButton)ptr.targetObj).IsReleaseEnabled)
				return;
			OnBack();
			break;
		}
	}
	
	private void OnBack()
	{
		SoundManager.Instance.PlayGUIBack();
		CGame.menuLayer.CloseSelectMissionGUI();
		CGame.menuLayer.ShowMainMenuGUI();
	}
	
	private void OnBtn_Buy_Input(ref POINTER_INFO ptr)
	{
		switch(ptr.evt)
		{
		case POINTER_INFO.INPUT_EVENT.TAP:
		case POINTER_INFO.INPUT_EVENT.RELEASE:
			if(!((UIButton)ptr.targetObj).IsReleaseEnabled)
				return;
			OnBuy();
			break;
		}
	}
	
	private void OnBuy()
	{
		SoundManager.Instance.PlayGUITap();
		// The waiting popup is shown before the purchase request is made.
		CGame.popupLayer.ShowPurchaseLoadingGUI();
		PluginManager.iap.PurchaseProduct(eIAP.RemoveAds);
	}
}
