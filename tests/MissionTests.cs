/*
 * Checks the soldier, cargo and convoy missions. Each test places the helicopter through its
 * transform and fires "enter", "stay" and "exit" triggers by object name. It then reads the HUD
 * labels, the tags, and GameManager's counts and state. lbl_heli shows aboard over capacity and
 * lbl_saved shows delivered over total. The safe-zone test shows that unloading needs the
 * helicopter near the ground and stops on exit. Each test begins at Play.StartScreen for its
 * mission's level.
 */
using UnityEngine;
using Xunit;

public class MissionTests
{
	// Job 8: Soldier missions: soldiers wake and run to the landed helicopter, board its seats, leave one a second in the safe zone near the ground; all saved is success.
	[Fact]
	public void Job8_SoldierMission()
	{
		Play.StartScreen(1);
		Play.Do("tap btn_play", "wait 0.5");
		GameManager gm = CGame.gameManager;
		Assert.Equal("0/4", gm.hud.lbl_saved.Text);
		Assert.Equal("0/4", gm.hud.lbl_heli.Text);

		// The helicopter is placed at x = 27 before the awake triggers fire, and Soldier1 is read
		// after half a second of running.
		gm.helicopter.transform.position = new Vector3(27f, 0f, 0f);
		for (int i = 1; i <= 4; i++)
			Play.Do("enter Helicopter/awakeSoldiers Soldier" + i);
		Play.Do("wait 0.5");
		Assert.True(GameObject.Find("Soldier1").transform.position.x < 29.5f);
		for (int i = 1; i <= 4; i++)
			Play.Do("enter Helicopter/soldierCollector Soldier" + i);
		Play.Do("wait 0.5");
		Assert.Equal("4/4", gm.hud.lbl_heli.Text);
		// Soldiers are tagged "Saved" as they board, before they are delivered.
		Assert.Equal("Saved", GameObject.Find("Soldier4").tag);

		gm.helicopter.transform.position = Vector3.zero;
		// The 0.1 s wait comes between moving the helicopter and the stay. After 1.5 s in the safe
		// zone two of the four soldiers are out, at one a second.
		Play.Do("wait 0.1", "stay SafeZone Helicopter", "wait 1.5");
		Assert.Equal(2, gm.saved);
		Assert.Equal(GameManager.eState.inprogress, gm.State);
		Assert.False(PluginManager.social.Achievements.ContainsKey(eAchievement.rambo));
		// Three more seconds deliver the rest. That sets rambo and success, and the completed
		// screen opens 1.2 s later.
		Play.Do("wait 3");
		Assert.Equal("4/4", gm.hud.lbl_saved.Text);
		Assert.Equal(100f, PluginManager.social.Achievements[eAchievement.rambo]);
		Assert.Equal("0/4", gm.hud.lbl_heli.Text);
		Assert.Equal(GameManager.eState.success, gm.State);
		Play.Do("wait 1.2");
		Assert.NotNull(Play.Screen<MissionCompletedGUI>());
	}

	[Fact]
	public void FullHelicopterLeavesTheNextSoldierIdle()
	{
		Play.StartScreen(2);
		// Mission 2 has at least five soldiers. The awakened fifth one plays an animation whose
		// name begins with "run".
		Play.Do("tap btn_play", "wait 0.5", "enter Helicopter/awakeSoldiers Soldier5", "wait 0.5");
		GameObject fifth = GameObject.Find("Soldier5");
		Assert.Equal("run", fifth.animation.lastPlayed.Substring(0, 3));
		for (int i = 1; i <= 5; i++)
			Play.Do("enter Helicopter/soldierCollector Soldier" + i);
		GameManager gm = CGame.gameManager;
		// The collector holds four, so the fifth soldier keeps the "Soldier" tag, goes idle and
		// does not move over the next second.
		Assert.Equal(4, gm.onHeli);
		Assert.True(gm.helicopter.soldierCollector.isFull);
		Assert.Equal("Soldier", fifth.tag);
		Assert.Equal("idle", fifth.animation.lastPlayed);
		float x = fifth.transform.position.x;
		Play.Do("wait 1");
		Assert.Equal(x, fifth.transform.position.x);
	}

	[Fact]
	public void SafeZoneUnloadsOnlyNearTheGroundAndOncePerStay()
	{
		Play.StartScreen(1);
		Play.Do("tap btn_play", "wait 0.5");
		for (int i = 1; i <= 3; i++)
			Play.Do("enter Helicopter/soldierCollector Soldier" + i);
		GameManager gm = CGame.gameManager;
		// At y = 4 the helicopter counts as in the safe zone but is too high, so no soldier is
		// unloaded.
		gm.helicopter.transform.position = new Vector3(0f, 4f, 0f);
		Play.Do("wait 0.05", "stay SafeZone Helicopter", "wait 0.5");
		Assert.True(gm.isInSafeZone);
		Assert.Equal(0, gm.saved);

		gm.helicopter.transform.position = Vector3.zero;
		// At ground height, three stay commands over 0.6 s unload just one soldier, not one per
		// command.
		Play.Do("wait 0.1", "stay SafeZone Helicopter", "wait 0.1", "stay SafeZone Helicopter", "wait 0.1", "stay SafeZone Helicopter", "wait 0.3");
		Assert.Equal(1, gm.saved);

		// Exiting stops unloading: after 2 s there is still one saved and two aboard. Staying
		// again unloads both, but only three of the four soldiers boarded, so the mission stays in
		// progress.
		Play.Do("exit SafeZone Helicopter", "wait 2");
		Assert.False(gm.isInSafeZone);
		Assert.Equal(1, gm.saved);
		Assert.Equal(2, gm.onHeli);

		Play.Do("stay SafeZone Helicopter", "wait 1.5");
		Assert.Equal(3, gm.saved);
		Assert.Equal(0, gm.onHeli);
		Assert.Equal(GameManager.eState.inprogress, gm.State);
	}

