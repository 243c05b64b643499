/*
 * Walks the menu screens through Play: main menu navigation, options, in-app purchases, mission
 * select, and the start screen where helicopter and weapon are chosen. Taps name buttons and waits
 * run simulated time. The tests then read GUI fields, User data and GameManager state. User.Load
 * is called before checking saved values, so the assert reads what was stored. Item and Medal read
 * the mission grid: Item finds an entry by mission level, and Medal names the medal sprites shown
 * on it.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests
{
	// Job 2: Main menu
	[Fact]
	public void MainMenu_LeadsToOptionsBuyPopupMissionSelectAndTutorial()
	{
		Play.Launch();
		Play.Do("tap btn_options");
		Assert.NotNull(Play.Screen<OptionsGUI>());
		Assert.Null(Play.Screen<MainMenuGUI>());
		Play.Do("tap btn_close", "tap btn_buy");
		Assert.NotNull(Play.Screen<BuyFullVersionGUI>());
		Play.Do("tap btn_later");
		Assert.False(PopupLayer.HasOpenedPopup());

		// With this flag stored, the play button is expected to open mission select; the other
		// tests that need the selector set it first too.
		PlayerPrefs.SetInt("TUTORIAL_PLAYED", 1);
		Play.Do("tap btn_play");
		Assert.NotNull(Play.Screen<SelectMissionGUI>());
		Assert.Null(Play.Screen<MainMenuGUI>());

		// The tutorial button loads level 1 and sets Tutorial.goBackToMenu.
		Play.Do("tap btn_back", "tap btn_tutorial", "wait 0.1");
		Assert.Equal(1, Application.loadedLevel);
		Assert.True(Tutorial.goBackToMenu);
	}

	// Job 3: Options
	[Fact]
	public void Options_TogglesSoundAndVoiceScrollsCreditsAndCloses()
	{
		Play.Launch();
		// Tapping the on buttons turns sound and voice off: each on button hides, the sound off
		// button shows and the menu music stops.
		Play.Do("tap btn_options", "tap btn_sounds_on", "tap btn_voice_on");
		OptionsGUI options = Play.Screen<OptionsGUI>();
		Assert.Equal("OPTIONS", options.lbl_title.Text);
		Assert.False(Play.Sounds("Music_Menu")[0].isPlaying);
		Assert.False(options.btn_sounds_on.gameObject.activeSelf);
		Assert.True(options.btn_sounds_off.gameObject.activeSelf);
		Assert.False(options.btn_voice_on.gameObject.activeSelf);
		// Reloading from storage shows that both settings were saved.
		User.Load();
		Assert.False(User.IsSoundEnabled);
		Assert.False(User.IsVoiceEnabled);

		Play.Do("tap btn_sounds_off");
		// Turning sound back on starts a second Music_Menu instance rather than resuming the
		// first.
		Assert.Equal(2, Play.Sounds("Music_Menu").Length);
		Assert.True(Play.Sounds("Music_Menu")[1].isPlaying);

		// The credits list scrolls by itself. The loop waits in 1 s steps, up to 300 of them,
		// until the position falls, which shows the list wrapped back to the start.
		Play.Do("wait 1");
		float position = options.gamecredits_scr_list.ScrollPosition;
		Assert.True(position > 0f);
		bool wrapped = false;
		for (int i = 0; i < 300 && !wrapped; i++)
		{
			Play.Do("wait 1");
			wrapped = options.gamecredits_scr_list.ScrollPosition < position;
			position = options.gamecredits_scr_list.ScrollPosition;
		}
		Assert.True(wrapped);

		// Back from options returns to the main menu and does not quit.
		Play.Do("back");
		Assert.Null(Play.Screen<OptionsGUI>());
		Assert.NotNull(Play.Screen<MainMenuGUI>());
		Assert.False(Host.QuitRequested);
	}

	// Job 4: Purchases
	[Fact]
	public void Purchases_UnpaidAnswerUnlocksNothingPaidAnswerUnlocksAndSaves()
	{
		Play.StartScreen(1);
		// Without premium, the get-now button, the Chinook and the rocket do nothing: no popup
		// opens, the Scout stays and no weapon is chosen.
		Play.Do("tap btn_heli_3_get_now", "tap btn_heli_3", "tap btn_weapon_3");
		Assert.False(User.IsPremium());
		Assert.False(PopupLayer.HasOpenedPopup());
		Assert.Equal(HelicopterInfo.eType.Scout, CGame.gameManager.helicopter.Type);
		Assert.Null(CGame.gameManager.weapon);

		// A RemoveAds answer alone unlocks the premium helicopter and weapon; the info popup it
		// opens is closed with btn_ok before they are chosen.
		PluginManager.iap.TestPurchaseSucceeded(eIAP.RemoveAds);
		Assert.Equal("PURCHASE SUCCESS!", Play.Screen<InfoPopupGUI>().lbl_text.Text);
		User.Load();
		Assert.True(User.HasIAP_RemoveAds);
		StartGameGUI start = Play.Screen<StartGameGUI>();
		Assert.False(start.btn_heli_3_get_now.gameObject.activeSelf);
		Assert.Equal(UIButton.CONTROL_STATE.NORMAL, start.btn_heli_3.controlState);

		Play.Do("tap btn_ok", "tap btn_heli_3", "tap btn_weapon_3");
		Assert.Equal(HelicopterInfo.eType.Chinook, CGame.gameManager.helicopter.Type);
		Assert.Equal(WeaponInfo.eType.Rocket, CGame.gameManager.weapon.Type);
	}

	[Fact]
	public void Purchases_WaitingPopupClosesOnUnpaidAnswerAndARepeatedPaidAnswerShowsNoPopup()
	{
		Play.Launch();
		// With a LAN connection reported, the buy taps leave no popup and no PurchaseLoadingGUI
		// open once the unpaid answer is in.
		Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		Play.Do("tap btn_buy", "tap btn_buy_now");
		Assert.False(PopupLayer.HasOpenedPopup());
		Assert.Null(Play.Screen<PurchaseLoadingGUI>());

		PlayerPrefs.SetInt("TUTORIAL_PLAYED", 1);
		Play.Do("tap btn_play", "tap btn_buy");
		Assert.False(PopupLayer.HasOpenedPopup());
		Assert.False(User.IsPremium());
		SelectMissionGUI select = Play.Screen<SelectMissionGUI>();
		Assert.True(select.btn_buy.gameObject.activeSelf);

		// The first paid answer hides the select screen's buy button. A second identical answer
		// after btn_ok shows no info popup.
		PluginManager.iap.TestPurchaseSucceeded(eIAP.RemoveAds);
		Assert.False(select.btn_buy.gameObject.activeSelf);
		Play.Do("tap btn_ok");
		PluginManager.iap.TestPurchaseSucceeded(eIAP.RemoveAds);
		Assert.Null(Play.Screen<InfoPopupGUI>());
	}

	// Job 5: Mission select
	[Fact]
	public void MissionSelect_ShowsGridMedalsAndSelectionAndStartsTheChosenMission()
	{
		Play.Launch();
		PlayerPrefs.SetInt("TUTORIAL_PLAYED", 1);
		// Level 5 is unlocked with times for missions 1 to 4. Their 60.9, 120.5, 150.9 and 196 s
		// are expected to give gold, silver, bronze and no medal.
		User.ActLevel = 5;
		User.MissionTimes[1] = 60.9f;
		User.MissionTimes[2] = 120.5f;
		User.MissionTimes[3] = 150.9f;
		User.MissionTimes[4] = 196f;
		Play.Do("tap btn_play");
		SelectMissionGUI select = Play.Screen<SelectMissionGUI>();
		// The grid has 16 items. Mission 5, the highest unlocked, starts selected; mission 6 is
		// locked and shows a weapon unlock.
		Assert.Equal(16, select.go_missions_parent.transform.childCount);
		Assert.Equal("gold", Medal(1));
		Assert.Equal("silver", Medal(2));
		Assert.Equal("bronze", Medal(3));
		Assert.Equal("none", Medal(4));
		Assert.True(Item(5).btn_bgr_selected.gameObject.activeSelf);
		Assert.False(Item(5).ps_lock.gameObject.activeSelf);
		Assert.True(Item(6).ps_lock.gameObject.activeSelf);
		Assert.True(Item(6).ps_unlock_weapon.gameObject.activeSelf);
		Assert.False(Item(4).ps_unlock_helicopter.gameObject.activeSelf);
		Assert.False(Item(2).ps_unlock_weapon.gameObject.activeSelf);
		Assert.Equal("CAVE ENTRANCE", select.lbl_selected_mission_name.Text);
		Assert.False(select.lbl_selected_mission_besttime.gameObject.activeSelf);
		Assert.True(select.ps_save_people.gameObject.activeSelf);

		Play.Do("tap btn_back");
		Assert.NotNull(Play.Screen<MainMenuGUI>());
		// Mission 6 is locked, so tapping it after 3 leaves mission 3 selected.
		Play.Do("tap btn_play", "tap btn_bgr 3", "tap btn_bgr 6");
		select = Play.Screen<SelectMissionGUI>();
		Assert.Equal("STOLEN CARGO", select.lbl_selected_mission_name.Text);
		// Mission 3's limits read 80, 120 and 150 s. Its best of 150.9 s shows as 2:30, so the
		// fraction is dropped, and Medal(3) above still gave bronze for it.
		Assert.Equal(new[] { "1:20", "2:00", "2:30" }, new[] { select.lbl_selected_mission_time_1.Text, select.lbl_selected_mission_time_2.Text, select.lbl_selected_mission_time_3.Text });
		Assert.Equal("BEST TIME: 2:30", select.lbl_selected_mission_besttime.Text);
		Assert.True(select.ps_save_box.gameObject.activeSelf);
		Assert.False(select.ps_save_people.gameObject.activeSelf);
		Assert.Equal("2", select.lbl_selected_mission_param.Text);
		Assert.Equal("mission_3_pic", select.ps_mission_pic.renderer.material.mainTexture.name);

		// Start shows the loading screen at once; the mission level and its start screen follow
		// within 2 s.
		Play.Do("tap btn_start");
		Assert.NotNull(Play.Screen<LoadingGUI>());
		Assert.Null(Play.Screen<SelectMissionGUI>());
		Play.Do("wait 2");
		Assert.Equal((int)CGame.eApplicationLevel.mission3, Application.loadedLevel);
		Assert.NotNull(Play.Screen<StartGameGUI>());
	}

	// Job 6: Start screen
	[Fact]
	public void StartScreen_ChoosesUnlockedHelicopterAndWeaponAndPlays()
	{
		Play.StartScreen(5);
		StartGameGUI start = Play.Screen<StartGameGUI>();
		Assert.Equal("5. CAVE ENTRANCE", start.lbl_mission_name.Text);
		Assert.Equal("CAYUSE", start.lbl_copter_name.Text);
		Assert.Equal("SELECT WEAPON!", start.lbl_weapon_name.Text);
		Assert.Equal(0.4f, start.pb_copter_slots.Value, 3);
		// At mission 5 the Huey is already open, so it shows no level label, while the second
		// weapon still shows MISSION 6.
		Assert.False(start.lbl_heli_2_level.gameObject.activeSelf);
		Assert.Equal("MISSION 6", start.lbl_weapon_2_level.Text);
		Assert.Equal("GET NOW!", start.lbl_heli_3_getnow.Text);

		Play.Do("tap btn_heli_2");
		Assert.Equal("HUEY", start.lbl_copter_name.Text);
		// The slots bar goes from 0.4 for the Cayuse to 0.6 for the Huey, and the choice is saved.
		Assert.Equal(0.6f, start.pb_copter_slots.Value, 3);
		Assert.True(start.btn_heli_2_equip.gameObject.activeSelf);
		Assert.False(start.btn_heli_2.gameObject.activeSelf);
		User.Load();
		Assert.Equal(HelicopterInfo.eType.Huey, User.ActHelicopterType);

		// After both taps, the saved weapon, and the one used in play, is the M60.
		Play.Do("tap btn_weapon_2", "tap btn_weapon_1");
		Assert.Equal("M2", start.lbl_weapon_name.Text);
		Assert.Equal(0.04f, start.pb_weapon_damage.Value, 3);
		User.Load();
		Assert.Equal(WeaponInfo.eType.M60, User.ActWeaponType);

		// Play closes the start screen, shows the HUD and starts the mission with the saved
		// choices.
		Play.Do("tap btn_play", "wait 0.1");
		Assert.Null(Play.Screen<StartGameGUI>());
		Assert.NotNull(Play.Screen<HUD>());
		Assert.Equal(GameManager.eState.inprogress, CGame.gameManager.State);
		Assert.Equal(HelicopterInfo.eType.Huey, CGame.gameManager.helicopter.Type);
		Assert.Equal(WeaponInfo.eType.M60, CGame.gameManager.weapon.Type);
	}

	/// <summary>
	/// Each row gives the level, whether the full version is bought, and whether the Huey, Chinook,
	/// M60 and rocket buttons are enabled. Huey is off at 4 and on at 16 (and at 5 above). M60 is
	/// on at 4 but off at 1. Chinook and rocket follow the full version alone.
	/// </summary>
	[Theory]
	[InlineData(4, false, false, false, true, false)]
	[InlineData(16, false, true, false, true, false)]
	[InlineData(1, true, false, true, false, true)]
	public void StartScreen_UnlocksAboveTheLevelAndGatesChinookAndRocketOnPremium(int level, bool fullVersion, bool huey, bool chinook, bool m60, bool rocket)
	{
		Play.Launch();
		PlayerPrefs.SetInt("TUTORIAL_PLAYED", 1);
		User.ActLevel = level;
		// The purchase answer opens an info popup, which btn_ok closes before the menus are used.
		if (fullVersion)
		{
			PluginManager.iap.TestPurchaseSucceeded(eIAP.FullVersion);
			Play.Do("tap btn_ok");
		}
		// The level is both the highest unlocked mission and the one tapped in the grid, so the
		// start screen is for that mission.
		Play.Do("tap btn_play", "tap btn_bgr " + level, "tap btn_start", "wait 2");
		StartGameGUI start = Play.Screen<StartGameGUI>();
		Assert.Equal(huey, start.btn_heli_2.controlState == UIButton.CONTROL_STATE.NORMAL);
		Assert.Equal(chinook, start.btn_heli_3.controlState == UIButton.CONTROL_STATE.NORMAL);
		Assert.Equal(m60, start.btn_weapon_1.controlState == UIButton.CONTROL_STATE.NORMAL);
		Assert.Equal(rocket, start.btn_weapon_3.controlState == UIButton.CONTROL_STATE.NORMAL);
		Assert.Equal(!fullVersion, start.btn_heli_3_get_now.gameObject.activeSelf);
		Play.Do("tap btn_heli_3");
		// Tapping a locked Chinook leaves the Scout in place.
		Assert.Equal(chinook ? HelicopterInfo.eType.Chinook : HelicopterInfo.eType.Scout, CGame.gameManager.helicopter.Type);
	}

	[Fact]
	public void BackKeyReachesOnlyTheTopmostOfStackedPopups()
	{
		Play.Launch();
		// With no reachability set, the buy attempt shows a connection message stacked above the
		// buy popup.
		Play.Do("tap btn_buy", "tap btn_buy_now");
		InfoPopupGUI info = Play.Screen<InfoPopupGUI>();
		Assert.Equal("PLEASE, CHECK YOUR INTERNET CONNECTION!", info.lbl_text.Text);
		Assert.Equal(-500f, Play.Screen<BuyFullVersionGUI>().transform.localPosition.z);
		Assert.Equal(-1000f, info.transform.localPosition.z);

		// Each back removes one layer, info then buy, and only back on the bare menu requests
		// quit.
		Play.Do("back");
		Assert.Null(Play.Screen<InfoPopupGUI>());
		Assert.NotNull(Play.Screen<BuyFullVersionGUI>());
		Play.Do("back");
		Assert.Null(Play.Screen<BuyFullVersionGUI>());
		Assert.False(PopupLayer.HasOpenedPopup());
		Assert.False(Host.QuitRequested);
		Play.Do("back");
		Assert.True(Host.QuitRequested);
	}

	static SelectMissionItemGUI Item(int level)
	{
		Transform grid = Play.Screen<SelectMissionGUI>().go_missions_parent.transform;
		// First throws when no item has this level, so a missing entry fails the test here.
		return Enumerable.Range(0, grid.childCount).Select(i => grid.GetChild(i).GetComponent<SelectMissionItemGUI>()).First(item => item._mission.Level == level);
	}

	static string Medal(int level)
	{
		SelectMissionItemGUI item = Item(level);
		PackedSprite[] medals = { item.ps_medal_gold, item.ps_medal_silver, item.ps_medal_bronze };
		string[] names = { "gold", "silver", "bronze" };
		// Every active medal is listed, so two shown at once would read, say, "gold silver" and
		// fail the check; with none active the result is "none".
		string shown = string.Join(" ", names.Where((n, i) => medals[i].gameObject.activeSelf));
		return shown.Length > 0 ? shown : "none";
	}
}
