using UnityEngine;
using System.Collections;

/// <summary>
/// An enemy vehicle that attacks the helicopter while it is in range of the helicopter's enemy
/// trigger. Tanks and convoys attack the same way; the rounds in the ammo box decide the shot's
/// kind and sound.
/// </summary>
public class JeepController : MonoBehaviour
{
	public Transform turret;
	public Transform ammoBox;
	public float rateOfFire = 1f;	// shots per second
	public float turnSpeed = 2f;

	private bool attacking;
	private bool attackRunning;
	private float shotTimer;

	/// <summary>
	/// AwakeTrigger starts this on every physics step while the helicopter is in range, and with
	/// false when it leaves. A call with true only records the wish and starts the attack loop
	/// when none runs, so the steps do not stack attacks.
	/// </summary>
	public IEnumerator AttackHeli(bool attack)
	{
		attacking = attack;
		if (attack && !attackRunning)
		{
			attackRunning = true;
			StartCoroutine(Attack());
		}
		yield break;
	}

	/// <summary>
	/// Runs on this vehicle, so it ends with it; it also ends once the mission is over or the
	/// helicopter is down, and the next request in range starts it again.
	/// </summary>
	private IEnumerator Attack()
	{
		while (attacking && CanAttack())
		{
			Transform heli = CGame.gameManager.helicopter.transform;
			Turn(heli);

			CGame.gameManager.PlayAlarmSound();

			shotTimer += Time.deltaTime;
			if (shotTimer >= 1f / rateOfFire)
			{
				shotTimer = 0f;
				Fire(heli);
			}
			yield return null;
		}
		attackRunning = false;
	}

	/// <summary>
	/// A turret aims straight at the helicopter; a vehicle without one turns only in the ground
	/// plane.
	/// </summary>
	private void Turn(Transform heli)
	{
		Transform aim = turret != null ? turret : transform;
		Vector3 direction = heli.position - aim.position;
		if (turret == null)
		{
			direction.y = 0f;
		}
		aim.rotation = Quaternion.Slerp(aim.rotation, Quaternion.LookRotation(direction), Time.deltaTime * turnSpeed);
	}

	private bool CanAttack()
	{
		GameManager gm = CGame.gameManager;
		return gm != null && gm.State == GameManager.eState.inprogress && gm.isHeliAlive && gm.helicopter != null;
	}

	/// <summary>
	/// Rounds that are flying have left the box, so its first child is a round ready to fire.
	/// With none left, no shot is fired.
	/// </summary>
	private void Fire(Transform heli)
	{
		if (ammoBox.childCount == 0)
			return;

		Transform round = ammoBox.GetChild(0);
		round.rotation = Quaternion.LookRotation(heli.position - round.position);

		Ammo ammo = round.GetComponent<Ammo>();
		SoundManager.eSoundType sound = ammo.type == WeaponInfo.eType.Enemy_Rocket ? SoundManager.eSoundType.Enemy_Rocket : SoundManager.eSoundType.Enemy_Shot;

		round.gameObject.SetActive(true);
		SoundManager.Instance.PlayOneShot(sound, round.position);
	}

	/// <summary>
	/// Disabling stops the attack loop with the flag, so the next request in range starts a fresh
	/// one.
	/// </summary>
	protected virtual void OnDisable()
	{
		StopAllCoroutines();
		attackRunning = false;
	}
}
