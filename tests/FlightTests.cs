using UnityEngine;
using Xunit;

public class FlightTests
{
	// Job 7: Flying: touch controls, lift falling off with height, self-righting, HUD life and time, control hints hidden after 5 s.
	[Fact]
	public void Job7_Flying()
	{
		Play.StartScreen(1);
		Play.Do("tap btn_play", "hold both", "wait 3");
		GameManager gm = CGame.gameManager;
		Transform heli = gm.helicopter.transform;
		Assert.True(heli.position.y > 10f);
		Assert.True(gm.hud.btn_tap_left.gameObject.activeSelf);

		Play.Do("wait 7");
		Assert.InRange(heli.position.y, 28f, 33f);
		Assert.True(gm.yForce < 0.3f);
		Assert.Equal(0f, heli.position.x);

		Play.Do("hold left", "wait 5.5");
		Assert.True(heli.position.x < -5f);
		Assert.InRange(Util.AngleDiffFromZero(heli.eulerAngles.z), 50f, 70f);
		Assert.False(gm.hud.btn_tap_left.gameObject.activeSelf);
		Assert.False(gm.hud.btn_tap_right.gameObject.activeSelf);
		Assert.Equal("0:15", gm.hud.lbl_time.Text);

		Play.Do("hold right", "wait 3");
		Assert.True(gm.helicopter.rigidbody.velocity.x > 0f);
		Assert.True(Util.AngleDiffFromZero(heli.eulerAngles.z) < 0f);

		// Let go high up: it rights itself and lands hard, at over 3 a second.
		Play.Do("hold none", "wait 12");
		Assert.InRange(Util.AngleDiffFromZero(heli.eulerAngles.z), -2f, 2f);
		Assert.Equal(0f, heli.position.y);
		Assert.True(gm.helicopter.isLanded);
		Assert.InRange(gm.hud.pb_life.Value, 0.7f, 0.8f);
		Assert.Equal(GameManager.eState.inprogress, gm.State);

		// The Cayuse rolls over on a long hold, and back past level on the other side: the second
		// such roll reports scout_spinning.
		Play.Do("hold both", "wait 10", "hold left", "wait 12");
		Assert.True(Util.AngleDiffFromZero(heli.eulerAngles.z) > 90f);
		Play.Do("hold right", "wait 14.5", "hold left", "wait 2.5", "hold both", "wait 3");
		Assert.Equal(100f, PluginManager.social.Achievements[eAchievement.scout_spinning]);
		Assert.Equal(GameManager.eState.inprogress, gm.State);
	}

	[Fact]
	public void WindPushesTheHelicopterOnlyInRainMissions()
	{
		Play.StartScreen(8);
		Play.Do("tap btn_play", "hold both", "wait 6");
		GameManager gm = CGame.gameManager;
		Assert.True(Mathf.Abs(gm.helicopter.transform.position.x) > 1f);
		Assert.True(gm.flag[0].animation["wave"].speed > 1f);
	}

	// Job 21: Cameras: both follow cameras track the helicopter and take the target that a trigger hands them.
	[Theory]
	[InlineData(GameManager.eCamMode.cam1, false)]
	[InlineData(GameManager.eCamMode.cam2, true)]
	public void Job21_CamerasFollowHelicopterAndTriggerTarget(GameManager.eCamMode mode, bool pullsBack)
	{
		Play.StartScreen(1);
		GameManager gm = CGame.gameManager;
		gm.camMode = mode;
		Play.Do("tap btn_play", "hold both", "wait 0.5");
		gm.helicopter.transform.position = new Vector3(60f, 8f, 0f);
		Play.Do("wait 3");
		Transform cam = Camera.main.transform;
		Assert.InRange(cam.position.x, 54f, 66f);
		Vector3 before = cam.position;

		Play.Do("stay Helicopter/cameraTarget Tank", "wait 3");
		Assert.Equal(GameObject.Find("Tank").transform, CGame.cameraManager.target);
		float pulled = Pull(cam.position, before, pullsBack);
		Assert.True(pulled > 5f);

		Play.Do("exit Helicopter/cameraTarget Tank", "wait 3");
		Assert.Null(CGame.cameraManager.target);
		Assert.True(Pull(cam.position, before, pullsBack) < pulled);
	}

	private static float Pull(Vector3 a, Vector3 b, bool back)
	{
		return Mathf.Abs(back ? a.z - b.z : a.x - b.x);
	}
}
