/*
 * Drives the pre-mission screen, where the player picks a helicopter and a weapon, sees their stat
 * bars and the mission's name and description, then starts the mission or goes back to the menu.
 * Init must run first. It styles and fills the fixed labels, wires every button to a handler,
 * places the back button, then calls Refresh. Refresh rebuilds all the visibility and bar values
 * that depend on the saved choices in User and on CGame.gameManager. Each selection handler
 * updates the game manager and User, saves, and calls Refresh again, so Refresh alone maps the
 * current choices onto the widgets.
 */
using UnityEngine;

public class StartGameGUI : GUIMenu
{
	public UIButton btn_play;
	
	public UIButton btn_back;
	
	public SpriteText lbl_copter_name;
	
	public SpriteText lbl_copter_slots_title;
	
	public SpriteText lbl_copter_handling_title;
	
	public SpriteText lbl_copter_health_title;
	
	public SpriteText lbl_weapon_name;
	
	public SpriteText lbl_weapon_firerate_title;
	
	public SpriteText lbl_weapon_damage_title;
	
	public SpriteText lbl_weapon_accuracy_title;
	
	public UIButton btn_heli_1;
	
	public UIButton btn_heli_2;
	
	public UIButton btn_heli_3;
	
	public UIButton btn_heli_1_equip;
	
	public UIButton btn_heli_2_equip;
	
	public UIButton btn_heli_3_equip;
	
	public UIButton btn_heli_3_get_now;
	
	public UIButton btn_weapon_1;
	
	public UIButton btn_weapon_2;
	
	public UIButton btn_weapon_3;
	
	public UIButton btn_weapon_1_equip;
	
	public UIButton btn_weapon_2_equip;
	
	public UIButton btn_weapon_3_equip;
	
	public UIButton btn_weapon_3_get_now;
	
	public SpriteText lbl_heli_1_level;
	
	public SpriteText lbl_heli_2_level;
	
	public SpriteText lbl_heli_3_level;
	
	public SpriteText lbl_heli_3_getnow;
	
	public SpriteText lbl_weapon_1_level;
	
	public SpriteText lbl_weapon_2_level;
	
	public SpriteText lbl_weapon_3_level;
	
	public SpriteText lbl_weapon_3_getnow;
	
	public UIProgressBar pb_copter_slots;
	
	public UIProgressBar pb_copter_handling;
	
	public UIProgressBar pb_copter_health;
	
	public UIProgressBar pb_weapon_firerate;
	
	public UIProgressBar pb_weapon_damage;
	
	public UIProgressBar pb_weapon_accuracy;
	
	public SpriteText lbl_mission_name;
	
	public SpriteText lbl_mission_desc;
	
	/// <summary>
	/// Order matters here. InitLabels sets the texts and InitButtons wires the handlers, and
	/// Refresh then decides which of those widgets are visible, so it relies on both having run.
	/// </summary>
	public void Init()
	{
		InitLabels();
		InitButtons();
		PositionThis();
		Refresh();
		// After a level-up, this looks up the helicopter and the weapon whose unlock level is
		// ActLevel - 1, and shows a popup for each one that is unlocked. With ActLevel 5, items
		// that unlock at level 4 qualify, and neither, one or both popups can appear.
		if (User.IsJustLevelUp)
		{
			HelicopterInfo infoByUnlockLevel = HelicopterInfo.GetHelicopterInfoByUnlockLevel(User.ActLevel - 1);
			if (infoByUnlockLevel != null && User.IsHelicopterUnlocked(infoByUnlockLevel.Type))
			{
				CGame.popupLayer.ShowUnlockPopupGUI("NEW HELICOPTER\nUNLOCKED!", infoByUnlockLevel, null);
			}
			WeaponInfo weaponInfoByUnlockLevel = WeaponInfo.GetWeaponInfoByUnlockLevel(User.ActLevel - 1);
			if (weaponInfoByUnlockLevel != null && User.IsWeaponUnlocked(weaponInfoByUnlockLevel.Type))
			{
				CGame.popupLayer.ShowUnlockPopupGUI("NEW WEAPON\nUNLOCKED!", null, weaponInfoByUnlockLevel);
			}
			// Clearing the flag and saving it keeps the unlock popups from showing again the next
			// time Init runs.
			User.IsJustLevelUp = false;
			User.Save();
		}
		// Registers OnBack as the menu's back action, the same path btn_back takes.
		this.InitBackButton(OnBack);
	}

