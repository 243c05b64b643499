/*
 * Runs whole combat scenes through Play and then checks game state, pooled rounds and played
 * sounds. Every test starts a mission screen, either directly or through ArmedAt. It then issues
 * command strings: taps, waits in seconds, and stay, enter, exit or hit contacts between named
 * objects. Afterwards it reads GameManager fields and the sound instances that Play.Sounds returns
 * for an event name. ArmedAt is shared by the weapon tests: it starts mission 3 with the first
 * weapon chosen and moves the helicopter into place.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class CombatTests
{
	// Job 11: Weapon: targets a tank in range, fires pooled rounds at its rate with a muzzle flash and its sound, stops when the target leaves.
	[Fact]
	public void Job11_WeaponFiresAtTargetInRange()
	{
		GameManager gm = ArmedAt(new Vector3(82f, 8f, 0f));
		// The stay command is given once, and the weapon keeps firing through the 120 steps that
		// follow.
		Play.Do("stay Weapon Tank");
		int flashFrames = 0;
		// 120 steps of 0.02 s sample 2.4 s of firing, and the flash is counted per sampled step.
		// Between 3 and 40 lit steps means it shows briefly for each round and does not stay lit.
		for (int i = 0; i < 120; i++)
		{
			Play.Do("wait 0.02");
			if (gm.weapon.muzzleMesh.renderer.enabled)
				flashFrames++;
		}
		Assert.Equal(GameObject.Find("Tank").transform, gm.weapon.target);
		// Three to five live rounds after 2.4 s bounds both the fire rate and how long a pooled
		// round stays out.
		Assert.InRange(gm.ammos.Count, 3, 5);
		Assert.All(gm.ammos, a => Assert.Equal(WeaponInfo.eType.M60, a.type));
		Assert.InRange(flashFrames, 3, 40);
		Assert.True(Play.Sounds("M60_Shoot").Last().isPlaying);

		// Within 1.2 s of the tank leaving, every round is back in the pool and the shot sound has
		// stopped.
		Play.Do("exit Weapon Tank", "wait 1.2");
		Assert.False(gm.weapon.attacking);
		Assert.Null(gm.weapon.target);
		Assert.Empty(gm.ammos);
		Assert.False(Play.Sounds("M60_Shoot").Last().isPlaying);
	}

	// Job 12: Enemies: a jeep in range attacks the helicopter (alarm, shots); hits cost health; at none the helicopter is shot down.
	[Fact]
	public void Job12_EnemiesAttackAndShootDownTheHelicopter()
	{
		Play.StartScreen(1, fastDevice: true);
		Play.Do("tap btn_play", "wait 0.5");
		GameManager gm = CGame.gameManager;
		gm.helicopter.transform.position = new Vector3(-35f, 5f, 0f);
		// A single alarm during 1.2 s of shooting means the alarm plays once per attack, not once
		// per shot.
		Play.Do("stay Helicopter/awakeEnemies Jeep", "wait 1.2");
		Assert.Single(Play.Sounds("Alarm"));
		Assert.NotEmpty(Play.Sounds("Enemy_Shot"));
		Assert.NotEmpty(gm.enemyAmmos);

		Play.Do("enter Helicopter JeepShot");
		// One jeep shot costs 4 health, from 100 to 96.
		Assert.Equal(96f, gm.health);
		Assert.Single(Play.Sounds("Bullet_hit"));
		// Four rockets leave the mission running and the fifth ends it. No rocket plays
		// Bullet_hit, which stays at the one instance from the jeep shot.
		for (int i = 0; i < 4; i++)
			Play.Do("enter Helicopter TankRocket");
		Assert.Equal(GameManager.eState.inprogress, gm.State);
		Play.Do("enter Helicopter TankRocket");
		Assert.Single(Play.Sounds("Bullet_hit"));
		Assert.Equal(GameManager.eState.failed, gm.State);
		Assert.Equal(GameManager.eDeathType.shotDown, gm.deathType);
	}

	[Fact]
	public void EnemyAttackRestartedEveryStepKeepsItsRateAndStopsWhenHelicopterLeaves()
	{
		Play.StartScreen(1, fastDevice: true);
		Play.Do("tap btn_play", "wait 0.5");
		// 150 steps of 0.02 s make 3 s. Four to six shots means one every 0.5 to 0.75 s, even
		// though the attack is triggered again on every step.
		for (int i = 0; i < 150; i++)
			Play.Do("stay Helicopter/awakeEnemies Jeep", "wait 0.02");
		int shots = Play.Sounds("Enemy_Shot").Length;
		Assert.InRange(shots, 4, 6);
		Assert.Single(Play.Sounds("Alarm"));

		// Two seconds after the jeep leaves, no shot has been added and every enemy round is gone.
		Play.Do("exit Helicopter/awakeEnemies Jeep", "wait 2");
		Assert.Equal(shots, Play.Sounds("Enemy_Shot").Length);
		Assert.Empty(CGame.gameManager.enemyAmmos);
	}

	[Fact]
	public void AmmoIsSortedIntoEnemyShotsAndRockets()
	{
		GameManager gm = ArmedAt(new Vector3(82f, 8f, 0f));
		// Three contacts run together for 2.2 s: the weapon on the tank, plus the tank and the
		// jeep waking as enemies.
		Play.Do("stay Weapon Tank", "stay Helicopter/awakeEnemies Tank", "stay Helicopter/awakeEnemies Jeep", "wait 2.2");
		Assert.NotEmpty(gm.enemyAmmos);
		Assert.All(gm.enemyAmmos, a => Assert.Equal(WeaponInfo.eType.Enemy_Shot, a.type));
		Assert.NotEmpty(gm.enemyRocketAmmos);
		Assert.All(gm.enemyRocketAmmos, a => Assert.Equal(WeaponInfo.eType.Enemy_Rocket, a.type));
		int own = gm.ammos.Count(a => a.type == WeaponInfo.eType.M60);
		Assert.True(own > 0);
		// gm.ammos holds every live round, and the enemy lists are its subsets by type. Own M60
		// rounds plus both enemy lists must therefore add up to its count.
		Assert.Equal(gm.ammos.Count, own + gm.enemyAmmos.Count + gm.enemyRocketAmmos.Count);

		Play.Do("exit Weapon Tank", "exit Helicopter/awakeEnemies Tank", "exit Helicopter/awakeEnemies Jeep", "wait 1.5");
		Assert.Empty(gm.ammos);
		Assert.Empty(gm.enemyAmmos);
		Assert.Empty(gm.enemyRocketAmmos);
	}

	// Job 13: Damage and death: hard ground contact or ramming a tank or jeep; the wreck shows and the mission fails with its cause.
	[Theory]
	[InlineData("Tank", 0f, GameManager.eDeathType.collideWithTank, "Rammed by\nenemy tank!")]
	[InlineData("Jeep", 0f, GameManager.eDeathType.collideWithJeep, "Rammed by\nenemy jeep!")]
	[InlineData("Ground", 10f, GameManager.eDeathType.crash, "You hit the ground\ntoo hard!")]
	public void Job13_DamageAndDeath(string other, float speed, GameManager.eDeathType cause, string causeText)
	{
		Play.StartScreen(1);
		Play.Do("tap btn_play", "wait 0.5");
		GameManager gm = CGame.gameManager;
		Helicopter heli = gm.helicopter;
		heli.transform.position = new Vector3(10f, 5f, 0f);
		// The velocity (0.8·s, -0.6·s) has magnitude s. The ground row therefore hits at about 10,
		// while both ramming rows hit at 0, so ramming kills at any speed.
		heli.rigidbody.velocity = new Vector3(0.8f * speed, -0.6f * speed, 0f);
		Play.Do("wait 0.02", "hit Helicopter " + other);
		Assert.Equal(GameManager.eState.failed, gm.State);
		Assert.Equal(cause, gm.deathType);
		// The helicopter object is deactivated, and the wreck object held in heli.destroyed is
		// shown in its place.
		Assert.False(heli.gameObject.activeSelf);
		Assert.True(heli.destroyed.activeInHierarchy);
		Assert.Single(Play.Sounds("Explosions"));
		// The failure screen and its cause text appear only after a delay, which 1.2 s covers.
		Play.Do("wait 1.2");
		Assert.Equal(causeText, Play.Screen<MissionFailedGUI>().lbl_deathType.Text);
	}

	[Fact]
	public void GroundContactCostsHealthOnlyAboveSpeedThree()
	{
		Play.StartScreen(1);
		Play.Do("tap btn_play", "wait 0.5");
		Helicopter heli = CGame.gameManager.helicopter;
		heli.transform.position = new Vector3(10f, 5f, 0f);
		// 2.5 is below the threshold of 3, so this contact leaves health at 100.
		heli.rigidbody.velocity = new Vector3(0f, -2.5f, 0f);
		Play.Do("wait 0.02", "hit Helicopter Ground");
		Assert.Equal(100f, CGame.gameManager.health);
		heli.rigidbody.velocity = new Vector3(0f, -5f, 0f);
		// v is read after a 0.02 s step, so the expected health uses the speed that step produced
		// rather than the 5 that was set. At v = 5 it would be 100 - 2·25 = 50.
		Play.Do("wait 0.02");
		float v = heli.velocity;
		Play.Do("hit Helicopter Ground");
		Assert.Equal(100f - 2f * v * v, CGame.gameManager.health, 3);
		Assert.Equal(GameManager.eState.inprogress, CGame.gameManager.State);
	}

	[Fact]
	public void HelicopterIsKilledOnlyOnceAndOnlyInProgress()
	{
		Play.StartScreen(1);
		GameManager gm = CGame.gameManager;
		// Before play is tapped the state is waitToStart, and a ramming hit changes nothing.
		Play.Do("hit Helicopter Tank");
		Assert.Equal(GameManager.eState.waitToStart, gm.State);
		Assert.True(gm.helicopter.gameObject.activeSelf);

		Play.Do("tap btn_play", "wait 0.5");
		gm.helicopter.transform.position = new Vector3(0f, 5f, 0f);
		// One jeep shot and five rockets take health below -0.4, so the helicopter dies shot down.
		Play.Do("enter Helicopter JeepShot");
		for (int i = 0; i < 5; i++)
			Play.Do("enter Helicopter TankRocket");
		Assert.Equal(GameManager.eDeathType.shotDown, gm.deathType);
		Assert.True(gm.health < -0.4f);
		// A later safe-zone contact must neither replace the cause nor kill again: the explosion
		// stays single and the text is the one for shotDown.
		Play.Do("stay SafeZone Helicopter", "wait 1.2");
		Assert.Equal(GameManager.eDeathType.shotDown, gm.deathType);
		Assert.Single(Play.Sounds("Explosions"));
		Assert.Equal("Avoid enemy fire!", Play.Screen<MissionFailedGUI>().lbl_deathType.Text);
	}

	private static GameManager ArmedAt(Vector3 position)
	{
		// Mission 3 with the first weapon selected; the asserts above expect that weapon to fire
		// M60 rounds.
		Play.StartScreen(3);
		Play.Do("tap btn_weapon_1", "tap btn_play", "wait 0.1");
		CGame.gameManager.helicopter.transform.position = position;
		return CGame.gameManager;
	}
}
