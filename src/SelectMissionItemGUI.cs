/*
 * Controls one cell of the mission grid. Init stores the mission first, because every later step
 * reads it. It then shows the level number, the earned medal and a lock when the mission is not
 * unlocked. Helicopter and weapon icons appear when the mission unlocks one and lies beyond
 * User.ActLevel. A tap on an unlocked cell tells the menu layer to select this mission.
 */
using UnityEngine;

public class SelectMissionItemGUI : MonoBehaviour 
{
	public UIButton btn_bgr;
	public UIButton btn_bgr_selected;
	public SpriteText lbl_id;
	public PackedSprite ps_lock;
	public PackedSprite ps_unlock_helicopter;
	public PackedSprite ps_unlock_weapon;
	public PackedSprite ps_medal_gold;
	public PackedSprite ps_medal_silver;
	public PackedSprite ps_medal_bronze;
	
	public Mission _mission;
	
	public void Init(Mission mission)
	{
		_mission = mission;
		
		InitLabels();
		InitButtons();
		
		InitMedals();
		InitLockComp();
		InitUnlockComps();
	}
	
	private void InitLabels()
	{
		lbl_id.SetText("" + _mission.Level);
	}
	
	private void InitButtons()
	{
		btn_bgr.SetInputDelegate(OnBtn_Bgr_Input);
	}
	
	private void InitLockComp()
	{
		ps_lock.gameObject.SetActive(!User.IsMissionUnlocked(_mission.Level));
		// The lock icon and the button state come from the same unlock check, so a locked cell
		// shows the lock and its button is disabled.
		btn_bgr.SetControlState(User.IsMissionUnlocked(_mission.Level) ? UIButton.CONTROL_STATE.NORMAL : UIButton.CONTROL_STATE.DISABLED);
	}
	
	private void InitUnlockComps()
	{
		// unlock weapon
		WeaponInfo unlockWeaponInfo = WeaponInfo.GetWeaponInfoByUnlockLevel(_mission.Level);
		// The icon is shown only for missions above the user's current level, so rewards already
		// reached are not marked.
		if(unlockWeaponInfo != null && _mission.Level > User.ActLevel)
		{
			ps_unlock_weapon.gameObject.SetActive(true);
		}
		else
		{
			ps_unlock_weapon.gameObject.SetActive(false);
		}
		
		// unlock helicopter
		HelicopterInfo unlockHelicopterInfo = HelicopterInfo.GetHelicopterInfoByUnlockLevel(_mission.Level);
		if(unlockHelicopterInfo != null && _mission.Level > User.ActLevel)
		{
			ps_unlock_helicopter.gameObject.SetActive(true);
		}
		else
		{
			ps_unlock_helicopter.gameObject.SetActive(false);
		}
	}
	
	private void InitMedals()
	{
		// All medals are hidden first, so only one medal shows at most, and any other medal value
		// shows none.
		ps_medal_gold.gameObject.SetActive(false);
		ps_medal_silver.gameObject.SetActive(false);
		ps_medal_bronze.gameObject.SetActive(false);
		Mission.eMedal m = User.GetMedal(_mission.Level);
		switch(m)
		{
		case Mission.eMedal.gold:
			ps_medal_gold.gameObject.SetActive(true);
			break;
		case Mission.eMedal.silver:
			ps_medal_silver.gameObject.SetActive(true);
			break;
		case Mission.eMedal.bronze:
			ps_medal_bronze.gameObject.SetActive(true);
			break;
		}
	}
	
	public void SetSelected(bool selected)
	{
		btn_bgr_selected.gameObject.SetActive(selected);
	}
	
	private void OnBtn_Bgr_Input(ref POINTER_INFO ptr)
	{
		switch( ptr.evt )
		{
		case POINTER_INFO.INPUT_EVENT.TAP:
		case POINTER_INFO.INPUT_EVENT.RELEASE:
			if(!((UIButton)ptr.targetObj).IsReleaseEnabled)
				return;
			OnBgr();
			break;
		}
	}
	
	private void OnBgr()
	{
		SoundManager.Instance.PlayGUITap();
		
		// Unlock is checked again at tap time, and a locked mission only logs a message.
		if(User.IsMissionUnlocked(_mission.Level))
		{
			CGame.menuLayer.SelectMissionGUI_SetSelectedMission(this);
		}
		else
			Debug.Log("locked");
	}
}