	/// <summary>
	/// Sets texts that do not change while the screen is open; whether each one is visible is left
	/// to Refresh. The level labels of the first two slots read "MISSION n", where n is that item's
	/// UnlockLevel.
	/// </summary>
	private void InitLabels()
	{
		this.lbl_copter_handling_title.borderColor = Color.black;
		this.lbl_copter_health_title.borderColor = Color.black;
		this.lbl_copter_name.borderColor = Color.black;
		this.lbl_copter_slots_title.borderColor = Color.black;
		this.lbl_heli_1_level.borderSize = 1;
		this.lbl_heli_2_level.borderSize = 1;
		this.lbl_heli_3_level.borderSize = 1;
		this.lbl_heli_3_getnow.borderSize = 1;
		this.lbl_heli_1_level.borderColor = new Color(0.7f, 1f, 0.7f);
		this.lbl_heli_2_level.borderColor = new Color(0.7f, 1f, 0.7f);
		this.lbl_heli_3_level.borderColor = new Color(0.7f, 1f, 0.7f);
		this.lbl_heli_3_getnow.borderColor = new Color(0.7f, 1f, 0.7f);
		this.lbl_mission_desc.borderColor = Color.black;
		this.lbl_mission_name.borderColor = Color.black;
		this.lbl_weapon_1_level.borderSize = 1;
		this.lbl_weapon_2_level.borderSize = 1;
		this.lbl_weapon_3_level.borderSize = 1;
		this.lbl_weapon_3_getnow.borderSize = 1;
		this.lbl_weapon_1_level.borderColor = new Color(0.7f, 1f, 0.7f);
		this.lbl_weapon_2_level.borderColor = new Color(0.7f, 1f, 0.7f);
		this.lbl_weapon_3_level.borderColor = new Color(0.7f, 1f, 0.7f);
		this.lbl_weapon_3_getnow.borderColor = new Color(0.7f, 1f, 0.7f);
		this.lbl_weapon_accuracy_title.borderColor = Color.black;
		this.lbl_weapon_damage_title.borderColor = Color.black;
		this.lbl_weapon_firerate_title.borderColor = Color.black;
		this.lbl_weapon_name.borderColor = Color.black;
		this.lbl_copter_slots_title.SetText("SLOTS");
		this.lbl_copter_handling_title.SetText("HANDLING");
		this.lbl_copter_health_title.SetText("HEALTH");
		this.lbl_weapon_firerate_title.SetText("FIRE RATE");
		this.lbl_weapon_damage_title.SetText("DAMAGE");
		this.lbl_weapon_accuracy_title.SetText("ACCURACY");
		this.lbl_heli_1_level.SetText("MISSION " + HelicopterInfo.GetHelicopterInfo(HelicopterInfo.eType.Scout).UnlockLevel);
		this.lbl_heli_2_level.SetText("MISSION " + HelicopterInfo.GetHelicopterInfo(HelicopterInfo.eType.Huey).UnlockLevel);
		// The third helicopter slot has three cases. In a free build where either purchase is
		// owned, both texts are empty. Otherwise a non-premium user gets the purchase prompt split
		// over two labels. A premium user sees the unlock mission, like the first two slots.
		if (CGame.IsFree && (User.HasIAP_RemoveAds || User.HasIAP_FullVersion))
		{
			this.lbl_heli_3_level.SetText(string.Empty);
			this.lbl_heli_3_getnow.SetText(string.Empty);
		}
		else if (!User.IsPremium())
		{
			this.lbl_heli_3_getnow.SetText("GET NOW!");
			this.lbl_heli_3_level.SetText("& REMOVE ADS");
		}
		else
		{
			this.lbl_heli_3_level.SetText("MISSION " + HelicopterInfo.GetHelicopterInfo(HelicopterInfo.eType.Chinook).UnlockLevel);
			this.lbl_heli_3_getnow.SetText(string.Empty);
		}
		this.lbl_weapon_1_level.SetText("MISSION " + WeaponInfo.GetWeaponInfo(WeaponInfo.eType.M60).UnlockLevel);
		this.lbl_weapon_2_level.SetText("MISSION " + WeaponInfo.GetWeaponInfo(WeaponInfo.eType.Minigun).UnlockLevel);
		// The third weapon slot uses the same three cases as the third helicopter slot.
		if (CGame.IsFree && (User.HasIAP_RemoveAds || User.HasIAP_FullVersion))
		{
			this.lbl_weapon_3_level.SetText(string.Empty);
			this.lbl_weapon_3_getnow.SetText(string.Empty);
		}
		else if (!User.IsPremium())
		{
			this.lbl_weapon_3_level.SetText("& REMOVE ADS");
			this.lbl_weapon_3_getnow.SetText("GET NOW!");
		}
		else
		{
			this.lbl_weapon_3_level.SetText("MISSION " + WeaponInfo.GetWeaponInfo(WeaponInfo.eType.Rocket).UnlockLevel);
			this.lbl_weapon_3_getnow.SetText(string.Empty);
		}
		// The mission title is the level number, a dot and the upper-cased name; level 3 gives "3.
		// " followed by the name.
		this.lbl_mission_name.SetText(CGame.gameManager.mission.Level + ". " + CGame.gameManager.mission.Name.ToUpper());
		this.lbl_mission_desc.SetText(CGame.gameManager.mission.Desc.ToUpper());
	}