	// Job 9: Cargo missions: the hook takes a crate, the safe zone takes it off, the landing prompt shows, success.
	[Fact]
	public void Job9_CargoMission()
	{
		Play.StartScreen(3);
		Play.Do("tap btn_play", "wait 0.5");
		GameManager gm = CGame.gameManager;
		Assert.Equal("0/2", gm.hud.lbl_saved.Text);
		// Mission 3 has two crates and the hook carries one. The second crate entering a full hook
		// keeps its "Cargo" tag.
		Assert.Equal("0/1", gm.hud.lbl_heli.Text);

		gm.helicopter.transform.position = new Vector3(25f, 3f, 0f);
		Play.Do("wait 0.1", "enter hook Crate1", "enter hook Crate2");
		Assert.Equal("1/1", gm.hud.lbl_heli.Text);
		Assert.Equal("SavedCargo", GameObject.Find("Crate1").tag);
		Assert.Equal("Cargo", GameObject.Find("Crate2").tag);

		// Two stays of the same crate count as one delivery.
		Play.Do("stay SafeZone Crate1", "stay SafeZone Crate1", "wait 0.1");
		Assert.Equal("1/2", gm.hud.lbl_saved.Text);
		Assert.Equal("0/1", gm.hud.lbl_heli.Text);
		Assert.False(gm.hud.lbl_ingame_info.gameObject.activeSelf);

		Play.Do("enter hook Crate2", "stay SafeZone Crate2", "wait 0.1");
		Assert.Equal("2/2", gm.hud.lbl_saved.Text);
		// The info label appears only once every crate is delivered. Success still needs the
		// helicopter itself to stay in the safe zone.
		Assert.True(gm.hud.lbl_ingame_info.gameObject.activeSelf);
		Assert.Equal("LAND ON THE HELIPAD!", gm.hud.lbl_ingame_info.Text);
		Assert.Equal(GameManager.eState.inprogress, gm.State);

		Play.Do("stay SafeZone Helicopter", "wait 1.2");
		Assert.Equal(GameManager.eState.success, gm.State);
		Assert.NotNull(Play.Screen<MissionCompletedGUI>());
	}

	// Job 10: Convoy missions: the weapon shoots the cage, the hostages run to the helicopter and are brought home.
	[Fact]
	public void Job10_ConvoyMission()
	{
		Play.StartScreen(6);
		// Weapon 1 and helicopter 2 are picked, giving six seats to match the six hostages. The
		// helicopter is placed 5 left of and 7 above the convoy.
		Play.Do("tap btn_weapon_1", "tap btn_heli_2", "tap btn_play", "wait 0.1");
		GameManager gm = CGame.gameManager;
		Assert.Equal("0/6", gm.hud.lbl_saved.Text);
		Assert.Equal("0/6", gm.hud.lbl_heli.Text);
		GameObject cage = GameObject.Find("Cage");
		Cage cageScript = cage.GetComponent<Cage>();
		gm.helicopter.transform.position = GameObject.Find("Convoy").transform.position + new Vector3(-5f, 7f, 0f);

		Play.Do("stay Weapon Cage", "wait 2");
		Assert.Equal(cage.transform, gm.weapon.target);
		Assert.True(gm.ammos.Count > 0);

		// Three rounds destroy the cage. The hostages are unparented, tagged "Soldier", and the
		// cage's collector slots are freed.
		Play.Do("enter Cage Round", "enter Cage Round", "enter Cage Round", "wait 0.5");
		Assert.False(cage.activeInHierarchy);
		Assert.True(cageScript.destroyed.activeInHierarchy);
		Assert.False(gm.weapon.attacking);
		GameObject hostage = GameObject.Find("Hostage1");
		Assert.Null(hostage.transform.parent);
		Assert.Equal("Soldier", hostage.tag);
		Assert.All(cageScript.collector.slots, s => Assert.False(s.isTaken));

		for (int i = 1; i <= 6; i++)
			Play.Do("enter Helicopter/soldierCollector Hostage" + i);
		Assert.Equal("6/6", gm.hud.lbl_heli.Text);

		gm.helicopter.transform.position = Vector3.zero;
		// Six hostages need 6.5 s in the safe zone at one a second.
		Play.Do("wait 0.1", "stay SafeZone Helicopter", "wait 6.5");
		Assert.Equal("6/6", gm.hud.lbl_saved.Text);
		Assert.Equal(GameManager.eState.success, gm.State);
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void ConvoyAtTheEndOfItsRouteFailsOnlyWithHostagesAboard(bool hostagesAboard)
	{
		Play.StartScreen(6);
		Play.Do("tap btn_play", "wait 0.5");
		// Two TankRocket hits on the cage free the hostages before the convoy's route ends.
		if (!hostagesAboard)
			Play.Do("enter Cage TankRocket", "enter Cage TankRocket");
		Play.Do("wait 135");
		GameManager gm = CGame.gameManager;
		// After 135 s the convoy stands at x = 150. The mission fails only if the hostages are
		// still caged.
		Assert.Equal(150f, GameObject.Find("Convoy").transform.position.x);
		if (!hostagesAboard)
		{
			Assert.Equal(GameManager.eState.inprogress, gm.State);
			return;
		}
		Assert.Equal(GameManager.eState.failed, gm.State);
		Assert.Equal(GameManager.eDeathType.hostages, gm.deathType);
		Play.Do("wait 1.2");
		Assert.Equal("Convoy escaped\nwith hostages!", Play.Screen<MissionFailedGUI>().lbl_deathType.Text);
	}
}
