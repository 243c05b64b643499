/*
 * Drives mission 1, the last mission, the pause screen and the tutorial through Play's text
 * commands, then checks what each screen shows and where it leads. Each test starts from a fresh
 * launch through Play. Play.StartScreen opens a mission's start screen. Play.Launch stops at the
 * menu, so the test sets User and PlayerPrefs itself. RescueSoldiers is the shared helper: it puts
 * soldiers into the helicopter's collector by name and holds the helicopter in the safe zone while
 * they are unloaded. Commands run in order and "wait" advances game time, so every assertion reads
 * the state after the waits before it.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MissionEndTests
{
	// Job 14: Mission completed
	[Theory]
	[InlineData("tap btn_next", CGame.eApplicationLevel.mission2)]
	[InlineData("tap btn_restart", CGame.eApplicationLevel.mission1)]
	[InlineData("tap btn_menu", CGame.eApplicationLevel.menu)]
	[InlineData("back", CGame.eApplicationLevel.mission1)]
	public void MissionCompleted_ShowsTimesAndMedalsAndLeadsOn(string command, CGame.eApplicationLevel next)
	{
		Play.StartScreen(1);
		Play.Do("tap btn_play");
		// For soldiers 1 to 4, RescueSoldiers stays in the safe zone for 4 - 1 + 2 = 5 s: one
		// second per soldier plus one more.
		RescueSoldiers(1, 4);
		// The extra second passes before the completed screen is read.
		Play.Do("wait 1");
		MissionCompletedGUI completed = Play.Screen<MissionCompletedGUI>();
		Assert.Equal("MISSION\nCOMPLETED!", completed.lbl_title.Text);
		Assert.Equal("1. RICEFIELD RESCUE", completed.lbl_mission_name.Text);
		// On a first completion the best time is the stored time itself, formatted by
		// Util.TimeToStr, with the "BEST TIME: " prefix.
		Assert.Equal(Util.TimeToStr(User.GetMissionTime(1)), completed.lbl_time.Text);
		Assert.Equal("BEST TIME: " + completed.lbl_time.Text, completed.lbl_besttime.Text);
		// The three medal thresholds are shown in order: 1:00, 1:30 and 2:30.
		Assert.Equal("1:00 1:30 2:30", completed.lbl_mission_time_1.Text + " " + completed.lbl_mission_time_2.Text + " " + completed.lbl_mission_time_3.Text);
		Assert.Null(completed.ps_medal_gold.animation.lastPlayed);
		Assert.Equal("medal_fall", completed.ps_medal_silver.animation.lastPlayed);
		Assert.Equal("medal_fall", completed.ps_medal_bronze.animation.lastPlayed);
		// The failed-mission test expects 9 for this same parameter of the last GUI sound, where
		// this test expects 7.
		Assert.Equal(7f, Play.Sounds("GUI").Last().GetParameterValue("GUI_Event"));
		// No RemoveAds purchase was made here, so one fullscreen ad is shown. The last-mission
		// test buys RemoveAds and expects none.
		Assert.Equal(1, PluginManager.ads.FullscreenAdsShown);
		Assert.Equal(1, PluginManager.Instance.RateAsked);

		// Each command is followed by a 0.1 s wait before loadedLevel is read. Back from this
		// screen gives mission1, the same as restart.
		Play.Do(command, "wait 0.1");
		Assert.Equal((int)next, Application.loadedLevel);
		Assert.Null(Play.Screen<MissionCompletedGUI>());
	}

	[Fact]
	public void LastMission_ShowsCongratulationsOnceWithEndMusicAndNoAdForPremium()
	{
		Play.Launch();
		// Setting TUTORIAL_PLAYED sends btn_play to the missions rather than the tutorial. The
		// tutorial test shows that without it, btn_play opens the tutorial.
		PlayerPrefs.SetInt("TUTORIAL_PLAYED", 1);
		User.ActLevel = 16;
		PluginManager.iap.TestPurchaseSucceeded(eIAP.RemoveAds);
		Play.Do("tap btn_ok", "tap btn_play", "tap btn_start", "wait 2", "tap btn_heli_3", "tap btn_weapon_1", "tap btn_play");
		// first takes the values 1, 9, 17 and 25, so the batches are soldiers 1–8, 9–16, 17–24 and
		// 25–30, with Min capping the last batch at 30. Exiting the safe zone after each batch
		// lets the next stay start unloading again.
		for (int first = 1; first <= 30; first += 8)
		{
			RescueSoldiers(first, System.Math.Min(first + 7, 30));
			Play.Do("exit SafeZone Helicopter");
		}
		MissionCompletedGUI completed = Play.Screen<MissionCompletedGUI>();
		// After the last mission there is no next button.
		Assert.False(completed.btn_next.gameObject.activeSelf);
		Assert.Equal(0, PluginManager.ads.FullscreenAdsShown);
		Assert.Equal(100f, PluginManager.social.Achievements[eAchievement.tough_pilot]);
		Assert.Equal(100f, PluginManager.social.Achievements[eAchievement.dustoff_survivor]);

		// Going to the menu closes the completed screen, opens the congratulation popup, starts
		// the end music exactly once and sets User.GetCongratPopup.
		Play.Do("tap btn_menu");
		Assert.Null(Play.Screen<MissionCompletedGUI>());
		Assert.Equal("ALL MISSIONS COMPLETED!!", Play.Screen<CongratPopupGUI>().lbl_text.Text);
		FMOD.Studio.EventInstance music = Assert.Single(Play.Sounds("Music_End"));
		Assert.True(music.isPlaying);
		Assert.True(User.GetCongratPopup);

		// Confirming the popup stops the end music and leaves scene 0 loaded.
		Play.Do("tap btn_ok", "wait 0.1");
		Assert.False(music.isPlaying);
		Assert.Equal(0, Application.loadedLevel);
	}

	// Job 15: Mission failed
	[Theory]
	[InlineData("tap btn_restart", CGame.eApplicationLevel.mission1)]
	[InlineData("tap btn_menu", CGame.eApplicationLevel.menu)]
	public void MissionFailed_ShowsCauseHintAndTimesAndLeadsOn(string command, CGame.eApplicationLevel next)
	{
		Play.StartScreen(1);
		// Hitting the tank sets the death type that the failed screen names. Two seconds pass
		// before the screen is read.
		Play.Do("tap btn_play", "hit Helicopter Tank", "wait 2");
		MissionFailedGUI failed = Play.Screen<MissionFailedGUI>();
		Assert.Equal("MISSION\nFAILED!", failed.lbl_title.Text);
		Assert.Equal("Rammed by\nenemy tank!", failed.lbl_deathType.Text);
		// The hint text is not fixed; it only has to be non-empty.
		Assert.NotEmpty(failed.lbl_hint.Text);
		Assert.Equal("1. RICEFIELD RESCUE", failed.lbl_mission_name.Text);
		Assert.Equal("2:30", failed.lbl_mission_time_3.Text);
		Assert.Equal(9f, Play.Sounds("GUI").Last().GetParameterValue("GUI_Event"));
		Assert.Equal(1, PluginManager.ads.FullscreenAdsShown);
		// The failed screen also plays the bronze medal's fall animation.
		Assert.Equal("medal_fall", failed.ps_medal_bronze.animation.lastPlayed);

		Play.Do(command, "wait 0.1");
		Assert.Equal((int)next, Application.loadedLevel);
		// Both commands leave no popup open.
		Assert.False(PopupLayer.HasOpenedPopup());
	}

	// Job 16: Pause
	[Fact]
	public void Pause_StopsTimeTogglesSoundAndResumes()
	{
		Play.StartScreen(1);
		// "back" during play opens the pause screen and sets the time scale to 0. A second "back"
		// closes it and sets the time scale to 1.
		Play.Do("tap btn_play", "wait 1", "back");
		Assert.Equal("1. RICEFIELD RESCUE", Play.Screen<PauseGUI>().lbl_mission_name.Text);
		Assert.Equal(0f, Time.timeScale);
		Play.Do("back");
		Assert.Null(Play.Screen<PauseGUI>());
		Assert.Equal(1f, Time.timeScale);

		// The pause command opens the same screen. Tapping btn_sounds_on turns sound off and stops
		// the in-game music, and btn_sounds_off starts it again.
		Play.Do("pause", "tap btn_sounds_on");
		Assert.NotNull(Play.Screen<PauseGUI>());
		Assert.False(User.IsSoundEnabled);
		Assert.False(Play.Sounds("Music_Ingame").Last().isPlaying);
		Play.Do("tap btn_sounds_off");
		Assert.True(Play.Sounds("Music_Ingame").Last().isPlaying);
		Play.Do("tap btn_resume", "wait 0.5", "tap btn_pause");
		Assert.NotNull(Play.Screen<PauseGUI>());

		Play.Do("tap btn_menu", "wait 0.1");
		Assert.Equal(0, Application.loadedLevel);
		// Leaving for the menu from pause leaves the time scale at 0.1, not 1.
		Assert.Equal(0.1f, Time.timeScale);
	}

	// Job 17: Tutorial
	[Theory]
	[InlineData("btn_play", CGame.eApplicationLevel.mission1)]
	[InlineData("btn_tutorial", CGame.eApplicationLevel.menu)]
	public void Tutorial_StepsThroughToTrainingOverAndLeadsOn(string button, CGame.eApplicationLevel next)
	{
		Play.Launch();
		// With TUTORIAL_PLAYED unset, both buttons load the tutorial scene. The InlineData level
		// is where btn_next leads at the end: mission1 from play, the menu from the tutorial
		// button.
		Play.Do("tap " + button, "wait 1");
		Assert.Equal((int)CGame.eApplicationLevel.tutorial, Application.loadedLevel);
		Assert.Equal("TAKE OFF", Play.Screen<TutorialGUI>().lbl_title.Text);
		Assert.True(Time.timeScale < 0.6f);
		// The pause command opens no pause screen during the tutorial.
		Play.Do("pause");
		Assert.Null(Play.Screen<PauseGUI>());

		Play.Do("hold both", "wait 0.5");
		// Holding both sides raises the slowed time scale into the range 0.5 to 0.9.
		Assert.InRange(Time.timeScale, 0.5f, 0.9f);
		Play.Do("wait 4.5");
		Assert.Equal("LANDING", Play.Screen<TutorialGUI>().lbl_title.Text);
		Play.Do("hold none", "wait 7", "hold both", "wait 0.3", "hold none", "wait 2.7");
		// Play.Touchdown expects the helicopter to be sinking below y = 2. The health check after
		// it shows the landing did no harm.
		Play.Do(Play.Touchdown);
		Assert.Equal("TAKE OFF AGAIN", Play.Screen<TutorialGUI>().lbl_title.Text);
		Assert.Equal(100f, CGame.gameManager.health);
		Play.Do("hold both", "wait 1", "hold left", "wait 20");
		Assert.Equal("BALANCE", Play.Screen<TutorialGUI>().lbl_title.Text);
		// After 20 s of holding left, the helicopter is tilted 60 to 90 degrees from level,
		// measured with Util.AngleDiffFromZero.
		Assert.InRange(Util.AngleDiffFromZero(CGame.gameManager.helicopter.transform.eulerAngles.z), 60f, 90f);
		Play.Do("hold right", "wait 2", "hold none", "wait 0.5", "wait 7.1");
		Play.Do(Play.Touchdown);
		Assert.Equal("PICKUP", Play.Screen<TutorialGUI>().lbl_title.Text);
		for (int i = 1; i <= 4; i++)
			Play.Do("enter Helicopter/awakeSoldiers Soldier" + i);
		Play.Do("wait 1");
		for (int i = 1; i <= 4; i++)
			Play.Do("enter Helicopter/soldierCollector Soldier" + i);
		Play.Do("wait 0.5");
		Assert.Equal("RESCUE", Play.Screen<TutorialGUI>().lbl_title.Text);
		Play.Do("hold both", "wait 1", "hold right", "wait 5", "hold none", "wait 1", "hold right", "wait 5", "hold none", "wait 4.65");
		Play.Do(Play.Touchdown);
		Assert.Equal(100f, CGame.gameManager.health);
		// Six seconds in the safe zone end the tutorial and store TUTORIAL_PLAYED as 1.
		Play.Do("stay SafeZone Helicopter", "wait 6");
		Assert.Equal("TRAINING OVER", Play.Screen<TutorialSuccessGUI>().lbl_title.Text);
		Assert.Equal(1, PlayerPrefs.GetInt("TUTORIAL_PLAYED"));

		Play.Do("tap btn_next", "wait 0.1");
		Assert.Equal((int)next, Application.loadedLevel);
		Assert.False(Tutorial.goBackToMenu);
	}

	// Job 19: Achievements and analytics
	[Fact]
	public void AchievementsAndAnalytics_ReportedOnRescueSuccessAndEarlyFailure()
	{
		Play.StartScreen(1);
		Play.Do("tap btn_play");
		RescueSoldiers(1, 4);
		// The three dustoff levels report 8, 4 and 2 for the same four soldiers. hurry_guys is set
		// and die_4sec is not yet.
		Assert.Equal(8f, PluginManager.social.Achievements[eAchievement.dustoff_lvl_1]);
		Assert.Equal(4f, PluginManager.social.Achievements[eAchievement.dustoff_lvl_2]);
		Assert.Equal(2f, PluginManager.social.Achievements[eAchievement.dustoff_lvl_3]);
		Assert.True(PluginManager.social.Achievements.ContainsKey(eAchievement.hurry_guys));
		Assert.False(PluginManager.social.Achievements.ContainsKey(eAchievement.die_4sec));

		// Restarting and hitting the tank within 1.5 s sets die_4sec to 100. Analytics then holds
		// exactly two events, success and then failed, both for level "1".
		Play.Do("tap btn_restart", "wait 0.1", "tap btn_play", "hit Helicopter Tank", "wait 1.5");
		Assert.Equal(100f, PluginManager.social.Achievements[eAchievement.die_4sec]);
		Assert.Equal(new[] { eEvent.success, eEvent.failed }, PluginManager.analytics.Events.Select(e => e.Item1));
		Assert.All(PluginManager.analytics.Events, e => Assert.Equal("1", e.Item2["level"]));
	}

	/// <summary>
	/// Soldiers first..last board the helicopter and are unloaded in the safe zone, one a second.
	/// </summary>
	static void RescueSoldiers(int first, int last)
	{
		for (int i = first; i <= last; i++)
			Play.Do("enter Helicopter/soldierCollector Soldier" + i);
		// The wait is last - first + 2 seconds: 5 s for soldiers 1 to 4, and 8 s for soldiers 25
		// to 30.
		Play.Do("stay SafeZone Helicopter", "wait " + (last - first + 2));
	}
}