	/// <summary>
	/// A slot's plain and equip buttons share one handler, so tapping either one selects that item.
	/// Both get-now buttons share the purchase handler.
	/// </summary>
	private void InitButtons()
	{
		this.btn_play.SetInputDelegate(OnBtn_Play_Input);
		this.btn_back.SetInputDelegate(OnBtn_Back_Input);
		btn_heli_1.SetInputDelegate(OnBtn_Copter1_Input);
		btn_heli_2.SetInputDelegate(OnBtn_Copter2_Input);
		btn_heli_3.SetInputDelegate(OnBtn_Copter3_Input);
		btn_heli_1_equip.SetInputDelegate(OnBtn_Copter1_Input);
		btn_heli_2_equip.SetInputDelegate(OnBtn_Copter2_Input);
		btn_heli_3_equip.SetInputDelegate(OnBtn_Copter3_Input);
		btn_heli_3_get_now.SetInputDelegate(OnBtn_IAP_Input);
		btn_weapon_1.SetInputDelegate(OnBtn_Weapon1_Input);
		btn_weapon_2.SetInputDelegate(OnBtn_Weapon2_Input);
		btn_weapon_3.SetInputDelegate(OnBtn_Weapon3_Input);
		btn_weapon_1_equip.SetInputDelegate(OnBtn_Weapon1_Input);
		btn_weapon_2_equip.SetInputDelegate(OnBtn_Weapon2_Input);
		btn_weapon_3_equip.SetInputDelegate(OnBtn_Weapon3_Input);
		btn_weapon_3_get_now.SetInputDelegate(OnBtn_IAP_Input);
	}

