/*
 * Checks what User keeps across launches and replays. The first test points PlayerPrefs at a
 * temporary JSON file and changes options, buys RemoveAds, and picks a helicopter and weapon. It
 * then finishes mission 1 and launches again from the same file to read everything back. The
 * level-up test follows a completed mission into the next start screen's unlock popup.
 * FinishMission1 is the shared helper; its delay sets how long a run takes before the soldiers
 * board.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class ProgressTests
{
	// Job 18: Progress
	[Fact]
	public void Progress_SavedInPlayerPrefsIsLoadedAtTheNextLaunch()
	{
		// A GUID keeps the file name unique for each run.
		string file = Path.Combine(Path.GetTempPath(), "progress-" + Guid.NewGuid() + ".json");
		try
		{
			Play.Launch(file);
			PlayerPrefs.SetInt("TUTORIAL_PLAYED", 1);
			// Tapping btn_voice_on turns voice off and leaves sound on, as read back after the
			// relaunch.
			Play.Do("tap btn_options", "tap btn_voice_on", "tap btn_close");
			PluginManager.iap.TestPurchaseSucceeded(eIAP.RemoveAds);
			// Helicopter 3 and weapon 3 are read back as Chinook and Rocket.
			Play.Do("tap btn_ok", "tap btn_play", "tap btn_start", "wait 2", "tap btn_heli_3", "tap btn_weapon_3");
			FinishMission1(0f);
			float time = User.GetMissionTime(1);
			Assert.True(time > 0f);

			// After relaunching from the same file, finishing mission 1 has raised the level to 2,
			// and the mission select shows RIVERSIDE.
			Play.Launch(file);
			Assert.Equal(2, User.ActLevel);
			Assert.Equal(time, User.GetMissionTime(1));
			Assert.True(User.HasIAP_RemoveAds);
			Assert.Equal(HelicopterInfo.eType.Chinook, User.ActHelicopterType);
			Assert.Equal(WeaponInfo.eType.Rocket, User.ActWeaponType);
			Assert.True(User.IsSoundEnabled);
			Assert.False(User.IsVoiceEnabled);
			Assert.False(Play.Screen<MainMenuGUI>().btn_buy.gameObject.activeSelf);

			Play.Do("tap btn_play");
			SelectMissionGUI select = Play.Screen<SelectMissionGUI>();
			Assert.NotNull(select);
			Assert.Equal("RIVERSIDE", select.lbl_selected_mission_name.Text);
		}
		finally
		{
			// Returning PlayerPrefs to memory before deleting the file keeps later launches off
			// it.
			PlayerPrefs.UseFile(null);
			File.Delete(file);
		}
	}

	[Fact]
	public void LevelUp_UnlocksTheWeaponWithAPopupOnTheNextStartScreen()
	{
		Play.StartScreen(2);
		Play.Do("tap btn_play", "wait 1");
		// The first trip takes soldiers 1 to 4 and the second takes 5 to 8. Exiting between trips
		// lets the second stay unload again.
		for (int trip = 0; trip < 2; trip++)
		{
			for (int i = trip * 4 + 1; i <= trip * 4 + 4; i++)
				Play.Do("enter Helicopter/soldierCollector Soldier" + i);
			Play.Do("stay SafeZone Helicopter", "wait 6", "exit SafeZone Helicopter");
		}
		Assert.Equal(3, User.ActLevel);
		Assert.True(User.IsJustLevelUp);

		Play.Do("tap btn_next", "wait 1");
		UnlockPopupGUI popup = Play.Screen<UnlockPopupGUI>();
		Assert.Equal("NEW WEAPON\nUNLOCKED!", popup.lbl_title.Text);
		Assert.Equal("M2", popup.lbl_name.Text);
		Assert.Equal(WeaponInfo.eType.M60, CGame.gameManager.weapon.Type);
		// Reloading User shows the just-level-up flag already stored as cleared once the popup is
		// up. The weapon read back is M60.
		User.Load();
		Assert.False(User.IsJustLevelUp);
		Assert.Equal(WeaponInfo.eType.M60, User.ActWeaponType);

		// Each "back" closes one layer: first the popup, then the start screen, which returns to
		// the menu scene.
		Play.Do("back");
		Assert.Null(Play.Screen<UnlockPopupGUI>());
		Assert.NotNull(Play.Screen<StartGameGUI>());
		Play.Do("back", "wait 0.1");
		Assert.Equal(0, Application.loadedLevel);
		Assert.NotNull(Play.Screen<MainMenuGUI>());
	}

	[Fact]
	public void CompleteMission_KeepsOnlyAFasterTimeAndReplaysDoNotLevelUp()
	{
		Play.StartScreen(1);
		// Runs with delays of 10, 0 and 20 s. The 0 s run must beat the first by more than 5 s,
		// and the slower 20 s run keeps the best time. Replays leave the level at 2.
		FinishMission1(10f);
		float first = User.GetMissionTime(1);
		Assert.Equal("BEST TIME: " + Util.TimeToStr(first), Play.Screen<MissionCompletedGUI>().lbl_besttime.Text);

		Play.Do("tap btn_restart", "wait 0.1");
		FinishMission1(0f);
		float faster = User.GetMissionTime(1);
		Assert.True(faster < first - 5f);
		Assert.Equal("BEST TIME: " + Util.TimeToStr(faster), Play.Screen<MissionCompletedGUI>().lbl_besttime.Text);

		Play.Do("tap btn_restart", "wait 0.1");
		FinishMission1(20f);
		MissionCompletedGUI completed = Play.Screen<MissionCompletedGUI>();
		Assert.NotEqual(completed.lbl_time.Text, Util.TimeToStr(faster));
		Assert.Equal("BEST TIME: " + Util.TimeToStr(faster), completed.lbl_besttime.Text);
		Assert.Equal(faster, User.GetMissionTime(1));
		Assert.Equal(2, User.ActLevel);
	}

	/// <summary>
	/// From mission 1's start screen: play, wait, take the four soldiers aboard and unload them in
	/// the safe zone; the completed popup is open at the end.
	/// </summary>
	static void FinishMission1(float delay)
	{
		// The invariant culture writes the delay with a dot, as the "wait" command is given
		// elsewhere.
		Play.Do("tap btn_play", "wait " + delay.ToString(System.Globalization.CultureInfo.InvariantCulture));
		for (int i = 1; i <= 4; i++)
			Play.Do("enter Helicopter/soldierCollector Soldier" + i);
		Play.Do("stay SafeZone Helicopter", "wait 6");
	}
}
