/*
 * Runs one helicopter mission. Init loads the mission for the current scene, builds the HUD,
 * ambient audio and music, spawns the chosen helicopter and weapon, and counts the pickups the
 * mission needs, leaving the state at waitToStart. While the state is inprogress, Update turns
 * touch or Ctrl-key input into a steering factor xF and a lift factor yF and advances wind, HUD
 * and music timers. FixedUpdate turns xF and yF into torque and forces on the rigidbody that
 * ChangeHelicopter cached in hR. LateUpdate moves to success once saved equals the pickup count
 * inside the safe zone, and ChangeState then records the result and opens a popup one second
 * later. FMOD event instances are started in InitVoices and InitMusic and are stopped and released
 * in DestroyVoices and DestroyMusic, which OnDisable also calls.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using FMOD.Studio;
using System.Linq;

public class GameManager : MonoBehaviour {
	[HideInInspector]
	public eCamMode camMode = eCamMode.cam2;
	public enum eState : int { waitToStart, inprogress, failed, success, mainmenu };
	public enum eDeathType : int { none, crash, shotDown, hostages, collideWithTank, collideWithJeep, tree, water };

	/// <summary>
	/// Update, FixedUpdate, LateUpdate and PlayAlarmSound act only while this is inprogress.
	/// </summary>
	public eState State;
	[System.Serializable]
	public enum cMode : int { Tap, Hold };
	/// <summary>
	/// On non-touch devices Tap reads Ctrl keys only on the frame they go down, and Hold reads them
	/// while held; MoveHeli also branches on it.
	/// </summary>
	public cMode control;
	public Mission mission;
	[System.NonSerialized]
	public Helicopter helicopter;
	[System.NonSerialized]
	public HeliWeapon weapon;
	public List<GameObject> ropePrefabs;
	[System.NonSerialized]
	public GameObject rope;
	public float elevation, altitude;
	/// <summary>
	/// Recomputed each physics step as (15 / elevation) squared, clamped to [0,1]; elevation 30
	/// gives 0.5 squared = 0.25, and any elevation up to 15 gives 1, so lift weakens with height.
	/// </summary>
	public float yForce;

	public int onHeli;
	public int saved;
	public float health;
	public ThunderManager thunder;
	public float maxWindSpeed;

	public GameObject[] flag;
	public Transform[] flagPos;

	private ParticleSystem rain;
	private Transform hT;
	private Rigidbody hR;
	private Vector3 hV;

	private float elapsedTime = 0f;

	/// <summary>
	/// Pickups found at Init by tag; its length is the number that must be saved for success.
	/// </summary>
	GameObject[] soldiers;

	/// <summary>
	/// 0 selects touch input (iPhone, Android), 1 selects the Ctrl-key scheme.
	/// </summary>
	private int deviceID;
	/// <summary>
	/// These four are copied from the current helicopter by ChangeHelicopter.
	/// </summary>
	private float liftForce;
	private float torqueForce;
	private float maxRot;
	private float maxDeTorque;

	/// <summary>
	/// Written in Update and read in FixedUpdate, so one frame's input holds for every physics step
	/// until the next Update.
	/// </summary>
	private float xF;
	private float yF;
	/// <summary>
	/// Wind exists only when thunder is set: acceleration is re-rolled every 3 to 5 seconds and
	/// integrated into windSpeed.
	/// </summary>
	private float windSpeed;
	private float windAcceleration;
	private float windTime;
	private bool changeWind;

	[System.NonSerialized]
	public static bool infiniteLives = false;

	public float maxHealth;
	public HUD p_HUD;
	[System.NonSerialized]
	public HUD hud;

	private EventInstance audio_music;
	private ParameterInstance audio_music_param;

	private EventInstance audio_ambient;
	private ParameterInstance audio_ambient_thunder;

	private EventInstance audio_warfare;
	private ParameterInstance audio_warfare_distance;
	private ParameterInstance audio_warfare_intensity;

	private EventInstance audio_military_radio_bg;
	private ParameterInstance audio_military_radio_bg_intensity;

	//collections
	[System.NonSerialized]
	public List<Ammo> ammos = new List<Ammo>();
	public List<Ammo> enemyAmmos = new List<Ammo>();
	public List<Ammo> enemyRocketAmmos = new List<Ammo>();

	//level failed/success var
	public bool isHeliAlive = true;
	public bool isInSafeZone = false;

	[System.NonSerialized]
	public eDeathType deathType = eDeathType.none;

	[System.NonSerialized]
	public static bool disableHUD = false;

	/// <summary>
	/// alarmTime limits alarms to one per 10 seconds; musicCheckTime paces CheckMusic.
	/// </summary>
	private float alarmTime;
	private float musicCheckTime;
	public void Init() {
		// Starts above the 10-second gap so the first PlayAlarmSound call plays at once.
		alarmTime = 100f;
		musicCheckTime = 0f;
		lastIngameMusicState = 1;

		if (CGame.Instance.IsTutorial) {
			camMode = eCamMode.cam2;
		} else {
			camMode = eCamMode.cam1;
		}

		// Must be set before InitVoices and ChangeHelicopter, which read its ambient type and
		// mode.
		mission = Mission.GetMissionByApplevel(Application.loadedLevel);

		InitHUD();
		InitVoices();
		InitMusic();

		// waitToStart has no case in ChangeState, so this only stores the state.
		ChangeState(eState.waitToStart);
		hud.gameObject.SetActive(false);

		if (Application.platform == RuntimePlatform.IPhonePlayer) {
			deviceID = 0;
		} else if (Application.platform == RuntimePlatform.Android) {
			deviceID = 0;
		} else {
			deviceID = 1;
		}

		float width = Screen.width;
		float height = Screen.height;
		float ratio = width / height;
		Input.multiTouchEnabled = true;
		// Besides spawning, this caches hT and hR and the force limits, resets health and equips
		// the weapon.
		ChangeHelicopter(User.ActHelicopterType);

		// Convoj and Soldier missions count Soldier-tagged objects and Cargo counts Cargo-tagged
		// ones; any other mode gets zero, so success then needs only the safe zone.
		if (mission.Mode == Mission.eMissionMode.Convoj) {
			soldiers = GameObject.FindGameObjectsWithTag("Soldier");
		} else if (mission.Mode == Mission.eMissionMode.Soldier) {
			soldiers = GameObject.FindGameObjectsWithTag("Soldier");
		} else if (mission.Mode == Mission.eMissionMode.Cargo) {
			soldiers = GameObject.FindGameObjectsWithTag("Cargo");
		} else {
			soldiers = new GameObject[0];
		}
		hud.SetSavedAct(0);
		hud.SetHeliAct(0);
		hud.SetSavedMax(soldiers.Length);
		isHeliAlive = true;

		xF = 0.0f;
		yF = 0.0f;

		// Thunder rides with the main camera, and its presence also enables wind.
		if (thunder) {
			thunder.transform.parent = Camera.main.transform;
			thunder.transform.localPosition = new Vector3(0f,2f,5f);
			windTime = Time.time + UnityEngine.Random.Range(3f, 5f);
		}

		// ChangeState already raised ActLevel on success, so ActLevel - 1 is the level just
		// finished; whatever that level unlocked is equipped and kept as the active choice.
		if (User.IsJustLevelUp) {
			HelicopterInfo heliInfo = HelicopterInfo.GetHelicopterInfoByUnlockLevel(User.ActLevel - 1);
			if (heliInfo != null && User.IsHelicopterUnlocked(heliInfo.Type)) {
				ChangeHelicopter(heliInfo.Type);
				User.ActHelicopterType = heliInfo.Type;
			}

			WeaponInfo weaponInfo = WeaponInfo.GetWeaponInfoByUnlockLevel(User.ActLevel - 1);
			if (weaponInfo != null && User.IsWeaponUnlocked(weaponInfo.Type)) {
				ChangeWeapon(weaponInfo.Type);
				User.ActWeaponType = weaponInfo.Type;
			}
		}
	}

	private void InitHUD() {
		hud = Instantiate(p_HUD) as HUD;
		hud.transform.parent = transform;
		hud.transform.localPosition = new Vector3(0f,0f,0f);
		hud.Init();
	}

	void Update() {
		if (State == eState.inprogress) {
			if (Tutorial.isInputEnabled) {
				// One touch steers by screen half: right half gives xF -1, left half gives xF 1,
				// each with yForce lift.
				if (deviceID == 0) {
					if (Input.touchCount == 0) {
						xF = 0.0f;
						yF = 0.0f;
					} else if (Input.touchCount == 1) {
						if (Input.GetTouch(0).position.x > Screen.width / 2f) {
							xF = -1f;
							yF = yForce;
						} else {
							xF = 1f;
							yF = yForce;
						}
					} else if (Input.touchCount >= 2) {
						// Two touches on opposite halves climb straight up with 1.5 times yForce;
						// two touches on the same half change nothing, so the previous frame's
						// values stay.
						if (Input.GetTouch(0).position.x > Screen.width / 2f) {
							if (Input.GetTouch(1).position.x <= Screen.width / 2f) {
								xF = 0.0f;
								yF = yForce * 1.5f;
							}
						} else {
							if (Input.GetTouch(1).position.x > Screen.width / 2f) {
								if (Input.GetTouch(0).position.x <= Screen.width / 2f) {
									xF = 0.0f;
									yF = yForce * 1.5f;
								}
							}
						}
					}
				} else {
					if (control == cMode.Tap) {
						// Both keys count only when pressed down in the same frame; otherwise Tap
						// gives one frame of input per press.
						if (Input.GetKeyDown(KeyCode.LeftControl) && Input.GetKeyDown(KeyCode.RightControl)) {
							xF = 0.0f;
							yF = yForce * 1.5f;
						} else if (Input.GetKeyDown(KeyCode.LeftControl)) {
							xF = 1f;
							yF = yForce;
						} else if (Input.GetKeyDown(KeyCode.RightControl)) {
							xF = -1f;
							yF = yForce;
						} else {
							xF = 0.0f;
							yF = 0.0f;
						}
					} else if (control == cMode.Hold) {
						if (Input.GetKey(KeyCode.LeftControl) && Input.GetKey(KeyCode.RightControl)) {
							xF = 0.0f;
							yF = yForce * 1.5f;
						} else if (Input.GetKey(KeyCode.LeftControl)) {
							xF = 1f;
							yF = yForce;
						} else if (Input.GetKey(KeyCode.RightControl)) {
							xF = -1f;
							yF = yForce;
						} else {
							xF = 0.0f;
							yF = 0.0f;
						}
					}
				}
			} else {
				xF = 0.0f;
				yF = 0.0f;
			}

			// Damage and healing can push health out of range, and it is clamped here each frame.
			health = Mathf.Clamp(health, 0f, maxHealth);

			//wind
			if (thunder) {
				// The schedule holds one new acceleration per 3 to 5 seconds in [-200, 200]; speed
				// integrates it and is clamped to plus or minus maxWindSpeed.
				if (Time.time > windTime) {
					changeWind = true;
				}

				if (changeWind) {
					changeWind = false;
					windAcceleration = UnityEngine.Random.Range(-200f,200f);
					windTime = Time.time + UnityEngine.Random.Range(3f, 5f);
				}

				windSpeed += (windAcceleration * Time.deltaTime);
				windSpeed = Mathf.Clamp(windSpeed, -maxWindSpeed, maxWindSpeed);
				foreach (GameObject f in flag) {
					// Wave speed rises with wind strength: windSpeed 500 gives 500 * 0.001 + 1 =
					// 1.5.
					f.animation["wave"].speed = Mathf.Abs(windSpeed * 0.001f) + 1f;
				}
				// Flags turn toward yaw 0 for wind of zero or above (Mathf.Sign gives 1) and
				// toward -180 for negative wind, faster when acceleration is strong.
				foreach (Transform f in flagPos) {
					f.localEulerAngles = new Vector3(f.localEulerAngles.x,
													Mathf.LerpAngle(f.localEulerAngles.y, 90 * Mathf.Sign(windSpeed) - 90, Time.deltaTime * (Mathf.Abs(windAcceleration) * 0.01f)),
													f.localEulerAngles.z);
				}
			}

			if (hud != null) {
				hud.SetLife(LifeRatio());
				hud.SetTime(elapsedTime);
				// The on-screen control hints stay for the first 5 seconds of play.
				if (elapsedTime >= 5f) {
					hud.HideControlButtons();
				}
			}

			elapsedTime += Time.deltaTime;
			alarmTime += Time.deltaTime;
			musicCheckTime += Time.deltaTime;
			CheckMusic();
		}

		// These run in every state, so ambient and warfare audio follow the camera even outside
		// play.
		if (audio_warfare != null) {
			audio_warfare.set3DAttributes(FMOD.Studio.UnityUtil.to3DAttributes(Camera.main.transform.gameObject));
		}
		if (audio_ambient != null) {
			audio_ambient.set3DAttributes(FMOD.Studio.UnityUtil.to3DAttributes(Camera.main.transform.gameObject));
		}

		if (audio_warfare_distance != null) {
			// The helicopter-to-camera distance, clamped to 0 to 20, drives the warfare mix.
			audio_warfare_distance.setValue(Mathf.Clamp(Vector3.Distance(helicopter.transform.position, Camera.main.transform.position), 0, 20));
		}
	}

	void FixedUpdate() {
		if (State == eState.inprogress) {
			if (isHeliAlive) {
				// xF of 1 or -1 rolls the helicopter around the view axis.
				hR.AddTorque(Vector3.forward * xF * torqueForce, ForceMode.Force);
				// Self-levelling applies unless yF reached the 1.5 times climb. The pull grows
				// with the tilt and tops out at maxDeTorque once the tilt reaches maxRot; with
				// maxRot 30, a 15-degree tilt gives half of maxDeTorque.
				if (yF < yForce * 1.1f) {
					float deTorqueAngle = Util.AngleDiffFromZero(hT.localEulerAngles.z);
					hR.AddTorque(-Vector3.forward * Mathf.Sign(deTorqueAngle) * Mathf.Lerp(0, maxDeTorque, Mathf.Abs(deTorqueAngle) / maxRot), ForceMode.Force);
				}

				// A small world-space push opposite to xF plus lift; the relative force below is
				// six times larger along the helicopter's own up, so tilting turns lift into
				// sideways travel.
				hR.AddForce(new Vector3(-xF, yF, 0f) * liftForce * 1f, ForceMode.Force);

				hR.AddRelativeForce(Vector3.up * yF * liftForce * 6f, ForceMode.Force);
			}

			if (thunder) {
				// Wind push grows with the helicopter's altitude.
				hR.AddForce(Vector3.right * windSpeed * helicopter.altitude);
			}

			elevation = hT.position.y + 5.0f;

			altitude = helicopter.altitude + 5f;
			yForce = 15f / elevation;
			yForce = Mathf.Clamp(yForce * yForce, 0.0f, 1.0f);

			// Yaw eases toward -5 times the horizontal speed so the body turns toward its
			// direction of travel; z is pinned to 0 to keep motion in the 2D plane.
			hT.localEulerAngles = new Vector3(hT.localRotation.eulerAngles.x,
												     Mathf.LerpAngle(hT.localRotation.eulerAngles.y, hR.velocity.x * -5f, Time.fixedDeltaTime * 2f),
												     hT.localRotation.eulerAngles.z);
			hT.position = new Vector3(hT.position.x, hT.position.y, 0f);
		}
	}

	void LateUpdate() {
		if (State == eState.inprogress) {
			// Once ChangeState sets success the state leaves inprogress, so this fires only once.
			if (saved == soldiers.Length && isInSafeZone) {
				ChangeState(eState.success);
			}

			if (thunder) {
				// Thunder shifts and leans with the wind.
				thunder.transform.localPosition = new Vector3(-windSpeed * 0.001f, thunder.transform.localPosition.y, thunder.transform.localPosition.z);
				thunder.transform.localEulerAngles = new Vector3(0f,0f,windSpeed * 0.03f);
			}
		}
	}

	void OnDisable() {
		DestroyVoices();
		DestroyMusic();
	}

	public void ChangeState(eState newState) {
		State = newState;
		// Only success and failed have actions; other states are just stored. Both cases set
		// isHeliAlive false, which stops FixedUpdate forces and MoveHeli.
		switch (State) {
			case eState.success:
				CGame.popupLayer.CloseTutorialGUI();
				if (mission.Level == 16 && weapon != null && weapon.Info.Type == WeaponInfo.eType.M60) {
					PluginManager.social.ReportAchievement(eAchievement.tough_pilot, 100.0f);
				}
				PluginManager.analytics.TrackEvent(eEvent.success, new Dictionary<string, string>() { { "level", mission.Level.ToString() } }, false);
				isHeliAlive = false;
				hud.gameObject.SetActive(false);

				Result sr = new Result();
				sr.mission = mission;
				sr.ElapsedTime = elapsedTime;
				// The level advances only when the finished mission is the highest one reached, so
				// replaying older missions does not.
				if (mission.Level == User.ActLevel) {
					User.ActLevel++;
					User.IsJustLevelUp = true;
				}
				User.CompleteMission(mission.Level, sr.ElapsedTime);
				User.Save();
				// Read after CompleteMission and Save have recorded this run's time.
				sr.BestTime = User.GetMissionTime(mission.Level);
				DestroyMusic();
				if (mission.AppLevel == CGame.eApplicationLevel.tutorial) {
					StartCoroutine(ShowTutorialSuccessGUI(sr));
				} else {
					StartCoroutine(ShowMissionCompleted(sr));
				}
				break;

			case eState.failed:
				CGame.popupLayer.CloseTutorialGUI();
				// Dying within the first 5 seconds earns an achievement.
				if (elapsedTime < 5f) {
					PluginManager.social.ReportAchievement(eAchievement.die_4sec, 100.0f);
				}
				PluginManager.analytics.TrackEvent(eEvent.failed, new Dictionary<string, string>() { { "level", mission.Level.ToString() } }, false);
				isHeliAlive = false;
				hud.gameObject.SetActive(false);

				Result fr = new Result();
				fr.mission = mission;
				// deathType must be set by the caller before the failed state is entered.
				fr.deathType = deathType;
				DestroyMusic();
				StartCoroutine(ShowMissionFailed(fr));
				break;
		}
	}

	/// <summary>
	/// Each popup waits one second after the state change.
	/// </summary>
	private IEnumerator ShowTutorialSuccessGUI(Result r) {
		yield return new WaitForSeconds(1);
		CGame.popupLayer.ShowTutorialSuccessGUI(r);
	}

	private IEnumerator ShowMissionCompleted(Result r) {
		yield return new WaitForSeconds(1);
		CGame.popupLayer.ShowMissionCompletedGUI(r);
    }

    private IEnumerator ShowMissionFailed(Result r) {
		yield return new WaitForSeconds(1);
		CGame.popupLayer.ShowMissionFailedGUI(r);
    }

    public void StartGame() {
	}

	public void MoveHeli(float x, float y) {
		if (isHeliAlive) {
			// Tap gives one-off impulses and Hold gives continuous forces five times larger (0.25,
			// 2.5, 15 against 0.05, 0.5, 3).
			if (control == cMode.Tap) {
				hR.AddTorque(Vector3.forward * x * 0.05f, ForceMode.Impulse);
				hR.AddForce(new Vector3(-x, y, 0f) * 0.5f, ForceMode.Impulse);
				hR.AddRelativeForce(Vector3.up * y * 3f, ForceMode.Impulse);
			} else if (control == cMode.Hold) {
				hR.AddTorque(Vector3.forward * x * 0.25f, ForceMode.Force);
				hR.AddForce(new Vector3(-x, y, 0f) * 2.5f, ForceMode.Force);
				hR.AddRelativeForce(Vector3.up * y * 15f, ForceMode.Force);
			}
		}
	}
	
	public void SoldierOnHeli() {
		onHeli++;
		hud.SetHeliAct(onHeli);
		CGame.cameraManager.ResetTarget();
		CGame.cameraManager1.ResetTarget();

		// Only pickups made while airborne count; 5 such pickups report 5 / 20 * 100 = 25 percent,
		// capped at 100.
		if (!helicopter.isLanded) {
			User.PickedUpSoldiersWithoutLanding++;
		}
		PluginManager.social.ReportAchievement(eAchievement.hurry_guys, Mathf.Min(User.PickedUpSoldiersWithoutLanding / 20.0f * 100.0f, 100.0f));
	}
	public void CargoOnHeli() {
		onHeli++;
		hud.SetHeliAct(onHeli);
		CGame.cameraManager.ResetTarget();
		CGame.cameraManager1.ResetTarget();
	}
	
	public void SoldierSaved(Soldier s) {
		onHeli--;
		saved++;
		hud.SetHeliAct(onHeli);
		hud.SetSavedAct(saved);
		User.SavedSoldiers++;
		// Progress uses 50, 100 and 200 saves: 75 saved reports 100, 75 and 37.5 percent.
		PluginManager.social.ReportAchievement(eAchievement.dustoff_lvl_1, Mathf.Min(User.SavedSoldiers / 50.0f * 100.0f, 100.0f));
		PluginManager.social.ReportAchievement(eAchievement.dustoff_lvl_2, Mathf.Min(User.SavedSoldiers / 100.0f * 100.0f, 100.0f));
		PluginManager.social.ReportAchievement(eAchievement.dustoff_lvl_3, Mathf.Min(User.SavedSoldiers / 200.0f * 100.0f, 100.0f));
		if (s.isRambo) {
			PluginManager.social.ReportAchievement(eAchievement.rambo, 100.0f);
		}

	}
	public void CargoSaved() {
		onHeli--;
		saved++;
		hud.SetHeliAct(onHeli);
		hud.SetSavedAct(saved);

		// When every cargo is delivered, the HUD prompts for landing on the helipad.
		if (saved >= soldiers.Length) {
			if (hud != null) {
				hud.SetIngameInfo(Localization.Localize("HUD_landingonhelipad"));
			}
		}
	}

	public void InSafeZone(bool i) {
		isInSafeZone = i;
	}

	public void AddHealth(float plus) {
		// Damage arrives as a negative value; range clamping happens in Update.
		if (infiniteLives) {
			return;
		}
		CGame.gameManager.health += plus;
	}

	public float LifeRatio() {
		return (health / maxHealth);
	}

	public void AddAmmo(Ammo ammo) {
		// Null is ignored; enemy types go into both the full list and their subset list.
		if (ammo != null) {
			ammos.Add(ammo);
			if (ammo.type == WeaponInfo.eType.Enemy_Shot) {
				enemyAmmos.Add(ammo);
			}
			if (ammo.type == WeaponInfo.eType.Enemy_Rocket) {
				enemyRocketAmmos.Add(ammo);
			}
		}
	}

	public void RemoveAmmo(Ammo ammo) {
		// Removes the ammo from each list that holds it; an unknown ammo changes nothing.
		if (ammos.Contains(ammo)) {
			ammos.Remove(ammo);
		}
		if (enemyAmmos.Contains(ammo)) {
			enemyAmmos.Remove(ammo);
		}
		if (enemyRocketAmmos.Contains(ammo)) {
			enemyRocketAmmos.Remove(ammo);
		}
	}

	public void ChangeHelicopter(HelicopterInfo.eType type) {
		if (helicopter != null) {
			Destroy(helicopter.gameObject);
			helicopter = null;
		}
		// Only unlocked types spawn, and the Chinook also needs premium status.
		if (type != HelicopterInfo.eType.None && User.IsHelicopterUnlocked(type)) {
			if (type != HelicopterInfo.eType.Chinook || User.IsPremium()) {
				helicopter = Instantiate(Storage.Instance.GetHelicopterPrefab(type), new Vector3(0,1f,0), transform.rotation) as Helicopter;
				helicopter.transform.parent = transform;
			}
		}

		// Falls back to the Scout; that call does the full setup, and this call then repeats the
		// rope, caching and weapon steps for the Scout.
		if (helicopter == null) {
			ChangeHelicopter(HelicopterInfo.eType.Scout);
		}

		if (rope != null) {
			Destroy(rope.gameObject);
			rope = null;
		}
		if (mission.Mode == Mission.eMissionMode.Cargo) {
			int heliIndex = 0;
			// Rope prefab index: Scout 0, Huey 1, Chinook 2; other types keep 0.
			switch (helicopter.Type) {
				case HelicopterInfo.eType.Scout:
					heliIndex = 0;
					break;
				case HelicopterInfo.eType.Huey:
					heliIndex = 1;
					break;
				case HelicopterInfo.eType.Chinook:
					heliIndex = 2;
					break;
			}
			rope = Instantiate(ropePrefabs[heliIndex], helicopter.transform.position - helicopter.transform.up * 0.8f, transform.rotation) as GameObject;
		}

		hT = helicopter.transform;
		hR = helicopter.rigidbody;
		liftForce = helicopter.liftForce;
		torqueForce = helicopter.torqueForce;
		maxRot = helicopter.maxRot;
		maxDeTorque = helicopter.maxDeTorque;
		maxHealth = helicopter.maxHealth;
		// Swapping helicopters refills health to the new maximum.
		health = maxHealth;

		CGame.cameraManager.SetHelicopterParams();
		CGame.cameraManager1.SetHelicopterParams();

		ChangeWeapon(User.ActWeaponType);
	}

	public void ChangeWeapon(WeaponInfo.eType type) {
		if (weapon != null) {
			Destroy(weapon.gameObject);
			weapon = null;
		}
		// Locked or None types leave no weapon; the helicopter must already exist because the
		// weapon is attached to its playable object.
		if (type != WeaponInfo.eType.None && User.IsWeaponUnlocked(type)) {
			weapon = Instantiate(Storage.Instance.GetWeaponPrefab(type), helicopter.transform.position + new Vector3(0, -0.8f, -0.55f), Quaternion.Euler(0,180,180)) as HeliWeapon;
			weapon.transform.parent = helicopter.playable.transform;
			helicopter.weapon = weapon;
		}
	}

	public void RefreshMusic() {
		if (User.IsSoundEnabled) {
			// Music is created only if none is running, while voices are always rebuilt when
			// enabled, so ambient loops restart.
			if (audio_music == null) {
				InitMusic();
			}
		} else {
			DestroyMusic();
		}
		if (User.IsVoiceEnabled) {
			DestroyVoices();
			InitVoices();
		} else {
			DestroyVoices();
		}
	}

	private void InitVoices() {
		audio_ambient_thunder = null;
		// Only rain missions get the thunder parameter, which PlayThunderSound needs; unknown
		// ambient types fall back to jungle day.
		switch (mission.AmbientType) {
			case Mission.eAmbient.jungle_day:
				audio_ambient = SoundManager.Instance.GetEvent(SoundManager.eSoundType.AMB_JungleDay);
				break;
			case Mission.eAmbient.jungle_sunset:
				audio_ambient = SoundManager.Instance.GetEvent(SoundManager.eSoundType.AMB_JungleSunset);
				break;
			case Mission.eAmbient.jungle_rain:
				audio_ambient = SoundManager.Instance.GetEvent(SoundManager.eSoundType.AMB_JungleRain);
				if (audio_ambient != null) {
					audio_ambient.getParameter("Thunder", out audio_ambient_thunder);
					audio_ambient_thunder.setValue(0);
				}
				break;
			default:
				audio_ambient = SoundManager.Instance.GetEvent(SoundManager.eSoundType.AMB_JungleDay);
				break;
		}
		if (audio_ambient != null) {
			audio_ambient.start();
		}

		audio_warfare = SoundManager.Instance.GetEvent(SoundManager.eSoundType.AMB_Warfare);
		if (audio_warfare != null) {
			audio_warfare.start();

			audio_warfare.getParameter("Distance", out audio_warfare_distance);

			audio_warfare.getParameter("Intensity", out audio_warfare_intensity);
			audio_warfare_intensity.setValue(mission.WarfareIntensity);
		}

		// Radio chatter starts after 3 seconds; the callback rechecks the game manager, the voice
		// setting and any running radio, since they may change during the wait.
		Util.CallWithDelay(() => {
			if (CGame.gameManager != null) {
				if (User.IsVoiceEnabled) {
					if (audio_military_radio_bg == null) {
						audio_military_radio_bg = SoundManager.Instance.GetEvent(SoundManager.eSoundType.MilitaryRadioBG);
						if (audio_military_radio_bg != null) {
							audio_military_radio_bg.start();
							audio_military_radio_bg.getParameter("Intensity", out audio_military_radio_bg_intensity);
							audio_military_radio_bg_intensity.setValue(mission.MilitaryIntensity);
						}
					}
				}
			}
		}, 3f);
		

		if (helicopter != null) {
			helicopter.InitVoices();
		}
	}

	private void DestroyVoices() {
		if (audio_ambient != null) {
			audio_ambient.stop(STOP_MODE.ALLOWFADEOUT);
			audio_ambient.release();
			audio_ambient = null;
			audio_ambient_thunder = null;
		}
		if (audio_warfare != null) {
			audio_warfare.stop(STOP_MODE.ALLOWFADEOUT);
			audio_warfare.release();
			audio_warfare = null;
			audio_warfare_distance = null;
		}
		if (audio_military_radio_bg != null) {
			audio_military_radio_bg.stop(STOP_MODE.ALLOWFADEOUT);
			audio_military_radio_bg.release();
			audio_military_radio_bg = null;
		}

		if (helicopter != null) {
			helicopter.DestroyVoices();
		}
	}

	private void InitMusic() {
		audio_music = SoundManager.Instance.GetEvent(SoundManager.eSoundType.Music_Ingame);
		if (audio_music != null) {
			audio_music.start();
			audio_music.getParameter("Attack", out audio_music_param);
			// Attack 1 is the calm music state; CheckMusic switches between 1 and 6.
			audio_music_param.setValue(1);
			lastIngameMusicState = 1;
		}
	}

	private int lastIngameMusicState;
	public void CheckMusic() {
		// Checks at most once a second. Live ammo switches to attack (6) and resets the timer;
		// calm (1) returns only when no ammo is live and at least 15 seconds have passed since
		// that switch.
		if ((musicCheckTime >= 1f) && (audio_music != null)) {
			if (ammos.Count > 0) {
				if (lastIngameMusicState == 1) {
					audio_music_param.setValue(6);
					lastIngameMusicState = 6;
					musicCheckTime = 0;
				}
			} else {
				if (lastIngameMusicState == 6) {
					if (musicCheckTime >= 15f) {
						audio_music_param.setValue(1);
						lastIngameMusicState = 1;
						musicCheckTime = 0;
					}
				}
			}
		}
	}

	private void DestroyMusic() {
		if (audio_music != null) {
			audio_music.stop(STOP_MODE.ALLOWFADEOUT);
			audio_music.release();
			audio_music = null;
		}
	}

	public void PlayAlarmSound() {
		if (State == eState.inprogress) {
			// Alarms are at least 10 seconds apart during play.
			if ((alarmTime > 10f)) {
				alarmTime = 0;
				SoundManager.Instance.PlayAlarm();
			}
		}
	}

	public void PlayThunderSound() {
		if (audio_ambient_thunder != null) {
			// Thunder is raised to 6 and dropped back to 0 after 2 seconds; missions without rain
			// have no parameter and skip this.
			audio_ambient_thunder.setValue(6);
			Util.CallWithDelay(() => {
				StopThunderSound();
			}, 2f);
		}
	}

	public void StopThunderSound() {
		if (audio_ambient_thunder != null) {
			audio_ambient_thunder.setValue(0);
		}
	}

	//camera movement
	public enum eCamMode: int { cam1, cam2 };

	public bool isInCave = false;

	public void EnterCave() {
		// The flag is set before the rotor and weapon are asked to update their reverb.
		isInCave = true;
		if (helicopter != null) {
			helicopter.UpdateRotorReverb();
		}
		if (weapon != null) {
			weapon.UpdateShootReverb();
		}
	}

	public void ExitCave() {
		isInCave = false;
		if (helicopter != null) {
			helicopter.UpdateRotorReverb();
		}
		if (weapon != null) {
			weapon.UpdateShootReverb();
		}
	}

	/// <summary>
	/// Does the same work as the delayed block in InitVoices, but at once.
	/// </summary>
	private void StartMilitaryRadio() {
		if (CGame.gameManager != null) {
			if (User.IsVoiceEnabled) {
				if (audio_military_radio_bg == null) {
					audio_military_radio_bg = SoundManager.Instance.GetEvent(SoundManager.eSoundType.MilitaryRadioBG);
					if (audio_military_radio_bg != null) {
						audio_military_radio_bg.start();
						audio_military_radio_bg.getParameter("Intensity", out audio_military_radio_bg_intensity);
						audio_military_radio_bg_intensity.setValue(mission.MilitaryIntensity);
					}
				}
			}
		}
	}
}