	/// <summary>
	/// Rebuilds everything that depends on the current selection and unlock state; Init calls it,
	/// and so does every selection handler. It reads CGame.gameManager.helicopter directly, so a
	/// helicopter must already be set. The weapon may be null, which shows a prompt and empty
	/// weapon bars.
	/// </summary>
	public void Refresh()
	{
		lbl_copter_name.SetText(string.Empty + CGame.gameManager.helicopter.Info.Name.ToUpper());
		if (CGame.gameManager.weapon != null)
		{
			lbl_weapon_name.SetText(string.Empty + CGame.gameManager.weapon.Info.Name.ToUpper());
			// Each stat is divided by a fixed maximum to give the bar's fraction: fire rate and
			// accuracy by 3, damage by 250. A damage of 125 fills half the bar.
			pb_weapon_firerate.Value = CGame.gameManager.weapon.Info.FireRate / 3f;
			pb_weapon_damage.Value = CGame.gameManager.weapon.Info.Damage / 250f;
			pb_weapon_accuracy.Value = CGame.gameManager.weapon.Info.Accuracy / 3f;
		}
		else
		{
			lbl_weapon_name.SetText("SELECT WEAPON!");
			pb_weapon_firerate.Value = 0f;
			pb_weapon_damage.Value = 0f;
			pb_weapon_accuracy.Value = 0f;
		}
		// The helicopter bars use the same scheme, with handling and health over 3 and slots over
		// 10, so 4 slots give 0.4.
		pb_copter_handling.Value = CGame.gameManager.helicopter.Info.Handling / 3f;
		pb_copter_slots.Value = CGame.gameManager.helicopter.Info.Slots / 10f;
		pb_copter_health.Value = CGame.gameManager.helicopter.Info.Health / 3f;
		// A slot's MISSION label is visible only while that helicopter is still locked.
		this.lbl_heli_1_level.gameObject.SetActive(!User.IsHelicopterUnlocked(HelicopterInfo.eType.Scout));
		this.lbl_heli_2_level.gameObject.SetActive(!User.IsHelicopterUnlocked(HelicopterInfo.eType.Huey));
		this.lbl_heli_3_level.gameObject.SetActive(!User.IsHelicopterUnlocked(HelicopterInfo.eType.Chinook));
		// In each slot exactly one of the plain and equip buttons is active. The equip button
		// marks the current helicopter, and the plain buttons stand for the others.
		this.btn_heli_1.gameObject.SetActive(User.ActHelicopterType != HelicopterInfo.eType.Scout);
		this.btn_heli_2.gameObject.SetActive(User.ActHelicopterType != HelicopterInfo.eType.Huey);
		this.btn_heli_3.gameObject.SetActive(User.ActHelicopterType != HelicopterInfo.eType.Chinook);
		this.btn_heli_1_equip.gameObject.SetActive(User.ActHelicopterType == HelicopterInfo.eType.Scout);
		this.btn_heli_2_equip.gameObject.SetActive(User.ActHelicopterType == HelicopterInfo.eType.Huey);
		this.btn_heli_3_equip.gameObject.SetActive(User.ActHelicopterType == HelicopterInfo.eType.Chinook);
		// A locked item keeps its plain button visible but disabled. The selection handlers also
		// check the unlock state again, so a tap on a locked item changes nothing.
		this.btn_heli_1.SetControlState((!User.IsHelicopterUnlocked(HelicopterInfo.eType.Scout)) ? UIButton.CONTROL_STATE.DISABLED : UIButton.CONTROL_STATE.NORMAL);
		this.btn_heli_2.SetControlState((!User.IsHelicopterUnlocked(HelicopterInfo.eType.Huey)) ? UIButton.CONTROL_STATE.DISABLED : UIButton.CONTROL_STATE.NORMAL);
		this.btn_heli_3.SetControlState((!User.IsHelicopterUnlocked(HelicopterInfo.eType.Chinook)) ? UIButton.CONTROL_STATE.DISABLED : UIButton.CONTROL_STATE.NORMAL);
		// The purchase button and its label appear only in a free build where neither purchase is
		// owned.
		this.btn_heli_3_get_now.gameObject.SetActive(CGame.IsFree && !User.HasIAP_RemoveAds && !User.HasIAP_FullVersion);
		this.lbl_heli_3_getnow.gameObject.SetActive(CGame.IsFree && !User.HasIAP_RemoveAds && !User.HasIAP_FullVersion);
		// The weapon widgets follow the same rules as the helicopter ones above.
		this.lbl_weapon_1_level.gameObject.SetActive(!User.IsWeaponUnlocked(WeaponInfo.eType.M60));
		this.lbl_weapon_2_level.gameObject.SetActive(!User.IsWeaponUnlocked(WeaponInfo.eType.Minigun));
		this.lbl_weapon_3_level.gameObject.SetActive(!User.IsWeaponUnlocked(WeaponInfo.eType.Rocket));
		this.btn_weapon_1.gameObject.SetActive(User.ActWeaponType != WeaponInfo.eType.M60);
		this.btn_weapon_2.gameObject.SetActive(User.ActWeaponType != WeaponInfo.eType.Minigun);
		this.btn_weapon_3.gameObject.SetActive(User.ActWeaponType != WeaponInfo.eType.Rocket);
		this.btn_weapon_1_equip.gameObject.SetActive(User.ActWeaponType == WeaponInfo.eType.M60);
		this.btn_weapon_2_equip.gameObject.SetActive(User.ActWeaponType == WeaponInfo.eType.Minigun);
		this.btn_weapon_3_equip.gameObject.SetActive(User.ActWeaponType == WeaponInfo.eType.Rocket);
		this.btn_weapon_3_get_now.gameObject.SetActive(CGame.IsFree && !User.HasIAP_RemoveAds && !User.HasIAP_FullVersion);
		this.lbl_weapon_3_getnow.gameObject.SetActive(CGame.IsFree && !User.HasIAP_RemoveAds && !User.HasIAP_FullVersion);
		this.btn_weapon_1.SetControlState((!User.IsWeaponUnlocked(WeaponInfo.eType.M60)) ? UIButton.CONTROL_STATE.DISABLED : UIButton.CONTROL_STATE.NORMAL);
		this.btn_weapon_2.SetControlState((!User.IsWeaponUnlocked(WeaponInfo.eType.Minigun)) ? UIButton.CONTROL_STATE.DISABLED : UIButton.CONTROL_STATE.NORMAL);
		this.btn_weapon_3.SetControlState((!User.IsWeaponUnlocked(WeaponInfo.eType.Rocket)) ? UIButton.CONTROL_STATE.DISABLED : UIButton.CONTROL_STATE.NORMAL);
	}

