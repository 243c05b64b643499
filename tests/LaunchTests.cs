/*
 * Launches as a fast device and checks the start state: quality, time scale 0.1, both GUI layers,
 * the main menu with no popup, and playing menu music.
 */
using UnityEngine;
using Xunit;

public class LaunchTests
{
	// Job 1: Launch
	[Fact]
	public void Launch_SetsQualityShowsMainMenuStartsMusicAndJoinsStore()
	{
		Play.Launch(null, fastDevice: true);

		Assert.Equal(1, QualitySettings.GetQualityLevel());
		Assert.Equal(int.MaxValue, Shader.globalMaximumLOD);
		Assert.Equal(0.1f, Time.timeScale);
		Assert.True(CGame.menuLayer != null && CGame.popupLayer != null);
		Assert.False(PopupLayer.HasOpenedPopup());
		Assert.NotNull(Play.Screen<MainMenuGUI>());
		FMOD.Studio.EventInstance music = Assert.Single(Play.Sounds("Music_Menu"));
		Assert.Equal("event:/MidPerformance/Music_Menu", music.path);
		Assert.True(music.isPlaying);

		// A full-version purchase answer shows the success popup at once and hides the buy button
		// within 0.1 s.
		PluginManager.iap.TestPurchaseSucceeded(eIAP.FullVersion);
		Assert.True(User.HasIAP_FullVersion);
		Assert.Equal("PURCHASE SUCCESS!", Play.Screen<InfoPopupGUI>().lbl_text.Text);
		Play.Do("wait 0.1");
		Assert.False(Play.Screen<MainMenuGUI>().btn_buy.gameObject.activeSelf);
	}
}
