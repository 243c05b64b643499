/*
 * Checks how the game adapts to device speed and mission conditions. It covers sound event paths
 * per tier, rain and thunder, music intensity, quality settings and removed decoration. It also
 * covers the back key over stacked popups, pausing of unseen characters, and cave fog and reverb.
 * Each test starts through Play, drives it with command strings, then reads engine settings, GUI
 * screens and FMOD event parameters. Seen calls the engine's visibility handlers on a behaviour by
 * reflection.
 */
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class DeviceTests
{
	// Job 20: Sound: events named by device tier, rain ambience with thunder, rotor parameters.
	[Fact]
	public void Job20_SoundFollowsTierRainAndRotor()
	{
		Play.StartScreen(8, fastDevice: true);
		// A fast device takes its events from the MidPerformance folder; Job22 shows the
		// LowPerformance folder on slow ones.
		Assert.Equal("event:/MidPerformance/Chopper_01", Play.Sounds("Chopper_01").Last().path);
		FMOD.Studio.EventInstance rain = Play.Sounds("AMB_Jungle_Rain").Single();
		Assert.True(rain.isPlaying);
		Assert.Equal(0f, rain.GetParameterValue("Thunder"));

		Play.Do("tap btn_play", "hold both", "wait 1");
		FMOD.Studio.EventInstance rotor = Play.Sounds("Chopper_01").Last(e => e.isPlaying);
		Assert.True(rotor.GetParameterValue("speed") > 0.3f);
		Assert.InRange(rotor.GetParameterValue("Distance"), 1f, 20f);

		int waited = 0;
		// Thunder comes at no fixed time, so the loop polls in 0.02 s steps, at most 1200 of them
		// (24 s), before the assert.
		while (rain.GetParameterValue("Thunder") == 0f && waited++ < 1200)
			Play.Do("wait 0.02");
		// A strike sets Thunder to 6, and it returns to 0 within 2.1 s.
		Assert.Equal(6f, rain.GetParameterValue("Thunder"));
		Play.Do("wait 2.1");
		Assert.Equal(0f, rain.GetParameterValue("Thunder"));
	}

	[Fact]
	public void MusicSwitchesToAttackWhileRoundsFlyAndBackAfterFifteenSeconds()
	{
		Play.StartScreen(1);
		Play.Do("tap btn_play", "stay Helicopter/awakeEnemies Jeep", "wait 0.8");
		FMOD.Studio.EventInstance music = Play.Sounds("Music_Ingame").Single();
		Assert.NotEmpty(CGame.gameManager.ammos);
		// 0.8 s into the jeep attack, rounds are out but Attack is still 1; 0.4 s later it has
		// risen to 6.
		Assert.Equal(1f, music.GetParameterValue("Attack"));
		Play.Do("wait 0.4");
		Assert.Equal(6f, music.GetParameterValue("Attack"));

		// The raised value is held after the rounds are gone: still 6 after 14 s, back to 1 by
		// 15.5 s.
		Play.Do("exit Helicopter/awakeEnemies Jeep", "wait 14");
		Assert.Empty(CGame.gameManager.ammos);
		Assert.Equal(6f, music.GetParameterValue("Attack"));
		Play.Do("wait 1.5");
		Assert.Equal(1f, music.GetParameterValue("Attack"));
	}

	// Job 22: Slow devices: lower quality, lighter sound set, objects removed by DestroyOnSlowDevice.
	[Theory]
	[InlineData(false, "event:/LowPerformance/Music_Ingame_low")]
	[InlineData(true, "event:/MidPerformance/Music_Ingame")]
	public void Job22_DeviceTier(bool fast, string music)
	{
		Play.StartScreen(1, fast);
		// Slow devices get quality level 0 and shader LOD 200; fast ones get level 1 and no LOD
		// cap.
		Assert.Equal(fast ? 1 : 0, QualitySettings.GetQualityLevel());
		Assert.Equal(fast ? int.MaxValue : 200, Shader.globalMaximumLOD);
		Assert.Equal(music, Play.Sounds("Music_Ingame").Single().path);
		// The day ambience, Decoration and the helicopter glass exist only on fast devices, and
		// LowDecoration only on slow ones.
		Assert.Equal(fast, Play.Sounds("AMB_Jungle_Day").Any());
		Assert.Equal(fast, GameObject.Find("Decoration") != null);
		Assert.Equal(!fast, GameObject.Find("LowDecoration") != null);
		Assert.Equal(fast, CGame.gameManager.helicopter.glass != null);
	}

	// Job 23: Helpers: the back key goes to the topmost of the stacked popups, then the menu; the FPS counter shows.
	[Fact]
	public void Job23_BackKeyGoesToTopmostStackedPopup()
	{
		Play.Launch();
		Play.Do("wait 2.5");
		// After 2.5 s exactly one GUI label exists. Substring(5) skips its five-character FPS
		// prefix, and the invariant culture parses the decimal point.
		string fps = Host.GuiLabels.Single();
		Assert.StartsWith("FPS: ", fps);
		Assert.True(float.Parse(fps.Substring(5), CultureInfo.InvariantCulture) >= 1f);
		// The buy attempt stacks an info popup on the buy popup, and the popup opened later gets
		// the lower z: -1000 against -500.
		Play.Do("tap btn_buy", "tap btn_buy_now", "wait 0.1");
		Assert.Equal(-500f, Play.Screen<BuyFullVersionGUI>().transform.localPosition.z);
		Assert.Equal(-1000f, Play.Screen<InfoPopupGUI>().transform.localPosition.z);

		// Each back closes only the topmost popup; with none open, back on the main menu requests
		// quit.
		Play.Do("back", "wait 0.1");
		Assert.Null(Play.Screen<InfoPopupGUI>());
		Assert.NotNull(Play.Screen<BuyFullVersionGUI>());
		Play.Do("back", "wait 0.1");
		Assert.Null(Play.Screen<BuyFullVersionGUI>());
		Assert.NotNull(Play.Screen<MainMenuGUI>());
		Assert.False(Host.QuitRequested);
		Play.Do("back");
		Assert.True(Host.QuitRequested);
	}

	[Fact]
	public void UnseenSoldierAndVietcongPause()
	{
		Play.StartScreen(1);
		Play.Do("tap btn_play", "wait 0.5");
		GameObject soldier = GameObject.Find("Soldier1");
		Assert.True(soldier.GetComponent<Soldier>().enabled);
		// Out of view, the soldier's behaviour is disabled, its body made kinematic and every
		// animation frozen at speed 0. Coming back into view restores all three.
		Seen(soldier.GetComponent<DisableIfNotVisible>(), false);
		Assert.False(soldier.GetComponent<Soldier>().enabled);
		Assert.True(soldier.rigidbody.isKinematic);
		Assert.All(soldier.animation.Cast<AnimationState>(), s => Assert.Equal(0f, s.speed));
		Seen(soldier.GetComponent<DisableIfNotVisible>(), true);
		Assert.True(soldier.GetComponent<Soldier>().enabled);
		Assert.False(soldier.rigidbody.isKinematic);
		Assert.All(soldier.animation.Cast<AnimationState>(), s => Assert.Equal(1f, s.speed));

		GameObject vc = GameObject.Find("Vietcong");
		float x = vc.transform.position.x;
		// Unseen for 1 s, the Vietcong still moves left. It stays active after 3 s in view, and is
		// deactivated after 3.1 s out of view.
		Seen(vc.GetComponent<Vietcong>(), false);
		Play.Do("wait 1");
		Assert.True(vc.transform.position.x < x);
		Seen(vc.GetComponent<Vietcong>(), true);
		Play.Do("wait 3");
		Assert.True(vc.activeSelf);
		Seen(vc.GetComponent<Vietcong>(), false);
		Play.Do("wait 3.1");
		Assert.False(vc.activeSelf);
	}

	// Jobs 20 and 23: caves fade the fog in and give the rotor its reverb, for the helicopter only.
	[Fact]
	public void CaveFadesFogAndGivesRotorReverb()
	{
		Play.StartScreen(5);
		// A soldier entering the cave leaves the fog at 300; only the helicopter's entry fades it.
		Play.Do("tap btn_play", "wait 0.1", "enter Cave Soldier1", "wait 1.2");
		Assert.Equal(300f, RenderSettings.fogEndDistance);
		FMOD.Studio.EventInstance rotor = Play.Sounds("Chopper_01").Last(e => e.isPlaying);

		Play.Do("enter Cave Helicopter", "wait 1.2");
		// Within 1.2 s the fog end drops to 30-40 and rotor reverb goes to 1. Leaving brings them
		// back to 290-300 and 0.
		Assert.InRange(RenderSettings.fogEndDistance, 30f, 40f);
		Assert.Equal(1f, rotor.GetParameterValue("Reverb"));

		Play.Do("exit Cave Helicopter", "wait 1.2");
		Assert.InRange(RenderSettings.fogEndDistance, 290f, 300f);
		Assert.Equal(0f, rotor.GetParameterValue("Reverb"));
	}

	/// <summary>
	/// What the engine sends when a renderer comes into or goes out of the camera's view.
	/// </summary>
	private static void Seen(MonoBehaviour b, bool seen)
	{
		// NonPublic is included so private handlers are found. If the type has no such method,
		// GetMethod returns null and Invoke throws.
		b.GetType().GetMethod(seen ? "OnBecameVisible" : "OnBecameInvisible", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(b, null);
	}
}