	private void ChangeCopter()
	{
	}

	private void ChangeWeapon()
	{
	}

	/// <summary>
	/// Takes the origin as the screen centre, so half the width and half the height reach the
	/// edges, and places the back button 70 units in from the top-left corner. A 1024x768 screen
	/// gives 512 and 384, which puts the button at (-442, 314).
	/// </summary>
	private void PositionThis()
	{
		float width = GfxSettings.Instance().GetScreenWidth() / 2f;
		float height = GfxSettings.Instance().GetScreenHeight() / 2f;
		this.btn_back.transform.localPosition = new Vector3(0f - width + 70f, height - 70f, -1f);
	}

	/// <summary>
	/// TAP and RELEASE both lead to the action, but only when the button reports IsReleaseEnabled;
	/// other pointer events are ignored. Every input handler below follows this pattern.
	/// </summary>
	private void OnBtn_Play_Input(ref POINTER_INFO ptr)
	{
		switch (ptr.evt)
		{
		case POINTER_INFO.INPUT_EVENT.TAP:
		case POINTER_INFO.INPUT_EVENT.RELEASE:
			if (((UIButton)ptr.targetObj).IsReleaseEnabled)
			{
				this.OnPlay();
			}
			break;
		}
	}

	/// <summary>
	/// Closes this screen before the mission starts. The HUD is shown unless GameManager.disableHUD
	/// is set, the game manager moves to the inprogress state, and only then is StartGame called.
	/// </summary>
	private void OnPlay()
	{
		SoundManager.Instance.PlayGUIStart();
		CGame.menuLayer.CloseStartGameGUI();
		CGame.gameManager.hud.gameObject.SetActive(!GameManager.disableHUD);
		CGame.gameManager.ChangeState(GameManager.eState.inprogress);
		CGame.gameManager.StartGame();
	}

	private void OnBtn_Back_Input(ref POINTER_INFO ptr)
	{
		switch (ptr.evt)
		{
		case POINTER_INFO.INPUT_EVENT.TAP:
		case POINTER_INFO.INPUT_EVENT.RELEASE:
			if (((UIButton)ptr.targetObj).IsReleaseEnabled)
			{
				this.OnBack();
			}
			break;
		}
	}

	/// <summary>
	/// Shared by btn_back and the back action registered in Init. It closes the screen, then
	/// switches the application to the menu level.
	/// </summary>
	private void OnBack()
	{
		SoundManager.Instance.PlayGUIBack();
		CGame.menuLayer.CloseStartGameGUI();
		CGame.Instance.ChangeApplicationLevel(CGame.eApplicationLevel.menu);
	}

	private void OnBtn_Copter1_Input(ref POINTER_INFO ptr)
	{
		switch (ptr.evt)
		{
		case POINTER_INFO.INPUT_EVENT.TAP:
		case POINTER_INFO.INPUT_EVENT.RELEASE:
			if (((UIButton)ptr.targetObj).IsReleaseEnabled)
			{
				this.OnCopter1();
			}
			break;
		}
	}

	/// <summary>
	/// Does nothing for a locked helicopter. Otherwise the game manager swaps the helicopter first,
	/// the choice is stored in User and saved, and Refresh runs last because it reads the new
	/// helicopter's stats from the game manager.
	/// </summary>
	private void OnCopter1()
	{
		if (User.IsHelicopterUnlocked(HelicopterInfo.eType.Scout))
		{
			SoundManager.Instance.PlayGUITap();
			CGame.gameManager.ChangeHelicopter(HelicopterInfo.eType.Scout);
			User.ActHelicopterType = HelicopterInfo.eType.Scout;
			User.Save();
			this.Refresh();
		}
	}

	private void OnBtn_Copter2_Input(ref POINTER_INFO ptr)
	{
		switch (ptr.evt)
		{
		case POINTER_INFO.INPUT_EVENT.TAP:
		case POINTER_INFO.INPUT_EVENT.RELEASE:
			if (((UIButton)ptr.targetObj).IsReleaseEnabled)
			{
				this.OnCopter2();
			}
			break;
		}
	}

	/// <summary>
	/// Same steps as OnCopter1, for the Huey.
	/// </summary>
	private void OnCopter2()
	{
		if (User.IsHelicopterUnlocked(HelicopterInfo.eType.Huey))
		{
			SoundManager.Instance.PlayGUITap();
			CGame.gameManager.ChangeHelicopter(HelicopterInfo.eType.Huey);
			User.ActHelicopterType = HelicopterInfo.eType.Huey;
			User.Save();
			this.Refresh();
		}
	}

	private void OnBtn_Copter3_Input(ref POINTER_INFO ptr)
	{
		switch (ptr.evt)
		{
		case POINTER_INFO.INPUT_EVENT.TAP:
		case POINTER_INFO.INPUT_EVENT.RELEASE:
			if (((UIButton)ptr.targetObj).IsReleaseEnabled)
			{
				this.OnCopter3();
			}
			break;
		}
	}

	/// <summary>
	/// Same steps as OnCopter1, for the Chinook.
	/// </summary>
	private void OnCopter3()
	{
		if (User.IsHelicopterUnlocked(HelicopterInfo.eType.Chinook))
		{
			SoundManager.Instance.PlayGUITap();
			CGame.gameManager.ChangeHelicopter(HelicopterInfo.eType.Chinook);
			User.ActHelicopterType = HelicopterInfo.eType.Chinook;
			User.Save();
			this.Refresh();
		}
	}

	private void OnBtn_Weapon1_Input(ref POINTER_INFO ptr)
	{
		switch (ptr.evt)
		{
		case POINTER_INFO.INPUT_EVENT.TAP:
		case POINTER_INFO.INPUT_EVENT.RELEASE:
			if (((UIButton)ptr.targetObj).IsReleaseEnabled)
			{
				this.OnWeapon1();
			}
			break;
		}
	}

	/// <summary>
	/// Weapon version of OnCopter1. A locked weapon is ignored; otherwise the game manager's weapon
	/// changes, the choice is saved, and Refresh redraws the weapon bars from it.
	/// </summary>
	private void OnWeapon1()
	{
		if (User.IsWeaponUnlocked(WeaponInfo.eType.M60))
		{
			SoundManager.Instance.PlayGUITap();
			CGame.gameManager.ChangeWeapon(WeaponInfo.eType.M60);
			User.ActWeaponType = WeaponInfo.eType.M60;
			User.Save();
			this.Refresh();
		}
	}

	private void OnBtn_Weapon2_Input(ref POINTER_INFO ptr)
	{
		switch (ptr.evt)
		{
		case POINTER_INFO.INPUT_EVENT.TAP:
		case POINTER_INFO.INPUT_EVENT.RELEASE:
			if (((UIButton)ptr.targetObj).IsReleaseEnabled)
			{
				this.OnWeapon2();
			}
			break;
		}
	}

	/// <summary>
	/// Same steps as OnWeapon1, for the Minigun.
	/// </summary>
	private void OnWeapon2()
	{
		if (User.IsWeaponUnlocked(WeaponInfo.eType.Minigun))
		{
			SoundManager.Instance.PlayGUITap();
			CGame.gameManager.ChangeWeapon(WeaponInfo.eType.Minigun);
			User.ActWeaponType = WeaponInfo.eType.Minigun;
			User.Save();
			this.Refresh();
		}
	}

	private void OnBtn_Weapon3_Input(ref POINTER_INFO ptr)
	{
		switch (ptr.evt)
		{
		case POINTER_INFO.INPUT_EVENT.TAP:
		case POINTER_INFO.INPUT_EVENT.RELEASE:
			if (((UIButton)ptr.targetObj).IsReleaseEnabled)
			{
				this.OnWeapon3();
			}
			break;
		}
	}

	/// <summary>
	/// Same steps as OnWeapon1, for the Rocket.
	/// </summary>
	private void OnWeapon3()
	{
		if (User.IsWeaponUnlocked(WeaponInfo.eType.Rocket))
		{
			SoundManager.Instance.PlayGUITap();
			CGame.gameManager.ChangeWeapon(WeaponInfo.eType.Rocket);
			User.ActWeaponType = WeaponInfo.eType.Rocket;
			User.Save();
			this.Refresh();
		}
	}

	private void OnBtn_IAP_Input(ref POINTER_INFO ptr)
	{
		switch (ptr.evt)
		{
		case POINTER_INFO.INPUT_EVENT.TAP:
		case POINTER_INFO.INPUT_EVENT.RELEASE:
			if (((UIButton)ptr.targetObj).IsReleaseEnabled)
			{
				this.OnIAP();
			}
			break;
		}
	}

	/// <summary>
	/// Both get-now buttons request the same RemoveAds product.
	/// </summary>
	private void OnIAP()
	{
		PluginManager.iap.PurchaseProduct(eIAP.RemoveAds);
	}
}
